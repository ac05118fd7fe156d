// Job 36: the training foes as the training scene holds them; state behaviours and animation events called as the animator would.
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.EngineHost;

public class TrainingFoesTests : EngineTest
{
    private GameObject player, wall;
    private BossScript boss;
    private DemoBoss demo;
    private NPC npc;
    private Animator foe; // carries the state behaviours; it has an agent

    /// <summary>
    /// Parents the new object before setting its position, so the given point is always a world
    /// position, even under a parent.
    /// </summary>
    private static GameObject At(string name, Vector3 at, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.transform.position = at;
        return go;
    }

    /// <summary>
    /// Registers the prefabs first and keeps the returned objects, because the scene callback hands
    /// them straight to the demo boss, the NPC and its ragdoll manager.
    /// </summary>
    private void Build(Vector3 playerAt, bool walled = false)
    {
        GameObject flame = RegisterPrefab("Flame", () => new GameObject("Flame", typeof(FlameScript)));
        GameObject effect = RegisterPrefab("BreakShield", () => new GameObject());
        GameObject ragdoll = RegisterPrefab("Ragdoll", () =>
        {
            RagdollAdapter r = new GameObject().AddComponent<RagdollAdapter>();
            r._RagdollBones = new[] { At("Bone", Vector3.zero, r.transform).transform };
            return r.gameObject;
        });
        EngineHost.Build(() =>
        {
            ArrayList players = ScriptableObject.CreateInstance<ArrayList>();
            player = At("Player", playerAt);
            (player.tag, wall) = ("Player", At("Wall", new Vector3(0, 0, 6)));
            player.AddComponent<SphereCollider>();
            Set(player.AddComponent<AddObjectArray>(), "arrayList", players);
            // The wall is a 4 by 4 by 1 box at z 6, across the straight line from a player at z
            // 1.5 to the demo boss at z 11.5; it stays inactive unless walled is true.
            wall.AddComponent<BoxCollider>().size = new Vector3(4, 4, 1);
            wall.SetActive(walled);

            // The boss stays at the origin, so player positions in the tests are offsets from it.
            boss = new GameObject("Boss").AddComponent<BossScript>();
            boss.animator = boss.gameObject.AddComponent<Animator>();
            Set(boss, "playerList", players);
            demo = At("DemoBoss", new Vector3(0, 0, 11.5f)).AddComponent<DemoBoss>();
            demo.gameObject.AddComponent<Animator>();
            demo.gameObject.AddComponent<NavMeshAgent>();
            (demo.player, demo.flamePrefab) = (player, flame);

            At("NameOfNPCWeapon", Vector3.zero).AddComponent<Text>();
            // A respawn time of 2 is why TrainingFoes expects the NPC back after stepping 2.05
            // seconds.
            new GameObject("NPCManager").AddComponent<NPCManager>().RespawnTime = 2;
            npc = At("NPC", new Vector3(-10, 0, 0)).AddComponent<NPC>();
            RagdollManager bodies = npc._RagdollManager = npc.gameObject.AddComponent<RagdollManager>();
            (npc._TPose, npc._BreakShieldEffect) = (At("TPose", npc.transform.position, npc.transform), effect.transform);
            (bodies._BodyPosition, bodies._RagdollInstance) = (npc._TPose.transform, ragdoll);
            // The single player bone is turned 30 degrees about z, and TrainingFoes expects the
            // spawned ragdoll's bone to show the same 30 degrees.
            bodies._PlayerBones = new[] { At("Spine", Vector3.zero, npc._TPose.transform).transform };
            bodies._PlayerBones[0].localRotation = Quaternion.Euler(0, 0, 30);
            // Each weapon is a PlayerStats on an object named after it, so the weapon test can
            // compare the chosen stats with the text by name.
            npc._Weapons = new[] { "Rifle", "Shotgun" }.Select(n => new GameObject(n).AddComponent<PlayerStats>()).ToArray();

            // The foe at x 30 is far from the other actors; both waypoints lie at z 10, so either
            // choice gives the patrol destination z 10 that AnimatorStates expects.
            foe = At("Foe", new Vector3(30, 0, 0)).AddComponent<Animator>();
            foe.gameObject.AddComponent<NavMeshAgent>();
            GameObject waypoints = new GameObject("Waypoints") { tag = "Waypoints" };
            At("A", new Vector3(30, 0, 10), waypoints.transform);
            At("B", new Vector3(40, 0, 10), waypoints.transform);
        });
    }

    // Whether the trigger is set; clears it as a transition would.
    internal static bool Fired(Animator animator, string trigger)
    {
        // GetBool reads whether the trigger is set; resetting it afterwards means a second Fired
        // for the same trigger returns false until the code sets it again.
        bool set = animator.GetBool(trigger);
        animator.ResetTrigger(trigger);
        return set;
    }

    // Steps frames, with the state's OnStateUpdate after each.
    private void Run(StateMachineBehaviour state, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            // Stepping first means the state sees the new frame's time; it gets a default state
            // info and layer 0.
            Step();
            state.OnStateUpdate(foe, default, 0);
        }
    }

    [Fact]
    public void TrainingFoes()
    {
        // The player is 10 units from the demo boss with the wall down, so after 2.1 seconds the
        // boss is expected to have attacked and aimed its agent at the player.
        Build(new Vector3(0, 0, 1.5f));
        StepSeconds(2.1f);
        Assert.True(Fired(demo.GetComponent<Animator>(), "Attack1"));
        Assert.Equal(player.transform.position, demo.GetComponent<NavMeshAgent>().destination);
        FlameScript flame = Object.FindObjectOfType<FlameScript>();
        Step();
        // One frame after the attack the flame's z is below the boss's 11.5, so it has moved
        // toward the player; 1.2 seconds later it is expected to be destroyed.
        Assert.True(demo.GetComponent<Animator>().GetBool("IsRunning") && flame.transform.position.z < 11.5f);
        StepSeconds(1.2f);
        Assert.True(flame == null);

        StepSeconds(7f);
        Assert.True(Fired(boss.animator, "MeleeAttack"));
        player.transform.position = new Vector3(-1, 0, -1);
        // With the player at (-1, 0, -1) the ground melee trigger is expected within 5.1 seconds,
        // and the plain melee trigger must not be set along with it.
        Assert.True(StepUntil(() => Fired(boss.animator, "MeleeAttackGround"), 5.1f) && !Fired(boss.animator, "MeleeAttack"));
        player.transform.position = new Vector3(3, 0, 0);
        StepSeconds(1.1f);
        Assert.True(boss.animator.GetBool("Turn") && boss.animator.GetFloat("Horizontal") == 1);
        // The added object sits at (-3, 0, -5), yet closetAngle is still expected to be the player
        // at (3, 0, 0).
        Get<ArrayList>(boss, "playerList").AddObject(At("Behind", new Vector3(-3, 0, -5)));
        Step();
        Assert.Same(player.transform, boss.closetAngle);
        boss.TakeDamage(100);
        Step();
        // 900 after a 100 hit means health starts at 1000, which matches the 1000 hit firing Dead
        // in the next test.
        Assert.True(boss.health == 900 && boss.animator.GetBool("Stund"));

        // A 200 hit exceeds the 50 shield plus 100 life, so the NPC and its TPose are expected to
        // switch off and a ragdoll to spawn.
        npc.SetDamage(200);
        Assert.False(npc.gameObject.activeSelf || npc._TPose.activeSelf);
        Assert.Equal(30f, Object.FindObjectOfType<RagdollAdapter>()._RagdollBones[0].localRotation.eulerAngles.z, 3);
        StepSeconds(2.05f);
        Assert.True(npc.gameObject.activeSelf && npc._TPose.activeSelf);
        Assert.Equal((100, 50), (npc.LifePoints, npc.ShieldPoints));
    }

    [Fact]
    public void BossScriptHitAnimationStunAndRangedAttack()
    {
        Build(new Vector3(0, 0, 10));
        StepSeconds(9.5f);
        // The first call is expected not to fire HitLeft and the second call to fire it.
        boss.RecibeCollision(1, 30);
        Assert.False(Fired(boss.animator, "HitLeft"));
        boss.RecibeCollision(1, 30);
        Assert.True(Fired(boss.animator, "HitLeft"));
        boss.DamageAnim("HitBack");
        Assert.False(Fired(boss.animator, "HitBack"));
        // DamageAnim is expected to stay blocked until the HitCoolDown message is delivered.
        EngineHost.Send(boss.gameObject, "HitCoolDown", null);
        boss.DamageAnim("HitBack");
        Assert.True(Fired(boss.animator, "HitBack"));

        EngineHost.Send(boss.gameObject, "HitCoolDown", null);
        boss.RecibeCollision(2, 60);
        Assert.False(Fired(boss.animator, "HitRight"));
        // Stund is expected to hold past 9.9 seconds and clear by 10.1, with stun tolerance back
        // to at least 99.
        StepSeconds(9.9f);
        Assert.True(boss.animator.GetBool("Stund"));
        Assert.False(Fired(boss.animator, "Roar") || Fired(boss.animator, "HornAttack"));
        StepSeconds(0.2f);
        Assert.True(!boss.animator.GetBool("Stund") && boss.currentStunTolerance >= 99f);
        StepSeconds(0.5f);
        // The or stops at the first true read, so if Roar fired, HornAttack is neither read nor
        // reset.
        Assert.True(Fired(boss.animator, "Roar") || Fired(boss.animator, "HornAttack"));
        boss.TakeDamage(1000);
        Assert.True(Fired(boss.animator, "Dead"));
    }

    [Fact]
    public void DemoBossBreathesAtAPlayerInSightPerCooldown()
    {
        Build(new Vector3(0, 0, 1.5f), walled: true);
        Animator animator = demo.GetComponent<Animator>();
        StepSeconds(3f);
        // With the wall up there is no line of sight, so the boss is expected to idle without
        // attacking.
        Assert.True(!Fired(animator, "Attack1") && animator.GetBool("IsIdle"));
        wall.SetActive(false);
        Step();
        Assert.True(Fired(animator, "Attack1"));
        // No second attack at 1.9 seconds but one by 2.1 seconds, so the expected cooldown falls
        // between those two times.
        StepSeconds(1.9f);
        Assert.False(Fired(animator, "Attack1"));
        StepSeconds(0.2f);
        Assert.True(Fired(animator, "Attack1"));
    }

    [Fact]
    public void NpcWeaponsShieldFirstAndDeath()
    {
        Build(new Vector3(0, 0, 1.5f));
        // One frame lets the NPC pick a weapon and write its name into the text.
        Step();
        Text weapon = GameObject.Find("NameOfNPCWeapon").GetComponent<Text>();
        Assert.True(npc._Weapons.Contains(npc._PlayerStats) && weapon.text == npc._PlayerStats.name);
        npc.SetDamage(20);
        Assert.Equal((100, 30), (npc.LifePoints, npc.ShieldPoints));
        // The 30 left on the shield takes the first 30 of this 50 hit and life takes the other 20,
        // so 100 goes to 80.
        npc.SetDamage(50);
        Assert.Equal((80, 0), (npc.LifePoints, npc.ShieldPoints));
        npc.SetDamage(10);
        Assert.Equal(70, npc.LifePoints);
        Assert.Single(npc.GetComponentsInChildren<Transform>(), t => t.name == "BreakShield(Clone)");
        npc.SetDamage(70);
        // A second hit after the NPC has died must not spawn another ragdoll.
        npc.SetDamage(70);
        Assert.Single(Object.FindObjectsOfType<RagdollAdapter>());
    }

    [Fact]
    public void AnimatorStates()
    {
        Build(new Vector3(30, 0, 20));
        NavMeshAgent agent = foe.GetComponent<NavMeshAgent>();
        IdleState idle = ScriptableObject.CreateInstance<IdleState>();
        idle.OnStateEnter(foe, default, 0);
        // Idle is expected to start walking only after more than 249 and at most 251 updates, with
        // the player 20 units away.
        Run(idle, 249);
        Assert.False(foe.GetBool("IsWalking"));
        Run(idle, 2);
        Assert.True(foe.GetBool("IsWalking") && !foe.GetBool("IsRunning"));
        // At 9 units from the foe the player is expected to set IsRunning within one update.
        player.transform.position = new Vector3(30, 0, 9);
        Run(idle, 1);
        Assert.True(foe.GetBool("IsRunning"));

        PatrolState patrol = ScriptableObject.CreateInstance<PatrolState>();
        patrol.OnStateEnter(foe, default, 0);
        Assert.True(agent.speed == 3.5f && agent.destination.z == 10);
        // Clearing IsRunning by hand checks that a single patrol update sets it again while the
        // player is still near.
        foe.SetBool("IsRunning", false);
        Run(patrol, 1);
        Assert.True(agent.destination.z == 10 && foe.GetBool("IsRunning"));
        patrol.OnStateExit(foe, default, 0);
        Assert.Equal(foe.transform.position, agent.destination);
        ChaseState chase = ScriptableObject.CreateInstance<ChaseState>();
        chase.OnStateEnter(foe, default, 0);
        Run(chase, 1);
        Assert.False(foe.GetBool("IsRunning"));

        // All three flags and State 2 are set first so the following behaviour calls together are
        // expected to clear every one of them.
        foreach (string flag in new[] { "IsAttacking", "IsJumping", "Attacking" }) foe.SetBool(flag, true);
        foe.SetFloat("State", 2);
        ScriptableObject.CreateInstance<FireAttack>().OnStateUpdate(foe, default, 0);
        ScriptableObject.CreateInstance<JumpAttack>().OnStateUpdate(foe, default, 0);
        ScriptableObject.CreateInstance<StartAnimation>().OnStateEnter(foe, default, 0);
        EndAnimation end = ScriptableObject.CreateInstance<EndAnimation>();
        end.EndAnimationName = "Attacking";
        end.OnStateExit(foe, default, 0);
        Assert.False(foe.GetBool("IsAttacking") || foe.GetBool("IsJumping") || foe.GetBool("Attacking") || foe.GetFloat("State") != 0);
    }
}
