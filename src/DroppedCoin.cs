/*
 * A pickup that, once the player collects it, adds its coin value to the run's earned coins and
 * removes itself.
 */
using UnityEngine;

public class DroppedCoin : collectable
{
    public int coin;

    protected override void OnCollect()
    {
        base.OnCollect();
        FindObjectOfType<GameoverStatistic>().CoinsEarned += coin;
        Destroy(gameObject);
    }
}
