/*
 * Shows a smoothed frame rate, updated every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowFPS : MonoBehaviour
{
    private float deltaTime;
    public Text textFps;

    void Start()
    {
        textFps.text = "";
    }

    void Update()
    {
        // Moves the average 10% of the way toward the latest unscaled frame time; for example,
        // 0.020 moving toward 0.010 gives 0.019, shown as 53FPS.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
        CalcularFPS();
    }

    void CalcularFPS()
    {
        textFps.text = (1.0f / deltaTime).ToString("00") + "FPS";
    }
}
