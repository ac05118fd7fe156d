using UnityEngine;

public class CreatePlayerInGame : MonoBehaviour
{
    public Transform[] spawnPoints; // Array de Transforms para los puntos de spawn

    [SerializeField] private GameObject[] selectedCharacters;


    public void InstantiateSelectedCharacter(GameObject characterPrefab, int playerIndex)
    {
        if (playerIndex >= 0 && playerIndex < spawnPoints.Length && characterPrefab != null)
        {
            // Destruir al personaje actual si lo hay
            if (selectedCharacters[playerIndex] != null)
            {
                Destroy(selectedCharacters[playerIndex]);
            }

            // Instantiate el nuevo personaje y actualizar el array
            selectedCharacters[playerIndex] = Instantiate(characterPrefab, spawnPoints[playerIndex].position, spawnPoints[playerIndex].rotation);
        }
        else
        {
            Debug.LogWarning("Punto de spawn, índice de jugador o personaje no válidos.");
        }
    }

}
