using UnityEngine;

public class fireDamage : MonoBehaviour
{
    float damage;
    float DamageToAply() {
        //agarrar el script del objeto, usando el padre del objeto, ya que el listener esta en el hijo del objeto
        bossAttack BA = GetComponentInParent<bossAttack>();
        if (BA != null) {
            damage = BA.meleeSimpleAtackDamage;
        }

        return damage;
    }
}
