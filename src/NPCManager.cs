/*
 * Spawns NPC prefabs at random spawn points and respawns killed NPCs. An NPC is deactivated and
 * then reactivated after RespawnTime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NPCManager : MonoBehaviour
{
    public Transform[] SpawnPoints;
    public int NPCCount;
    public float RespawnTime;
    public GameObject _NPCPrefab;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    IEnumerator CreateNPCPlayers()
    {
        for(int i=0; i < NPCCount; i++)
        {
            CreateNPC();
            yield return new WaitForSeconds(0.5f);
        }
    }

    void CreateNPC()
    {
        // RoundToInt((n-1)*Random.value) gives 0..n-1, but with 3 points index 1 covers [0.5,1.5),
        // so it comes up twice as often as each end.
        Instantiate(_NPCPrefab, SpawnPoints[ Mathf.RoundToInt((SpawnPoints.Length-1) * Random.value)].position, Quaternion.identity);
    }

    public void RespawnPlayer(GameObject _NPCObject)
    {
        // The coroutine runs on the manager, so it keeps going while the NPC itself is inactive.
        StartCoroutine(ReviveAction(_NPCObject));
    }
    IEnumerator ReviveAction(GameObject _NPCObject)
    {
        _NPCObject.gameObject.SetActive(false);
        yield return new WaitForSeconds(RespawnTime);
        // Reactivating fires the NPC's OnEnable, which restores its life and shield.
        _NPCObject.gameObject.SetActive(true);
    }
}
