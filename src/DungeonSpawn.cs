/*
 * Marks one doorway of a room and checks overlaps: when another Room's collider enters this
 * trigger, Checking decides whether the contact is allowed and otherwise asks DungeonGenerator to
 * rebuild the floor. Locked records that the doorway already has a corridor.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DungeonSpawn : MonoBehaviour {
    public SpawnDirection direction;

    public bool Locked;
    public bool Blocked;

    void OnTriggerEnter2D(Collider2D other) {
        if (other.GetComponent<Room>()) {
            StartCoroutine(Checking(other));
        }
    }

    IEnumerator Checking(Collider2D other) {
        var Start = transform.parent.parent.parent.GetComponent<Room>();
        // Rooms with no open side, such as dead ends, never report overlaps.
        if (Start.right == false && Start.left == false && Start.down == false && Start.up == false) {
            yield break;
        }

        var End = other.GetComponent<Room>();
        if (End == Start.parentroom) yield break;

        //- Block 
        if (Start.SpawnedRooms != null) {
            for (int j = 0; j < Start.SpawnedRooms.Count; j++) {
                if (End == Start.SpawnedRooms[j]) {
                    yield break;
                }
            }
        }

        // Contact with the parent or a child room is expected; any other room must have an opening
        // on the facing side, such as this Left spawn touching a room whose right is set.
        var check = false;

        if (direction == SpawnDirection.Left && End.right) {
            check = true;
        } else if (direction == SpawnDirection.Right && End.left) {
            check = true;
        } else if (direction == SpawnDirection.Up && End.down) {
            check = true;
        } else if (direction == SpawnDirection.Down && End.up) {
            check = true;
        }

        if (check == false) {
            FindObjectOfType<DungeonGenerator>().ReloadGeneration("CheckFail");
        }
    }
}
