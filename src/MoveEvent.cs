using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using static UnityEngine.GraphicsBuffer;

public class MoveEvent : MonoBehaviour
{
    [SerializeField]
    GameObject blockWall;
    public float tiempo = 1f; 
    Vector3 startPos, endPos;
    bool moviendo;
    float tiempoActual;

    private void Start()
    {
        startPos = transform.position;
        endPos = transform.position;
        endPos.y = startPos.y - 8f;
        transform.position = startPos;
    }

    public void MoveEventAction()
    {
        if (!moviendo)
        {
            StartCoroutine(Mover(startPos,endPos));
        }
    }

    IEnumerator Mover(Vector3 posicionInicial, Vector3 posicionFinal)
    {
        moviendo = true;
        // Esperar 3 segundos antes de iniciar la interpolación
        yield return new WaitForSeconds(3);
        // Reiniciar el tiempo actual
        tiempoActual = 0f;

        // Mientras el tiempo actual sea menor que el tiempo total
        while (tiempoActual < tiempo)
        {
            // Incrementar el tiempo actual
            tiempoActual += Time.deltaTime;
            float t = tiempoActual / tiempo;
            // Interpolar la posición del objeto
            transform.position = Vector3.Lerp(posicionInicial, posicionFinal, t);

            // Esperar hasta el siguiente frame
            yield return null;
        }

        // Asegurarse de que el objeto llegue a la posición final
        transform.position = posicionFinal;
        blockWall.SetActive(true);
        moviendo = false;
    }
}
