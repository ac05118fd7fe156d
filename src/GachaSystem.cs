/*
 * Runs the ten-pull gacha screen. Start shows the coin balance, enables the ten-pull button only
 * at 90 coins or more, starts the theme music and groups drops by rank. OpenLootBox10 charges 90
 * coins, plays the opening sound, opens the visible loot box and starts Show10DropImages. After
 * the animation, that coroutine rolls ten weighted rewards, assigns them to images and cards, and
 * requests each payout and log entry one second apart. FlipCard looks up drops in this component's
 * dropSprites.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.UI.Demo.Connection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GachaSystem : MonoBehaviour
{
    public GameObject dropPanel10;
    public GameObject lootBoxBlue;
    public GameObject lootBoxPurple;
    public GameObject lootBoxRed;
    public GameObject currencyImage;
    public GameObject openButton;
    public GameObject restartBtn;
    public Button openButton10;

    public Text coinsText;

    public Image[] dropImage10;
    private readonly Scripts.GAT.GAT gat = new Scripts.GAT.GAT();
    private readonly Scripts.GLOGS.GLOGS glogs = new Scripts.GLOGS.GLOGS();

    public Droptier[] dropSprites;
    private Dictionary<string, List<Droptier>> dropDictionary = new Dictionary<string, List<Droptier>>();
    public GameObject backButton;
    public List<GameObject> cards = new List<GameObject>();

    // Start is called before the first frame update
    async void Start()
    {

        //check that the user has sufficient points to make a 10pull gacha
        openButton10.enabled = false;
        ulong _CoinAssetId = Connection.instance.GetCoinAssetId();
        ulong _CurrentCoinBalance = await Connection.instance.GetCoinBalance();

        UpdateCoinsText(_CurrentCoinBalance);

        // This threshold matches the 90-coin charge in OpenLootBox10.
        if (_CurrentCoinBalance >= 90)
        {
            openButton10.enabled = true;
        }

        AudioManager.instance.Play("GachaTheme");
        dropPanel10.SetActive(false);
        restartBtn.SetActive(false);

        currencyImage.SetActive(true);

        backButton.SetActive(true);

        InitializeDrops();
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

    private void RollGacha()
    {

        float totalProbability = 0;


        foreach (var kvp in dropDictionary)
        {
            foreach (var drop in kvp.Value)
            {
                totalProbability += drop.Probability;
            }
        }

        float randomValue = Random.Range(0f, totalProbability);
        float cumulativeProbability = 0f;

        foreach (var kvp in dropDictionary)
        {
            foreach (var drop in kvp.Value)
            {
                cumulativeProbability += drop.Probability;
                if (randomValue < cumulativeProbability)
                {
                    return;
                }
            }
        }
    }

    public void RestartScene()
    {
        SceneManager.LoadScene("Gacha");
    }

    private void UpdateCoinsText(ulong coins)
    {
        coinsText.text = coins.ToString();
    }
    /// <summary>
    /// Returns the first drop of the given rank in array order, or null if there is none.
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

    public void OpenLootBox10()
    {
        // pay for the gacha payment
        StartCoroutine(gat.RevokeTxn(90, PlayerPrefs.GetString("MyAddress")));

        AudioManager.instance.Play("OpenLootbox");

        GameObject selectedLootBox = null;
        // Checked in blue, purple, red order, and the first active box gets OpenLootBox10. If none
        // is active, no box animates, but the rewards are still rolled.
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


        if (selectedLootBox != null)
        {
            LootBox lootBoxComponent = selectedLootBox.GetComponent<LootBox>();

            if (lootBoxComponent != null)
            {
                lootBoxComponent.OpenLootBox10();
            }
        }

        StartCoroutine(Show10DropImages());
        currencyImage.SetActive(false);
        openButton10.gameObject.SetActive(false);
        openButton.SetActive(false);
        backButton.SetActive(true);

    }

    public void BackToMenu()
    {
        AudioManager.instance.Pause("GachaTheme");
        SceneManager.LoadScene("DemoMenu", LoadSceneMode.Single);
    }

    /// <summary>
    /// Weighted draw: with weights 60, 30 and 10 and a draw of 65, the running sums are 60 and then
    /// 90, so the walk stops at the second drop. A draw that never falls below a running sum, such
    /// as one equal to the total, returns the first array entry.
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

        float randomValue = Random.Range(0f, totalProbability);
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

    System.Collections.IEnumerator Show10DropImages()
    {
        yield return new WaitForSeconds(3.5f); // wait until opening animation has finished

        restartBtn.SetActive(true);
        dropPanel10.SetActive(true);


        List<Droptier> selectedDrops = new List<Droptier>();
        // Rolls without a matching image are neither shown nor paid, and images past the tenth are
        // cleared.
        for (int j = 0; j < 10; j++)
        {
            selectedDrops.Add(GetRandomDrop());
        }

        for (int i = 0; i < dropImage10.Length; i++)
        {
            if (i < selectedDrops.Count)
            {
                Droptier drop = selectedDrops[i];
                dropImage10[i].sprite = selectedDrops[i].Image;

                // cards needs a FlipCard at every index that receives a reward.
                cards[i].GetComponent<FlipCard>().SetCard(selectedDrops[i]);

                // Id 0 goes to MakePayment with the quantity; any other id goes to MakeAssetTxn
                // with that id.
                if (drop.Id == 0)
                {
                    StartCoroutine(gat.MakePayment(drop.Quantity, PlayerPrefs.GetString("MyAddress")));
                    StartCoroutine(glogs.LogActionRoutine(PlayerPrefs.GetString("MyAddress"), "You opened a chest and received " + drop.Name));
                }
                else
                {
                    StartCoroutine(gat.MakeAssetTxn(drop.Quantity, drop.Id, PlayerPrefs.GetString("MyAddress")));
                    StartCoroutine(glogs.LogActionRoutine(PlayerPrefs.GetString("MyAddress"), "You played the Gacha and received " + drop.Name));
                }

                // Spaces the rewards and their transaction requests one second apart. The wait
                // sits inside the reward branch, so empty images are cleared without delay.
                yield return new WaitForSeconds(1.0f);
            }
            else
            {
                dropImage10[i].sprite = null;
            }
        }
    }

}
