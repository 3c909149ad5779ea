/*
 * Fills one room with enemies and tracks them until it is cleared. The generator calls
 * SpawnBossRoom for the boss room and then SetRoomSettings for each ordinary room; entering the
 * room later calls SpawnEnemy. Each spawned enemy is parented under the room's third child's
 * fourth child, gets this spawner and raises EnemyCount; when CheckEnemy finds the count at zero
 * it spawns the next wave while Waves remain, otherwise it opens the doors and marks the room
 * cleared.
 */
using UnityEngine;

public class RoomEnemySpawner : MonoBehaviour {
    [HideInInspector] public GameObject SpawnObject;

    [HideInInspector] public GameObject BossPrefab;
    bool bossRoom;

    [HideInInspector] public int EnemyCount;
    public float EnemySpawnChance = 90;
    int BigEnemySpawnChance = 20;

    [Header("Waves")]
    public bool WavesRoom;
    /// <summary>
    /// Extra waves left after the current one; set by SetRoomSettings and counted down by
    /// SpawnNextWave.
    /// </summary>
    int Waves;
    [SerializeField] int MaxWaves = 3;
    public int WavesRoomSpawnChance = 30;

    Room RoomLogic;
    void Start() {
        RoomLogic = GetComponent<Room>();
    }

    public void SetRoomSettings(GameObject NewSpawnObject) {
        SpawnObject = NewSpawnObject;

        // The boss is set before this runs, so a boss room is never a wave room.
        if (Random.Range(0, 100) < WavesRoomSpawnChance && !bossRoom) {
            WavesRoom = true;
            FindObjectOfType<UIDungeonGenerator>().CreateWavesRoom(RoomLogic.UIid);
            // Integer range excludes the maximum, so with MaxWaves 3 a wave room gets 1 or 2 extra
            // waves.
            Waves = Random.Range(1, MaxWaves);
        }
    }

    public void SpawnEnemy() {
        // A boss room spawns only the boss and returns, so the boss is its only enemy.
        if (bossRoom) {
            SpawningBoss();
            FindObjectOfType<MusicManager>().SetBossBattleMusic();
            return;
        }
        FindObjectOfType<MusicManager>().SetBattleMusic();

        bool allreadyBig = false;
        bool spawningBig = false;

        // One roll per call: below BigEnemySpawnChance (20) the first guaranteed enemy is big, and
        // spawningBig keeps a second from being big; every wave rolls again.
        var bigEnemyRoll = Random.Range(0, 100);

        //- Spawn enemies
        for (int EnemySpawns = 0; EnemySpawns < transform.GetChild(2).GetChild(1).childCount; EnemySpawns++) {
            if (allreadyBig == false) {
                for (int secondenemy = 0; secondenemy < 2; secondenemy++) {
                    if (bigEnemyRoll < BigEnemySpawnChance && spawningBig == false) {
                        spawningBig = true;
                        SpawningEnemy(EnemySpawns, true);
                    } else {
                        SpawningEnemy(EnemySpawns, false);
                    }

                    EnemySpawns++;
                }

                allreadyBig = true;
            }

            if (EnemySpawns < transform.GetChild(2).GetChild(1).childCount && Random.Range(0, 100f) < EnemySpawnChance) {
                SpawningEnemy(EnemySpawns, false);
            }
        }
    }
        void SpawningEnemy(int i, bool bigEnemy) {
            var enemy = Instantiate(SpawnObject, transform.GetChild(2).GetChild(1).GetChild(i).position, Quaternion.identity);


            enemy.transform.parent = transform.GetChild(2).GetChild(3);
            enemy.GetComponent<EnemySpawn>().spawnRoom = GetComponent<RoomEnemySpawner>();

            if (bigEnemy) {
                enemy.GetComponent<EnemySpawn>().BigEnemy = true;
            }

            EnemyCount++;
        }

    #region Boss
    public void SpawnBossRoom() {
        if (BossPrefab != null) {
            FindObjectOfType<UIDungeonGenerator>().CreateBossRoom(RoomLogic.UIid);
            bossRoom = true;
            // Marked used so that a chest placed later keeps the boss icon on the map.
            RoomLogic.UsedRoom = true;
        }
    }
    public void SpawningBoss() {
        int EnemySpawns = Random.Range(0, transform.GetChild(2).GetChild(1).childCount - 1);
        var enemy = Instantiate(BossPrefab, transform.GetChild(2).GetChild(1).GetChild(EnemySpawns).position, Quaternion.identity);

        enemy.transform.parent = transform.GetChild(2).GetChild(3);
        RoomLogic.UsedRoom = true;
        enemy.GetComponent<EnemySpawn>().spawnRoom = GetComponent<RoomEnemySpawner>();

        EnemyCount++;
        }
        
    #endregion


    /// <summary>
    /// Example with Waves 2: the first two times the count reaches zero a new wave spawns and Waves
    /// drops to 1, then 0; the third time the doors open, the map marks the room cleared and
    /// Cleared stops CloseDoor.
    /// </summary>
    public void CheckEnemy() {
        if (EnemyCount <= 0) {
            if (Waves > 0) {
                SpawnNextWave();
            } else { 
                var logic = GetComponent<RoomDoorSwitcher>();
                logic.OpenDoor();
                RoomLogic.RoomInUI.GetComponent<UIRoom>().ClearTheRoom();
                logic.Cleared = true;
            }
        }            
    }

    void SpawnNextWave() {
        SpawnEnemy();
        Waves--;
    }
}
