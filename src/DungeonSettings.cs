/*
 * Asset for one dungeon level: shared corridor prefabs, music clips, and per-floor presets that
 * DungeonGenerator indexes by Floor from 0 to 2.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "DungeonLevels", menuName = "DungeonGenerator/DungeonLevels", order = 1)]
public class DungeonSettings : ScriptableObject {
    public GameObject HorizontalCorridor;
    public GameObject VerticalCorridor;

    [Header("Music")]
    public AudioClip BattleMusic;
    public AudioClip NoBattleMusic;

    [Header("Generation")]
    public DungeonPreset[] DungeonLevels = new DungeonPreset[3];
}
