/*
 * Drives the loading overlay during floor generation: StartLoad shows it with the first message,
 * SpawnLoad and EnemyLoad swap the text as DungeonGenerator reaches later stages, and EndLoad
 * hides it.
 */
using UnityEngine;
using TMPro;

public class DungeonGeneratorCreateUI : MonoBehaviour {
    [SerializeField] GameObject LoadObject;
    [SerializeField] TextMeshProUGUI LoadText;

    [SerializeField] string StartLoadText;
    [SerializeField] string SpawnLoadText;
    [SerializeField] string EnemyLoadText;

    #region BlockAll
    public void StartLoad() {
        LoadObject.SetActive(true);
        LoadText.text = StartLoadText;
    }
    public void SpawnLoad() {
        LoadText.text = SpawnLoadText;
    }
    public void EnemyLoad() {
        LoadText.text = EnemyLoadText;
    }
    public void EndLoad() {
        LoadObject.SetActive(false);
    }
    #endregion
}
