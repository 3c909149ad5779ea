/*
 * Passes each physics step of trigger overlap on to OnCollide, which subclasses override to react.
 */
using UnityEngine;

public class Collidable : MonoBehaviour
{
    protected virtual void Start()
    {
    }

    private void OnTriggerStay2D(Collider2D coll)
    {
        OnCollide(coll);
    }

    protected virtual void OnCollide(Collider2D coll)
    {
    }
}
