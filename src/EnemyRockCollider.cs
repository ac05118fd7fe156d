using UnityEngine;

public class EnemyRockCollider : MonoBehaviour
{
    //daño a aplicar de la roca
    public float damage = 30;
    //tag del objeto al que se le aplicara el dmg
    public string TagOfObjToDamage = "Player";
    private void OnTriggerEnter(Collider other)
    {
        //si el objeto con el que choco tiene el tag indicado 
        if (other.tag == TagOfObjToDamage)
        {
            //agarrar la salud
            health health = other.GetComponent<health>();
            //si la tiene
            if (health != null)
            {
                //aplicarle el daño
                health.TakeDamage(damage);
            }
        }
    }
}
