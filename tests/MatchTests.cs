/*
 * Plays the match scene through its main paths. Each test loads a match type, directly or through
 * Versus, and steps frames so the scene's scripts start and the local character spawns. It then
 * calls input handlers, damage, collisions and triggers by hand and checks components, HUD text,
 * statistics and Photon state. Remote players come from Spawn, and bots come from the scene or
 * from InstantiateRoomObject. Waits on the HTTP server use Until, while waits on game time use
 * StepSeconds, and Reset lets one test load a second match.
 */
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.InputSystem;
using static UnityEngine.InputSystem.InputActionPhase;
using Xunit;
using static MatchTypes;
using static UnityEngine.EngineHost;

public class MatchTests : MatchTest
{
    /// <summary>
    /// Wraps a phase and an optional value in a CallbackContext, so InputLocal handlers can be
    /// called the way the input system calls them.
    /// </summary>
    private static InputAction.CallbackContext In(InputActionPhase phase, object value = null) => InputContext(value, phase);

    /// <summary>
    /// Bots are picked out with _IsBot, not by their names.
    /// </summary>
    private static PhotonPlayerController[] Bots() => Object.FindObjectsOfType<PhotonPlayerController>().Where(p => p._IsBot()).ToArray();

    private static BulletProjectile[] Shots() => Object.FindObjectsOfType<BulletProjectile>();

    /// <summary>
    /// A sound counts only while an instance's AudioSource is playing that same clip object.
    /// </summary>
    private static bool Played(AudioClip clip) => Object.FindObjectsOfType<SoundObject>().Any(s => s._AudioPlayer.clip == clip && s._AudioPlayer.isPlaying);

    /// <summary>
    /// Damages the player through DamageAction, naming owner as the attacker.
    /// </summary>
    private static void Hit(PhotonPlayerController player, float amount, string owner) => player.DamageAction(new Damage(amount, owner, false));

    /// <summary>
    /// TeamDeathMatch with one remote, Ana. The step spawns the local character before Ana appears
    /// at the given point.
    /// </summary>
    private PhotonPlayerController Versus(Vector3 at)
    {
        LoadMatch(TeamDeathMatch, "Ana");
        Step();
        return Spawn("Ana", at);
    }

    private string Gmmr()
    {
        // While the request fails, an empty string comes back, so Until can keep polling until the
        // expected amount shows up.
        try { return Get("/v2/accounts/" + Wallet); } catch (System.AggregateException) { return ""; }
    }

    [Fact]
    public void SpawnAndPlayerSetup()
    {
        // A player in a different room exists beforehand, but only the match room is checked, and
        // it must be closed and hidden once the match has started.
        PhotonHost.Join("Elsewhere", "Other", new RoomOptions());
        LoadMatch(DeathMatch);
        Step();
        PhotonPlayerController local = Local;
        Assert.False(PhotonNetwork.CurrentRoom.IsOpen || PhotonNetwork.CurrentRoom.IsVisible);
        // In DeathMatch the local player appears at Neutral with a red name.
        Assert.Equal((Nick, Neutral, Color.red), (local.name, local.transform.position, local._PlayerNameText.color));
        Assert.Same(local, match._CurrentPlayer);
        // The local player has live input and a visible map icon, and its own name tag is hidden.
        Assert.True(local._PlayerInput.activeSelf && !local._PlayerNameText.gameObject.activeSelf && local.iconMap.activeSelf);
        // Four bots are expected, all at TeamTwo on team 2 with their input objects inactive.
        Assert.Equal(4, Bots().Length);
        Assert.All(Bots(), b => Assert.Equal((TeamTwo, 2, false), (b.transform.position, b.GetTeam(), b._PlayerInput.activeSelf)));

        PlayerConfig config = local.GetComponent<PlayerConfig>();
        Renderer mesh = config.Pet.GetComponentInChildren<SkinnedMeshRenderer>();
        // The pet is placed at PetSpawn's offset of (1, 0, -1) from the player.
        Assert.Equal(Neutral + new Vector3(1, 0, -1), config.Pet.transform.position);
        Assert.Same(local.transform.GetChild(0), config.Pet.GetComponent<NavMeshAgentMove>().playerFriend);
        // Skin 1 colours the character yellow, and the second material of the pet's mesh turns
        // blue.
        Assert.Equal((Color.yellow, Color.blue), (config.CharacterMaterial[0].color, mesh.sharedMaterials[1].color));
        Assert.Same(config.Pet.GetComponent<PetSkinControl>()._SkinsMaterials[1], mesh.sharedMaterials[0]);
        // pets[3] is expected to be the entry for Pet, whose sprite shows on the HUD.
        Assert.Same(pets[3].powerUI, ui.imgPowerPet.sprite);
        Assert.Contains(Nick, stats._MatchStadistics.Keys);
    }

    [Fact]
    public void SpawnByModeAndTeam()
    {
        LoadMatch(TeamDeathMatch, "Ana");
        Step();
        // The lowered skin shows only on Ana, since Spawn sets her up with this data.
        settings.GetDataUser().currentCharacterSkin = 0;
        PhotonPlayerController ana = Spawn("Ana", TeamOne);
        // In team mode the local player is sent to TeamTwo on team 2. Ana, spawned at TeamOne, is
        // on team 1 with a green name, and no bots are added.
        Assert.Equal((TeamTwo, 2, Color.red), (Local.transform.position, Local.GetTeam(), Local._PlayerNameText.color));
        Assert.Equal(("Ana", 1, Color.green, false), (ana.name, ana.GetTeam(), ana._PlayerNameText.color, ana._PlayerInput.activeSelf));
        Assert.NotNull(ana.GetComponent<PlayerConfig>().Pet);
        Assert.Empty(Bots());
        PlayerConfig[] configs = { Local.GetComponent<PlayerConfig>(), ana.GetComponent<PlayerConfig>() };
        Assert.Equal(new[] { Color.yellow, Color.white }, configs.Select(c => Of<SkinnedMeshRenderer>(c).sharedMaterial.color));
        // Each character's ID_Player and its pet's both carry the owner's GetID.
        Assert.Equal(new[] { Local.GetID(), Local.GetID(), ana.GetID(), ana.GetID() }, configs.SelectMany(c => new[] { Of<ID_Player>(c).ID, c.Pet.GetComponent<ID_Player>().ID }));
    }

    [Fact]
    public void MovementAndInput()
    {
        PhotonPlayerController ana = Versus(TeamOne);
        InputLocal input = Of<InputLocal>(Local);
        InputReader reader = Of<InputReader>(Local);
        Transform body = Of<CharacterMotion>(Local).transform;
        Animator anim = body.GetComponent<Animator>();
        Step(5);
        // At sensitivity 0.5 a rotation of (10, 4) reads as (5, 2), and a move of (0, 0.5) reads
        // as (0, 1).
        input.mouseSensitivity = 0.5f;
        input.InputMove(In(Performed, new Vector2(0, 0.5f)));
        input.InputRotate(In(Performed, new Vector2(10, 4)));
        input.InputFire(In(Performed));
        Assert.Equal((new Vector2(0, 1), new Vector2(5, 2), true), (reader.Move, reader.Rotate, reader.Fire));
        input.InputFire(In(Canceled));
        Assert.False(reader.Fire);

        // A root motion of 0.05 per frame over 10 frames moves the body 0.5 forward from TeamTwo,
        // checked to two decimals.
        SetRootMotion(anim, new Vector3(0, 0, 0.05f));
        Step(10);
        SetRootMotion(anim, Vector3.zero);
        Assert.Equal(0.5f, body.position.z - TeamTwo.z, 2);
        Assert.True(anim.GetFloat("MoveY") > 0 && !anim.GetBool("inAir"));
        input.InputRun(In(Started));
        Step();
        Assert.True(anim.GetBool("Sprint"));
        input.InputRun(In(Canceled));
        input.InputCrouching(In(Performed));
        Step();
        Assert.True(anim.GetBool("isCrouching"));
        input.InputCrouching(In(Canceled));
        input.InputMove(In(Performed, Vector2.zero));

        // Starts a jump, steps 100 frames while recording the highest y, and expects the jump flag
        // consumed on every frame. It also expects the body back at y 0, and it returns the peak.
        float Jump()
        {
            input.InputJump(In(Started));
            float top = 0;
            for (int i = 0; i < 100; i++, top = Mathf.Max(top, body.position.y))
            {
                Step();
                Assert.False(reader.Jump);
            }
            Assert.Equal(0, body.position.y, 1);
            return top;
        }
        float plain = Jump();
        // Inside a JumpZone, fed by a hand-sent OnTriggerStay, the peak must be more than three
        // times a plain jump, and a plain jump must rise above 0.3.
        JumpZone zone = Add<JumpZone>("JumpZone");
        Trigger("OnTriggerStay", zone.gameObject.AddComponent<BoxCollider>(), body.GetComponent<CharacterController>());
        float high = Jump();
        Assert.True(high > 3 * plain && plain > 0.3f);
        // After leaving the zone, a jump must reach less than half of the boosted peak.
        Trigger("OnTriggerExit", zone.GetComponent<BoxCollider>(), body.GetComponent<CharacterController>());
        Assert.True(Jump() < high / 2);
        // When dropped from 5 up, the character shows inAir and Falling within 10 frames and is
        // back on the ground after 100 more.
        body.position += Vector3.up * 5;
        Step(10);
        Assert.True(anim.GetBool("inAir") && anim.GetFloat("Falling") > 0 && body.position.y < 5);
        Step(100);
        Assert.Equal(0, body.position.y, 1);

        // The local reader is written to a stream whose bytes are fed to Ana's reader. Move, Jump
        // and the main camera's angles, as Rotation, must all arrive there.
        PhotonStream sent = new PhotonStream(true, null);
        input.InputJump(In(Started));
        Step();
        reader.OnPhotonSerializeView(sent, default);
        InputReader other = Of<InputReader>(ana);
        other.OnPhotonSerializeView(new PhotonStream(false, sent.ToArray()), default);
        Assert.Equal((reader.Move, true, Camera.main.transform.eulerAngles), (other.Move, other.Jump, other.Rotation));
        // The received jump is cleared on the next frame.
        Step();
        Assert.False(other.Jump);

        // With the controller turned off, move input is ignored.
        input.SetControllerStatus(false);
        input.InputMove(In(Performed, Vector2.one));
        Assert.Equal(Vector2.zero, reader.Move);
    }

    [Fact]
    public void CamerasAndPlainController()
    {
        LoadMatch(TeamDeathMatch);
        // The preferences are set before the first step so the camera input reads them.
        PlayerPrefs.SetFloat("SensibilityX", 0.5f);
        PlayerPrefs.SetFloat("SensibilityY", 1);
        PlayerPrefs.SetInt("InvertVertical", 1);
        Step(2);
        CinemachinePOV pov = Of<CinemachinePOV>(Local);
        // The test expects both POV axes at 10 after one frame of Rotate (10, 5) with these
        // settings.
        Of<InputReader>(Local).Rotate = new Vector2(10, 5);
        Step();
        Assert.Equal((10f, 10f), (pov.m_HorizontalAxis.Value, pov.m_VerticalAxis.Value));
        // With horizontal inversion on, each further frame takes 10 away instead of adding it.
        PlayerPrefs.SetInt("InvertHorizontal", 1);
        Step();
        float turned = pov.m_HorizontalAxis.Value;
        Step();
        Assert.Equal(turned - 10, pov.m_HorizontalAxis.Value);

        CrossTarget cross = Of<CrossTarget>(Local);
        Assert.Equal(cross.aimPos.position, cross.transform.position);
        // A default unit box centred 6 ahead at eye height has its near face at 5.5, where the
        // cross is expected.
        Add<BoxCollider>("Wall").transform.position = TeamTwo + new Vector3(0, 1.6f, 6);
        Step();
        Assert.Equal(TeamTwo + new Vector3(0, 1.6f, 5.5f), cross.transform.position);

        // A separate plain controller at (50, 0, 50) pushes only layer 8 (mask 1 << 8). A
        // gravity-free crate on layer 8 sits 2 ahead of it.
        CharacterController controller = Add<CharacterController>("Plain");
        controller.center = Vector3.up;
        controller.transform.position = new Vector3(50, 0, 50);
        testFPS fps = controller.gameObject.AddComponent<testFPS>();
        (fps.cam, fps.player) = (Go("Head", fps).transform, fps.transform);
        BasicRigidBodyPush push = fps.gameObject.AddComponent<BasicRigidBodyPush>();
        (push.canPush, push.pushLayers) = (true, 1 << 8);
        Rigidbody crate = Add<BoxCollider>("Crate").gameObject.AddComponent<Rigidbody>();
        (crate.useGravity, crate.gameObject.layer, crate.transform.position) = (false, 8, new Vector3(50, 1, 52));
        Step(2);
        Assert.True(Cursor.lockState == CursorLockMode.Locked && controller.isGrounded);
        // One frame with Vertical at 1 and Mouse X at 3 is expected to give a 15 degree turn and z
        // of 50.116.
        SetAxis("Vertical", 1);
        SetAxis("Mouse X", 3);
        Step();
        Assert.Equal(15, fps.transform.eulerAngles.y, 3);
        Assert.Equal(50.116f, controller.transform.position.z, 3);
        SetAxis("Mouse X", 0);
        // Facing +z again, 20 frames of walking push the crate forward.
        fps.transform.rotation = Quaternion.identity;
        Step(20);
        Assert.True(crate.velocity.z > 0 && crate.transform.position.z > 52);
        // On layer 9, outside the push mask, the crate stays still.
        crate.gameObject.layer = 9;
        crate.velocity = Vector3.zero;
        Step(20);
        Assert.Equal(Vector3.zero, crate.velocity);
    }

    [Fact]
    public void ShootingAndDamage()
    {
        // Ana stands 10 ahead of the local player, who spawns at TeamTwo.
        PhotonPlayerController ana = Versus(TeamTwo + Vector3.forward * 10);
        WeaponFire rifle = Of<WeaponSystem>(Local).weaponRifle;
        rifle.damage = 30;
        Set(Of<CharacterFire>(Local), "camAnimator", null);
        Step();
        // Half a second of held fire gives 4 or 5 shots, each taking one round from 30.
        Of<InputLocal>(Local).InputFire(In(Performed));
        StepSeconds(0.5f);
        Of<InputLocal>(Local).InputFire(In(Canceled));
        BulletProjectile[] shots = Shots();
        Assert.InRange(shots.Length, 4, 5);
        Assert.Equal(30 - shots.Length, rifle.bulletAmount);
        // Ten frames later the shots are all still alive, so none has hit anything yet.
        Step(10);
        Assert.Equal(shots.Length, Shots().Length);

        Health health = Of<Health>(ana);
        // The first two bullets are stepped until they pass z 9.5, then collided by hand with
        // Ana's body and head hitboxes.
        foreach ((BulletProjectile shot, string part) in shots.Take(2).Zip(new[] { "Hitbox", "Head" }))
        {
            Assert.True(StepUntil(() => shot.transform.position.z > 9.5f, 1));
            Collide("OnCollisionEnter", shot.GetComponent<Collider>(), ana.transform.Find("Body/" + part).GetComponent<Collider>());
        }
        // The 60 damage empties the 50 shield, then takes health from 100 to 90, and the head hit
        // counts one headshot.
        Assert.Equal((0f, 90f), (health.currentShield, health.currentHealth));
        Assert.Equal((60f, 1), (stats._MatchStadistics[Nick]._DamageCount, stats._MatchStadistics[Nick]._Headshots));
        Assert.True(Played(hitSound));
        Assert.Equal(new[] { "30", "30" }, Object.FindObjectsOfType<DamageText>().Select(t => t._FirstDigit.text + t._SecondDigit.text));
        Step();
        // The two bullets that hit are gone one frame later.
        Assert.Equal(shots.Length - 2, Shots().Length);

        // Of the 70 damage, 50 empties the shield and 20 comes off health, leaving fills of 0 and
        // 0.8.
        Hit(Local, 70, "Ana");
        Assert.Equal((0f, 0.8f), (ui.imgShield.fillAmount, ui.imgHealth.fillAmount));
        // After 7.1 s Ana has dropped out of _DamageList, leaving only the latest attacker.
        StepSeconds(7.1f);
        Hit(Local, 30, "Bot");
        Assert.Equal(new[] { "Bot" }, Get<List<string>>(Of<Health>(Local), "_DamageList"));

        // One round, no reserve and weapon stats 1: holding fire for half a second must add four
        // shots and leave the magazine at 0.
        rifle.bulletAmount = 1;
        rifle.bulletTotal = 0;
        Local.GetComponent<WeaponManager>().UpdateWeapon(1);
        Of<InputReader>(Local).Fire = true;
        StepSeconds(0.5f);
        Assert.Equal((shots.Length + 4, 0), (Shots().Length, rifle.bulletAmount));
    }

    [Fact]
    public void BulletTargets()
    {
        PhotonPlayerController ana = Versus(TeamOne);
        // Ana is on team 1, so in team mode the local nick on team 2 may hurt her, but Ana herself
        // and a team 1 attacker may not. Once the type is DeathMatch any attacker may.
        BulletTarget target = Of<BulletTarget>(ana);
        Assert.True(target.CanReceiveDamage(Nick, 2));
        Assert.False(target.CanReceiveDamage("Ana", 2) || target.CanReceiveDamage("Ben", 1));
        settings._MatchType = DeathMatch;
        Assert.True(target.CanReceiveDamage("Ben", 1));

        // A bullet moved to z 101, beyond its range of 100, must leave Ana's shield at 50.
        BulletProjectile far = Object.Instantiate(Of<ShotControl>(Local).BulletPrefab).GetComponent<BulletProjectile>();
        far.Shoot(new BulletStats { BulletDamage = 30, BulletOwner = Nick, BulletTeam = 2 }, true);
        far.transform.position = Vector3.forward * 101;
        Collide("OnCollisionEnter", far.GetComponent<Collider>(), target.GetComponent<Collider>());
        Assert.Equal(50f, Of<Health>(ana).currentShield);
    }

    [Fact]
    public void ReloadChangeAndPickups()
    {
        LoadMatch(TeamDeathMatch);
        Step(2);
        InputLocal input = Of<InputLocal>(Local);
        WeaponSystem weapons = Of<WeaponSystem>(Local);
        WeaponFire rifle = weapons.weaponRifle;
        UiReader hud = Of<UiReader>(Local);
        Animator anim = weapons.animator;
        // Reads a trigger through GetBool and resets it, so each check sees only what was set
        // since the previous check.
        bool Pulled(string trigger)
        {
            bool set = anim.GetBool(trigger);
            anim.ResetTrigger(trigger);
            return set;
        }
        // Reloading with a full magazine does nothing.
        input.InputReload(In(Performed));
        Step();
        Assert.False(Pulled("Reload") || Of<InputReader>(Local).Reload);
        // At 10 rounds the reload trigger fires. The animation event then fills the magazine to
        // 30, taking 20 from the reserve of 100.
        rifle.bulletAmount = 10;
        input.InputReload(In(Performed));
        Step();
        Assert.True(Pulled("Reload"));
        Assert.Equal(("10/100", "100", "Rifle"), (hud.ammoText.text, hud.healthText.text, ui.textCurrentWeapon.text));
        weapons.animatorEvent.ReloadWeapon();
        Step();
        Assert.Equal((30, 80, "30/80"), (rifle.bulletAmount, rifle.bulletTotal, hud.ammoText.text));

        // An empty magazine starts a reload by itself, and only once.
        rifle.bulletAmount = 0;
        Step();
        Assert.True(Pulled("Reload"));
        Step(3);
        Assert.False(Pulled("Reload"));
        // With no reserve left a reload is refused.
        rifle.bulletTotal = 0;
        input.InputReload(In(Performed));
        Step();
        Assert.False(Pulled("Reload"));

        // Weapons cannot be changed while reloading, and can again once the reload ends.
        weapons.animatorEvent.ReloadingStart();
        input.InputChangeWeapon(In(Performed));
        Step();
        Assert.False(Pulled("ChangeWeapon"));
        weapons.animatorEvent.ReloadingEnds();
        input.InputChangeWeapon(In(Performed));
        Step();
        Assert.True(Pulled("ChangeWeapon"));
        Assert.Equal("Pistol", ui.textCurrentWeapon.text);
        // The tests swap the active gun by hand, and then the pistol shows 30/100.
        rifle.gameObject.SetActive(false);
        weapons.weaponPistol.gameObject.SetActive(true);
        Step();
        Assert.Equal((weapons.weaponPistol, "30/100"), (weapons.CurrentWeapon(), hud.ammoText.text));

        Collider body = Of<CharacterController>(Local);
        Ammo ammo = Add<Ammo>("Ammo");
        ammo.ammoAmount = 15;
        // Ammo goes to the active pistol, 30 + 15 = 45, and the pickup removes itself.
        Trigger("OnTriggerEnter", ammo.gameObject.AddComponent<BoxCollider>(), body);
        // 110 damage takes the 50 shield and 60 health, leaving 40. A healer of 25 gives 65, and
        // one of 50 is capped at 100.
        Hit(Local, 110, "Ana");
        foreach (int amount in new[] { 25, 50 })
        {
            Healer healer = Add<Healer>("Healer");
            healer.healAmount = amount;
            Trigger("OnTriggerEnter", healer.gameObject.AddComponent<BoxCollider>(), body);
            Step();
            Assert.Equal(amount == 25 ? "65" : "100", hud.healthText.text);
            Assert.Null(Object.FindObjectOfType<Healer>());
        }
        Assert.Equal((45, "45/100"), (weapons.weaponPistol.bulletAmount, hud.ammoText.text));
        Assert.Null(Object.FindObjectOfType<Ammo>());
    }

    [Fact]
    public void DeathKillsAndRevive()
    {
        LoadMatch(DeathMatch);
        Step(2);
        // The bot's total of 150 (shield 50 plus health 100) runs out on Nick's 40. That gives the
        // kill to Nick, an assist to Ana and a death to the bot; each Kda string reads kills,
        // deaths, assists.
        PhotonPlayerController bot = Bots()[0];
        Health health = Of<Health>(bot);
        Of<WeaponSystem>(bot).weaponRifle.bulletAmount = 3;
        Hit(bot, 60, Nick);
        Hit(bot, 60, "Ana");
        Hit(bot, 40, Nick);
        Assert.False(health.isAlive());
        string Kda(string name) => $"{stats._MatchStadistics[name]._KillsCount}{stats._MatchStadistics[name]._DeathCount}{stats._MatchStadistics[name]._AssistanceCount}";
        Assert.Equal(("100", "001", "010"), (Kda(Nick), Kda("Ana"), Kda(bot.name)));
        Assert.Equal("1|0|0", ui.textKDA.text);
        Assert.True(Played(deathSound) && health.anim.GetBool("Death"));
        // Ragdolling turns off the bot's CharacterController.
        Of<RagdollActivation>(bot).Dead();
        Assert.False(Of<CharacterController>(bot).enabled);

        // When the local player dies, its pet's Death flag is set.
        Hit(Local, 200, bot.name);
        PlayerConfig config = Local.GetComponent<PlayerConfig>();
        Assert.True(config.Pet.GetComponent<Animator>().GetBool("Death"));
        Assert.Equal("1|1|0", ui.textKDA.text);
        // Both revive between 9.9 and 10.1 s with 100 health and 50 shield. The bot's magazine is
        // refilled to 30 and its controller turned back on.
        StepSeconds(9.9f);
        Assert.False(health.isAlive() || Of<Health>(Local).isAlive());
        StepSeconds(0.2f);
        Assert.Equal((100f, 50f, 30, true), (health.currentHealth, health.currentShield, Of<WeaponSystem>(bot).weaponRifle.bulletAmount, Of<CharacterController>(bot).enabled));
        // The bot comes back near x 9 to 10, while the local player returns at TeamOne.
        Assert.InRange(health.transform.position.x, 9, 10);
        Assert.Equal(TeamOne.x, Of<Health>(Local).transform.position.x, 3);
        Assert.True(Of<Health>(Local).isAlive() && config.Pet.activeSelf);
        Assert.Equal(1f, ui.imgHealth.fillAmount);
    }

    [Fact]
    public void UnrankedKillsPayAndDeathsRevokeGmmr()
    {
        // In GmmrUnrank a kill raises the wallet's amount of asset 1000001 to 10 and a death
        // lowers it to 7. Twelve seconds later the local player is expected to still be dead.
        LoadMatch(GmmrUnrank);
        Step();
        PhotonPlayerController bot = PhotonNetwork.InstantiateRoomObject("Bot1", TeamOne, Quaternion.identity).GetComponent<PhotonPlayerController>();
        Hit(bot, 200, Nick);
        Until(() => Gmmr().Contains("\"asset-id\":1000001,\"amount\":10"));
        Hit(Local, 200, bot.name);
        Until(() => Gmmr().Contains("\"asset-id\":1000001,\"amount\":7"));
        StepSeconds(12);
        Assert.False(Of<Health>(Local).isAlive());
    }

    [Fact]
    public void MatchEndAndResults()
    {
        // The saved profile is later fetched from a path derived from this email.
        PlayerPrefs.SetString("Correo", "river@mail.com");
        PhotonPlayerController ana = Versus(TeamOne);
        // MatchID holds the string Null until the server has created the game. The players and
        // type are then read back from the server.
        Until(() => Get<string>(match, "MatchID") != "Null");
        string id = Get<string>(match, "MatchID");
        Assert.Equal(("[\"River\",\"Ana\"]", "teamdeathmatch"), (services.Game(id).Value.players, services.Game(id).Value.type));
        // Ana's death ends the team match.
        Hit(Local, 30, "Ana");
        Hit(ana, 200, Nick);
        Assert.False(match.GameContinues());
        Until(() => Get<bool>(match, "MatchReported"));
        Assert.Contains("{\"playerId\":\"River\",\"stadistics\":{\"_KillsCount\":1,", services.Game(id).Value.statistics);
        Assert.True(Cursor.visible);
        // After 2 s the results show a win for the local team.
        StepSeconds(2);
        Assert.Equal(("YOUR TEAM WINS", Color.green, true, false), (finish._MainResultText.text, finish._MainResultText.color, finish.win.activeSelf, finish.lose.activeSelf));
        ScoreDataPlayer[] rows = finish.fatherPlayers.GetComponentsInChildren<ScoreDataPlayer>();
        // Each row reads nick, kills, damage and deaths, with the winner first.
        Assert.Equal(new[] { "River 1 200 0", "Ana 0 30 1" }, rows.Select(r => string.Join(" ", r._nickName.text, r._KillsText.text, r._DamageText.text, r._DeathText.text)));
        Assert.True(finish._ResultsUI.activeSelf);
        // The user's data counts the win together with the local kill and damage.
        Assert.Equal((1, 1, 200f), (user.services.data.DataInfo.Wins, user.services.data.playerStadistics._KillsCount, user.services.data.playerStadistics._DamageCount));
        Until(() => Get("/river1mail4com.json").Contains("\"Wins\":1"));
        Assert.False(PhotonNetwork.InRoom);
        // Three more seconds bring up the back button, which leads to DemoMenu and stops the match
        // music.
        StepSeconds(3);
        Assert.True(finish._GoBackButton.activeSelf);
        finish.GoBackToLobby();
        Step();
        Assert.Equal("DemoMenu", RequestedScene);
        Assert.False(System.Array.Find(AudioManager.instance.sounds, x => x.name == "MatchTheme").source.isPlaying);
    }

    [Fact]
    public void MatchEndByMode()
    {
        LoadMatch(DeathMatch);
        Step();
        // CheckPlayer creates the entry so the kills can be preset to 9. One kill by Nick then
        // leaves the match finished.
        stats.CheckPlayer(Nick);
        stats._MatchStadistics[Nick]._KillsCount = 9;
        Until(() => Get<string>(match, "MatchID") != "Null");
        Hit(Bots()[0], 200, Nick);
        Hit(Bots()[1], 200, Bots()[2].name);
        Assert.Equal(MatchManager.MatchState.MatchFinish, match._MatchContinues);
        Until(() => Get<bool>(match, "MatchReported"));
        StepSeconds(2.1f);
        Assert.Equal(("YOUR TEAM WINS", true), (finish._MainResultText.text, finish.win.activeSelf));

        // In BossFight no boss prefabs are registered, so their names appear in the log. Dying to
        // Boss loses the match, and Boss gets no statistics entry.
        Reset();
        LoadMatch(BossFight);
        Step();
        Assert.Equal(Neutral, Local.transform.position);
        Assert.Contains(Log, l => l.Contains("no prefab named \"FireBoss\""));
        Assert.Contains(Log, l => l.Contains("no prefab named \"Cavecrasher\""));
        Hit(Local, 200, "Boss");
        StepSeconds(2.1f);
        Assert.Equal(("YOU LOSE", Color.red, true), (finish._MainResultText.text, finish._MainResultText.color, finish.lose.activeSelf));
        Assert.False(stats._MatchStadistics.ContainsKey("Boss"));

        // Starting ShowResults(true) in SoloVsAi pays 20 of asset 1000001 and shows YOU WIN.
        Reset();
        LoadMatch(SoloVsAi);
        Step();
        finish.StartCoroutine(finish.ShowResults(true));
        Until(() => Gmmr().Contains("\"asset-id\":1000001,\"amount\":20"));
        StepSeconds(2.1f);
        Assert.Equal("YOU WIN", finish._MainResultText.text);
    }

    [Fact]
    public void InMatchMenu()
    {
        PhotonPlayerController ana = Versus(TeamOne);
        Step();
        InputLocal input = Of<InputLocal>(Local);
        Vector2 forward = new Vector2(0, 1);
        Hit(Local, 10, "Ana");
        Assert.Equal((false, CursorLockMode.Locked, "0|0|0", "Rifle"), (Cursor.visible, Cursor.lockState, ui.textKDA.text, ui.textCurrentWeapon.text));
        // A pause from Ana's input must not open the local menu.
        Of<InputLocal>(ana).InputPauseAction();
        Assert.False(ui._MenuObject.activeSelf);
        input.InputPauseAction();
        Assert.Equal((true, true, CursorLockMode.None), (ui._MenuObject.activeSelf, Cursor.visible, Cursor.lockState));
        // While the menu is open, move input reads as zero.
        input.InputMove(In(Performed, forward));
        input.InputPauseAction();
        Assert.Equal((true, Vector2.zero), (ui._MenuObject.activeSelf, Of<InputReader>(Local).Move));
        ui.Continue();
        input.InputMove(In(Performed, forward));
        Assert.Equal((false, false, forward), (ui._MenuObject.activeSelf, Cursor.visible, Of<InputReader>(Local).Move));
        // Once the match has finished, pausing is ignored.
        match._MatchContinues = MatchManager.MatchState.MatchFinish;
        input.InputPauseAction();
        Assert.False(ui._MenuObject.activeSelf);

        // GoToMenu leaves the room within 1.4 s. Between 1.4 and 1.6 s it shows the loading panel
        // and requests DemoMenu.
        ui.GoToMenu();
        StepSeconds(1.4f);
        Assert.False(PhotonNetwork.InRoom || ui._LoadingMenu.activeSelf);
        StepSeconds(0.2f);
        Assert.Equal((true, "DemoMenu"), (ui._LoadingMenu.activeSelf, RequestedScene));
        ui.LeaveGame();
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void BotsHuntAndShoot()
    {
        // A fixed seed makes the bots behave the same on every run.
        SetRandomSeed(3);
        LoadMatch(DeathMatch);
        Step();
        Transform player = Local.transform.GetChild(0);
        AiLocomotion[] walkers = Bots().Select(b => Of<AiLocomotion>(b)).ToArray();
        StepSeconds(0.5f);
        // Every bot targets the local player's Body and walks forward toward lower x.
        Assert.All(walkers, w => Assert.Same(player, w.target));
        Assert.All(walkers, w => Assert.True(w.transform.position.x < TeamTwo.x - 1 && Of<InputReader>(w).Move.y == 1));
        StepSeconds(3);
        // Within 3.5 s the bots are within 3.1 of their target, can see it and face -x, and have
        // fired.
        Assert.All(walkers, w => Assert.True(w.distanceToTarget < 3.1f && w.canSeeTarget && Vector3.Angle(w.transform.forward, -Vector3.right) < 1));
        Assert.NotEmpty(Shots());
        // A dead bot stops moving and is no longer ready to shoot.
        Hit(walkers[0].GetComponentInParent<PhotonPlayerController>(), 200, Nick);
        Vector3 at = walkers[0].transform.position;
        Step(30);
        Assert.Equal(at, walkers[0].transform.position);
        Assert.False(walkers[0].GetComponent<AiShooting>().readyToShoot);

        // After the local player dies, the remaining bots and one spawned late all pick other bots
        // as targets.
        Hit(Local, 200, "Ana");
        PhotonPlayerController late = PhotonNetwork.InstantiateRoomObject("Bot1", new Vector3(0, 0, 20), Quaternion.identity).GetComponent<PhotonPlayerController>();
        StepSeconds(0.5f);
        Assert.All(walkers.Skip(1).Append(Of<AiLocomotion>(late)), w => Assert.True(w.target.GetComponentInParent<PhotonPlayerController>()._IsBot()));
    }
}
