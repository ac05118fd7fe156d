using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RockFallEvent : MonoBehaviour
{    
    public Transform FloorPos;
    public Transform RuufPos;
    public Transform Boss;
    public float radius;
    public GameObject decalPrefab;
    public GameObject[] rocks;
    public float ExcludeBossRadius = 5f;
    public float decalDuration = 8f;
    public float rocksDuration = 8f;
    public float eventRockFallDuration =5f;

    void Start()
    {

    }

    //force event
    public void RockEvent(List<Vector3> generatedPos,List<int> generatedRocks)
    {   
        StartCoroutine(RocksAction(2f, generatedPos, generatedRocks));
    }
    IEnumerator RocksAction(float delay,List<Vector3> generatedPos, List<int> generatedRocks)
    {
        //delay
        yield return new WaitForSeconds(delay);

        //sincronice the duration separate the time of each rock 
        for (int i = 0; i < generatedPos.Count; i++)
        {
            GenerateRockAndDecalAtTimeAndPos(generatedPos[i], eventRockFallDuration / generatedPos.Count * i, generatedRocks.ToArray()[i]);
        }

        //delay
        yield return new WaitForSeconds(0.2f);
    }

    //generate decal and single rock at position
    public void GenerateRockAndDecalAtTimeAndPos(Vector3 pos,float time,int rockIndex) {
        //generate decal
        StartCoroutine(GenerateDecalsAtPos(pos, time));
        //generate rock
        StartCoroutine(GenerateRocksAtPos(pos, time, rockIndex));
    }
    //generate decals
    IEnumerator GenerateDecalsAtPos(Vector3 pos,float delay) {
        //delay
        yield return new WaitForSeconds(delay);

        //calculate pos decal (sup)
        Vector3 posAtFloor = new Vector3(pos.x, FloorPos.position.y, pos.z);
        Vector3 posAfterCalc = posAtFloor + gameObject.transform.position;
        Vector3 decalPos = new Vector3(posAfterCalc.x, 0, posAfterCalc.z);
        //instance decal and delet
        GameObject decalGen = Instantiate(decalPrefab, posAtFloor, FloorPos.rotation);
        //destroy after constant time duration
        Destroy(decalGen, decalDuration);

        //delay
        yield return new WaitForSeconds(0.2f);
    }

    IEnumerator GenerateRocksAtPos(Vector3 pos, float delay,int rockIndex)
    {
        //delay
        yield return new WaitForSeconds(delay);

        //calculate pos decal (sup)
        Vector3 posInRuuf = new Vector3(pos.x, RuufPos.transform.position.y, pos.z);
        Vector3 posAfterCalc = posInRuuf + gameObject.transform.position;
        //instance decal and delet
        GameObject rockGen = Instantiate(rocks[rockIndex], posInRuuf, Quaternion.Euler(Random.Range(0,360), Random.Range(0, 360), Random.Range(0, 360)));
        //destroy after constant time duration
        Destroy(rockGen, rocksDuration);

        //delay
        yield return new WaitForSeconds(0.2f);
    }

    public List<int> GenerateRandomRocks(int amount)
    {
        List<int> positionsRocks = new List<int>();
        //generar
        for (int i = 0; i < amount; i++)
        {
            int rock_index = Random.Range(0,rocks.Length);
            positionsRocks.Add(rock_index);
        }
        return positionsRocks;
    }
    public List<Vector3> GenerateRandomPositions(int amount)
    {
        //lista de vectores posibles
        List<Vector3> positions = new List<Vector3> ();

        //caer en todos los players
        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
        Debug.Log("total player " + players.Length.ToString());

        foreach (GameObject player in players)
        {
            //generar un vector
            Vector3 randVect = new Vector3(player.transform.position.x, RuufPos.position.y, player.transform.position.z);
            //agregarle 
            positions.Add(randVect);

            //restar la cantidad 
            amount--;
        }

        //rellenar la lista de vectores localizados aleatoriamente
        for (int i = 0; i < amount; i++)
        {
            bool inRangeR = true;
            bool isRan = true;
            Vector3 randVect = randomPosGen();
            while (inRangeR || isRan)
            {
                //generar un vector
                randVect = randomPosGen();

                //preguntar si es mayor a la distancia exclusiva
                isRan = false;
                foreach (Vector3 player in positions)
                {
                    //preguntar si existe el vector
                    isRan |= inRange(player, randVect);
                }

                //preguntar si es mayor
                inRangeR = inRange(randVect, Boss.transform.position);
            }

            //agregarle a la lista de aleatorios
            positions.Add(randVect);
        }
        return positions;
    }

    //generador de vectores
    Vector3 randomPosGen() {
        //generar un vector 3 aleatorio en base al radio
        return new Vector3(Random.Range(-radius, radius), RuufPos.position.y, Random.Range(-radius, radius)) + new Vector3(transform.position.x, 0, transform.position.z);
    }
    //preguntar si es mayor al maximo indicado
    bool inRange(Vector3 pos, Vector3 objPos)
    {
        float x = pos.x, z = pos.z, xObj = objPos.x, zObj = objPos.z;
        //cambiar a un vector2
        Vector2 pos2 = new Vector2(x,z), playerPos = new Vector2 (xObj,zObj);
        //preguntar si es mayor
        if (Vector2.Distance(pos2, playerPos) < ExcludeBossRadius) {
            return true;
        }
        return false;
    }
}
