/*
 * Boss enemy that cycles through spell animations on a randomized cooldown while chasing, and
 * exposes the spell routines themselves as public methods: a water spell spawned on the boss, a
 * burst of fire spells placed on the player, a burst of aimed earth projectiles, and a blink to a
 * random point in its room. After each full cycle it rests for AfkCooldown seconds. A boss health
 * slider is set up when the room is entered and refreshed on every hit, and hidden on death. Every
 * spell checks Deadth, so nothing is cast after death begins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkeletonMageBoss : Enemy
{
    [Header("WaterSpell")]
    [SerializeField]
    private float WaterSpellDamage;
    [SerializeField]
    private float WaterSpellPushForce;
    [SerializeField]
    private GameObject WaterSpellPrefab;


    [Header("FireSpell")]
    [SerializeField]
    private float FireSpellDamage;
    [SerializeField]
    private float FireSpellPushForce;
    [SerializeField]
    private GameObject FireSpellPrefab;
    [SerializeField]
    private float FireSpellCooldown;
    [SerializeField]
    private int FireSpellCount;

    [Header("EarthSpell")]
    [SerializeField]
    private float EarthSpellDamage;
    [SerializeField]
    private float EarthSpellPushForce;
    [SerializeField]
    private float EarthSpellSpeed;
    [SerializeField]
    private GameObject EarthSpellPrefab;
    [SerializeField]
    private float EarthSpellCooldown;
    [SerializeField]
    private int EarthSpellCount;
    [SerializeField]
    private Transform EarthSpeelSpawn;

    [Header("Cooldown")]
    [SerializeField]
    private float MaxCooldown;
    [SerializeField]
    private float MinCooldown;

    [SerializeField]
    private float AfkCooldown = 8;
    /// <summary>
    /// Rolled between MinCooldown and MaxCooldown after every selection, except after a full cycle,
    /// when AfkCooldown replaces it.
    /// </summary>
    private float SpellCooldown;
    /// <summary>
    /// Starting at 1 makes the first cast the water spell instead of the blink.
    /// </summary>
    private int currentSpell = 1;
    private float lastSpell;

    [Header("UI")]
    private Sprite BossBarSprite;
    private Color BossBarColor;
    private Slider BossBarSlider;

    [Header("Sound")]
    [SerializeField]
    private AudioClip CastSound;

    //Методы 
    void Update()
    {
        // lastSpell starts at 0, so the first spell can trigger as soon as chasing begins.
        if (Time.time - lastSpell > SpellCooldown && chasing)
        {
            SelectSpell();
        }
    }

    private void FixedUpdate()
    {
        // Moves toward the player through Going every physics step.
        Going();
    }
    protected override void Start()
    {
        base.Start();
        SpellCooldown = Random.Range(MinCooldown, MaxCooldown);
        // The boss bar later copies the boss's own sprite and tint.
        BossBarColor = GetComponent<SpriteRenderer>().color;
        BossBarSprite = GetComponent<SpriteRenderer>().sprite;
    }
    /// <summary>
    /// Order from the start: water (1), fire (2), earth (3), then at 4 no animation but a rest of
    /// AfkCooldown and a reset to 0, then blink (0), water again and so on.
    /// </summary>
    private void SelectSpell()
    {
        lastSpell = Time.time;
        // Set before the branch so the rest state can override it.
        SpellCooldown = Random.Range(MinCooldown, MaxCooldown);
        if (currentSpell == 4)
        {
            currentSpell = 0;
            SpellCooldown = AfkCooldown;
        }
        else if (currentSpell == 0)
        {

            anim.SetTrigger("CastBlinkSpell");
            currentSpell += 1;
        }
        else if (currentSpell == 1)
        {

            anim.SetTrigger("CastWaterSpell");
            currentSpell += 1;
        }
        else if (currentSpell == 2)
        {
            anim.SetTrigger("CastFireSpell");
            currentSpell += 1;
        }
        else if (currentSpell == 3)
        {
            anim.SetTrigger("CastEarthSpell");
            currentSpell += 1;
        }
    }
    public void CastWaterSpell()
    {
        if (!Deadth)
        {
            // No velocity is set, so any motion comes from the prefab itself.
            GameObject WaterSpellObject = Instantiate(WaterSpellPrefab, transform.position, Quaternion.identity);
            Damage dmg = new Damage
            {
                damageAmount = WaterSpellDamage,
                origin = transform.position,
                pushForce = WaterSpellPushForce
            };
            WaterSpellObject.GetComponent<EnemyProjectile>().damage = dmg;
            AU.PlayOneShot(CastSound);
        }
    }
    public void StartCastFireSpell()
    {
        StartCoroutine(CastFireSpell());
    }
    IEnumerator CastFireSpell()
    {
        // The player is found once per burst, but its position is read at each shot, so later
        // fires land where the player is then.
        Transform player = GameObject.FindGameObjectWithTag("Player").transform;
        if (!Deadth)
        {
            for (int i = 0; i < FireSpellCount; i++)
            {
                // Checked before every shot, so dying mid-burst cancels the remaining shots.
                if (Deadth)
                {
                    break;
                }
                GameObject FireSpellObject = Instantiate(FireSpellPrefab, player.position, Quaternion.identity);
                Damage dmg = new Damage
                {
                    damageAmount = FireSpellDamage,
                    origin = transform.position,
                    pushForce = FireSpellPushForce
                };
                FireSpellObject.GetComponent<EnemyProjectile>().damage = dmg;
                AU.PlayOneShot(CastSound);
                // With FireSpellCount 3 and FireSpellCooldown 0.5, shots fall at 0, 0.5 and 1.0 s.
                yield return new WaitForSeconds(FireSpellCooldown);
            }
        }
    }
    public void StartCastEarthSpell()
    {
        StartCoroutine(CastEarthSpell());
    }
    IEnumerator CastEarthSpell()
    {
        Transform player = GameObject.FindGameObjectWithTag("Player").transform;
        if (!Deadth)
        {
            for (int i = 0; i < EarthSpellCount; i++)
            {
                if (Deadth)
                {
                    break;
                }


                // The spawner is re-aimed before each shot, so every projectile flies along its
                // right axis toward the player's current position.
                Vector3 diff = player.transform.position - EarthSpeelSpawn.position;
                float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
                EarthSpeelSpawn.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
                GameObject EarthSpellObject = Instantiate(EarthSpellPrefab, EarthSpeelSpawn.position, EarthSpeelSpawn.rotation);
                EarthSpellObject.GetComponent<Rigidbody2D>().velocity = EarthSpellObject.transform.right * EarthSpellSpeed;
                Damage dmg = new Damage
                {
                    damageAmount = EarthSpellDamage,
                    origin = transform.position,
                    pushForce = EarthSpellPushForce
                };
                EarthSpellObject.GetComponent<EnemyProjectile>().damage = dmg;
                AU.PlayOneShot(CastSound);
                yield return new WaitForSeconds(EarthSpellCooldown);
            }
        }
    }
    /// <summary>
    /// Teleports to one child of the room's third child's second child; these children serve as
    /// blink points.
    /// </summary>
    public void Blink()
    {
        if (SpawnedRoom != null)
        {
            AU.PlayOneShot(CastSound);
            List<Transform> pos = new List<Transform>();
            for (int i = 0; i < SpawnedRoom.transform.GetChild(2).GetChild(1).childCount; i++)
            {
                pos.Add(SpawnedRoom.transform.GetChild(2).GetChild(1).GetChild(i).transform);
            }
            // Integer Random.Range excludes the maximum, so each point is equally likely.
            int PosIndex = Random.Range(0, pos.Count);
            transform.position = pos[PosIndex].position;
        }
    }

    /// <summary>
    /// Starts the chase through the base, finds the first child Slider of the BossBar-tagged
    /// object, shows it and gives its second child Image the boss sprite and tint.
    /// </summary>
    public override void OnEnterRoom()
    {
        base.OnEnterRoom();
        BossBarSlider = GameObject.FindGameObjectWithTag("BossBar").transform.GetChild(0).GetComponent<Slider>();
        BossBarSlider.gameObject.SetActive(true);
        BossBarSlider.transform.GetChild(1).GetComponent<Image>().sprite = BossBarSprite;
        BossBarSlider.transform.GetChild(1).GetComponent<Image>().color = BossBarColor;
        ShowBossBarSettings();
    }
    public override void ReciveDamage(Damage dmg)
    {
        // The base applies the damage first so the bar shows the reduced hitpoints.
        base.ReciveDamage(dmg);
        ShowBossBarSettings();
    }
    private void ShowBossBarSettings()
    {
        if (BossBarSlider == null)
        {
            // A hit before the room entry sets up the bar and starts the chase; OnEnterRoom
            // assigns the slider before calling back here, so this recursion stops after one
            // level.
            OnEnterRoom();
        }
        BossBarSlider.maxValue = maxHitpoint;
        BossBarSlider.value = hitpoint;
    }
    private void DisableBossBar()
    {
        if (BossBarSlider != null)
        {
            BossBarSlider.gameObject.SetActive(false);
        }
    }
    protected override void Death()
    {
        base.Death();
        // Called after base.Death so the room update and death coroutine start before the bar is
        // hidden.
        DisableBossBar();
    }
}
