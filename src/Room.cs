/*
 * Per-room data shared by the generator, spawners and map: the four side flags say where doors
 * open, parentroom and SpawnedRooms record the generation tree, and RoomInUI with UIid link the
 * room to its map entry.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(RoomDoorSwitcher))]
[RequireComponent(typeof(RoomLightSwitcher))]
[RequireComponent(typeof(RoomEnemySpawner))]
public class Room : MonoBehaviour {
    [HideInInspector] public Room parentroom;

    public bool left;
    public bool right;
    public bool down;
    public bool up;

    public bool UsedRoom;

    [HideInInspector] public SpawnDirection spawnedDirection;
    [HideInInspector] public List<Room> SpawnedRooms;

    [HideInInspector] public GameObject RoomInUI;
    [HideInInspector] public int UIid;

    public GameObject Chest;
    public float ChestSpawnChance = 50;
    public bool SpecialRoom;

    public void SpawnChest() {
        // ChestSpawnChance is out of 100: with 50, a float roll from 0 to 100 places a chest at
        // the room's third child's third child about half the time.
        if (Random.Range(0, 100f) < ChestSpawnChance) {
            var chest = Instantiate(Chest, transform.GetChild(2).GetChild(2).position, Quaternion.identity);
            chest.transform.parent = gameObject.transform;
            //- Mark as chest room on the map
            if (!UsedRoom) {
                FindObjectOfType<UIDungeonGenerator>().CreateChestRoom(UIid);
            }
        } 
    }
}
