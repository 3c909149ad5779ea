/*
 * A pickup that adds its Exp to the run's earned experience when the player collects it, then
 * removes itself.
 */
using UnityEngine;

public class ExpObject : collectable
{
    public int Exp;

    protected override void OnCollect()
    {
        base.OnCollect();
        FindObjectOfType<GameoverStatistic>().ExpEarned += Exp;
        Destroy(gameObject);
    }
}
