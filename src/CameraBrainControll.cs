using UnityEngine;
using Cinemachine;

public class CameraBrainControll : MonoBehaviour
{
    public int m_BrainOverrideId = -1;
    public CinemachineVirtualCamera vCam;
    public CinemachineBrain brain;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        m_BrainOverrideId = brain.SetCameraOverride(m_BrainOverrideId, vCam, vCam, 1, Time.deltaTime);
    }
}
