/*
 * Writes three run totals (coins, experience and defeated enemies) as integer text into two sets
 * of TextMeshPro labels: the game-over panel and the last-match panel.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameOverStatisticUI : MonoBehaviour
{
    [Header("GameOver")]
    [SerializeField] private TextMeshProUGUI GameOverPanelCoinsEarnedText;
    [SerializeField] private TextMeshProUGUI GameOverPanelExpEarnedText;
    [SerializeField] private TextMeshProUGUI GameOverPanelEnemyDefeatedText;

    [Header("LastMatch")]
    [SerializeField] private TextMeshProUGUI LastMatchCoinsEarnedText;
    [SerializeField] private TextMeshProUGUI LastMatchExpEarnedText;
    [SerializeField] private TextMeshProUGUI LastMatchEnemyDefeatedText;

    /// <summary>
    /// Fills the game-over labels. Each value goes through ToString, so 1500 shows as 1500, without
    /// digit grouping.
    /// </summary>
    public void UpdateGameOverPanel(int coinsEarned, int ExpEarned, int EnemyDefeated)
    {
        GameOverPanelCoinsEarnedText.text = coinsEarned.ToString();
        GameOverPanelExpEarnedText.text = ExpEarned.ToString();
        GameOverPanelEnemyDefeatedText.text = EnemyDefeated.ToString();
    }

    /// <summary>
    /// Uses the same formatting for the last-match labels. GameoverStatistic.UpdateUI passes both
    /// panels identical numbers.
    /// </summary>
    public void UpdateLastMatchPanel(int coinsEarned, int ExpEarned, int EnemyDefeated)
    {
        LastMatchCoinsEarnedText.text = coinsEarned.ToString();
        LastMatchExpEarnedText.text = ExpEarned.ToString();
        LastMatchEnemyDefeatedText.text = EnemyDefeated.ToString();
    }
}
