// Stand-in for Cinemachine's virtual cameras (ICinemachineCamera, CinemachineVirtualCameraBase,
// CinemachineVirtualCamera): keep their pipeline components on a hidden child named "cm", as Cinemachine does;
// nothing moves the real camera.
using UnityEngine;

namespace Cinemachine
{
    public interface ICinemachineCamera
    {
    }

    public abstract class CinemachineVirtualCameraBase : MonoBehaviour, ICinemachineCamera
    {
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        private const string PipelineName = "cm";

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            Transform pipeline = transform.Find(PipelineName);
            return pipeline == null ? null : pipeline.GetComponent<T>();
        }

        // Gives the pipeline a component of type T, or returns the one it has.
        public T AddCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            Transform pipeline = transform.Find(PipelineName);
            if (pipeline == null)
            {
                GameObject go = new GameObject(PipelineName);
                go.transform.SetParent(transform, false);
                pipeline = go.transform;
            }
            T component = pipeline.GetComponent<T>();
            return component != null ? component : pipeline.gameObject.AddComponent<T>();
        }
    }
}
