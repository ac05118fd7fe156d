using System.Linq;
using UnityEngine;
using UnityEngine.VFX;
using Xunit;

public class EffectsTests : EngineTest
{
    private static T Make<T>(string name, Vector3 position = default) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.position = position;
        return go.AddComponent<T>();
    }

    private static ParticleSystem Particles(GameObject go, float seconds, bool playOnAwake = true)
    {
        ParticleSystem system = go.AddComponent<ParticleSystem>();
        ParticleSystem.MainModule main = system.main;
        (main.loop, main.duration, main.startLifetime, main.playOnAwake) = (false, seconds, seconds, playOnAwake);
        return system;
    }

    private static GameObject Burst(bool onlyDeactivate)
    {
        GameObject go = new GameObject("Burst");
        Particles(go, 0.5f);
        Particles(new GameObject("Sparks"), 1).transform.SetParent(go.transform);
        go.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = onlyDeactivate;
        return go;
    }

    [Fact]
    public void EffectsEndAtTheirTime()
    {
        GameObject timed = null, burst = null, pooled = null, holder = null, spark = null, board = null, on = null, off = null;
        ParticleSystem looped = null;
        ParticleSystem[] fixedSystems = null;
        VisualEffect fire = null;
        EffectStats zone = null;
        EnableConfiguration menu = null;
        EngineHost.Build(() =>
        {
            timed = Make<DestroyAfterTime>("Hit").gameObject;
            (burst, pooled) = (Burst(false), Burst(true));
            holder = Make<CFX_AutodestructWhenNoChildren>("Holder").gameObject;
            (spark = new GameObject("Spark")).transform.SetParent(holder.transform);
            looped = Make<ParticleSystem>("Aura");
            looped.gameObject.AddComponent<CFX3_AutoStopLoopedEffect>().effectDuration = 1;
            looped.gameObject.AddComponent<CFX3_Demo_Translate>();
            fire = Make<VisualEffect>("Fire");
            StopVisualEffect stop = fire.gameObject.AddComponent<StopVisualEffect>();
            (stop._Time, stop._Effects) = (1, new[] { fire });
            zone = Make<EffectStats>("Zone");
            (zone._ColliderZone = zone.gameObject.AddComponent<SphereCollider>()).enabled = false;
            (zone._CollisionActivationDelay, zone._Duration) = (0.5f, 2);
            board = new GameObject("Background");
            Make<WebBrowserDelay>("Browser").BackgroundImage = board;
            GameObject threads = new GameObject("Threads");
            Particles(threads, 1, false);
            Particles(new GameObject("Inner"), 1, false).transform.SetParent(threads.transform);
            threads.AddComponent<CFX_ShurikenThreadFix>();
            fixedSystems = threads.GetComponentsInChildren<ParticleSystem>();
            menu = Make<EnableConfiguration>("Menu");
            (menu._TurnOn, menu._TurnOff) = (new[] { on = new GameObject("On") }, new[] { off = new GameObject("Off") });
            on.SetActive(false);
        });
        Assert.All(fixedSystems, s => Assert.False(s.enableEmission));
        zone.SetEffectStats("Ana", 2);
        EngineHost.Step();
        Assert.All(fixedSystems, s => Assert.True(s.enableEmission && s.isPlaying));
        Assert.Equal(("Ana", 2), (zone._Owner, zone._Team));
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
            b.gameObject.AddComponent<SphereCollider>();
            return b.gameObject;
        });
        GameObject spell = EngineHost.RegisterPrefab("Spell", () => Make<ProjectileMagic>("Spell").gameObject);
        GameObject child = EngineHost.RegisterPrefab("Child", () => new GameObject());
        child.transform.position = new Vector3(3, 3, 3);
        Transform spinner = null, slider = null, demo = null, ball = null, mouth = null;
        ProjectileMagic magic = null;
        Rigidbody thrown = null;
        ParticleControl puff = null;
        CreateChildScript parent = null;
        EngineHost.Build(() =>
        {
            spinner = Make<RotateWithTime>("Spinner").transform;
            spinner.GetComponent<RotateWithTime>()._Speed = 2;
            slider = Make<OffSetSpeed>("Slider").transform;
            slider.GetComponent<OffSetSpeed>()._OffSetSpeed = 0.1f;
            (thrown = Make<Rigidbody>("Rock")).useGravity = false;
            thrown.gameObject.AddComponent<StartSpeed>().SetSpeed = new Vector3(0, 0, 3);
            demo = Make<CFX3_Demo_Translate>("Demo").transform;
            ball = Make<FireBall>("FireBall").transform;
            magic = Make<ProjectileMagic>("Magic");
            magic.gameObject.AddComponent<SphereCollider>();
            LaunchAttack launcher = Make<LaunchAttack>("Launcher");
            mouth = new GameObject("Mouth").transform;
            (mouth.position, mouth.rotation) = (new Vector3(0, 1, 2), Quaternion.Euler(0, 90, 0));
            (launcher.attackPrefab, launcher.launcherPos, launcher.launcherRate, launcher.testLaunch) = (spell, mouth, 0.45f, true);
            gun gun = Make<gun>("Gun");
            (gun.bulletPrefab, gun.firePos) = (bullet, mouth);
            (puff = Make<ParticleControl>("Feet")).groundPuff = Particles(puff.gameObject, 1, false);
            (parent = Make<CreateChildScript>("Parent", Vector3.one))._ChildPrefab = child;
        });
        EngineHost.StepSeconds(1);
        Assert.Equal(100, spinner.eulerAngles.y, 0.01f);
        Assert.Equal(-4.9f, slider.position.z, 0.01f);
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
        EngineHost.Trigger("OnTriggerStay", magic.GetComponent<Collider>(), thrown.gameObject.AddComponent<SphereCollider>());
        EngineHost.Step();
        Assert.False(shot || magic);
        EngineHost.StepSeconds(0.2f);
        Assert.Equal(2, Object.FindObjectsOfType<ProjectileMagic>().Length);
        EngineHost.StepSeconds(1.9f);
        Assert.False(ball.gameObject.activeSelf);
    }
}
