/*
 * Summoning marker that destroys itself after TimeToDestroy. Until then, Summon creates
 * EnemyPrefab at the marker's position, already chasing and tied to spawnRoom.
 */
using UnityEngine;
using System.Collections;

public class SummonProjectTile : MonoBehaviour
{
    public GameObject EnemyPrefab;
    [SerializeField] private float TimeToDestroy;
    [HideInInspector] public RoomEnemySpawner spawnRoom;

    void Start()
    {
        StartCoroutine(WaitToDie());
    }

    public void Summon()
    {
        GameObject enemy = Instantiate(EnemyPrefab, transform.position, Quaternion.identity);
        enemy.GetComponent<Enemy>().chasing = true;
        // May be null, as SummoningMage passes when it has no room; the parenting below is then
        // skipped.
        enemy.GetComponent<Enemy>().SpawnedRoom = spawnRoom;
        // It joins the room's enemies (child 2/3), as a marker's enemy does.
        if (spawnRoom != null)
            enemy.transform.SetParent(spawnRoom.transform.GetChild(2).GetChild(3));
    }

    IEnumerator WaitToDie()
    {
        yield return new WaitForSeconds (TimeToDestroy);
        Destroy(gameObject);
    }
}
