// Job 36: the training foes, built as the training scene holds them and stepped through time. The animator's state
// behaviours and animation events are called here as the engine's animator would call them.
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class TrainingFoesTests : EngineTest
{
    private GameObject player, wall;
    private BossScript boss;
    private DemoBoss demo;
    private NPC npc;
    private Animator foe; // the animator whose states carry the state behaviours, with its agent

    private static GameObject At(string name, Vector3 at, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.position = at;
        return go;
    }

    private void Build(Vector3 playerAt, bool walled = false)
    {
        GameObject flame = EngineHost.RegisterPrefab("Flame", () => new GameObject().AddComponent<FlameScript>().gameObject);
        GameObject shieldEffect = EngineHost.RegisterPrefab("BreakShield", () => new GameObject());
        GameObject ragdoll = EngineHost.RegisterPrefab("Ragdoll", () =>
        {
            RagdollAdapter r = new GameObject().AddComponent<RagdollAdapter>();
            r._RagdollBones = new[] { At("Bone", Vector3.zero, r.transform).transform };
            return r.gameObject;
        });
        EngineHost.Build(() =>
        {
            ArrayList players = ScriptableObject.CreateInstance<ArrayList>();
            player = At("Player", playerAt);
            player.tag = "Player";
            player.AddComponent<SphereCollider>();
            Set(player.AddComponent<AddObjectArray>(), "arrayList", players);
            wall = At("Wall", new Vector3(0, 0, 6));
            wall.AddComponent<BoxCollider>().size = new Vector3(4, 4, 1);
            wall.SetActive(walled);

            boss = new GameObject("Boss").AddComponent<BossScript>();
            boss.animator = boss.gameObject.AddComponent<Animator>();
            Set(boss, "playerList", players);

            demo = At("DemoBoss", new Vector3(0, 0, 11.5f)).AddComponent<DemoBoss>();
            demo.gameObject.AddComponent<Animator>();
            demo.gameObject.AddComponent<NavMeshAgent>();
            demo.player = player;
            demo.flamePrefab = flame;

            At("NameOfNPCWeapon", Vector3.zero).AddComponent<Text>();
            new GameObject("NPCManager").AddComponent<NPCManager>();
            npc = At("NPC", new Vector3(-10, 0, 0)).AddComponent<NPC>();
            npc._Animator = npc.gameObject.AddComponent<Animator>();
            npc._RagdollManager = npc.gameObject.AddComponent<RagdollManager>();
            npc._TPose = At("TPose", npc.transform.position, npc.transform);
            npc._RagdollManager._BodyPosition = npc._TPose.transform;
            npc._RagdollManager._PlayerBones = new[] { At("Spine", Vector3.zero, npc._TPose.transform).transform };
            npc._RagdollManager._PlayerBones[0].localRotation = Quaternion.Euler(0, 0, 30);
            npc._RagdollManager._RagdollInstance = ragdoll;
            npc._BreakShieldEffect = shieldEffect.transform;
            npc._Weapons = new[] { "Rifle", "Shotgun" }.Select(n => new GameObject(n).AddComponent<PlayerStats>()).ToArray();

            foe = At("Foe", new Vector3(30, 0, 0)).AddComponent<Animator>();
            foe.gameObject.AddComponent<NavMeshAgent>();
            GameObject waypoints = new GameObject("Waypoints") { tag = "Waypoints" };
            At("A", new Vector3(30, 0, 10), waypoints.transform);
            At("B", new Vector3(40, 0, 10), waypoints.transform);
        });
    }

    // Whether the trigger is set; clears it, as the transition taking it would.
    internal static bool Fired(Animator animator, string trigger)
    {
        bool set = animator.GetBool(trigger);
        animator.ResetTrigger(trigger);
        return set;
    }

    // Steps the frames of a state, with the animator's OnStateUpdate each frame.
    private void Run(StateMachineBehaviour state, float seconds)
    {
        for (float t = 0; t < seconds; t += EngineHost.FrameDelta)
        {
            EngineHost.Step();
            state.OnStateUpdate(foe, default, 0);
        }
    }

    [Fact]
    public void TrainingFoes()
    {
        Build(new Vector3(0, 0, 1.5f));
        EngineHost.StepSeconds(2.1f);
        Assert.True(Fired(demo.GetComponent<Animator>(), "Attack1"));
        Assert.Equal(player.transform.position, demo.GetComponent<NavMeshAgent>().destination);
        FlameScript flame = Object.FindObjectOfType<FlameScript>();
        EngineHost.Step();
        Assert.True(demo.GetComponent<Animator>().GetBool("IsRunning"));
        Assert.True(flame.transform.position.z < 11.5f);
        EngineHost.StepSeconds(1.2f);
        Assert.True(flame == null);

        EngineHost.StepSeconds(7f);
        Assert.True(Fired(boss.animator, "MeleeAttack"));
        player.transform.position = new Vector3(3, 0, 0);
        EngineHost.Step();
        Assert.True(boss.animator.GetBool("Turn"));
        Assert.Equal(1f, boss.animator.GetFloat("Horizontal"));
        EngineHost.StepSeconds(1f);
        boss.TakeDamage(100);
        EngineHost.Step();
        Assert.Equal(900, boss.health);
        Assert.True(boss.animator.GetBool("Stund"));

        npc.SetDamage(200);
        Assert.False(npc.gameObject.activeSelf);
        Assert.False(npc._TPose.activeSelf);
        RagdollAdapter ragdoll = Object.FindObjectOfType<RagdollAdapter>();
        Assert.Equal(30f, ragdoll._RagdollBones[0].localRotation.eulerAngles.z, 3);
        EngineHost.StepSeconds(2.05f);
        Assert.True(npc.gameObject.activeSelf && npc._TPose.activeSelf);
        Assert.Equal((100, 50), (npc.LifePoints, npc.ShieldPoints));

        ChaseState chase = ScriptableObject.CreateInstance<ChaseState>();
        chase.OnStateEnter(foe, default, 0);
        Run(chase, 1f);
        float x = foe.transform.position.x;
        Assert.Equal(25f, x, 0.3f);
        chase.OnStateExit(foe, default, 0);
        EngineHost.Step(10);
        Assert.Equal(x, foe.transform.position.x, 0.01f);
    }

    [Fact]
    public void BossScriptChoosesItsAttackByDistanceAndAngleAndWalksToFarPlayers()
    {
        Build(new Vector3(1.5f, 0, 0.5f));
        EngineHost.StepSeconds(10.05f);
        Assert.True(Fired(boss.animator, "MeleeAttackGround"));
        player.transform.position = new Vector3(0, 0, 10);
        EngineHost.StepSeconds(10.1f);
        Assert.True(Fired(boss.animator, "Roar") || Fired(boss.animator, "HornAttack"));
        Assert.False(Fired(boss.animator, "MeleeAttack") || Fired(boss.animator, "MeleeAttackGround"));
        Assert.Equal(0f, boss.animator.GetFloat("Vertical"));
        player.transform.position = new Vector3(0, 0, 50);
        EngineHost.StepSeconds(1f);
        Assert.Equal(1f, boss.animator.GetFloat("Vertical"), 2);
    }

    [Fact]
    public void BossScriptHitAnimationWaitsForItsBufferAndCooldownAndStunWearsOff()
    {
        Build(new Vector3(0, 0, 10));
        EngineHost.StepSeconds(9.5f);
        boss.RecibeCollision(1, 30);
        Assert.False(Fired(boss.animator, "HitLeft"));
        boss.RecibeCollision(1, 30);
        Assert.True(Fired(boss.animator, "HitLeft"));
        boss.DamageAnim("HitBack");
        Assert.False(Fired(boss.animator, "HitBack"));
        EngineHost.Send(boss.gameObject, "HitCoolDown", null);
        boss.DamageAnim("HitBack");
        Assert.True(Fired(boss.animator, "HitBack"));

        EngineHost.Send(boss.gameObject, "HitCoolDown", null);
        boss.RecibeCollision(2, 60);
        Assert.False(Fired(boss.animator, "HitRight"));
        EngineHost.StepSeconds(9.9f);
        Assert.True(boss.animator.GetBool("Stund"));
        Assert.False(Fired(boss.animator, "Roar") || Fired(boss.animator, "HornAttack"));
        EngineHost.StepSeconds(0.2f);
        Assert.False(boss.animator.GetBool("Stund"));
        Assert.True(boss.currentStunTolerance >= 99f);

        boss.TakeDamage(1000);
        Assert.True(Fired(boss.animator, "Dead"));
    }

    [Fact]
    public void DemoBossBreathesOnlyAtAPlayerInSightOncePerCooldown()
    {
        Build(new Vector3(0, 0, 1.5f), walled: true);
        EngineHost.StepSeconds(3f);
        Assert.False(Fired(demo.GetComponent<Animator>(), "Attack1"));
        Assert.True(demo.GetComponent<Animator>().GetBool("IsIdle"));
        wall.SetActive(false);
        EngineHost.Step();
        Assert.True(Fired(demo.GetComponent<Animator>(), "Attack1"));
        EngineHost.StepSeconds(1.9f);
        Assert.False(Fired(demo.GetComponent<Animator>(), "Attack1"));
        EngineHost.StepSeconds(0.2f);
        Assert.True(Fired(demo.GetComponent<Animator>(), "Attack1"));
        FlameScript flame = Object.FindObjectOfType<FlameScript>();
        Object.Destroy(player);
        EngineHost.Step(2);
        Assert.True(flame == null);
    }

    [Fact]
    public void NpcShieldTakesDamageFirstAndTheDeadTakeNoMore()
    {
        Build(new Vector3(0, 0, 1.5f));
        EngineHost.Step();
        Text weapon = GameObject.Find("NameOfNPCWeapon").GetComponent<Text>();
        string first = weapon.text;
        Assert.Contains(first, new[] { "Rifle", "Shotgun" });
        npc.UpdateWeapon();
        Assert.NotEqual(first, weapon.text);
        Assert.Equal(npc._PlayerStats.name, weapon.text);

        npc.SetDamage(20);
        Assert.Equal((100, 30), (npc.LifePoints, npc.ShieldPoints));
        npc.SetDamage(50);
        Assert.Equal((80, 0), (npc.LifePoints, npc.ShieldPoints));
        npc.SetDamage(10);
        Assert.Equal((70, 0), (npc.LifePoints, npc.ShieldPoints));
        Assert.Single(npc.GetComponentsInChildren<Transform>(), t => t.name == "BreakShield(Clone)");

        npc.SetDamage(70);
        npc.SetDamage(70);
        Assert.Single(Object.FindObjectsOfType<RagdollAdapter>());
    }

    [Fact]
    public void AnimatorStatesSetTheirParametersAndSteerTheAgent()
    {
        Build(new Vector3(30, 0, 20));
        NavMeshAgent agent = foe.GetComponent<NavMeshAgent>();
        IdleState idle = ScriptableObject.CreateInstance<IdleState>();
        idle.OnStateEnter(foe, default, 0);
        Run(idle, 4.9f);
        Assert.False(foe.GetBool("IsWalking"));
        Run(idle, 0.2f);
        Assert.True(foe.GetBool("IsWalking"));
        Assert.False(foe.GetBool("IsRunning"));
        player.transform.position = new Vector3(30, 0, 9);
        Run(idle, 0.02f);
        Assert.True(foe.GetBool("IsRunning"));

        PatrolState patrol = ScriptableObject.CreateInstance<PatrolState>();
        patrol.OnStateEnter(foe, default, 0);
        Assert.Equal(3.5f, agent.speed);
        Assert.Equal(10f, agent.destination.z);
        Run(patrol, 0.02f);
        Assert.Equal(player.transform.position, agent.destination);
        patrol.OnStateExit(foe, default, 0);
        Assert.Equal(foe.transform.position, agent.destination);

        ChaseState chase = ScriptableObject.CreateInstance<ChaseState>();
        chase.OnStateEnter(foe, default, 0);
        Run(chase, 0.02f);
        Assert.Equal(5f, agent.speed);
        Assert.False(foe.GetBool("IsRunning"));

        foe.SetBool("IsAttacking", true);
        foe.SetBool("IsJumping", true);
        foe.SetFloat("State", 2);
        ScriptableObject.CreateInstance<FireAttack>().OnStateUpdate(foe, default, 0);
        ScriptableObject.CreateInstance<JumpAttack>().OnStateUpdate(foe, default, 0);
        ScriptableObject.CreateInstance<StartAnimation>().OnStateEnter(foe, default, 0);
        EndAnimation end = ScriptableObject.CreateInstance<EndAnimation>();
        end.EndAnimationName = "Attacking";
        foe.SetBool("Attacking", true);
        end.OnStateExit(foe, default, 0);
        Assert.False(foe.GetBool("IsAttacking") || foe.GetBool("IsJumping") || foe.GetBool("Attacking"));
        Assert.Equal(0f, foe.GetFloat("State"));
    }
}
