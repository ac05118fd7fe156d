// Jobs 34 and 35: the boss fight and the enemies in the Boss match scene. The room objects "FireBoss" and
// "Cavecrasher" are built as their prefabs hold them; animation events and state behaviours are called as the
// engine's animator would call them.
using System.Linq;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;
using static TrainingFoesTests;

public class BossFightTests : MatchTest
{
    private bossAttack boss;
    private EnemyHealth enemy;
    private MoveEvent gate;

    public BossFightTests()
    {
        GameObject decal = EngineHost.RegisterPrefab("Decal", () => new GameObject());
        GameObject rock = EngineHost.RegisterPrefab("Rock", () => new GameObject("Rock", typeof(RockFall), typeof(Rigidbody)));
        rock.GetComponent<Rigidbody>().useGravity = false;
        GameObject boulder = EngineHost.RegisterPrefab("Boulder", () => Add<Rigidbody>("Boulder").gameObject);
        EngineHost.RegisterPrefab("FireBoss", () => FireBoss(decal, rock));
        EngineHost.RegisterPrefab("Cavecrasher", () => Cavecrasher(boulder));
    }

    private static BossPropieties Level(int rocks)
    {
        BossPropieties level = ScriptableObject.CreateInstance<BossPropieties>();
        level.rockAmount = rocks;
        return level;
    }

    private static StandardDamageRayCast Zone(string name, GameObject owner, Vector3 at)
    {
        StandardDamageRayCast zone = Add<StandardDamageRayCast>(name, owner);
        (zone.Damage, zone.attackRadius, zone.transform.localPosition) = (20, 1, at);
        return zone;
    }

    private static void Hitbox(GameObject owner, float radius)
    {
        SphereCollider box = Add<SphereCollider>("Hitbox", owner);
        (box.tag, box.radius, box.center) = ("BulletTarget", radius, Vector3.up);
        box.gameObject.AddComponent<BulletTarget>();
    }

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
        Hitbox(body, 2);
        (effects.meleeLeft, effects.meleeRight, effects.effectFire) = (Zone("Left", body, new Vector3(-1, 1, 2)), Zone("Right", body, new Vector3(1, 1, 2)), Add<ParticleSystem>("Fire", body));
        effects.meleeHead = Zone("Head", body, new Vector3(0, 2, 2));
        BoxCollider arena = Add<BoxCollider>("Arena", root);
        (arena.isTrigger, arena.size) = (true, new Vector3(40, 10, 40));
        TriggerEvent trigger = arena.gameObject.AddComponent<TriggerEvent>();
        trigger.bossController = controller;
        RockFallEvent fall = Add<RockFallEvent>("RockFall", root);
        (fall.FloorPos, fall.RuufPos, fall.Boss, fall.radius, fall.decalPrefab, fall.rocks) = (Go("Floor", fall).transform, Go("Roof", fall).transform, body.transform, 15, decal, new[] { rock });
        fall.RuufPos.localPosition = Vector3.up * 10;
        foreach ((string field, object value) in new (string, object)[] { ("_triggerEvent", trigger), ("_bossAttack", attack), ("_animator", anim),
            ("_View", root.AddComponent<Photon.Pun.PhotonView>()) }) Set(controller, field, value);
        foreach ((string field, object value) in new (string, object)[] { ("BPEasy", Level(12)), ("BPMedium", Level(6)), ("BPHard", Level(3)),
            ("bossController", controller), ("bossTargetAsignator", aim) }) Set(attack, field, value);
        (attack.animator, attack.RFE) = (anim, fall);
        (move.BA, move.anim, move.agent, move.centerPoint) = (attack, anim, agent, Go("Center", root).transform);
        (aim.BM, aim.BA) = (move, attack);
        Set(aim, "playerList", players);
        return root;
    }

    private static GameObject Cavecrasher(GameObject boulder)
    {
        GameObject root = new GameObject("Cavecrasher", typeof(Photon.Pun.PhotonView), typeof(Animator), typeof(EnemyTarget));
        root.AddComponent<NavMeshAgent>().stoppingDistance = 2;
        EnemyMove move = root.AddComponent<EnemyMove>();
        EnemyAttack attack = root.AddComponent<EnemyAttack>();
        EnemyHealth health = root.AddComponent<EnemyHealth>();
        EnemyPhotonController net = root.AddComponent<EnemyPhotonController>();
        EnemyLaunchRock launch = root.AddComponent<EnemyLaunchRock>();
        (move.distanceToDetect, attack.canAttack, health.maxHealth, health.UseUI) = (30, true, 100, true);
        (health.slidedrHealth, health.slidedrStun) = (Add<Slider>("HealthBar", root), Add<Slider>("StunBar", root));
        Set(move, "_AttackComponent", attack);
        Set(net, "_View", root.GetComponent<Photon.Pun.PhotonView>());
        Set(net, "_Health", health);
        (attack.leftHandCollider, attack.rightHandCollider) = (Zone("LeftHand", root, new Vector3(-0.5f, 1, 1)), Zone("RightHand", root, new Vector3(0.5f, 1, 1)));
        (launch.leftSocket, launch.rightSocket, launch.rocksPrefab) = (attack.leftHandCollider.transform, attack.rightHandCollider.transform, new[] { boulder });
        Hitbox(root, 1);
        root.GetComponentInChildren<BulletTarget>().gameObject.AddComponent<EnemyCollitionDetect>();
        return root;
    }

    private void Load(params string[] remotes)
    {
        LoadMatch(MatchTypes.BossFight, remotes);
        spawn._BossSpawnPoint.rotation = Quaternion.Euler(0, 180, 0);
        EngineHost.Build(() => Set(gate = Add<MoveEvent>("Gate"), "blockWall", Go("Wall", null, false)));
        EngineHost.Step();
        (boss, enemy) = (Object.FindObjectOfType<bossAttack>(), Object.FindObjectOfType<EnemyHealth>());
    }

    private Transform Body(Component player) => Of<Health>(player).transform;

    private ulong Coins()
    {
        try
        {
            return JsonNode.Parse(Get("/v2/accounts/" + Wallet))["account"]["assets"].AsArray()
                .Where(a => (ulong)a["asset-id"] == Coin).Select(a => (ulong)a["amount"]).FirstOrDefault();
        }
        catch (System.AggregateException)
        {
            return 0;
        }
    }

    [Fact]
    public void BossFight()
    {
        Load();
        int entered = 0;
        TriggerEvent arena = boss.transform.parent.GetComponentInChildren<TriggerEvent>();
        arena.onPlayerEnter.AddListener(() => entered++);
        EngineHost.Trigger("OnTriggerEnter", arena.GetComponent<Collider>(), Of<CharacterController>(Local));
        EngineHost.StepSeconds(3.5f);
        GameObject wall = Get<GameObject>(gate, "blockWall");
        Assert.True(entered == 1 && gate.transform.position.y < 0 && !wall.activeSelf);
        EngineHost.StepSeconds(0.6f);
        Assert.True(gate.transform.position.y == -8 && wall.activeSelf);

        EngineHost.StepSeconds(6.1f);
        Assert.Same(Body(Local), boss.closestPlayer);
        Assert.Contains(new[] { "Roar", "HornAttack", "RockFall" }, t => Fired(boss.animator, t));

        BulletTarget hitbox = boss.GetComponentInChildren<BulletTarget>();
        hitbox.ReceiveDamage(100, Nick);
        EngineHost.Step(2);
        Assert.Equal(900f, boss.health);
        Assert.Equal(100f, stats._MatchStadistics[Nick]._DamageCount);
        Assert.True(boss.currentStunTolerance < 1);
        Slider[] bars = boss.GetComponentsInChildren<Slider>();
        Assert.Equal((900f, boss.currentStunTolerance), (bars[0].value, bars[1].value));

        hitbox.ReceiveDamage(900, Nick);
        EngineHost.Step(2);
        Assert.True(boss.dead && Fired(boss.animator, "Dead"));
        hitbox.ReceiveDamage(100, Nick);
        EngineHost.StepSeconds(2.4f);
        Assert.False(Fired(boss.animator, "Dead"));
        Assert.True(match.GameContinues());
        EngineHost.StepSeconds(0.1f);
        Assert.False(match.GameContinues());
        Until(() => Coins() == 10 && EngineHost.Log.Any(l => l.Contains("{\"logged\"")));
    }

    [Fact]
    public void BossReadsItsLevelByHealthAndAttacksTheClosestLivingPlayerByDistanceAndAngle()
    {
        Load("Ana");
        PhotonPlayerController ana = Spawn("Ana", new Vector3(0, 0, 10));
        EngineHost.Step(2);
        Assert.Same(Body(ana), boss.closestPlayer);
        Of<Health>(ana).isDeath = true;
        Local.transform.position = new Vector3(0, 0, 18.5f);
        EngineHost.Step();
        Assert.Same(Body(Local), boss.closestPlayer);
        Assert.True(EngineHost.StepUntil(() => Fired(boss.animator, "MeleeAttack"), 10));
        Local.transform.position = new Vector3(-1.5f, 0, 19.5f);
        Assert.True(EngineHost.StepUntil(() => Fired(boss.animator, "MeleeAttackGround"), 5.1f));
        Local.transform.position = new Vector3(-1, 0, 35);
        EngineHost.StepSeconds(10.1f);
        Assert.DoesNotContain(new[] { "Roar", "HornAttack", "RockFall", "MeleeAttack", "MeleeAttackGround" }, t => Fired(boss.animator, t));

        Assert.Equal(12, boss.rockAmount);
        boss.TakeDamage(400);
        Assert.Equal(6, boss.rockAmount);
        boss.TakeDamage(300);
        Assert.Equal(3, boss.rockAmount);
    }

    [Fact]
    public void RockFallDropsOverEachPlayerThenClearOfTheBoss()
    {
        Load();
        EngineHost.Step();
        EngineHost.SetRandomSeed(1);
        boss.Attack3();
        EngineHost.StepSeconds(2.05f);
        Assert.True(Fired(boss.animator, "RockFall"));
        RockFall first = Object.FindObjectOfType<RockFall>();
        Assert.True(first.transform.position == new Vector3(0, 10, 0));
        EngineHost.StepSeconds(5);
        Assert.True(first.transform.position.y < 10);
        RockFall[] rocks = Object.FindObjectsOfType<RockFall>();
        Assert.Equal(12, rocks.Length);
        Assert.Equal(12, Object.FindObjectsOfType<Transform>().Count(t => t.name == "Decal(Clone)" && t.position.y == 0));
        Vector2 Flat(Component c) => new Vector2(c.transform.position.x, c.transform.position.z);
        Assert.All(rocks.Where(r => r != first), r => Assert.True(Vector2.Distance(Flat(r), Flat(boss)) >= 5));
        EngineHost.StepSeconds(3.1f);
        Assert.True(first == null);
    }

    [Fact]
    public void BossWalksTowardThePlayersAndTurnsBackAtTheArenaEdge()
    {
        Load("Ana");
        Spawn("Ana", new Vector3(20, 0, -40));
        Local.transform.position = new Vector3(-20, 0, -40);
        EngineHost.Step(3);
        (BossMovement move, Animator anim) = (boss.GetComponent<BossMovement>(), boss.animator);
        Assert.Equal(new Vector3(0, 0, -40), move.agent.destination);
        Assert.True(anim.GetBool("canMove"));
        Assert.Equal(3.5f, anim.GetFloat("Vertical"), 3);
        EngineHost.SetRootMotion(anim, new Vector3(0, 0, -0.2f));
        Assert.True(EngineHost.StepUntil(() => anim.GetBool("CloseToEdge"), 3));
        Assert.Equal(move.centerPoint.position, move.agent.destination);
        Assert.True(Vector3.Distance(boss.transform.position, move.centerPoint.position) > 10);
    }

    [Fact]
    public void BossEffectsHitPlayersInReachAndHitAnimationsWaitForReactivateHit()
    {
        Load();
        Local.transform.position = new Vector3(0, 0, 17.5f);
        EngineHost.Step();
        BossEffects effects = boss.GetComponent<BossEffects>();
        EngineHost.Send(boss.gameObject, "MeleeLeftOn", null);
        EngineHost.Step();
        Assert.Equal(30f, Of<Health>(Local).currentShield);
        Assert.False(effects.meleeLeft.isAttackActive);
        Local.transform.position = new Vector3(0, 0, 5);
        EngineHost.Send(boss.gameObject, "MeleeHeadOn", null);
        EngineHost.Step();
        Assert.Equal(30f, Of<Health>(Local).currentShield);
        EngineHost.Send(boss.gameObject, "MeleeHeadOff", null);
        Assert.False(effects.meleeHead.isAttackActive);

        EngineHost.Send(boss.gameObject, "AttackFire", null);
        Assert.True(effects.effectFire.isPlaying && effects.ray);
        fireEffects fire = ScriptableObject.CreateInstance<fireEffects>();
        fire.OnStateEnter(boss.animator, default, 0);
        fire.OnStateExit(boss.animator, default, 0);
        Assert.False(effects.effectFire.isPlaying || effects.ray);

        boss.DamageAnim("HitLeft");
        boss.DamageAnim("HitRight");
        EngineHost.Step(2);
        Assert.True(Fired(boss.animator, "HitLeft"));
        Assert.False(Fired(boss.animator, "HitRight"));
        ScriptableObject.CreateInstance<reactivateHit>().OnStateExit(boss.animator, default, 0);
        boss.DamageAnim("HitRight");
        EngineHost.Step(2);
        Assert.True(Fired(boss.animator, "HitRight"));

        BossHealth bar = null;
        EngineHost.Build(() => (bar = Add<BossHealth>("BossBar")).healthBarImage = bar.gameObject.AddComponent<Image>());
        EngineHost.Step();
        bar.TakeDamage(50);
        Assert.Equal(0.5f, bar.healthBarImage.fillAmount);
        bar.TakeDamage(50);
        EngineHost.StepSeconds(1.05f);
        Assert.True(bar == null);
    }

    [Fact]
    public void Enemies()
    {
        Load();
        Animator anim = enemy.GetComponent<Animator>();
        EngineHost.Step(5);
        Assert.True(anim.GetBool("Walk"));
        Assert.True(EngineHost.StepUntil(() => Vector3.Distance(enemy.transform.position, Body(Local).position) < 2.05f, 10));
        Assert.True(EngineHost.StepUntil(() => new[] { "Attack1", "Attack2", "Attack3" }.Any(t => Fired(anim, t)), 2));
        EngineHost.Send(enemy.gameObject, "OnZoneLeft", null);
        EngineHost.Step();
        Assert.Equal(30f, Of<Health>(Local).currentShield);

        EnemyLaunchRock launch = enemy.GetComponent<EnemyLaunchRock>();
        EngineHost.Send(enemy.gameObject, "RockInstanciate", null);
        EngineHost.Step();
        Rigidbody rock = Object.FindObjectsOfType<Rigidbody>().Single(r => r.name == "Boulder(Clone)");
        Vector3 hands = Vector3.Lerp(launch.leftSocket.position, launch.rightSocket.position, 0.5f);
        Assert.True(rock.isKinematic && rock.transform.position == hands);
        EngineHost.Send(enemy.gameObject, "DetachRock", null);
        EngineHost.Step(5);
        Assert.True(!rock.isKinematic && rock.velocity.y > 0 && Vector3.Distance(rock.transform.position, hands) > 0.1f);

        BulletTarget hitbox = enemy.GetComponentInChildren<BulletTarget>();
        hitbox.ReceiveDamage(60, Nick);
        EngineHost.Step(2);
        Assert.Equal(40f, enemy.health);
        Assert.True(Fired(anim, "Hit"));
        Assert.Equal(40f, enemy.slidedrHealth.value);
        Collider shot = null;
        EngineHost.Build(() => shot = Add<SphereCollider>("Shot"));
        (shot.tag, shot.gameObject.AddComponent<bulletTest>().rb) = ("Bullet", shot.gameObject.AddComponent<Rigidbody>());
        EngineHost.Collide("OnCollisionEnter", hitbox.GetComponent<Collider>(), shot);
        Assert.True(enemy.health == 35 && Fired(anim, "Hit"));

        hitbox.ReceiveDamage(50, Nick);
        EngineHost.Step(2);
        Assert.True(enemy.dead && Fired(anim, "Dead"));
        Assert.False(enemy.GetComponent<NavMeshAgent>().enabled || enemy.GetComponent<EnemyAttack>().enabled || enemy.GetComponent<EnemyMove>().enabled);
        hitbox.ReceiveDamage(50, Nick);
        EngineHost.Step(2);
        Assert.False(Fired(anim, "Dead") || Fired(anim, "Hit"));
        Until(() => Coins() is >= 1 and <= 3);
    }

    [Fact]
    public void EnemiesGoHomeWhenThePlayerLeavesAndRetargetTheClosestLivingPlayerEveryTwoSeconds()
    {
        Load("Ana");
        EngineHost.Step(25);
        Local.transform.position = new Vector3(0, 0, -60);
        EngineHost.StepSeconds(4);
        Assert.True(Vector3.Distance(enemy.transform.position, enemy.GetComponent<EnemyMove>().originPos) <= 2.05f);
        Assert.False(enemy.GetComponent<Animator>().GetBool("Walk"));

        EnemyTarget target = enemy.GetComponent<EnemyTarget>();
        PhotonPlayerController ana = Spawn("Ana", new Vector3(5, 0, 12));
        Assert.True(EngineHost.StepUntil(() => target.closestPlayer == Body(ana), 2.05f));
        Of<Health>(ana).isDeath = true;
        Assert.True(EngineHost.StepUntil(() => target.closestPlayer == Body(Local), 2.05f));
    }

    [Fact]
    public void MeleeAndRockCollidersHurtAHealthTargetWhoseBarFallsAndOverlayBlinks()
    {
        health target = null;
        Component fist = null, horn = null, rock = null;
        EngineHost.Build(() =>
        {
            target = Add<health>("Dummy");
            (target.tag, target.maxHealth, target.healthSlider, target.damageEffectUI) = ("Player", 100, Add<Slider>("Bar"), Go("Overlay", null, false));
            target.gameObject.AddComponent<CapsuleCollider>();
            fist = Add<EnemyMeleeCollider>("Fist", Add<EnemyAttack>("Cavecrasher"));
            horn = Add<meleeDamage>("Horn", Add<bossAttack>("Boss"));
            fist.GetComponentInParent<EnemyAttack>().enabled = horn.GetComponentInParent<bossAttack>().enabled = false;
            horn.GetComponentInParent<bossAttack>().meleeSimpleAtackDamage = 25;
            rock = Add<EnemyRockCollider>("Rock");
        });
        EngineHost.Step();
        void Hit(Component zone) => EngineHost.Send(zone.gameObject, "OnTriggerEnter", target.GetComponent<Collider>());
        Hit(fist);
        Assert.Equal(100f, target.currentHealth);
        ((EnemyMeleeCollider)fist).OnZone();
        Hit(fist);
        Assert.True(target.currentHealth == 90 && target.healthSlider.value == 90 && target.damageEffectUI.activeSelf);
        EngineHost.StepSeconds(0.32f);
        Assert.False(target.damageEffectUI.activeSelf);
        Hit(horn);
        Hit(rock);
        Assert.Equal(35f, target.currentHealth);
        ((EnemyMeleeCollider)fist).OffZone();
        Hit(fist);
        Hit(rock);
        Hit(rock);
        Hit(rock);
        Assert.Equal((-25f, 0f), (target.currentHealth, target.healthSlider.value));
    }
}
