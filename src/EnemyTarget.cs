using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyTarget : MonoBehaviour
{
    public Transform closestPlayer;
    bool ready = true;
    void Start()
    {
        //el mas cercano desde el inicio
        closestPlayer = ClosetPlayerFind();
    }
    void Update()
    {
        if (ready && Photon.Pun.PhotonNetwork.IsMasterClient){
            StartCoroutine(AsignTarget(2));
        }
    }
    //esperar un tiempo para recalcular el player mas cercano
    IEnumerator AsignTarget(float timeToRecalculate){
        ready = false;
        //agarrar el mas cercano
        closestPlayer = ClosetPlayerFind();
        yield return new WaitForSeconds(timeToRecalculate);
        ready = true;
    }

    //funcion para encontrar el mejor player (mas cerca y vivo)
    Transform ClosetPlayerFind() {
        //mejor es el mas cercano y aun vivo (medio)
        Transform bestTarget = null;
        //lo desconozco (desde el inicio es el mas lejano de todos)
        float closestDistance = 10000;
        //agarrar todos los players
        GameObject[] allPlayers = GameObject.FindGameObjectsWithTag("Player");
        //recorrer todos y saber su distancia con el que lo posee (el script)
        foreach (GameObject potentialTarget in allPlayers) {
            //agarrar la distancia
            float dstDis = Vector3.Distance(transform.position, potentialTarget.transform.position);
            //si es mas cercano
            if (dstDis < closestDistance /*y esta vivo*/&& potentialTarget.GetComponent<Health>().isAlive()) {
                //cambiar el recuerdo de distancia (ahora la cercana)
                closestDistance = dstDis;
                //cambiar el posible target
                bestTarget = potentialTarget.transform;
            }
        }
        //si aun me no encontre un posible target
        if (bestTarget == null) {
            //el mejor es el lider de grupo
            bestTarget = GameObject.FindGameObjectWithTag("Player").transform;
        }
        //regresar el mejor target
        return bestTarget;
    }
}
