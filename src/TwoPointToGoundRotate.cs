/*
 * Tilts RotateObject to the ground slope between two raycast points, smoothed from frame to frame,
 * and moves it to Bone; when either ray misses within ten units, nothing changes.
 */
using UnityEngine;


public class TwoPointToGoundRotate : MonoBehaviour
{
    public Transform frontPoint;
    public Transform backPoint;

    public Transform RotateObject;

    public Transform Bone;

    public Vector3 angleOffset;

    public bool localDirRays = false;

    Vector3 rotDirTo;
    Vector3 rotDirFrom;
    float angle, lastAngle, dist, height;
    public float smooth = 1;

    Vector3 frontDirRay, backDirRay;
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

        if(localDirRays)
        {
        frontDirRay = frontPoint.up;
        backDirRay = backPoint.right;
        }else
        {
        frontDirRay = Vector3.down;
        backDirRay = Vector3.down;
        }
        

        if(Physics.Raycast(frontPoint.position, frontDirRay, out RaycastHit frontRayResult, 10f)
         && Physics.Raycast(backPoint.position, backDirRay, out RaycastHit backrayResult, 10f))
        {
            Debug.DrawLine(frontPoint.position, frontRayResult.point);
            Debug.DrawLine(backPoint.position, backrayResult.point);
            
            dist = Vector3.Distance(backrayResult.point, frontRayResult.point);
            height = backrayResult.point.y - frontRayResult.point.y;

            // Height over the distance between the hits is the slope's sine: back 0.5 above front
            // over a distance of 1 gives 30 degrees. Height never exceeds distance, so Asin stays
            // valid.
            angle = Mathf.Asin(height/dist)*180/ Mathf.PI;

            angle = Mathf.Lerp(lastAngle, angle, Time.deltaTime * smooth);

            RotateObject.localEulerAngles = new Vector3(angle + angleOffset.x, 0 + angleOffset.y, 0 + angleOffset.z);
            RotateObject.position = Bone.position;

        }
        
    }

    void LateUpdate(){
        // Stored after Update so the next frame's Lerp starts from this frame's smoothed angle.
        lastAngle = angle;
    }
}
