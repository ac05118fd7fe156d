using UnityEngine;
using Photon.Pun;

public class EnemyPhotonController : MonoBehaviour
{
    [SerializeField]
    PhotonView _View;
    [SerializeField]
    EnemyHealth _Health;
    //Funcion para llamar RPC
    public void DamageAction(float ammount){
        _View.RPC("DamageRPC", RpcTarget.AllBufferedViaServer, ammount);
    }
    //RPC para llamra a la funcion take damage
    [PunRPC]
    void DamageRPC(float ammount){
        _Health.TakeDamage(ammount);
    }

    public bool isAlive(){
        return _Health.health > 0;
    }
}
