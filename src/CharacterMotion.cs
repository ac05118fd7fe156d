using UnityEngine;
using UnityEngine.Animations;

public class CharacterMotion : MonoBehaviour
{
    [SerializeField] private Camera cameraPlayer;
    [SerializeField] private float PhotonLerpPositionSpeed;
    [SerializeField] private GameObject cinemachineCameraManager;
    public InputReader inputReader;
    [SerializeField] private Animator animator;
    [SerializeField] private CharacterController characterController;
    [SerializeField] private Animator aimLayer;

    //variables
    [SerializeField]
    private float leprSpeed = 1f;

    [SerializeField]
    private bool CrouchingState;

    [SerializeField] private bool RunningState;
    [SerializeField] private float jumpForce;
    [SerializeField] private bool isJumping;
    [SerializeField] private bool CheckIfGround;
    [SerializeField] private float inputX;
    [SerializeField] private float inputY;
    [SerializeField] private float lookX;
    [SerializeField] private float lookY;
    [SerializeField] private float moveAirDecrease;
    [SerializeField] private float jumpSpeed = 5f;

    [SerializeField] private float GravityMultiply = 3f;
    [SerializeField] private float jumpHorizontalSpeed = 3f;
    [SerializeField] private float jumpMultiply = 1f;
    [SerializeField] private float distanceToJump = 0.1f;
    [SerializeField] private float turnSpeed = 15f;
    [SerializeField] private float moveAirDecreaseFactor = 3f;

    //movent
    [SerializeField] private UnityEngine.Vector2 inputMove;
    private UnityEngine.Vector3 rootMotion;
    private UnityEngine.Vector3 velocity;

    public float vel;
    public float distanceToGround;
    public LayerMask layerMask;
    public float extraGravity;

    [SerializeField] private float timeSinceJump;

    [SerializeField] private float timeSinceFall;

    //photon
    [SerializeField] private PhotonPlayerController photonPlayerController;

    private void Awake()
    {
        animator = GetComponent<Animator>();
    }

    // Start is called before the first frame update
    private void Start()
    {
        cameraPlayer.GetComponent<Camera>().enabled = photonPlayerController._IsMine();
        cameraPlayer.GetComponent<AudioListener>().enabled = photonPlayerController._IsMine() && !photonPlayerController.BotControl();
        cameraPlayer.transform.tag = photonPlayerController._IsMine() ? "MainCamera" : "Untagged";

        cinemachineCameraManager.gameObject.SetActive(photonPlayerController._IsMine());
    }

    public void Move()
    {
        inputMove.x = inputReader.Move.x;
        inputMove.y = inputReader.Move.y;

        inputX = Mathf.Round(inputMove.normalized.x);
        inputY = Mathf.Round(inputMove.normalized.y);
    }

    private void OnAnimatorMove()
    {
        rootMotion = animator.deltaPosition;
    }

    public void JumpMultiplyZone(float multiply)
    {
        jumpMultiply = multiply;
    }

    private void DistanceToGround()
    {
        Ray ray = new UnityEngine.Ray(characterController.transform.position - UnityEngine.Vector3.down * (characterController.height / 2), UnityEngine.Vector3.down);
        RaycastHit hitinfo;
        if (Physics.Raycast(ray, out hitinfo, 100, layerMask)) //cast ray bellow
        {
            distanceToGround = hitinfo.distance;
            UnityEngine.Debug.DrawLine(characterController.transform.position, hitinfo.point);
        }

        if (distanceToGround < distanceToJump) //verify if is on ground
        {
            CheckIfGround = true;
        }
        else
        {
            CheckIfGround = false;
        }
    }

    public void Jump()
    {
        if (inputReader.Jump) //if player pressed and is on ground
        {
            if (CheckIfGround == true || CrouchingState == true)
            {
                jumpForce = 0; //clean falling speed
                animator.SetTrigger("Jump"); 
                jumpForce += jumpSpeed * jumpMultiply; //apply a Force to jump
                isJumping = true;
                timeSinceJump = 0f;
            }
        }
    }

    public void Run()
    {
        if (inputReader.Run)
        {
            RunningState = true;
        }
        else
        {
            RunningState = false;
        }
    }

    public void Crouching()
    {
        if (inputReader.Crouching)
        {
            CrouchingState = true;
        }
        else
        {
            CrouchingState = false;
        }
    }

    // Update is called once per frame
    private void Update()
    {
        //Raycast to check if is on ground
        DistanceToGround();

        //checar se pode aginachar
        Crouching();

        if (CrouchingState == false)
        {
            Run();
            Jump();
        }
        animator.SetBool("isCrouching", CrouchingState == true);
        Move();
        //velocitymagnetude

        vel = characterController.velocity.magnitude;

        //direction if character
        UnityEngine.Vector3 direction = new UnityEngine.Vector3(inputX, 0, inputY);

        //Magnitude if inputs works on analog
        float directionMagnitude = Mathf.Clamp01(direction.magnitude);

        //applyes rotation to ligth look on same direction
        if (photonPlayerController._IsMine() == false && photonPlayerController._IsBot() == false || photonPlayerController._IsBot() && photonPlayerController.BotControl() == false)
        {
            cameraPlayer.transform.eulerAngles = inputReader.Rotation;
        }

        float angle = cameraPlayer.transform.rotation.eulerAngles.y;

        transform.rotation = UnityEngine.Quaternion.Slerp(transform.rotation, UnityEngine.Quaternion.Euler(0, angle, 0), turnSpeed * Time.deltaTime);

        //applying the direction of direction on player
        direction = UnityEngine.Quaternion.AngleAxis(cameraPlayer.transform.rotation.eulerAngles.y, Vector3.up) * direction;
        direction.Normalize();

        if (RunningState) //applyes sprint varinatble on animator
        {
            if (!animator.GetBool("isAiming"))
            {
                if (inputY < 0.5)
                {
                    animator.SetBool("Sprint", false);
                }
                else
                {
                    animator.SetBool("Sprint", true);
                }
            }
            else
            {
                animator.SetBool("Sprint", false);
            }
        }
        else
        {
            animator.SetBool("Sprint", false);
        }

        aimLayer.SetBool("Sprinting", animator.GetBool("Sprint"));

        //when jumps
        if (isJumping)
        {

            aimLayer.SetBool("Sprinting", false);

            timeSinceJump += Time.deltaTime;
            //check if exited of ground
            if (timeSinceJump > 0.2f)
            {
                if (CheckIfGround || characterController.isGrounded)
                {
                    timeSinceJump = 0;
                    isJumping = false;
                }
            }
        }

        if (timeSinceJump == 0 && timeSinceFall > 0 && timeSinceFall < 0.1f)
        {
            jumpForce = 0;
        }

        animator.SetBool("isJumping", timeSinceJump > 0); //chage animation state

        animator.SetBool("inAir", !CheckIfGround); //change animation state 

        if (CheckIfGround) //if is on ground
        {
            if (!isJumping && timeSinceJump > 0.2f) //applyes slipping on ground
            {
                isJumping = false;
                jumpForce = -10;
            }

            timeSinceFall = 0; //this variable make 0
        }
        else //if is exited the ground
        {
            timeSinceFall += Time.deltaTime;
            jumpForce += Physics.gravity.y * GravityMultiply * Time.deltaTime; //applying gravity and direction of velocity on jump 

        }

        if (!CheckIfGround) //if is on air
        {
            if (moveAirDecrease > 0)
            {
                moveAirDecrease -= Time.deltaTime / moveAirDecreaseFactor; //move decreases multipler of movement
            }

            animator.SetFloat("Falling", animator.GetFloat("Falling") + Time.deltaTime); //trigger animation

            if (animator.GetBool("Sprint"))
            {
                velocity = direction * directionMagnitude * (jumpHorizontalSpeed * 2f * moveAirDecrease);//apluy velocity of player while they jump with multilpier
            }
            else
            {
                velocity = direction * directionMagnitude * (jumpHorizontalSpeed * moveAirDecrease);//apluy velocity of player while they jump with multilpier
            }

            velocity.y = jumpForce;//initial velocity of jump

            if (photonPlayerController._IsMine()) //if is mine (applyes multiplayer movevemnt)
            {
                characterController.Move(velocity * Time.deltaTime);
            }
        }
        else
        {
            animator.SetFloat("Falling", 0);

            if (jumpMultiply > 1)
            {
                //if is running move on air
                moveAirDecrease = jumpMultiply * .75f; //applyes multiplication if initial movement is multiplied
            }
            else
            {
                //if is walking move on air
                moveAirDecrease = jumpMultiply;
            }
        }

        rootMotion.y = jumpForce * Time.deltaTime;
        if (CheckIfGround && photonPlayerController._IsMine())
        {
            characterController.Move(rootMotion); //aplica movimento
        }
        
        //apply this value to the animator component managing the animation, so that the movement of the animation is synchronized with the actual change in the character's speed.
        animator.SetFloat("MoveX", Mathf.Lerp(animator.GetFloat("MoveX"), inputX, Time.deltaTime * leprSpeed));
        animator.SetFloat("MoveY", Mathf.Lerp(animator.GetFloat("MoveY"), inputY, Time.deltaTime * leprSpeed));
    }
}
