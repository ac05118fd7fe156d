using UnityEngine;

public class EnemyLaunchRock : MonoBehaviour
{
    //Con este objeto se enlaza la mano izquierda
    public Transform leftSocket;
    //Con este objeto se enlaza la mano derecha
    public Transform rightSocket;
    //Prefab de la roca que sera instanciada
    public GameObject[] rocksPrefab;
    //Instancia de la roca q sera clonada
    GameObject rock;
    //referencia si la roca ya salio disparada o no
    bool rockDetach;
    //referencia de la posicion a mitad del camino entre ambas manos
    Vector3 medPos;
    //referencia de la rotacion a mitad del camino entre ambas manos
    Quaternion medRot;
    //----------------------
    //Settings                                          
    //Magnitud de la fuerza de disparo                  
    float forceLaunch = 450;
    //Magnitud de la fuerza de disparo en Y
    float upForceLaunch = 350;
    //----------------------
    void Update()
    {
        //controlar que simpre procese el maestro
        if (!Photon.Pun.PhotonNetwork.IsMasterClient){
            return;
        }
        //Tomar la posicion y rotacion a mitad de camino del trayecto
        medPos = Vector3.Lerp(leftSocket.position, rightSocket.position, 0.5f);
        medRot = Quaternion.Lerp(leftSocket.rotation, rightSocket.rotation, 0.5f);
        //preguntar si no ha sido detachada y si existe como instancia
        if (!rockDetach && rock != null)
        {
            //setear la posicion y rotacion de la roca a mitad de camino
            rock.transform.localPosition = medPos;
            rock.transform.rotation = medRot;
        }
    }
    public void DetachRock()
    {
        rockDetach = true;
        //indicar que el Rigidbody no sera instantaneo de aqui hacia delante
        rock.GetComponent<Rigidbody>().isKinematic = false;
        //activamos la fisica
        rock.GetComponent<Rigidbody>().useGravity = true;
        //lanzamos la roca con la direccion y la magnitud a esa direccion de los parametros de lanzamiento
        rock.GetComponent<Rigidbody>().AddForce(transform.forward * forceLaunch + transform.up * upForceLaunch);
    }
    public void RockInstanciate(){
        //indicamos que no se ha lanzado la roca
        rockDetach = false;
        //creamos la instancia de la roca en base al prefab indicado en la posicion y rotacion de la mitad de las manos
        rock = Instantiate(rocksPrefab[Random.Range(0, rocksPrefab.Length)], medPos, medRot);
        //desactivamos la fisica aun
        rock.GetComponent<Rigidbody>().isKinematic = true;
        //tampoco tendra gravedad
        rock.GetComponent<Rigidbody>().useGravity = false;
    }
}
