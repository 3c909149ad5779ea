/*
 * Child hitbox of an enemy: when it overlaps the Player while its parent Enemy is not dead, it
 * sends a Damage through SendMessage("ReciveDamage"); any Box it overlaps takes damage directly,
 * whatever the parent's state.
 */
using UnityEngine;

public class EnemyHitbox : Collidable
{
    public int damage;
    public float pushForce;


    protected override void OnCollide(Collider2D coll)
    {
        if(coll.tag == "Player")
        {
            if (!transform.parent.GetComponent<Enemy>().Deadth)
            { 
                Damage dmg = new Damage
                {
                    damageAmount = damage,
                    origin = transform.position,
                    pushForce = pushForce
                };
                coll.SendMessage("ReciveDamage", dmg);
            }
        }
        else if (coll.GetComponent<Box>())
        {
            coll.GetComponent<Box>().TakeDamage(damage);
        }
    }
}
