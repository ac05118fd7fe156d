/*
 * Drifts a Cinemachine POV camera's aim for duration seconds after GenerateRecoil, which restarts
 * the timer rather than stacking it.
 */
using Cinemachine;
using UnityEngine;

public class WeaponRecoil : MonoBehaviour
{
    public CinemachineVirtualCamera playerCamera;

    public float verticalRecoil;
    public float horizontalRecoil;
    public float duration;
    private float time;
    public void GenerateRecoil()
    {
        time = duration;
    }

    private void Update()
    {
        if(time > 0)
        {
            // Spread over duration, the total pitch change is verticalRecoil/1000, e.g. 500 gives
            // 0.5; with zero duration nothing runs.
            playerCamera.GetCinemachineComponent<CinemachinePOV>().m_VerticalAxis.Value -= (verticalRecoil / 1000) * Time.deltaTime / duration;
            playerCamera.GetCinemachineComponent<CinemachinePOV>().m_HorizontalAxis.Value -= (Random.Range(horizontalRecoil, -horizontalRecoil) / 10) * Time.deltaTime/ duration;
            time -= Time.deltaTime;
        }
    }
}
