/*
 * Carries damage for bullets and swings, with the firing weapon setting damage. OnCollide hurts
 * each enemy at most once until MaxTreashold hits are spent, and OnTriggerEnter2D destroys bullets
 * at borders and hurts boxes. Any projectile still alive after timeToDestroy seconds is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Projectile : Collidable
{
    public Damage damage;
    [SerializeField] private bool IsBullet;
    [SerializeField] private float timeToDestroy = 3f;
    [SerializeField] private float MaxTreashold = 1;
    float Treashold;
    /// <summary>
    /// Enemies this projectile has already hit. A repeat contact returns early, so it neither deals
    /// damage nor counts toward the limit.
    /// </summary>
    List<Enemy> PiercedEnemy;

    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start(); 
        StartCoroutine(WaitToDestroy());
        PiercedEnemy = new List<Enemy>();
    }

    protected override void OnCollide(Collider2D coll)
    {
        // A spent projectile, waiting for the end of the frame to be destroyed, hurts no one more.
        if (coll.tag == "Enemy" && Treashold < MaxTreashold)
        {
            for(int i = 0; i < PiercedEnemy.Count; i++)
            {
                if (coll.GetComponent<Enemy>() == PiercedEnemy[i])
                {
                    return;
                }
            }
            coll.GetComponent<Enemy>().ReciveingDamage(damage);
            PiercedEnemy.Add(coll.GetComponent<Enemy>());
            Treashold++;
            // With MaxTreashold 3, three different enemies are hit and the third hit destroys the
            // projectile.
            if (Treashold >= MaxTreashold)
            {
                Destroy(this.gameObject);
            }
        }
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Border")
        {
            if(IsBullet)
                Destroy(this.gameObject);
        } else if (collision.GetComponent<Box>())
        {
            collision.GetComponent<Box>().TakePlayerDamage(damage.damageAmount);
        }
    }

    IEnumerator WaitToDestroy()
    {
        yield return new WaitForSeconds(timeToDestroy);
        Destroy(this.gameObject);
    }

}
