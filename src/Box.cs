using UnityEngine;

/// <summary>
/// A breakable crate, destroyed when its hitpoint reaches zero.
/// </summary>
public class Box : MonoBehaviour
{
    public float hitpoint = 10;

    public void TakeDamage(float damage)
    {
        hitpoint -= damage;
        if (hitpoint <= 0)
        {
            Destroy(gameObject);
        }
    }

    public void TakePlayerDamage(float damage)
    {
        TakeDamage(damage);
    }
}
