/*
 * Aims a bot's camera and decides whether to fire each frame while the bot is alive and
 * bot-controlled. The camera is moved to a guide transform, then eased toward the target from
 * AiLocomotion when it is within MaxDistanceToShoot, or otherwise toward a point two units ahead.
 * The fire decision is written to InputReader.Fire.
 */
using UnityEngine;
[RequireComponent(typeof(AiLocomotion))]
public class AiShooting : MonoBehaviour
{
    [Header ("References")]
    [SerializeField] private PhotonPlayerController _PhotonPlayerController;
    [SerializeField] private AiLocomotion AiMove;
    [SerializeField] private ShotControl _ShotControl;
    [SerializeField] private InputReader inputReader;
    [SerializeField] private Health _Health;
    [SerializeField] private Transform _GunPoint;
    [SerializeField] private Transform _Camera;
    [SerializeField] private Transform _CameraGuide;

    [Header ("Properties")]
    public bool readyToShoot;
    [SerializeField] private LayerMask _Objetivos;

    public float angleToShoot = 40;
    public float MaxDistanceToShoot = 12;

    void Start()
    {
        AiMove = GetComponent<AiLocomotion>();
        inputReader = GetComponent<InputReader>();
    }

    void Update()
    {
        // This is cleared first, but the early return below skips the write to inputReader.Fire,
        // so Fire keeps its last value on that path.
        readyToShoot = false;
        if (!_Health.isAlive() || !_PhotonPlayerController.BotControl()) {
            
            return;
        }

        _Camera.position = _CameraGuide.position;

        if (AiMove.target != null && AiMove.distanceToTarget < MaxDistanceToShoot)
        {
            // The aim point is raised by 1.5 plus the height difference between target and bot.
            // For example, a target 2 units higher is aimed at 3.5 units above its origin.
            Quaternion _RotationForLookAtTarget = Quaternion.LookRotation((AiMove.target.position + new Vector3(0, 1.5f + (AiMove.target.position.y - transform.position.y), 0)) - _Camera.transform.position);
            // A fixed 0.05 Lerp per frame covers 5% of the remaining rotation, so the aiming speed
            // depends on frame rate.
            _Camera.transform.rotation = Quaternion.Lerp(_Camera.transform.rotation, _RotationForLookAtTarget, 0.05f);

            // About one in twenty in-range frames fires. At 60 frames per second that averages
            // roughly three shots per second.
            readyToShoot = UnityEngine.Random.value < 0.05;

        }else{

            Quaternion _RotationForLookAtTarget = Quaternion.LookRotation((transform.position + (transform.forward * 2)) - _Camera.transform.position);
            _Camera.transform.rotation = Quaternion.Lerp(_Camera.transform.rotation, _RotationForLookAtTarget, 0.05f);
        }

        inputReader.Fire = readyToShoot;
    }
}
