/*
 * Casting enemy. On CastSpell it freezes its movement, plays the cast sound and starts a coroutine
 * that drops SpellCount lightning spells at random spots around itself, CastSpellCooldown seconds
 * apart.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ElectroMage : basicMage
{
    [Header ("Spell")]
    [SerializeField] private GameObject SpellPrefab;
    [SerializeField] private float SpellDamage;
    [SerializeField] private float SpellPushForce;
    [SerializeField] private int SpellCount;
    [SerializeField] private float CastSpellCooldown;
    [SerializeField] private float MaxDistanation;

    protected override void CastSpell()
    {
        base.CastSpell();
        cast = true;
        AU.PlayOneShot(CastSound);
        StartCoroutine(CastingLightingBolts());
    }

    IEnumerator CastingLightingBolts()
    {
        for (int i = 0; i < SpellCount; i++)
        {  
            // Each bolt lands within a square of half-side MaxDistanation around the mage's
            // current position, e.g. 3 gives x and y offsets between -3 and 3.
            Vector2 newPosition = new Vector2(transform.position.x + Random.Range (-MaxDistanation, MaxDistanation), transform.position.y + Random.Range(-MaxDistanation, MaxDistanation));
            // Death skips the spawn, but the loop still waits out the remaining delays.
            if (Deadth == false)
            {
                GameObject LightSpell = Instantiate (SpellPrefab, newPosition, Quaternion.identity);
                Damage dmg = new Damage
                {
                    damageAmount = SpellDamage,
                    origin = transform.position,
                    pushForce = SpellPushForce,
                };
                LightSpell.GetComponent<EnemyProjectile>().damage = dmg;
            }
            yield return new WaitForSeconds(CastSpellCooldown);
        } 
    }
}
