/*
 * Damage-carrying object spawned by enemies, which assign its damage right after instantiating it.
 * It hurts the player on collision, damages boxes it touches, and destroys itself timeToDestroy
 * seconds after Start.
 */
using UnityEngine;
using System.Collections;

public class EnemyProjectile : Collidable
{
    public Damage damage;

    [SerializeField] private float timeToDestroy = 3.0f;
    [SerializeField] private bool DontDestroyOnCollide;
    [SerializeField] private bool IsBullet;
    
    protected override void Start()
    {
        base.Start();
        StartCoroutine(WaitToDestroy());
    }

    protected override void OnCollide(Collider2D coll)
    {
        if (coll.tag == "Player")
        {
            coll.GetComponent<PlayerController>().ReciveDamage(damage);
            // With DontDestroyOnCollide set, the object lingers until WaitToDestroy removes it.
            if (DontDestroyOnCollide == false)
            {
                Destroy(gameObject);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision) 
    {
        if (collision.tag == "Border")
        {
            // Only bullets vanish at a Border; other projectiles pass through it.
            if (IsBullet) 
            {
                Destroy(gameObject);
            } else return;
        } else if (collision.GetComponent<Box>() != null)
        {
            // Boxes take triple damage, e.g. 5 becomes 15.
            collision.GetComponent<Box>().TakeDamage(damage.damageAmount * 3);
        }
    }

    IEnumerator WaitToDestroy()
    {
        yield return new WaitForSeconds(timeToDestroy);
        Destroy(gameObject);
    }
}
