/*
 * Tracks one gun's magazine ammo, reserve ammo and fire timing. StartFiring asks ShotControl for a
 * shot only when the fire interval has passed and the magazine has rounds, and FiringAction plays
 * the shot's effects, spends a round and restarts the timer. Update recomputes those gates each
 * frame and requests one automatic reload per empty magazine, while UpdateBulletCount and
 * ReloadBullet, called by WeaponSystem, move rounds from reserve into the magazine.
 */
using UnityEngine;
using TMPro;
public class WeaponFire : MonoBehaviour
{
    [SerializeField] private PhotonPlayerController photonPlayerController;
    [SerializeField] private ShotControl shotControl;
    public WeaponSystem weaponSystem;
    public WeaponRecoil recoil;

    public bool isFiring = false;

    public TrailRenderer trailBullet;
    public ParticleSystem flashParticle;
    public ParticleSystem hitsParticle;
    public Transform firePos;
    public Transform hitPos;
    [SerializeField] private float timeSinceLastShoot;

    [SerializeField] private bool canShootTime;

    public float fireRate = 10f;

    public int damage = 100;
    public int bulletToReload;

    
    public int bulletTotal = 100;
    public int bulletAmount;
    public int bulletPerRound = 30;
    [SerializeField] private bool canShootBullet;

   
    Ray ray;
    RaycastHit hitInfo;

    public string CharacterTag;
    public string PetsTag;
    
    public ManagerUIGamePlay managerUI;

    Vector3 StartPosition;
    Quaternion StartRotation;

    bool reloadReady = false;
    

    
    void Start()
    {
        // Saves the first child's local pose so ResetValues can restore it; needs a scene object
        // named CanvasPlayer with ManagerUIGamePlay.
        StartPosition = this.transform.GetChild(0).localPosition;
        StartRotation = this.transform.GetChild(0).localRotation;
        bulletAmount = bulletPerRound;
        managerUI = GameObject.Find("CanvasPlayer").GetComponent<ManagerUIGamePlay>();
    }

    public void ResetValues()
    {
        bulletAmount = bulletPerRound;
        this.transform.GetChild(0).localRotation = StartRotation;
        this.transform.GetChild(0).localPosition = StartPosition;
    }
    void particleGun(){
        if (flashParticle!= null){
            flashParticle.Play();
        }
    }

    public void StartFiring()
    {
        isFiring = true;
        // isFiring is set even when the shot is gated; only the local owner or a bot actually
        // fires.
        if(canShootTime && canShootBullet)
        {
            if (photonPlayerController.BotControl() || photonPlayerController._IsMine())
            {
                shotControl.Shot();
            }
        }
    }

    public void FiringAction()
    {
        particleGun();
        bulletAmount--;
        recoil.GenerateRecoil();
        weaponSystem.FireAnim();
        timeSinceLastShoot = 0f;
    }

    public void StopFiring()
    {
        isFiring = false;
    }

    /// <summary>
    /// Computes bulletToReload and takes it from the reserve without touching bulletAmount;
    /// ReloadBullet adds it afterwards.
    /// </summary>
    public void UpdateBulletCount(){
        int bulletForNextReload = 0;

        // Empty magazine with 30 per round: reserve 20 gives bulletToReload 20 and leaves reserve
        // 0, while reserve 50 gives 30 and leaves reserve 20.
        if(bulletAmount == 0)
        {
            //proper round not stackable
            if(bulletTotal < bulletPerRound)
            {
                bulletForNextReload = bulletPerRound - bulletTotal;
                bulletTotal = 0;
            }
            // proper round
            else if(bulletTotal >= bulletPerRound)
            {
                bulletTotal -= bulletPerRound;
            }

            bulletToReload = bulletPerRound - bulletForNextReload;
        }
        else
        {
            // Partly filled: 10 loaded with reserve 15 is short of the 20 missing, so all 15 move;
            // with reserve 50, 20 move and 30 stay.
            if(bulletTotal < bulletPerRound - bulletAmount )
            {
                if(bulletTotal + bulletAmount < bulletPerRound)
                {
                    bulletToReload = bulletTotal;
                    bulletTotal = 0;   
                }
                else
                {
                    bulletTotal = bulletTotal + bulletAmount - bulletPerRound;
                    bulletToReload = bulletPerRound;
                }

            }
            else
            {
                bulletToReload = bulletPerRound - bulletAmount;
                bulletTotal -= bulletToReload;
            }
        }
    }

    public void ReloadBullet(int amount)
    {
        bulletAmount += amount;
    }
    // Update is called once per frame
    void Update()
    {
        timeSinceLastShoot += Time.deltaTime;
        // A fireRate of 10 allows a shot once more than 0.1 seconds have passed.
        canShootTime = timeSinceLastShoot > 1f / fireRate;
        canShootBullet = bulletAmount > 0 && !weaponSystem.animatorEvent.isReloading;

        // reloadReady makes the automatic reload below fire once per empty magazine instead of
        // every frame.
        if(bulletAmount > 0){
            reloadReady = true;
        }

        if(bulletTotal < 0){
            bulletTotal = 0;
        }

        if(bulletAmount <= 0 && bulletTotal > 0 && reloadReady)
        {
            weaponSystem.ReloadWeapons();
            reloadReady = false;
        }

        if (photonPlayerController._IsMine())
        {
            managerUI.textCurrentAmmount.text = bulletAmount.ToString();

        }
    }
}
