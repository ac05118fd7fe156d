using UnityEngine;

public class NPC : MonoBehaviour
{
    public RagdollManager _RagdollManager;
    public Animator _Animator;
    public Transform bulletPosition;//punto donde instanciar la bala en el Arma
    public GameObject bulletPrefab;//Prefab de la bala
    public Transform ShotPoint; // Punto de apuntado para saber si existen paredes en la trayectoria de el disparo
    public PlayerStats[] _Weapons;//Lista de armas con las que puede jugar el NPC.
    public PlayerStats _PlayerStats;
    public bool CanMove; // Ignorar, la hice con el proposito de poner el respawn del Personaje NPC
    private bool CanShoot = true;
    public int LifePoints = 100; // Cantidad de Vida (Este atributo es controlado por los eventos SetDamage
    public int ShieldPoints = 50;//Cantidad de Escudo (Este atributo es controlado por los eventos SetDamage

    public Transform _BreakShieldEffect;//Icono o prefab de efecto, al romperse el escudo.

    public bool IsAgressive = true;
    Vector3 _StartPosition;
    public Transform _ShotGuide;
    public LayerMask _Mask;
    public GameObject _TPose;

    private int BulltetCount;//Numero de balas por cargador del personaje.
    private int PlayerWeaponCode;// numero de arma aleatorio
    void OnEnable()
    {
        _TPose.SetActive(true);
        ReviveNPC();
    }
    void Start()
    {
        PlayerWeaponCode = Mathf.RoundToInt((_Weapons.Length-1) * Random.value);
        _PlayerStats = _Weapons[PlayerWeaponCode];
        if (GameObject.Find("NameOfNPCWeapon"))
        {
            GameObject.Find("NameOfNPCWeapon").GetComponent<UnityEngine.UI.Text>().text = _PlayerStats.name;
        }

        ResetBullets();
        _StartPosition = transform.position;
    }
    public void UpdateWeapon()
    {
        PlayerWeaponCode = (PlayerWeaponCode + 1) % _Weapons.Length;
        _PlayerStats = _Weapons[PlayerWeaponCode];
        if (GameObject.Find("NameOfNPCWeapon"))
        {
            GameObject.Find("NameOfNPCWeapon").GetComponent<UnityEngine.UI.Text>().text = _PlayerStats.name;
        }
        ResetBullets();
    }
    void ResetBullets() //Recarga automatica del arma.
    {
        BulltetCount = _PlayerStats.BulletCapacity;
    }
    public void ReviveNPC()
    {
        LifePoints = 100;
        ShieldPoints = 50;
    }
    void ResetShot()
    {
        CanShoot = true;
    }
    public void SetDamage(int DamagePoints)
    {
        if (LifePoints > 0)
        {
            if (DamagePoints > ShieldPoints)
            {
                LifePoints = (LifePoints - DamagePoints) + (ShieldPoints);
                if (ShieldPoints > 0)
                {
                    Instantiate(_BreakShieldEffect, transform.position, Quaternion.identity, this.transform); //Crear efecto de ruptura de escudo
                }
                ShieldPoints = 0;

            }
            else
            {
                ShieldPoints -= DamagePoints;
            }
            if (LifePoints < 1)
            {
                Die();
            }

        }
    }
    void Die()
    {
        FindObjectOfType<NPCManager>().RespawnPlayer(this.gameObject);
        _RagdollManager.CreateRagdoll();
    }
    void CreateShot(Vector3 aimDir)
    {
        BulletStats GetStats = new BulletStats();
        GetStats.bulletVisualCode = _PlayerStats.BulletVisualCode;
        GetStats.IsOneShot = !(_PlayerStats.WeaponType == WeaponType.ShotGun);
        GetStats.BulletDamage = _PlayerStats.Damage;
        GetStats.BulletIsCritical = Random.value < _PlayerStats.CriticalPercentage;
        GetStats.BulletCriticalMultiplier = _PlayerStats.CriticalMultiplier;
        GetStats.BulletOwner = "NPC";
        GetStats.BulletTeam = 4;
    }
}
