/*
 * Serializable pairing of an item prefab with a float chance value.
 */
using UnityEngine;

[System.Serializable]
public class EnemyDrop
{
    public float Chance;
    public GameObject ItemPrefab;
}
