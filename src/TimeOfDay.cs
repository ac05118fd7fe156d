/*
 * Switches scene lighting among day, dusk and night by enabling one light object and setting the
 * sun, skybox and ambient colour. Because it runs in edit mode too, Update compares cycle with the
 * value LateUpdate saved last frame, so any change to cycle, from input or the inspector,
 * reapplies the lighting once.
 */
using UnityEngine;
using UnityEngine.InputSystem;

[ExecuteAlways]
public class TimeOfDay : MonoBehaviour
{
    [Range(1,3)]
    public int cycle;
    public GameObject lightDay, lightAfter, lightNight;

    public Material SkyboxDay, SkyboxAfter, SkyboxNight;

    public Color SkyColorDay, SkyColorAfter, SkyColorNight; 
    // Start is called before the first frame update
    int lastFrameValue;

    void Start()
    {
        // Starts at day; since lastFrameValue is still 0, the first Update applies it again.
        cycle = 1;
        ChangeTime();
    }

    /// <summary>
    /// Reacts only to the Started phase, so one press advances one step.
    /// </summary>
    public void Time(InputAction.CallbackContext context)
    {
        if (context.phase == InputActionPhase.Started)
        {
            change();
        }
    }

    private void ChangeTime()
    {
        switch(cycle)
        {
            //Dia
            case 1:
                lightDay.SetActive(true);
                lightAfter.SetActive(false);
                lightNight.SetActive(false);
                RenderSettings.sun = lightDay.GetComponentInChildren<Light>();
                RenderSettings.skybox = SkyboxDay;
                // Day and night use a flat ambient colour; dusk takes its ambient from the skybox.
                RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
                RenderSettings.ambientLight = SkyColorDay;
                // Refreshes environment lighting so the new skybox and ambient take effect.
                DynamicGI.UpdateEnvironment();
            break;
            // Por do sol
            case 2:
                lightDay.SetActive(false);
                lightAfter.SetActive(true);
                lightNight.SetActive(false);
                RenderSettings.sun = lightAfter.GetComponentInChildren<Light>();
                RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Skybox;
                RenderSettings.skybox = SkyboxAfter;
                RenderSettings.ambientLight = SkyColorAfter;
                DynamicGI.UpdateEnvironment();
            break;
            // Noite
            case 3:
                lightDay.SetActive(false);
                lightAfter.SetActive(false);
                lightNight.SetActive(true);
                RenderSettings.sun = lightNight.GetComponentInChildren<Light>();
                RenderSettings.skybox = SkyboxNight;
                RenderSettings.ambientMode = UnityEngine.Rendering.AmbientMode.Flat;
                RenderSettings.ambientLight = SkyColorNight;
                DynamicGI.UpdateEnvironment();
            break;
            
            // Out-of-range values apply nothing.
            default:
            break;
        }
    }

    /// <summary>
    /// Advances 1 to 2 to 3, then wraps back to 1.
    /// </summary>
    private void change(){
        cycle++;
            if(cycle > 3)
            {
                cycle = 1;
            }
        ChangeTime();
    }
    // Update is called once per frame
    void Update()
    {
        if(cycle != lastFrameValue){
            ChangeTime();
        }

        
    }

    void LateUpdate(){
        lastFrameValue = cycle;
    }
}
