/*
 * Bone transforms and joint bodies of a ragdoll prefab, listed in the same order as a player's
 * bones.
 */
using UnityEngine;

public class RagdollAdapter : MonoBehaviour
{
    public Transform[] _RagdollBones;
    public Rigidbody[] _Joints;
}
