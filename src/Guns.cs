/*
 * Exposes inspector-set gun entries, each with a name, image, prefab and scale, plus arrays of
 * rarity colors and outline materials.
 */
using UnityEngine;
using TMPro;
using System;


public class GunsPrefabs : MonoBehaviour
{
    public GunPrefab[] gunPrefabs;
    public Color[] RarityColor;
    public Material[] RarityOutlineMaterial;
}

[System.Serializable]
public class GunPrefab
{
    public string GunName;
    public Sprite GunImage;
    public GameObject gunPrefab;
    public float Scale;
}
