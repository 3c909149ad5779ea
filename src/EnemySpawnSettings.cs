/*
 * Serializable pairing of an enemy prefab with an integer chance value.
 */
using System;
using UnityEngine;

[Serializable]
public class EnemySpawnSettings
{
    public GameObject EnemyPrefab;
    public int Chance;
}
