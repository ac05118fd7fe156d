// Jobs 32 and 33: pets following and attacking, and pet powers, set up as a scene would and stepped through time.
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class PetTests : EngineTest
{
    // An object at x with T; with a players list, also as a pet prefab or a player body in the list: agent,
    // animator, ID_Player and Health (whose Awake finds the gameplay canvas).
    private static T Make<T>(float x, ArrayList players = null, int id = 0) where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.transform.position = new Vector3(x, 0, 0);
        if (players != null)
        {
            if (!GameObject.Find("CanvasPlayer")) new GameObject("CanvasPlayer").AddComponent<ManagerUIGamePlay>().enabled = false;
            go.AddComponent<ID_Player>().ID = id;
            go.AddComponent<Animator>();
            go.AddComponent<Health>();
            if (typeof(T) != typeof(Health)) go.AddComponent<NavMeshAgent>().stoppingDistance = 1;
        }
        T t = go.GetComponent<T>() ?? go.AddComponent<T>();
        if (players != null && typeof(T) != typeof(Health)) Set(t, "players", players);
        else players?.AddObject(go);
        return t;
    }

    private static float Motion(Component pet) => pet.GetComponent<Animator>().GetFloat("MotionSpeed");

    [Fact]
    public void PetsFollowAndAttack()
    {
        ArrayList players = ScriptableObject.CreateInstance<ArrayList>();
        Health owner = Make<Health>(0, players, 1), foe = Make<Health>(3.5f, players, 2);
        NavMeshAgentMove pet = Make<NavMeshAgentMove>(20, players, 1);
        pet.runSpeedFactor = 2;
        EngineHost.StepSeconds(1.1f);
        Assert.Equal((owner.transform, true, 1f), (pet.playerFriend, pet.isRunning, Motion(pet)));
        Assert.True(pet.transform.position.x < 17);
        EngineHost.StepSeconds(3.6f);
        Assert.Equal((false, 0.5f), (pet.isRunning, Motion(pet)));
        EngineHost.StepSeconds(2);
        Assert.Equal((1f, 0f), (Mathf.Round(pet.transform.position.x * 100) / 100, Motion(pet)));
        (pet.speedNavMeshPower, pet.speedPower) = (8, 2);
        pet.PowerLaunch(new Vector3(5, 0, 5));
        Assert.Equal((8f, 2f, false), (pet.GetComponent<NavMeshAgent>().speed, pet.CharacterSpeed, pet.followPlayer));
        EngineHost.Step();
        Assert.Equal((true, true, 0.1f), (pet.testTriggerPower, pet.GetComponent<Animator>().GetBool("Attack"), pet.GetComponent<NavMeshAgent>().speed));
        pet.PowerLaunchOver();
        Assert.Equal((false, 3.5f, 1f), (pet.GetComponent<Animator>().GetBool("Attack"), pet.GetComponent<NavMeshAgent>().speed, pet.CharacterSpeed));
        owner.transform.position = new Vector3(0, 0, 10);
        EngineHost.StepSeconds(1);
        Assert.True(pet.transform.position.z > 3);

        Attack biter = Make<Attack>(1, players, 1);
        int attacks = 0, idles = 0;
        Get<UnityEngine.Events.UnityEvent>(biter, "attackEvent").AddListener(() => attacks++);
        Get<UnityEngine.Events.UnityEvent>(biter, "idleEvent").AddListener(() => idles++);
        owner.transform.position = Vector3.zero;
        EngineHost.StepSeconds(2.5f);
        Assert.Equal((foe.transform, true, 3f), (biter.target, biter.GetComponent<Animator>().GetBool("Attack"), biter.GetComponent<NavMeshAgent>().stoppingDistance));
        Assert.True(attacks >= 2 && Vector3.Angle(biter.transform.forward, Vector3.right) < 30);
        foe.transform.position = new Vector3(9, 0, 0);
        EngineHost.StepSeconds(2);
        Assert.Equal((null, false, 1f), (biter.target, biter.GetComponent<Animator>().GetBool("Attack"), biter.GetComponent<NavMeshAgent>().stoppingDistance));
        Assert.True(idles >= 1);

        AgentTarget walker = Make<NavMeshAgent>(0).gameObject.AddComponent<AgentTarget>();
        walker.target = foe.transform;
        EngineHost.StepSeconds(1);
        walker.target = null;
        EngineHost.Step();
        Vector3 reached = walker.transform.position;
        Assert.InRange(reached.x, 3.4f, 3.6f);
        EngineHost.StepSeconds(1);
        Assert.Equal(reached, walker.transform.position);

        DragonAgent dragon = Make<DragonAgent>(-10, players, 1);
        EngineHost.Step(2);
        Assert.Equal((owner.transform, true, 1f), (dragon.target, dragon.GetComponent<Animator>().GetBool("IsFlying"), Motion(dragon)));
        owner.transform.position = new Vector3(-12, 0, 0);
        EngineHost.StepSeconds(0.25f);
        Assert.False(dragon.GetComponent<Animator>().GetBool("IsFlying"));
        Assert.InRange(Motion(dragon), 0.1f, 0.9f);
    }

    [Fact]
    public void FlyingPetsFlyPastTheirDistanceAndGroundPetsRunDuringAPower()
    {
        ArrayList players = ScriptableObject.CreateInstance<ArrayList>();
        Health owner = Make<Health>(0, players, 1);
        NavMeshAgentMove flyer = Make<NavMeshAgentMove>(12, players, 1), walker = Make<NavMeshAgentMove>(-2, players, 1);
        DragonAgent dragon = Make<DragonAgent>(6, players, 1);
        flyer.canFly = true;
        EngineHost.Step(3);
        Assert.Equal((true, false), (flyer.GetComponent<Animator>().GetBool("IsFlying"), walker.isRunning));
        Assert.False(dragon.GetComponent<Animator>().GetBool("IsFlying"));
        owner.transform.position = new Vector3(-4, 0, 0);
        EngineHost.Step(2);
        Assert.True(dragon.GetComponent<Animator>().GetBool("IsFlying"));
        owner.transform.position = new Vector3(1, 0, 0);
        EngineHost.Step(2);
        Assert.True(dragon.GetComponent<Animator>().GetBool("IsFlying"));
        owner.transform.position = new Vector3(4, 0, 0);
        EngineHost.StepSeconds(3);
        Assert.Equal((false, false), (flyer.GetComponent<Animator>().GetBool("IsFlying"), dragon.GetComponent<Animator>().GetBool("IsFlying")));
        walker.PowerLaunch(Vector3.zero);
        flyer.PowerLaunch(Vector3.zero);
        EngineHost.Step(2);
        Assert.Equal((true, false), (walker.isRunning, flyer.GetComponent<Animator>().GetBool("IsFlying")));
    }

    [Fact]
    public void PetsAttackTheNearestLivingFoeInReachOnlyWhileAliveAndNearTheirPartner()
    {
        ArrayList players = ScriptableObject.CreateInstance<ArrayList>();
        Health owner = Make<Health>(-2.9f, players, 1), far = Make<Health>(2.5f, players, 2), near = Make<Health>(1, players, 3);
        Attack loner = Make<Attack>(0, players, 4), biter = Make<Attack>(0, players, 1);
        near.isDeath = true;
        EngineHost.StepSeconds(1.2f);
        Assert.Equal((far.transform, far.transform), (loner.target, biter.target));
        near.isDeath = false;
        EngineHost.StepSeconds(1.2f);
        Assert.Equal(near.transform, loner.target);
        owner.transform.position = new Vector3(-6, 0, 0);
        EngineHost.StepSeconds(1.2f);
        Assert.Null(biter.target);
        int attacks = 0;
        Get<UnityEngine.Events.UnityEvent>(loner, "attackEvent").AddListener(() => attacks++);
        loner.GetComponent<Health>().isDeath = true;
        EngineHost.StepSeconds(1.2f);
        Assert.Equal((0, false), (attacks, loner.GetComponent<Animator>().GetBool("Attack")));
    }
}
