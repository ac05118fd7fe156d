// Jobs 37 to 41, set up as a scene would and stepped through time. Objects whose Awake reads no field are made directly.
using System.Linq;
using Cinemachine;
using Photon.Pun;
using StylizedWater;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Animations.Rigging;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.VFX;
using Xunit;

public class SceneScriptsTests : EngineTest
{
    // A new object at a point with its T (its own, for Transform).
    private static T Make<T>(string name, float x = 0, float y = 0, float z = 0, string tag = "Untagged") where T : Component
    {
        GameObject go = new GameObject(name) { tag = tag };
        go.transform.position = new Vector3(x, y, z);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    private static AudioClip Clip(string name, int seconds) => AudioClip.Create(name, seconds, 1, 1, false);

    private static ParticleSystem Particles(Component on, float seconds, bool playOnAwake = true)
    {
        ParticleSystem system = on.gameObject.AddComponent<ParticleSystem>();
        ParticleSystem.MainModule main = system.main;
        (main.loop, main.duration, main.startLifetime, main.playOnAwake) = (false, seconds, seconds, playOnAwake);
        return system;
    }

    private static GameObject Burst(bool onlyDeactivate)
    {
        Transform burst = Make<Transform>("Burst");
        Particles(burst, 0.5f);
        Particles(Make<Transform>("Sparks"), 1).transform.SetParent(burst);
        burst.gameObject.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = onlyDeactivate;
        return burst.gameObject;
    }

    // A bot player as the match spawns it: view, controller, body tagged Player.
    private static Collider Player(float x)
    {
        PhotonPlayerController player = Make<PhotonPlayerController>("Bot", 0, 0, 0, "PlayerPhotonView");
        Set(player, "_View", player.gameObject.AddComponent<PhotonView>());
        Set(player, "_InputLocal", player.gameObject.AddComponent<InputLocal>());
        Set(player, "_PlayerConfig", player.gameObject.AddComponent<PlayerConfig>());
        Set(player, "_IsABot", true);
        (player._PlayerInput, player._PlayerNameText) = (new GameObject("Input"), Make<TextMeshPro>("Name"));
        Collider body = Make<CapsuleCollider>("Body", x, 0, 0, "Player");
        body.transform.SetParent(player.transform);
        return body;
    }

    [Fact]
    public void MusicAndSound()
    {
        PlayerPrefs.SetFloat("Music", 0.3f);
        PlayerPrefs.SetFloat("Effect", 0.7f);
        AudioClip theme = Clip("Theme", 60), shot = Clip("Shot", 1);
        Sound sound = new Sound { name = "Theme", clip = theme, volume = 1f, pitch = 1.2f, loop = true };
        AudioManager audio = null;
        EngineHost.RegisterScene("Menu", () => (audio = Make<AudioManager>("Audio")).sounds = new[] { sound });
        EngineHost.RegisterScene("Match", () => Make<AudioManager>("Audio"));
        EngineHost.LoadScene("Menu");
        AudioSource source = sound.source;
        Assert.Equal((theme, 1f, 1.2f, true), (source.clip, source.volume, source.pitch, source.loop));
        audio.Play("Theme");
        audio.Play("Missing");
        Assert.Contains("Warning: Sound: Missing not found!", EngineHost.Log);
        EngineHost.Step();
        Assert.Equal((true, 0.3f), (source.isPlaying, source.volume));
        PlayerPrefs.SetFloat("Music", 0.5f);
        EngineHost.StepSeconds(0.25f);
        Assert.Equal(0.5f, source.volume);
        SceneManager.LoadScene("Match");
        EngineHost.Step(2);
        Assert.Same(audio, Object.FindObjectsOfType<AudioManager>().Single());
        audio.Pause("Theme");
        Assert.False(source.isPlaying);

        GameObject prefab = EngineHost.RegisterPrefab("Sound", () =>
        {
            SoundObject s = Make<SoundObject>("Sound");
            s._AudioPlayer = s.gameObject.AddComponent<AudioSource>();
            return s.gameObject;
        });
        SoundManager manager = Make<SoundManager>("SoundManager");
        (manager._AudioSource, manager._SoundPrefab) = (manager.gameObject.AddComponent<AudioSource>(), prefab);
        SoundOneShot oneShot = Make<SoundOneShot>("Shrine", 0, 0, 5);
        (oneShot._Clip, oneShot.audioPrefab) = (shot, prefab);
        BoxCollider pad = Make<BoxCollider>("Pad");
        pad.gameObject.AddComponent<AudioSource>();
        pad.gameObject.AddComponent<TriggerSound>().soundFX = shot;
        EngineHost.Step();
        manager.PlaySound(shot, new Vector3(1, 2, 3), false);
        var played = Object.FindObjectsOfType<SoundObject>().ToDictionary(s => s.transform.position.z, s => s._AudioPlayer);
        Assert.Equal((shot, 0.7f, 1f, true), (played[3].clip, played[3].volume, played[3].pitch, played[3].isPlaying));
        Assert.True(played[5].isPlaying && played[5].pitch >= 0.8f && played[5].pitch <= 1.25f);
        manager.PlayClipOneShot(shot);
        Assert.Equal((shot, 0.7f), manager._AudioSource.OneShots.Single());
        EngineHost.Trigger("OnTriggerEnter", pad, Make<CapsuleCollider>("Player", 0, 0, 0, "Player"));
        EngineHost.Trigger("OnTriggerEnter", pad, Make<CapsuleCollider>("Pet"));
        Assert.Equal(shot, pad.GetComponent<AudioSource>().OneShots.Single().clip);
        EngineHost.StepSeconds(1.5f);
        Assert.Empty(Object.FindObjectsOfType<SoundObject>());
    }

    [Fact]
    public void Cameras()
    {
        PlayerPrefs.SetInt("Bloom", 1);
        VolumeProfile profile = ScriptableObject.CreateInstance<VolumeProfile>();
        Vignette vignette = profile.Add<Vignette>();
        Bloom bloom = profile.Add<Bloom>();
        CameraEffectsManager effects = Make<CameraEffectsManager>("Main Camera");
        (effects._Volume = Make<Volume>("Volume")).profile = profile;
        effects._LerpSpeed = 0.05f;
        CinemachineVirtualCamera aim = Make<CinemachineVirtualCamera>("AimCamera");
        CinemachinePOV pov = aim.AddCinemachineComponent<CinemachinePOV>();
        WeaponRecoil recoil = aim.gameObject.AddComponent<WeaponRecoil>();
        (recoil.playerCamera, recoil.verticalRecoil, recoil.horizontalRecoil, recoil.duration) = (aim, 500, 20, 0.5f);
        CameraBrainControll control = effects.gameObject.AddComponent<CameraBrainControll>();
        (control.brain, control.vCam) = (effects.gameObject.AddComponent<CinemachineBrain>(), aim);
        Transform enemy = Make<Transform>("Enemy", 1, 2, 3);
        FollowCamera world = Make<FollowCamera>("HealthBar"), screen = Make<FollowCamera>("NameBar");
        foreach (FollowCamera bar in new[] { world, screen })
        {
            bar.gameObject.AddComponent<RectTransform>();
            bar.gameObject.AddComponent<Canvas>().renderMode = bar == world ? RenderMode.WorldSpace : RenderMode.ScreenSpaceOverlay;
            (bar.targetObject, bar.objectOffset) = (enemy, Vector3.up * 2);
        }
        Make<MatchSettings>("LocalData", 0, 0, 0, "LocalData");
        SpawnPlayers spawn = Make<SpawnPlayers>("SpawnPlayers");
        spawn.enabled = false; // its Start spawns through a room; the player it spawns is set below
        MinMapsCameraFollow minimap = Make<MinMapsCameraFollow>("MinimapCamera", 0, 50, 0);
        Set(minimap, "_SpawnPlayers", spawn);
        Transform orbiter = Make<CFX_Demo_RotateCamera>("DemoCamera", 10).transform;
        orbiter.GetComponent<CFX_Demo_RotateCamera>().rotationCenter = Make<Transform>("Center");
        EngineHost.StepSeconds(1);
        Assert.Equal(0, Vector3.Distance(new Vector3(10 * Mathf.Cos(Mathf.PI / 6), 0, -5), orbiter.position), 3);
        Assert.False(bloom.active);
        Assert.Same(aim, effects.GetComponent<CinemachineBrain>().OverrideCamera);
        Assert.Equal(1, control.m_BrainOverrideId);
        Assert.Equal((new Vector3(1, 4, 3), Vector3.zero), (world.transform.position, screen.transform.position));
        Assert.Contains("Error: Asegúrate de que el Canvas esté configurado correctamente.", EngineHost.Log);

        void Reaches(System.Func<float, bool> done) => Assert.True(EngineHost.StepUntil(() => done(vignette.intensity.value), 1));
        effects.SetState(true);
        Assert.Equal(new Color(1, 64 / 255f, 64 / 255f), vignette.color.value);
        Reaches(v => v > 0.59f);
        Reaches(v => v < 0.41f);
        effects.SetState(false);
        Reaches(v => v == 0);
        effects.BrokeShield();
        Assert.Equal(new Color(229 / 255f, 1, 0), vignette.color.value);
        Reaches(v => v > 0.59f);
        Reaches(v => v == 0);

        recoil.GenerateRecoil();
        EngineHost.StepSeconds(0.6f);
        (float vertical, float horizontal) = (pov.m_VerticalAxis.Value, pov.m_HorizontalAxis.Value);
        Assert.Equal(-0.5f, vertical, 0.021f);
        Assert.InRange(horizontal, -2.1f, 2.1f);
        Transform player = Make<Transform>("Player");
        Make<Transform>("Body", 4, 1, -3).SetParent(player);
        spawn._CurrentPlayer = player.gameObject;
        EngineHost.StepSeconds(0.5f);
        Assert.Equal((vertical, horizontal), (pov.m_VerticalAxis.Value, pov.m_HorizontalAxis.Value));
        Assert.Equal(new Vector3(4, 50, -3), minimap.transform.position);
    }

    [Fact]
    public void EffectsEndAtTheirTime()
    {
        GameObject timed = Make<DestroyAfterTime>("Hit").gameObject, burst = Burst(false), pooled = Burst(true);
        GameObject holder = Make<CFX_AutodestructWhenNoChildren>("Holder").gameObject, spark = new GameObject("Spark");
        spark.transform.SetParent(holder.transform);
        VisualEffect fire = Make<VisualEffect>("Fire");
        StopVisualEffect stop = fire.gameObject.AddComponent<StopVisualEffect>();
        (stop._Time, stop._Effects) = (1, new[] { fire });
        EffectStats zone = Make<EffectStats>("Zone");
        zone._ColliderZone = zone.gameObject.AddComponent<SphereCollider>();
        (zone._ColliderZone.enabled, zone._CollisionActivationDelay, zone._Duration) = (false, 0.5f, 2);
        GameObject board = new GameObject("Background"), on = new GameObject("On"), off = new GameObject("Off");
        Make<WebBrowserDelay>("Browser").BackgroundImage = board;
        EnableConfiguration menu = Make<EnableConfiguration>("Menu");
        (menu._TurnOn, menu._TurnOff) = (new[] { on }, new[] { off });
        on.SetActive(false);
        ParticleSystem looped = null;
        ParticleSystem[] threads = null;
        EngineHost.Build(() =>
        {
            looped = Make<ParticleSystem>("Aura");
            looped.gameObject.AddComponent<CFX3_AutoStopLoopedEffect>().effectDuration = 1;
            looped.gameObject.AddComponent<CFX3_Demo_Translate>();
            Transform fix = Make<Transform>("Threads");
            Particles(fix, 1, false);
            Particles(Make<Transform>("Inner"), 1, false).transform.SetParent(fix);
            threads = fix.gameObject.AddComponent<CFX_ShurikenThreadFix>().GetComponentsInChildren<ParticleSystem>();
        });
        Assert.All(threads, s => Assert.False(s.enableEmission));
        zone.SetEffectStats("Ana", 2);
        EngineHost.Step();
        Assert.All(threads, s => Assert.True(s.enableEmission && s.isPlaying));
        menu.enabled = false;
        Assert.True(on.activeSelf && !off.activeSelf);

        EngineHost.StepSeconds(0.58f);
        Assert.True(zone._ColliderZone.enabled && timed && holder && looped.isPlaying && fire.IsPlaying);
        Object.Destroy(spark);
        EngineHost.StepSeconds(0.6f);
        Assert.False(timed || holder || looped.isPlaying || fire.IsPlaying);
        Vector3 stopped = looped.transform.position;
        EngineHost.StepSeconds(0.6f);
        Assert.Equal(stopped, looped.transform.position);
        Assert.True(burst && pooled.activeSelf && zone._ColliderZone.enabled && board.activeSelf);
        EngineHost.StepSeconds(0.8f);
        Assert.False(burst || pooled.activeSelf || zone._ColliderZone.enabled);
        Assert.True(pooled && board.activeSelf);
        EngineHost.StepSeconds(0.5f);
        Assert.False(board.activeSelf);
    }

    [Fact]
    public void EffectsAndProjectilesMove()
    {
        GameObject bullet = EngineHost.RegisterPrefab("Bullet", () =>
        {
            bulletTest b = Make<bulletTest>("Bullet");
            (b.rb = b.gameObject.AddComponent<Rigidbody>()).useGravity = false;
            return b.gameObject.AddComponent<SphereCollider>().gameObject;
        });
        GameObject spell = EngineHost.RegisterPrefab("Spell", () => Make<ProjectileMagic>("Spell").gameObject);
        GameObject child = EngineHost.RegisterPrefab("Child", () => Make<Transform>("Child", 3, 3, 3).gameObject);
        RotateWithTime spinner = Make<RotateWithTime>("Spinner");
        OffSetSpeed slider = Make<OffSetSpeed>("Slider");
        (spinner._Speed, slider._OffSetSpeed) = (2, 0.1f);
        Rigidbody thrown = Make<Rigidbody>("Rock");
        thrown.useGravity = false;
        thrown.gameObject.AddComponent<StartSpeed>().SetSpeed = new Vector3(0, 0, 3);
        Transform demo = Make<CFX3_Demo_Translate>("Demo").transform, ball = Make<FireBall>("FireBall").transform;
        ProjectileMagic magic = Make<ProjectileMagic>("Magic");
        magic.gameObject.AddComponent<SphereCollider>();
        Transform mouth = Make<Transform>("Mouth", 0, 1, 2);
        mouth.rotation = Quaternion.Euler(0, 90, 0);
        LaunchAttack launcher = Make<LaunchAttack>("Launcher");
        (launcher.attackPrefab, launcher.launcherPos, launcher.launcherRate, launcher.testLaunch) = (spell, mouth, 0.45f, true);
        gun gun = Make<gun>("Gun");
        (gun.bulletPrefab, gun.firePos) = (bullet, mouth);
        ParticleControl puff = Make<ParticleControl>("Feet");
        puff.groundPuff = Particles(puff, 1);
        CreateChildScript parent = Make<CreateChildScript>("Parent");
        parent._ChildPrefab = child;
        EngineHost.StepSeconds(1);
        Assert.Equal(100, spinner.transform.eulerAngles.y, 0.01f);
        Assert.Equal(-4.9f, slider.transform.position.z, 0.01f);
        Assert.Equal(new Vector3(0, 0, 3), thrown.velocity);
        Assert.Equal(30, demo.position.z, 0.01f);
        Assert.Equal(15, ball.position.z, 0.01f);
        Assert.Equal(5, magic.transform.position.z, 0.01f);
        ProjectileMagic[] launched = Object.FindObjectsOfType<ProjectileMagic>().Where(p => p != magic).ToArray();
        Assert.Equal(2, launched.Length);
        Assert.All(launched.Select(p => p.transform), t => Assert.True(t.parent == null && t.rotation == mouth.rotation
            && Vector3.Cross(t.position - mouth.position, mouth.forward).magnitude < 1e-4f));
        Assert.Equal(Vector3.zero, parent.transform.GetChild(0).localPosition);
        puff.groundPuffParticles();
        Assert.Equal(10, puff.groundPuff.EmittedAlive);

        EngineHost.SetButton("Fire1", true);
        EngineHost.Step();
        EngineHost.SetButton("Fire1", false);
        bulletTest shot = Object.FindObjectOfType<bulletTest>();
        Assert.Equal(0, Vector3.Distance(new Vector3(10, 0, 0), shot.rb.velocity), 4);
        EngineHost.Collide("OnCollisionEnter", shot.GetComponent<Collider>(), magic.GetComponent<Collider>());
        EngineHost.Trigger("OnTriggerStay", magic.GetComponent<Collider>(), shot.GetComponent<Collider>());
        EngineHost.Step();
        Assert.False(shot || magic);
        EngineHost.StepSeconds(2.1f);
        Assert.False(ball.gameObject.activeSelf);
    }

    [Fact]
    public void EnvironmentAndFeet()
    {
        float h = 2 / Mathf.Sqrt(3);
        Make<BoxCollider>("Ground", 0, -0.5f, 0, "Walkable").size = new Vector3(100, 1, 100);
        Make<BoxCollider>("Rock", 5).size = new Vector3(1, 0.4f, 1);
        Make<BoxCollider>("Ledge", 20, h / 2, -2.5f).size = new Vector3(2, h, 3);
        GameObject[] lights = { new GameObject("Day"), new GameObject("Dusk"), new GameObject("Night") };
        foreach (GameObject l in lights) Make<Light>("Sun").transform.SetParent(l.transform);
        Material[] skies = lights.Select(l => new Material(Shader.Find("Skybox"))).ToArray();
        Color[] ambients = { Color.white, Color.red, Color.blue };
        TimeOfDay time = Make<TimeOfDay>("TimeOfDay");
        (time.lightDay, time.lightAfter, time.lightNight) = (lights[0], lights[1], lights[2]);
        (time.SkyboxDay, time.SkyboxAfter, time.SkyboxNight) = (skies[0], skies[1], skies[2]);
        (time.SkyColorDay, time.SkyColorAfter, time.SkyColorNight) = (ambients[0], ambients[1], ambients[2]);
        Animator hero = Make<Animator>("Hero");
        IKFoot foot = hero.gameObject.AddComponent<IKFoot>();
        (foot.leftFoot, foot.rightFoot, foot.layerMask, foot.DistanceGround) = (hero.transform, hero.transform, ~0, 0.5f);
        IKFootGeneric leg = Make<Animator>("Spider", 1, 0.3f, 1).gameObject.AddComponent<IKFootGeneric>();
        leg.transform.rotation = Quaternion.Euler(0, 45, 0);
        (leg.footBone, leg.footIK, leg.rig) = (leg.transform, Make<Transform>("Target"), Make<TwoBoneIKConstraint>("Rig"));
        (leg.footCurveWeight, leg.DistanceGround, leg.layerMask) = ("IK_Leg", 0.2f, ~0);
        StickToGound stick = Make<NavMeshAgent>("Golem", 0, 0, 3).gameObject.AddComponent<StickToGound>();
        (stick.agent, stick.root, stick.layerMask) = (stick.GetComponent<NavMeshAgent>(), Make<Transform>("Hips", 0, 0.2f, -3), ~0);
        TwoPointToGoundRotate tilt = Make<TwoPointToGoundRotate>("Lizard", 20);
        (tilt.frontPoint, tilt.backPoint) = (Make<Transform>("Front", 20, 3, 0.5f), Make<Transform>("Back", 20, 3, -1.5f));
        (tilt.RotateObject, tilt.Bone, tilt.smooth) = (Make<Transform>("Body"), Make<Transform>("Spine", 20, 1), 50);
        void Shows(int i, AmbientMode mode)
        {
            Assert.Equal(new[] { i == 0, i == 1, i == 2 }, lights.Select(l => l.activeSelf));
            Assert.Same(lights[i].GetComponentInChildren<Light>(), RenderSettings.sun);
            Assert.Equal((skies[i], ambients[i], mode), (RenderSettings.skybox, RenderSettings.ambientLight, RenderSettings.ambientMode));
        }
        hero.SetIKPosition(AvatarIKGoal.LeftFoot, new Vector3(-0.2f, 0.3f, 0));
        hero.SetIKPosition(AvatarIKGoal.RightFoot, new Vector3(5, 0.3f, 0));
        hero.SetIKPass(true);
        leg.GetComponent<Animator>().SetFloat("IK_Leg", 0.7f);
        EngineHost.StepSeconds(1);
        void Press(InputActionPhase phase) => time.Time(EngineHost.InputContext(null, phase));
        Shows(0, AmbientMode.Flat);
        Press(InputActionPhase.Started);
        Shows(1, AmbientMode.Skybox);
        Press(InputActionPhase.Performed);
        Press(InputActionPhase.Started);
        Shows(2, AmbientMode.Flat);
        Press(InputActionPhase.Started);
        Shows(0, AmbientMode.Flat);
        time.cycle = 3;
        EngineHost.Step();
        Shows(2, AmbientMode.Flat);

        Vector3 wave = GerstnerWaveDisplacement.GetWaveDisplacement(new Vector3(1, 0, 4), 0.5f, 2 * Mathf.PI, 1, new[] { 0.5f, 0.5f, 0.5f, 0.5f });
        float f = 1 - Time.time;
        Assert.Equal(0, Vector3.Distance(new Vector3(2 * Mathf.Cos(f), 2 * Mathf.Sin(f), 0), wave), 4);
        Assert.Equal(0, Vector3.Distance(new Vector3(-0.2f, 0.1f, 0), hero.GetIKPosition(AvatarIKGoal.LeftFoot)), 4);
        Assert.Equal(new Vector3(5, 0.3f, 0), hero.GetIKPosition(AvatarIKGoal.RightFoot));
        Assert.Equal((0.7f, new Vector3(1, 0.2f, 1), leg.transform.rotation), (leg.rig.weight, leg.footIK.position, leg.footIK.rotation));
        Assert.Equal(-1, stick.agent.baseOffset, 0.001f);
        Assert.Equal(30, tilt.RotateObject.localEulerAngles.x, 0.01f);
        Assert.Equal(tilt.Bone.position, tilt.RotateObject.position);

        AudioManager audio = null;
        Collider first = null, second = null, gate = null;
        EngineHost.Build(() =>
        {
            (audio = Make<AudioManager>("Audio")).sounds = new[] { "MatchTheme", "BossTheme" }.Select(n => new Sound { name = n, clip = Clip(n, 9) }).ToArray();
            Make<MatchSettings>("LocalData", 0, 0, 0, "LocalData");
            (first, second, gate) = (Player(0), Player(3), Make<BoxCollider>("Portal", 0, 0, 1));
            gate.gameObject.AddComponent<Portal>().segundoPortal = Make<Transform>("Exit", 50, 0, 50).gameObject;
        });
        audio.Play("MatchTheme");
        EngineHost.Trigger("OnTriggerEnter", gate, first);
        Assert.All(new[] { first, second }, c => Assert.Equal(new Vector3(50, 0, 50), c.transform.position));
        Assert.Equal(new[] { false, true }, audio.sounds.Select(s => s.source.isPlaying));
    }

    [Fact]
    public void ButtonFeedbackAndFpsText()
    {
        ButtonEffect effect = Make<ButtonEffect>("Play");
        (effect._CheckColor, effect.transform.localScale) = (Color.yellow, new Vector3(2, 2, 2));
        Image image = effect.gameObject.AddComponent<Image>(), icon = Make<Image>("Icon");
        (image.color, icon.transform.parent) = (new Color(1, 1, 1, 0.5f), effect.transform);
        int clicks = 0;
        effect.gameObject.AddComponent<Button>().onClick.AddListener(() => clicks++);
        Text fps = Make<Text>("FPS");
        fps.gameObject.AddComponent<ShowFPS>().textFps = fps;
        Time.timeScale = 0.5f;
        EngineHost.Step(60);
        Assert.Equal("50FPS", fps.text);

        effect.OnPointerDown(new PointerEventData(null));
        Assert.Equal(new Vector3(1.8f, 1.8f, 1.8f), effect.transform.localScale);
        Assert.Equal((new Color(1, 0.92f, 0.016f, 0.5f), new Color(1, 0.92f, 0.016f, 1)), (image.color, icon.color));
        Assert.Equal(0, clicks);
        effect.OnPointerUp(new PointerEventData(null));
        Assert.Equal(new Vector3(2, 2, 2), effect.transform.localScale);
        Assert.Equal((new Color(1, 1, 1, 0.5f), Color.white), (image.color, icon.color));
        Assert.Equal(1, clicks);
    }
}
