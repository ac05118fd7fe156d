using UnityEngine;

public class meleeDamage : MonoBehaviour
{
    public string TagOfObjToDamage = "Player";
    float damage;

    private void OnTriggerEnter(Collider other) {
        if (other.tag == TagOfObjToDamage) {
            health health = other.GetComponent <health>();
            if (health != null) {
                health.TakeDamage(DamageToAply());
            }
        }
    }

    float DamageToAply() {
        //agarrar el script del objeto, usando el padre del objeto, ya que el listener esta en el hijo del objeto
        bossAttack BA = GetComponentInParent<bossAttack>();
        if (BA != null) {
            damage = BA.meleeSimpleAtackDamage;
        }

        return damage;
    }
}
