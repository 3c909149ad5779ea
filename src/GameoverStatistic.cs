/*
 * Holds the run's coin, experience and defeated-enemy counters in public fields and pushes them to
 * both statistic panels.
 */
using UnityEngine;

public class GameoverStatistic : MonoBehaviour
{
    public int CoinsEarned = 0;
    public int ExpEarned = 0;
    public int EnemyDefeated = 0;

    [SerializeField] private GameOverStatisticUI UI;

    /// <summary>
    /// Zeroes all three counters. The panels keep their old numbers until UpdateUI runs again.
    /// </summary>
    public void ClearStatistic()
    {
        CoinsEarned = 0;
        ExpEarned = 0;
        EnemyDefeated = 0;
    }

    public void UpdateUI()
    {
        UI.UpdateGameOverPanel(CoinsEarned, ExpEarned, EnemyDefeated);
        UI.UpdateLastMatchPanel(CoinsEarned, ExpEarned, EnemyDefeated);
    }
}
