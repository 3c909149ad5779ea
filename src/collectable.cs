/*
 * Base for pickups: the first overlap with a Player-tagged collider calls OnCollect, whose base
 * sets collected so it fires once.
 */
using UnityEngine;

public class collectable : Collidable
{
    protected bool collected;

    protected override void OnCollide(Collider2D coll)
    {
        if (coll.tag == "Player" && !collected)
        {
            OnCollect();
        }
    }

    protected virtual void OnCollect()
    {
        collected = true;
    }
}
