using Cinemachine;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using Xunit;

public class CameraTests : EngineTest
{
    private static FollowCamera Canvas(RenderMode mode, Transform target)
    {
        GameObject go = new GameObject("HealthBar");
        go.AddComponent<RectTransform>();
        go.AddComponent<Canvas>().renderMode = mode;
        FollowCamera follow = go.AddComponent<FollowCamera>();
        (follow.targetObject, follow.objectOffset) = (target, Vector3.up * 2);
        return follow;
    }

    [Fact]
    public void Cameras()
    {
        PlayerPrefs.SetInt("Bloom", 1);
        VolumeProfile profile = ScriptableObject.CreateInstance<VolumeProfile>();
        Vignette vignette = profile.Add<Vignette>();
        Bloom bloom = profile.Add<Bloom>();
        CameraEffectsManager effects = null;
        CinemachineBrain brain = null;
        CinemachineVirtualCamera aim = null;
        WeaponRecoil recoil = null;
        Transform target = null, orbiter = null;
        FollowCamera world = null, screen = null;
        SpawnPlayers spawn = null;
        MinMapsCameraFollow minimap = null;
        EngineHost.Build(() =>
        {
            GameObject main = new GameObject("Main Camera");
            brain = main.AddComponent<CinemachineBrain>();
            effects = main.AddComponent<CameraEffectsManager>();
            (effects._Volume = new GameObject("Volume").AddComponent<Volume>()).profile = profile;
            effects._LerpSpeed = 0.05f;
            aim = new GameObject("AimCamera").AddComponent<CinemachineVirtualCamera>();
            aim.AddCinemachineComponent<CinemachinePOV>();
            recoil = aim.gameObject.AddComponent<WeaponRecoil>();
            (recoil.playerCamera, recoil.verticalRecoil, recoil.horizontalRecoil, recoil.duration) = (aim, 500, 20, 0.5f);
            CameraBrainControll control = main.AddComponent<CameraBrainControll>();
            (control.brain, control.vCam) = (brain, aim);

            target = new GameObject("Enemy").transform;
            target.position = new Vector3(1, 2, 3);
            world = Canvas(RenderMode.WorldSpace, target);
            screen = Canvas(RenderMode.ScreenSpaceOverlay, target);

            new GameObject("LocalData") { tag = "LocalData" }.AddComponent<MatchSettings>();
            spawn = new GameObject("SpawnPlayers").AddComponent<SpawnPlayers>();
            spawn.enabled = false; // its Start spawns through a room; the player it spawns is set below
            minimap = new GameObject("MinimapCamera").AddComponent<MinMapsCameraFollow>();
            minimap.transform.position = new Vector3(0, 50, 0);
            Set(minimap, "_SpawnPlayers", spawn);

            orbiter = new GameObject("DemoCamera").AddComponent<CFX_Demo_RotateCamera>().transform;
            orbiter.position = new Vector3(10, 0, 0);
            orbiter.GetComponent<CFX_Demo_RotateCamera>().rotationCenter = new GameObject("Center").transform;
        });
        EngineHost.StepSeconds(1);
        Assert.Equal(0, Vector3.Distance(new Vector3(10 * Mathf.Cos(Mathf.PI / 6), 0, -5), orbiter.position), 3);
        Assert.False(bloom.active);
        Assert.Same(aim, brain.OverrideCamera);
        Assert.Equal(new Vector3(1, 4, 3), world.transform.position);
        Assert.Equal(Vector3.zero, screen.transform.position);
        Assert.Contains("Error: Asegúrate de que el Canvas esté configurado correctamente.", EngineHost.Log);
        Assert.Equal(new Vector3(0, 50, 0), minimap.transform.position);

        effects.SetState(true);
        Assert.Equal(new Color(1, 64 / 255f, 64 / 255f), vignette.color.value);
        Assert.True(EngineHost.StepUntil(() => vignette.intensity.value > 0.59f, 1));
        Assert.True(EngineHost.StepUntil(() => vignette.intensity.value < 0.41f, 1));
        Assert.True(EngineHost.StepUntil(() => vignette.intensity.value > 0.59f, 1));
        effects.SetState(false);
        Assert.True(EngineHost.StepUntil(() => vignette.intensity.value == 0, 1));
        effects.BrokeShield();
        Assert.Equal(new Color(229 / 255f, 1, 0), vignette.color.value);
        Assert.True(EngineHost.StepUntil(() => vignette.intensity.value > 0.59f, 1));
        Assert.True(EngineHost.StepUntil(() => vignette.intensity.value == 0, 1));
        EngineHost.StepSeconds(0.5f);
        Assert.Equal(0, vignette.intensity.value);

        CinemachinePOV pov = aim.GetCinemachineComponent<CinemachinePOV>();
        recoil.GenerateRecoil();
        EngineHost.StepSeconds(0.6f);
        float vertical = pov.m_VerticalAxis.Value, horizontal = pov.m_HorizontalAxis.Value;
        Assert.Equal(-0.5f, vertical, 0.021f);
        Assert.InRange(horizontal, -2.1f, 2.1f);
        EngineHost.StepSeconds(0.5f);
        Assert.Equal((vertical, horizontal), (pov.m_VerticalAxis.Value, pov.m_HorizontalAxis.Value));

        GameObject player = new GameObject("Player");
        new GameObject("Body").transform.SetParent(player.transform);
        player.transform.GetChild(0).position = new Vector3(4, 1, -3);
        spawn._CurrentPlayer = player;
        target.position = new Vector3(5, 0, 5);
        EngineHost.Step();
        Assert.Equal(new Vector3(4, 50, -3), minimap.transform.position);
        Assert.Equal(new Vector3(5, 2, 5), world.transform.position);
    }
}
