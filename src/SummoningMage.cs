/*
 * Casting enemy that places a summoning marker and hands it the enemy prefab and its own room.
 * With a room, the marker goes on a random point among the children of the room's child 2/1;
 * without a room, it goes on the player's position.
 */
using UnityEngine;
using System.Collections.Generic;

public class SummoningMage : basicMage
{
    [Header ("Spell")]
    [SerializeField] private GameObject SpellPrefab;
    [SerializeField] private GameObject SummonPrefab;

    protected override void CastSpell()
    {
        base.CastSpell();
        Transform ChasingObject = GameObject.FindGameObjectWithTag("Player").transform;
        if (Deadth == false)
        {
            if (SpawnedRoom != null)
            {
                // The count rises as soon as the marker is placed, before the summoned enemy
                // exists.
                SpawnedRoom.EnemyCount++;
                List<Transform> points = new List<Transform>();
                for (int i = 0; i < SpawnedRoom.transform.GetChild(2).GetChild(1).childCount; i++)
                {
                    points.Add (SpawnedRoom.transform.GetChild(2).GetChild(1).GetChild(i).transform);
                }
                // Integer Random.Range excludes the upper bound, e.g. 4 points give indices 0 to
                // 3, so at least one point is needed.
                int point = Random.Range(0, points.Count);
                GameObject Summon = Instantiate (SpellPrefab, points[point].position, Quaternion.identity);
                Summon.GetComponent<SummonProjectTile>().EnemyPrefab = SummonPrefab;
                Summon.GetComponent<SummonProjectTile>().spawnRoom = SpawnedRoom;
            }
            else
            {
                GameObject Summon = Instantiate (SpellPrefab, ChasingObject.position, Quaternion.identity);
                Summon.GetComponent<SummonProjectTile>().EnemyPrefab = SummonPrefab;
                Summon.GetComponent<SummonProjectTile>().spawnRoom = SpawnedRoom;
            }

            cast = true;
            AU.PlayOneShot(CastSound);
        };
    }
}
