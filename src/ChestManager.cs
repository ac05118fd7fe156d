using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scripts.GAT;
using Scripts.GLOGS;

public class ChestManager : MonoBehaviour
{
    public List<DropItemData> possibleDrops; // Lista de items posibles para el cofre
    public Image[] itemImages; // Imágenes de los items para mostrar
    public Text[] itemNames; // Nombres de los items para mostrar
    public Text[] itemQuantities; // Cantidades de los items para mostrar
    public GameObject[] itemPanels; // Paneles de los items para mostrar
    public float resetDelay = 1f; // Tiempo de espera antes de resetear el cofre
    public bool playerInsideChest = false; // Estado si el jugador está dentro del chest

    public GameObject[] chests;
    public int totalChests = 10; 
    public int chestsToSpawn = 5; // Número de cofres a activar aleatoriamente

    readonly GAT gat = new GAT();
    readonly GLOGS glogs = new GLOGS();
    private List<DropItemData> currentDrops = new List<DropItemData>();

    void Start()
    {
        //cuando empieze tiene que estar apagadas las imagenes
        for (int i = 0; i < itemImages.Length; i++)
        {
            itemImages[i].gameObject.SetActive(false);
            itemPanels[i].SetActive(false);
        }
 
        for (int i = 0; i < chests.Length; i++)
        {
            chests[i].SetActive(false); // Desactivar todos los cofres
        }
        SpawnRandomChests();
        Chest.OnChestInteraction += HandleChestInteraction;

    }

    void Update()
    {
        
        if (Input.GetKeyDown(KeyCode.F) && currentDrops.Count == 0 && playerInsideChest) // Suponiendo que 'currentDrops.Count == 0' indica que el cofre no se ha abierto
        {
            OpenChest();
        }
    }


    public void SpawnRandomChests()
    {
        List<int> activatedIndices = new List<int>();

        for (int i = 0; i < Mathf.Min(chestsToSpawn, chests.Length); i++)
        {
            int randomIndex;
            do
            {
                randomIndex = Random.Range(0, chests.Length);
            }
            while (activatedIndices.Contains(randomIndex)); // Asegurarse de no activar el mismo cofre más de una vez

            activatedIndices.Add(randomIndex);
            if (chests[randomIndex] == null)
            {
                chests[randomIndex].SetActive(false);
            }
            else
            {
                chests[randomIndex].SetActive(true);
            }
        }
    }

    void OpenChest()
    {
        AudioManager.instance.Play("OpenChest");

        int numberOfItemsToShow = Mathf.Min(possibleDrops.Count, itemImages.Length);
        currentDrops.Clear();

        for (int i = 0; i < numberOfItemsToShow; i++)
        {
            int randomIndex = Random.Range(0, possibleDrops.Count);
            DropItemData randomItem = possibleDrops[randomIndex];
            currentDrops.Add(randomItem);

            // Mostrar la imagen, el nombre y la cantidad del item 
            itemImages[i].sprite = randomItem.itemImage;
            itemNames[i].text = randomItem.itemName;
                    if (randomItem.itemQuantity ==100000)
                     {
                        itemQuantities[i].text = "x0.1";
                    }else{
                        itemQuantities[i].text = "x" + randomItem.itemQuantity.ToString();
                    }

            if (randomItem.itemID == 0){

                StartCoroutine(gat.MakePayment(randomItem.itemQuantity, PlayerPrefs.GetString("MyAddress")));
                StartCoroutine(glogs.LogActionRoutine(PlayerPrefs.GetString("MyAddress"), "You opened a chest and received " + randomItem.itemName));

            }
            if (randomItem.itemID != 0){

                StartCoroutine(gat.MakeAssetTxn(randomItem.itemQuantity, randomItem.itemID, PlayerPrefs.GetString("MyAddress")));
                StartCoroutine(glogs.LogActionRoutine(PlayerPrefs.GetString("MyAddress"), "You opened a chest and received " + randomItem.itemName));
            }

            itemImages[i].gameObject.SetActive(true);
            itemPanels[i].SetActive(true);
        }

        // Resetear el cofre después de un retraso
        Invoke("ResetChest", resetDelay);
    }

    void OnDestroy()
    {
        Chest.OnChestInteraction -= HandleChestInteraction;
    }

    void HandleChestInteraction(bool isInside)
    {
        playerInsideChest = isInside;
    }

    void ResetChest()
    {
        for (int i = 0; i < itemImages.Length; i++)
        {
            itemImages[i].gameObject.SetActive(false);
            itemPanels[i].SetActive(false);
        }
        currentDrops.Clear();
    }
}
