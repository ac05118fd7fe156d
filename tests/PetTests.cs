// Job 32, and the parts of job 33 a scene holds by itself, set up as a scene would and stepped through time.
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using Xunit;

public class PetTests : EngineTest
{
    /// <summary>
    /// This is the project's ScriptableObject list with AddObject, shared by every body and pet
    /// made with an id.
    /// </summary>
    private ArrayList players;

    // An object at x with T; with an id, a pet (agent, players list) or a player body in the list, with ID_Player,
    // Animator and Health (whose Awake finds the gameplay canvas).
    private T Make<T>(float x, int id = -1) where T : Component
    {
        // The first object made with an id creates the disabled gameplay canvas and the shared
        // list, before any Health's Awake runs.
        if (id >= 0 && players == null)
        {
            new GameObject("CanvasPlayer").AddComponent<ManagerUIGamePlay>().enabled = false;
            players = ScriptableObject.CreateInstance<ArrayList>();
        }
        GameObject go = id < 0 ? new GameObject(typeof(T).Name) : new GameObject(typeof(T).Name, typeof(Animator), typeof(Health), typeof(ID_Player));
        go.transform.position = new Vector3(x, 0, 0);
        if (id >= 0) go.GetComponent<ID_Player>().ID = id;
        // Only bodies join the list. Other objects made with an id are pets and get an agent that
        // stops 1 unit short.
        if (typeof(T) == typeof(Health)) players.AddObject(go);
        else if (id >= 0) go.AddComponent<NavMeshAgent>().stoppingDistance = 1;
        // An id-made Health already exists from the constructor's component list, so it is reused
        // instead of added twice.
        T t = go.GetComponent<T>() ?? go.AddComponent<T>();
        // Pets read the shared list through their private players field.
        if (id >= 0 && typeof(T) != typeof(Health)) Set(t, "players", players);
        return t;
    }

    private static bool Flag(Component c, string name) => c.GetComponent<Animator>().GetBool(name);
    private static float Motion(Component c) => c.GetComponent<Animator>().GetFloat("MotionSpeed");
    private static NavMeshAgent Agent(Component c) => c.GetComponent<NavMeshAgent>();
    private static void Hit(Component self, Component other) => EngineHost.Trigger("OnTriggerEnter", self.GetComponent<Collider>(), other.GetComponent<Collider>());
    private static void On(object o, string field, UnityAction call) => Get<UnityEvent>(o, field).AddListener(call);

    [Fact]
    public void PetsFollowAndAttack()
    {
        // The owner is player 1 at the origin, and the foe is player 2, 3.5 units along x.
        Health owner = Make<Health>(0, 1), foe = Make<Health>(3.5f, 2);
        NavMeshAgentMove pet = Make<NavMeshAgentMove>(20, 1);
        DragonAgent dragon = Make<DragonAgent>(-10, 1);
        pet.runSpeedFactor = 2;
        EngineHost.StepSeconds(1.1f);
        // After 1.1 s the pet has found the body with its own id 1 and runs at full MotionSpeed
        // from 20 units away, while the dragon targets the same owner.
        Assert.Equal((owner.transform, true, 1f, owner.transform), (pet.playerFriend, pet.isRunning, Motion(pet), dragon.target));
        Assert.True(pet.transform.position.x < 17 && Flag(dragon, "IsFlying"));
        EngineHost.StepSeconds(3.6f);
        Assert.Equal((false, 0.5f), (pet.isRunning, Motion(pet)));
        EngineHost.StepSeconds(2);
        // Once stopped at x 1.00 (owner at 0 plus stopping distance 1), MotionSpeed is 0. Half a
        // step earlier, walking gives 0.5.
        Assert.Equal((1f, 0f), (Mathf.Round(pet.transform.position.x * 100) / 100, Motion(pet)));
        (pet.speedNavMeshPower, pet.speedPower) = (8, 2);
        // PowerLaunch sets the agent to speedNavMeshPower and CharacterSpeed to speedPower and
        // stops following. One frame later the agent drops to 0.1 and attacks, and PowerLaunchOver
        // restores 3.5 and 1.
        pet.PowerLaunch(new Vector3(5, 0, 5));
        Assert.Equal((8f, 2f, false), (Agent(pet).speed, pet.CharacterSpeed, pet.followPlayer));
        EngineHost.Step();
        Assert.Equal((true, true, 0.1f), (pet.testTriggerPower, Flag(pet, "Attack"), Agent(pet).speed));
        pet.PowerLaunchOver();
        Assert.Equal((false, 3.5f, 1f), (Flag(pet, "Attack"), Agent(pet).speed, pet.CharacterSpeed));
        owner.transform.position = new Vector3(0, 0, 10);
        EngineHost.StepSeconds(1);
        Assert.True(pet.transform.position.z > 3);

        // The biter is player 1's attacker at x 1, 2.5 units from the foe at 3.5.
        Attack biter = Make<Attack>(1, 1);
        int attacks = 0, idles = 0;
        On(biter, "attackEvent", () => attacks++);
        On(biter, "idleEvent", () => idles++);
        owner.transform.position = Vector3.zero;
        EngineHost.StepSeconds(2.5f);
        // While attacking, its stopping distance grows to 3 and it turns to face +x, toward the
        // foe, within 30 degrees.
        Assert.Equal((foe.transform, true, 3f), (biter.target, Flag(biter, "Attack"), Agent(biter).stoppingDistance));
        Assert.True(attacks >= 2 && Vector3.Angle(biter.transform.forward, Vector3.right) < 30);
        // At x 9 the foe is out of reach, so the target clears, the stopping distance returns to 1
        // and the idle event fires.
        foe.transform.position = new Vector3(9, 0, 0);
        EngineHost.StepSeconds(2);
        Assert.Equal((null, false, 1f, true), (biter.target, Flag(biter, "Attack"), Agent(biter).stoppingDistance, idles > 0));

        // This walker has no id, so it has no pet fields or list. It chases the foe to about x 3.5
        // and stays put once its target is null.
        AgentTarget walker = Make<NavMeshAgent>(0).gameObject.AddComponent<AgentTarget>();
        walker.target = foe.transform;
        EngineHost.StepSeconds(1);
        walker.target = null;
        EngineHost.Step();
        Vector3 reached = walker.transform.position;
        Assert.InRange(reached.x, 3.4f, 3.6f);
        EngineHost.StepSeconds(1);
        Assert.Equal(reached, walker.transform.position);
    }

    [Fact]
    public void FlyingPetsFlyPastTheirDistanceAndGroundPetsRunDuringAPower()
    {
        Health owner = Make<Health>(0, 1);
        // The flyer starts 12 units from the owner, the walker 2 and the dragon 6.
        NavMeshAgentMove flyer = Make<NavMeshAgentMove>(12, 1), walker = Make<NavMeshAgentMove>(-2, 1);
        DragonAgent dragon = Make<DragonAgent>(6, 1);
        flyer.canFly = true;
        EngineHost.Step(3);
        // After three frames only the distant flyer flies; the walker, 2 units away, does not run.
        Assert.Equal((true, false, false), (Flag(flyer, "IsFlying"), walker.isRunning, Flag(dragon, "IsFlying")));
        // Moving the owner to -4, then to 1, sets the dragon flying each time.
        foreach (float x in new[] { -4f, 1f })
        {
            owner.transform.position = new Vector3(x, 0, 0);
            EngineHost.Step(2);
            Assert.True(Flag(dragon, "IsFlying"));
        }
        // With the owner at 4, three seconds bring both fliers down.
        owner.transform.position = new Vector3(4, 0, 0);
        EngineHost.StepSeconds(3);
        Assert.Equal((false, false), (Flag(flyer, "IsFlying"), Flag(dragon, "IsFlying")));
        // During a power the ground pet runs and the flying pet stays on the ground.
        walker.PowerLaunch(Vector3.zero);
        flyer.PowerLaunch(Vector3.zero);
        EngineHost.Step(2);
        Assert.Equal((true, false), (walker.isRunning, Flag(flyer, "IsFlying")));
    }

    [Fact]
    public void PetsAttackTheNearestLivingFoeInReachOnlyWhileAliveAndNearTheirPartner()
    {
        // The owner (1) stands 2.9 from the biter; far (2) is 2.5 away and near (3) 1 away, but
        // near starts dead.
        Health owner = Make<Health>(-2.9f, 1), far = Make<Health>(2.5f, 2), near = Make<Health>(1, 3);
        // The loner's id 4 matches no body in the list.
        Attack loner = Make<Attack>(0, 4), biter = Make<Attack>(0, 1);
        near.isDeath = true;
        EngineHost.StepSeconds(1.2f);
        // With near dead, both attackers take far, the nearest living foe.
        Assert.Equal((far.transform, far.transform), (loner.target, biter.target));
        near.isDeath = false;
        owner.transform.position = new Vector3(-6, 0, 0);
        EngineHost.StepSeconds(1.2f);
        // Once near is alive, the loner switches to it (1 unit against 2.5). The biter drops its
        // target, since its partner is now 6 away instead of 2.9.
        Assert.Equal((near.transform, null), (loner.target, biter.target));
        int attacks = 0;
        On(loner, "attackEvent", () => attacks++);
        // Killing the loner itself stops its attacks and its Attack flag.
        loner.GetComponent<Health>().isDeath = true;
        EngineHost.StepSeconds(1.2f);
        Assert.Equal((0, false), (attacks, Flag(loner, "Attack")));
    }

    [Fact]
    public void ShieldsAndBarriersStopOtherPlayersBulletsAndBreak()
    {
        Shield shield = Make<SphereCollider>(0).gameObject.AddComponent<Shield>();
        Barrier barrier = Make<SphereCollider>(0).gameObject.AddComponent<Barrier>();
        (barrier.playerCharacter, barrier.health) = (new GameObject("River"), 20);
        shield.SetStats("River", 2);
        BulletProjectile Shot(string owner)
        {
            GameObject go = Make<SphereCollider>(0).gameObject;
            (go.tag, go.AddComponent<Rigidbody>().useGravity) = ("Bullet", false);
            BulletProjectile shot = go.AddComponent<BulletProjectile>();
            shot.Shoot(new BulletStats { BulletOwner = owner }, false);
            return shot;
        }
        BulletProjectile own = Shot("River");
        Hit(shield, own);
        Hit(barrier, own);
        // Ten foreign bullets should destroy the shield, and one foreign bullet takes the barrier
        // from 20 to 10.
        for (int i = 0; i < 10; i++) Hit(shield, Shot("Ana"));
        Hit(barrier, Shot("Ana"));
        EngineHost.Step();
        // Only River's own shot is left after one frame, so every foreign bullet that hit was
        // removed.
        Assert.Equal((own, 10f, false), (Object.FindObjectsOfType<BulletProjectile>().Single(), barrier.health, (bool)shield));
        // A second foreign hit should take the barrier's last 10 and deactivate it.
        Hit(barrier, Shot("Ana"));
        Assert.False(barrier.gameObject.activeSelf);
    }

    [Fact]
    public void RockWallsFallOnAnAttackOrInTimeAndTakeDamageAndHeal()
    {
        WallRockController Rock(float x)
        {
            WallRockController rock = Make<BoxCollider>(x).gameObject.AddComponent<WallRockController>();
            foreach (string field in new[] { "rockUp", "rockDown" }) Set(rock, field, Make<ParticleSystem>(x));
            Set(rock, "animator", rock.gameObject.AddComponent<Animator>());
            return rock;
        }
        // The rock at 0 is struck, and the rock at 5 is left to fall on its own timer.
        WallRockController hit = Rock(0), timed = Rock(5);
        StandardDamage blow = Make<SphereCollider>(0).gameObject.AddComponent<StandardDamage>();
        blow.destroyOnCollision = true;
        EngineHost.Step();
        // The rising particles play from the first frame.
        Assert.True(Get<ParticleSystem>(hit, "rockUp").isPlaying);
        Hit(hit, blow);
        EngineHost.Step();
        // The blow is destroyed by the collision and only the struck rock goes down.
        Assert.Equal((false, true, true, false), ((bool)blow, Flag(hit, "Down"), Get<ParticleSystem>(hit, "rockDown").isPlaying, Flag(timed, "Down")));
        EngineHost.StepSeconds(5);
        // Five seconds later the struck rock is gone and the untouched one has gone down by
        // itself.
        Assert.Equal((false, true), ((bool)hit, Flag(timed, "Down")));

        HealthRockWall wall = Make<HealthRockWall>(0);
        wall.anim = wall.gameObject.AddComponent<Animator>();
        string events = "";
        foreach ((string field, string mark) in new[] { ("eventsWhenTakeDamage", "d"), ("eventsWhenHeal", "h"), ("eventsWhenDie", "x") })
            On(wall, field, () => events += mark);
        // 30 damage, a 50 heal, a 100 hit and a 5 hit. "dhx" means the lethal hit raises only the
        // die event and the hit after death raises nothing, leaving health at 0.
        foreach (int damage in new[] { 30, -50, 100, 5 })
            if (damage < 0) wall.Heal(-damage); else wall.TakeDamage(damage);
        Assert.Equal(("dhx", 0f, true, true), (events, wall.currentHealth, wall.isDeath, Flag(wall, "Death")));
    }

    [Fact]
    public void SeePowerBuildsAWallAtItsMarkerAndFurFlyBlendsItsFur()
    {
        BoxCollider ground = Make<BoxCollider>(0);
        (ground.size, ground.transform.position) = (new Vector3(50, 1, 50), Vector3.down * 0.5f);
        SeePower see = Make<SeePower>(0);
        (see.cam, see.wallMarker, see.wallCube, see.tecla) = (Make<Camera>(0), new GameObject("Marker"), new GameObject("Cube"), "C");
        (see.petCurrent, see.wallCubeAmount, see.wallCubeDistance, see.spawn) = ("Tierra", 3, 2, true);
        see.cam.transform.position = Vector3.up * 2;
        // From height 2, looking at (0, 0, 4), the marker should sit exactly where the ray meets
        // the ground.
        see.cam.transform.LookAt(new Vector3(0, 0, 4));
        EngineHost.Step();
        Assert.True(see.wallMarker.activeSelf && see.wallMarker.transform.position == new Vector3(0, 0, 4));
        // After two SpawnInvoke calls, the wall found by name holds three blocks.
        see.SpawnInvoke();
        see.SpawnInvoke();
        Transform wall = GameObject.Find("Wall").transform;
        Assert.Equal(3, wall.childCount);
        // Three blocks spaced 2 apart, centred on the marker, sit at x -2, 0 and 2.
        Assert.All(new[] { -2, 0, 2 }.Select((x, i) => wall.GetChild(i).position == new Vector3(x, 0, 4)), Assert.True);
        see.cam.transform.LookAt(new Vector3(4, 0, 4));
        // Destroy takes effect at the end of the frame, so the Step lets the next Find return only
        // the new wall.
        Object.Destroy(wall.gameObject);
        EngineHost.Step();
        // Looking toward (4, 0, 4) from the origin turns the marker to a yaw of 45 degrees.
        Assert.Equal(45f, see.wallMarker.transform.eulerAngles.y, 3);
        see.petCurrent = "Lobo";
        see.BuildWall();
        // With Lobo set, BuildWall still builds at the marker, and its first block is at (4, 0,
        // 4).
        Assert.True(GameObject.Find("Wall").transform.GetChild(0).position == new Vector3(4, 0, 4));
        // With tecla changed to "E", the next frame hides the marker.
        see.tecla = "E";
        EngineHost.Step();
        Assert.False(see.wallMarker.activeSelf);

        SkinnedMeshRenderer hair = Make<SkinnedMeshRenderer>(0);
        hair.sharedMesh = new Mesh();
        // Angry is the second blend shape, so it is read at index 1.
        foreach (string shape in new[] { "Calm", "Angry" }) hair.sharedMesh.AddBlendShapeFrame(shape, 100, null, null, null);
        FurFlyConvert fur = hair.gameObject.AddComponent<FurFlyConvert>();
        (fur.Hair_Corn, fur.nameBlendShape, fur.ElectricParticles) = (hair, "Angry", hair.gameObject.AddComponent<ParticleSystem>());
        fur.TurnOnOrOff(true);
        EngineHost.StepSeconds(1.2f);
        Assert.Equal((100f, true), (hair.GetBlendShapeWeight(1), fur.ElectricParticles.isPlaying));
        fur.TurnOnOrOff(false);
        EngineHost.StepSeconds(0.5f);
        // From 100, the weight reads 50 half a second after turning off, about 100 per second, and
        // the particles stop at once.
        Assert.Equal((50f, false), (Mathf.Round(hair.GetBlendShapeWeight(1)), fur.ElectricParticles.isPlaying));
    }
}
