/*
 * Base enemy: while chasing and not touching the player it steers toward the cached player
 * position each call to Going. Damage is ignored until it is chasing, unless PolygonPrefab is set,
 * which makes the first hit start the chase. On death it updates its spawning room, runs a timed
 * death coroutine that disables colliders, drops loot, counts the kill and destroys the object. A
 * big variant is scaled in size and hitpoints during Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy : Mover
{
    [Header("Charasteristic")]
    [SerializeField]
    protected EnemyCharacteristic BigEnemyCharacteristic;
    public bool BigEnemy;
    [SerializeField]
    private GameObject BigEnemyParticle;


    [Header("Logic")]
    public bool chasing = false;
    /// <summary>
    /// Set at the start of the death coroutine; attack code and EnemyHitbox check it so nothing
    /// fires during the TimeToDead delay.
    /// </summary>
    public bool Deadth;
    private bool collidingWithPlayer;
    private Transform playerTransform;

    private bool WallChecked;
    private Vector2 WallLogicVector;
    [SerializeField]
    private bool PolygonPrefab;
    [SerializeField]
    private float TimeToDead;

    [Header("Drop")]
    public EnemyDrop[] Drops;
    [SerializeField]
    private GameObject DroppedCoin;
    [SerializeField]
    private int CoinDrop;
    /// <summary>
    /// Compared against Random.Range(0, 100), which yields 0 to 99, so 35 gives a 35% coin drop and
    /// the exp value of 100 always drops.
    /// </summary>
    private int coinDropChance = 35;
    [SerializeField]
    private int ExpDrop;
    [SerializeField]
    private GameObject DroppedExp;
    private int ExpDropChance = 100;
    protected AudioSource AU;
    [Header("Sound")]
    [SerializeField]
    private AudioClip ReciveDamageSound;
    [SerializeField]
    private AudioClip DeadSound;
    private float LastSound;


    [HideInInspector]
    public RoomEnemySpawner SpawnedRoom;

    /// <summary>
    /// The big stats are applied before base.Start, so Fighter.Start takes the boosted maxHitpoint
    /// as the starting hitpoint and Mover keeps the big scale.
    /// </summary>
    protected override void Start()
    {
        if (BigEnemy)
        {
            SetBigCharacteristic();
        }
        base.Start();
        AU = GetComponent<AudioSource>();
        playerTransform = FindObjectOfType<PlayerController>().transform;
    }
    private void SetBigCharacteristic()
    {
        BigEnemyParticle.SetActive(true);
        transform.localScale = new Vector2(transform.localScale.x * BigEnemyCharacteristic.SpriteSize, transform.localScale.y * BigEnemyCharacteristic.SpriteSize);
        // Fighter.Start sets hitpoint to maxHitpoint, so the boost goes on maxHitpoint.
        maxHitpoint *= BigEnemyCharacteristic.HitpointBoost;
    }
    /// <summary>
    /// collidingWithPlayer stops Going from driving the enemy into the player while they touch.
    /// </summary>
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            collidingWithPlayer = true;
        }
    }
    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            collidingWithPlayer = false;
        }
    }
    protected virtual void Going()
    {
        if (chasing == true && !collidingWithPlayer)
        {
            UpdateMotor(playerTransform.position);
        }
    }
    public void ReciveingDamage(Damage dmg)
    {
        // A non-chasing enemy ignores damage entirely unless it is a PolygonPrefab, which instead
        // starts chasing and takes the hit.
        if (!chasing && !PolygonPrefab)
        {
            return;
        }
        else if (!chasing && PolygonPrefab)
        {
            chasing = true;
        }

        ReciveDamage(dmg);
        // The hurt sound needs nonzero hitpoints and 0.5 s since the last one; hits at 1.0, 1.3
        // and 1.6 s play sounds at 1.0 and 1.6 only.
        if (hitpoint != 0 && Time.time - LastSound > 0.5f)
        {
            LastSound = Time.time;
            AU.PlayOneShot(ReciveDamageSound);
        }
    }
    protected override void Death()
    {
        
        if(SpawnedRoom!=null)
        { 
            // The count is lowered before CheckEnemy so the room sees this enemy as gone.
            SpawnedRoom.EnemyCount--;
            SpawnedRoom.CheckEnemy();
        }
        StartCoroutine(Dead());
    }

    public virtual void OnEnterRoom()
    {
        chasing = true;
    }
    IEnumerator Dead()
    {

        AU.PlayOneShot(DeadSound);
        Deadth = true;
        anim.SetTrigger("Dead");
        
        if(GetComponent<BoxCollider2D>())
        {
            GetComponent<BoxCollider2D>().enabled = false;
        }
        if (GetComponent<CircleCollider2D>())
        {
            GetComponent<CircleCollider2D>().enabled = false;
        }
        // GetChild(0) requires the enemy to have at least one child object.
        if (transform.GetChild(0).GetComponent<BoxCollider2D>())
        {
            transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = false;
        }
        // Loot, the kill count and destruction wait until TimeToDead has passed, leaving time for
        // the death animation.
        yield return new WaitForSeconds(TimeToDead);
        DropItem();
        // PolygonPrefab enemies drop only from the Drops table, never coin or exp.
        if (!PolygonPrefab)
        {
            GameObject coinObject = DropObject(coinDropChance, DroppedCoin);
            if (coinObject != null)
            {
                coinObject.GetComponent<DroppedCoin>().coin = CoinDrop;
            }
            GameObject ExpObject = DropObject(ExpDropChance, DroppedExp);
            if (ExpObject != null)
            {
                ExpObject.GetComponent<ExpObject>().Exp = ExpDrop;
            }
        }
        // Requires a GameoverStatistic in the scene.
        FindObjectOfType<GameoverStatistic>().EnemyDefeated += 1;
        Destroy(this.gameObject);
    }
    public void DisableAnim(string animName)
    {
        anim.ResetTrigger(animName);
    }

    /// <summary>
    /// Rolls 0 to 100 and keeps entries whose Chance is at least the roll, then picks the one whose
    /// Chance is closest above it. Roll 30 with chances 50, 35, 100 gives distances 20, 5, 70, so
    /// the 35 entry drops.
    /// </summary>
    private void DropItem()
    {
        float DropChance = Random.Range(0f, 100f);
        List<EnemyDrop> BestDrops = new List<EnemyDrop>();
        List<float> BestDropLenght = new List<float>();
        for (int i = 0; i < Drops.Length; i++)
        {
            if (DropChance <= Drops[i].Chance)
            {
                float DropLenght = DropChance - Drops[i].Chance;
                if (DropLenght < 0)
                {
                    DropLenght = -DropLenght;
                }
                BestDropLenght.Add(DropLenght);
                BestDrops.Add(Drops[i]);
            }
        }
        if (BestDrops.Count != 0)
        {
            // Bubble sort ascending by distance, swapping both lists together so index 0 holds the
            // closest entry.
            for (int i = 0; i < BestDrops.Count; i++)
            {
                for (int j = 0; j < BestDrops.Count; j++)
                {
                    if (j + 1 != BestDrops.Count)
                    {
                        if (BestDropLenght[j] >= BestDropLenght[j + 1])
                        {
                            float tempLends = BestDropLenght[j];
                            BestDropLenght[j] = BestDropLenght[j + 1];
                            BestDropLenght[j + 1] = tempLends;
                            

                            EnemyDrop tempDrop = BestDrops[j];
                            BestDrops[j] = BestDrops[j + 1];
                            BestDrops[j + 1] = tempDrop;
                        }
                    }
                }
            }
            GameObject itemObject = Instantiate(BestDrops[0].ItemPrefab, transform.position, Quaternion.identity);
            itemObject.transform.SetParent(transform.parent);
        }
    }
    /// <summary>
    /// Spawns the object under the enemy's parent with probability ObjectSpawnChance percent, or
    /// returns null so callers skip setting its value.
    /// </summary>
    private GameObject DropObject(float ObjectSpawnChance, GameObject SpawnObject)
    {
        if (Random.Range(0, 100) < ObjectSpawnChance)
        {
            GameObject Object = Instantiate(SpawnObject, transform.position, Quaternion.identity);
            Object.transform.SetParent(transform.parent);

            return Object;
        }
        return null;
    }
}
[System.Serializable]
public class EnemyCharacteristic
{
    public float SpriteSize = 1.5f;
    public float projectTileSize = 1.25f;
    public float HitpointBoost = 1.5f;
}
