/*
 * Handles one fired bullet. Shoot copies the shot's stats, turns them into whole-number damage,
 * records where the flight began, sets the speed along the bullet's forward axis and switches its
 * collider on. The first collision stops the bullet. If it has flown farther than _maxDistance it
 * is simply removed. Otherwise a "BulletTarget" that accepts this owner and team takes the damage,
 * and the shooter's own client also spawns a floating number. An impact effect is then spawned and
 * the bullet destroyed.
 */
using UnityEngine;
using TMPro;

public class BulletProjectile : MonoBehaviour
{
    public GameObject _DamageText;
    public float[] _DamageMultiplier;
    int _Damage;
    bool _isCritical;
    bool _isMine;
    internal BulletStats _CurrentStats;
    private Vector3 _startPosition;
    [SerializeField] float _maxDistance;
    Rigidbody rb;
    public enum BulletMovementType { Physics, Calculated, Teleport }
    [Header("Bullet Settings")]
    public float BulletVelocity;

    public GameObject DestroyBulletParticle;
    [HideInInspector] public Vector3 DestroyBulletRotation;

    public BulletMovementType MovementType;
    [HideInInspector] public Vector3 FinalPoint;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        rb.collisionDetectionMode = CollisionDetectionMode.Continuous;
    }

    public void DestroyBullet()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Unity runs Awake inside Instantiate but runs Start later, so rb is already set when
    /// ShotControl calls Shoot right after creating the bullet.
    /// </summary>
    void Awake(){
        rb = GetComponent<Rigidbody>();
    }

    public void Shoot(BulletStats _BulletStats, bool _IsMine)
    {
        _CurrentStats = _BulletStats;
        _isMine = _IsMine;
        if (_BulletStats.BulletIsCritical)
        {
            _isCritical = true;
            // Critical damage is rounded after the multiplier is applied. For example, 12.4 × 1.5
            // = 18.6 becomes 19.
            _Damage = Mathf.RoundToInt(_BulletStats.BulletDamage * _BulletStats.BulletCriticalMultiplier);
        }
        else
        {
            _isCritical = false;
            _Damage = Mathf.RoundToInt(_BulletStats.BulletDamage);
        }
        _startPosition = transform.position;
        rb.velocity = transform.forward * BulletVelocity;
        GetComponent<Collider>().enabled = true;
    }

    void OnCollisionEnter(Collision collision)
    {
        rb.velocity = Vector3.zero;
        // Range is measured as a straight line from the spawn point to the point of impact, so a
        // hit beyond the range does no damage and spawns no effect.
        if (_maxDistance < Vector3.Distance(_startPosition, transform.position))
        {
            Destroy(gameObject);
            return;
        }
        else if (collision.transform.tag == "BulletTarget" && collision.transform.GetComponent<BulletTarget>().CanReceiveDamage(_CurrentStats.BulletOwner, _CurrentStats.BulletTeam))
        {
            GetComponent<Collider>().enabled = false;
            rb.velocity = Vector3.zero;
            collision.transform.GetComponent<BulletTarget>().ReceiveDamage(_Damage, _CurrentStats.BulletOwner);
            if (_isMine)
                Instantiate(_DamageText, collision.contacts[0].point, Quaternion.identity).GetComponent<DamageText>().ShowDamageByNumber(_Damage, _isCritical ? Color.red : Color.white);
        }

        // FromToRotation turns the bullet's forward axis onto DestroyBulletRotation, which holds
        // the hit normal for players' shots. That turn is then applied on top of the bullet's own
        // rotation.
        GameObject _DestroyedBulletClone = Instantiate(DestroyBulletParticle, collision.contacts[0].point, Quaternion.FromToRotation(transform.forward, DestroyBulletRotation) * transform.rotation);

        Destroy(gameObject);
    }
}
