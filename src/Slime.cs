/*
 * Hopping enemy. While chasing, each cycle starts a walk animation and two timers. It advances
 * toward its target only during the jump window and otherwise moves only by knockback. Subclasses
 * hook OnFall, which runs when a jump ends if the slime is still alive.
 */
using UnityEngine;
using System.Collections;

public class Slime : Enemy
{
    public float cooldownTime;
    public float WalkTime;
    public float TimeToJump;
    public float JumpTime;

    [Header ("Sound")]
    [SerializeField] private AudioClip PreJumpSound;
    [SerializeField] private AudioClip JumpSound;

    [Header ("Effects")]
    [SerializeField] private Transform ParticleSpawn;
    [SerializeField] private GameObject DamageParticle;

    private float lastcooldown;
    private bool Jumping = false;
    private bool Walk;

    protected override void Start() 
    {
        base.Start();
    }

    protected virtual void FixedUpdate() 
    {
        if (Deadth) return;
        if (chasing) 
        {
            // A cycle starts once cooldownTime has passed since the last start, and the body keeps
            // running while Walk is true. For example, with TimeToJump 0.5, JumpTime 0.4, WalkTime
            // 1 and cooldownTime 2, the slime moves from 0.5 to 0.9 s, the walk ends at 1 s, and
            // the next cycle starts after 2 s.
            if (Time.time - lastcooldown > cooldownTime || Walk)
            {
                if (Jumping) 
                {
                    Going();
                }
                else if (pushDirection.x > 0.06f || pushDirection.x < -0.06f || pushDirection.y > 0.06f || pushDirection.y < -0.06f)
                {
                    // Passing its own position makes knockback the only motion, because
                    // UpdateMotor then steps toward position plus push.
                    UpdateMotor (transform.position);
                }
                if (Walk == false)
                {
                    lastcooldown = Time.time;
                    Walk = true;
                    anim.SetBool("Walk", true);
                    StartCoroutine(WaitJump());
                    AU.PlayOneShot(PreJumpSound);
                    StartCoroutine(WaitWalk());
                }
            }
            else if (pushDirection.x > 0.06f || pushDirection.x < -0.06f || pushDirection.y > 0.06f || pushDirection.y < -0.06f)
                {
                    UpdateMotor (transform.position);
                }
        }
    }

    protected override void Death()
    {
        base.Death();
        anim.SetTrigger("Dead");
    }

    public override void ReciveDamage(Damage dmg) 
    {   
        if (Time.time - lastImmune > immuneTime)
            {
                // Checked before base, because Fighter.ReciveDamage resets lastImmune on a landed
                // hit, so only such hits spawn a particle.
                GameObject particle = Instantiate(DamageParticle, ParticleSpawn.position, Quaternion.identity);
                particle.transform.parent = ParticleSpawn;
            }
        base.ReciveDamage(dmg);
    }

    IEnumerator WaitJump()
    {
        yield return new WaitForSeconds (TimeToJump);
        Jumping = true;
        yield return new WaitForSeconds (JumpTime);
        AU.PlayOneShot(JumpSound);
        Jumping = false;
        if (!Deadth)
            OnFall();
    }

    IEnumerator WaitWalk()
    {
        yield return new WaitForSeconds (WalkTime);
        Walk = false;
        anim.SetBool("Walk", false);
    }

    protected virtual void OnFall() {}
}
