/*
 * Slime that leaves a sand splash each time it lands from a hop; the splash carries its Damage
 * value and no knockback.
 */
using UnityEngine;

public class SandSlime : Slime
{
    [SerializeField] private GameObject SplashPrefab;
    [SerializeField] private float Damage;

    protected override void OnFall() 
    {
        SpawnSandSplash();
    }

    private void SpawnSandSplash()
    {
        GameObject SplashObject = Instantiate (SplashPrefab, this.transform.position, Quaternion.identity);
        // The field named Damage shadows the type here, so this.Damage is used for the amount.
        Damage dmg = new Damage
        {
            damageAmount = this.Damage,
            origin = this.transform.position,
            pushForce = 0,
        };
        SplashObject.GetComponent<EnemyProjectile>().damage = dmg;
    }
}
