using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class MatchTests : MatchTest
{
    private static InputAction.CallbackContext In(InputActionPhase phase, object value = null) => EngineHost.InputContext(value, phase);

    private static PhotonPlayerController[] Bots() => Object.FindObjectsOfType<PhotonPlayerController>().Where(p => p._IsBot()).ToArray();

    private static bool Played(AudioClip clip) => Object.FindObjectsOfType<SoundObject>().Any(s => s._AudioPlayer.clip == clip && s._AudioPlayer.isPlaying);

    private static void Hit(PhotonPlayerController player, float amount, string owner) => player.DamageAction(new Damage(amount, owner, false));

    private string Gmmr() => Get("/v2/accounts/" + Wallet);

    [Fact]
    public void SpawnAndPlayerSetup()
    {
        PhotonHost.Join("Elsewhere", "Other", new RoomOptions());
        LoadMatch(MatchTypes.DeathMatch);
        EngineHost.Step();
        PhotonPlayerController local = Local;
        Assert.False(PhotonNetwork.CurrentRoom.IsOpen || PhotonNetwork.CurrentRoom.IsVisible);
        Assert.Equal((Nick, Neutral, Color.red), (local.name, local.transform.position, local._PlayerNameText.color));
        Assert.Same(local, match._CurrentPlayer);
        Assert.True(local._PlayerInput.activeSelf && !local._PlayerNameText.gameObject.activeSelf && local.iconMap.activeSelf);
        Assert.Equal(4, Bots().Length);
        Assert.All(Bots(), b => Assert.Equal((TeamTwo, 2, false), (b.transform.position, b.GetTeam(), b._PlayerInput.activeSelf)));

        PlayerConfig config = local.GetComponent<PlayerConfig>();
        Renderer mesh = config.Pet.GetComponentInChildren<SkinnedMeshRenderer>();
        Assert.Equal(Neutral + new Vector3(1, 0, -1), config.Pet.transform.position);
        Assert.Same(local.transform.GetChild(0), config.Pet.GetComponent<NavMeshAgentMove>().playerFriend);
        Assert.Equal((Color.yellow, Color.blue), (config.CharacterMaterial[0].color, mesh.sharedMaterials[1].color));
        Assert.Same(config.Pet.GetComponent<PetSkinControl>()._SkinsMaterials[1], mesh.sharedMaterials[0]);
        Assert.Same(pets[3].powerUI, ui.imgPowerPet.sprite);
        Assert.Equal(("Tierra", 15f), (local.GetComponent<PetPower>().currentPet, local.GetComponent<PetPower>().timeCountdown));
        Assert.Contains(Nick, stats._MatchStadistics.Keys);
    }

    [Fact]
    public void SpawnByModeAndTeam()
    {
        LoadMatch(MatchTypes.TeamDeathMatch, "Ana");
        EngineHost.Step();
        PhotonPlayerController ana = Spawn("Ana", TeamOne);
        Assert.Equal((TeamTwo, 2, Color.red), (Local.transform.position, Local.GetTeam(), Local._PlayerNameText.color));
        Assert.Equal(("Ana", 1, Color.green, false), (ana.name, ana.GetTeam(), ana._PlayerNameText.color, ana._PlayerInput.activeSelf));
        Assert.NotNull(ana.GetComponent<PlayerConfig>().Pet);
        Assert.Same(Local, match._CurrentPlayer);
        Assert.Empty(Bots());

        EngineHost.Reset();
        LoadMatch(MatchTypes.BossFight);
        EngineHost.Step();
        Assert.Equal(Neutral, Local.transform.position);
        Assert.Contains(EngineHost.Log, l => l.Contains("no prefab named \"FireBoss\""));
        Assert.Contains(EngineHost.Log, l => l.Contains("no prefab named \"Cavecrasher\""));
    }

    [Fact]
    public void MovementAndInput()
    {
        LoadMatch(MatchTypes.TeamDeathMatch, "Ana");
        EngineHost.Step();
        PhotonPlayerController ana = Spawn("Ana", TeamOne);
        InputLocal input = Of<InputLocal>(Local);
        InputReader reader = Of<InputReader>(Local);
        CharacterMotion motion = Of<CharacterMotion>(Local);
        Transform body = motion.transform;
        Animator anim = body.GetComponent<Animator>();
        EngineHost.Step(5);
        input.mouseSensitivity = 0.5f;
        input.InputMove(In(InputActionPhase.Performed, new Vector2(0, 0.5f)));
        input.InputRotate(In(InputActionPhase.Performed, new Vector2(10, 4)));
        input.InputFire(In(InputActionPhase.Performed));
        input.InputAim(In(InputActionPhase.Performed));
        Assert.Equal((new Vector2(0, 1), new Vector2(5, 2), true, true), (reader.Move, reader.Rotate, reader.Fire, reader.Aim));
        input.InputFire(In(InputActionPhase.Canceled));
        input.InputAim(In(InputActionPhase.Canceled));
        Assert.False(reader.Fire || reader.Aim);

        EngineHost.SetRootMotion(anim, new Vector3(0, 0, 0.05f));
        EngineHost.Step(10);
        EngineHost.SetRootMotion(anim, Vector3.zero);
        Assert.Equal(0.5f, body.position.z - TeamTwo.z, 2);
        Assert.True(anim.GetFloat("MoveY") > 0 && !anim.GetBool("inAir"));
        input.InputRun(In(InputActionPhase.Started));
        EngineHost.Step();
        Assert.True(anim.GetBool("Sprint"));
        input.InputRun(In(InputActionPhase.Canceled));
        input.InputCrouching(In(InputActionPhase.Performed));
        EngineHost.Step();
        Assert.True(anim.GetBool("isCrouching"));
        input.InputCrouching(In(InputActionPhase.Canceled));
        input.InputMove(In(InputActionPhase.Performed, Vector2.zero));

        float Jump()
        {
            input.InputJump(In(InputActionPhase.Started));
            float top = 0;
            for (int i = 0; i < 100; i++, top = Mathf.Max(top, body.position.y))
            {
                EngineHost.Step();
                Assert.False(reader.Jump);
            }
            Assert.Equal(0, body.position.y, 1);
            return top;
        }
        float plain = Jump();
        JumpZone zone = Add<JumpZone>("JumpZone");
        EngineHost.Trigger("OnTriggerStay", zone.gameObject.AddComponent<BoxCollider>(), body.GetComponent<CharacterController>());
        float high = Jump();
        Assert.True(high > 3 * plain && plain > 0.3f);
        EngineHost.Trigger("OnTriggerExit", zone.GetComponent<BoxCollider>(), body.GetComponent<CharacterController>());
        Assert.True(Jump() < high / 2);
        body.position += Vector3.up * 5;
        EngineHost.Step(10);
        Assert.True(anim.GetBool("inAir") && anim.GetFloat("Falling") > 0 && body.position.y < 5);
        EngineHost.Step(100);
        Assert.Equal(0, body.position.y, 1);

        PhotonStream sent = new PhotonStream(true, null);
        input.InputJump(In(InputActionPhase.Started));
        reader.OnPhotonSerializeView(sent, default);
        InputReader other = Of<InputReader>(ana);
        other.OnPhotonSerializeView(new PhotonStream(false, sent.ToArray()), default);
        Assert.Equal((reader.Move, true, Camera.main.transform.eulerAngles), (other.Move, other.Jump, other.Rotation));
        EngineHost.Step();
        Assert.False(other.Jump);

        input.SetControllerStatus(false);
        input.InputMove(In(InputActionPhase.Performed, Vector2.one));
        Of<InputLocal>(ana).InputMove(In(InputActionPhase.Performed, Vector2.one));
        Assert.Equal((Vector2.zero, Vector2.zero), (reader.Move, other.Move));
    }

    [Fact]
    public void CamerasAndPlainController()
    {
        LoadMatch(MatchTypes.TeamDeathMatch);
        PlayerPrefs.SetFloat("SensibilityX", 0.5f);
        PlayerPrefs.SetFloat("SensibilityY", 1);
        PlayerPrefs.SetInt("InvertVertical", 1);
        EngineHost.Step(2);
        InputReader reader = Of<InputReader>(Local);
        CinemachinePOV pov = Of<CinemachinePOV>(Local);
        reader.Rotate = new Vector2(10, 5);
        EngineHost.Step();
        Assert.Equal((10f, 10f), (pov.m_HorizontalAxis.Value, pov.m_VerticalAxis.Value));
        PlayerPrefs.SetInt("InvertHorizontal", 1);
        EngineHost.Step();
        float turned = pov.m_HorizontalAxis.Value;
        EngineHost.Step();
        Assert.Equal(turned - 10, pov.m_HorizontalAxis.Value);

        CrossTarget cross = Of<CrossTarget>(Local);
        Assert.Equal(cross.aimPos.position, cross.transform.position);
        BoxCollider wall = Add<BoxCollider>("Wall");
        wall.transform.position = TeamTwo + new Vector3(0, 1.6f, 6);
        EngineHost.Step();
        Assert.Equal(TeamTwo + new Vector3(0, 1.6f, 5.5f), cross.transform.position);

        CharacterController controller = Add<CharacterController>("Plain");
        controller.center = Vector3.up;
        controller.transform.position = new Vector3(50, 0, 50);
        testFPS fps = controller.gameObject.AddComponent<testFPS>();
        (fps.cam, fps.player) = (Go("Head", fps).transform, fps.transform);
        BasicRigidBodyPush push = fps.gameObject.AddComponent<BasicRigidBodyPush>();
        (push.canPush, push.pushLayers) = (true, 1 << 8);
        Rigidbody Crate(float x, int layer)
        {
            Rigidbody crate = Add<BoxCollider>("Crate").gameObject.AddComponent<Rigidbody>();
            (crate.useGravity, crate.gameObject.layer, crate.transform.position) = (false, layer, new Vector3(x, 1, 52));
            return crate;
        }
        Rigidbody pushed = Crate(50, 8), kept = Crate(45, 9);
        EngineHost.Step(2);
        Assert.True(Cursor.lockState == CursorLockMode.Locked && controller.isGrounded);
        EngineHost.SetAxis("Vertical", 1);
        EngineHost.SetAxis("Mouse X", 3);
        EngineHost.Step();
        Assert.Equal((15f, 50.12f), (fps.transform.eulerAngles.y, controller.transform.position.z), new Approx());
        EngineHost.SetAxis("Mouse X", 0);
        fps.transform.rotation = Quaternion.identity;
        EngineHost.Step(20);
        Assert.True(pushed.velocity.z > 0 && pushed.transform.position.z > 52);
        fps.transform.position = new Vector3(45, 0, 50);
        EngineHost.Step(20);
        Assert.Equal(Vector3.zero, kept.velocity);
        EngineHost.SetButton("Jump", true);
        EngineHost.Step(5);
        Assert.True(controller.transform.position.y > 0.3f);
    }

    private sealed class Approx : IEqualityComparer<(float, float)>
    {
        public bool Equals((float, float) a, (float, float) b) => Mathf.Abs(a.Item1 - b.Item1) < 0.01f && Mathf.Abs(a.Item2 - b.Item2) < 0.01f;
        public int GetHashCode((float, float) a) => 0;
    }
}
