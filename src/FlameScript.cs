using UnityEngine;

public class FlameScript : MonoBehaviour
{    
    public float speed = 10f; // Velocidad de la llama
    public float damage = 20f; // Daño

    private Transform target; // La posición objetivo de la llama

    public void SetTarget(Transform newTarget)
    {
        target = newTarget;
    }

    void Update()
    {
        if (target == null)
        {
            Destroy(gameObject);
            return;
        }

        // Mover la llama hacia el objetivo
        transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);

        // Destruir la llama al llegar al objetivo
        if (Vector3.Distance(transform.position, target.position) < 0.1f)
        {
            Destroy(gameObject);
        }
    }
}
