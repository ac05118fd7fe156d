using UnityEngine;

public class RockFall : MonoBehaviour
{
    public float speedFall =1;
    void Start()
    {
        //aplicarle velocidad segun la velocidad indicada tras un retraso
        Invoke("StartFall",1.5f);
    }
    void StartFall() {
        GetComponent<Rigidbody>().velocity = Vector3.down * speedFall;
    }
}
