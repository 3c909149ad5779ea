/*
 * Spawn point that destroys itself TimeToDestroy seconds after Start. Summon, called from outside,
 * rolls once, picks one EnemyList prefab by the same closest-chance-above-the-roll rule Enemy uses
 * for drops, and spawns it already chasing, linked to the room and parented beside the spawner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemySpawn : MonoBehaviour
{
    public EnemySpawnSettings[] EnemyList;
    [SerializeField]
    private float TimeToDestroy;
    [HideInInspector]
    public RoomEnemySpawner spawnRoom;
    public bool BigEnemy;
    private void Start()
    {
        StartCoroutine(WaitToDie());
    }
    public void Summon()
    {
        // Roll 60 with chances 70, 100, 40: 40 is excluded, distances are 10 and 40, so the 70
        // entry spawns.
        float SummonChance = Random.Range(0f, 100f);
        List<EnemySpawnSettings> BestEnemys = new List<EnemySpawnSettings>();
        List<float> BestEnemysLenght = new List<float>();
        for (int i = 0; i < EnemyList.Length; i++)
        {
            if (SummonChance <= EnemyList[i].Chance)
            {
                float SummonLenght = SummonChance - EnemyList[i].Chance;
                if (SummonLenght < 0)
                {
                    SummonLenght = -SummonLenght;
                }
                BestEnemysLenght.Add(SummonLenght);
                BestEnemys.Add(EnemyList[i]);
            }
        }
        // BestEnemys[0] needs a candidate; an entry with Chance 100 always qualifies, since the
        // roll never exceeds 100.
        if (BestEnemys.Count != 0)
        {
            for (int i = 0; i < BestEnemys.Count; i++)
            {
                for (int j = 0; j < BestEnemys.Count; j++)
                {
                    if (j + 1 != BestEnemys.Count)
                    {
                        if (BestEnemysLenght[j] >= BestEnemysLenght[j + 1])
                        {
                            float tempLends = BestEnemysLenght[j];
                            BestEnemysLenght[j] = BestEnemysLenght[j + 1];
                            BestEnemysLenght[j + 1] = tempLends;


                            EnemySpawnSettings tempSummon = BestEnemys[j];
                            BestEnemys[j] = BestEnemys[j + 1];
                            BestEnemys[j + 1] = tempSummon;
                        }
                    }
                }
            }
        }
        GameObject EnemyObject = Instantiate(BestEnemys[0].EnemyPrefab, transform.position, Quaternion.identity);
        EnemyObject.GetComponent<Enemy>().chasing = true;
        // The room reference lets the enemy lower the room's EnemyCount on death.
        EnemyObject.GetComponent<Enemy>().SpawnedRoom = spawnRoom;
        EnemyObject.transform.SetParent(transform.parent);
        if(BigEnemy)
        {
            // The new enemy's Start has not run yet, so setting the flag here still applies the
            // big stats in Enemy.Start.
            EnemyObject.GetComponent<Enemy>().BigEnemy = true;
        }
        
    }
    IEnumerator WaitToDie()
    {
        yield return new WaitForSeconds(TimeToDestroy);
        Destroy(gameObject);
    }
}
