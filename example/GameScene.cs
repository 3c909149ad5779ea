/*
 * Builds the whole playable scene in code. Build resets the host and makes the camera, the world
 * canvas, the canvas and a hidden boss bar. It then builds prefabs, the player, the dungeon and
 * the menus in that order, because each later step reads objects that earlier steps left in the
 * static fields, such as damageNumber, coin, BulletPrefab, the enemy prefabs, Player, Lobby and
 * Generator. Small helpers create objects, add components and set named fields through Host.Set,
 * mark prefabs with Host.Prefab, and attach animation events with Host.OnAnimation. Rooms, hands
 * and map rooms keep a fixed child order that code elsewhere reads by index.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds what the Unity scene and its prefabs hold: objects, components, field values, child
/// order, tags, layers, animation events and the wiring of buttons and events. Art and sound are
/// blank placeholders.
/// </summary>
public static class GameScene
{
    /// <summary>
    /// Assigned during Build and read afterwards by the driver; a second Build replaces every one
    /// of them with new objects.
    /// </summary>
    public static DungeonGenerator Generator;
    public static PlayerController Player;
    public static WeaponSwich Hands;
    public static Button PlayButton;
    public static Slider VolumeSlider;
    public static AudioClip LobbyMusic, BossMusic;
    public static Transform Lobby, PolygonStart;
    public static GameObject OpenCross, OpenHall, EnemyMarker, BasicEnemyPrefab, BulletPrefab, AmmoPickup, WeaponBox, HealBox;
    public static GameObject Archer, Spearman, FireMagePrefab, ElectroMagePrefab, SummonerPrefab, SlimePrefab, SandSlimePrefab, ShootSlimePrefab, SkeletonBoss, SlimeBossPrefab;

    /// <summary>
    /// Layer indices looked up once per Build; Unity's LayerMask.NameToLayer gives -1 for a layer
    /// name that is not defined.
    /// </summary>
    static int enemyLayer, borderLayer;
    /// <summary>
    /// Shared prefabs made first in BuildPrefabs and handed as field values to enemies, pickups,
    /// the player and rooms.
    /// </summary>
    static GameObject chest, damageNumber, coin, exp, ammoGround;

    public static void Build()
    {
        // Host.Reset runs before any object is created here; Menu.MenuOpen is a static flag, so it
        // is set back to false by hand.
        Host.Reset();
        Menu.MenuOpen = false;
        // Looked up here because Enemy and BuildMenus assign these layers to the objects they
        // make.
        enemyLayer = LayerMask.NameToLayer("Enemy");
        borderLayer = LayerMask.NameToLayer("Border");

        // The MainCamera tag lets Camera.main find this camera, which the driver uses to aim
        // relative to the camera position.
        var camera = Obj("Main Camera", null, 0, 0, typeof(Camera));
        camera.tag = "MainCamera";
        Obj("WorldCanvas").tag = "WorldCanvas";
        var canvas = Obj("Canvas").transform;
        var bossBar = Obj("BossBar", canvas);
        bossBar.tag = "BossBar";
        // The slider gets its Background and Fill children while still active, and is hidden only
        // once they exist.
        var slider = Obj("Slider", bossBar.transform, 0, 0, typeof(Slider));
        Obj("Background", slider.transform, 0, 0, typeof(Image));
        Obj("Fill", slider.transform, 0, 0, typeof(Image));
        slider.SetActive(false);

        // The order matters: the player needs damageNumber and BulletPrefab, the dungeon needs the
        // enemy prefabs and Player, and the menus need Generator, Player, Lobby and the
        // LocationUI.
        BuildPrefabs();
        BuildPlayer(canvas);
        BuildDungeon(canvas);
        BuildMenus(canvas);
    }

    #region Helpers
    /// <summary>
    /// Creates the object with the given component types, parents it and sets its local position to
    /// (x, y, 0); with a null parent that is also its world position.
    /// </summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent);
        go.transform.localPosition = new Vector3(x, y);
        return go;
    }

    /// <summary>
    /// Adds T and then applies each (field, value) pair through Host.Set in order, so a later pair
    /// for the same field overrides an earlier one; the component is returned for more wiring.
    /// </summary>
    static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        var component = go.AddComponent<T>();
        foreach (var (field, value) in fields) Host.Set(component, field, value);
        return component;
    }

    /// <summary>
    /// Returns the same object so that creation, setup and prefab marking can be chained in one
    /// expression.
    /// </summary>
    static GameObject Prefab(GameObject go)
    {
        Host.Prefab(go);
        return go;
    }

    /// <summary>
    /// size is the diameter for a circle and the side for a square: a size of 0.5 with circle true
    /// gives a CircleCollider2D of radius 0.25.
    /// </summary>
    static void Collider(GameObject go, float size, bool trigger, bool circle = false)
    {
        if (circle) Add<CircleCollider2D>(go, ("radius", size / 2), ("isTrigger", trigger));
        else Add<BoxCollider2D>(go, ("size", new Vector2(size, size)), ("isTrigger", trigger));
    }

    /// <summary>
    /// Reuses the object's Animator or adds one, then registers each (time, method) pair as an
    /// event on the clip for parameter; a null parameter is passed to Host.OnAnimation as it is.
    /// </summary>
    static void Clip(GameObject go, string parameter, params (float time, string method)[] events)
    {
        var animator = go.GetComponent<Animator>() ?? go.AddComponent<Animator>();
        foreach (var (time, method) in events) Host.OnAnimation(animator, parameter, time, method);
    }

    /// <summary>
    /// Creates a named child object that holds only a TextMeshProUGUI, and returns that text
    /// component.
    /// </summary>
    static TextMeshProUGUI Text(string name, Transform parent) => Obj(name, parent).AddComponent<TextMeshProUGUI>();

    /// <summary>
    /// Calls make once per direction in the fixed order Down, Left, Right, Up, so index 0 of the
    /// result is always the Down variant.
    /// </summary>
    static GameObject[] Four(Func<SpawnDirection, GameObject> make) =>
        new[] { SpawnDirection.Down, SpawnDirection.Left, SpawnDirection.Right, SpawnDirection.Up }.Select(make).ToArray();

    /// <summary>
    /// Unit vector toward a side; any value other than Left, Right or Up falls to the default and
    /// maps to (0, -1).
    /// </summary>
    static Vector2 Side(SpawnDirection direction) => direction switch
    {
        SpawnDirection.Left => new Vector2(-1, 0),
        SpawnDirection.Right => new Vector2(1, 0),
        SpawnDirection.Up => new Vector2(0, 1),
        _ => new Vector2(0, -1),
    };
    #endregion

    #region Prefabs
    /// <summary>
    /// Builds the shared prefabs; damageNumber, coin, exp and ammoGround must exist before
    /// BuildEnemies reads them, and BulletPrefab before BuildPlayer makes the guns.
    /// </summary>
    static void BuildPrefabs()
    {
        // damageNumber is a TextObject with a 0.6 TimeToDestroy, an Icon child and a Text child;
        // AmmoGround, every enemy and the player receive it as their TextObject.
        damageNumber = Obj("DamageNumber");
        Add<TextObject>(damageNumber, ("TimeToDestroy", 0.6f));
        Obj("Icon", damageNumber.transform, 0, 0, typeof(Image));
        Text("Text", damageNumber.transform);
        Prefab(damageNumber);

        // Coin and Exp are trigger circles of radius 0.25, while the chest gets a solid 1 by 1
        // box.
        coin = Obj("Coin", null, 0, 0, typeof(DroppedCoin));
        Collider(coin, 0.5f, true, true);
        exp = Obj("Exp", null, 0, 0, typeof(ExpObject));
        Collider(exp, 0.5f, true, true);
        chest = Obj("Chest");
        Collider(chest, 1, false);
        Prefab(coin); Prefab(exp); Prefab(chest);

        ammoGround = Obj("AmmoGround");
        // The pickup holds 10 pistol rounds and shows its text through the damageNumber prefab in
        // white; enemies drop it.
        Add<AmmoGround>(ammoGround, ("Ammo", 10), ("Ammotype", AmmoType.Pistol), ("TextObject", damageNumber), ("TextObjectColor", Color.white));
        Collider(ammoGround, 0.5f, true, true);
        AmmoPickup = Prefab(ammoGround);

        // The player bullet is IsBullet with a 3 s timeToDestroy, a MaxTreashold of 1 and a 0.2
        // trigger circle; it is the only Projectile given a Rigidbody2D.
        BulletPrefab = Projectile("Bullet", true, 3, 1, 0.2f, typeof(Rigidbody2D));
        WeaponBox = Crate("WeaponBox");
        HealBox = Crate("HealBox");
        BuildEnemies();
    }

    /// <summary>
    /// Any extra component types go to Obj, so only callers that pass them, like Bullet, get more
    /// than the Projectile and its trigger circle.
    /// </summary>
    static GameObject Projectile(string name, bool bullet, float time, float pierce, float size, params Type[] extra)
    {
        var go = Obj(name, null, 0, 0, extra);
        Add<Projectile>(go, ("IsBullet", bullet), ("timeToDestroy", time), ("MaxTreashold", pierce));
        Collider(go, size, true, true);
        return Prefab(go);
    }

    /// <summary>
    /// bullet shots get a Rigidbody2D; stay sets DontDestroyOnCollide, which the area spells
    /// Explosion, Lightning, Splash, Wave and Fire use.
    /// </summary>
    static GameObject EnemyShot(string name, float size, float time, bool bullet, bool stay)
    {
        var go = Obj(name);
        Add<EnemyProjectile>(go, ("timeToDestroy", time), ("IsBullet", bullet), ("DontDestroyOnCollide", stay));
        Collider(go, size, true, true);
        if (bullet) go.AddComponent<Rigidbody2D>();
        return Prefab(go);
    }

    /// <summary>
    /// Both breakable crates get 6 hitpoint and a solid 1 by 1 box.
    /// </summary>
    static GameObject Crate(string name)
    {
        var box = Obj(name);
        Add<ArmamentBox>(box, ("hitpoint", 6f));
        Collider(box, 1, false);
        return Prefab(box);
    }

    /// <summary>
    /// Each (enemy, chance) pair becomes an EnemySpawnSettings entry, and a Summon event at 0.5 s
    /// is added to the marker's clip with a null parameter; TimeToDestroy is 1.
    /// </summary>
    static GameObject Marker(string name, params (GameObject enemy, int chance)[] enemies)
    {
        var marker = Obj(name);
        Add<EnemySpawn>(marker, ("TimeToDestroy", 1f),
            ("EnemyList", enemies.Select(e => new EnemySpawnSettings { EnemyPrefab = e.enemy, Chance = e.chance }).ToArray()));
        Clip(marker, null, (0.5f, "Summon"));
        return Prefab(marker);
    }

    /// <summary>An enemy of kind T: child 0 its contact hitbox, then its particles and spawn points.</summary>
    static GameObject Enemy<T>(string name, float hitpoint, params (string, object)[] fields) where T : Enemy
    {
        // Every enemy gets an Animator, an AudioSource and a Rigidbody2D up front, so the Clip
        // calls below find the Animator that is already there.
        var go = Obj(name, null, 0, 0, typeof(Animator), typeof(AudioSource), typeof(Rigidbody2D));
        go.tag = "Enemy";
        go.layer = enemyLayer;
        Collider(go, 1.8f, true, true); // its reach, past the hitbox
        // The hitbox deals 1 damage with a push of 1 through a 1.6 trigger box, a little smaller
        // than the 1.8 reach circle.
        var hitbox = Obj("Hitbox", go.transform);
        Add<EnemyHitbox>(hitbox, ("damage", 1), ("pushForce", 1f));
        Collider(hitbox, 1.6f, true);
        // BigParticle is created inactive and handed to the enemy as BigEnemyParticle.
        var big = Obj("BigParticle", go.transform);
        big.SetActive(false);
        var particles = Obj("Particles", go.transform);
        var spawner = Obj("ShotSpawn", go.transform, -0.5f, 0); // on its front: the sprites face left
        // HitParticle is a separate prefab root, not a child, and a new one is made for each Enemy
        // call.
        var particle = Prefab(Obj("HitParticle"));
        // The check uses the type T because the T component is not added yet; BasicEnemy and any
        // type derived from it get Volume2D with a MaxDistance of 12.
        if (typeof(BasicEnemy).IsAssignableFrom(typeof(T))) Add<Volume2D>(go, ("MaxDistance", 12f));
        // Of the enemy kinds built here, only SkeletonMageBoss gets a SpriteRenderer.
        if (typeof(T) == typeof(SkeletonMageBoss)) go.AddComponent<SpriteRenderer>();
        // hitpoint equals maxHitpoint, so each enemy starts at full health; it drops 5 coins and
        // 10 experience and has one drop entry with Chance 25 for the ammo pickup.
        var enemy = Add<T>(go, ("maxHitpoint", hitpoint), ("hitpoint", hitpoint), ("Speed", 2f), ("TextObject", damageNumber),
            ("BigEnemyParticle", big), ("TimeToDead", 0.5f), ("DroppedCoin", coin), ("CoinDrop", 5), ("DroppedExp", exp), ("ExpDrop", 10),
            ("Drops", new[] { new EnemyDrop { Chance = 25, ItemPrefab = ammoGround } }));
        // These checks run on the instance, so types derived from BasicEnemy or Slime take these
        // branches too.
        if (enemy is BasicEnemy || enemy is Slime)
            foreach (var (field, value) in new (string, object)[] { ("ParticleSpawn", particles.transform), ("DamageParticle", particle) }) Host.Set(enemy, field, value);
        if (enemy is BasicEnemy)
        {
            // Melee enemies get damage 1, push 1, a swing from the ShotSpawn point, and their own
            // new Swing prefab (size 1, 0.2 s, neither bullet nor lasting).
            foreach (var (field, value) in new (string, object)[] { ("DamagePoints", 1f), ("PushForce", 1f), ("SwingSpawn", spawner.transform),
                ("SwingPrefab", EnemyShot("Swing", 1, 0.2f, false, false)) }) Host.Set(enemy, field, value);
            // The Attack clip spawns the swing at 0.2 s and ends the attack at 0.4 s.
            if (!(enemy is BasicArcher)) Clip(go, "Attack", (0.2f, "SpawnProjectTile"), (0.4f, "ExitAttack")); // the archer's Attack clip only shoots
        }
        // The per-kind fields are applied last, so they override the shared values above; the
        // string "spawner" stands for this enemy's ShotSpawn transform, so ("ArrowSpawner",
        // "spawner") points the archer's arrows at its own front point.
        foreach (var (field, value) in fields) Host.Set(enemy, field, value is string s && s == "spawner" ? spawner.transform : value);
        return go;
    }

    /// <summary>
    /// BasicEnemyPrefab is built first because the Summoner and the first and third markers use it.
    /// </summary>
    static void BuildEnemies()
    {
        BasicEnemyPrefab = Prefab(Enemy<BasicEnemy>("Skeleton", 6));
        var archer = Enemy<BasicArcher>("Archer", 4, ("ArrowDamage", 1f), ("ArrowPushForce", 1f), ("ArrowSpeed", 8f), ("ArrowSpawner", "spawner"),
            ("MinCooldown", 1f), ("MaxCooldown", 2f), ("ArrowPrefab", EnemyShot("Arrow", 0.3f, 3, true, false)));
        Clip(archer, "Attack", (0.3f, "Shoot"));
        // A second Attack event at 0.32 s, just after the 0.3 s Shoot, calls DisableAnim with
        // Attack as the extra argument.
        Host.OnAnimation(archer.GetComponent<Animator>(), "Attack", 0.32f, "DisableAnim", "Attack");
        Archer = Prefab(archer);
        var spear = Enemy<BasicSpear>("Spearman", 6, ("SpearDamage", 2f), ("SpearPushForce", 1f), ("SpearSpeed", 8f), ("SpearSpawner", "spawner"),
            ("MinCooldown", 2f), ("MaxCooldown", 3f), ("SpearPrefab", EnemyShot("Spear", 0.3f, 3, true, false)));
        // The spearman's ShootAttack clip calls ShootAnimOn at 0 s, Shoot at 0.3 s and ExitShoot
        // at 0.5 s.
        Clip(spear, "ShootAttack", (0, "ShootAnimOn"), (0.3f, "Shoot"), (0.5f, "ExitShoot"));
        Spearman = Prefab(spear);
        // The fire mage's spell is a lasting 2-wide Explosion; the electro mage casts 3 Lightning
        // strikes 0.2 s apart within a MaxDistanation of 3.
        FireMagePrefab = Mage<FireMage>("FireMage", ("SpellPrefab", EnemyShot("Explosion", 2, 0.5f, false, true)), ("SpellDamage", 2f), ("SpellPushForce", 2f));
        ElectroMagePrefab = Mage<ElectroMage>("ElectroMage", ("SpellPrefab", EnemyShot("Lightning", 1, 0.3f, false, true)), ("SpellDamage", 1f),
            ("SpellPushForce", 1f), ("SpellCount", 3), ("CastSpellCooldown", 0.2f), ("MaxDistanation", 3f));
        // The summon circle calls Summon at 0.5 s of its clip, and the Summoner's SummonPrefab is
        // the plain skeleton.
        var summon = Obj("SummonCircle");
        Add<SummonProjectTile>(summon, ("TimeToDestroy", 1f));
        Clip(summon, null, (0.5f, "Summon"));
        SummonerPrefab = Mage<SummoningMage>("Summoner", ("SpellPrefab", Prefab(summon)), ("SummonPrefab", BasicEnemyPrefab));

        (string, object)[] jumps = { ("cooldownTime", 1f), ("WalkTime", 1.5f), ("TimeToJump", 0.5f), ("JumpTime", 0.5f) };
        // Append and Concat return new sequences, so jumps itself stays the same four timing pairs
        // for each slime kind.
        SlimePrefab = Prefab(Enemy<Slime>("Slime", 4, jumps));
        SandSlimePrefab = Prefab(Enemy<SandSlime>("SandSlime", 4, jumps.Append(("SplashPrefab", EnemyShot("Splash", 2, 0.3f, false, true))).Append(("Damage", 1f)).ToArray()));
        // The shooting slime adds a 5 MaxDistance, slime balls at speed 6 from its ShotSpawn
        // point, and a cooldown of 1 to 2.
        var shooter = Enemy<ShootSlime>("ShootSlime", 4, jumps.Concat(new (string, object)[] { ("MaxDistance", 5f), ("BulletPrefab", EnemyShot("SlimeBall", 0.3f, 3, true, false)),
            ("BulletSpawner", "spawner"), ("MinCooldown", 1f), ("MaxCooldown", 2f), ("BulletSpeed", 6f), ("DamagePoints", 1f), ("PushForce", 1f) }).ToArray());
        Clip(shooter, "Attack", (0.2f, "Shoot"));
        // As with the archer, DisableAnim follows the 0.2 s Shoot, here at 0.22 s.
        Host.OnAnimation(shooter.GetComponent<Animator>(), "Attack", 0.22f, "DisableAnim", "Attack");
        ShootSlimePrefab = Prefab(shooter);

        // The skeleton boss has 40 hitpoint and three spell sets; the Fire and Earth spells each
        // fire 3 times, 0.3 s and 0.2 s apart, and the rocks start from its ShotSpawn point.
        var skeleton = Enemy<SkeletonMageBoss>("SkeletonMage", 40, ("WaterSpellDamage", 2f), ("WaterSpellPushForce", 2f), ("WaterSpellPrefab", EnemyShot("Wave", 4, 0.5f, false, true)),
            ("FireSpellDamage", 2f), ("FireSpellPushForce", 1f), ("FireSpellPrefab", EnemyShot("Fire", 2, 0.5f, false, true)), ("FireSpellCooldown", 0.3f), ("FireSpellCount", 3),
            ("EarthSpellDamage", 1f), ("EarthSpellPushForce", 1f), ("EarthSpellSpeed", 6f), ("EarthSpellPrefab", EnemyShot("Rock", 0.5f, 3, true, false)),
            ("EarthSpellCooldown", 0.2f), ("EarthSpellCount", 3), ("EarthSpeelSpawn", "spawner"), ("MinCooldown", 2f), ("MaxCooldown", 3f), ("AfkCooldown", 8f));
        // Each of the four spell clips gets one event at 0.2 s that starts its spell.
        Clip(skeleton, "CastWaterSpell", (0.2f, "CastWaterSpell"));
        Clip(skeleton, "CastFireSpell", (0.2f, "StartCastFireSpell"));
        Clip(skeleton, "CastEarthSpell", (0.2f, "StartCastEarthSpell"));
        Clip(skeleton, "CastBlinkSpell", (0.2f, "Blink"));
        SkeletonBoss = Prefab(skeleton);

        // SlimeKing reuses the slime jump timings and adds a DefoultTime of 10 and a red
        // BossBarColor.
        var slimeBoss = Enemy<SlimeBoss>("SlimeKing", 40, jumps.Append(("DefoultTime", 10)).Append(("BossBarColor", Color.red)).ToArray());
        // The lightOffAbility component is itself the single AbilitySettings entry of
        // BossAbilities, and the boss's abilities field then points at that BossAbilities.
        var lightsOff = Add<lightOffAbility>(slimeBoss, ("AbilityActive", true), ("AbilityLenght", 5));
        Host.Set(slimeBoss.GetComponent<SlimeBoss>(), "abilities", Add<BossAbilities>(slimeBoss, ("Abilities", new AbilitySettings[] { lightsOff })));
        SlimeBossPrefab = Prefab(slimeBoss);
    }

    /// <summary>
    /// MinCooldown and MaxCooldown are appended after the given fields, so every mage ends up with
    /// a cooldown of 2 to 3; the Cast clip calls CastSpell at 0.3 s and UnCast at 0.6 s.
    /// </summary>
    static GameObject Mage<T>(string name, params (string, object)[] fields) where T : basicMage
    {
        var mage = Enemy<T>(name, 4, fields.Append(("MinCooldown", 2f)).Append(("MaxCooldown", 3f)).ToArray());
        Clip(mage, "Cast", (0.3f, "CastSpell"), (0.6f, "UnCast"));
        return Prefab(mage);
    }
    #endregion

    #region Player
    static void BuildPlayer(Transform canvas)
    {
        // The player gets a trigger-free circle of radius 0.5 and 20 maxHitpoint at speed 5;
        // hitpoint is not set here.
        var player = Obj("Player", null, 0, 0, typeof(PlayerCharacteristic), typeof(PlayerEnhancements));
        player.tag = "Player";
        Collider(player, 1, false, true);
        Player = Add<PlayerController>(player, ("TextObject", damageNumber), ("maxHitpoint", 20f), ("Speed", 5f));
        // The hands' children are made in this order: 0 Pistol, 1 Knife, 2 Rifle, 3 SemiRifle; the
        // WeaponSlot HandsId values and GetChild(2) below rely on this order.
        var hands = Obj("Hands", player.transform, 0, 0, typeof(MouseArrow));

        var pistol = Gun<Weapon>("Pistol", hands.transform, AmmoType.Pistol, 8, false, 0.25f);
        var knife = Obj("Knife", hands.transform, 0, 0, typeof(Animator), typeof(AudioSource));
        // The knife swing is a non-bullet projectile lasting 0.2 s, with a MaxTreashold of 3 and a
        // 1.5 circle, spawned 0.7 ahead of the knife.
        Add<ColdWeapon>(knife, ("damagePoint", 3f), ("SwingObject", Projectile("KnifeSwing", false, 0.2f, 3, 1.5f)),
            ("SwingSpawn", Obj("SwingSpawn", knife.transform, 0.7f, 0).transform), ("AU", knife.GetComponent<AudioSource>()));
        // The rifle is automatic with 30 rounds and a 0.1 s cooldown; TimeToShutter is set after
        // Gun returns, since Gun sets no such field.
        Host.Set(Gun<RifleGun>("Rifle", hands.transform, AmmoType.AutomaticRifle, 30, true, 0.1f), "TimeToShutter", 0.05f);
        var semi = Gun<SemiRifleGun>("SemiRifle", hands.transform, AmmoType.Rifle, 5, false, 0.5f);
        Host.Set(semi, "TimeToShutter", 0.05f);
        // One EndReload event per round of the 5-round magazine: Range(1, 5) gives times 0.3, 0.6,
        // 0.9, 1.2 and 1.5 s, so the semi rifle loads round by round.
        Clip(semi.gameObject, "Reload", Enumerable.Range(1, 5).Select(i => (0.3f * i, "EndReload")).ToArray());
        // Child 2 is the Rifle; it and the pistol reload in one step, with EndReload at 0.5 s.
        foreach (var gun in new[] { pistol.gameObject, hands.transform.GetChild(2).gameObject }) Clip(gun, "Reload", (0.5f, "EndReload"));
        // Three slots use hands children 0, 2 and 3, each with a full magazine; the knife, child
        // 1, has no slot here.
        Hands = Add<WeaponSwich>(hands, ("ColdGunRarity", 1), ("Weapon", new[] {
            new WeaponSlot { HandsId = 0, AmmoAmount = 8, StarRarity = 1 },
            new WeaponSlot { HandsId = 2, AmmoAmount = 30, StarRarity = 0 },
            new WeaponSlot { HandsId = 3, AmmoAmount = 5, StarRarity = 2 } }));

        var ammo = Obj("Ammo", null, 0, 0, typeof(AudioSource));
        // The reserve ammo per type is 24 pistol, 10 rifle and 60 automatic, each with a blank
        // sprite.
        Add<Ammo>(ammo, ("Ammos", new[] {
            new ammotype { AmmoName = "Pistol", AmmoAmount = 24, ammoType = AmmoType.Pistol, AmmoSprite = new Sprite() },
            new ammotype { AmmoName = "Rifle", AmmoAmount = 10, ammoType = AmmoType.Rifle, AmmoSprite = new Sprite() },
            new ammotype { AmmoName = "Automatic", AmmoAmount = 60, ammoType = AmmoType.AutomaticRifle, AmmoSprite = new Sprite() } }));
        // The panel stays active while its image and text children are created, and is hidden
        // afterwards.
        var panel = Obj("AmmoPanel", canvas);
        Add<AmmoUI>(Obj("AmmoUI", canvas), ("AmmoInfoPanel", panel), ("AmmoImage", Obj("AmmoImage", panel.transform, 0, 0, typeof(Image)).GetComponent<Image>()),
            ("AmmoNameText", Text("AmmoName", panel.transform)), ("AmmoAmountText", Text("AmmoAmount", panel.transform)),
            ("AllAmmoImage", Obj("AllAmmoImage", panel.transform, 0, 0, typeof(Image)).GetComponent<Image>()), ("AllAmmoText", Text("AllAmmo", panel.transform)), ("WeaponHands", Hands));
        panel.SetActive(false);
        // One ground prefab per gun name, matching the hands children names, each with a 1 by 1
        // trigger box and a Scale of 1.
        Add<GunsPrefabs>(Obj("GunsPrefabs"), ("gunPrefabs", new[] { "Pistol", "Knife", "Rifle", "SemiRifle" }.Select(n =>
        {
            var ground = Obj(n + "Ground", null, 0, 0, typeof(GunInGround));
            Collider(ground, 1, true);
            return new GunPrefab { GunName = n, gunPrefab = Prefab(ground), Scale = 1 };
        }).ToArray()));
    }

    /// <summary>
    /// Every gun starts with a full magazine (ammo equals ammoInMagazine) and the same damage,
    /// push, accuracy and bullet speed; the first AudioSource is for reloading and the second for
    /// shooting.
    /// </summary>
    static T Gun<T>(string name, Transform hands, AmmoType type, int magazine, bool automatic, float cooldown) where T : Weapon
    {
        var go = Obj(name, hands);
        var reload = go.AddComponent<AudioSource>();
        var shoot = go.AddComponent<AudioSource>();
        // The BulletSpawner child sits 0.6 in front of the gun.
        var gun = Add<T>(go, ("ammoInMagazine", magazine), ("ammo", magazine), ("ammoType", type), ("DamagePoints", 2f), ("PushForce", 1f), ("Accuracy", 4f),
            ("Automatic", automatic), ("Cooldown", cooldown), ("BulletSpeed", 20f), ("BulletPrefab", BulletPrefab),
            ("BulletSpawner", Obj("BulletSpawner", go.transform, 0.6f, 0).transform), ("ReloadAU", reload), ("ShootAU", shoot));
        // Clip adds the gun's Animator, so it must run before the GetComponent on the next line;
        // the Shoot clip calls UnShoot at 0.08 s and CloseAnim at 0.1 s.
        Clip(go, "Shoot", (0.08f, "UnShoot"));
        Host.OnAnimation(go.GetComponent<Animator>(), "Shoot", 0.1f, "CloseAnim", "Shoot");
        return gun;
    }
    #endregion

    #region Dungeon
    /// <summary>
    /// The order matters: Room treats every kind from Start onward (Start, Portal, Shop) as a
    /// SpecialRoom.
    /// </summary>
    enum Kind { Open, DeadEnd, Start, Portal, Shop }

    /// <summary>
    /// A room prefab: 0 floor, 1 lights, 2 points (2/0 door markers, 2/1 enemy spawns, 2/2 chest,
    /// 2/3 enemies), 3 the room's own object, 4/0 the EnterRoom trigger, 5 doors. Rooms are 14
    /// wide and 15 apart; a door marker lies just outside its room and reaches into the next one.
    /// </summary>
    static GameObject Room(string name, Kind kind, params SpawnDirection[] doors)
    {
        // Every room measure comes from half: a 14-wide room trigger, doors at 7 from the centre,
        // door markers at 7.75, enemy spawns and the chest point at 3.5, and a 12-wide EnterRoom
        // trigger.
        const float half = 7;
        var room = Obj(name);
        var open = kind == Kind.DeadEnd ? new SpawnDirection[0] : doors; // a dead end has its door but no open side
        // For a dead end, open is empty, so all four side flags are false even though one Door is
        // still built below.
        Add<Room>(room, ("left", open.Contains(SpawnDirection.Left)), ("right", open.Contains(SpawnDirection.Right)), ("down", open.Contains(SpawnDirection.Down)),
            ("up", open.Contains(SpawnDirection.Up)), ("Chest", chest), ("SpecialRoom", kind >= Kind.Start));
        room.AddComponent<RoomDoorSwitcher>();
        room.AddComponent<RoomEnemySpawner>();
        Collider(room, half * 2, true);
        Obj("Floor", room.transform);
        var lights = Obj("Lights", room.transform).transform;
        Obj("Light", lights, -half / 2, half - 1, typeof(Animator));
        Obj("Light", lights, half / 2, half - 1, typeof(Animator));
        Add<RoomLightSwitcher>(room, ("LightsSpawn", lights));
        var points = Obj("Points", room.transform).transform;
        var markers = Obj("DoorSpawns", points).transform;
        // Only Open rooms get door markers: Left gives a marker at (-7.75, 0) with a 1.5 box that
        // covers x from -8.5 to -7, across the room edge and past the 1-wide gap to the next room
        // at 15.
        foreach (var door in kind == Kind.Open ? doors : new SpawnDirection[0])
        {
            var at = Side(door) * (half + 0.75f);
            var marker = Obj("Spawn" + door, markers, at.x, at.y);
            Add<DungeonSpawn>(marker, ("direction", door));
            Collider(marker, 1.5f, true);
        }
        var spawns = Obj("EnemySpawns", points).transform;
        // Four enemy spawns at (±3.5, ±3.5), one in each quarter of the room.
        foreach (var (x, y) in new[] { (-1, 1), (1, 1), (-1, -1), (1, -1) }) Obj("EnemySpawn", spawns, x * half / 2, y * half / 2);
        Obj("ChestPoint", points, 0, -half / 2);
        Obj("Enemies", points);
        // Child 3 is named after the kind; the Start one sits 1 below the centre, and the driver
        // places the player on this child for start and portal rooms.
        var own = Obj(kind.ToString(), room.transform, 0, kind == Kind.Start ? -1 : 0);
        if (kind == Kind.Portal)
        {
            // The portal gets an EventObject with a 2 by 2 trigger box.
            own.AddComponent<EventObject>();
            Collider(own, 2, true);
        }
        else if (kind == Kind.Shop)
        {
            // The shop's five slots are at x from -2 to 2 and y 2; its ArnamentRoomSpawner has a
            // SpawnChance of 60.
            Obj("Counter", own.transform);
            var slots = Obj("Slots", own.transform).transform;
            for (int i = 0; i < 5; i++) Obj("Slot", slots, i - 2, 2);
            Add<ArnamentRoomSpawner>(room, ("WeaponBox", WeaponBox), ("HealBox", HealBox), ("SpawnChance", 60));
        }
        // The EnterRoom trigger sits inside an Enter parent, which makes it child 4/0, and is 12
        // wide, 1 short of the room edge on each side.
        var enter = Obj("EnterRoom", Obj("Enter", room.transform).transform, 0, 0, typeof(EnterRoom));
        Collider(enter, half * 2 - 2, true);
        var doorParent = Obj("Doors", room.transform).transform;
        // A Door is built for every listed direction, including the single back door of dead ends
        // and special rooms, unlike the door markers above.
        foreach (var door in doors)
        {
            var at = Side(door) * half;
            Obj("Door", doorParent, at.x, at.y, typeof(Animator));
        }
        return Prefab(room);
    }

    // A dead end entered through a spawn of direction d lies that way, so its door faces back.
    static SpawnDirection Back(SpawnDirection d) => d switch
    {
        SpawnDirection.Left => SpawnDirection.Right,
        SpawnDirection.Right => SpawnDirection.Left,
        SpawnDirection.Up => SpawnDirection.Down,
        _ => SpawnDirection.Up,
    };

    /// <summary>
    /// A corridor holds Floor, Walls and an Ends parent whose children End0 and End1 take the two
    /// given points in order.
    /// </summary>
    static GameObject Corridor(string name, Vector2 first, Vector2 second)
    {
        var corridor = Obj(name);
        Obj("Floor", corridor.transform);
        Obj("Walls", corridor.transform);
        var ends = Obj("Ends", corridor.transform).transform;
        Obj("End0", ends, first.x, first.y);
        Obj("End1", ends, second.x, second.y);
        return Prefab(corridor);
    }

    /// <summary>
    /// A minimap room has one DungeonSpawn at distance size in each direction, then an Icon as its
    /// last child with Icon2 inside it, both hidden.
    /// </summary>
    static GameObject MapRoom(string name, float size)
    {
        var room = Obj(name, null, 0, 0, typeof(Image), typeof(UIRoom));
        foreach (var direction in new[] { SpawnDirection.Up, SpawnDirection.Down, SpawnDirection.Left, SpawnDirection.Right })
        {
            var at = Side(direction) * size;
            Add<DungeonSpawn>(Obj("Spawn" + direction, room.transform, at.x, at.y), ("direction", direction));
        }
        var icon = Obj("Icon", room.transform, 0, 0, typeof(Image));
        Obj("Icon2", icon.transform, 0, 0, typeof(Image)).SetActive(false);
        icon.SetActive(false);
        return Prefab(room);
    }

    static void BuildDungeon(Transform canvas)
    {
        // all lists the four directions, so the cross room gets four doors and four door markers;
        // the hall gets only Left and Right.
        var all = new[] { SpawnDirection.Left, SpawnDirection.Right, SpawnDirection.Down, SpawnDirection.Up };
        OpenCross = Room("CrossRoom", Kind.Open, all);
        OpenHall = Room("HallRoom", Kind.Open, SpawnDirection.Left, SpawnDirection.Right);
        // A dead end, and a special room in its place, has its door back to its parent.
        var deadEnds = Four(d => Room("DeadEnd" + d, Kind.DeadEnd, Back(d)));
        // Through Four and Back, StartRoomLeft, for example, has its one door on the Right.
        var starts = Four(d => Room("StartRoom" + d, Kind.Start, Back(d)));
        var portals = Four(d => Room("PortalRoom" + d, Kind.Portal, Back(d)));
        var shops = Four(d => Room("ShopRoom" + d, Kind.Shop, Back(d)));
        // The horizontal corridor's End0 is at (7.25, 0) and End1 at (-7.25, 0); the vertical one
        // has End0 below and End1 above.
        var horizontal = Corridor("HorizontalCorridor", new Vector2(7.25f, 0), new Vector2(-7.25f, 0));
        var vertical = Corridor("VerticalCorridor", new Vector2(0, -7.25f), new Vector2(0, 7.25f));

        // One marker per floor: markers[0] for the first floor, and so on; the slime marker offers
        // Slime at 100, SandSlime at 50 and ShootSlime at 30.
        var markers = new[] {
            Marker("Marker1", (BasicEnemyPrefab, 100), (Archer, 50), (Spearman, 30)),
            Marker("Marker2", (SlimePrefab, 100), (SandSlimePrefab, 50), (ShootSlimePrefab, 30)),
            Marker("Marker3", (BasicEnemyPrefab, 100), (FireMagePrefab, 50), (ElectroMagePrefab, 40), (SummonerPrefab, 30)) };
        EnemyMarker = markers[0];
        // bosses[level] goes only into the third preset of each level, so level 0 ends with the
        // skeleton mage and level 1 with the slime king.
        var bosses = new[] { Marker("SkeletonMarker", (SkeletonBoss, 100)), Marker("SlimeKingMarker", (SlimeBossPrefab, 100)) };
        // Two DungeonSettings with three presets each; both share the same room and corridor
        // prefabs, and only the music names differ, like Battle1 and Calm1 for level 0.
        var levels = Enumerable.Range(0, 2).Select(level =>
        {
            var settings = ScriptableObject.CreateInstance<DungeonSettings>();
            settings.name = "Level" + (level + 1);
            settings.HorizontalCorridor = horizontal;
            settings.VerticalCorridor = vertical;
            settings.BattleMusic = new AudioClip { name = "Battle" + (level + 1) };
            settings.NoBattleMusic = new AudioClip { name = "Calm" + (level + 1) };
            settings.DungeonLevels = Enumerable.Range(0, 3).Select(floor => new DungeonPreset
            {
                OpenRooms = new[] { OpenCross, OpenHall }, LockedRooms = deadEnds, SpawnRooms = starts, PortalRooms = portals, ShopRooms = shops,
                SpawnObject = markers[floor], BossPrefab = floor == 2 ? bosses[level] : null,
            }).ToArray();
            return settings;
        }).ToArray();

        var map = Obj("Map", canvas);
        // Open map rooms are 1.5 from centre to spawn point, and locked ones 1, in the order Up,
        // Right, Left, Down.
        var ui = Add<UIDungeonGenerator>(Obj("UIDungeonGenerator", canvas),
            ("OpenRoomUIPrefabs", new[] { MapRoom("MapCross", 1.5f), MapRoom("MapHall", 1.5f) }),
            ("LockedRoomUIPrefabs", new[] { MapRoom("MapLockedUp", 1), MapRoom("MapLockedRight", 1), MapRoom("MapLockedLeft", 1), MapRoom("MapLockedDown", 1) }),
            ("GenerationObject", map.transform));
        // Each icon field gets a blank sprite named without Icon, so "StartPortalIcon" gives the
        // sprite name "StartPortal".
        foreach (var icon in new[] { "StartPortalIcon", "EndPortalIcon", "BossIcon", "ChestIcon", "WavesIcon", "ShopIcon" })
            Host.Set(ui, icon, new Sprite { name = icon.Replace("Icon", "") });

        // The overlay is hidden only after its LoadText child exists, and that text is handed to
        // DungeonGeneratorCreateUI.
        var overlay = Obj("LoadOverlay", canvas);
        var createUI = Add<DungeonGeneratorCreateUI>(Obj("CreateUI", canvas), ("LoadObject", overlay), ("LoadText", Text("LoadText", overlay.transform)),
            ("StartLoadText", "Building rooms"), ("SpawnLoadText", "Placing special rooms"), ("EnemyLoadText", "Placing enemies"));
        overlay.SetActive(false);

        // The lobby is at (-100, 0), far from the practice area at x 100, and the player starts on
        // it.
        Lobby = Obj("Lobby", null, -100, 0).transform;
        Player.transform.position = Lobby.position;
        // Generation happens under this tagged object; the driver lists rooms as its children.
        var rooms = Obj("Rooms");
        rooms.tag = "RoomGenerator";
        Generator = Add<DungeonGenerator>(Obj("DungeonGenerator"), ("Presets", levels), ("GenerationStart", rooms.transform), ("CreateUI", createUI),
            ("UImap", ui), ("SpawnRoomTeleport", Lobby));
        // The GenerationEvent is wired to StartGenerate of the same generator.
        Generator.GenerationEvent.AddListener(Generator.StartGenerate);

        LobbyMusic = new AudioClip { name = "Lobby" };
        BossMusic = new AudioClip { name = "Boss" };
        Add<MusicManager>(Obj("Music", null, 0, 0, typeof(AudioSource)), ("LobbyMusic", LobbyMusic), ("BossBattleMusic", BossMusic));
        // LocationUI gets the game and menu location texts, and reads Generator as its
        // LocationInfo.
        Add<LocationUI>(Obj("LocationUI", canvas), ("GameLocationText", Text("GameLocation", canvas)), ("MenuLocationText", Text("MenuLocation", canvas)),
            ("LocationInfo", Generator));
    }
    #endregion

    #region Menus
    static void BuildMenus(Transform canvas)
    {
        // The statistic texts are placed straight under the canvas, not in the game-over panel.
        var statisticUI = Add<GameOverStatisticUI>(Obj("StatisticUI", canvas), ("GameOverPanelCoinsEarnedText", Text("GameOverCoins", canvas)),
            ("GameOverPanelExpEarnedText", Text("GameOverExp", canvas)), ("GameOverPanelEnemyDefeatedText", Text("GameOverEnemies", canvas)),
            ("LastMatchCoinsEarnedText", Text("LastMatchCoins", canvas)), ("LastMatchExpEarnedText", Text("LastMatchExp", canvas)),
            ("LastMatchEnemyDefeatedText", Text("LastMatchEnemies", canvas)));
        var statistic = Add<GameoverStatistic>(Obj("Statistic"), ("UI", statisticUI));
        var gameOverPanel = Obj("GameOverPanel", canvas);
        var gameUI = Obj("GameUI", canvas);
        // GameOverUI toggles between gameOverPanel and gameUI; the panel starts hidden, like the
        // menu panel.
        var gameOverUI = Add<GameOverUI>(Obj("GameOverUI", canvas), ("GameOverMenu", gameOverPanel), ("GameUIMenu", gameUI));
        gameOverPanel.SetActive(false);
        var menuPanel = Obj("MenuPanel", canvas);
        menuPanel.SetActive(false);
        // The close button lives inside the game-over panel and calls DisableMenu.
        Obj("CloseButton", gameOverPanel.transform, 0, 0, typeof(Button)).GetComponent<Button>().onClick.AddListener(gameOverUI.DisableMenu);

        var stair = Prefab(Obj("Stair"));
        // PolygonStart is at (100, -5), just below the Polygon at (100, 0).
        PolygonStart = Obj("PolygonStart", null, 100, -5).transform;
        var ground = Obj("PracticeGround");
        // Two practice dummies with PolygonPrefab set are moved under the ground; both start at
        // its origin until the second is moved to (3, 0).
        for (int i = 0; i < 2; i++) Enemy<BasicEnemy>("Dummy", 6, ("PolygonPrefab", true)).transform.SetParent(ground.transform);
        ground.transform.GetChild(1).localPosition = new Vector3(3, 0);
        // A solid 20 by 1 wall 6 above the ground, on the Border layer with the Border tag.
        var wall = Obj("Wall", ground.transform, 0, 6);
        wall.tag = "Border";
        wall.layer = borderLayer;
        Add<BoxCollider2D>(wall, ("size", new Vector2(20, 1)));
        // The whole practice ground, with its dummies and wall, becomes the PolygonPrefab, and
        // Reload is called once at build time.
        var polygon = Add<PolygonReload>(Obj("Polygon", null, 100, 0), ("PolygonPrefab", Prefab(ground)));
        polygon.Reload();

        var menu = Add<Menu>(Obj("Menu"), ("MenuPanel", menuPanel), ("PolygonStart", PolygonStart), ("Player", Player));
        // FindObjectOfType finds the LocationUI made in BuildDungeon; the Stairs object is the
        // first child of Lobby, placed 3 above it.
        Add<GameOverLogic>(Obj("GameOverLogic"), ("UI", gameOverUI), ("statistics", statistic),
            ("clearStairs", Add<DungeonComleteStairs>(Obj("Stairs", Lobby, 0, 3), ("StairPrefab", stair))), ("Generator", Generator),
            ("LocationUI", UnityEngine.Object.FindObjectOfType<LocationUI>()), ("PlayerDiactivator", Add<PlayerActiveSwicher>(Obj("PlayerSwicher"), ("Player", Player.gameObject))),
            ("levelSystem", Obj("LevelSystem", null, 0, 0, typeof(LevelSystem)).GetComponent<LevelSystem>()), ("menu", menu));

        // The menu panel holds the practice and new-game buttons.
        Obj("PracticeButton", menuPanel.transform, 0, 0, typeof(Button)).GetComponent<Button>().onClick.AddListener(menu.ExitToPolygon);
        Obj("NewGameButton", menuPanel.transform, 0, 0, typeof(Button)).GetComponent<Button>().onClick.AddListener(Generator.ClearData);
        // The Play listeners run in the order added: leave for the dungeon, clear the generator's
        // data, clear the statistics, and then start generating.
        PlayButton = Obj("PlayButton", canvas, 0, 0, typeof(Button)).GetComponent<Button>();
        PlayButton.onClick.AddListener(menu.ExitToDungeon);
        PlayButton.onClick.AddListener(Generator.ClearDataOnPlay);
        PlayButton.onClick.AddListener(statistic.ClearStatistic);
        PlayButton.onClick.AddListener(Generator.StartGenerate);

        VolumeSlider = Obj("VolumeSlider", canvas, 0, 0, typeof(Slider)).GetComponent<Slider>();
        // The value is set before the listener is added, so this initial 0.8 does not call
        // ChangeVolume.
        VolumeSlider.value = 0.8f;
        var sound = Add<SoundSettings>(Obj("SoundSettings"), ("VolumeSlider", VolumeSlider));
        VolumeSlider.onValueChanged.AddListener(value => sound.ChangeVolume());
        // The lobby teleport is a 2 by 2 trigger at (100, 10), and its event teleports the player
        // to the Lobby.
        var lobbyTeleport = Obj("LobbyTeleport", null, 100, 10, typeof(EventObject));
        Collider(lobbyTeleport, 2, true);
        lobbyTeleport.GetComponent<EventObject>().Event.AddListener(Add<PlayerTeleport>(lobbyTeleport, ("TeleportPoint", Lobby)).Teleporting);
        var portrait = Obj("Portrait", canvas, 0, 0, typeof(Animator), typeof(AnimPlayer), typeof(Button));
        // Clicking the portrait sets the Talk trigger on its AnimPlayer.
        portrait.GetComponent<Button>().onClick.AddListener(() => portrait.GetComponent<AnimPlayer>().SetTrigger("Talk"));
    }
    #endregion
}
