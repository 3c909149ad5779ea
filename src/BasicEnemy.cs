/*
 * Melee enemy. While chasing and not attacking, it walks. A Player-tagged collider or a Box
 * staying in its trigger starts an attack and becomes its target. SpawnProjectTile faces that
 * target and spawns a rotated swing that carries Damage, and ExitAttack clears Attack so walking
 * resumes.
 */
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
[RequireComponent(typeof (Rigidbody2D))]
[RequireComponent(typeof (CircleCollider2D))]
[RequireComponent(typeof (Volume2D))]
public class BasicEnemy : Enemy
{
    [Header("Particle")]
    [SerializeField] private Transform ParticleSpawn;
    [SerializeField] private GameObject DamageParticle;

    [Header("SwingSettings")]
    [SerializeField] private float DamagePoints;
    [SerializeField] private float PushForce;
    [SerializeField] private Transform SwingSpawn;
    [SerializeField] private GameObject SwingPrefab;
    [SerializeField] private AudioClip SwingSound;
    /// <summary>
    /// Cleared only by ExitAttack; while it is true, FixedUpdate skips walking.
    /// </summary>
    public bool Attack = false;
    private Transform origin;


    protected override void Start() 
    {
        base.Start();
        anim = GetComponent<Animator>();
    }

    protected virtual void FixedUpdate() 
    {
        if (Deadth) return;
        if (chasing)
        {
            if (!Attack)
            {   
                
                Going();
                anim.SetBool("Walk", true);
            }
        }

        if (Attack)
        {
            // While attacking, knockback decays here through Lerp toward zero, which scales it by
            // (1 - pushRecoverySpeed) each step, e.g. a rate of 0.15 turns (2,0) into (1.7,0).
            pushDirection = Vector2.Lerp (pushDirection, Vector2.zero, pushRecoverySpeed);
        }
    }

    private void OnTriggerStay2D(Collider2D collision) 
    {
        if (collision.tag == "Player" || collision.GetComponent<Box>())
        {
            anim.SetBool("Attack", true);
            origin = collision.transform;
            Attack = true;
        }
    }

    public override void ReciveDamage(Damage dmg) 
    {
        // This is the same immunity test as in Fighter.ReciveDamage, checked before base because
        // Fighter.ReciveDamage resets lastImmune on an accepted hit, so only hits that land spawn
        // a particle.
        if (Time.time - lastImmune > immuneTime)
            {
                GameObject particle = Instantiate(DamageParticle, ParticleSpawn.position, Quaternion.identity);
                particle.transform.parent = ParticleSpawn;
            }
        base.ReciveDamage(dmg);
    }

    public void ExitAttack() 
    {
        Attack = false;
    }

    public void SpawnProjectTile() 
    {
        // Does nothing once dead or before any target has entered the trigger.
        if (!Deadth && origin != null)
        {
            FlipWithAttack(new Vector2(origin.position.x, origin.position.y));
            Vector3 directionVector = origin.position - SwingSpawn.position;
            float angle = Mathf.Atan2(directionVector.y, directionVector.x) * Mathf.Rad2Deg;

            SwingSpawn.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
            Vector2 scale = new Vector2(0,0);
            Vector2 prefabScale = SwingPrefab.transform.localScale;
            // eulerAngles.z reads 0 to 360, so an aim of -45 degrees arrives as 315 and keeps the
            // prefab scale unchanged.
            if (SwingSpawn.rotation.eulerAngles.z > 270)
            {
                scale = new Vector2(prefabScale.x, prefabScale.y);
            }
            else if (SwingSpawn.rotation.eulerAngles.z < 90)
            {
                scale = new Vector2(prefabScale.x, prefabScale.y);
            }
            else if (SwingSpawn.rotation.eulerAngles.z < 270 && SwingSpawn.rotation.eulerAngles.z > 90)
            {
                // Aims to the left, e.g. 135 degrees for direction (-1,1), get a negative Y scale
                // so the rotated swing is not drawn upside down.
                scale = new Vector2(prefabScale.x, -prefabScale.y);
            }

            GameObject SwingObject = Instantiate(SwingPrefab, SwingSpawn.position, SwingSpawn.rotation);
            SwingObject.transform.localScale = scale;
            Damage dmg = new Damage()
            {
                damageAmount = DamagePoints,
                origin = this.transform.position,
                pushForce = PushForce,
            };
            // The origin is this enemy's position, and Fighter.ReciveDamage pushes the victim away
            // from it.
            SwingObject.GetComponent<EnemyProjectile>().damage = dmg;
            GetComponent<Volume2D>().CheckDistanceNow();
            AU.PlayOneShot(SwingSound);
        }
    }

    /// <summary>
    /// Faces the target using the scale saved in NormalScale; FlipX reverses the sign, e.g. a
    /// target to the right with FlipX true gives an X scale of -NormalScale.x.
    /// </summary>
    private void FlipWithAttack(Vector2 input)
    {
        if (this.transform.position.x < input.x)
        {
            if (FlipX)
            {
                this.transform.localScale = new Vector2(-NormalScale.x, NormalScale.y);
            }
            else
            {
                this.transform.localScale = new Vector2(NormalScale.x, NormalScale.y);
            }
        }
        else
        {
            if (FlipX)
            {
                this.transform.localScale = new Vector2(NormalScale.x, NormalScale.y);
            }
            else
            {
                this.transform.localScale = new Vector2(-NormalScale.x, NormalScale.y);
            }
        }
    }
}
