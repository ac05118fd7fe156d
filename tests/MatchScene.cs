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

public abstract class MatchTest : ServicesTest
{
    protected const string Character = "Blaze", Nick = "River";
    protected static readonly Vector3 Neutral = Vector3.zero, TeamOne = new Vector3(-10, 0, 0), TeamTwo = new Vector3(10, 0, 0);

    /// <summary>One entry per pet name (DataUserVariables.InugiCodes), each with the pet prefab; the user has Pet.</summary>
    protected readonly PlayerDataPet[] pets;
    protected readonly AudioClip hitSound = Clip("Hit"), deathSound = Clip("Death");
    protected string Pet = "Tierra";
    private readonly GameObject bullet;
    internal readonly ArrayList players = ScriptableObject.CreateInstance<ArrayList>(); // the list each character joins
    protected MatchSettings settings;
    protected DataUser user;
    protected MatchManager match;
    protected InGameStatsManager stats;
    protected SpawnPlayers spawn;
    protected ManagerUIGamePlay ui;
    protected FinishMatchInterface finish;

    protected MatchTest()
    {
        PlayerPrefs.SetString("MyAddress", Wallet);
        GameObject pet = EngineHost.RegisterPrefab("Pet", PetPrefab);
        pets = DataUserVariables.InugiCodes.Select(name =>
        {
            PlayerDataPet data = ScriptableObject.CreateInstance<PlayerDataPet>();
            (data.NamePet, data.petGamePlay, data.powerUI, data.countdownTimer) = (name, pet, Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), Vector2.zero), 15);
            return data;
        }).ToArray();
        GameObject impact = EngineHost.RegisterPrefab("Impact", () => new GameObject());
        bullet = EngineHost.RegisterPrefab("Bullet", () =>
        {
            BulletProjectile shot = Add<BulletProjectile>("Bullet");
            shot.gameObject.AddComponent<Rigidbody>().useGravity = false;
            shot.gameObject.AddComponent<SphereCollider>().radius = 0.05f;
            (shot.BulletVelocity, shot.DestroyBulletParticle) = (50, impact);
            Set(shot, "_maxDistance", 100f);
            return shot.gameObject;
        });
        EngineHost.RegisterPrefab(Character, () => Player(false));
        EngineHost.RegisterPrefab("Bot1", () => Player(true));
    }

    /// <summary>Puts the local client (Nick) in a room with the <paramref name="remotes"/>, and loads the match scene of
    /// <paramref name="type"/>; its scripts start, and the local character spawns, on the first step.</summary>
    protected void LoadMatch(MatchTypes type, params string[] remotes)
    {
        PhotonNetwork.NickName = Nick;
        PhotonNetwork.ConnectUsingSettings();
        EngineHost.StepUntil(() => PhotonNetwork.IsConnectedAndReady, 1);
        PhotonNetwork.CreateRoom("Match", new RoomOptions { MaxPlayers = 5 });
        EngineHost.StepUntil(() => PhotonNetwork.InRoom, 1);
        foreach (string nick in remotes) PhotonHost.Join(nick);
        string scene = type == MatchTypes.BossFight ? "Boss" : "Versus";
        EngineHost.RegisterScene(scene, () => Build(type));
        EngineHost.LoadScene(scene);
    }

    protected PhotonPlayerController Local => spawn._CurrentPlayer.GetComponent<PhotonPlayerController>();

    /// <summary>A remote player's character as their Instantiate and buffered setup reach this client.</summary>
    protected PhotonPlayerController Spawn(string nick, Vector3 at)
    {
        Player owner = PhotonNetwork.PlayerList.First(p => p.NickName == nick);
        PhotonPlayerController player = PhotonHost.Instantiate(owner, Character, at, Quaternion.identity).GetComponent<PhotonPlayerController>();
        player.SetupAction(settings.GetDataUser());
        return player;
    }

    protected static T Of<T>(Component player) where T : Component => player.GetComponentInChildren<T>(true);

    private void Build(MatchTypes type)
    {
        GameObject local = new GameObject("LocalData") { tag = "LocalData" };
        settings = local.AddComponent<MatchSettings>();
        settings._MatchType = type;
        settings.CurrentUser = new ServerManager.LoginResultData { address = Wallet, nickname = Nick };
        ServerManager.LoginResultCurrentData data = settings.CurrentUser.currentData;
        (data.currentCharacter, data.currentCharacterSkin, data.currentPet, data.currentPetSkin) = (Character, 1, Pet, 1);
        user = local.AddComponent<DataUser>();
        user.database = local.AddComponent<DatabaseManager>();
        (user.database.dataUser, user.database.nameText, user.database.inputCorreoUser) = (user, Add<TMP_InputField>("Name"), Add<TMP_InputField>("Email"));
        Add<AudioManager>("AudioManager").sounds = new[] { "MatchTheme", "BossTheme" }
            .Select(n => new Sound { name = n, clip = Clip(n), volume = 1, pitch = 1, loop = true }).ToArray();
        Add<BoxCollider>("Ground").size = new Vector3(200, 1, 200);
        GameObject.Find("Ground").transform.position = Vector3.down * 0.5f;

        GameObject canvas = Go("CanvasPlayer");
        ui = canvas.AddComponent<ManagerUIGamePlay>();
        Set(ui, "cam", Add<Camera>("MenuCamera", canvas));
        Set(ui, "img", Add<RawImage>("MenuImage", canvas));
        (ui.imgHealth, ui.imgShield, ui.imgPowerPet) = (Add<Image>("Health", canvas), Add<Image>("Shield", canvas), Add<Image>("PowerFill", canvas));
        (ui.textCurrentWeapon, ui.textCurrentAmmount, ui.textKDA, ui.textScore) = (Text("Weapon", canvas), Text("Rounds", canvas), Text("KDA", canvas), Text("Score", canvas));
        ui.buttonPowerPet = Add<Button>("Power", canvas).gameObject;
        ui.buttonPowerPet.AddComponent<Image>();
        (ui._MenuObject, ui._LoadingMenu) = (Go("Menu", canvas, false), Go("Loading", canvas, false));
        canvas.AddComponent<CursorManager>();

        match = Add<MatchManager>("MatchManager");
        (match._ControlPoint, match.ScoreObject) = (Go("ControlPoint"), Go("ScoreBanner", null, false));
        Set(match, "_ManagerUIGamePlay", ui);
        stats = Add<InGameStatsManager>("Stats");
        Set(stats, "_MatchManager", match);
        Set(stats, "_ManagerUIGamePlay", ui);

        finish = canvas.AddComponent<FinishMatchInterface>();
        (finish._InGameStatsManager, finish._ResultsUI, finish._GoBackButton) = (stats, Go("Results", canvas, false), Go("Back", canvas, false));
        (finish._MainResultText, finish.win, finish.lose) = (Text("Result", canvas), Go("Win", canvas, false), Go("Lose", canvas, false));
        finish.fatherPlayers = Go("Rows", canvas).transform;
        finish.prefabPlayer = EngineHost.RegisterPrefab("Row", () =>
        {
            ScoreDataPlayer row = Add<ScoreDataPlayer>("Row");
            (row._nickName, row._KillsText, row._DamageText) = (Text("Nick", row), Text("Kills", row), Text("Damage", row));
            (row._AssistanceText, row._HeadshotText, row._DeathText) = (Text("Assists", row), Text("Headshots", row), Text("Deaths", row));
            return row.gameObject;
        });

        SoundManager sounds = Add<SoundManager>("SoundManager");
        sounds._AudioSource = sounds.gameObject.AddComponent<AudioSource>();
        sounds._SoundPrefab = EngineHost.RegisterPrefab("Sound", () =>
        {
            SoundObject sound = Add<SoundObject>("Sound");
            sound._AudioPlayer = sound.gameObject.AddComponent<AudioSource>();
            return sound.gameObject;
        });

        spawn = Add<SpawnPlayers>("SpawnPlayers");
        spawn._NeutralPoints = new[] { Go("Neutral").transform };
        (spawn._TeamOnePoints, spawn._TeamTwoPoints) = (new[] { Go("TeamOne").transform }, new[] { Go("TeamTwo").transform });
        spawn._TeamOnePoints[0].position = TeamOne;
        spawn._TeamTwoPoints[0].position = TeamTwo;
        spawn._BossSpawnPoint = Go("Boss").transform;
        spawn._BossSpawnPoint.position = new Vector3(0, 0, 20);
        spawn._EnemySpawnPoints = new[] { Go("Enemy").transform };
        spawn._EnemySpawnPoints[0].position = new Vector3(5, 0, 20);
    }

    private GameObject Player(bool bot)
    {
        GameObject root = new GameObject { tag = "PlayerPhotonView" };
        PhotonView view = root.AddComponent<PhotonView>();
        PhotonPlayerController player = root.AddComponent<PhotonPlayerController>();
        PlayerConfig config = root.AddComponent<PlayerConfig>();
        WeaponManager weapons = root.AddComponent<WeaponManager>();
        PetPower power = root.AddComponent<PetPower>();
        PlayerFlagManager flags = root.AddComponent<PlayerFlagManager>();

        GameObject body = Go("Body", root);
        body.tag = "Player";
        CharacterController controller = body.AddComponent<CharacterController>();
        controller.center = Vector3.up;
        Animator animator = body.AddComponent<Animator>();
        InputReader reader = body.AddComponent<InputReader>();
        Health health = body.AddComponent<Health>();
        CharacterMotion motion = body.AddComponent<CharacterMotion>();
        CharacterFire fire = body.AddComponent<CharacterFire>();
        WeaponSystem system = body.AddComponent<WeaponSystem>();
        AnimatorEventReciber events = body.AddComponent<AnimatorEventReciber>();
        ShotControl shot = body.AddComponent<ShotControl>();
        ResetValues reset = body.AddComponent<ResetValues>();
        RagdollActivation ragdoll = body.AddComponent<RagdollActivation>();
        body.AddComponent<ID_Player>();
        Set(body.AddComponent<AddObjectArray>(), "arrayList", players);
        Hitbox(body, "Hitbox", 1, 0.4f, false);
        Hitbox(body, "Head", 1.7f, 0.2f, true);
        Transform muzzle = Go("Muzzle", body).transform, eyes = Go("Eyes", body).transform;
        (muzzle.localPosition, eyes.localPosition) = (new Vector3(0, 1.5f, 0.6f), new Vector3(0, 1.6f, 0));
        InputLocal input = Add<InputLocal>("Input", body);
        Set(input, "inputReader", reader);

        Camera cam = Add<Camera>("Camera", root);
        cam.gameObject.AddComponent<AudioListener>();
        cam.transform.localPosition = new Vector3(0, 1.6f, 0);
        CinemachineVirtualCamera vcam = Add<CinemachineVirtualCamera>("CM", root);
        vcam.AddCinemachineComponent<CinemachinePOV>();
        Set(vcam.gameObject.AddComponent<CustomInputCinemachine>(), "inputs", reader);
        Animator aim = Add<Animator>("CameraAnimator", root);
        CrossTarget cross = Add<CrossTarget>("Cross", root);
        (cross.cam, cross.aimPos) = (cam, Go("AimPoint", cam).transform);
        cross.aimPos.localPosition = Vector3.forward * 50;

        WeaponFire Gun(string name, bool active)
        {
            WeaponFire gun = Add<WeaponFire>(name, body);
            Go("Model", gun);
            Set(gun, "photonPlayerController", player);
            Set(gun, "shotControl", shot);
            (gun.weaponSystem, gun.recoil) = (system, gun.gameObject.AddComponent<WeaponRecoil>());
            (gun.recoil.playerCamera, gun.recoil.duration) = (vcam, 0.1f);
            gun.gameObject.SetActive(active);
            return gun;
        }
        (system.weaponRifle, system.weaponPistol, system.animator, system.animatorEvent, system.inputs) = (Gun("Rifle", true), Gun("Pistol", false), animator, events, reader);
        Set(system, "photonPlayerController", player);
        weapons._Weapons = Enumerable.Range(0, 7).Select(i => Add<PlayerStats>("Weapon" + i, root)).ToArray();
        weapons._Weapons[4].WeaponType = WeaponType.ShotGun;
        weapons._CurrentStats = weapons._Weapons[0];
        shot.BulletPrefab = bullet;
        shot.Shoot_Position = muzzle;
        foreach ((string field, object value) in new (string, object)[] { ("_HealthManager", health), ("_WeaponSystem", system),
            ("_PhotonPlayerController", player), ("_WeaponManager", weapons), ("_GuideCamera", cam.transform) }) Set(shot, field, value);

        Set(health, "photonPlayerController", player);
        Set(health, "_PlayerConfig", config);
        Set(health, "_DamageSound", hitSound);
        Set(health, "_DeathSound", deathSound);
        health.anim = animator;
        foreach ((string field, object value) in new (string, object)[] { ("cameraPlayer", cam), ("cinemachineCameraManager", vcam.gameObject),
            ("characterController", controller), ("aimLayer", aim), ("photonPlayerController", player), ("distanceToJump", 1.1f) }) Set(motion, field, value);
        (motion.inputReader, motion.layerMask) = (reader, -1);
        fire.inputReader = reader;
        Set(fire, "aimLayer", Add<Rig>("Rig", body));
        Set(fire, "camAnimator", aim);
        Set(fire, "weaponSystem", system);
        (reset.characterHealth, reset.ragdoll, reset.weaponFireRifle, reset.weaponFirePistol) = (health, ragdoll, system.weaponRifle, system.weaponPistol);
        (ragdoll.anim, ragdoll.characterController, ragdoll.characteMotion, ragdoll.characterFire, ragdoll.health) = (animator, controller, motion, fire, health);
        Set(reader, "_PhotonPlayerController", player);
        Set(reader, "weaponSystem", system);
        UiReader hud = Add<UiReader>("Hud", root);
        (hud.waepon, hud.health, hud.ammoText, hud.healthText) = (system, health, Add<Text>("Ammo", hud), Add<Text>("HealthText", hud));

        foreach ((string field, object value) in new (string, object)[] { ("_View", view), ("_PlayerNameText", Add<TextMeshPro>("Name", root)),
            ("_WeaponFire", system.weaponRifle), ("_ShotControl", shot), ("_HealthManager", health), ("_FlagManager", flags), ("_PetPower", power),
            ("_InputLocal", input), ("_PlayerInput", input.gameObject), ("_PlayerConfig", config), ("_WeaponSystem", system),
            ("iconMap", Go("MapIcon", root, false)), ("_IsABot", bot) }) Set(player, field, value);
        config.PetSpawnPoint = Go("PetSpawn", root).transform;
        config.PetSpawnPoint.localPosition = new Vector3(1, 0, -1);
        config.CharacterMaterial = new[] { new Material(Shader.Find("Character")) };
        config.playerDataCharacter = ScriptableObject.CreateInstance<PlayerDataCharacter>();
        config.playerDataCharacter.CharacterColor = new[] { Color.white, Color.yellow };
        (config.playerDataPet, config._petPower) = (pets, power);
        Set(power, "_InputReader", reader);
        Set(power, "_PlayerHealth", health);
        Set(power, "_PhotonPlayerController", player);
        (power.reference, power.cam, power._petDataPower) = (Go("PowerMarker", root), cam, pets);
        Go("Marker", power.reference);
        Set(flags, "_PhotonPlayerController", player);
        flags._FlagItem = Add<FlagItem>("Flag", root);
        (flags._FlagItem._Rigidbody, flags._FlagItem._Collider, flags._FlagItem._PlayerFlagManager) =
            (flags._FlagItem.gameObject.AddComponent<Rigidbody>(), flags._FlagItem.gameObject.AddComponent<BoxCollider>(), flags);
        (flags._FlagItem._Rigidbody.isKinematic, flags._FlagItem._Collider.enabled) = (true, false);
        (flags._FlagOnPlayer, flags._FlagObject) = (Go("FlagOnPlayer", root, false), new[] { Go("TeamOneFlag", root, false), Go("TeamTwoFlag", root, false) });
        if (!bot) return root;

        body.AddComponent<NavMeshAgent>().stoppingDistance = 2;
        AiLocomotion walk = body.AddComponent<AiLocomotion>();
        AiShooting aiming = body.AddComponent<AiShooting>();
        Set(body.AddComponent<AiTaskManager>(), "_PhotonPlayerController", player);
        (walk.RayVisionPos, walk.FirePos, walk.angleToSeePlayer) = (eyes, muzzle, 90);
        Set(walk, "_Health", health);
        Set(walk, "_PhotonPlayerController", player);
        foreach ((string field, object value) in new (string, object)[] { ("_PhotonPlayerController", player), ("_ShotControl", shot),
            ("_Health", health), ("_GunPoint", muzzle), ("_Camera", cam.transform), ("_CameraGuide", eyes) }) Set(aiming, field, value);
        return root;
    }

    private static void Hitbox(GameObject body, string name, float height, float radius, bool head)
    {
        SphereCollider box = Add<SphereCollider>(name, body);
        (box.tag, box.center, box.radius) = ("BulletTarget", Vector3.up * height, radius);
        Set(box.gameObject.AddComponent<BulletTarget>(), "_IsHead", head);
    }

    private static GameObject PetPrefab()
    {
        GameObject pet = new GameObject("Pet", typeof(NavMeshAgent), typeof(Animator), typeof(ID_Player), typeof(NavMeshAgentMove));
        PetSkinControl skins = pet.AddComponent<PetSkinControl>();
        skins._MeshRenderer = Add<SkinnedMeshRenderer>("Mesh", pet);
        skins._MeshRenderer.sharedMaterials = new[] { new Material(Shader.Find("Skin")), new Material(Shader.Find("Fur")) };
        skins._SkinsMaterials = new[] { new Material(Shader.Find("Skin0")), new Material(Shader.Find("Skin1")) };
        return pet;
    }

    protected static AudioClip Clip(string name) => AudioClip.Create(name, 44100, 1, 44100, false);

    private static TextMeshProUGUI Text(string name, object parent) => Add<TextMeshProUGUI>(name, parent);

    protected static GameObject Go(string name, object parent = null, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent((parent as Component)?.transform ?? (parent as GameObject)?.transform);
        go.SetActive(active);
        return go;
    }

    protected static T Add<T>(string name, object parent = null) where T : Component => Go(name, parent).AddComponent<T>();
}
