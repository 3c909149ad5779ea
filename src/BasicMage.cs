/*
 * Base for casting enemies. Update fires the Cast animation trigger while chasing and not
 * attacking, once a cooldown rolled once in Start has passed. Overrides of CastSpell restart that
 * cooldown and set cast, which stops FixedUpdate movement until UnCast clears it.
 */
using UnityEngine;

public class basicMage : BasicEnemy
{
    [SerializeField] private float MaxCooldown;
    [SerializeField] private float MinCooldown;
    private float SpellCooldown;
    [SerializeField] protected AudioClip CastSound;

    private float lastSpell;
    protected bool cast = false;

    void Update()
    {
        if (Time.time - lastSpell > SpellCooldown && !Attack)
        {
            if (chasing)
            {
                anim.SetTrigger("Cast");
            }
        }
    }

    void FixedUpdate()
    {
        if (cast == false)
        {
            base.FixedUpdate();
        }
    }

    protected override void Start()
    {
        base.Start();
        SpellCooldown = Random.Range(MinCooldown, MaxCooldown);
    }

    protected virtual void CastSpell()
    {
        lastSpell = Time.time;
    }

    public void UnCast()
    {
        cast = false;
    }
}
