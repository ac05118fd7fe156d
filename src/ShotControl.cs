/*
 * Aims shots and spawns bullets. Shot runs on the firing client. It raycasts from the guide camera
 * up to 500 units against CrosshairHitMask and points Shoot_Position at the hit. It fills
 * per-bullet arrays of hit point, surface normal and rotation, one entry for regular weapons and
 * six for shotguns, and hands them to PhotonPlayerController.ShootAction. The RPC comes back into
 * CreateShot on the receiving clients. There, if this player is alive, one bullet per entry is
 * spawned at Shoot_Position.
 */
using UnityEngine;

public class ShotControl : MonoBehaviour
{
    [SerializeField] Health _HealthManager;
    [SerializeField] WeaponSystem _WeaponSystem;
    [SerializeField] LayerMask CrosshairHitMask;
    [SerializeField] PhotonPlayerController _PhotonPlayerController;
    [SerializeField] WeaponManager _WeaponManager;
    [SerializeField] Transform _GuideCamera;
    PlayerStats CurrentWeapon()
    {
        return _WeaponManager._CurrentStats;
    }
    public float CurrentFireRateToShoot;
    [Range(0.01f, 1f)] public float LossOfAccuracyPerShot;
    public float ShotErrorProbability;
    public GameObject BulletPrefab;
    public Transform Shoot_Position;

    /// <summary>
    /// Error probability plus weapon accuracy. For example, 0.1 + 0.8 gives 0.9.
    /// </summary>
    public float CurrentAccuracy()
    {
        return ShotErrorProbability + CurrentWeapon().Accuracy;
    }

    public void Shot()
    {    
        RaycastHit _CrosshairHit;
        if (CurrentWeapon().WeaponType != WeaponType.ShotGun)
        {
            Vector3[] HitPosition = new Vector3[1];
            Vector3[] DestroyBulletRotation = new Vector3[1];
            Quaternion[] BulletRotation = new Quaternion[1];
            Vector3 AimDirection = _GuideCamera.forward;
            // Bots skip the raycast. They use the point 3 units in front of the muzzle as both the
            // hit position and the destroy-rotation value, and keep whatever rotation
            // Shoot_Position already has.
            if (_PhotonPlayerController._IsBot())
            {
                HitPosition[0] = Shoot_Position.transform.position + Shoot_Position.transform.forward * 3;
                DestroyBulletRotation[0] = Shoot_Position.transform.position + Shoot_Position.transform.forward * 3;
            }
            else
            {
                if (Physics.Raycast(_GuideCamera.position, AimDirection, out _CrosshairHit, 500, CrosshairHitMask))
                {
                    // Turning the muzzle toward the crosshair hit makes the bullet fly from the
                    // gun to the point under the crosshair.
                    Shoot_Position.LookAt(_CrosshairHit.point);
                }
                else
                {
                    Shoot_Position.rotation = _GuideCamera.rotation;
                }
                HitPosition[0] = _CrosshairHit.point;
                DestroyBulletRotation[0] = _CrosshairHit.normal;
            }
            // The muzzle rotation is read after aiming, so it follows the LookAt or the camera
            // alignment above.
            BulletRotation[0] = Shoot_Position.rotation;

            //Manager send.
            _PhotonPlayerController.ShootAction(HitPosition, DestroyBulletRotation, BulletRotation);
        }
        else
        {
            Vector3[] _HitPosition = new Vector3[6];
            Vector3[] _DestroyBulletRotation = new Vector3[6];
            Quaternion[] _BulletRotation = new Quaternion[6];

            // All six rays use the same camera position and forward direction, so every pellet
            // gets the same values.
            for (int i = 0; i < 6; i++) //shot 6 bullets always
            {
                Vector3 AimDirection = _GuideCamera.forward;
                if (Physics.Raycast(_GuideCamera.position, AimDirection, out _CrosshairHit, 500, CrosshairHitMask))
                {
                    //Helps not error simulation
                    Shoot_Position.LookAt(_CrosshairHit.point);

                    //Calculate shoot symulation
                    _HitPosition[i] = _CrosshairHit.point;
                    _DestroyBulletRotation[i] = _CrosshairHit.normal;
                    _BulletRotation[i] = Shoot_Position.rotation;
                }
                else
                {
                    // On a miss only the rotation is set. The position and normal entries keep
                    // their default zero vectors.
                    Quaternion _EmptySpaceRotation = _GuideCamera.rotation;
                    _BulletRotation[i] = _EmptySpaceRotation;
                }
            }
            //Manager send.
            _PhotonPlayerController.ShootAction(_HitPosition, _DestroyBulletRotation, _BulletRotation);
        }
    }
    /// <summary>
    /// Loops over FinalPoint.Length, so DestroyBulletRotation and BulletRotation must be at least
    /// that long. Each bullet gets its own point and rotation but shares the same stats object.
    /// </summary>
    public void CreateShot(BulletStats _BulletStats, bool _IsMine)
    {
        if (_HealthManager.isAlive())
        {
            for (int i = 0; i < _BulletStats.FinalPoint.Length; i++)
            {
                GameObject _BulletClone = Instantiate(BulletPrefab, Shoot_Position.position, _BulletStats.BulletRotation[i]);
                _BulletClone.GetComponent<BulletProjectile>().FinalPoint = _BulletStats.FinalPoint[i];
                _BulletClone.GetComponent<BulletProjectile>().DestroyBulletRotation = _BulletStats.DestroyBulletRotation[i];
                _BulletClone.GetComponent<BulletProjectile>().Shoot(_BulletStats, _IsMine);
            }
            // The weapon's firing action runs once per shot, not once per bullet.
            _WeaponSystem.CurrentWeapon().FiringAction();
        }
    }
}
