/*
 * Rotates a Cinemachine POV camera from InputReader's Rotate input each frame, scaled and
 * optionally inverted per axis by settings read from PlayerPrefs.
 */
using UnityEngine;
using Cinemachine;

public class CustomInputCinemachine : MonoBehaviour
{
    [SerializeField] private InputReader inputs;
    public float Sensibility = 1;
    public float SensibilityX = 1;
    public float SensibilityY = 1;
    public bool reverseVertical;
    public bool reverseHorizontal;

    void Update()
    {
        CinemachinePOV pov = this.GetComponent<CinemachineVirtualCamera>().GetCinemachineComponent<CinemachinePOV>();
        if (reverseHorizontal == false)
        {
            pov.m_HorizontalAxis.Value += inputs.Rotate.x * SensibilityX;
        }
        else
        {
            pov.m_HorizontalAxis.Value += inputs.Rotate.x * -SensibilityX;
        }

        if (reverseVertical == false)
        {
            pov.m_VerticalAxis.Value -= inputs.Rotate.y * SensibilityY;
        }
        else
        {
            pov.m_VerticalAxis.Value -= inputs.Rotate.y * -SensibilityY;
        }

        // Settings load after the input is applied, so a changed preference takes effect on the
        // next frame; loading also overwrites any Inspector values of these fields.
        LoadVariables();
    }

    void LoadVariables()
    {
        // The stored sensitivity is doubled, so 0.5 gives 1; a missing key reads as 0, which stops
        // that axis from turning.
        SensibilityX = PlayerPrefs.GetFloat("SensibilityX") * 2;
        SensibilityY = PlayerPrefs.GetFloat("SensibilityY") * 2;

        // Any nonzero stored value inverts the axis.
        if (PlayerPrefs.GetInt("InvertVertical") == 0)
        {
            reverseVertical = false;
        }
        else
        {
            reverseVertical = true;
        }

        if (PlayerPrefs.GetInt("InvertHorizontal") == 0)
        {
            reverseHorizontal = false;
        }
        else
        {
            reverseHorizontal = true;
        }
    }
}
