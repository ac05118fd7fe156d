// The match scene (Versus, or Boss for BossFight) as its scene file holds it, built with the game's classes, and the
// prefabs the match instantiates: the character (registered under the user's character name, as
// PhotonNetwork.Instantiate takes it), "Bot1", the pet, the bullet. Tests of the match, flag and control point, pets
// and boss derive from it; they may register more prefabs (the boss, enemies) before LoadMatch.
using System.Linq;
using Cinemachine;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Animations.Rigging;
using UnityEngine.UI;
using static UnityEngine.EngineHost;

/// <summary>
/// Keeps the objects built for the match in fields so derived tests can reach them once LoadMatch
/// has run. The prefabs are registered again by each test instance, in the constructor and in
/// LoadMatch.
/// </summary>
public abstract class MatchTest : ServicesTest
{
    /// <summary>
    /// Character is also the name of the prefab registered for the local character, and it matches
    /// data.currentCharacter in Build. Nick serves as both the Photon nickname and the
    /// MatchSettings nickname.
    /// </summary>
    protected const string Character = "Blaze", Nick = "River";
    /// <summary>
    /// These are the spawn points handed to SpawnPlayers. For example, SpawnAndPlayerSetup expects
    /// the local player at Neutral in DeathMatch, and team tests expect TeamOne or TeamTwo.
    /// </summary>
    protected static readonly Vector3 Neutral = Vector3.zero, TeamOne = new Vector3(-10, 0, 0), TeamTwo = new Vector3(10, 0, 0);

    // One entry per pet name (DataUserVariables.InugiCodes), each with the pet prefab; the user has Pet.
    protected readonly PlayerDataPet[] pets;
    /// <summary>
    /// Created once per test and wired into every character's Health, so Played can match the
    /// playing clip by reference.
    /// </summary>
    protected readonly AudioClip hitSound = Clip("Hit"), deathSound = Clip("Death");
    /// <summary>
    /// Build reads this when the scene is built, so a derived test may change it before calling
    /// LoadMatch.
    /// </summary>
    protected string Pet = "Tierra";
    /// <summary>
    /// These are null until LoadMatch has built the scene, and they are replaced each time a match
    /// is loaded again after Reset.
    /// </summary>
    protected MatchSettings settings;
    protected DataUser user;
    protected MatchManager match;
    protected InGameStatsManager stats;
    protected SpawnPlayers spawn;
    protected ManagerUIGamePlay ui;
    protected FinishMatchInterface finish;

    protected MatchTest()
    {
        // A single pet prefab serves every pet name. Its mesh starts with two materials, and with
        // currentPetSkin 1 SpawnAndPlayerSetup expects slot 0 to become _SkinsMaterials[1].
        GameObject pet = RegisterPrefab("Pet", () =>
        {
            GameObject go = new GameObject("Pet", typeof(NavMeshAgent), typeof(Animator), typeof(ID_Player), typeof(NavMeshAgentMove));
            PetSkinControl skins = go.AddComponent<PetSkinControl>();
            skins._MeshRenderer = Add<SkinnedMeshRenderer>("Mesh", go);
            skins._MeshRenderer.sharedMaterials = new[] { new Material(Shader.Find("Skin")), new Material(Shader.Find("Fur")) };
            skins._SkinsMaterials = new[] { new Material(Shader.Find("Skin0")), new Material(Shader.Find("Skin1")) };
            return go;
        });
        // Each entry has its own 1x1 sprite and a countdown of 15. Tests look entries up by index,
        // so the array keeps the order of InugiCodes.
        pets = DataUserVariables.InugiCodes.Select(name =>
        {
            PlayerDataPet data = ScriptableObject.CreateInstance<PlayerDataPet>();
            (data.NamePet, data.petGamePlay, data.powerUI, data.countdownTimer) = (name, pet, Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero), 15);
            return data;
        }).ToArray();
    }

    // Puts the local client (Nick) in a room with the remotes, registers the prefabs and loads the match scene of type;
    // its scripts start, and the local character spawns, on the first step.
    protected void LoadMatch(MatchTypes type, params string[] remotes)
    {
        // The address is set as the login leaves it, because the match is loaded without going
        // through the login scene.
        PlayerPrefs.SetString("MyAddress", Wallet);
        // An empty object that is wired as the bullet's DestroyBulletParticle.
        GameObject impact = RegisterPrefab("Impact", () => new GameObject());
        // The bullet flies with no gravity and has a 0.05 sphere collider, speed 50 and range 100.
        // BulletTargets places one at z 101, just past that range.
        GameObject bullet = RegisterPrefab("Bullet", () =>
        {
            BulletProjectile shot = Add<BulletProjectile>("Bullet");
            shot.gameObject.AddComponent<Rigidbody>().useGravity = false;
            shot.gameObject.AddComponent<SphereCollider>().radius = 0.05f;
            // Three TextMeshPro children hold the digits and the word. ShootingAndDamage reads the
            // first two digits as "30".
            DamageText text = Add<DamageText>("DamageText");
            (text._FirstDigit, text._SecondDigit, text._DamageWord) = (Add<TextMeshPro>("First", text), Add<TextMeshPro>("Second", text), Add<TextMeshPro>("Word", text));
            Wire(shot, ("BulletVelocity", 50f), ("DestroyBulletParticle", impact), ("_maxDistance", 100f), ("_DamageText", text.gameObject));
            return shot.gameObject;
        });
        // Both prefabs come from the same builder and differ only in the bot flag, and they share
        // the one bullet prefab.
        RegisterPrefab(Character, () => Player(false, bullet));
        RegisterPrefab("Bot1", () => Player(true, bullet));
        PhotonNetwork.NickName = Nick;
        // The client connects and creates the room before the scene exists, stepping frames until
        // each state is reached.
        PhotonNetwork.ConnectUsingSettings();
        StepUntil(() => PhotonNetwork.IsConnectedAndReady, 1);
        PhotonNetwork.CreateRoom("Match", new RoomOptions { MaxPlayers = 5 });
        StepUntil(() => PhotonNetwork.InRoom, 1);
        // Remote players join only once the room exists, so Spawn can find them by nickname in
        // PlayerList.
        foreach (string nick in remotes) PhotonHost.Join(nick);
        // Only BossFight uses the Boss scene; every other match type gets Versus.
        string scene = type == MatchTypes.BossFight ? "Boss" : "Versus";
        RegisterScene(scene, () => Build(type));
        LoadScene(scene);
    }

    /// <summary>
    /// This is valid only after the first step following LoadMatch, when SpawnPlayers has made the
    /// local character.
    /// </summary>
    protected PhotonPlayerController Local => spawn._CurrentPlayer.GetComponent<PhotonPlayerController>();

    // A remote player's character as their Instantiate and buffered setup reach this client.
    protected PhotonPlayerController Spawn(string nick, Vector3 at)
    {
        // First throws if that nick never joined. The character is instantiated as that owner.
        Player owner = PhotonNetwork.PlayerList.First(p => p.NickName == nick);
        PhotonPlayerController player = PhotonHost.Instantiate(owner, Character, at, Quaternion.identity).GetComponent<PhotonPlayerController>();
        // Passes this client's own user data. SpawnByModeAndTeam lowers the skin to 0 before
        // calling Spawn, so only Ana's character turns out white.
        player.SetupAction(settings.GetDataUser());
        return player;
    }

    /// <summary>
    /// Searches inactive children too, so parts on objects that start hidden are still found.
    /// </summary>
    protected static T Of<T>(Component player) where T : Component => player.GetComponentInChildren<T>(true);

    /// <summary>
    /// Creates every object of the match scene and sets their serialized fields. Furnish runs last
    /// so that objects a derived test adds can refer to these.
    /// </summary>
    private void Build(MatchTypes type)
    {
        GameObject local = new GameObject("LocalData") { tag = "LocalData" };
        settings = local.AddComponent<MatchSettings>();
        settings._MatchType = type;
        // The user wears skin 1 for both character and pet. SpawnAndPlayerSetup's colour checks
        // depend on these indices.
        settings.CurrentUser = new ServerManager.LoginResultData { address = Wallet, nickname = Nick };
        ServerManager.LoginResultCurrentData data = settings.CurrentUser.currentData;
        (data.currentCharacter, data.currentCharacterSkin, data.currentPet, data.currentPetSkin) = (Character, 1, Pet, 1);
        user = local.AddComponent<DataUser>();
        user.database = local.AddComponent<DatabaseManager>();
        Wire(user.database, ("dataUser", user), ("nameText", Add<TMP_InputField>("Name")), ("inputCorreoUser", Add<TMP_InputField>("Email")));
        // Both themes are built as looping clips at full volume. MatchEndAndResults expects
        // MatchTheme to stop after going back to the lobby.
        Add<AudioManager>("AudioManager").sounds = new[] { "MatchTheme", "BossTheme" }
            .Select(n => new Sound { name = n, clip = Clip(n), volume = 1, pitch = 1, loop = true }).ToArray();
        Add<Camera>("Main Camera").tag = "MainCamera";
        // A 200 by 200 box whose top face lies at y 0, so characters stand at y 0.
        // MovementAndInput expects jumps and falls to end there.
        Point("Ground", Vector3.down * 0.5f).gameObject.AddComponent<BoxCollider>().size = new Vector3(200, 1, 200);

        GameObject canvas = Go("CanvasPlayer");
        ui = canvas.AddComponent<ManagerUIGamePlay>();
        // _MenuObject and _LoadingMenu start inactive, which InMatchMenu checks before pausing and
        // leaving.
        Wire(ui, ("cam", Add<Camera>("MenuCamera", canvas)), ("img", Add<RawImage>("MenuImage", canvas)), ("imgHealth", Add<Image>("Health", canvas)),
            ("imgShield", Add<Image>("Shield", canvas)), ("imgPowerPet", Add<Image>("PowerFill", canvas)), ("textCurrentWeapon", Text("Weapon", canvas)),
            ("textCurrentAmmount", Text("Rounds", canvas)), ("textKDA", Text("KDA", canvas)), ("textScore", Text("Score", canvas)),
            ("buttonPowerPet", Add<Button>("Power", canvas).gameObject), ("_MenuObject", Go("Menu", canvas, false)), ("_LoadingMenu", Go("Loading", canvas, false)));
        // buttonPowerPet is wired as a GameObject, so its Image is added afterwards.
        ui.buttonPowerPet.AddComponent<Image>();
        canvas.AddComponent<CursorManager>();
        match = Add<MatchManager>("MatchManager");
        // Passing null as the parent puts the score banner at the scene root, and it starts
        // inactive.
        Wire(match, ("_ControlPoint", Go("ControlPoint")), ("ScoreObject", Go("ScoreBanner", null, false)), ("_ManagerUIGamePlay", ui), ("_ScoreSound", Clip("Score")));
        stats = Add<InGameStatsManager>("Stats");
        Wire(stats, ("_MatchManager", match), ("_ManagerUIGamePlay", ui));
        finish = canvas.AddComponent<FinishMatchInterface>();
        Wire(finish, ("_InGameStatsManager", stats), ("_ResultsUI", Go("Results", canvas, false)), ("_GoBackButton", Go("Back", canvas, false)),
            ("_MainResultText", Text("Result", canvas)), ("win", Go("Win", canvas, false)), ("lose", Go("Lose", canvas, false)), ("fatherPlayers", Go("Rows", canvas).transform),
            ("prefabPlayer", RegisterPrefab("Row", () =>
            {
                // Each of the six text fields is a child named after the field. MatchEndAndResults
                // reads four of them from each row.
                ScoreDataPlayer row = Add<ScoreDataPlayer>("Row");
                return Wire(row, new[] { "_nickName", "_KillsText", "_DamageText", "_AssistanceText", "_HeadshotText", "_DeathText" }
                    .Select(f => (f, (object)Text(f, row))).ToArray()).gameObject;
            })));
        SoundManager sounds = Add<SoundManager>("SoundManager");
        sounds._AudioSource = sounds.gameObject.AddComponent<AudioSource>();
        // MatchTests.Played finds played sounds by searching for instances of this prefab.
        sounds._SoundPrefab = RegisterPrefab("Sound", () =>
        {
            SoundObject sound = Add<SoundObject>("Sound");
            sound._AudioPlayer = sound.gameObject.AddComponent<AudioSource>();
            return sound.gameObject;
        });
        spawn = Add<SpawnPlayers>("SpawnPlayers");
        // Each group gets one point. The boss point is at z 20 and the enemy point at (5, 0, 20).
        Wire(spawn, ("_NeutralPoints", new[] { Point("Neutral", Neutral) }), ("_TeamOnePoints", new[] { Point("TeamOne", TeamOne) }),
            ("_TeamTwoPoints", new[] { Point("TeamTwo", TeamTwo) }), ("_BossSpawnPoint", Point("Boss", new Vector3(0, 0, 20))),
            ("_EnemySpawnPoints", new[] { Point("Enemy", new Vector3(5, 0, 20)) }));
        Furnish(type);
    }

    // Adds a derived test's objects to the scene as it is built (before anything wakes).
    protected virtual void Furnish(MatchTypes type) { }

    // Adds a derived test's parts to the character and bot prefabs as they are built.
    protected virtual void Equip(GameObject root, bool bot) { }

    /// <summary>
    /// Builds one character. The root holds the PhotonView and the networked managers, and a child
    /// named Body holds the controller, animator, input and combat parts. The cameras and HUD hang
    /// off the root. Equip runs before the bot-only parts are added.
    /// </summary>
    private GameObject Player(bool bot, GameObject bullet)
    {
        GameObject root = new GameObject { tag = "PlayerPhotonView" }, body = Go("Body", root);
        // On adds a component to Body, while Add<T>(name, root) creates a named child. The
        // difference decides where GetComponentInChildren finds each part.
        T On<T>() where T : Component => body.AddComponent<T>();
        // Body is root's first child, which SpawnAndPlayerSetup expects as the pet's playerFriend.
        body.tag = "Player";
        PhotonView view = root.AddComponent<PhotonView>();
        PhotonPlayerController player = root.AddComponent<PhotonPlayerController>();
        PlayerConfig config = root.AddComponent<PlayerConfig>();
        WeaponManager weapons = root.AddComponent<WeaponManager>();
        PetPower power = root.AddComponent<PetPower>();
        PlayerFlagManager flags = root.AddComponent<PlayerFlagManager>();
        CharacterController controller = On<CharacterController>();
        // A centre one unit up with the default height of 2 puts the capsule's bottom at the
        // body's origin, which lands on the ground's top face at y 0.
        controller.center = Vector3.up;
        // There are two animators: the body's drives movement, and CameraAnimator is wired as both
        // aimLayer and camAnimator.
        Animator animator = On<Animator>(), aim = Add<Animator>("CameraAnimator", root);
        InputReader reader = On<InputReader>();
        Health health = On<Health>();
        CharacterMotion motion = On<CharacterMotion>();
        CharacterFire fire = On<CharacterFire>();
        WeaponSystem system = On<WeaponSystem>();
        ShotControl shot = On<ShotControl>();
        RagdollActivation ragdoll = On<RagdollActivation>();
        On<ID_Player>();
        // The body hitbox sits at height 1 with radius 0.4, and the head at 1.7 with radius 0.2
        // and flagged as the head. ShootingAndDamage hits each once and counts one headshot.
        Hitbox(body, "Hitbox", 1, 0.4f, false);
        Hitbox(body, "Head", 1.7f, 0.2f, true);
        // The camera sits at eye height, at (0, 1.6, 0) from the body.
        Transform muzzle = Point("Muzzle", new Vector3(0, 1.5f, 0.6f), body), eyes = Point("Eyes", new Vector3(0, 1.6f, 0), body);
        InputLocal input = Wire(Add<InputLocal>("Input", body), ("inputReader", reader));
        Camera cam = Add<Camera>("Camera", root);
        cam.gameObject.AddComponent<AudioListener>();
        cam.transform.localPosition = eyes.localPosition;
        CinemachineVirtualCamera vcam = Add<CinemachineVirtualCamera>("CM", root);
        vcam.AddCinemachineComponent<CinemachinePOV>();
        Wire(vcam.gameObject.AddComponent<CustomInputCinemachine>(), ("inputs", reader));
        // AimPoint lies 50 units ahead of the camera. CamerasAndPlainController expects the cross
        // there until a wall comes in between.
        Wire(Add<CrossTarget>("Cross", root), ("cam", cam), ("aimPos", Point("AimPoint", Vector3.forward * 50, cam)));

        // Each gun gets a Model child and its own recoil tied to the virtual camera. The rifle
        // starts active and the pistol inactive.
        WeaponFire Gun(string name, bool active)
        {
            WeaponFire gun = Add<WeaponFire>(name, body);
            Go("Model", gun);
            Wire(gun, ("photonPlayerController", player), ("shotControl", shot), ("weaponSystem", system),
                ("recoil", Wire(gun.gameObject.AddComponent<WeaponRecoil>(), ("playerCamera", vcam), ("duration", 0.1f))));
            gun.gameObject.SetActive(active);
            return gun;
        }
        Wire(system, ("weaponRifle", Gun("Rifle", true)), ("weaponPistol", Gun("Pistol", false)), ("animator", animator),
            ("animatorEvent", On<AnimatorEventReciber>()), ("inputs", reader), ("photonPlayerController", player));
        // Seven stats objects, with index 4 marked as the shotgun; the current stats start at
        // index 0.
        weapons._Weapons = Enumerable.Range(0, 7).Select(i => Add<PlayerStats>("Weapon" + i, root)).ToArray();
        weapons._Weapons[4].WeaponType = WeaponType.ShotGun;
        weapons._CurrentStats = weapons._Weapons[0];
        Wire(shot, ("BulletPrefab", bullet), ("Shoot_Position", muzzle), ("_HealthManager", health), ("_WeaponSystem", system),
            ("_PhotonPlayerController", player), ("_WeaponManager", weapons), ("_GuideCamera", cam.transform));
        Wire(health, ("photonPlayerController", player), ("_PlayerConfig", config), ("_DamageSound", hitSound), ("_DeathSound", deathSound), ("anim", animator));
        // A mask of -1 sets every bit, so every layer counts for the motion's layer checks.
        Wire(motion, ("cameraPlayer", cam), ("cinemachineCameraManager", vcam.gameObject), ("characterController", controller), ("aimLayer", aim),
            ("photonPlayerController", player), ("distanceToJump", 1.1f), ("inputReader", reader), ("layerMask", (LayerMask)(-1)));
        Wire(fire, ("inputReader", reader), ("aimLayer", Add<Rig>("Rig", body)), ("camAnimator", aim), ("weaponSystem", system));
        Wire(On<ResetValues>(), ("characterHealth", health), ("ragdoll", ragdoll), ("weaponFireRifle", system.weaponRifle), ("weaponFirePistol", system.weaponPistol));
        Wire(ragdoll, ("anim", animator), ("characterController", controller), ("characteMotion", motion), ("characterFire", fire), ("health", health));
        Wire(reader, ("_PhotonPlayerController", player), ("weaponSystem", system));
        Wire(Add<UiReader>("Hud", root), ("waepon", system), ("health", health), ("ammoText", Add<Text>("Ammo", root)), ("healthText", Add<Text>("HealthText", root)));
        Wire(player, ("_View", view), ("_PlayerNameText", Add<TextMeshPro>("Name", root)), ("_WeaponFire", system.weaponRifle),
            ("_ShotControl", shot), ("_HealthManager", health), ("_FlagManager", flags), ("_PetPower", power), ("_InputLocal", input), ("_PlayerInput", input.gameObject),
            ("_PlayerConfig", config), ("_WeaponSystem", system), ("iconMap", Go("MapIcon", root, false)), ("_IsABot", bot));
        PlayerDataCharacter look = ScriptableObject.CreateInstance<PlayerDataCharacter>();
        look.CharacterColor = new[] { Color.white, Color.yellow };
        // The array assigned to the body's renderer is also what the config receives. With skin 1
        // SpawnAndPlayerSetup expects yellow, index 1 of CharacterColor, and with skin 0 the
        // colour is white.
        Wire(config, ("PetSpawnPoint", Point("PetSpawn", new Vector3(1, 0, -1), root)), ("CharacterMaterial", On<SkinnedMeshRenderer>().sharedMaterials = new[] { new Material(Shader.Find("Character")) }),
            ("playerDataCharacter", look), ("playerDataPet", pets), ("_petPower", power));
        // The nested Go calls create PowerMarker with a Marker child inside it, and
        // .transform.parent.gameObject hands back PowerMarker as the reference.
        Wire(power, ("_InputReader", reader), ("_PlayerHealth", health), ("_PhotonPlayerController", player), ("reference", Go("Marker", Go("PowerMarker", root)).transform.parent.gameObject),
            ("cam", cam), ("_petDataPower", pets));
        // The flag is kinematic with its collider off and the whole object inactive, and both team
        // flags under it start hidden.
        FlagItem flag = Add<FlagItem>("Flag", root);
        Wire(flag, ("_Rigidbody", flag.gameObject.AddComponent<Rigidbody>()), ("_Collider", flag.gameObject.AddComponent<BoxCollider>()), ("_PlayerFlagManager", flags));
        (flag._Rigidbody.isKinematic, flag._Collider.enabled) = (true, false);
        Wire(flags, ("_PhotonPlayerController", player), ("_FlagItem", flag), ("_FlagOnPlayer", flag.gameObject),
            ("_FlagObject", new[] { Go("TeamOneFlag", flag, false), Go("TeamTwoFlag", flag, false) }));
        flag.gameObject.SetActive(false);
        // Equip runs before the bot branch, so players and bots reach it with the same parts.
        Equip(root, bot);
        // Player characters stop here; only Bot1 gets navigation and the AI parts.
        if (!bot) return root;
        // Bots stop 2 units short of their target. BotsHuntAndShoot expects them within 3.1.
        On<NavMeshAgent>().stoppingDistance = 2;
        Wire(On<AiLocomotion>(), ("RayVisionPos", eyes), ("FirePos", muzzle), ("angleToSeePlayer", 90f), ("_Health", health), ("_PhotonPlayerController", player));
        Wire(On<AiShooting>(), ("_PhotonPlayerController", player), ("_ShotControl", shot), ("_Health", health), ("_GunPoint", muzzle),
            ("_Camera", cam.transform), ("_CameraGuide", eyes));
        Wire(On<AiTaskManager>(), ("_PhotonPlayerController", player));
        return root;
    }

    /// <summary>
    /// Each hitbox is its own child, holding a sphere tagged BulletTarget and a BulletTarget
    /// component.
    /// </summary>
    private static void Hitbox(GameObject body, string name, float height, float radius, bool head)
    {
        SphereCollider box = Add<SphereCollider>(name, body);
        (box.tag, box.center, box.radius) = ("BulletTarget", Vector3.up * height, radius);
        Wire(box.gameObject.AddComponent<BulletTarget>(), ("_IsHead", head));
    }

    // Sets the fields of target as the scene file would.
    protected static T Wire<T>(T target, params (string field, object value)[] fields)
    {
        // Pairs are applied in order, so a later pair for the same field wins. Returning target
        // lets the calls nest inside other expressions.
        foreach ((string field, object value) in fields) Set(target, field, value);
        return target;
    }

    /// <summary>
    /// A one-second mono clip: 44100 samples at 44100 Hz, not streamed.
    /// </summary>
    protected static AudioClip Clip(string name) => AudioClip.Create(name, 44100, 1, 44100, false);

    private static TextMeshProUGUI Text(string name, object parent) => Add<TextMeshProUGUI>(name, parent);

    /// <summary>
    /// The position is local, so it is relative to the parent when one is given. For example,
    /// Muzzle sits at (0, 1.5, 0.6) from the body.
    /// </summary>
    private static Transform Point(string name, Vector3 at, object parent = null)
    {
        Transform point = Go(name, parent).transform;
        point.localPosition = at;
        return point;
    }
}
