/*
 * Ranged enemy that moves like its base enemy and, while chasing with its cooldown elapsed,
 * triggers the "Attack" animation. Shoot then aims a spawner transform at the Player, spawns an
 * arrow prefab with velocity and a Damage payload, and plays a sound. Shoot is the step that
 * resets the cooldown clock, so it must follow the trigger for attacks to pause.
 */
using UnityEngine;

public class BasicArcher : BasicEnemy
{
    [Header("Arrow")]
    [SerializeField]
    private float ArrowDamage;
    [SerializeField]
    private float ArrowPushForce;
    [SerializeField]
    private float ArrowSpeed;
    [SerializeField]
    private Transform ArrowSpawner;
    [SerializeField]
    private float MaxCooldown;
    [SerializeField]
    private float MinCooldown;
    private float ArrowCooldown;
    [SerializeField]
    private GameObject ArrowPrefab;

    [SerializeField]
    private AudioClip ShootSound;

    private float lastShoot;
    private void Update()
    {
        // The trigger is set again every frame until Shoot updates lastShoot; ArrowCooldown is
        // rolled once in Start between MinCooldown and MaxCooldown.
        if (Time.time - lastShoot > ArrowCooldown && chasing)
        {
            anim.SetTrigger("Attack");
        }
    }
    protected override void Start()
    {
        base.Start();
        Attack = true;
        ArrowCooldown = Random.Range(MinCooldown, MaxCooldown);
    }
    protected override void FixedUpdate()
    {
        base.FixedUpdate();
        Going();
    }


    public void Shoot()
    {
        // The timestamp is taken even when dead, so Update stops re-triggering the attack.
        lastShoot = Time.time;
        if (!Deadth)
        {
            Attack = true;

            Vector3 diff = GameObject.FindGameObjectWithTag("Player").transform.position - ArrowSpawner.position;
            // Atan2 gives degrees counterclockwise from +x; for diff (1, 1) the angle is 45, so
            // the spawner's right axis points at the player and the arrow's velocity below follows
            // it.
            float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
            ArrowSpawner.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
            GameObject ArrowObject = Instantiate(ArrowPrefab, ArrowSpawner.position, ArrowSpawner.rotation);
            if(BigEnemy)
            {
                // Big enemies enlarge the arrow by projectTileSize, 1.25 by default.
                ArrowObject.transform.localScale = new Vector2(ArrowObject.transform.localScale.x * BigEnemyCharacteristic.projectTileSize, ArrowObject.transform.localScale.y * BigEnemyCharacteristic.projectTileSize);
            }
            ArrowObject.GetComponent<Rigidbody2D>().velocity = ArrowObject.transform.right * ArrowSpeed;
            Damage dmg = new Damage
            {
                damageAmount = ArrowDamage,
                origin = transform.position,
                pushForce  = ArrowPushForce
            };
            ArrowObject.GetComponent<EnemyProjectile>().damage = dmg;
            AU.PlayOneShot(ShootSound);
        }
    }
}
