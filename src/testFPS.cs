using UnityEngine;

public class testFPS : MonoBehaviour
{
    public float speed = 6;
    public float mouseSensitivity = 5;
    public float jumpSpeed = 8.0f;
    public float gravity = 20.0f;

    public Transform cam;
    public Transform player;
    public CharacterController controller;
    private Vector3 moveDirection = Vector3.zero;
    private float currentRotationY;
    // Start is called before the first frame update
    void Start()
    {
        controller = GetComponent<CharacterController>();
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }
    // Update is called once per frame
    void Update()
    {
        // Obtiene el input del mouse para controlar la rotación de la cámara
        float mouseX = Input.GetAxis("Mouse X") * mouseSensitivity;
        float mouseY = Input.GetAxis("Mouse Y") * mouseSensitivity;

        // Establece la rotación de la cámara y del personaje
        currentRotationY += -mouseY;
        currentRotationY = Mathf.Clamp(currentRotationY, -80f, 80f);
        Quaternion targetRotation = Quaternion.Euler(currentRotationY, 0f, 0f);
        cam.localRotation = targetRotation;
        player.Rotate(0f, mouseX, 0f);

        // Establece la dirección de movimiento del personaje
        if (controller.isGrounded)
        {
            moveDirection = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
            moveDirection = player.TransformDirection(moveDirection);
            moveDirection *= speed;

            if (Input.GetButton("Jump"))
                moveDirection.y = jumpSpeed;
        }

        // Aplica gravedad al personaje
        moveDirection.y -= gravity * Time.deltaTime;

        // Mueve al personaje usando la dirección y velocidad calculadas
        controller.Move(moveDirection * Time.deltaTime);
    }
}
