/*
 * Receives Unity Input System callbacks and writes them into the shared InputReader, which the
 * rest of the player reads and syncs. Every handler does nothing while useControllerLocal is
 * false, so input can be switched off per player. Button handlers keep held flags: performed sets
 * a flag true and canceled sets it false. Jump is a press pulse that InputReader clears.
 */
using UnityEngine.InputSystem;
using UnityEngine;

public class InputLocal : MonoBehaviour
{
    [SerializeField]
    private InputReader inputReader;

    [SerializeField]
    private bool useControllerLocal;
    [Range(0.1f, 1f)]
    public float mouseSensitivity =1;
    public void SetControllerStatus(bool GetStatus)
    {
        useControllerLocal = GetStatus;
    }

    public void InputMove(InputAction.CallbackContext context)
    {
        if (useControllerLocal)
        {
            // Normalizing makes any tilt full length: a half tilt of (0.5, 0.5) becomes about
            // (0.71, 0.71), and zero stays zero.
            inputReader.Move.x = context.ReadValue<Vector2>().normalized.x;
            inputReader.Move.y = context.ReadValue<Vector2>().normalized.y;
        }
    }

    public void InputRotate(InputAction.CallbackContext context)
    {
        if (useControllerLocal)
        {
            // The look delta is scaled by mouseSensitivity, 0.1 to 1; a delta of 10 at 0.5 gives
            // 5.
            inputReader.Rotate.x = context.ReadValue<Vector2>().x * mouseSensitivity;
            inputReader.Rotate.y = context.ReadValue<Vector2>().y * mouseSensitivity;

        }
    }

    public void InputFire(InputAction.CallbackContext context)
    {
        if (useControllerLocal)
        {
            if (context.performed)
            {
                inputReader.Fire = true;
            }
            if (context.canceled)
            {
                inputReader.Fire = false;
            }
        }
    }

    public void InputAim(InputAction.CallbackContext context)
    {
        if (useControllerLocal)
        {
            if (context.performed)
            {
                inputReader.Aim = true;
            }
            if (context.canceled)
            {
                inputReader.Aim = false;
            }
        }
    }

    public void InputJump(InputAction.CallbackContext context)
    {
        if (useControllerLocal)
        {
            // Set only on Started and never cleared here; InputReader.LateUpdate resets it, so one
            // press lasts one frame.
            if (context.phase == InputActionPhase.Started)
            {
                inputReader.Jump = true;
            }
        }
    }

    public void InputRun(InputAction.CallbackContext context)
    {
        if (useControllerLocal)
        {
            // Run turns on when the action starts, not when it is performed, and turns off on
            // cancel.
            if (context.phase == InputActionPhase.Started)
            {
                inputReader.Run = true;
            }
            if (context.canceled)
            {
                inputReader.Run = false;
            }
        }
    }

    public void InputReload(InputAction.CallbackContext context)
    {
        if (useControllerLocal)
        {
            // Reload and weapon change are consumed by InputReader.LateUpdate, which sends the
            // request once and clears the flag.
            if (context.performed)
            {
                inputReader.Reload = true;
            }
            if (context.canceled)
            {
                inputReader.Reload = false;
            }
        }
    }
    public void InputChangeWeapon(InputAction.CallbackContext context)
    {
        if (useControllerLocal)
        {
            if (context.performed)
            {
                inputReader.ChangeWeapon = true;
            }
            if (context.canceled)
            {
                inputReader.ChangeWeapon = false;
            }
        }
    }

    public void InputCrouching(InputAction.CallbackContext context)
    {
        if (useControllerLocal)
        {
            if (context.performed)
            {
                inputReader.Crouching = true;
            }
            if (context.canceled)
            {
                inputReader.Crouching = false;
            }
        }
    }

    public void InputPetAction(InputAction.CallbackContext context)
    {
        if (useControllerLocal)
        {
            if (context.performed)
            {
                inputReader.PetAction = true;
            }
            if (context.canceled)
            {
                inputReader.PetAction = false;
            }
        }
    }

    public void InputPauseAction()

    {
        // Takes no callback context and opens the menu only for the locally owned player while
        // input is on.
        if (GetComponentInParent<PhotonPlayerController>()._IsMine() && useControllerLocal)
        {
            FindObjectOfType<ManagerUIGamePlay>().MenuButtonPressed();
        }
    }


  
}
