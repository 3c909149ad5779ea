/*
 * Ranged spear enemy. Once its cooldown, rolled once in Start, has passed while chasing and not
 * already shooting, Update fires the ShootAttack trigger. ShootAnimOn and ExitShoot mark the span
 * of the shot, during which FixedUpdate stops all movement, and Shoot launches a spear at the
 * Player-tagged object.
 */
using UnityEngine;

public class BasicSpear : BasicEnemy
{
    [Header ("Arrow")]
    [SerializeField] private GameObject SpearPrefab;
    [SerializeField] private float SpearDamage;
    [SerializeField] private float SpearPushForce;
    [SerializeField] private float SpearSpeed;
    [SerializeField] private Transform SpearSpawner;
    [SerializeField] private AudioClip ShootSound;
    [SerializeField] private float MaxCooldown;
    [SerializeField] private float MinCooldown;
    private float SpearCooldown;
    private bool Shooting = false;

    private float lastShoot;

    void Update()
    {
        if (Time.time - lastShoot > SpearCooldown && chasing && Shooting == false)
        {
            // The trigger is set every frame until Shoot records lastShoot or ShootAnimOn sets
            // Shooting.
            anim.SetTrigger("ShootAttack");
        }
    }

    protected override void Start() 
    {
        base.Start();
        SpearCooldown = Random.Range (MinCooldown, MaxCooldown);
    }

   
    protected override void FixedUpdate() 
    {
        if (Shooting == false && Deadth == false)
        {
            base.FixedUpdate();
            // Going runs here outside the base's chasing and Attack checks.
            Going();
        }
    }

    public void Shoot() {
        // lastShoot is recorded before the death check, so the cooldown restarts even for a dead
        // spearman.
        lastShoot = Time.time;
        if (!Deadth) {
            Vector3 directionVector = GameObject.FindGameObjectWithTag("Player").transform.position - SpearSpawner.position;
            float angle = Mathf.Atan2(directionVector.y, directionVector.x) * Mathf.Rad2Deg;

            SpearSpawner.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
            GameObject spear = Instantiate(SpearPrefab, SpearSpawner.position, SpearSpawner.rotation);
            if(BigEnemy)
            {
                // Big enemies scale the spear by projectTileSize, e.g. a value of 2 doubles both
                // axes.
                spear.transform.localScale = new Vector2(spear.transform.localScale.x * BigEnemyCharacteristic.projectTileSize, spear.transform.localScale.y * BigEnemyCharacteristic.projectTileSize);
            }

            // The spawner was just rotated toward the player, so its right axis is the aim
            // direction.
            spear.GetComponent<Rigidbody2D>().velocity = spear.transform.right * SpearSpeed;
            Damage dmg = new Damage
            {
                damageAmount = SpearDamage,
                origin = transform.position,
                pushForce = SpearPushForce,
            };

            spear.GetComponent<EnemyProjectile>().damage = dmg;
            AU.PlayOneShot(ShootSound);
        }
    }

    public void ShootAnimOn() {
        Shooting = true;
    }
    public void ExitShoot() {
        Shooting = false;
    }
}
