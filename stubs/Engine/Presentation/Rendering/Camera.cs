// Stand-in for UnityEngine.Camera: draws nothing; Camera.main finds the tagged camera and ViewportPointToRay
// uses a plain pinhole model from the camera's transform, field of view and aspect.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        private float verticalFieldOfView = 60f;
        private float nearClip = 0.3f;
        private float aspectRatio = 16f / 9f;

        public float aspect
        {
            get => aspectRatio;
            set => aspectRatio = value;
        }

        // The first enabled camera on an active object tagged "MainCamera", or null.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    foreach (Camera cam in go.GetComponents<Camera>())
                    {
                        if (cam.isActiveAndEnabled)
                        {
                            return cam;
                        }
                    }
                }
                return null;
            }
        }

        // Viewport (0,0) is the bottom left, (1,1) the top right; the ray starts on the near plane.
        public Ray ViewportPointToRay(Vector3 pos)
        {
            float halfHeight = Mathf.Tan(verticalFieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 local = new Vector3((pos.x * 2f - 1f) * halfHeight * aspectRatio, (pos.y * 2f - 1f) * halfHeight, 1f);
            Vector3 direction = transform.TransformDirection(local);
            return new Ray(transform.position + direction * nearClip, direction.normalized);
        }
    }
}
