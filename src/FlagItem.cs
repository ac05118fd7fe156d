/*
 * Controls one team flag owned by a PlayerFlagManager. ResetFlag parents the flag back to the
 * manager at its recorded local position with physics off. ReleaseFlag drops it into the world
 * with physics on and schedules a return to base after ten seconds. A collision with a living
 * player either returns the flag (when the player is on the other team) or hands it to that
 * player. CheckInitialData must run before the first reset, because it records the start position.
 */
using Photon.Pun;
using UnityEngine;
using Photon.Pun.UtilityScripts;

public class FlagItem : MonoBehaviour
    {
        public Rigidbody _Rigidbody;
        public Collider _Collider;
        public PlayerFlagManager _PlayerFlagManager;

        private Vector3 _StartPostion;
        public void CheckInitialData()
        {
            _StartPostion = transform.localPosition;
        }

    public void ResetFlag()
        {
        // Cancels the ten-second return timer set by ReleaseFlag, so a flag that was picked up or
        // returned early is not reset a second time.
        CancelInvoke();

        _Collider.enabled = false;
            _Rigidbody.isKinematic = true;
            transform.parent = _PlayerFlagManager.transform;
            transform.localPosition = _StartPostion;
            transform.rotation = Quaternion.identity;
             
        }

        public void ReleaseFlag()
        {
            transform.parent = null;

            _Collider.enabled = true;
            _Rigidbody.isKinematic = false;

            Invoke("ReturnFlagToBaseAfterTime", 10f);
        }

        void ReturnFlagToBaseAfterTime()
        {
            _PlayerFlagManager.transform.GetComponent<PlayerFlagManager>().ReturnFlagToBase();
        }

        private void OnCollisionEnter(Collision collision)
        {
            if(collision.gameObject.tag == "Player" && collision.gameObject.GetComponentInParent<PhotonPlayerController>()._IsMaster() && collision.gameObject.GetComponent<Health>().isAlive())
            {
                // The colliding player's team is compared with the team of the controller on the
                // flag owner's object.
                if(collision.gameObject.GetComponentInParent<PhotonPlayerController>().GetTeam() != _PlayerFlagManager.transform.GetComponent<PhotonPlayerController>().GetTeam())
                {
                    _PlayerFlagManager.transform.GetComponent<PlayerFlagManager>().ReturnFlagToBase();
                    return;
                }
                collision.gameObject.GetComponentInParent<PhotonPlayerController>().FlagAction(true);
            }
        }

    }
