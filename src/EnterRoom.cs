using UnityEngine;

public class EnterRoom : collectable {
    RoomEnemySpawner SpawnedRoom;
    GameObject RoomUI;

    protected override void Start() {
        base.Start();
        SpawnedRoom = transform.parent.parent.GetComponent<RoomEnemySpawner>();
        RoomUI = SpawnedRoom.GetComponent<Room>().RoomInUI;
    }

    /// <summary>
    /// Entering the room highlights it on the map every time, while enemies spawn only until the
    /// room counts as collected.
    /// </summary>
    protected override void OnCollide(Collider2D coll) {
        if (coll.tag == "Player") {
            RoomUI.GetComponent<UIRoom>().SelectRoom();

            if (!collected) {
                OnCollect();
            }
        }
    }

    protected override void OnCollect() {
        // Enemies spawn only in uncleared, empty rooms with an enemy prefab; special rooms have
        // none, so their doors never close. The room counts as entered only once its enemies
        // spawn, so a room touched before the generator set it up still fills later.
        if (SpawnedRoom.GetComponent<RoomDoorSwitcher>().Cleared == false && SpawnedRoom.EnemyCount == 0 && SpawnedRoom.SpawnObject != null) {
            base.OnCollect();
            SpawnedRoom.SpawnEnemy();
            SpawnedRoom.GetComponent<RoomDoorSwitcher>().CloseDoor();
        }
        RoomUI.GetComponent<UIRoom>().SelectRoom();
    }
}
