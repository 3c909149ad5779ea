/*
 * Closes a room's doors by firing Close on every animator under the room's sixth child and reopens
 * them by resetting that trigger; CloseDoor does nothing once Cleared is set.
 */
using UnityEngine;

public class RoomDoorSwitcher : MonoBehaviour {
    public bool Cleared;

    public void CloseDoor() {
        if (Cleared == true) return;

        for (int i = 0; i < transform.GetChild(5).childCount; i++) {
            transform.GetChild(5).GetChild(i).GetComponent<Animator>().SetTrigger("Close");
        }
    }
    public void OpenDoor() {
        FindObjectOfType<MusicManager>().SetNoBattleMusic();
        for (int i = 0; i < transform.GetChild(5).childCount; i++) {
            transform.GetChild(5).GetChild(i).GetComponent<Animator>().ResetTrigger("Close");
        }
    }
}
