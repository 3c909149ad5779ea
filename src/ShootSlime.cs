/*
 * Slime that keeps its hop movement only while farther than MaxDistance from the player, and
 * shoots bullets at the player between random cooldowns. Update fires the Attack trigger once the
 * cooldown passes while chasing. Shoot aims from BulletSpawner, launches and arms the bullet, and
 * then rolls the next cooldown.
 */
using UnityEngine;

public class ShootSlime : Slime
{

    [Header ("Shooting")]
    public float MaxDistance;
    public float TimeToShoot;
    public GameObject BulletPrefab;
    public Transform BulletSpawner;
    [SerializeField] private AudioClip ShootSound;
    [SerializeField] private float MaxCooldown;
    [SerializeField] private float MinCooldown;
    private float ShootCooldown;
    private float lastShoot;

    [Header ("BulletSettings")]
    public float BulletSpeed;
    public float DamagePoints;
    public float PushForce;

    private Transform Player;

    protected override void Start() 
    {
        base.Start();
        // Cached for the distance check; Shoot looks the player up again.
        Player = GameObject.FindGameObjectWithTag("Player").transform;
        ShootCooldown = Random.Range(MinCooldown, MaxCooldown);
    }

    protected override void FixedUpdate() 
    {
        // Inside MaxDistance the Slime step is skipped entirely, including its knockback handling.
        if (Vector2.Distance(transform.position, Player.position) > MaxDistance)
        {
            base.FixedUpdate();
        }
    }

    void Update() {
        if (Time.time - lastShoot > ShootCooldown)
        {
            if (chasing) {
                // The trigger is set every frame until Shoot records lastShoot.
                anim.SetTrigger("Attack");
            }
        }
    }

    public void Shoot() {
        if (Deadth) return;
        Vector3 directionVector = GameObject.FindGameObjectWithTag("Player").transform.position - BulletSpawner.position;
        float angle = Mathf.Atan2(directionVector.y, directionVector.x) * Mathf.Rad2Deg;

        BulletSpawner.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        GameObject bullet = Instantiate (BulletPrefab, BulletSpawner.position, BulletSpawner.rotation);
        if(BigEnemy)
            {
                bullet.transform.localScale = new Vector2(bullet.transform.localScale.x * BigEnemyCharacteristic.projectTileSize, bullet.transform.localScale.y * BigEnemyCharacteristic.projectTileSize);
            }
        bullet.GetComponent<Rigidbody2D>().velocity = bullet.transform.right * BulletSpeed;
        Damage dmg = new Damage
        {
            damageAmount = DamagePoints,
            origin = transform.position,
            pushForce = PushForce,
        };
        bullet.GetComponent<EnemyProjectile>().damage = dmg;
        AU.PlayOneShot(ShootSound);
        // A new cooldown is drawn for each shot, e.g. MinCooldown 1 and MaxCooldown 3 put the next
        // trigger 1 to 3 seconds later.
        ShootCooldown = Random.Range(MinCooldown, MaxCooldown);
        lastShoot = Time.time;
    }
}
