using UnityEngine;
using UnityEngine.Events;

public class EventObject : Collidable
{
    public UnityEvent Event;

    /// <summary>
    /// Fires on every frame the player touches the trigger.
    /// </summary>
    protected override void OnCollide(Collider2D coll)
    {
        if (coll.tag == "Player")
        {
            Event.Invoke();
        }
    }
}
