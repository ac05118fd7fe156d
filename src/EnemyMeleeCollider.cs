using UnityEngine;

public class EnemyMeleeCollider : MonoBehaviour
{
    //tag del objeto al que se le aplicara el dmg
    public string TagOfObjToDamage = "Player";
    //referencia al dmg que se le aplicaria al objeto
    float damage;
    //referencia si el objeto entro en la fase donde puede hacer daño
    bool onZone;
    private void OnTriggerEnter(Collider other)
    {
        //si el objeto esta en la zona que puede dañar y el otro objeto tiene el mismo tag
        if (onZone && other.tag == TagOfObjToDamage)
        {
            //agarrar la salud
            health health = other.GetComponent<health>();
            //si la tiene
            if (health != null)
            {
                //aplicarle el daño
                health.TakeDamage(DamageToAply());
            }
        }
    }
    //cuando se inicia el script y se este en el prefab, esto estara desactivado
    void Start()
    {
        onZone = false;
    }
    //public function to turn on the zone where the object has to be damaged
    public void OnZone() {
        //set on zone to true
        onZone = true;
    }
    //public function to turn off the zone where the object has to be damaged
    public void OffZone() {
        //set on zone to false
        onZone = false;
    }
    //agarrar el dmg que se aplica dependiendo del objeto que lo tiene dentro
    float DamageToAply() {
        //taer el script del objeto, usando el padre del objeto, ya que el script del enemigo esta en el padre
        EnemyAttack BA = GetComponentInParent<EnemyAttack>();
        //si existe
        if (BA != null) {
            //setear dmg
            damage = BA.meleeDamage;
        }
        //regresar el valor
        return damage;
    }
}
