/*
 * Tests the character, pet and weapon menus, the weapon customization and match setup screens, and
 * the options menu, each inside a scene run by EngineHost. Scene builds a LocalData object with
 * MatchSettings, ServerManager, DataUser and DatabaseManager, lets a callback wire the menu under
 * test, and steps one frame. Each test then calls the menus' button methods. It checks which
 * children are active, preview sprites, renderer materials, PlayerPrefs and MatchSettings, and the
 * JSON text that Get returns. Saves land asynchronously, so every check against stored JSON polls
 * with Until. The tests rely on PlayerPrefs and stored JSON surviving EngineHost.Reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using Xunit;

// Jobs 14 to 18 as the menu scene holds them: prefab buttons read by child index, preview holders, blank art.
public class MenuTests : ServicesTest
{
    /// <summary>
    /// Path given to Get to read the saved JSON of the account Scene selects. Tests look for quoted
    /// key and value fragments in its text rather than parsing it.
    /// </summary>
    private const string Store = "/ana1mail4com.json";
    /// <summary>
    /// Three materials that every gun and pet model gets as _SkinsMaterials and every character
    /// prefab gets as sharedMaterials. Assertions compare them by reference, so selecting skin n is
    /// expected to put mats[n] on the renderer.
    /// </summary>
    private readonly Material[] mats = Array.ConvertAll(new int[3], _ => new Material(Shader.Find("Blank")));

    /// <summary>
    /// new int[n] only fixes the length, and each element comes from its own Sprite.Create call, so
    /// the sprites can be told apart with Assert.Same.
    /// </summary>
    private static Sprite[] Sprites(int n) => Array.ConvertAll(new int[n], _ => Sprite.Create(null, default, default));

    /// <summary>
    /// Builds a GameObject named after the component type, or "Node" when type is null, and adds
    /// that component. Transform is skipped because every GameObject already has one. Children are
    /// parented in argument order, so their place in the params list fixes the index that later
    /// GetChild calls read.
    /// </summary>
    private static GameObject Node(Type type, params GameObject[] children)
    {
        GameObject go = new GameObject(type?.Name ?? "Node");
        if (type != null && type != typeof(Transform)) go.AddComponent(type);
        foreach (GameObject child in children) child.transform.SetParent(go.transform);
        return go;
    }

    /// <summary>
    /// Inactive node. Cards and skin entries carry one as a marker, which the menus switch on for
    /// the chosen entry and On detects through activeSelf.
    /// </summary>
    private static GameObject Hidden(Type type = null)
    {
        GameObject go = Node(type);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// A fresh node holding one component of type T, returned as that component.
    /// </summary>
    private static T Make<T>() where T : Component => Node(typeof(T)).GetComponent<T>();

    /// <summary>
    /// Each element is a separate object, because the lambda runs once per slot.
    /// </summary>
    private static T[] Many<T>(int n) where T : Component => Array.ConvertAll(new int[n], _ => Make<T>());

    private static GameObject[] Objects(int n) => Array.ConvertAll(new int[n], _ => Node(null));

    /// <summary>
    /// Card layout: the root carries the button type, child 1 is an Image, child 2 holds two texts
    /// (the second is the name label), and child 3 is the hidden selection marker.
    /// </summary>
    private static GameObject Card(Type button) =>
        Node(button, Node(null), Node(typeof(Image)), Node(null, Node(typeof(TextMeshProUGUI)), Node(typeof(TextMeshProUGUI))), Hidden());

    /// <summary>
    /// Reads the name label of a Card. Weapon buttons use another layout, so WeaponCustomization
    /// reads their text from child 1 directly.
    /// </summary>
    private static string Name(Transform card) => card.GetChild(2).GetChild(1).GetComponent<TextMeshProUGUI>().text;

    /// <summary>
    /// Returns the indices of active children of list. When mark is 0 or more, it tests each
    /// child's mark-th child instead. Example: a card list where only the second card's marker
    /// (child 3) is on yields On(list, 3) == {1}. The default -1 tests the children themselves, as
    /// done for the filtered pet list and for the weapon stands.
    /// </summary>
    private static int[] On(Transform list, int mark = -1) => Enumerable.Range(0, list.childCount)
        .Where(i => (mark < 0 ? list.GetChild(i) : list.GetChild(i).GetChild(mark)).gameObject.activeSelf).ToArray();

    /// <summary>
    /// First material of the Renderer on the model's own object.
    /// </summary>
    private static Material Skin(Component model) => model.GetComponent<Renderer>().sharedMaterial;

    /// <summary>
    /// True only where an image's color equals Color.white exactly; white is what the tests expect
    /// on a selected button.
    /// </summary>
    private static bool[] Marks(Image[] buttons) => Array.ConvertAll(buttons, b => b.color == Color.white);

    // The menu on its own object, wired as the scene file wires it, beside LocalData with the account it saves through
    // and the pets the player owns; then one frame.
    private static T Scene<T>(Action<T> wire, params string[] pets) where T : Component
    {
        T menu = null;
        // Set before the build so the account that the scene loads and saves is already chosen
        // when its components first run.
        PlayerPrefs.SetString("Correo", "ana@mail.com");
        EngineHost.Build(() =>
        {
            // This MatchSettings is the one the Settings property finds later. Its CurrentUser's
            // pet list is the set of pets the player owns.
            GameObject local = new GameObject("LocalData", typeof(MatchSettings), typeof(ServerManager)) { tag = "LocalData" };
            // Owned pets are passed as given. The pet test passes " dragon" and still expects the
            // Dragon card shown, so the match is expected to ignore case and surrounding spaces.
            local.GetComponent<MatchSettings>().CurrentUser.totalItems.pets = pets;
            DataUser user = local.AddComponent<DataUser>();
            user.database = local.AddComponent<DatabaseManager>();
            (user.database.dataUser, user.database.nameText, user.database.inputCorreoUser) = (user, Make<TMP_InputField>(), Make<TMP_InputField>());
            // menu is assigned before wire runs, so the callback receives the new component.
            // Running inside Build, after LocalData exists, lets callbacks reach Settings and
            // FindObjectOfType<DataUser>.
            wire(menu = Make<T>());
        });
        // One frame before returning, so the tests find lists and previews already built.
        EngineHost.Step();
        return menu;
    }

    /// <summary>
    /// Looked up on each access, so after EngineHost.Reset it returns the new scene's
    /// MatchSettings.
    /// </summary>
    private static MatchSettings Settings => UnityEngine.Object.FindObjectOfType<MatchSettings>();

    /// <summary>
    /// Model whose control component gets its renderer and the shared materials through Set, by
    /// field name.
    /// </summary>
    private GameObject Model(Type control, Type renderer, params GameObject[] parts)
    {
        GameObject model = Node(control, parts);
        Set(model.GetComponent(control), "_MeshRenderer", model.AddComponent(renderer));
        Set(model.GetComponent(control), "_SkinsMaterials", mats);
        return model;
    }

    /// <summary>
    /// Each gun has one Animation child, which the upgrade check finds with GetComponentInChildren.
    /// </summary>
    private GameObject[] Guns(int n) => Array.ConvertAll(new int[n], _ => Model(typeof(WeaponSkinControl), typeof(MeshRenderer), Node(typeof(Animation))));

    /// <summary>
    /// Character data with one portrait sprite, three skin sprites and the colors red, green and
    /// blue. The prefab is registered under the character's name, so instances appear as
    /// "Rangi(Clone)". Its skinsColor points back to the data; the test expects skin 1 to tint the
    /// material green and skin 2 blue.
    /// </summary>
    private PlayerDataCharacter Character(string name)
    {
        PlayerDataCharacter data = ScriptableObject.CreateInstance<PlayerDataCharacter>();
        (data.NameCharacter, data.ImgCharacter, data.Skins) = (name, Sprites(1)[0], Sprites(3));
        data.CharacterColor = new[] { Color.red, Color.green, Color.blue };
        data.prefabCharacter = EngineHost.RegisterPrefab(name, () =>
        {
            CharacterSkinControl model = Make<CharacterSkinControl>();
            (model._MeshRenderer = model.gameObject.AddComponent<SkinnedMeshRenderer>()).sharedMaterials = mats;
            model.skinsColor = data;
            return model.gameObject;
        });
        return data;
    }

    /// <summary>
    /// Pet prefab with a SkinnedMeshRenderer, an AudioSource holding an empty clip, and speed 90.
    /// The pet test expects only the model in the second holder to play sound and to turn to
    /// between 80 and 91 degrees after one second.
    /// </summary>
    private PlayerDataPet Pet(string name, int skins)
    {
        PlayerDataPet data = ScriptableObject.CreateInstance<PlayerDataPet>();
        (data.NamePet, data.Skins) = (name, Sprites(skins));
        data.prefabPet = EngineHost.RegisterPrefab(name, () =>
        {
            GameObject model = Model(typeof(PetSkinControl), typeof(SkinnedMeshRenderer));
            model.AddComponent<AudioSource>().clip = AudioClip.Create("Growl", 0, 1, 44100, false);
            Set(model.GetComponent<PetSkinControl>(), "speed", 90f);
            return model;
        });
        return data;
    }

    /// <summary>
    /// Character cards use the Card layout. Skin entries put the button at child 0, an image holder
    /// at child 1 and the marker at child 2. FatherCharacters is a RectTransform because Arrow
    /// moves its offsets. There is one preview image and there are two model holders.
    /// </summary>
    private static void Wire(CharacterMenu menu, PlayerDataCharacter[] data)
    {
        menu._PlayerDataCharacter = data;
        menu.prefabCharacter = EngineHost.RegisterPrefab("CharacterButton", () => Card(typeof(ButtonSelectCharacter)));
        menu.prefabSkin = EngineHost.RegisterPrefab("CharacterSkin",
            () => Node(null, Node(typeof(ButtonCharacterSkin)), Node(null, Node(typeof(Image))), Hidden()));
        (menu.FatherCharacters, menu.FatherSkins) = (Make<RectTransform>(), Make<Transform>());
        (menu._PlayerPreview, menu._PlayerInstanceUI) = (Many<Image>(1), Many<Transform>(2));
    }

    /// <summary>
    /// Pet and skin entries both use the Card layout, so the marker is child 3 and Name works on
    /// both lists.
    /// </summary>
    private static void Wire(PetMenu menu, PlayerDataPet[] data)
    {
        menu._PlayerDataPet = data;
        menu.prefabPet = EngineHost.RegisterPrefab("PetButton", () => Card(typeof(ButtonSelectPet)));
        menu.prefabSkin = EngineHost.RegisterPrefab("PetSkin", () => Card(typeof(ButtonPetSkin)));
        (menu.fatherPets, menu.fatherSkins) = (Make<Transform>(), Make<Transform>());
        // The second holder is named PetSelectCustom; it is the holder whose model the test
        // expects to turn and play sound.
        menu._PetInstanceUI = new[] { Make<Transform>(), new GameObject("PetSelectCustom").transform };
    }

    // Gun with two skins and SubFusil with three, on two stands of four models.
    private void Wire(WeaponMenu menu)
    {
        PlayerDataWeapon[] data = { ScriptableObject.CreateInstance<PlayerDataWeapon>(), ScriptableObject.CreateInstance<PlayerDataWeapon>() };
        (data[0].NameWeapon, data[0].Skins, data[1].NameWeapon, data[1].Skins) = ("Gun", Sprites(2), "SubFusil", Sprites(3));
        // Four gun models under one parent. Selection switches individual children on and off, and
        // On(stand) reads which ones are active.
        Transform Stand() => Node(null, Guns(4)).transform;
        menu._PlayerDataWeapon = data;
        // Weapon button layout: child 0 is an Image, child 1 is the name text with a nested text,
        // and child 2 is the marker read by On(list, 2).
        menu._PrefabButtonWeapon = EngineHost.RegisterPrefab("WeaponButton",
            () => Node(typeof(ButtonSelectWeapon), Node(typeof(Image)), Node(typeof(TextMeshProUGUI), Node(typeof(TextMeshProUGUI))), Hidden()));
        // Weapon skin entry: the marker is child 0, read by On(skins, 0), and the image is child
        // 1.
        menu._PrefabButtonSkin = EngineHost.RegisterPrefab("WeaponSkin", () => Node(typeof(ButtonWeaponSkin), Hidden(), Node(typeof(Image))));
        (menu._FatherWeapon, menu._FatherSkins, menu._WeaponInstanceUI) = (Make<Transform>(), Make<Transform>(), new[] { Stand(), Stand() });
    }

    [Fact]
    public void CharacterCustomization()
    {
        PlayerDataCharacter[] data = { Character("Rangi"), Character("Biotor") };
        CharacterMenu menu = Scene<CharacterMenu>(menu => Wire(menu, data));
        // The first frame is expected to save the first character as the current one.
        Until(() => Get(Store).Contains("\"CurrentCharacter\":\"Rangi\""));
        Transform list = menu.FatherCharacters, skins = menu.FatherSkins;
        // Cards follow the data order. The skin list holds one entry per skin sprite of the
        // current character: three.
        Assert.Equal(("Biotor", 3), (Name(list.GetChild(1)), skins.childCount));

        // Selecting the second card is expected to mark only that card, set _PlayerIndex to 1 and
        // show its portrait in the preview.
        list.GetChild(1).GetComponent<ButtonSelectCharacter>().SelectCharacter();
        Assert.Equal((1, 1), (On(list, 3).Single(), Settings._PlayerIndex));
        Assert.Same(data[1].ImgCharacter, menu._PlayerPreview[0].sprite);
        Until(() => Get(Store).Contains("\"CurrentCharacter\":\"Biotor\""));
        // The holders' first child is checked only after a frame has passed since the save.
        EngineHost.Step();
        Assert.All(menu._PlayerInstanceUI, holder => Assert.Equal("Biotor(Clone)", holder.GetChild(0).name));

        // The skin button is child 0 of the third skin entry. Its index goes to PlayerPrefs
        // "CharacterSkin" and to MatchSettings, and it tints the models with CharacterColor[2],
        // which is blue.
        skins.GetChild(2).GetChild(0).GetComponent<ButtonCharacterSkin>().SelectSkin();
        Assert.Equal(2, On(skins, 2).Single());
        Assert.Same(data[0].Skins[2], menu._PlayerPreview[0].sprite);
        Assert.All(menu._PlayerInstanceUI, holder => Assert.Equal(Color.blue, Skin(holder.GetChild(0)).color));
        Assert.Equal((2, 2), (PlayerPrefs.GetInt("CharacterSkin"), Settings.GetPlayerSkin()));

        menu.Arrow(0);
        menu.Arrow(0);
        menu.Arrow(1);
        // After two Arrow(0) calls and one Arrow(1) call, both vertical offsets are expected at
        // -100, so offsetMin and offsetMax move together.
        Assert.Equal((-100f, -100f), (((RectTransform)list).offsetMin.y, ((RectTransform)list).offsetMax.y));

        // Applies a saved name and skin index directly: card 0 and skin entry 1 become marked, and
        // 1 is written to PlayerPrefs.
        menu.LoadDataCharacter("Rangi", 1);
        Assert.Equal((0, 1, 1), (On(list, 3).Single(), On(skins, 2).Single(), PlayerPrefs.GetInt("CharacterSkin")));
        // Unity defers Destroy to the end of the frame, so the new model sits last in each holder
        // until the next Step makes it child 0.
        Assert.All(menu._PlayerInstanceUI, holder => Assert.Equal(Color.green, Skin(holder.Cast<Transform>().Last()).color));
        EngineHost.Step();
        Assert.All(menu._PlayerInstanceUI, holder => Assert.Equal(("Rangi(Clone)", Color.green), (holder.GetChild(0).name, Skin(holder.GetChild(0)).color)));
    }

    [Fact]
    public void PetCustomization()
    {
        PlayerDataPet[] data = { Pet("Dragon", 2), Pet("FurFly", 1), Pet("Lobo", 3) };
        // Dragon with skin 1 is chosen before the first frame. FurFly is not owned, so its card is
        // expected hidden.
        PetMenu menu = Scene<PetMenu>(menu => { Wire(menu, data); Settings.SetPlayerPet("Dragon"); Settings.SetPlayerPetSkin(1); }, " dragon", "Lobo");
        Transform list = menu.fatherPets, skins = menu.fatherSkins;
        Assert.Equal((1, 1), (On(skins, 3).Single(), Settings.GetPlayerPetSkin()));
        Until(() => Get(Store).Contains("\"CurrentPet\":\"Dragon\""));
        // Only owned pets' cards are active: Dragon at index 0 and Lobo at index 2.
        Assert.Equal(new[] { "Dragon", "Lobo" }, On(list).Select(i => Name(list.GetChild(i))));

        // Index 2 counts the hidden FurFly card, since children stay in data order.
        list.GetChild(2).GetComponent<ButtonSelectPet>().SelectPet();
        Assert.Equal((2, "Lobo"), (On(list, 3).Single(), Settings.GetPlayerPet()));
        // After a second, the skin list is expected to hold three cards named after the pet with a
        // number from 1.
        EngineHost.StepSeconds(1f);
        Assert.Equal(new[] { "Lobo1", "Lobo2", "Lobo3" }, skins.Cast<Transform>().Select(Name));
        Transform[] models = Array.ConvertAll(menu._PetInstanceUI, holder => holder.GetChild(0));
        Assert.All(models, model => Assert.Equal("Lobo(Clone)", model.name));
        Assert.Equal((0f, true), (models[0].eulerAngles.y, models[1].GetComponent<AudioSource>().isPlaying));
        Assert.InRange(models[1].eulerAngles.y, 80f, 91f);
        Until(() => Get(Store).Contains("\"CurrentPet\":\"Lobo\""));

        // The skin index picks mats[2] for both preview models.
        skins.GetChild(2).GetComponent<ButtonPetSkin>().SelectPetSkin();
        Assert.Equal((2, 2), (On(skins, 3).Single(), Settings.GetPlayerPetSkin()));
        Assert.All(models, model => Assert.Same(mats[2], Skin(model)));

        // The pet card is marked at once. Within 0.98 seconds the skin list is rebuilt but
        // unmarked; one more frame marks entry 1 and swaps in the new model.
        menu.LoadDataPet("Dragon", 1);
        Assert.Equal(new[] { 0 }, On(list, 3));
        Assert.Equal("Dragon", Settings.GetPlayerPet());
        EngineHost.StepSeconds(0.98f);
        Assert.Equal(("Dragon2", 0), (Name(skins.GetChild(1)), On(skins, 3).Length));
        EngineHost.Step();
        Assert.Equal((1, "Dragon(Clone)"), (On(skins, 3).Single(), menu._PetInstanceUI[1].GetChild(0).name));
        Assert.All(menu._PetInstanceUI, holder => Assert.Same(mats[1], Skin(holder.GetChild(0))));

        // The component is added to an inactive object so its preview arrays are set before it
        // activates. SetSkin(2) is expected to leave only the first preview in each array active,
        // carrying mats[2].
        PetCustomization custom = Hidden(typeof(PetCustomization)).GetComponent<PetCustomization>();
        GameObject[] Previews() => Array.ConvertAll(data, pet => UnityEngine.Object.Instantiate(pet.prefabPet));
        (custom._PreviewsObjects, custom._PreviewsObjects_Menu) = (Previews(), Previews());
        custom.gameObject.SetActive(true);
        custom.SetSkin(2);
        Assert.All(new[] { custom._PreviewsObjects, custom._PreviewsObjects_Menu },
            previews => Assert.Equal(new[] { mats[2], null, null }, previews.Select(p => p.activeSelf ? Skin(p.transform) : null)));
    }

    [Fact]
    public void WeaponCustomization()
    {
        // The method group picks the WeaponMenu overload of Wire.
        WeaponMenu menu = Scene<WeaponMenu>(Wire);
        Transform list = menu._FatherWeapon, skins = menu._FatherSkins;
        // The first weapon, Gun, is current at start, so its two skins fill the skin list.
        Assert.Equal(("SubFusil", 2), (list.GetChild(1).GetChild(1).GetComponent<TextMeshProUGUI>().text, skins.childCount));

        // Selecting SubFusil marks its button and is expected to leave children 1 and 3 of each
        // stand active.
        list.GetChild(1).GetComponent<ButtonSelectWeapon>().SelectWeapon();
        Assert.Equal(new[] { 1 }, On(list, 2));
        Assert.All(menu._WeaponInstanceUI, stand => Assert.Equal(new[] { 1, 3 }, On(stand)));
        Until(() => Get(Store).Contains("\"CurrentWeapon\":\"SubFusil\""));
        // A frame passes after the save so the skin list holds SubFusil's three entries before the
        // third is chosen.
        EngineHost.Step();
        skins.GetChild(2).GetComponent<ButtonWeaponSkin>().SelectWeaponSkin();
        // The weapon skin is stored in PlayerPrefs under "Skin" plus the weapon name.
        Assert.Equal((2, 2), (On(skins, 0).Single(), PlayerPrefs.GetInt("SkinSubFusil")));
        Assert.All(menu._WeaponInstanceUI, stand => Assert.Same(mats[2], Skin(stand.GetChild(1))));
        Until(() => Get(Store).Contains("\"CurrentWeaponSkin\":2"));

        // A gun outside the menu in gameplay mode. After one frame it is expected to take mats[2],
        // the skin just stored for SubFusil.
        WeaponSkinControl inPlay = Guns(1)[0].GetComponent<WeaponSkinControl>();
        (inPlay.gamePlay, inPlay.weapon) = (true, "SubFusil");
        EngineHost.Step();
        Assert.Same(mats[2], Skin(inPlay));

        // The button and stands change immediately. The skin marker is checked only after a
        // second.
        menu.LoadDataWeapon("Gun", 1);
        Assert.Equal(new[] { 0 }, On(list, 2));
        Assert.All(menu._WeaponInstanceUI, stand => Assert.Equal(new[] { 0, 3 }, On(stand)));
        EngineHost.StepSeconds(1f);
        Assert.Equal(1, On(skins, 0).Single());
        Assert.All(menu._WeaponInstanceUI, stand => Assert.Same(mats[1], Skin(stand.GetChild(0))));
    }

    // The three menus under the email account's menu section (logins[1]), open or, as before a login, closed.
    private DataUser Account(bool open, PlayerDataCharacter[] characters, PlayerDataPet[] pets)
    {
        DataUser user = null;
        Scene<Transform>(section =>
        {
            user = UnityEngine.Object.FindObjectOfType<DataUser>();
            // The section must sit at index 1 of logins. Parenting the three menus under it lets
            // section.SetActive(open) hide or show them all at once.
            user.database.logins = new[] { Node(null), section.gameObject, Node(typeof(TextMeshProUGUI)) };
            Wire(user._CharacterMenu = Make<CharacterMenu>(), characters);
            Wire(user._PetMenu = Make<PetMenu>(), pets);
            Wire(user._WeaponMenu = Make<WeaponMenu>());
            foreach (Component menu in new Component[] { user._CharacterMenu, user._PetMenu, user._WeaponMenu }) menu.transform.SetParent(section);
            section.gameObject.SetActive(open);
        }, "Dragon", "FurFly");
        return user;
    }

    [Fact]
    public void ChoicesComeBackAtTheNextLogin()
    {
        PlayerDataCharacter[] characters = { Character("Rangi"), Character("Biotor") };
        PlayerDataPet[] pets = { Pet("Dragon", 1), Pet("FurFly", 1) };
        // Waits for isLogin, then runs 3.1 seconds of frames before the checks.
        void LogIn(DataUser account)
        {
            account.database.LoginWithCorreo();
            Until(() => account.database.isLogin);
            EngineHost.StepSeconds(3.1f);
        }
        // A new account, with no pet chosen yet: its first login shows the first pet in both previews.
        DataUser user = Account(false, characters, pets);
        user.database.inputCorreoUser.text = "bo@mail.com";
        user.database.SaveUser();
        // Polls until the new account's store reads as anything other than the text null.
        Until(() => Get("/bo1mail4com.json") != "null");
        LogIn(user);
        Assert.All(user._PetMenu._PetInstanceUI, holder => Assert.Equal("Dragon(Clone)", holder.GetChild(0).name));
        // A first login with no pet chosen is expected to log no exception.
        Assert.DoesNotContain(EngineHost.Log, line => line.Contains("Exception"));

        // Second phase: open menus on the account read at Store. The choices are made one at a
        // time, and each save is awaited.
        EngineHost.Reset();
        user = Account(true, characters, pets);
        Until(() => Get(Store).Contains("\"CurrentCharacter\":\"Rangi\""));
        user._CharacterMenu.FatherCharacters.GetChild(1).GetComponent<ButtonSelectCharacter>().SelectCharacter();
        // The skin is written straight into DataCurrent rather than through a menu; it is still
        // expected in the stored JSON.
        user.services.data.DataCurrent.CurrentCharacterSkin = 2;
        Until(() => Get(Store).Contains("\"CurrentCharacter\":\"Biotor\""));
        user._PetMenu.fatherPets.GetChild(1).GetComponent<ButtonSelectPet>().SelectPet();
        Until(() => Get(Store).Contains("\"CurrentPet\":\"FurFly\""));
        user._WeaponMenu._FatherWeapon.GetChild(1).GetComponent<ButtonSelectWeapon>().SelectWeapon();
        Until(() => Get(Store).Contains("\"CurrentWeapon\":\"SubFusil\""));
        // A frame lets the skin list rebuild for SubFusil before its second entry is chosen.
        EngineHost.Step();
        user._WeaponMenu._FatherSkins.GetChild(1).GetComponent<ButtonWeaponSkin>().SelectWeaponSkin();
        bool Stored() => new[] { "\"CurrentCharacter\":\"Biotor\"", "\"CurrentPet\":\"FurFly\"", "\"CurrentWeapon\":\"SubFusil\"", "\"CurrentWeaponSkin\":1", "\"CurrentCharacterSkin\":2" }.All(Get(Store).Contains);
        Until(Stored);

        // Third phase: a fresh scene logs in with the menus closed. Every stored choice is
        // expected back in settings, models, markers and stands, and the final Stored check shows
        // login did not overwrite the store.
        EngineHost.Reset();
        user = Account(false, characters, pets);
        LogIn(user);
        Assert.Equal((1, "FurFly"), (Settings._PlayerIndex, Settings.GetPlayerPet()));
        Assert.Equal(("Biotor(Clone)", "FurFly(Clone)"), (user._CharacterMenu._PlayerInstanceUI[0].GetChild(0).name, user._PetMenu._PetInstanceUI[0].GetChild(0).name));
        Assert.Equal((2, Color.blue), (user.services.data.DataCurrent.CurrentCharacterSkin, Skin(user._CharacterMenu._PlayerInstanceUI[0].GetChild(0)).color));
        Assert.Equal(new[] { 1 }, On(user._PetMenu.fatherPets, 3));
        Assert.Equal(new[] { 1, 3 }, On(user._WeaponMenu._WeaponInstanceUI[0]));
        Assert.Equal((1, 3, 1), (On(user._WeaponMenu._FatherWeapon, 2).Single(), user._WeaponMenu._FatherSkins.childCount, On(user._WeaponMenu._FatherSkins, 0).Single()));
        Until(Stored);
    }

    [Fact]
    public void WeaponCustomizationMenu()
    {
        UpgradeWeaponManager upgrade = null;
        CustomizationMenu views = null;
        WeaponCustomizationMenu menu = Scene<WeaponCustomizationMenu>(menu =>
        {
            upgrade = Make<UpgradeWeaponManager>();
            upgrade.audioSource = upgrade.gameObject.AddComponent<AudioSource>();
            (upgrade.chargingSFX, upgrade.buffSFX) = (AudioClip.Create("Charging", 0, 1, 1, false), AudioClip.Create("Buff", 0, 1, 1, false));
            (menu._PreviewWeapons, menu._PreviewWeapons2, menu._WeaponSelectionView) = (Guns(3), Guns(3), Objects(3));
            (menu._Title, menu._TitleBack, menu._WeaponStats) = (Make<TextMeshProUGUI>(), Make<TextMeshProUGUI>(), Many<RectTransform>(2));
            menu._PlayerStats = Many<PlayerStats>(8);
            // Damage is 15 times the index, so 90 matches _PlayerStats[6] and 75 matches [5].
            // Shows expects a bar width of 365 × damage / 150, for example 219 for 90.
            for (int i = 0; i < 8; i++) menu._PlayerStats[i].Damage = 15 * i;
            menu._SemiWeaponCheck = Many<Image>(2);
            menu._Gems = Node(null, Node(null, Node(typeof(Image))), Node(null, Node(typeof(Image)))).transform;
            menu._CurrentGems = Enumerable.Range(0, 4).Select(_ => Node(null, Hidden(typeof(Image)))).ToArray();
            views = Hidden(typeof(CustomizationMenu)).GetComponent<CustomizationMenu>();
            (views._Views, views._ViewsButtonText, views._NotSelectedColor) = (Objects(3), Many<TextMeshProUGUI>(3), Color.black);
        });
        List<AudioClip> Shots() => upgrade.audioSource.OneShots.Select(s => s.clip).ToList();
        void Shows(string title, int view, float damage)
        {
            Assert.Equal("Customize your " + title + " Weapon", menu._TitleBack.text);
            // The view counts as shown only where both the selection view and the second preview
            // are active.
            Assert.Equal(new[] { view }, Enumerable.Range(0, 3).Where(i => menu._WeaponSelectionView[i].activeSelf && menu._PreviewWeapons2[i].activeSelf));
            Assert.Equal(365f * damage / 150f, menu._WeaponStats[0].sizeDelta.x, 3);
        }
        // From the start, NextWeapon is expected to reach the Heavy view (2), then wrap to Hand
        // (0). PreviousWeapon goes back.
        menu.NextWeapon();
        Shows("Heavy", 2, 90f);
        menu.NextWeapon();
        Shows("Hand", 0, 0f);
        menu.PreviousWeapon();
        Shows("Heavy", 2, 90f);
        // Marks the second semi check white and stores code 5. The Heavy view's damage bar then
        // reads 75.
        menu.SetSemiWeapon(5);
        Assert.Equal(new[] { false, true }, Marks(menu._SemiWeaponCheck));
        Assert.Equal(5, Settings._SemiWeaponCode);
        Shows("Heavy", 2, 75f);

        menu.SetSkin(1);
        Assert.All(new[] { menu._PreviewWeapons[2], menu._PreviewWeapons2[2] }, gun => Assert.Same(mats[1], Skin(gun.transform)));
        // Two quick upgrades record only one charging clip. The buff clip follows after half a
        // second of frames.
        menu.UpgradeWeapon();
        menu.UpgradeWeapon();
        Assert.True(menu._PreviewWeapons2[2].GetComponentInChildren<Animation>().isPlaying);
        Assert.Equal(new[] { upgrade.chargingSFX }, Shots());
        EngineHost.StepSeconds(0.5f);
        Assert.Equal(new[] { upgrade.chargingSFX, upgrade.buffSFX }, Shots());

        // SetGems copies the chosen gem's sprite into a slot's hidden image, shows it and plays a
        // third clip. Further calls are expected to fill slot 3, then slot 0.
        Image gem = menu._Gems.GetChild(1).GetChild(0).GetComponent<Image>();
        gem.sprite = Sprites(1)[0];
        menu.SetGems(1);
        Assert.True(menu._CurrentGems[1].transform.GetChild(0).gameObject.activeSelf);
        Assert.Same(gem.sprite, menu._CurrentGems[1].GetComponentInChildren<Image>().sprite);
        Assert.Equal(3, Shots().Count);
        menu.SetGems(1);
        menu.SetGems(1);
        Assert.True(menu._CurrentGems[3].transform.GetChild(0).gameObject.activeSelf);
        menu.SetGems(1);
        Assert.True(menu._CurrentGems[0].transform.GetChild(0).gameObject.activeSelf);

        // Activating the views shows view 0. SetView(2) shows only view 2 and colors its text
        // white; the others get _NotSelectedColor.
        views.gameObject.SetActive(true);
        Assert.True(views._Views[0].activeSelf);
        views.SetView(2);
        Assert.Equal(new[] { false, false, true }, views._Views.Select(view => view.activeSelf));
        Assert.Equal(new[] { Color.black, Color.black, Color.white }, views._ViewsButtonText.Select(text => text.color));
    }

    [Fact]
    public void MatchSetup()
    {
        GameModeSelection modes = null;
        SetupPlayer setup = Scene<SetupPlayer>(setup =>
        {
            (Settings._PetAbility, Settings._MatchType) = (1, MatchTypes.CaptureFlag);
            setup.gameObject.SetActive(false);
            (setup._GameTypeButtons, setup._AbilityButtons, setup._HandWeaponButtons) = (Many<Image>(3), Many<Image>(3), Many<Image>(4));
            (setup._SemiWeaponButtons, setup._HeavyWeaponButtons) = (Many<Image>(2), Many<Image>(2));
            (setup._HandStats, setup._SemiStats, setup._HeavyStats) = (Many<Image>(3), Many<Image>(3), Many<Image>(3));
            setup._PlayerStats = Many<PlayerStats>(8);
            // Damage, Accuracy and FireRate grow linearly with the index, so each bar expectation
            // comes from the entry a weapon code selects.
            for (int i = 0; i < 8; i++) (setup._PlayerStats[i].Damage, setup._PlayerStats[i].Accuracy, setup._PlayerStats[i].FireRate) = (15 * i, 0.125f * i, 0.25f * i);
            modes = Make<GameModeSelection>();
            modes._GameModeCheck = Many<Image>(3);
        });
        Assert.Equal(new[] { false, false, true }, modes._GameModeCheck.Select(check => check.enabled));
        float[] Fills(Image[] bars) => Array.ConvertAll(bars, bar => bar.fillAmount);

        setup.gameObject.SetActive(true);
        // Ten flags in order: three game types (first marked), three abilities (the second marked,
        // matching preset 1), then two semi and two heavy buttons (first marked).
        Assert.Equal(new[] { true, false, false, false, true, false, true, false, true, false },
            new[] { setup._GameTypeButtons, setup._AbilityButtons, setup._SemiWeaponButtons, setup._HeavyWeaponButtons }.SelectMany(Marks));
        Assert.Equal(new[] { 0.6f, 0.25f, 0.25f }, Fills(setup._HeavyStats));

        // Game type 3 is expected to map to ControlPoint. The hand and heavy choices redraw their
        // stat bars and store their codes.
        setup.SetGameType(3);
        setup.SetAbility(2);
        setup.SetHandWeapon(2);
        setup.SetHeavyWeapon(7);
        Assert.Equal(new[] { false, false, true, false, false, true }, Marks(setup._HandWeaponButtons).Concat(Marks(setup._HeavyWeaponButtons)));
        Assert.Equal(new[] { 0.2f, 0.75f, 0.75f, 0.7f, 0.125f, 0.125f }, Fills(setup._HandStats).Concat(Fills(setup._HeavyStats)));
        Assert.Equal((MatchTypes.ControlPoint, 2, 2, 7), (Settings._MatchType, Settings._PetAbility, Settings._HandWeaponCode, Settings._HeavyWeaponCode));

        // Mode 1 is expected to select TeamDeathMatch and enable only the second check.
        modes.SetGameMode(1);
        Assert.Equal(new[] { false, true, false }, modes._GameModeCheck.Select(check => check.enabled));
        Assert.Equal(MatchTypes.TeamDeathMatch, Settings._MatchType);
    }

    /// <summary>
    /// Private label field names, set and read by name. Their order matches the expected text
    /// arrays in OptionsMenu.
    /// </summary>
    private static readonly string[] Texts =
        { "_QualityText", "_AntialiasingText", "_AnisotropicText", "_BloomText", "_InvertVerticalText", "_InvertHorizontalText" };

    // The options menu with the local settings and the sound manager; its sliders wired as the scene wires them.
    private static OptionsUIManager Options() => Scene<OptionsUIManager>(options =>
    {
        LocalSettings local = Make<LocalSettings>();
        Make<SoundManager>();
        foreach (string text in Texts) Set(options, text, Make<TextMeshProUGUI>());
        (options._SensibilitySliderX, options._SensibilitySliderY, options._MusicSlider) = (Make<Slider>(), Make<Slider>(), Make<Slider>());
        // Only slider X and the music slider get listeners. The music value goes straight to
        // LocalSettings.SetMusicParameter.
        options._SensibilitySliderX.onValueChanged.AddListener(_ => options.ChangeSensibilityX());
        options._MusicSlider.onValueChanged.AddListener(local.SetMusicParameter);
    });

    private static string[] Shown(OptionsUIManager options) => Array.ConvertAll(Texts, text => Get<TextMeshProUGUI>(options, text).text);

    /// <summary>
    /// The quality level, antialiasing and anisotropic mode currently applied through Unity's
    /// QualitySettings.
    /// </summary>
    private static (int, int, AnisotropicFiltering) Applied() =>
        (QualitySettings.GetQualityLevel(), QualitySettings.antiAliasing, QualitySettings.anisotropicFiltering);

    [Fact]
    public void OptionsMenu()
    {
        OptionsUIManager options = Options();
        // First-run defaults: SensibilityY 0.5, Music and Effect 0.25, quality level 5 ("Ultra"),
        // antialiasing 0 ("X0") and forced anisotropic filtering.
        Assert.Equal((0.5f, 0.25f, 0.25f), (PlayerPrefs.GetFloat("SensibilityY"), PlayerPrefs.GetFloat("Music"), PlayerPrefs.GetFloat("Effect")));
        Assert.Equal((5, 0, AnisotropicFiltering.ForceEnable), Applied());
        Assert.Equal(new[] { "Ultra", "X0", "FORCE ENABLE", "Enable", "Disable", "Disable" }, Shown(options));

        // Quality wraps in both directions: true from 5 gives 0, then two false calls give 5 and
        // then 4 ("Very High"). Antialiasing false from 0 likewise wraps to 3.
        options.ChangeQualitySettings(true);
        Assert.Equal(("Very Low", 0), (options._QualityText.text, QualitySettings.GetQualityLevel()));
        options.ChangeQualitySettings(false);
        options.ChangeQualitySettings(false);
        options.ChangeAntialiasing(false);
        options.ChangeAnisotropic(true);
        // One vertical call turns inversion on. Two horizontal calls leave it off again.
        options.InvertVertical(false);
        options.InvertHorizontal(true);
        options.InvertHorizontal(true);
        Assert.Equal(new[] { "Very High", "X3", "Disable", "Enable", "Enable", "Disable" }, Shown(options));
        Assert.Equal((4, 3, AnisotropicFiltering.Disable), Applied());

        Bloom bloom = null;
        // The effects manager's volume profile holds Vignette and Bloom. After a frame Bloom is
        // expected active, and ChangeBloom(false) turns it off.
        EngineHost.Build(() =>
        {
            CameraEffectsManager effects = Make<CameraEffectsManager>();
            (effects._Volume = Make<Volume>()).profile = ScriptableObject.CreateInstance<VolumeProfile>();
            effects._Volume.profile.Add<Vignette>();
            bloom = effects._Volume.profile.Add<Bloom>();
        });
        EngineHost.Step();
        Assert.True(bloom.active);
        options.ChangeBloom(false);
        Assert.False(bloom.active);

        // Setting slider X to 0 is expected to store 0.1. The music value is stored and also
        // reaches SoundManager's _MusicVolume.
        options._SensibilitySliderX.value = 0f;
        options._MusicSlider.value = 0.8f;
        Assert.Equal((0.1f, 0.8f), (PlayerPrefs.GetFloat("SensibilityX"), PlayerPrefs.GetFloat("Music")));
        Assert.Equal(0.8f, Get<float>(UnityEngine.Object.FindObjectOfType<SoundManager>(), "_MusicVolume"));

        // After a reset, the saved labels, quality settings and slider value are expected to be
        // reapplied, including bloom now shown as disabled.
        EngineHost.Reset();
        options = Options();
        Assert.Equal(new[] { "Very High", "X3", "Disable", "Disable", "Enable", "Disable" }, Shown(options));
        Assert.Equal((4, 3, AnisotropicFiltering.Disable), Applied());
        Assert.Equal(0.1f, options._SensibilitySliderX.value);
    }
}
