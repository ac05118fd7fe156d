/*
 * Runs the single-box gacha screen. Start reads the coin balance and enables the open button only
 * at 10 coins or more. It then groups drops by rank and rolls once to choose which loot box colour
 * and particle prefab to show. OpenLootBox charges 10 coins and opens the visible box. After the
 * animation, ShowDropPanel rolls ten rewards, puts them on the drop images and cards, and requests
 * each payout and log entry. Card reads the prefab chosen by the first roll through
 * GetCurrentParticlePrefab.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.UI.Demo.Connection;
using UnityEngine;
using UnityEngine.UI;

public class GachaManager : MonoBehaviour
{
    public GameObject dropPanel;
    public Image[] dropImage;
    public GameObject lootBoxBlue;
    public GameObject lootBoxPurple;
    public GameObject lootBoxRed;
    public GameObject currencyImage;
    public GameObject restartBtn;
    public Button openButton10;
    public GameObject commonParticlePrefab;
    public GameObject uncommonParticlePrefab;
    public GameObject epicParticlePrefab;
    public GameObject legendaryParticlePrefab;
    /// <summary>
    /// Stays null until ShowDrop matches one of the four known ranks; Card instantiates whatever
    /// this holds.
    /// </summary>
    private GameObject currentParticlePrefab;
    private readonly Scripts.GAT.GAT gat = new Scripts.GAT.GAT();
    private readonly Scripts.GLOGS.GLOGS glogs = new Scripts.GLOGS.GLOGS();

    private bool txnControl = true;
    public Button openButton;
    public GameObject backButton;

    public Text coinsText;

    public Droptier[] dropSprites;
    /// <summary>
    /// Maps each rank name to its drops. InitializeDrops builds it once from dropSprites, and both
    /// rolls read this map rather than the array.
    /// </summary>
    private Dictionary<string, List<Droptier>> dropDictionary = new Dictionary<string, List<Droptier>>();

    public List<GameObject> cards = new List<GameObject>();

    // Start is called before the first frame update

    async void Start()
    {

        // get the balance for a coins
        openButton.enabled = false;

        ulong _CoinAssetId = Connection.instance.GetCoinAssetId();
        // Start is async void, so Unity does not wait for it; the button stays disabled and the
        // rest of setup waits until the balance arrives.
        ulong _CurrentCoinBalance = await Connection.instance.GetCoinBalance();

        UpdateCoinsText(_CurrentCoinBalance);

        // This threshold matches the 10-coin charge in OpenLootBox.
        if (_CurrentCoinBalance >= 10)
        {
            openButton.enabled = true;
        }
    

        dropPanel.SetActive(false);
        restartBtn.SetActive(false);

        currencyImage.SetActive(true);

        backButton.SetActive(true);

        InitializeDrops();
        // Must run after InitializeDrops, because the roll reads only dropDictionary.
        RollGacha();
    }

    private void InitializeDrops()
    {
        foreach (var drop in dropSprites)
        {
            if (!dropDictionary.ContainsKey(drop.Rank))
            {
                dropDictionary[drop.Rank] = new List<Droptier>();
            }
            dropDictionary[drop.Rank].Add(drop);
        }
    }

    /// <summary>
    /// Weighted pick: sum every weight, draw a value between 0 and the total, then walk the drops
    /// adding weights until the running sum passes the draw. For example, with weights 70, 25 and 5
    /// the total is 100; a draw of 80 gives running sums of 70 and then 95, so the drop with weight
    /// 25 is shown. An empty dictionary gives a total of 0 and no drop is shown.
    /// </summary>
    private void RollGacha()
    {

        float totalProbability = 0;

        foreach (var kvp in dropDictionary)
        {
            foreach(var drop in kvp.Value)
            {
                totalProbability += drop.Probability;
            }
        }

        float randomValue = UnityEngine.Random.Range(0f, totalProbability);
        float cumulativeProbability = 0f;

        foreach (var kvp in dropDictionary)
        {
            foreach (var drop in kvp.Value)
            {
                cumulativeProbability += drop.Probability;
                if (randomValue < cumulativeProbability)
                {
                    ShowDrop(drop);
                    return;
                }
            }
        }
    }

    private void ShowDrop(Droptier drop)
    {
        // Common and Uncommon both show the blue box; any rank outside these four leaves the boxes
        // and the particle prefab unchanged.
        if (drop.Rank == "Common")
        {
            currentParticlePrefab = commonParticlePrefab;
            lootBoxBlue.SetActive(true);
            lootBoxPurple.SetActive(false);
            lootBoxRed.SetActive(false);
        }
        else if (drop.Rank == "Uncommon")
        {
            currentParticlePrefab = uncommonParticlePrefab;
            lootBoxBlue.SetActive(true);
            lootBoxPurple.SetActive(false);
            lootBoxRed.SetActive(false);
        }
        else if (drop.Rank == "Epic")
        {
            currentParticlePrefab = epicParticlePrefab;
            lootBoxBlue.SetActive(false);
            lootBoxPurple.SetActive(true);
            lootBoxRed.SetActive(false);
        }
        else if (drop.Rank == "Legendary")
        {
            currentParticlePrefab = legendaryParticlePrefab;
            lootBoxBlue.SetActive(false);
            lootBoxPurple.SetActive(false);
            lootBoxRed.SetActive(true);
        }
    }

    public GameObject GetCurrentParticlePrefab()
    {
        return currentParticlePrefab;
    }


    private void UpdateCoinsText(ulong coins)
    {
        coinsText.text = coins.ToString();
    }
    /// <summary>
    /// Returns the first drop of that rank in array order, or null if there is none.
    /// </summary>
    public Droptier GetDropByTier(string tier)
    {
        foreach (Droptier drop in dropSprites)
        {
            if (drop.Rank == tier)
            {
                return drop;
            }
        }
        return null;
    }

    public void OpenLootBox()
    {
        // pay for the gacha payment
        StartCoroutine(gat.RevokeTxn(10, PlayerPrefs.GetString("MyAddress")));

        // choose the lootbox that is active
        GameObject selectedLootBox = null;
        // Checked in blue, purple, red order. If none is active, no box animates, but the reward
        // coroutine below still runs.
        if (lootBoxBlue.activeSelf)
        {
            selectedLootBox = lootBoxBlue;
        }
        else if (lootBoxPurple.activeSelf)
        {
            selectedLootBox = lootBoxPurple;
        }
        else if (lootBoxRed.activeSelf)
        {
            selectedLootBox = lootBoxRed;
        }

        //Lootbox tomada?
        if (selectedLootBox != null)
        {
            LootBox lootBoxComponent = selectedLootBox.GetComponent<LootBox>();

            if (lootBoxComponent != null)
            {
                lootBoxComponent.OpenLootBox1();
            }
        }
        StartCoroutine(ShowDropPanel());

        if (txnControl == true)
        {
            txnControl = false;
        }

        currencyImage.SetActive(false);
        openButton10.gameObject.SetActive(false);
        openButton.gameObject.SetActive(false);

        backButton.SetActive(true);
    }
    /// <summary>
    /// Uses the same weighted draw as RollGacha but returns the drop. If the walk ends without a
    /// pick, for instance when the draw lands exactly on the total, it falls back to the first
    /// array entry.
    /// </summary>
    Droptier GetRandomDrop()
    {
        float totalProbability = 0;
        foreach (var kvp in dropDictionary)
        {
            foreach (var drop in kvp.Value)
            {
                totalProbability += drop.Probability;
            }
        }

        float randomValue = UnityEngine.Random.Range(0f, totalProbability);
        float cumulativeProbability = 0f;

        foreach (var kvp in dropDictionary)
        {
            foreach (var drop in kvp.Value)
            {
                cumulativeProbability += drop.Probability;
                if (randomValue < cumulativeProbability)
                {
                    return drop;
                }
            }
        }
        return dropSprites[0];
    }


    System.Collections.IEnumerator ShowDropPanel()
    {
        yield return new WaitForSeconds(3.5f); // wait until the opening animation has finish

        restartBtn.SetActive(true);
        backButton.SetActive(true);
        dropPanel.SetActive(true);

        // get the loot of the events
        List<Droptier> items = new List<Droptier>();

        // Ten rewards are rolled whatever the number of drop images. Rolls without a matching
        // image are neither shown nor paid, and images past the tenth get a null sprite.
        for (int j = 0; j < 10; j++)
        {
            items.Add(GetRandomDrop());
        }

        // asign the loot to the cards
        for (int i = 0; i < dropImage.Length; i++)
        {
            if (i < items.Count)
            {
                Droptier drop = items[i];
                dropImage[i].sprite = items[i].Image;

                // cards needs a FlipCard at every index that receives a reward.
                cards[i].GetComponent<FlipCard>().SetCard(items[i]);

                // Id 0 goes to MakePayment with the quantity only; any other id goes to
                // MakeAssetTxn along with that id.
                if (drop.Id == 0)
                {
                    StartCoroutine(gat.MakePayment(drop.Quantity, PlayerPrefs.GetString("MyAddress")));
                    StartCoroutine(glogs.LogActionRoutine(PlayerPrefs.GetString("MyAddress"), "You opened a chest and received " + drop.Name));
                } else
                {
                    StartCoroutine(gat.MakeAssetTxn(drop.Quantity, drop.Id, PlayerPrefs.GetString("MyAddress")));
                    StartCoroutine(glogs.LogActionRoutine(PlayerPrefs.GetString("MyAddress"), "You played the Gacha and received " + drop.Name));
                }
            }
            else
            {
                dropImage[i].sprite = null;
            }
          
        }
    }

}
