/*
 * Holds the player's current input flags and shares them over Photon. The owner writes move, fire,
 * aim, jump, run, crouch and the main camera's angles. Other clients read them back in the same
 * order, so the writes and reads must stay in step. LateUpdate turns the jump, reload and
 * weapon-change flags into one-frame pulses.
 */
using Photon.Pun;
using UnityEngine;
using Cinemachine;

public class InputReader : MonoBehaviour,IPunObservable
{
    [SerializeField]
    private PhotonPlayerController _PhotonPlayerController;

    [SerializeField]
    private float _LerpSpeed;

    [SerializeField]
    private WeaponSystem weaponSystem;

    // A jump cleared by LateUpdate before the next serialization is still sent there.
    private bool _JumpToSend;

    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            stream.SendNext(Move);
            stream.SendNext(Fire);
            stream.SendNext(Aim);
            stream.SendNext(Jump || _JumpToSend);
            _JumpToSend = false;
            stream.SendNext(Run);
            stream.SendNext(Crouching);
            stream.SendNext(Camera.main.transform.eulerAngles);
        }
        else
        {
            Move = (Vector2)stream.ReceiveNext();
            Fire = (bool)stream.ReceiveNext();
            Aim = (bool)stream.ReceiveNext();
            // A received jump only sets the flag, and LateUpdate clears it, so a remote jump lasts
            // one frame.
            bool doJump = (bool)stream.ReceiveNext();
            Run = (bool)stream.ReceiveNext();
            Crouching = (bool)stream.ReceiveNext();
            // The owner's camera angles arrive in Rotation.
            Rotation = (Vector3)stream.ReceiveNext();


            if (doJump)
            {
                Jump = true;
            }
        }
    }

    private void LateUpdate()
    {
        if (Jump)
        {
            _JumpToSend = true;
            Jump = false;
        }
        if (Reload)
        {

            weaponSystem.ReloadWeaponRequest();
            Reload = false;
        }

        if (ChangeWeapon)
        {

            weaponSystem.ChangeWeaponRequest();
            ChangeWeapon = false;
        }

    }


    public Vector2 Move;
    public Vector2 Rotate;
    public bool Fire;
    public bool Aim;
    public bool Jump;
    public bool Run;
    public bool Crouching;
    public bool Reload;
    public bool ChangeWeapon;
    public bool PetAction;
    public Vector3 Rotation;
}
