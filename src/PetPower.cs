/*
 * Lets the owning player aim a pet power at the point under the screen centre, start a cooldown,
 * and spawn the power's effects. While the pet action input is held, Update calls
 * UpdateWallMarker, which raycasts from the viewport centre and places the reference marker. On
 * release with a hit, a PetPowerAction carrying the point and facing is handed to the player
 * controller. BuildWall consumes such an action: it spawns a referencePetPower instance, sends the
 * pet toward it, and starts a per-pet coroutine that waits for the pet's trigger before spawning
 * prefabPower. isActive gates aiming and stays false during the cooldown run by
 * ButtonInstancePower and ResetImage, and SetPowers must run first to fill prefabPower,
 * timeCountdown, the marker and the UI button.
 */
using Photon.Pun;
using System.Collections;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class PetPower : MonoBehaviourPunCallbacks
{
  [SerializeField] private InputReader _InputReader;
  [SerializeField] private Health _PlayerHealth;
  [SerializeField] private PhotonPlayerController _PhotonPlayerController;
  [SerializeField] private LayerMask layerMask;
  public bool isActive;

  public GameObject prefabPower;
  public GameObject reference;

  public Image imgPower;
  public Button buttonPower;
  public float timeAdd;
  public float loadFillAmount;
  public PlayerDataPet[] _petDataPower;
  public ManagerUIGamePlay managerUI;
  public string currentPet;

  [Header("ViewPower")]
  public Camera cam;

  [Header("Wall Building parameters"), Space]
  public Vector3 destination;
  public float timeCountdown = 15f;
  public Quaternion rotation;
  public float detectRange = 20f;

  public bool inRange;
  public bool wallMarkerActive;
  public bool wallBuilding;
  public string tecla;
  public bool spawn;

  public int wallCubeDistance;
  public int wallCubeAmount;

  public GameObject petFriend;
  public GameObject referencePetPower;

  private void Start()
  {
    managerUI = GameObject.Find("CanvasPlayer").GetComponent<ManagerUIGamePlay>();
    // Only the owning client's copy keeps Update running; remote copies are disabled right away.
    enabled = _PhotonPlayerController._IsMine();
  }

  private void Update()
  {
    // In any state other than owned and alive, the marker is hidden and aiming is reset.
    if (_PhotonPlayerController._IsMine() && _PlayerHealth.isAlive())
    {
      if (isActive)
      {
        if (_InputReader.PetAction)
        {
          wallMarkerActive = true;
          UpdateWallMarker();
        }
        // wallMarkerActive marks the release frame apart from frames where the input was never
        // pressed, so the action is sent once per press and only when the last raycast hit.
        if (!_InputReader.PetAction && wallMarkerActive)
        {
          reference.SetActive(false);
          wallMarkerActive = false;          
          if (inRange)
          {
            _PhotonPlayerController.ControlPetAction(new PetPowerAction(destination, rotation));
          }
        }
      }
      else
      {
        // While the cooldown runs isActive is false, so holding the input shows nothing.
        wallMarkerActive = false;
        reference.SetActive(false);
      }
    }
    else
    {
      wallMarkerActive = false;
      reference.SetActive(false);
    }
  }
  /// <summary>
  /// Looks up the entry whose NamePet equals currentPet and copies its icon, cooldown and prefab;
  /// with no match these keep their previous values, but the button is still wired. The marker
  /// becomes the first child of the current reference object. Each call registers one more click
  /// listener on the button.
  /// </summary>
  public void SetPowers()
  {
    managerUI = GameObject.Find("CanvasPlayer").GetComponent<ManagerUIGamePlay>();
    for (int i = 0; i < _petDataPower.Length; i++)
    {
      if (currentPet == _petDataPower[i].NamePet)
      {
        if (_PhotonPlayerController._IsMine())
        {
          managerUI.imgPowerPet.sprite = _petDataPower[i].powerUI;
          managerUI.buttonPowerPet.GetComponent<Image>().sprite = _petDataPower[i].powerUI;
        }
        timeCountdown = _petDataPower[i].countdownTimer;
        Debug.Log("Tiempo timeCountdown: " + timeCountdown.ToString());
        prefabPower = _petDataPower[i].prefabPower;
        reference=reference.transform.GetChild(0).gameObject;
      }
    }
    buttonPower = managerUI.buttonPowerPet.GetComponent<Button>();
    imgPower = managerUI.imgPowerPet;
    buttonPower.onClick.AddListener(ButtonInstancePower);
  }
  /// <summary>
  /// Starts the cooldown only when the power is ready: the button is locked, the fill restarts at
  /// 0, and ResetImage runs once per second after a 1 s delay, adding 1/timeCountdown each tick.
  /// Example: timeCountdown 15 gives timeAdd of about 0.0667, so the fill reaches 1 after roughly
  /// 15 ticks. A timeCountdown of 0 makes timeAdd infinite, so the first tick completes it.
  /// </summary>
  public void ButtonInstancePower()
  {
    if (isActive)
    {
      isActive = false;
      wallBuilding = true;
      buttonPower.interactable = false;
      timeAdd = 1f / timeCountdown;
      Debug.Log("Tiempo timeAdd  /  timeCountdown: " + timeAdd.ToString()+timeCountdown.ToString());
      imgPower.fillAmount = 0f;
      loadFillAmount = 0f;
      InvokeRepeating("ResetImage", 1f, 1f);
    }
  }
  /// <summary>
  /// Cooldown tick; once the fill reaches 1 it restores the button, isActive and wallBuilding and
  /// stops its own repeat.
  /// </summary>
  void ResetImage()
  {
    loadFillAmount += timeAdd;
    imgPower.fillAmount = loadFillAmount;
    if (loadFillAmount >= 1)
    {
      loadFillAmount = 0f;
      buttonPower.GetComponent<Button>().interactable = true;
      isActive = true;
      wallBuilding = false;
      CancelInvoke("ResetImage");
    }
  }

  /// <summary>
  /// Only starts the cooldown; it builds nothing itself.
  /// </summary>
  public void SpawnInvoke()
  {
    if (spawn && isActive && inRange && !wallBuilding)
    {
      ButtonInstancePower();
    }
  }

  /// <summary>
  /// Casts a ray through the screen centre, limited to detectRange and layerMask. On a hit, the
  /// stored rotation is replaced by one facing from the InputReader's position to the hit point, so
  /// the sent action faces away from the player rather than along the camera ray.
  /// </summary>
  void UpdateWallMarker()
  {
    Ray ray = cam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 0));
    RaycastHit raycastHit;
    if (Physics.Raycast(ray, out raycastHit, detectRange,layerMask))
    {
      inRange = true;
      destination = raycastHit.point;
      rotation = Quaternion.LookRotation(ray.direction);
    }
    else
    {
      inRange = false;
    }
    if (inRange)
    {
      reference.transform.position = destination;
      rotation = Quaternion.LookRotation(destination - _InputReader.transform.position);
      reference.transform.rotation = rotation;
      reference.SetActive(true);
    }
    else
    {
      reference.SetActive(false);
    }
  }

  /// <summary>
  /// Runs for one PetPowerAction on whichever client receives it. The switch on currentPet picks
  /// the spawn point and the coroutine, and an unmatched name spawns nothing. Each
  /// referencePetPower instance is destroyed after 20 s, and its position is passed to the pet's
  /// PowerLaunch.
  /// </summary>
  public void BuildWall(PetPowerAction GetPetPowerAction)
  {
    wallBuilding = true;
    wallMarkerActive = false;
    switch (currentPet)
    {
      case "Tierra":
        GameObject tierra = Instantiate(referencePetPower, GetPetPowerAction.destination, Quaternion.identity);
        tierra.transform.rotation = GetPetPowerAction.rotation;
        Destroy(tierra, 20f);
        petFriend.GetComponent<NavMeshAgentMove>().PowerLaunch(tierra.transform.position);
        StartCoroutine(TierraPowerCoroutine(GetPetPowerAction));
        break;
      case "Lobo":
        // This case ignores the action's destination and uses this object's first child, parenting
        // the instance to it so it follows.
        GameObject lobo = Instantiate(referencePetPower, transform.GetChild(0).position, Quaternion.identity);
        lobo.transform.SetParent(transform.GetChild(0));
        Destroy(lobo, 20f);
        petFriend.GetComponent<NavMeshAgentMove>().PowerLaunch(lobo.transform.position);
        StartCoroutine(LoboPowerCoroutine(GetPetPowerAction));
        break;
      case "Dragon":
        GameObject dragon = Instantiate(referencePetPower, GetPetPowerAction.destination, Quaternion.identity);
        // PetPowerAction is a class, so zeroing the quaternion's x and z here also changes the
        // rotation the coroutine reads later.
        GetPetPowerAction.rotation.x = 0;
        GetPetPowerAction.rotation.z = 0;
        dragon.transform.rotation = GetPetPowerAction.rotation;        
        Destroy(dragon, 20f);
        petFriend.GetComponent<NavMeshAgentMove>().PowerLaunch(dragon.transform.position);
        StartCoroutine(DragonPowerCoroutine(GetPetPowerAction));
        break;
      case "FurFly":
        GameObject furfly = Instantiate(referencePetPower, GetPetPowerAction.destination, Quaternion.identity);
        furfly.transform.rotation = GetPetPowerAction.rotation;
        Destroy(furfly, 20f);
        petFriend.GetComponent<NavMeshAgentMove>().PowerLaunch(furfly.transform.position);
        StartCoroutine(FurflyPowerCoroutine(GetPetPowerAction));
        break;
      case "Pokecat":
        GameObject pokecat = Instantiate(referencePetPower, GetPetPowerAction.destination, Quaternion.identity);
        GetPetPowerAction.rotation.x = 0;
        GetPetPowerAction.rotation.z = 0;
        pokecat.transform.rotation = GetPetPowerAction.rotation;
        Destroy(pokecat, 20f);
        petFriend.GetComponent<NavMeshAgentMove>().PowerLaunch(pokecat.transform.position);
        StartCoroutine(BoltyPowerCoroutine(GetPetPowerAction));
        break;
    }

    // Only the owner starts the cooldown, and only if isActive is still set.
    if (_PhotonPlayerController._IsMine()) { ButtonInstancePower(); }
  }

  /// <summary>
  /// Waits for the pet's testTriggerPower flag, then places wallCubeAmount copies of prefabPower
  /// wallCubeDistance apart along world x, under an empty root at the destination. Rotating the
  /// root swings the row around that point, and a local shift of -(n-1)*d/2 centres it. Example: 5
  /// cubes 2 apart sit at 0, 2, 4, 6 and 8 and shift by -4 to span -4 to 4. The root is destroyed
  /// after 20 s, and PetRun follows 1 s later.
  /// </summary>
  IEnumerator TierraPowerCoroutine(PetPowerAction GetPetPowerAction)
  {
    yield return new WaitUntil(() => petFriend.GetComponent<NavMeshAgentMove>().testTriggerPower == true);
    GameObject wall = new GameObject();
    wall.transform.position = GetPetPowerAction.destination;
    wall.name = "Wall";
    for (int i = 0; i < wallCubeAmount; i++)
    {
      GameObject wallObject = Instantiate(prefabPower,GetPetPowerAction.destination + new Vector3(i * wallCubeDistance, 0, 0),prefabPower.transform.rotation);
      wallObject.transform.SetParent(wall.transform);
    }
    wall.transform.rotation = GetPetPowerAction.rotation;
    wall.transform.Translate(new Vector3(-(wallCubeAmount - 1) * wallCubeDistance / 2f, 0, 0), Space.Self);
    Destroy(wall, 20f);
    Invoke("PetRun", 1);
  }
  /// <summary>
  /// Spawns prefabPower at the destination with the flattened rotation and gives its Tornado the
  /// owner's name and team.
  /// </summary>
  IEnumerator DragonPowerCoroutine(PetPowerAction GetPetPowerAction)
  {
    yield return new WaitUntil(() => petFriend.GetComponent<NavMeshAgentMove>().testTriggerPower == true);
    GameObject dragon = Instantiate(prefabPower, GetPetPowerAction.destination, Quaternion.identity);

    dragon.transform.rotation = GetPetPowerAction.rotation;
    dragon.GetComponent<Tornado>().SetStats(_PhotonPlayerController._PlayerName(),_PhotonPlayerController.GetTeam());

    Invoke("PetRun", 1);
  }
  /// <summary>
  /// Same steps as the dragon coroutine, using the rotation flattened in the Pokecat case.
  /// </summary>
  IEnumerator BoltyPowerCoroutine(PetPowerAction GetPetPowerAction)
  {
    yield return new WaitUntil(() => petFriend.GetComponent<NavMeshAgentMove>().testTriggerPower == true);
    GameObject pokecat = Instantiate(prefabPower, GetPetPowerAction.destination, Quaternion.identity);

    pokecat.transform.rotation = GetPetPowerAction.rotation;
    pokecat.GetComponent<Tornado>().SetStats(_PhotonPlayerController._PlayerName(), _PhotonPlayerController.GetTeam());

    Invoke("PetRun", 1);
  }
  /// <summary>
  /// Spawns the shield at the first child and sets the child Health's damage multiplier to 0.15. It
  /// parents the shield so it moves with the player; PetRun follows 2 s later.
  /// </summary>
  IEnumerator LoboPowerCoroutine(PetPowerAction GetPetPowerAction)
  {
    yield return new WaitUntil(() => petFriend.GetComponent<NavMeshAgentMove>().testTriggerPower == true);

    GameObject lobo = Instantiate(prefabPower, transform.GetChild(0).position, Quaternion.identity);
    
    GetComponentInChildren<Health>().SetDamageMultiplier(0.15f);
    lobo.GetComponent<Shield>().SetStats(_PhotonPlayerController._PlayerName(), _PhotonPlayerController.GetTeam());
    lobo.transform.SetParent(transform.GetChild(0));

    Invoke("PetRun", 2);
  }
  /// <summary>
  /// Spawns prefabPower at the destination with identity rotation; the action's rotation is not
  /// used here.
  /// </summary>
  IEnumerator FurflyPowerCoroutine(PetPowerAction GetPetPowerAction)
  {
    yield return new WaitUntil(() => petFriend.GetComponent<NavMeshAgentMove>().testTriggerPower == true);

    GameObject furfly = Instantiate(prefabPower, GetPetPowerAction.destination, Quaternion.identity);
    Invoke("PetRun", 2);
  }
  /// <summary>
  /// Ends the pet's power launch on its NavMeshAgentMove, 1 or 2 s after each coroutine spawns its
  /// effect.
  /// </summary>
  void PetRun()
  {
    petFriend.GetComponent<NavMeshAgentMove>().PowerLaunchOver();
  }
}
/// <summary>
/// Data passed from aiming to BuildWall: the hit point and the facing computed in UpdateWallMarker.
/// Because it is a class, every holder of an instance shares the same values.
/// </summary>
[System.Serializable]
public class PetPowerAction
{
  public Vector3 destination;
  public Quaternion rotation;

  public PetPowerAction(Vector3 GetDestination,Quaternion GetRotation)
  {
    this.destination= GetDestination;
    this.rotation= GetRotation;
  }
}
