/*
 * Plants a humanoid's feet on walkable ground during the animator's IK pass. Each frame
 * OnAnimatorIK casts a ray down from above each foot's IK goal and moves the foot onto a Walkable
 * hit. If rotation is enabled, it also eases the foot's rotation toward the ground slope.
 * LateUpdate keeps the last IK rotations as the starting point for the next frame's easing.
 */
using UnityEngine;
[RequireComponent(typeof(Animator))]
public class IKFoot : MonoBehaviour
{
    Animator anim;
    public LayerMask layerMask;
    [Range(0.0f, 0.5f)]
    public float OffsetPosition = 0.1f;
    public float DistanceGround;
    public Transform leftFoot, rightFoot;
    public float smooth = 10f;
    public bool useRotation = true;
   
  
    private Quaternion lastLRotation, lastRRotation;

    private void Start()
    {
        anim = GetComponent<Animator>();
    }
    private void OnAnimatorIK(int layerIndex)
    {
        if (anim != null)
        {

            // IK weights come from the animator curves IK_LeftFoot and IK_RightFoot, so the clips
            // decide when each foot is pinned.
            anim.SetIKPositionWeight(AvatarIKGoal.LeftFoot, anim.GetFloat("IK_LeftFoot"));
            anim.SetIKRotationWeight(AvatarIKGoal.LeftFoot, anim.GetFloat("IK_LeftFoot"));
            anim.SetIKPositionWeight(AvatarIKGoal.RightFoot, anim.GetFloat("IK_RightFoot"));
            anim.SetIKRotationWeight(AvatarIKGoal.RightFoot, anim.GetFloat("IK_RightFoot"));
            RaycastHit hit;

            // Starting one unit above the foot and casting DistanceGround + 1 reaches
            // DistanceGround below the foot.
            Ray ray = new Ray(anim.GetIKPosition(AvatarIKGoal.LeftFoot) + Vector3.up, Vector3.down);

            if (Physics.Raycast(ray, out hit, DistanceGround + 1f, layerMask))
            {

                // Hits on other tags leave the animated foot where it is.
                if (hit.transform.tag == "Walkable")
                {
                    Vector3 footPosition = hit.point;

                    // Lifts the foot by OffsetPosition (0 to 0.5) so the sole rests on the surface
                    // rather than at the hit point.
                    footPosition.y += OffsetPosition;
                   
                    anim.SetIKPosition(AvatarIKGoal.LeftFoot, footPosition);
                    if (useRotation)
                    {
                        Quaternion rotation = Quaternion.FromToRotation(leftFoot.forward, hit.normal) * Quaternion.LookRotation(leftFoot.up, hit.normal);

                        Quaternion skew;
                        // Eases from last frame's rotation by Time.deltaTime * smooth; with smooth
                        // 10 at 60 frames per second that is about 0.17 of the way each frame.
                        skew = Quaternion.Lerp(lastLRotation, rotation, Time.deltaTime * smooth);
                        anim.SetIKRotation(AvatarIKGoal.LeftFoot, skew);
                    }
                }
            }

            Ray rayb = new Ray(anim.GetIKPosition(AvatarIKGoal.RightFoot) + Vector3.up, Vector3.down);

            if (Physics.Raycast(rayb, out hit, DistanceGround + 1f, layerMask))
            {

                if (hit.transform.tag == "Walkable")
                {
                    Vector3 footPosition = hit.point;

                    footPosition.y += OffsetPosition;
                  

                    anim.SetIKPosition(AvatarIKGoal.RightFoot, footPosition);

                    if (useRotation)
                    {
                        Quaternion rotation = Quaternion.FromToRotation(rightFoot.forward, hit.normal) * Quaternion.LookRotation(rightFoot.up, hit.normal);

                        Quaternion skew;
                        skew = Quaternion.Lerp(lastRRotation, rotation, Time.deltaTime * smooth);
                        anim.SetIKRotation(AvatarIKGoal.RightFoot, skew);
                    }
                }
            }
        }
    }

    private void LateUpdate()
    {
        // Stored after the animation pass so that the next OnAnimatorIK blends from these
        // rotations.
        lastRRotation = anim.GetIKRotation(AvatarIKGoal.RightFoot);
        lastLRotation = anim.GetIKRotation(AvatarIKGoal.LeftFoot);
    }
}
