/*
 * Runs a melee weapon. While Fire1 is held, the player is not blocking and the cooldown has
 * passed, Update starts a swing. The swing spawns a swing object at SwingSpawn, gives its
 * Projectile a Damage scaled by star rarity plus the player's damage buff, plays a sound and
 * pulses the Swing animator flag. Start must fill player and Enhancement before the first swing.
 * StarRarity stays 1 until TakeWeapon copies ColdGunRarity from WeaponSwich.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ColdWeapon : MonoBehaviour
{
    [Header("Damage")]
    public float damagePoint;
    public float pushForce = 2.0f;
    [Header("Swing")]
    [SerializeField] private float cooldown = 0.5f;
    private float lastSwing;
    [SerializeField] private GameObject SwingObject;
    [SerializeField] private Transform SwingSpawn;
    private int StarRarity = 1;
    /// <summary>
    /// StarRarity indexes this table, so it must stay within 0 to 4. With damagePoint 10 and
    /// StarRarity 2, a swing deals 10 * 1.5 + DamageBuff.
    /// </summary>
    private float[] StarDamageBonus = { 1, 1.25f, 1.5f, 1.75f, 2 };

    [Header("Sound")]
    [SerializeField] private AudioSource AU;
    [SerializeField] private AudioClip TakeSound;
    [SerializeField] private AudioClip SwingSound;

    private Animator anim;
    private PlayerCharacteristic player;
    private WeaponSwich weaponSwicher;
    private PlayerEnhancements Enhancement;

    private void Start()
    {
        anim = GetComponent<Animator>();
        player = FindObjectOfType<PlayerCharacteristic>();
        Enhancement = FindObjectOfType<PlayerEnhancements>();
    }

    public void TakeWeapon()
    {
        weaponSwicher = FindObjectOfType<WeaponSwich>();
        AU.PlayOneShot(TakeSound);
        StarRarity = weaponSwicher.ColdGunRarity;
    }

    void Update()
    {
        // With cooldown 0.5 and lastSwing at 3.0, the next swing can start only after Time.time
        // passes 3.5.
        if (Input.GetButton("Fire1") && Time.time - lastSwing > cooldown && !player.IsBlock)
        {
            lastSwing = Time.time;
            Swing();
        }
    }


    void Swing()
    {
        GameObject Swing = Instantiate(SwingObject, SwingSpawn.position, transform.parent.rotation);
        // The swing takes the parent's rotation and scale, not this weapon's own.
        Swing.transform.localScale = transform.parent.localScale;
        Damage dmg = new Damage
        {
            damageAmount = damagePoint*StarDamageBonus[StarRarity]+Enhancement.DamageBuff,
            origin = transform.position,
            pushForce = pushForce
        };
        Swing.GetComponent<Projectile>().damage = dmg;
        AU.PlayOneShot(SwingSound);
        StartCoroutine(AnimPlay());
    }

    IEnumerator AnimPlay()
    {
        // The flag is set for 0.1 seconds and then cleared, so each swing raises it anew.
        anim.SetBool("Swing", true);
        yield return new WaitForSeconds(0.1f);
        anim.SetBool("Swing", false);
    }
}
