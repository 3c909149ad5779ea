/*
 * Drives a firearm. Update runs ShootBehavior, then the Reload and Drop inputs. Shoot spends a
 * round and spawns a bullet with random spread and a Damage scaled by rarity and enhancements. It
 * reloads instead when the magazine is empty. ReloadGun starts the reload animation, and EndReload
 * moves rounds from the shared Ammo reserve into the magazine. PickUpWeapon loads the selected
 * WeaponSwich slot's state and must run before firing, and every magazine change is written back
 * to that slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class Weapon : MonoBehaviour
{
    [Header("Ammo")]
    public int ammoInMagazine;
    /// <summary>
    /// Magazine size after MagazineBuff, set by PickUpWeapon.
    /// </summary>
    protected int BuffAmmoInMagazine;
    [SerializeField] protected int ammo;
    public AmmoType ammoType;

    [Header("Bullet")]
    [SerializeField] private float DamagePoints;
    [SerializeField] private float PushForce;
    [Tooltip("< poof")]
    [SerializeField] private float Accuracy;
    private int StarRarity = 1;
    /// <summary>
    /// Both tables are indexed by StarRarity, which must stay within 0 to 4.
    /// </summary>
    private float[] StarDamageBonus = { 1, 1.25f , 1.5f , 1.75f , 2 };
    private float[] StarAccurencyBonus = { 1, 1.25f, 1.5f, 1.75f, 2 };
    [SerializeField] private bool Automatic;
    [SerializeField] protected float Cooldown;
    [SerializeField] private float BulletSpeed;
    [SerializeField] private GameObject BulletPrefab;
    [SerializeField] private Transform BulletSpawner;

    [Header("Reload")]
    [SerializeField] private float ReloadSpeed = 1;
    [Header("Sound")]
    [SerializeField] protected AudioSource ReloadAU;
    [SerializeField] protected AudioSource ShootAU;
    [SerializeField] private AudioClip ShootSound;
    [SerializeField] private AudioClip ReloadSound;
    [SerializeField] private AudioClip TakeSound;
    [SerializeField] private AudioClip EmptySound;

    protected Animator anim;
    protected Ammo AllAmmo;
    protected AmmoUI UI;
    protected WeaponSwich weaponSwicher;
    protected PlayerCharacteristic Player;
    private PlayerEnhancements Enhancement;
    protected float lastCooldown;
    private float lastReload;
    public bool Reloading;
    public bool Shooting;

    protected virtual void Start()
    {
        anim = GetComponent<Animator>();
        AllAmmo = FindObjectOfType<Ammo>();
        UI = FindObjectOfType<AmmoUI>();
        weaponSwicher = FindObjectOfType<WeaponSwich>();
        Player = FindObjectOfType<PlayerCharacteristic>();
        Enhancement = FindObjectOfType<PlayerEnhancements>();
    }

    public void PickUpWeapon()
    {
        // Handles a weapon picked up before its own Start has run.
        if(AllAmmo == null)
        {
            Start();
        }
        ammo = weaponSwicher.Weapon[weaponSwicher.SelectedGun].AmmoAmount;
        StarRarity = weaponSwicher.Weapon[weaponSwicher.SelectedGun].StarRarity;
        // MagazineBuff is a percent. A 30-round magazine with a 20 buff gets 30 + 6 = 36. The int
        // cast drops fractions, so 10 rounds with a 15 buff gets 11.
        BuffAmmoInMagazine = ammoInMagazine + (int)(ammoInMagazine / 100.0f * Enhancement.MagazineBuff);
        UI.ActivePanel(AllAmmo.Ammos[((int)ammoType)], BuffAmmoInMagazine, ammo);
        ReloadAU.pitch = 1;
        ReloadAU.PlayOneShot(TakeSound);
        Reloading = false;
    }

    // Update is called once per frame
    protected virtual void Update()
    {
        
        ShootBehavior();
        

        // Reload and Drop are ignored while reloading.
        if (Input.GetButtonDown("Reload") && !Reloading)
        {
            ReloadGun();
        }
        if (Input.GetButtonDown("Drop") && !Reloading)
        {
            Drop();
        }
    }

    protected virtual void ReloadGun()
    {
        // A full magazine needs nothing, and an empty reserve only plays the empty sound.
        if(ammo == BuffAmmoInMagazine)
        {
            return;
        }
        if(AllAmmo.Ammos[((int)ammoType)].AmmoAmount == 0)
        {
            ReloadAU.PlayOneShot(EmptySound);
            return;
        }
        anim.SetTrigger("Reload");
        anim.ResetTrigger("Shoot");
        Reloading = true;
        lastReload = Time.time;
        
        ReloadAU.PlayOneShot(ReloadSound);
        // ReloadBuff speeds the sound and animation alike: ReloadSpeed 1 with a 50 buff gives 1.5.
        // EndReload sets both back to 1.
        ReloadAU.pitch = ReloadSpeed + (ReloadSpeed / 100.0f * Enhancement.ReloadBuff);
        anim.speed = ReloadSpeed + (ReloadSpeed / 100.0f * Enhancement.ReloadBuff);
    }

    public virtual void EndReload()
    {
        // The magazine takes only what it lacks, or the whole reserve if that is short. A 30-round
        // magazine with 12 loaded and 10 in reserve ends at 22 loaded and 0 in reserve.
        if(AllAmmo.Ammos[((int)ammoType)].AmmoAmount >= BuffAmmoInMagazine - ammo)
        {
            AllAmmo.Ammos[((int)ammoType)].AmmoAmount -= BuffAmmoInMagazine - ammo;
            ammo = BuffAmmoInMagazine;
        }
        else
        {
            ammo = AllAmmo.Ammos[((int)ammoType)].AmmoAmount + ammo;
            AllAmmo.Ammos[((int)ammoType)].AmmoAmount = 0;
        }
        UI.ShowAmmoInfo(AllAmmo.Ammos[((int)ammoType)], BuffAmmoInMagazine, ammo);
        weaponSwicher.Weapon[weaponSwicher.SelectedGun].AmmoAmount = ammo;
        Reloading = false;
        ReloadAU.pitch = 1;
        anim.speed = 1;
    }
    
    protected virtual void ShootBehavior()
    {
        // Automatic weapons fire while Fire1 is held and others only on a new press. Neither fires
        // while Menu.MenuOpen is set.
        if (Time.time - lastCooldown > Cooldown && !Reloading && !Player.IsBlock)
        {
            if (Automatic)
            {
                if (Input.GetButton("Fire1") && !Menu.MenuOpen)
                {
                    Shoot();
                    lastCooldown = Time.time;
                }
            }
            else if (Input.GetButtonDown("Fire1") && !Menu.MenuOpen)
            {
                Shoot();
                lastCooldown = Time.time;
            }
        }
    }

    protected virtual void Shoot()
    {
        
        // A pull on an empty magazine starts a reload instead, but the caller still resets the
        // cooldown.
        if (ammo == 0)
        {
            ReloadGun();
            return;
        }
        ammo--;
        ShootAU.PlayOneShot(ShootSound);
        weaponSwicher.Weapon[weaponSwicher.SelectedGun].AmmoAmount = ammo;
        UI.ShowAmmoInfo(AllAmmo.Ammos[((int)ammoType)], BuffAmmoInMagazine, ammo);
        // Spread shrinks with rarity. Accuracy 10 at StarRarity 4 adds a random -5 to 5 degrees to
        // the parent's z rotation.
        float AccurencyMath = Random.Range(-Accuracy/StarAccurencyBonus[StarRarity], Accuracy / StarAccurencyBonus[StarRarity]);
       
        Quaternion bulletRotation = Quaternion.Euler(transform.parent.rotation.eulerAngles.x,
                transform.parent.rotation.eulerAngles.y,
                transform.parent.rotation.eulerAngles.z + AccurencyMath);
        GameObject bullet = Instantiate(BulletPrefab, BulletSpawner.position, bulletRotation);
        // The bullet flies along its own right axis, so the spread rotation sets its direction.
        bullet.GetComponent<Rigidbody2D>().velocity = bullet.transform.right * BulletSpeed;
        
        Damage dmg = new Damage
        {
            damageAmount = DamagePoints* StarDamageBonus[StarRarity] + Enhancement.DamageBuff,
            origin = transform.position,
            pushForce = PushForce
        };
        bullet.GetComponent<Projectile>().damage = dmg;

        anim.SetTrigger("Shoot");
        
        Shooting = true;
    }

    void Drop()
    {
        // The dropped pickup is chosen by the slot's HandsId and keeps this weapon's rounds and
        // rarity. The slot is then set to HandsId 1 with rarity 0 and re-selected, and this weapon
        // is hidden.
        GameObject drop = Instantiate(FindObjectOfType<GunsPrefabs>().gunPrefabs[weaponSwicher.Weapon[weaponSwicher.SelectedGun].HandsId].gunPrefab, transform.position, Quaternion.identity);
        drop.GetComponent<GunInGround>().AmmoInWeapon = ammo;
        drop.GetComponent<GunInGround>().StarRarity = StarRarity;
        drop.transform.SetParent(GameObject.FindGameObjectWithTag("RoomGenerator").transform);
        weaponSwicher.Weapon[weaponSwicher.SelectedGun].HandsId = 1;
        weaponSwicher.Weapon[weaponSwicher.SelectedGun].StarRarity = 0;
        weaponSwicher.SwichWeapon(weaponSwicher.SelectedGun);
        UI.DisableInfo();
        gameObject.SetActive(false);
    }

    public void CloseAnim(string animName)
    {
        anim.ResetTrigger(animName);
    }

    public void UnShoot()
    {
        Shooting = false;
    }

}
