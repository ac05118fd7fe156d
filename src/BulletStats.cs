/*
 * Data for one shot, sent as JSON over RPC. The three arrays hold one entry per bullet: six for a
 * shotgun, one otherwise.
 */
using UnityEngine;

public class BulletStats
{
    public bool IsOneShot;
    public float BulletDamage;
    public float BulletCriticalMultiplier;
    public bool BulletIsCritical;
    public string BulletOwner;
    public int BulletTeam;

    public int bulletVisualCode;
    public Vector3[] FinalPoint;
    public Vector3[] DestroyBulletRotation;
    public Quaternion[] BulletRotation;
}
