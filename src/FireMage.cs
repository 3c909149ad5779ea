/*
 * Casting enemy whose CastSpell spawns an explosion spell directly at the Player-tagged object's
 * position. The explosion carries Damage originating from the mage, and cast freezes the mage's
 * movement until UnCast.
 */
using UnityEngine;

public class FireMage : basicMage
{
    [Header ("Spell")]
    [SerializeField] private GameObject SpellPrefab;
    [SerializeField] private float SpellDamage;
    [SerializeField] private float SpellPushForce;

    protected override void CastSpell()
    {
        // base.CastSpell is called before the death check, so the cooldown restarts even for a
        // dead mage.
        base.CastSpell();
        Transform ChasingObject = GameObject.FindGameObjectWithTag("Player").transform;
        if (Deadth == false)
        {
            cast = true;
            GameObject Explosion = Instantiate (SpellPrefab, ChasingObject.position, Quaternion.identity);
            Damage dmg = new Damage
            {
                damageAmount = SpellDamage,
                origin = transform.position,
                pushForce = SpellPushForce,
            };

            Explosion.GetComponent<EnemyProjectile>().damage = dmg;
            AU.PlayOneShot(CastSound);
        }
    }
}
