// Jobs 34 and 35: boss fight and enemies in the Boss match scene, "FireBoss" and "Cavecrasher" built as their prefabs.
using System.Linq;
using System.Text.RegularExpressions;
using Photon.Pun;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.EngineHost;
using static TrainingFoesTests;

public class BossFightTests : MatchTest
{
    /// <summary>
    /// The boss attack, Cavecrasher health and gate are found again after each load.
    /// </summary>
    private bossAttack boss;
    private EnemyHealth enemy;
    private MoveEvent gate;
    /// <summary>
    /// The list that Equip fills with each character and that the boss's target assigner reads.
    /// </summary>
    private readonly ArrayList players = ScriptableObject.CreateInstance<ArrayList>();

    public BossFightTests()
    {
        // The prefabs are registered before any match loads, so the scene's FireBoss and
        // Cavecrasher spawns are built by these factories; the decal, rock and boulder prefabs are
        // handed to them.
        GameObject decal = RegisterPrefab("Decal", () => new GameObject());
        GameObject rock = RegisterPrefab("Rock", () => new GameObject("Rock", typeof(RockFall), typeof(Rigidbody)));
        // Gravity is off on the rock prefab, so physics alone won't drop a rock from the roof
        // height that the rock-fall test checks first.
        rock.GetComponent<Rigidbody>().useGravity = false;
        GameObject boulder = RegisterPrefab("Boulder", () => Add<Rigidbody>("Boulder").gameObject);
        RegisterPrefab("FireBoss", () => FireBoss(decal, rock));
        RegisterPrefab("Cavecrasher", () => Cavecrasher(boulder));
    }

    /// <summary>
    /// Holds only a rock count. The boss is wired easy 12, medium 6, hard 3, and it moves down that
    /// list as it takes damage: 12 at first, 6 after 400 damage, 3 after 700.
    /// </summary>
    private static BossPropieties Level(int rocks)
    {
        BossPropieties level = ScriptableObject.CreateInstance<BossPropieties>();
        level.rockAmount = rocks;
        return level;
    }

    /// <summary>
    /// A damage zone at a local offset on the owner: 20 damage within radius 1, and mask -1 sets
    /// every layer bit; one hit from it leaves the local player's shield at 30 in these tests.
    /// </summary>
    private static StandardDamageRayCast Zone(GameObject owner, Vector3 at)
    {
        StandardDamageRayCast zone = Add<StandardDamageRayCast>("Zone", owner);
        (zone.Damage, zone.attackRadius, zone.playerMask, zone.transform.localPosition) = (20, 1, -1, at);
        return zone;
    }

    /// <summary>
    /// A BulletTarget sphere of radius 1, raised one unit; Cavecrasher adds its collision detector
    /// to the returned object.
    /// </summary>
    private static GameObject Hitbox(GameObject owner)
    {
        SphereCollider box = Add<SphereCollider>("Hitbox", owner);
        (box.tag, box.radius, box.center) = ("BulletTarget", 1, Vector3.up);
        return box.gameObject.AddComponent<BulletTarget>().gameObject;
    }

    /// <summary>
    /// The root carries the controller, arena trigger, rock-fall event and centre point; the Boss
    /// child carries the animator, agent, attack, movement, targeting, effects and bars, which the
    /// tests reach through bossAttack.
    /// </summary>
    private GameObject FireBoss(GameObject decal, GameObject rock)
    {
        GameObject root = new GameObject();
        BossController controller = root.AddComponent<BossController>();
        GameObject body = Go("Boss", root);
        Animator anim = body.AddComponent<Animator>();
        NavMeshAgent agent = body.AddComponent<NavMeshAgent>();
        bossAttack attack = body.AddComponent<bossAttack>();
        BossMovement move = body.AddComponent<BossMovement>();
        bossTargetAsignator aim = body.AddComponent<bossTargetAsignator>();
        BossEffects effects = body.AddComponent<BossEffects>();
        ReadHealth read = body.AddComponent<ReadHealth>();
        (read.BA, read.slidedrHealth, read.slidedrStun) = (attack, Add<Slider>("HealthBar", body), Add<Slider>("StunBar", body));
        Hitbox(body);
        (effects.meleeLeft, effects.meleeRight, effects.effectFire) = (Zone(body, new Vector3(-1, 1, 2)), Zone(body, new Vector3(1, 1, 2)), Add<ParticleSystem>("Fire", body));
        effects.meleeHead = Zone(body, new Vector3(0, 2, 2));
        BoxCollider arena = Add<BoxCollider>("Arena", root);
        (arena.isTrigger, arena.size) = (true, new Vector3(40, 10, 40));
        TriggerEvent trigger = arena.gameObject.AddComponent<TriggerEvent>();
        trigger.bossController = controller;
        RockFallEvent fall = Add<RockFallEvent>("RockFall", root);
        (fall.FloorPos, fall.RuufPos, fall.Boss, fall.radius, fall.decalPrefab, fall.rocks) = (Go("Floor", fall).transform, Go("Roof", fall).transform, body.transform, 15, decal, new[] { rock });
        fall.RuufPos.localPosition = Vector3.up * 10;
        // Wire assigns each named field of the component.
        Wire(controller, ("_triggerEvent", trigger), ("_bossAttack", attack), ("_animator", anim), ("_View", root.AddComponent<PhotonView>()));
        Wire(attack, ("BPEasy", Level(12)), ("BPMedium", Level(6)), ("BPHard", Level(3)), ("bossController", controller), ("bossTargetAsignator", aim));
        (attack.animator, attack.RFE) = (anim, fall);
        (move.BA, move.anim, move.agent, move.centerPoint) = (attack, anim, agent, Go("Center", root).transform);
        (aim.BM, aim.BA) = (move, attack);
        Wire(aim, ("playerList", players));
        return root;
    }

    private static GameObject Cavecrasher(GameObject boulder)
    {
        // Cavecrasher as one object: its agent stops at 2 units, it detects at 30, it has 100
        // health with UI bars and a stun tolerance of 50, and its hand zones double as the
        // boulder's sockets.
        GameObject root = new GameObject("Cavecrasher", typeof(PhotonView), typeof(Animator), typeof(EnemyTarget));
        root.AddComponent<NavMeshAgent>().stoppingDistance = 2;
        EnemyMove move = root.AddComponent<EnemyMove>();
        EnemyAttack attack = root.AddComponent<EnemyAttack>();
        EnemyHealth health = root.AddComponent<EnemyHealth>();
        EnemyPhotonController net = root.AddComponent<EnemyPhotonController>();
        EnemyLaunchRock launch = root.AddComponent<EnemyLaunchRock>();
        (move.distanceToDetect, attack.canAttack, health.maxHealth, health.UseUI, health.stunTolerance) = (30, true, 100, true, 50);
        (health.slidedrHealth, health.slidedrStun) = (Add<Slider>("HealthBar", root), Add<Slider>("StunBar", root));
        Wire(move, ("_AttackComponent", attack));
        Wire(net, ("_View", root.GetComponent<PhotonView>()), ("_Health", health));
        (attack.leftHandCollider, attack.rightHandCollider) = (Zone(root, new Vector3(-0.5f, 1, 1)), Zone(root, new Vector3(0.5f, 1, 1)));
        (launch.leftSocket, launch.rightSocket, launch.rocksPrefab) = (attack.leftHandCollider.transform, attack.rightHandCollider.transform, new[] { boulder });
        // Through this detector, a Bullet-tagged collision deals the 5 damage and the Hit seen in
        // Enemies.
        Hitbox(root).AddComponent<EnemyCollitionDetect>();
        return root;
    }

    // Each character joins the players' list the boss reads.
    protected override void Equip(GameObject root, bool bot) =>
        Wire(root.GetComponentInChildren<Health>().gameObject.AddComponent<AddObjectArray>(), ("arrayList", players));

    protected override void Furnish(MatchTypes type)
    {
        // Turns the boss spawn 180 degrees about the vertical axis.
        spawn._BossSpawnPoint.rotation = Quaternion.Euler(0, 180, 0);
        // The gate holds an inactive wall; BossFight sees the gate sink to y -8 and the wall come
        // back on.
        gate = Wire(Add<MoveEvent>("Gate"), ("blockWall", Go("Wall", null, false)));
    }

    /// <summary>
    /// Loads the Boss match with the named remote players and steps once so the spawns run, then
    /// finds the boss and the enemy.
    /// </summary>
    private void Load(params string[] remotes)
    {
        LoadMatch(MatchTypes.BossFight, remotes);
        Step();
        (boss, enemy) = (Object.FindObjectOfType<bossAttack>(), Object.FindObjectOfType<EnemyHealth>());
    }

    /// <summary>
    /// The transform the player's Health sits on, which boss and enemy targeting report as
    /// closestPlayer.
    /// </summary>
    private Transform Body(Component player) => Of<Health>(player).transform;

    /// <summary>
    /// The coins argument is a regex fragment, so "[123]" accepts 1, 2 or 3.
    /// </summary>
    private bool Holds(string coins)
    {
        try
        {
            return Regex.IsMatch(Get("/v2/accounts/" + Wallet), Coin + ",\"amount\":" + coins + ",");
        }
        catch (System.AggregateException)
        {
            return false;
        }
    }

    [Fact]
    public void BossFight()
    {
        Load();
        int entered = 0;
        TriggerEvent arena = boss.transform.parent.GetComponentInChildren<TriggerEvent>();
        arena.onPlayerEnter.AddListener(() => entered++);
        // The local player's CharacterController entering the arena starts the fight and the
        // gate's move.
        Trigger("OnTriggerEnter", arena.GetComponent<Collider>(), Of<CharacterController>(Local));
        StepSeconds(3.5f);
        GameObject wall = Get<GameObject>(gate, "blockWall");
        Assert.True(entered == 1 && gate.transform.position.y < 0 && !wall.activeSelf);
        StepSeconds(0.6f);
        Assert.True(gate.transform.position.y == -8 && wall.activeSelf);

        // Within 6.1 more seconds the boss has started one of its three openers.
        StepSeconds(6.1f);
        Assert.Contains(new[] { "Roar", "HornAttack", "RockFall" }, t => Fired(boss.animator, t));

        BulletTarget hitbox = boss.GetComponentInChildren<BulletTarget>();
        // Trace: 100 damage on 1000 health leaves 900 on the health value and the bar, counts
        // toward Nick's damage statistic, drains stun below 1 and sets Stund.
        hitbox.ReceiveDamage(100, Nick);
        Step(2);
        Slider[] bars = boss.GetComponentsInChildren<Slider>();
        Assert.True(boss.health == 900 && bars[0].value == 900 && stats._MatchStadistics[Nick]._DamageCount == 100);
        Assert.True(boss.currentStunTolerance < 1 && bars[1].value == boss.currentStunTolerance && boss.animator.GetBool("Stund"));

        hitbox.ReceiveDamage(900, Nick);
        Step(2);
        Assert.True(boss.dead && Fired(boss.animator, "Dead"));
        hitbox.ReceiveDamage(100, Nick);
        // Dead fires only once. The match ends 2.4 to 2.5 seconds after the kill, then the wallet
        // gets 10 coins and the result is logged.
        StepSeconds(2.4f);
        Assert.True(!Fired(boss.animator, "Dead") && match.GameContinues());
        StepSeconds(0.1f);
        Assert.False(match.GameContinues());
        Until(() => Holds("10") && EngineHost.Log.Any(l => l.Contains("{\"logged\"")));
    }

    [Fact]
    public void BossLevelTargetAndAttacks()
    {
        Load("Ana");
        PhotonPlayerController ana = Spawn("Ana", new Vector3(0, 0, 10));
        Step(2);
        // The boss targets the nearest living player: Ana at 10 units, then the local player at
        // 18.5 once Ana is dead.
        Assert.Same(Body(ana), boss.closestPlayer);
        Of<Health>(ana).isDeath = true;
        Local.transform.position = new Vector3(0, 0, 18.5f);
        Step();
        Assert.Same(Body(Local), boss.closestPlayer);
        Assert.True(StepUntil(() => Fired(boss.animator, "MeleeAttack"), 10));
        // Moving the local player to the side draws the ground melee within 5.1 seconds.
        Local.transform.position = new Vector3(1.5f, 0, 19.5f);
        Assert.True(StepUntil(() => Fired(boss.animator, "MeleeAttackGround"), 5.1f));

        Assert.Equal(12, boss.rockAmount);
        boss.TakeDamage(400);
        Assert.Equal(6, boss.rockAmount);
        boss.TakeDamage(300);
        Assert.Equal(3, boss.rockAmount);
    }

    [Fact]
    public void RockFallOverPlayersThenClearOfTheBoss()
    {
        Load();
        Step();
        // A fixed seed makes the rock spots repeat from run to run.
        SetRandomSeed(1);
        boss.Attack3();
        StepSeconds(2.05f);
        Assert.True(Fired(boss.animator, "RockFall"));
        RockFall first = Object.FindObjectOfType<RockFall>();
        // The first rock starts at the roof straight above the origin, and 5 seconds later it is
        // lower.
        Assert.True(first.transform.position == new Vector3(0, 10, 0));
        StepSeconds(5);
        Assert.True(first.transform.position.y < 10);
        RockFall[] rocks = Object.FindObjectsOfType<RockFall>();
        // Twelve rocks, the easy count, each with a floor decal; every rock but the first keeps at
        // least 5 units, in the ground plane, from the boss and from each other rock.
        Assert.Equal(12, rocks.Length);
        Assert.Equal(12, Object.FindObjectsOfType<Transform>().Count(t => t.name == "Decal(Clone)" && t.position.y == 0));
        Vector2 Flat(Component c) => new Vector2(c.transform.position.x, c.transform.position.z);
        Assert.All(rocks.Where(r => r != first), r => Assert.True(Vector2.Distance(Flat(r), Flat(boss)) >= 5 && rocks.All(o => o == r || Vector2.Distance(Flat(r), Flat(o)) >= 5)));
        StepSeconds(3.1f);
        Assert.True(first == null);
    }

    [Fact]
    public void BossWalksToPlayersAndTurnsAtTheEdge()
    {
        Load("Ana");
        Spawn("Ana", new Vector3(20, 0, -40));
        Local.transform.position = new Vector3(-20, 0, -40);
        Step(3);
        (BossMovement move, Animator anim) = (boss.GetComponent<BossMovement>(), boss.animator);
        // With the players at x 20 and x -20, the boss heads for (0, 0, -40), midway between them.
        Assert.Equal(new Vector3(0, 0, -40), move.agent.destination);
        Assert.True(anim.GetBool("canMove") && anim.GetFloat("Vertical") > 3.4f);
        // Root motion pushes the boss 0.2 units back along z until it flags the edge and retargets
        // its centre point.
        SetRootMotion(anim, new Vector3(0, 0, -0.2f));
        Assert.True(StepUntil(() => anim.GetBool("CloseToEdge"), 3));
        Assert.Equal(move.centerPoint.position, move.agent.destination);
    }

    [Fact]
    public void BossEffectsHitAnimationsAndHealthBar()
    {
        Load();
        Local.transform.position = new Vector3(0, 0, 17.5f);
        Step();
        BossEffects effects = boss.GetComponent<BossEffects>();
        void Event(string name) => EngineHost.Send(boss.gameObject, name, null);
        Event("MeleeLeftOn");
        Step(2);
        // MeleeLeftOn lets the left zone hit once: the shield drops to 30 and the zone switches
        // off.
        Assert.True(Of<Health>(Local).currentShield == 30 && !effects.meleeLeft.isAttackActive);

        Event("AttackFire");
        Assert.True(effects.effectFire.isPlaying && effects.ray);
        fireEffects fire = ScriptableObject.CreateInstance<fireEffects>();
        // When its state exits, the fireEffects state behaviour stops both the flame and the ray.
        fire.OnStateEnter(boss.animator, default, 0);
        fire.OnStateExit(boss.animator, default, 0);
        Assert.False(effects.effectFire.isPlaying || effects.ray);

        boss.DamageAnim("HitLeft");
        boss.DamageAnim("HitRight");
        Step(2);
        // A second hit animation is ignored until reactivateHit's state exit re-enables hits.
        Assert.True(Fired(boss.animator, "HitLeft") && !Fired(boss.animator, "HitRight"));
        ScriptableObject.CreateInstance<reactivateHit>().OnStateExit(boss.animator, default, 0);
        boss.DamageAnim("HitRight");
        Step(2);
        Assert.True(Fired(boss.animator, "HitRight"));
        BossHealth bar = null;
        EngineHost.Build(() => (bar = Add<BossHealth>("BossBar")).healthBarImage = bar.gameObject.AddComponent<Image>());
        Step();
        bar.TakeDamage(50);
        // The fill is damage over 100: 50 damage leaves 0.5, and 60 more passes zero, after which
        // the bar object is gone within 1.05 seconds.
        Assert.Equal(0.5f, bar.healthBarImage.fillAmount);
        bar.TakeDamage(60);
        StepSeconds(1.05f);
        Assert.True(bar == null);
    }

    [Fact]
    public void Enemies()
    {
        Load();
        Animator anim = enemy.GetComponent<Animator>();
        Step(5);
        Assert.True(anim.GetBool("Walk"));
        // The stopping distance of 2 brings the enemy within 2.05 units of the player.
        Assert.True(StepUntil(() => Vector3.Distance(enemy.transform.position, Body(Local).position) < 2.05f, 10));
        Assert.True(StepUntil(() => new[] { "Attack1", "Attack2", "Attack3" }.Any(t => Fired(anim, t)), 2));
        // The left-hand zone hits for 20 and leaves the shield at 30; a 10-point blow owned by
        // Enemy then takes it to 20 and is recorded last in the damage list.
        EngineHost.Send(enemy.gameObject, "OnZoneLeft", null);
        Step();
        Assert.Equal(30f, Of<Health>(Local).currentShield);
        StandardDamage blow = Add<SphereCollider>("Blow").gameObject.AddComponent<StandardDamage>();
        (blow.Damage, blow.OwnerName) = (10, "Enemy");
        Collide("OnCollisionEnter", blow.GetComponent<Collider>(), Of<BulletTarget>(Local).GetComponent<Collider>());
        Assert.Equal((20f, "Enemy"), (Of<Health>(Local).currentShield, Get<System.Collections.Generic.List<string>>(Of<Health>(Local), "_DamageList").Last()));
        // A player keeping out of reach but within throwing distance draws a rock, on the throw's cooldown.
        bool Throws(float seconds) => StepUntil(() => { Local.transform.position = enemy.transform.position + Vector3.back * 5; return Fired(anim, "LaunchRock"); }, seconds);
        // Trace: a throw within 5.1 seconds, none for the next 9.9, then one within 0.2, which
        // puts the next throw about 10 seconds after the first.
        Assert.True(Throws(5.1f) && !Throws(9.9f) && Throws(0.2f));

        EnemyLaunchRock launch = enemy.GetComponent<EnemyLaunchRock>();
        EngineHost.Send(enemy.gameObject, "RockInstanciate", null);
        Step();
        Rigidbody rock = Object.FindObjectsOfType<Rigidbody>().Single(r => r.name == "Boulder(Clone)");
        // The boulder is held kinematic midway between the sockets until DetachRock releases it to
        // fly up and along z.
        Assert.True(rock.isKinematic && rock.transform.position == Vector3.Lerp(launch.leftSocket.position, launch.rightSocket.position, 0.5f));
        EngineHost.Send(enemy.gameObject, "DetachRock", null);
        Step(5);
        Assert.True(!rock.isKinematic && rock.velocity.y > 0 && rock.velocity.z != 0);

        BulletTarget hitbox = enemy.GetComponentInChildren<BulletTarget>();
        hitbox.ReceiveDamage(60, Nick);
        Step(2);
        EnemyAttack attack = enemy.GetComponent<EnemyAttack>();
        // 60 damage leaves 40 health with no Hit; stun drains and attacks stop, and within 6
        // seconds attacks resume and the stun bar is back to at least 50.
        Assert.True(enemy.health == 40 && enemy.slidedrHealth.value == 40 && !Fired(anim, "Hit") && !attack.canAttack && enemy.slidedrStun.value < 1);
        StepSeconds(6);
        Assert.True(attack.canAttack && enemy.slidedrStun.value >= 50);
        Collider shot = null;
        EngineHost.Build(() => shot = Add<SphereCollider>("Shot"));
        (shot.tag, shot.gameObject.AddComponent<bulletTest>().rb) = ("Bullet", shot.gameObject.AddComponent<Rigidbody>());
        Collide("OnCollisionEnter", hitbox.GetComponent<Collider>(), shot);
        // A bullet collision deals 5 and does play Hit: 40 becomes 35.
        Assert.True(enemy.health == 35 && Fired(anim, "Hit"));

        hitbox.ReceiveDamage(50, Nick);
        Step(2);
        // 50 more kills it. Death disables the agent, the attack and the movement, later damage
        // doesn't replay Dead, and the wallet gets 1 to 3 coins.
        Assert.True(enemy.dead && Fired(anim, "Dead"));
        Assert.False(enemy.GetComponent<NavMeshAgent>().enabled || enemy.GetComponent<EnemyAttack>().enabled || enemy.GetComponent<EnemyMove>().enabled);
        hitbox.ReceiveDamage(50, Nick);
        Step(2);
        Assert.False(Fired(anim, "Dead"));
        Until(() => Holds("[123]"));
    }

    [Fact]
    public void EnemiesGoHomeAndRetarget()
    {
        Load("Ana");
        StepSeconds(8);
        // Sixty units away is past the detection distance of 30, so the enemy goes back to within
        // 2.05 units of its origin.
        Local.transform.position = new Vector3(0, 0, -60);
        StepSeconds(5);
        Assert.True(Vector3.Distance(enemy.transform.position, enemy.GetComponent<EnemyMove>().originPos) <= 2.05f);

        EnemyTarget target = enemy.GetComponent<EnemyTarget>();
        PhotonPlayerController ana = Spawn("Ana", new Vector3(5, 0, 12));
        // A living player nearer than the local one becomes the target within 2.05 seconds, and
        // killing Ana hands the target back.
        Assert.True(StepUntil(() => target.closestPlayer == Body(ana), 2.05f));
        Of<Health>(ana).isDeath = true;
        Assert.True(StepUntil(() => target.closestPlayer == Body(Local), 2.05f));
    }

    [Fact]
    public void CollidersHurtAHealthTarget()
    {
        health target = null;
        Component fist = null, horn = null, rock = null;
        EngineHost.Build(() =>
        {
            // A bare health target tagged Player with 100 health; the attack components are
            // disabled so only the colliders act.
            target = Add<health>("Dummy");
            (target.tag, target.maxHealth, target.healthSlider, target.damageEffectUI) = ("Player", 100, Add<Slider>("Bar"), Go("Overlay", null, false));
            target.gameObject.AddComponent<CapsuleCollider>();
            (EnemyAttack cave, bossAttack fireBoss) = (Add<EnemyAttack>("Cavecrasher"), Add<bossAttack>("Boss"));
            (cave.enabled, fireBoss.enabled, fireBoss.meleeSimpleAtackDamage) = (false, false, 25);
            (fist, horn, rock) = (Add<EnemyMeleeCollider>("Fist", cave), Add<meleeDamage>("Horn", fireBoss), Add<EnemyRockCollider>("Rock"));
        });
        Step();
        void Hit(Component zone) => EngineHost.Send(zone.gameObject, "OnTriggerEnter", target.GetComponent<Collider>());
        // The fist's first touch does nothing until OnZone opens it; the second touch deals 10.
        Hit(fist);
        ((EnemyMeleeCollider)fist).OnZone();
        Hit(fist);
        Assert.True(target.currentHealth == 90 && target.healthSlider.value == 90 && target.damageEffectUI.activeSelf);
        StepSeconds(0.32f);
        // The damage overlay turns off within 0.32 seconds.
        Assert.False(target.damageEffectUI.activeSelf);
        ((EnemyMeleeCollider)fist).OffZone();
        foreach (Component zone in new[] { horn, rock, fist, rock, rock, rock }) Hit(zone);
        // After OffZone, the horn (25) and the rocks take health to -25 while the slider stays at
        // 0.
        Assert.Equal((-25f, 0f), (target.currentHealth, target.healthSlider.value));
    }
}
