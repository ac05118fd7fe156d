// Job 33 in the match scene: the local player's pet action, ControlPetActionRPC and each copy's PetPower.BuildWall.
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

public class PetPowerTests : MatchTest
{
    /// <summary>
    /// An empty registered object serves as every PetPower's aim reference marker.
    /// </summary>
    private readonly GameObject aim = EngineHost.RegisterPrefab("PetAim", () => new GameObject("PetAim"));

    // Each pet's power prefab: Tierra's wall block, Lobo's shield, FurFly's sparks, the others' tornado.
    public PetPowerTests()
    {
        // Power registers a factory that builds a fresh object by name and lets the caller add its
        // parts.
        GameObject Power(string name, System.Action<GameObject> build) => EngineHost.RegisterPrefab(name, () => { GameObject go = new GameObject(name); build(go); return go; });
        // One tornado prefab is shared by every pet without its own case.
        GameObject tornado = Power("Tornado", go =>
        {
            (go.AddComponent<Rigidbody>().useGravity, go.AddComponent<SphereCollider>().isTrigger) = (false, true);
            go.AddComponent<Tornado>();
        });
        // Every pet gets a 4-second countdown, which the local power is later asserted to carry.
        foreach (PlayerDataPet data in pets) (data.countdownTimer, data.prefabPower) = (4, data.NamePet switch
        {
            "Tierra" => Power("Rock", go =>
            {
                (go.tag, go.AddComponent<BoxCollider>().isTrigger) = ("Wall", true);
                WallRockController rock = go.AddComponent<WallRockController>();
                // The rock's rising and falling particles are children set into its private
                // fields.
                foreach (string field in new[] { "rockUp", "rockDown" }) Set(rock, field, Add<ParticleSystem>(field, go));
                Set(rock, "animator", go.AddComponent<Animator>());
            }),
            "Lobo" => Power("Shield", go => go.AddComponent<SphereCollider>().gameObject.AddComponent<Shield>()),
            "FurFly" => Power("Sparks", go => go.AddComponent<ParticleSystem>()),
            _ => tornado,
        });
    }

    // The prefab's values on a spawned player's PetPower.
    private PetPower Ready(PhotonPlayerController player)
    {
        PetPower power = player.GetComponent<PetPower>();
        (power.isActive, power.referencePetPower, power.wallCubeAmount, power.wallCubeDistance) = (true, aim, 3, 2);
        // Mask 1 selects only layer 0, Unity's Default layer.
        Set(power, "layerMask", (LayerMask)1);
        return power;
    }

    [Fact]
    public void PetPowers()
    {
        Pet = "Dragon";
        LoadMatch(MatchTypes.TeamDeathMatch, "Ana", "Bo", "Cy", "Di");
        EngineHost.Step();
        // currentPet is set before each Spawn so each copy carries that pet. The dictionary is
        // keyed by pet name, and all copies stand at (10, 0, 8).
        var copies = new[] { ("Ana", "Lobo"), ("Bo", "Tierra"), ("Cy", "Pokecat"), ("Di", "FurFly") }.ToDictionary(p => p.Item2, p =>
        {
            settings.GetDataUser().currentPet = p.Item2;
            return Spawn(p.Item1, new Vector3(10, 0, 8));
        });
        EngineHost.Step();
        foreach (PhotonPlayerController copy in copies.Values)
        {
            Ready(copy);
            // Each copy aims 4 units ahead, at (10, 0, 12), where the sparks are asserted to
            // appear.
            copy.ControlPetAction(new PetPowerAction(copy.transform.position + Vector3.forward * 4, Quaternion.identity));
        }
        PetPower power = Ready(Local);
        Assert.Equal((pets[0].prefabPower, 4f), (power.prefabPower, power.timeCountdown));
        // With the camera aimed at (10, 0, 6), holding the action should put the marker exactly
        // there.
        power.cam.transform.LookAt(new Vector3(10, 0, 6));
        InputLocal input = Of<InputLocal>(Local);
        input.InputPetAction(EngineHost.InputContext(null, InputActionPhase.Performed));
        EngineHost.Step();
        Assert.True(power.reference.activeSelf && power.reference.transform.position == new Vector3(10, 0, 6));
        // Releasing the action fires the power: the marker hides, the button locks and the fill
        // drops to 0 while the countdown runs.
        input.InputPetAction(EngineHost.InputContext(null, InputActionPhase.Canceled));
        EngineHost.Step();
        Button button = ui.buttonPowerPet.GetComponent<Button>();
        Assert.Equal((false, false, 0f), (power.reference.activeSelf, button.interactable, ui.imgPowerPet.fillAmount));
        EngineHost.Step(2);
        Tornado[] tornados = Object.FindObjectsOfType<Tornado>();
        // The local Dragon and Cy's Pokecat both fall to the tornado, owned by the local nick on
        // team 2 and by Cy on team 1. Sorting both sides ignores the order FindObjectsOfType
        // returns.
        Assert.Equal(new[] { (Nick, 2), ("Cy", 1) }.OrderBy(t => t), tornados.Select(t => (Get<string>(t, "Owner"), Get<int>(t, "Teamid"))).OrderBy(t => t));
        Assert.Equal(new[] { 8f, 10f, 12f }, GameObject.Find("Wall").GetComponentsInChildren<WallRockController>().Select(r => Mathf.Round(r.transform.position.x)).OrderBy(x => x));
        // Lobo's shield hangs under the Health transform of Ana, whose pet is Lobo.
        Assert.Same(Of<Health>(copies["Lobo"]).transform, Object.FindObjectOfType<Shield>().transform.parent);
        Assert.Equal(new Vector3(10, 0, 12), GameObject.Find("Sparks(Clone)").transform.position);
        NavMeshAgentMove[] agents = copies.Values.Append(Local).Select(p => p.GetComponent<PlayerConfig>().Pet.GetComponent<NavMeshAgentMove>()).ToArray();
        // During the power every pet, the local one included, is in its triggered state and stops
        // following; 2.1 s later all follow again.
        Assert.All(agents, a => Assert.True(a.testTriggerPower && !a.followPlayer));
        EngineHost.StepSeconds(2.1f);
        Assert.All(agents, a => Assert.True(a.followPlayer));
        Assert.All(tornados, t => Assert.Equal(3f, t.GetComponent<Rigidbody>().velocity.magnitude, 3));

        Collider mine = tornados.First(t => Get<string>(t, "Owner") == Nick).GetComponent<Collider>();
        Health ana = Of<Health>(copies["Lobo"]);
        Collider hitbox = Of<BulletTarget>(ana).GetComponent<Collider>();
        // The step sits in the loop's increment, so the three stays happen at 0, 0.25 and 0.75 s,
        // and a 0.75 s step follows the last one.
        for (int i = 0; i < 3; i++, EngineHost.StepSeconds(i * 0.25f)) EngineHost.Trigger("OnTriggerStay", mine, hitbox);
        Assert.Equal(35f, ana.currentShield);
        // After 3 s a fourth stay should empty the shield and leave health at 85.
        EngineHost.StepSeconds(3);
        EngineHost.Trigger("OnTriggerStay", mine, hitbox);
        Assert.Equal((0f, 85f), (ana.currentShield, ana.currentHealth));
        // A stay against the rock wall should destroy the tornado, and Unity's overloaded bool
        // then reads false.
        EngineHost.Trigger("OnTriggerStay", mine, GameObject.Find("Rock(Clone)").GetComponent<Collider>());
        EngineHost.Step();
        Assert.False(mine);
        // By now more than the 4-second countdown has passed, so the button, fill and power are
        // ready again.
        Assert.Equal((true, 1f, true), (button.interactable, ui.imgPowerPet.fillAmount, power.isActive));
    }
}
