/*
 * Swaps the visible body for a ragdoll copy in the same pose, and swaps it back.
 */
using UnityEngine;

public class RagdollManager : MonoBehaviour
{
    public Transform[] _PlayerBones;
    public Transform   _BodyPosition;
    public GameObject  _RagdollInstance;
    GameObject _CurrentRagdoll;

    public void CreateRagdoll()
    {
        _BodyPosition.gameObject.SetActive(false);
        _CurrentRagdoll = Instantiate(_RagdollInstance, _BodyPosition.position, _BodyPosition.rotation);
        // Bones are matched by index, so the ragdoll's _RagdollBones must have at least
        // _PlayerBones.Length entries in the same order. Only local rotations are copied.
        for (int i = 0; i < _PlayerBones.Length; i++)
        {
            _CurrentRagdoll.GetComponent<RagdollAdapter>()._RagdollBones[i].localRotation = _PlayerBones[i].localRotation;
        }
    }
    /// <summary>
    /// Destroys the ragdoll made by the last CreateRagdoll and shows the body again.
    /// </summary>
    public void HideRagdoll()
    {
        Destroy(_CurrentRagdoll);
        _BodyPosition.gameObject.SetActive(true);
    }
}
