/*
 * Drives the ten-pull and one-pull gacha scenes and the chest scene, then checks UI state,
 * animator flags, sounds and the ledger. Load funds the wallet, builds the login objects and
 * registers a scene builder, which runs only when the scene is loaded. Gacha and Chests fill every
 * field the scene components read, either through Set or directly. Reload then loads the scene and
 * waits for the balance. Paid links each scene to the backend by waiting for one log line per drop
 * and for the account's holdings to match the expected sums.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Assets.Scripts.UI.Demo.Connection;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// Gacha pulls and chests, paid through the stand-in game backend; the wallet's coins are given through its own route.
public class GachaTests : ServicesTest
{
    /// <summary>
    /// The "Skin" and "Never" drops share this id, so TenPulls rules out the zero-probability drop
    /// by its name, not its id.
    /// </summary>
    private const uint Skin = 3001;

    // The login's persistent objects (Connection, AudioManager with the gacha and chest sounds) for the
    // wallet, given its coins, and the builder of the scene to load.
    private void Load(ulong coins, string scene, Action build)
    {
        // Coins are sent only when the amount is positive; a coin count of 0 leaves the wallet
        // unfunded, as the chest tests need.
        if (coins > 0) Send("asset_txn", Wallet, coins, Coin);
        PlayerPrefs.SetString("MyAddress", Wallet);
        EngineHost.Build(() =>
        {
            LoginScene.Build();
            // The sounds array is replaced with exactly these four names, each a zero-length clip;
            // Playing can look up only these names.
            Object.FindObjectOfType<AudioManager>().sounds = new[] { "LoginTheme", "GachaTheme", "OpenLootbox", "OpenChest" }.Select(n => new Sound { name = n, clip = AudioClip.Create(n, 0, 2, 44100, false) }).ToArray();
        });
        // Set after the build, so it replaces whatever address the built Connection holds.
        Connection.instance.myAddr = Wallet;
        // Registering only stores the builder; it runs when EngineHost.LoadScene is called for
        // this scene name.
        EngineHost.RegisterScene(scene, build);
    }

    // Loads the gacha scene and waits for its coin balance.
    private static T Reload<T>() where T : MonoBehaviour
    {
        // Reloading runs the registered builder again, so a test that sends more coins afterwards
        // sees the new balance.
        EngineHost.LoadScene("Gacha");
        T gacha = Object.FindObjectOfType<T>();
        // Polls until the balance text is filled, because the balance arrives after the scene
        // starts.
        Until(() => Get<Text>(gacha, "coinsText").text != "");
        return gacha;
    }

    // The ten-pull (GachaSystem) or one-pull (GachaManager) scene: boxes, buttons, drop slots and cards.
    private T Gacha<T>(ulong coins, params Droptier[] drops) where T : MonoBehaviour
    {
        // The flag picks the GachaManager field names; otherwise the GachaSystem names ending in
        // "10" are used.
        bool one = typeof(T) == typeof(GachaManager);
        Load(coins, "Gacha", () =>
        {
            T gacha = new GameObject("Gacha").AddComponent<T>();
            foreach (string box in new[] { "lootBoxBlue", "lootBoxPurple", "lootBoxRed" })
            {
                Set(gacha, box, new GameObject(box, typeof(LootBox), typeof(Animator)));
                // Only the purple box starts active; for one pull,
                // OnePullNeedsTenCoinsAndTheRankPicksBoxAndEffect shows which box the drop's rank
                // activates.
                Get<GameObject>(gacha, box).SetActive(box.EndsWith("Purple"));
            }
            foreach (string part in new[] { "currencyImage", "restartBtn", "backButton", one ? "dropPanel" : "dropPanel10" }) Set(gacha, part, new GameObject(part));
            // The rank prefabs are named by lower-case rank, which the tests later match against
            // GetCurrentParticlePrefab().name and "legendary(Clone)".
            if (one) foreach (string rank in new[] { "common", "uncommon", "epic", "legendary" }) Set(gacha, rank + "ParticlePrefab", EngineHost.RegisterPrefab(rank, () => new GameObject()));
            Button open = Ui<Button>(), open10 = Ui<Button>();
            // GachaManager holds openButton as a Button and GachaSystem holds it as a GameObject,
            // hence the two shapes; the tests read activeSelf accordingly.
            Set(gacha, "openButton", one ? open : open.gameObject);
            Set(gacha, "openButton10", open10);
            (one ? open : open10).onClick.AddListener(one ? (gacha as GachaManager).OpenLootBox : (gacha as GachaSystem).OpenLootBox10);
            Set(gacha, "coinsText", Ui<Text>());
            Set(gacha, "dropSprites", drops);
            // One image slot and one card for one pull, ten of each for ten pulls.
            Set(gacha, one ? "dropImage" : "dropImage10", Enumerable.Range(0, one ? 1 : 10).Select(_ => Ui<Image>()).ToArray());
            Set(gacha, "cards", Enumerable.Range(0, one ? 1 : 10).Select(_ => Card(one)).ToList());
        });
        // Returns the instance found after loading, not the one created inside the builder.
        return Reload<T>();
    }

    /// <summary>
    /// Each UI element gets its own GameObject, named after the component type.
    /// </summary>
    private static T Ui<T>() where T : Component => new GameObject(typeof(T).Name).AddComponent<T>();

    private static T[] Three<T>() where T : Component => new[] { Ui<T>(), Ui<T>(), Ui<T>() };

    // A card with its faces: FlipCard, which takes its drop, and for one pull also Card.
    private static GameObject Card(bool one)
    {
        // A one-pull card carries both FlipCard and Card.
        GameObject card = new GameObject("Card", one ? new[] { typeof(FlipCard), typeof(Card) } : new[] { typeof(FlipCard) });
        GameObject front = new GameObject("Front"), back = new GameObject("Back");
        front.transform.SetParent(card.transform);
        back.transform.SetParent(card.transform);
        // Every face component on the card gets the same front and back children, so either
        // component flips the same objects.
        foreach (MonoBehaviour face in card.GetComponents<MonoBehaviour>()) { Set(face, "cardFront", front); Set(face, "cardBack", back); }
        return card;
    }

    /// <summary>
    /// Probability defaults to 1, and 0 makes a drop unpickable. The effect prefab is registered
    /// under the drop's name, so an instance of it is named name + "(Clone)".
    /// </summary>
    private static Droptier Drop(string name, uint id, uint quantity, string rank, float probability = 1) => new Droptier
    {
        Name = name, Id = id, Quantity = quantity, Rank = rank, Probability = probability, Image = Sprite.Create(null, default, default),
        ParticleEffectPrefab = EngineHost.RegisterPrefab(name, () => new GameObject(name, typeof(ParticleSystem)))
    };

    /// <summary>
    /// Reads the drop that the card's FlipCard holds in its private currentDrop field.
    /// </summary>
    private static Droptier Shown(GameObject card) => Get<Droptier>(card.GetComponent<FlipCard>(), "currentDrop");

    private static bool Playing(string sound) => Array.Find(AudioManager.instance.sounds, s => s.name == sound).source.isPlaying;

    /// <summary>
    /// Reads an animator bool: "Open" for loot boxes, "AbrirCofre" for chests.
    /// </summary>
    private static bool Opened(GameObject box, string trigger = "Open") => box.GetComponent<Animator>().GetBool(trigger);

    /// <summary>
    /// Asset 0 reads the account's own amount. Any other id reads that asset's amount, or 0 when
    /// the account holds none of it.
    /// </summary>
    private ulong Held(ulong asset)
    {
        JsonNode account = JsonNode.Parse(Get("/v2/accounts/" + Wallet))["account"];
        return asset == 0 ? (ulong)account["amount"] : account["assets"].AsArray().Where(a => (ulong)a["asset-id"] == asset).Select(a => (ulong)a["amount"]).FirstOrDefault();
    }

    // Waits until the backend kept a log line for each drop and the ledger holds the coins left plus the drops.
    private void Paid(ulong coinsLeft, IEnumerable<(uint id, uint quantity)> drops)
    {
        // Sums quantities per asset id. For example, (Skin,1), (Skin,1), (Coin,5) gives {Skin: 2,
        // Coin: 5}.
        Dictionary<ulong, ulong> held = drops.GroupBy(d => (ulong)d.id).ToDictionary(g => g.Key, g => g.Aggregate(0UL, (sum, d) => sum + d.quantity));
        // Adds the coins left to the coin entry. With coinsLeft 5, the example above expects 10
        // coins.
        held[Coin] = held.GetValueOrDefault(Coin) + coinsLeft;
        // Requires exactly one log line per drop, counting every line that contains the logged
        // marker.
        Until(() => EngineHost.Log.Count(l => l.Contains("{\"logged\":")) == drops.Count());
        // Keeps polling the account until every expected asset id holds exactly its summed amount.
        Until(() => held.All(h => Held(h.Key) == h.Value));
    }

    [Fact]
    public void TenPulls()
    {
        // With 95 coins a ten-pull costs 90 and leaves 5. "Algo" has weight 3, and "Never" has
        // probability 0 and must not appear.
        GachaSystem gacha = Gacha<GachaSystem>(95, Drop("Algo", 0, 100000, "Common", 3), Drop("Skin", Skin, 1, "Epic"),
            Drop("Coins", (uint)Coin, 5, "Legendary"), Drop("Never", Skin, 1, "Legendary", 0));
        Assert.Equal("95", gacha.coinsText.text);
        Assert.True(gacha.openButton10.enabled);
        Assert.True(Playing("GachaTheme"));
        Assert.False(gacha.dropPanel10.activeSelf);

        gacha.openButton10.onClick.Invoke();
        Assert.True(Opened(gacha.lootBoxPurple));
        Assert.True(Playing("OpenLootbox"));
        Assert.False(gacha.openButton10.gameObject.activeSelf || gacha.openButton.activeSelf || gacha.currencyImage.activeSelf);
        // Together with the next step, this places the drop panel's appearance between 3.45 and
        // 3.55 seconds after opening.
        EngineHost.StepSeconds(3.45f);
        Assert.False(gacha.dropPanel10.activeSelf);
        EngineHost.StepSeconds(0.1f);
        Assert.True(gacha.dropPanel10.activeSelf && gacha.restartBtn.activeSelf);
        // The panel is shown before any drop image is filled.
        Assert.Null(gacha.dropImage10[1].sprite);
        // After nine more seconds all ten images show their cards' drops in order.
        EngineHost.StepSeconds(9f);
        Droptier[] shown = gacha.cards.Select(Shown).ToArray();
        Assert.Equal(shown.Select(d => d.Image), gacha.dropImage10.Select(i => i.sprite));
        Assert.DoesNotContain(shown, d => d.Name == "Never");
        // If a "Coins" drop was pulled, its 5 coins add to the 5 left, because Paid sums them
        // under the coin id.
        Paid(5, shown.Select(d => (d.Id, d.Quantity)));

        FlipCard card = gacha.cards[0].GetComponent<FlipCard>();
        // Clicking shows the back immediately; the card then turns and faces up within one second.
        EngineHost.Send(card.gameObject, "OnMouseDown", null);
        Assert.True(card.cardBack.activeSelf);
        Assert.True(EngineHost.StepUntil(card.IsFacedUp, 1f));
        // At faced-up the card's y angle is 90 degrees, within a tenth of a degree.
        Assert.InRange(card.transform.eulerAngles.y, 89.9f, 90.1f);
        Assert.True(card.cardFront.activeSelf && !card.cardBack.activeSelf);
        ParticleSystem effect = Object.FindObjectOfType<ParticleSystem>();
        // The effect is cloned from the first shown drop's own prefab, with a start size of 0.5,
        // and is gone within five seconds.
        Assert.Equal(shown[0].Name + "(Clone)", effect.name);
        Assert.Equal(0.5f, effect.main.startSize.constant);
        EngineHost.StepSeconds(5f);
        Assert.Null(Object.FindObjectOfType<ParticleSystem>());

        // RestartScene asks for Gacha again; BackToMenu asks for DemoMenu and stops the gacha
        // theme.
        gacha.RestartScene();
        Assert.Equal("Gacha", EngineHost.RequestedScene);
        gacha.BackToMenu();
        Assert.Equal("DemoMenu", EngineHost.RequestedScene);
        Assert.False(Playing("GachaTheme"));
    }

    [Fact]
    public void TenPullsNeedNinetyCoins()
    {
        // 89 coins is one short of the 90 a ten-pull needs, so the button stays disabled until one
        // more coin arrives and the scene reloads.
        GachaSystem gacha = Gacha<GachaSystem>(89, Drop("Skin", Skin, 1, "Epic"));
        Assert.Equal("89", gacha.coinsText.text);
        Assert.False(gacha.openButton10.enabled);
        Send("asset_txn", Wallet, 1, Coin);
        Assert.True(Reload<GachaSystem>().openButton10.enabled);
    }

    [Fact]
    public void OnePull()
    {
        // Both drops are Legendary, so whichever is picked opens the red box. The 10 coins are all
        // spent, hence Paid(0, ...).
        GachaManager gacha = Gacha<GachaManager>(10, Drop("Skin", Skin, 1, "Legendary"), Drop("Coins", (uint)Coin, 5, "Legendary"));
        Assert.True(gacha.openButton.enabled);

        gacha.openButton.onClick.Invoke();
        Assert.True(Opened(gacha.lootBoxRed));
        Assert.False(gacha.openButton.gameObject.activeSelf || gacha.openButton10.gameObject.activeSelf || gacha.currencyImage.activeSelf);
        EngineHost.StepSeconds(3.45f);
        Assert.False(gacha.dropPanel.activeSelf);
        EngineHost.StepSeconds(0.1f);
        Assert.True(gacha.dropPanel.activeSelf && gacha.restartBtn.activeSelf);
        Droptier shown = Shown(gacha.cards[0]);
        Assert.Same(shown.Image, gacha.dropImage[0].sprite);
        Paid(0, new[] { (shown.Id, shown.Quantity) });

        Card card = gacha.cards[0].GetComponent<Card>();
        EngineHost.Send(card.gameObject, "OnMouseDown", null);
        Assert.True(EngineHost.StepUntil(card.IsFacedUp, 1f));
        Assert.True(card.cardFront.activeSelf && !card.cardBack.activeSelf);
        // The one-pull effect comes from the rank prefab registered in Gacha, not from the drop's
        // own prefab.
        Assert.NotNull(GameObject.Find("legendary(Clone)"));
    }

    [Fact]
    public void OnePullNeedsTenCoinsAndTheRankPicksBoxAndEffect()
    {
        Droptier drop = Drop("Skin", Skin, 1, "Common");
        // The builder reuses this same Droptier object on every reload, so changing its Rank
        // changes what the next load picks.
        GachaManager gacha = Gacha<GachaManager>(9, drop);
        Assert.Equal("9", gacha.coinsText.text);
        Assert.False(gacha.openButton.enabled);
        // Ranks map to box indices: Common and Uncommon to blue (0), Epic to purple (1), Legendary
        // to red (2).
        foreach (var (rank, box) in new[] { ("Common", 0), ("Uncommon", 0), ("Epic", 1), ("Legendary", 2) })
        {
            drop.Rank = rank;
            gacha = Reload<GachaManager>();
            // Turns the active boxes into their indices and expects exactly one, the box for that
            // rank.
            Assert.Equal(new[] { box }, new[] { gacha.lootBoxBlue, gacha.lootBoxPurple, gacha.lootBoxRed }.Select((b, i) => b.activeSelf ? i : -1).Where(i => i >= 0));
            Assert.Equal(rank.ToLower(), gacha.GetCurrentParticlePrefab().name);
        }
    }

    // The chest scene: four chests, which update before ChestManager, with its three drop slots, and the local player.
    private (ChestManager, Collider) Chests(int spawn, params DropItemData[] drops)
    {
        // Both values are assigned inside the builder, which runs only at the LoadScene call
        // below.
        ChestManager manager = null;
        Collider player = null;
        Load(0, "Match", () =>
        {
            GameObject[] chests = Enumerable.Range(0, 4).Select(_ => new GameObject("Chest", typeof(Chest), typeof(Animator), typeof(BoxCollider))).ToArray();
            manager = new GameObject("Chests").AddComponent<ChestManager>();
            manager.possibleDrops = drops.ToList();
            (manager.itemImages, manager.itemNames, manager.itemQuantities) = (Three<Image>(), Three<Text>(), Three<Text>());
            manager.itemPanels = new[] { new GameObject(), new GameObject(), new GameObject() };
            manager.chests = chests;
            foreach (GameObject chest in manager.chests) chest.GetComponent<Chest>().interactMessage = Ui<Text>();
            (manager.totalChests, manager.chestsToSpawn) = (4, spawn);
            // The player is tagged "Player" and has a collider and a PhotonView, which is written
            // into the private _View field.
            PhotonPlayerController local = new GameObject("Player", typeof(CapsuleCollider), typeof(PhotonView)) { tag = "Player" }.AddComponent<PhotonPlayerController>();
            Set(local, "_View", local.GetComponent<PhotonView>());
            // The controller is disabled; the tests use only its collider as the other party in
            // trigger messages.
            local.enabled = false;
            player = local.GetComponent<Collider>();
        });
        EngineHost.LoadScene("Match");
        // One frame runs after loading before the tests check which chests are active.
        EngineHost.Step();
        return (manager, player);
    }

    private static DropItemData Item(string name, uint id, uint quantity)
    {
        DropItemData item = ScriptableObject.CreateInstance<DropItemData>();
        (item.itemName, item.itemID, item.itemQuantity, item.itemImage) = (name, id, quantity, Sprite.Create(null, default, default));
        return item;
    }

    /// <summary>
    /// Delivers the trigger message to the chest's collider with the player as the other collider.
    /// </summary>
    private static void Trigger(Chest chest, Collider player, string message = "OnTriggerEnter") => EngineHost.Trigger(message, chest.GetComponent<Collider>(), player);

    /// <summary>
    /// Holds F for exactly one frame, then releases it, so each call is a single press.
    /// </summary>
    private static void Press()
    {
        EngineHost.SetKey(KeyCode.F, true);
        EngineHost.Step();
        EngineHost.SetKey(KeyCode.F, false);
    }

    [Fact]
    public void ChestsOpen()
    {
        DropItemData[] drops = { Item("Skin", Skin, 1), Item("Coins", (uint)Coin, 5), Item("Gem", 3002, 2) };
        (ChestManager manager, Collider player) = Chests(2, drops);
        // Before any chest opens, no item panel and no item image is active.
        Assert.DoesNotContain(manager.itemPanels.Concat(manager.itemImages.Select(i => i.gameObject)), p => p.activeSelf);
        GameObject[] spawned = manager.chests.Where(c => c.activeSelf).ToArray();
        Assert.Equal(2, spawned.Length);
        Chest chest = spawned[1].GetComponent<Chest>();
        Assert.False(chest.interactMessage.gameObject.activeSelf);

        Trigger(chest, player);
        // Entering the trigger shows the prompt and marks the player inside; leaving clears both.
        Assert.True(chest.interactMessage.gameObject.activeSelf && manager.playerInsideChest);
        Assert.Equal("Press 'F' to open the chest", chest.interactMessage.text);
        Trigger(chest, player, "OnTriggerExit");
        Assert.False(chest.interactMessage.gameObject.activeSelf || manager.playerInsideChest);
        Trigger(chest, player);
        Press();
        Assert.True(Opened(chest.gameObject, "AbrirCofre"));
        Assert.True(Playing("OpenChest"));
        Assert.False(chest.interactMessage.gameObject.activeSelf);
        // Maps each shown name back to its drop; Single requires that name to match exactly one
        // drop.
        DropItemData[] shown = manager.itemNames.Select(n => drops.Single(d => d.itemName == n.text)).ToArray();
        for (int i = 0; i < 3; i++)
        {
            Assert.True(manager.itemPanels[i].activeSelf && manager.itemImages[i].gameObject.activeSelf);
            Assert.Same(shown[i].itemImage, manager.itemImages[i].sprite);
            Assert.Equal("x" + shown[i].itemQuantity, manager.itemQuantities[i].text);
        }
        // Chests cost no coins, so only the three shown drops are expected.
        Paid(0, shown.Select(d => (d.itemID, d.itemQuantity)));
        // After resetDelay seconds the item panels are hidden again.
        EngineHost.StepSeconds(manager.resetDelay);
        Assert.DoesNotContain(manager.itemPanels, p => p.activeSelf);
    }

    [Fact]
    public void ChestShowsNoMoreDropsThanItHoldsAndOpensOnce()
    {
        (ChestManager manager, Collider player) = Chests(5, Item("Algo", 0, 100000));
        // Only four chests exist, so asking for five activates all four.
        Assert.Equal(4, manager.chests.Count(c => c.activeSelf));
        Chest chest = manager.chests.First(c => c.activeSelf).GetComponent<Chest>();
        // A press outside any chest trigger opens nothing.
        Press();
        Assert.False(manager.itemPanels[0].activeSelf || Opened(chest.gameObject, "AbrirCofre"));

        Trigger(chest, player);
        Press();
        // With a single possible drop, only the first item panel is shown.
        Assert.Equal(new[] { true, false, false }, manager.itemPanels.Select(p => p.activeSelf));
        // The quantity 100000 is shown as 0.1, which is 100000 divided by 1,000,000.
        Assert.Equal(("Algo", "x0.1"), (manager.itemNames[0].text, manager.itemQuantities[0].text));
        Paid(0, new[] { (0u, 100000u) });

        EngineHost.StepSeconds(manager.resetDelay);
        Trigger(chest, player);
        // After the reset, the opened chest shows no prompt and a press opens no items, so a chest
        // opens once.
        Assert.False(chest.interactMessage.gameObject.activeSelf);
        Press();
        Assert.False(manager.itemPanels[0].activeSelf);
    }
}
