/*
 * Builds one dungeon floor at a time from the presets. Generate places a random start room, and
 * GenerateRoom, one coroutine per room, adds a corridor and a fitting open room at each free
 * doorway until currooms reaches MaxOpenRooms, then caps the remaining doorways with locked
 * dead-end rooms. One second later CreateingSpecialRooms turns dead ends into the start, portal
 * and, on Floor 1, shop rooms, marks a boss room and gives the other rooms chests and enemies;
 * FinishGeneration then moves the player in and advances Floor. A failed overlap check restarts
 * the whole build through ReloadGeneration.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

public class DungeonGenerator : MonoBehaviour { 
    #region Variables
    /// <summary>
    /// Indexed by DungeonLevel; each preset's DungeonLevels array is indexed by Floor, which
    /// StartGenerate keeps between 0 and 2 while building.
    /// </summary>
    public DungeonSettings[] Presets;
    public int DungeonLevel;
    /// <summary>
    /// Raised by FinishGeneration only after a floor is done, so during a build it still names the
    /// floor being built.
    /// </summary>
    public int Floor;

    /// <summary>
    /// Every open and locked room placed on this floor; SpawnSpecialRoom swaps a replaced dead
    /// end's entry for its special room, and SpawnRoomObjects walks the list at the end.
    /// </summary>
    List<Room> GeneratedRooms;
    /// <summary>
    /// Cap on currooms, which already counts the start room: with 6, at most five rooms grow from
    /// doorways before the rest are capped with locked rooms.
    /// </summary>
    public int MaxOpenRooms = 6;

    /// <summary>
    /// Parent of every generated room and corridor, so ClearDungeon can wipe a floor and
    /// CreateingSpecialRooms can scan it.
    /// </summary>
    public Transform GenerationStart;
    [SerializeField] DungeonGeneratorCreateUI CreateUI;

    [SerializeField] UIDungeonGenerator UImap;

    public UnityEvent GenerationEvent;
    /// <summary>
    /// Open rooms placed so far; Generate sets it to 1 for the start room and only CreateRoom
    /// raises it.
    /// </summary>
    int currooms;
    /// <summary>
    /// Next id to give a room; each room's UIid ties it to its map entry, and ClearDungeon restarts
    /// the count at 0.
    /// </summary>
    int UIid;
    #endregion

    #region Start
    //Generate trigger
    bool Generating;
    /// <summary>
    /// Set by SpawnSpecialRoom to the start room's fourth child; FinishGeneration moves the player
    /// there.
    /// </summary>
    Transform spawnpoint;
    public Transform SpawnRoomTeleport;
    #endregion


    #region New
    /// <summary>
    /// Resets the floor but keeps DungeonLevel, unlike ClearData.
    /// </summary>
    public void ClearDataOnPlay() {
        Floor = 0;
    }
    public void ClearData() {
        Floor = 0;
        DungeonLevel = 0;
        FindObjectOfType<LocationUI>().OnEnterMenu(1);
    }
    /// <summary>
    /// Floor counts up after each finished floor, so after the third floor (Floor 3) the next call
    /// moves to the next preset and builds its first floor; running out of presets sends the player
    /// back to the lobby without generating.
    /// </summary>
    public void StartGenerate() {
        if (Floor > 2) {
            Floor = 0;
            DungeonLevel++;
            // Example with two presets: level 1 after its third floor becomes level 2, and 2 <= 2
            // sends the player to the lobby; both counters end at 0, so the next call starts over
            // at the first preset.
            if (Presets.Length <= DungeonLevel) { // if next level preset = null - load lobby
                DungeonLevel = 0;
                GameObject.FindGameObjectWithTag("Player").transform.position = SpawnRoomTeleport.position;
                FindObjectOfType<MusicManager>().SetLobbyMusic();
                return;
            }
        }
        // The loading overlay goes up here and comes down in FinishGeneration; reloads call
        // Generate directly, so it stays up through every retry.
        CreateUI.StartLoad();
        Generate();
    }
    #endregion

    #region GenerationDungeonRooms
    public void Generate() {
        // Generating blocks a second build until FinishGeneration or Reloading clears it.
        if (Generating) return;
        Generating = true;
        ClearDungeon();
        currooms = 1;
        var StartRoomPrefabID = Random.Range(0, Presets[DungeonLevel].DungeonLevels[Floor].OpenRooms.Length); //- Get Random start room ID
        var Start = Instantiate(Presets[DungeonLevel].DungeonLevels[Floor].OpenRooms[StartRoomPrefabID], GenerationStart.position, Quaternion.identity); //- Create start room and save it
        Start.GetComponent<Room>().RoomInUI = UImap.GenerateStartRoom(StartRoomPrefabID);
        Start.GetComponent<Room>().UIid = UIid;
        UIid++;
        // The list is created after the start room, but GenerateRoom adds the start room only
        // after its first delay, so it still lands in the list.
        GeneratedRooms = new List<Room>();

        StartCoroutine(GenerateRoom(Start)); // Require 0.05 delay because of instatiate object doesn't work sometimes

        // Runs alongside the room coroutines without waiting on them; it scans whatever
        // GenerationStart holds once its fixed delay ends.
        StartCoroutine(CreateingSpecialRooms());
    }
    public void ClearDungeon() {
        //- Clear old rooms
        for (int i = 0; i < GenerationStart.childCount; i++) {
            // Destroy takes effect at the end of the frame, so childCount and the child indices
            // stay stable while this loop runs.
            Destroy(GenerationStart.GetChild(i).gameObject);
        }
        UImap.ClearUI();
        UIid = 0;
    }
    void FinishGeneration() {
        // spawnpoint comes from the start special room, so this needs SpawnSpecialRoom with
        // SpecialID 0 to have run first.
        GameObject.FindGameObjectWithTag("Player").transform.position = spawnpoint.position;
        Generating = false;

        CreateUI.EndLoad();
        FindObjectOfType<MusicManager>().SetNoBattleMusic();

        FindObjectOfType<LocationUI>().OnChangeLocation();

        // Raised last so the boss, chest and enemy steps before it still read the floor just
        // built; after the third floor it reaches 3, which StartGenerate turns into the next
        // preset.
        Floor++;
    }
    void SpawnRoomObjects() {
        //- Iterate every room
        for (int i = 0; i < GeneratedRooms.Count; i++) { 
            //- If the room isn't special or null let it work
            if (GeneratedRooms[i] != null && !GeneratedRooms[i].SpecialRoom) {
                // Entries destroyed by Unity's null check or flagged SpecialRoom are skipped; this
                // runs after the boss room is chosen, so SetRoomSettings can keep the boss room
                // from becoming a wave room.
                GeneratedRooms[i].SpawnChest();
                GeneratedRooms[i].GetComponent<RoomEnemySpawner>().SetRoomSettings(Presets[DungeonLevel].DungeonLevels[Floor].SpawnObject);
            }
        }
    }
    #endregion

    #region DisableIncorrectGeneration
    /// <summary>
    /// StopAllCoroutines halts every room coroutine, CreateingSpecialRooms and any earlier
    /// Reloading, so several failed checks at once lead to a single restart; the half-built rooms
    /// stay until Generate clears them.
    /// </summary>
    public void ReloadGeneration(string Error) {
        //- Stop all coroutines in script
        StopAllCoroutines();
        Debug.Log(Error);
        //- Reload Generation
        StartCoroutine(Reloading());
    }
    IEnumerator Reloading() {
        yield return new WaitForSeconds(0.2f);
        // Generating is still true from the aborted build and must be cleared here, or Generate's
        // guard would refuse the restart.
        Generating = false;
        Generate();
    }

    #endregion

    #region SpawnLockedRooms
    IEnumerator CreateingSpecialRooms() {
        yield return new WaitForSeconds(1f);
        CreateUI.SpawnLoad();
        //- Create new list for locked rooms
        List<GameObject> lockedRooms = new List<GameObject>();
        //- Iterate every spawned room
        for (int i = 0; i < GenerationStart.childCount; i++) { 
            //- If room has script
            if (GenerationStart.GetChild(i).GetComponent<Room>()) {
                Room room = GenerationStart.GetChild(i).GetComponent<Room>();
                //- If the room has no open sides add to list
                if (!room.down && !room.up && !room.left && !room.right) { 
                    // Rooms with no open side are the dead ends that can become special or boss
                    // rooms.
                    lockedRooms.Add(GenerationStart.GetChild(i).gameObject);
                }
            }
        }

        // Start, exit and shop need up to three dead ends, and a boss one more, so fewer forces a
        // full rebuild.
        if (lockedRooms.Count < 3 || Floor == 1 && Presets[DungeonLevel].DungeonLevels[Floor].BossPrefab != null && lockedRooms.Count < 4) {
            // Example: Floor 1 with a boss prefab and 3 dead ends gives 3 < 4 and reloads; Floor 0
            // with 3 passes, using two for start and portal.
            ReloadGeneration("Low rooms");
            yield break;
        }

        //- Make special room
        SpawnSpecialRoom(lockedRooms, Presets[DungeonLevel].DungeonLevels[Floor].SpawnRooms, 0);

        SpawnSpecialRoom(lockedRooms, Presets[DungeonLevel].DungeonLevels[Floor].PortalRooms, 1);
        
        if (Floor == 1) {
            SpawnSpecialRoom(lockedRooms, Presets[DungeonLevel].DungeonLevels[Floor].ShopRooms, 2);
        }

        yield return new WaitForSeconds(0.1f);
        CreateUI.EnemyLoad();
        if (Presets[DungeonLevel].DungeonLevels[Floor].BossPrefab != null) {
            // The boss goes into a remaining dead end; SpawnBossRoom marks it on the map before
            // SpawnRoomObjects hands it the enemy prefab.
            var rand = Random.Range(0, lockedRooms.Count - 1);
            lockedRooms[rand].GetComponent<RoomEnemySpawner>().BossPrefab = Presets[DungeonLevel].DungeonLevels[Floor].BossPrefab;
            lockedRooms[rand].GetComponent<RoomEnemySpawner>().SpawnBossRoom();
        }
        SpawnRoomObjects();

        FinishGeneration();
    }
    /// <summary>
    /// Replaces a random dead end with a special room: SpecialID 0 is the start, 1 the portal, 2
    /// the shop. The prefab array is indexed by the dead end's spawnedDirection, so each array must
    /// follow SpawnDirection's order; the new room inherits UIid and RoomInUI, reusing the existing
    /// map entry.
    /// </summary>
    void SpawnSpecialRoom(List<GameObject> lockedRooms, GameObject[] roomPrefabs, int SpecialID) {
        var rand = Random.Range(0, lockedRooms.Count - 1);
        var room = Instantiate(roomPrefabs[(int)lockedRooms[rand].GetComponent<Room>().spawnedDirection], lockedRooms[rand].transform.position, Quaternion.identity);

        room.transform.parent = GenerationStart;
        room.GetComponent<Room>().UIid = lockedRooms[rand].GetComponent<Room>().UIid;
        var ui = lockedRooms[rand].GetComponent<Room>().RoomInUI;
        room.GetComponent<Room>().RoomInUI = ui;
        if (SpecialID == 0) {
            spawnpoint = room.transform.GetChild(3);
            FindObjectOfType<UIDungeonGenerator>().CreateStartPortalRoom(room.GetComponent<Room>().UIid);
            room.GetComponent<Room>().RoomInUI.GetComponent<UIRoom>().StartWaitRoom();
        } else if (SpecialID == 1) {
            // The portal's fourth child carries the EventObject that receives GenerationEvent.
            room.transform.GetChild(3).GetComponent<EventObject>().Event = GenerationEvent;
            FindObjectOfType<UIDungeonGenerator>().CreateEndPortalRoom(room.GetComponent<Room>().UIid);
        } else if (SpecialID == 2) {
            FindObjectOfType<UIDungeonGenerator>().CreateShopRoom(room.GetComponent<Room>().UIid);
        }
        // UsedRoom stops a later chest roll in Room.SpawnChest from marking this room as a chest
        // room on the map.
        room.GetComponent<Room>().UsedRoom = true;

        // The dead end's entry now points at the special room, so SpawnRoomObjects does not meet
        // the destroyed object.
        for (int j = 0; j < GeneratedRooms.Count; j++) {
            if (GeneratedRooms[j] == lockedRooms[rand].GetComponent<Room>()) {
                GeneratedRooms[j] = room.GetComponent<Room>();
            }
        }

        // Removing it from the list as well keeps later calls and the boss pick from reusing it.
        Destroy(lockedRooms[rand]);
        lockedRooms.RemoveAt(rand);
    }
    #endregion

    #region RoomLogic
    /// <summary>
    /// Expands one room after a short delay: it records the room, then walks its doorway spawns. A
    /// free doorway under the cap gets a corridor and an open room with a door on the opposite
    /// side, rerolling the prefab until one fits; once the cap is reached, SpawnLockedRooms caps
    /// this room's remaining free doorways. Each new open room starts its own GenerateRoom, so
    /// growth runs across several coroutines at once.
    /// </summary>
    IEnumerator GenerateRoom(GameObject room) {
        yield return new WaitForSeconds(0.05f);

        // A room destroyed during the wait ends its branch here.
        if (room == null) {
            yield break;
        }

        GeneratedRooms.Add(room.GetComponent<Room>());
        // Starts empty; DungeonSpawn reads it so contact with this room's own children is not
        // treated as an error.
        room.GetComponent<Room>().SpawnedRooms = new List<Room>();

        room.transform.parent = GenerationStart;
        // Doorway spawns sit under the room's third child's first child, each carrying a
        // DungeonSpawn.
        for (int i = 0; i < room.transform.GetChild(2).GetChild(0).childCount; i++) {
            DungeonSpawn spawn = room.transform.GetChild(2).GetChild(0).GetChild(i).GetComponent<DungeonSpawn>();

            if (spawn.direction == SpawnDirection.Left && spawn.Locked == false && currooms < MaxOpenRooms ||
                spawn.direction == SpawnDirection.Right && spawn.Locked == false && currooms < MaxOpenRooms) {  //- For horizontal corridor (length - 18 witdh - 14)

                var NextRoom = Random.Range(0, Presets[DungeonLevel].DungeonLevels[Floor].OpenRooms.Length);
                var spawned_corridor = Instantiate(Presets[DungeonLevel].HorizontalCorridor, spawn.transform.position, Quaternion.identity);
                spawned_corridor.transform.parent = GenerationStart;

                // Locked before the room is built so this doorway is never used again,
                // SpawnLockedRooms included.
                spawn.Locked = true;

                if (spawn.direction == SpawnDirection.Left) {
                    //- Until the next room has a door on the matching side
                    var found = false;

                    // The preset needs at least one open room with a right door, or this loop does
                    // not end; the same holds for each side below.
                    while (found == false) {
                        if (Presets[DungeonLevel].DungeonLevels[Floor].OpenRooms[NextRoom].GetComponent<Room>().right) {
                            found = true;

                            // The new room goes to the corridor's exit child 1, and Right is its
                            // side facing back, which CreateRoom locks: a Left doorway yields a
                            // room whose right spawn is locked.
                            CreateRoom(room, NextRoom, spawned_corridor, 1, SpawnDirection.Right);
                            break;
                        } else {
                            NextRoom = Random.Range(0, Presets[DungeonLevel].DungeonLevels[Floor].OpenRooms.Length);
                        }
                    }
                }
                else if (spawn.direction == SpawnDirection.Right) {
                    //- Until the next room has a door on the matching side
                    var found = false;

                    while (found == false) {
                        if (Presets[DungeonLevel].DungeonLevels[Floor].OpenRooms[NextRoom].GetComponent<Room>().left) {
                            found = true;

                            // Mirror of the left case: corridor exit 0, with the new room's left
                            // side facing back.
                            CreateRoom(room, NextRoom, spawned_corridor, 0, SpawnDirection.Left);
                            break;
                        }
                        else {
                            NextRoom = Random.Range(0, Presets[DungeonLevel].DungeonLevels[Floor].OpenRooms.Length);
                        }
                    }
                }
            }
            else if (spawn.direction == SpawnDirection.Up && spawn.Locked == false && currooms < MaxOpenRooms ||
                        spawn.direction == SpawnDirection.Down && spawn.Locked == false && currooms < MaxOpenRooms) { //- For vertical corridor (height - 15 width - 14)

                var NextRoom = Random.Range(0, Presets[DungeonLevel].DungeonLevels[Floor].OpenRooms.Length);
                var spawned_corridor = Instantiate(Presets[DungeonLevel].VerticalCorridor, spawn.transform.position, Quaternion.identity);
                spawned_corridor.transform.parent = GenerationStart;

                spawn.Locked = true;

                if (spawn.direction == SpawnDirection.Up) {
                    var found = false;
                    //- Until the next room has a door on the matching side
                    while (found == false) {
                        if (Presets[DungeonLevel].DungeonLevels[Floor].OpenRooms[NextRoom].GetComponent<Room>().down) {
                            found = true;

                            // Up doorways use the vertical corridor's exit 1 and Down doorways
                            // exit 0, the new room facing back with the opposite side.
                            CreateRoom(room, NextRoom, spawned_corridor, 1, SpawnDirection.Down);
                            break;
                        } else {
                            NextRoom = Random.Range(0, Presets[DungeonLevel].DungeonLevels[Floor].OpenRooms.Length);
                        }
                    }
                }
                else if (spawn.direction == SpawnDirection.Down) {
                    //- Until the next room has a door on the matching side
                    var found = false;

                    while (found == false) {
                        if (Presets[DungeonLevel].DungeonLevels[Floor].OpenRooms[NextRoom].GetComponent<Room>().up) {
                            found = true;

                            CreateRoom(room, NextRoom, spawned_corridor, 0, SpawnDirection.Up);
                            break;
                        } else {
                            NextRoom = Random.Range(0, Presets[DungeonLevel].DungeonLevels[Floor].OpenRooms.Length);
                        }
                    }
                }
            }
            else if (currooms >= MaxOpenRooms) {
                // Reached at the first doorway checked after the cap: SpawnLockedRooms caps and
                // locks every free doorway of this room at once, so later doorways land here again
                // but add nothing.
                SpawnLockedRooms(room);
            }
        }      
    }
    /// <summary>
    /// Places an open room at the corridor exit, links it to its parent, registers it on the map
    /// and starts its own GenerateRoom; dir is the new room's side facing back toward the corridor.
    /// </summary>
    void CreateRoom(GameObject room, int NextRoom, GameObject Corridor, int corridorspawn, SpawnDirection dir) {
        var spawned_room = Instantiate(Presets[DungeonLevel].DungeonLevels[Floor].OpenRooms[NextRoom], Corridor.transform.GetChild(2).GetChild(corridorspawn).position, Quaternion.identity);
        spawned_room.GetComponent<Room>().parentroom = room.GetComponent<Room>();
        spawned_room.GetComponent<Room>().spawnedDirection = dir;
        spawned_room.transform.parent = GenerationStart;

        // The map gets the opposite of dir, the direction the parent's doorway points: a Left
        // doorway arrives as dir Right and is drawn as Left from the parent's UIid.
        if (dir == SpawnDirection.Left) {
            spawned_room.GetComponent<Room>().RoomInUI = UImap.CreateUIRoom(NextRoom, SpawnDirection.Right, room.GetComponent<Room>().UIid);
        } else if (dir == SpawnDirection.Right) {
            spawned_room.GetComponent<Room>().RoomInUI = UImap.CreateUIRoom(NextRoom, SpawnDirection.Left, room.GetComponent<Room>().UIid);
        } else if (dir == SpawnDirection.Up) {
            spawned_room.GetComponent<Room>().RoomInUI = UImap.CreateUIRoom(NextRoom, SpawnDirection.Down, room.GetComponent<Room>().UIid);
        } else if (dir == SpawnDirection.Down) {
            spawned_room.GetComponent<Room>().RoomInUI = UImap.CreateUIRoom(NextRoom, SpawnDirection.Up, room.GetComponent<Room>().UIid);
        }

        spawned_room.GetComponent<Room>().UIid = UIid;
        UIid++;

        //- Lock the spawn facing the corridor
       for (int j = 0; j < spawned_room.transform.GetChild(2).GetChild(0).childCount; j++) {
            if (spawned_room.transform.GetChild(2).GetChild(0).GetChild(j).GetComponent<DungeonSpawn>().direction == dir) {
                spawned_room.transform.GetChild(2).GetChild(0).GetChild(j).GetComponent<DungeonSpawn>().Locked = true;
            }   
        }
        currooms++;

        // Listing the child under its parent lets DungeonSpawn ignore contact between them.
        room.GetComponent<Room>().SpawnedRooms.Add(spawned_room.GetComponent<Room>());

        StartCoroutine(GenerateRoom(spawned_room));
    }
    #endregion

    #region UnusedSpawns
    /// <summary>
    /// Caps every free doorway of a room with a corridor and a locked room. The corridor exit index
    /// per side matches CreateRoom, 1 for Left and Up and 0 for Right and Down, and the map gets
    /// the doorway's own direction.
    /// </summary>
    void SpawnLockedRooms(GameObject room) {
        if (room.GetComponent<Room>().SpawnedRooms == null) 
            room.GetComponent<Room>().SpawnedRooms = new List<Room>();
        //- Create locked room
        for (int i = 0; i < room.transform.GetChild(2).GetChild(0).childCount; i++) {
            DungeonSpawn spawn = room.transform.GetChild(2).GetChild(0).GetChild(i).GetComponent<DungeonSpawn>();

            if (spawn.direction == SpawnDirection.Left && spawn.Locked == false) {
                CreateLockedRoom(room, spawn.direction, Presets[DungeonLevel].HorizontalCorridor, spawn, 1).GetComponent<Room>().RoomInUI = UImap.CreateUILockedRoom(spawn.direction, room.GetComponent<Room>().UIid);
            } else if (spawn.direction == SpawnDirection.Right && spawn.Locked == false) {
                CreateLockedRoom(room, spawn.direction, Presets[DungeonLevel].HorizontalCorridor, spawn, 0).GetComponent<Room>().RoomInUI = UImap.CreateUILockedRoom(spawn.direction, room.GetComponent<Room>().UIid);
            } else if (spawn.direction == SpawnDirection.Down && spawn.Locked == false) {
                CreateLockedRoom(room, spawn.direction, Presets[DungeonLevel].VerticalCorridor, spawn, 0).GetComponent<Room>().RoomInUI = UImap.CreateUILockedRoom(spawn.direction, room.GetComponent<Room>().UIid);
            } else if (spawn.direction == SpawnDirection.Up && spawn.Locked == false) {
                CreateLockedRoom(room, spawn.direction, Presets[DungeonLevel].VerticalCorridor, spawn, 1).GetComponent<Room>().RoomInUI = UImap.CreateUILockedRoom(spawn.direction, room.GetComponent<Room>().UIid);
            }



            // Every doorway ends locked, handled here or not, so a repeat call places nothing.
            spawn.Locked = true;
        }
    }
    /// <summary>
    /// Unlike CreateRoom, dir here is the parent's doorway direction; it picks the LockedRooms
    /// prefab and becomes spawnedDirection, which SpawnSpecialRoom later uses to pick a special
    /// prefab. Locked rooms neither raise currooms nor start GenerateRoom, so growth stops at them.
    /// </summary>
    GameObject CreateLockedRoom(GameObject room, SpawnDirection dir, GameObject Corridor, DungeonSpawn spawn, int corridorspawn) {
        var spawned_corridor = Instantiate(Corridor, spawn.transform.position, Quaternion.identity);
        spawned_corridor.transform.parent = GenerationStart;
        //- Locked room prefab is picked by its direction (LockedRooms array)
        var spawned_room = Instantiate(Presets[DungeonLevel].DungeonLevels[Floor].LockedRooms[(int)dir], spawned_corridor.transform.GetChild(2).GetChild(corridorspawn).position, Quaternion.identity);
        spawned_room.transform.parent = GenerationStart;
        spawned_room.GetComponent<Room>().parentroom = room.GetComponent<Room>();
        spawned_room.GetComponent<Room>().spawnedDirection = dir;
        spawned_room.GetComponent<Room>().UIid = UIid;
        UIid++;
        var lockedroom = spawned_room.GetComponent<Room>();
        GeneratedRooms.Add(lockedroom);

        room.GetComponent<Room>().SpawnedRooms.Add(lockedroom);
        return spawned_room;
    }
    #endregion
}
