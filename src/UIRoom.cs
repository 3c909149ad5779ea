/*
 * Handles one minimap room cell. ExploreRoom dims it, reveals its icons that have sprites and
 * marks it explored. ClearTheRoom explores the cell, its parent room and its child rooms, then
 * selects it as the single highlighted room. StartWaitRoom does the same after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIRoom : MonoBehaviour
{
    public bool explored = false;

    public void SelectRoom()
    {
        FindObjectOfType<UIDungeonGenerator>().UnSelectRooms();
        gameObject.GetComponent<Image>().color = new Vector4(255, 255, 255, 1.0f);
    }

    public void ExploreRoom()
    {
        gameObject.GetComponent<Image>().color = new Vector4(255, 255, 255, 0.5f);
        // The last child is the icon and its first child is a second icon. Each is shown only if a
        // sprite was set.
        if (this.transform.GetChild(this.transform.childCount - 1).GetComponent<Image>().sprite != null)
        {
            this.transform.GetChild(this.transform.childCount - 1).gameObject.SetActive(true);
        };
        if (this.transform.GetChild(this.transform.childCount - 1).GetChild(0).GetComponent<Image>().sprite != null)
        {
            this.transform.GetChild(this.transform.childCount - 1).GetChild(0).gameObject.SetActive(true);
        };
        explored = true;
    }

    public void ClearTheRoom()
    {
        ExploreRoom();
        // A parent room is two levels up because rooms hang under a spawn-point child of the room
        // they branch from.
        if (transform.parent.parent != null && transform.parent.parent.GetComponent<UIRoom>())
        {
            transform.parent.parent.GetComponent<UIRoom>().ExploreRoom();
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).childCount != 0 && transform.GetChild(i).GetChild(0).GetComponent<UIRoom>())
            {
                transform.GetChild(i).GetChild(0).GetComponent<UIRoom>().ExploreRoom();
            }
        }
        SelectRoom();
    }

    public void StartWaitRoom()
    {
        StartCoroutine(WaitClearRoom());
    }

    IEnumerator WaitClearRoom()
    {
        yield return new WaitForSeconds(1.0f);
        ClearTheRoom();
        SelectRoom();
    }
}
