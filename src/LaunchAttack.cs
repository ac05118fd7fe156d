/*
 * Spawns attackPrefab at launcherPos only when more than launcherRate seconds have passed since
 * the last launch; testLaunch fires whenever the cooldown allows.
 */
using UnityEngine;

public class LaunchAttack : MonoBehaviour
{
    public GameObject attackPrefab;

    private GameObject attack;

    public Transform launcherPos;
 
    public float launcherRate = 2f;

    [SerializeField]
    private float timeSinceLaunch;
    public bool testLaunch;
    public void Lauch()
    {
        
        if (timeSinceLaunch > launcherRate)
        {
            // Spawned under this object, then unparented so it keeps the launcher pose in world
            // space.
            attack = Instantiate(attackPrefab, transform);
            attack.transform.position = launcherPos.position;
            attack.transform.rotation = launcherPos.rotation;
            attack.transform.parent = null ;
            timeSinceLaunch = 0;
        }
    }
    private void Update()
    {
        timeSinceLaunch += Time.deltaTime;
        if (testLaunch)
        {
            Lauch();
        }
    }
}
