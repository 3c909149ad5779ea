/*
 * Groups room prefab arrays by kind, plus a spawn object and a boss prefab, as serializable
 * settings.
 */
using System;
using UnityEngine;

/// <summary>
/// Lets Unity save and edit instances nested in other serialized objects.
/// </summary>
[Serializable]
public class DungeonPreset
{
    public GameObject[] OpenRooms;
    public GameObject[] LockedRooms;
    public GameObject[] PortalRooms;
    public GameObject[] SpawnRooms;
    public GameObject[] ShopRooms;
    public GameObject SpawnObject;
    public GameObject BossPrefab;
}
