/*
 * Moves forward 15 units per second, and after 3 seconds deactivates itself and resets its timer
 * so it can run again when reactivated.
 */
using UnityEngine;

public class FireBall : MonoBehaviour
{
    public float cronometro;

    void Update()
    {
        cronometro += 1 * Time.deltaTime;

        if(cronometro > 3)
        {
            gameObject.SetActive(false);
            cronometro = 0;
        }

        transform.Translate(Vector3.forward * 15 * Time.deltaTime);
    }
}
