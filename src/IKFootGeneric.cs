/*
 * Keeps an Animation Rigging two-bone IK target under a foot bone on walkable ground, with the rig
 * weight taken from a named animator curve.
 */
using UnityEngine;
using UnityEngine.Animations.Rigging;
public class IKFootGeneric : MonoBehaviour
{
    public Transform footBone, footIK;
    public TwoBoneIKConstraint rig;
    public string footCurveWeight;
    public float DistanceGround;
    public LayerMask layerMask;
    Animator animator;
    RaycastHit hit;
    public Quaternion offsetQua;
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {
        rig.weight = animator.GetFloat(footCurveWeight);

        // The ray starts DistanceGround above the bone and runs DistanceGround + 1, reaching one
        // unit below it.
        if (Physics.Raycast(new Ray(footBone.position + Vector3.up * DistanceGround, Vector3.down), out hit, DistanceGround + 1f, layerMask))
        {
            if (hit.transform.tag == "Walkable")
            {
                Debug.Log("hits");
                Vector3 footPosition = hit.point;
                footPosition.y += DistanceGround;
                // The target keeps the bone's x and z, sits DistanceGround above the hit, and
                // copies the bone rotation.
                footIK.position = new Vector3(footBone.position.x, footPosition.y, footBone.position.z);
                footIK.rotation = footBone.rotation;
            }

        }

        Debug.DrawLine(footBone.position + transform.up * DistanceGround, hit.point);
    }
}
