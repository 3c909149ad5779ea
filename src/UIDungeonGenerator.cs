/*
 * Builds the dungeon minimap from UI prefabs. GenerateStartRoom resets the room list and places
 * the first room under GenerationObject. CreateUIRoom and CreateUILockedRoom then hang each new
 * room under the matching direction child of an earlier room, found by its index in
 * GeneratedRooms. The icon methods set a sprite on a room's last child, UnSelectRooms dims
 * explored rooms, and ClearUI destroys the map. GenerateStartRoom must run first, since it creates
 * the list the others index.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class UIDungeonGenerator : MonoBehaviour
{
    [SerializeField] private GameObject[] OpenRoomUIPrefabs;
    [SerializeField] private GameObject[] LockedRoomUIPrefabs;
    [SerializeField] private Transform GenerationObject;
    /// <summary>
    /// Rooms in creation order, so the start room is UIRoomID 0 and each later room takes the next
    /// index.
    /// </summary>
    private List<GameObject> GeneratedRooms;
    [SerializeField] private Sprite StartPortalIcon;
    [SerializeField] private Sprite EndPortalIcon;
    [SerializeField] private Sprite BossIcon;
    [SerializeField] private Sprite ChestIcon;
    [SerializeField] private Sprite WavesIcon;
    [SerializeField] private Sprite ShopIcon;

    public GameObject GenerateStartRoom(int roomid)
    {
        GeneratedRooms = new List<GameObject>();
        GameObject CreatedRoom = Instantiate(OpenRoomUIPrefabs[roomid], GenerationObject.position, Quaternion.identity);
        CreatedRoom.transform.SetParent(GenerationObject);
        // SetParent keeps world scale by default, so local scale is reset to 1 under the parent.
        CreatedRoom.transform.localScale = new Vector3(1, 1, 1);
        GeneratedRooms.Add(CreatedRoom);
        return CreatedRoom;
    }

    public GameObject CreateUIRoom(int NextRoomID, SpawnDirection dir, int UIRoomID)
    {
        // Each child is a spawn point with a DungeonSpawn. The first whose direction matches dir
        // becomes the new room's parent, so the map tree mirrors the dungeon layout.
        for (int i = 0; i < GeneratedRooms[UIRoomID].transform.childCount; i++)
        {
            if (GeneratedRooms[UIRoomID].transform.GetChild(i).GetComponent<DungeonSpawn>().direction == dir)
            {
                Transform spawn = GeneratedRooms[UIRoomID].transform.GetChild(i).transform;
                GameObject CreatedRoom = Instantiate(OpenRoomUIPrefabs[NextRoomID], spawn.position, Quaternion.identity);
                CreatedRoom.transform.SetParent(GeneratedRooms[UIRoomID].transform.GetChild(i));
                CreatedRoom.transform.localScale = new Vector3(1, 1, 1);
                GeneratedRooms.Add(CreatedRoom);
                return CreatedRoom;
            }
        }
        // There is no spawn point facing dir.
        return null;
    }

    /// <summary>
    /// The locked prefab is picked by direction: Up 0, Right 1, Left 2, Down 3. LockedRoomUIPrefabs
    /// therefore needs at least four entries in that order. Returns null when no spawn point faces
    /// dir.
    /// </summary>
    public GameObject CreateUILockedRoom(SpawnDirection dir, int UIRoomID)
    {
        for (int i = 0; i < GeneratedRooms[UIRoomID].transform.childCount; i++)
        {
            if (GeneratedRooms[UIRoomID].transform.GetChild(i).GetComponent<DungeonSpawn>().direction == dir)
            {
                if (dir == SpawnDirection.Left)
                {
                    Transform spawn = GeneratedRooms[UIRoomID].transform.GetChild(i).transform;
                    GameObject CreatedRoom = Instantiate(LockedRoomUIPrefabs[2], spawn.position, Quaternion.identity);
                    CreatedRoom.transform.SetParent(GeneratedRooms[UIRoomID].transform.GetChild(i));
                    CreatedRoom.transform.localScale = new Vector3(1, 1, 1);
                    GeneratedRooms.Add(CreatedRoom);
                    return CreatedRoom;
                }
                if (dir == SpawnDirection.Right)
                {
                    Transform spawn = GeneratedRooms[UIRoomID].transform.GetChild(i).transform;
                    GameObject CreatedRoom = Instantiate(LockedRoomUIPrefabs[1], spawn.position, Quaternion.identity);
                    CreatedRoom.transform.SetParent(GeneratedRooms[UIRoomID].transform.GetChild(i));
                    CreatedRoom.transform.localScale = new Vector3(1, 1, 1);
                    GeneratedRooms.Add(CreatedRoom);
                    return CreatedRoom;
                }
                if (dir == SpawnDirection.Up)
                {
                    Transform spawn = GeneratedRooms[UIRoomID].transform.GetChild(i).transform;
                    GameObject CreatedRoom = Instantiate(LockedRoomUIPrefabs[0], spawn.position, Quaternion.identity);
                    CreatedRoom.transform.SetParent(GeneratedRooms[UIRoomID].transform.GetChild(i));
                    CreatedRoom.transform.localScale = new Vector3(1, 1, 1);
                    GeneratedRooms.Add(CreatedRoom);
                    return CreatedRoom;
                }
                if (dir == SpawnDirection.Down)
                {
                    Transform spawn = GeneratedRooms[UIRoomID].transform.GetChild(i).transform;
                    GameObject CreatedRoom = Instantiate(LockedRoomUIPrefabs[3], spawn.position, Quaternion.identity);
                    CreatedRoom.transform.SetParent(GeneratedRooms[UIRoomID].transform.GetChild(i));
                    CreatedRoom.transform.localScale = new Vector3(1, 1, 1);
                    GeneratedRooms.Add(CreatedRoom);
                    return CreatedRoom;
                }
            }
        }
        return null;
    }

    public void ClearUI()
    {
        // Destroy takes effect at the end of the frame, so childCount holds steady and every child
        // is reached. GeneratedRooms keeps its entries until the next GenerateStartRoom replaces
        // the list.
        for (int i = 0; i < GenerationObject.childCount; i++)
        {
            Destroy(GenerationObject.GetChild(i).gameObject);
        }
    }

    public void CreateStartPortalRoom(int UIRoomID)
    {
        // The room's last child must carry an Image, since the icon is set there.
        GeneratedRooms[UIRoomID].transform.GetChild(GeneratedRooms[UIRoomID].transform.childCount - 1).GetComponent<Image>().sprite = StartPortalIcon;
    }

    public void CreateEndPortalRoom(int UIRoomID)
    {
        GeneratedRooms[UIRoomID].transform.GetChild(GeneratedRooms[UIRoomID].transform.childCount - 1).GetComponent<Image>().sprite = EndPortalIcon;
    }

    public void CreateBossRoom(int UIRoomID)
    {
        GeneratedRooms[UIRoomID].transform.GetChild(GeneratedRooms[UIRoomID].transform.childCount - 1).GetComponent<Image>().sprite = BossIcon;
    }

    public void CreateChestRoom(int UIRoomID)
    {
        GeneratedRooms[UIRoomID].transform.GetChild(GeneratedRooms[UIRoomID].transform.childCount - 1).GetComponent<Image>().sprite = ChestIcon;
    }
    public void CreateWavesRoom(int UIRoomID)
    {
        // A room that already has an icon gets the waves icon on that icon's first child, so both
        // show. A room with no icon gets it directly.
        if (GeneratedRooms[UIRoomID].transform.GetChild(GeneratedRooms[UIRoomID].transform.childCount - 1).GetComponent<Image>().sprite != null)
        {
            GeneratedRooms[UIRoomID].transform.GetChild(GeneratedRooms[UIRoomID].transform.childCount - 1).GetChild(0).GetComponent<Image>().sprite = WavesIcon;
        }
        else
        {
            GeneratedRooms[UIRoomID].transform.GetChild(GeneratedRooms[UIRoomID].transform.childCount - 1).GetComponent<Image>().sprite = WavesIcon;
        }
    }
    public void CreateShopRoom(int UIRoomID)
    {
        GeneratedRooms[UIRoomID].transform.GetChild(GeneratedRooms[UIRoomID].transform.childCount - 1).GetComponent<Image>().sprite = ShopIcon;
    }

    public void UnSelectRooms()
    {
        foreach (GameObject room in GeneratedRooms)
        {
            // Explored rooms go back to half alpha, and unexplored rooms keep their color.
            // UIRoom.SelectRoom relies on this to highlight one room.
            if(room.GetComponent<UIRoom>().explored)
                room.GetComponent<Image>().color = new Vector4(255, 255, 255, 0.5f);
        }
    }
}
