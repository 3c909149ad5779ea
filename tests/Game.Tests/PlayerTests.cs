/*
 * Exercises the player and his weapons on a freshly built scene: damage and immunity, walking,
 * aiming, firing, reloading, switching, dropping and ammo pickups. Run steps the Host loop and
 * gathers every projectile that appears, ignoring those that existed before, and Fire holds Fire1
 * around it. Swich presses the change button and steps once per press. Panel joins the magazine
 * and reserve texts, as in "7/8 24". Push reads Fighter's private pushDirection by reflection.
 * Hands' children hold the pistol, knife, rifle and semi rifle in that order, and the tests
 * address them by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class PlayerTests
{
    static WeaponSwich Hands => GameScene.Hands;
    static ammotype[] Ammo => Object.FindObjectOfType<Ammo>().Ammos;
    static PlayerEnhancements Buffs => Object.FindObjectOfType<PlayerEnhancements>();
    static T Gun<T>(int child) where T : Component => Hands.transform.GetChild(child).GetComponent<T>();
    static string Panel => Play.Text("AmmoAmount") + " " + Play.Text("AllAmmo");

    /// <summary>Steps for seconds and returns every projectile seen meanwhile.</summary>
    static List<Projectile> Run(float seconds)
    {
        var old = Object.FindObjectsOfType<Projectile>();
        var seen = new List<Projectile>();
        // Round(seconds / 0.02) steps: 0.5 s gives 25 steps.
        for (int i = 0; i < Math.Round(seconds / 0.02f); i++)
        {
            Host.Step();
            // A projectile is added once; the list keeps it after it is destroyed, and a destroyed
            // one then compares false.
            seen.AddRange(Object.FindObjectsOfType<Projectile>().Where(p => !seen.Contains(p) && !old.Contains(p)));
        }
        return seen;
    }

    static List<Projectile> Fire(float seconds)
    {
        Host.Hold("Fire1", true);
        var shots = Run(seconds);
        Host.Hold("Fire1", false);
        return shots;
    }

    /// <summary>Presses the weapon change button, once for each slot to go on.</summary>
    static void Swich(int times = 1)
    {
        for (int i = 0; i < times; i++) { Host.Press("Swich"); Host.Step(); }
    }

    static Vector2 Push(Fighter fighter) =>
        (Vector2)typeof(Fighter).GetField("pushDirection", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(fighter);

    [Fact]
    public void ThePlayerIsHurtOncePerImmunityWindowAndDiesIntoGameOver()
    {
        Play.Start();
        var player = GameScene.Player;
        Host.Run(0.6f);
        // The enemy is 1 unit to the right; after one step the player has lost 1 hitpoint and is
        // pushed to (-1, 0), away from it.
        Object.Instantiate(GameScene.BasicEnemyPrefab, player.transform.position + new Vector3(1, 0), Quaternion.identity);
        Host.Step();
        Assert.Equal(19, player.hitpoint);
        Assert.Equal(new Vector2(-1, 0), Push(player));
        var number = GameObject.FindGameObjectWithTag("WorldCanvas").transform.GetChild(0);
        Assert.Equal("1.0", number.GetChild(1).GetComponent<TextMeshProUGUI>().text);
        Host.Run(0.48f);
        Assert.Equal(19, player.hitpoint);
        // Still 19 after 0.48 s and 18 after 0.54 s, so the next hit from the touching enemy lands
        // when the immunity window ends between the two.
        Host.Run(0.06f);
        Assert.Equal(18, player.hitpoint);

        player.hitpoint = 1;
        Play.Until(() => player.hitpoint == 0);
        // One more step after reaching 0 deactivates the player and brings up the game-over panel.
        Host.Step();
        Assert.False(player.gameObject.activeSelf);
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "GameOverPanel");
    }

    [Fact]
    public void GunsShootOnPressOrWhileHeldWithSpreadRarityAndBuffDamage()
    {
        Play.Start();
        Host.Run(0.3f);
        Buffs.DamageBuff = 1;
        Assert.Equal("8/8 24", Panel);
        // Holding Fire1 for 0.6 s gives one pistol shot: it fires on press.
        var pistol = Assert.Single(Fire(0.6f));
        // 3.5 = base 2 × 1.25 + DamageBuff 1; the rifle at StarRarity 4 reads 2 × 2 + 1 = 5.
        Assert.Equal(2 * 1.25f + 1, pistol.damage.damageAmount);
        Assert.Equal("7/8 24", Panel);
        Assert.Equal(7, Hands.Weapon[0].AmmoAmount);

        Hands.Weapon[1].StarRarity = 4;
        Swich();
        Assert.Equal("30/30 60", Panel);
        var rifle = Fire(0.5f);
        // Held for 0.5 s the rifle fires 4 or 5 rounds, and the magazine drops by that count.
        Assert.InRange(rifle.Count, 4, 5);
        Assert.Equal($"{30 - rifle.Count}/30 60", Panel);
        Assert.All(rifle, b => Assert.Equal(2 * 2 + 1, b.damage.damageAmount));
        // Maps angles to [-180, 180): 358 becomes (538 % 360) − 180 = −2, within the ±2° spread.
        var angles = rifle.Select(b => (b.transform.rotation.eulerAngles.z + 180) % 360 - 180).ToList();
        Assert.All(angles, a => Assert.InRange(a, -4 / 2f, 4 / 2f));
        Assert.True(angles.Distinct().Count() > 1);

        Object.FindObjectOfType<Menu>().ExitToMenu();
        // After ExitToMenu, holding Fire1 fires nothing.
        Assert.Empty(Fire(0.3f));
    }

    [Fact]
    public void GunsReloadFromTheReserveWithBuffsAndNotFromAnEmptyOne()
    {
        Play.Start();
        Host.Run(0.3f);
        var pistol = Gun<Weapon>(0);
        Fire(0.1f);
        Host.Press("Reload");
        Host.Run(0.4f);
        // Still reloading at 0.4 s and done by 0.6 s; only the one missing round comes from the
        // reserve (24 to 23).
        Assert.True(pistol.Reloading);
        Assert.Equal("7/8 24", Panel);
        Host.Run(0.2f);
        Assert.False(pistol.Reloading);
        Assert.Equal("8/8 23", Panel);
        Assert.Equal(8, Hands.Weapon[0].AmmoAmount);

        Buffs.ReloadBuff = 100;
        Buffs.MagazineBuff = 50;
        Swich(3);
        // MagazineBuff 50 raises the pistol's 8 rounds to 12; three presses cycle back to slot 0.
        Assert.Equal("8/12 23", Panel);
        Host.Run(0.3f);
        Host.Press("Reload");
        Host.Step();
        // With ReloadBuff 100 the reload sound plays at pitch 2, and it is back to 1 once done;
        // the reload finishes within 0.26 s, and four rounds move from 23 to 19.
        Assert.Equal(2, Gun<AudioSource>(0).pitch);
        Host.Run(0.26f);
        Assert.Equal("12/12 19", Panel);
        Assert.Equal(1, Gun<AudioSource>(0).pitch);

        Ammo[0].AmmoAmount = 2;
        for (int i = 0; i < 3; i++) Fire(0.3f);
        Host.Press("Reload");
        Host.Run(0.3f);
        // Three shots leave 9; the reload adds only the 2 rounds left in the reserve, giving 11/12
        // 0.
        Assert.Equal("11/12 0", Panel);

        Fire(0.3f);
        Host.Press("Reload");
        Host.Step();
        // With an empty reserve the reload does not start and the magazine stays as it is.
        Assert.False(pistol.Reloading);
        Host.Run(0.5f);
        Assert.Equal("10/12 0", Panel);

        Hands.Weapon[1].AmmoAmount = 1;
        Swich();
        Assert.Single(Fire(0.3f));
        // Firing the rifle's last round starts a reload without a press; 0.2 s later it holds 45
        // (30 raised 50%), taken from the 60 in reserve, which leaves 15.
        Assert.True(Gun<Weapon>(2).Reloading);
        Host.Run(0.2f);
        Assert.Equal("45/45 15", Panel);
    }

    [Fact]
    public void ThePlayerWalksByTheAxesAndAHitPushesHim()
    {
        Play.Start();
        var player = GameScene.Player.transform;
        var at = player.position;
        Host.Axis("Horizontal", 1);
        Host.Axis("Vertical", -1);
        Host.Run(1);
        Host.Axis("Horizontal", 0);
        Host.Axis("Vertical", 0);
        // One second at axes (1, -1) moves 5 units along each axis.
        Assert.Equal((5, -5), (Math.Round(player.position.x - at.x, 3), Math.Round(player.position.y - at.y, 3)));

        at = player.position;
        Object.Instantiate(GameScene.BasicEnemyPrefab, at + new Vector3(1, 0), Quaternion.identity);
        Host.Run(0.4f);
        Assert.Equal(19, GameScene.Player.hitpoint);
        // After the hit the push carries the player 0.1 to 0.14 units left, with y unchanged, and
        // by 0.4 s the push has fallen below 0.05.
        Assert.InRange(at.x - player.position.x, 0.1f, 0.14f);
        Assert.Equal(at.y, player.position.y);
        Assert.True(Push(GameScene.Player).magnitude < 0.05f);
    }

    [Fact]
    public void TheWeaponChangeButtonTakesTheNextSlotAndThenTheFirst()
    {
        Play.Start();
        Host.Run(0.3f);
        IEnumerable<bool> Held() => Hands.transform.Cast<Transform>().Select(t => t.gameObject.activeSelf);
        Swich();
        Assert.Equal((1, "30/30 60"), (Hands.SelectedGun, Panel));
        // Slot 1 is the rifle on Hands child 2; a third press wraps back to slot 0.
        Assert.Equal(new[] { false, false, true, false }, Held());
        Swich();
        Assert.Equal((2, "5/5 10"), (Hands.SelectedGun, Panel));
        Swich();
        Assert.Equal((0, "8/8 24"), (Hands.SelectedGun, Panel));
        Assert.Equal(new[] { true, false, false, false }, Held());
    }

    [Fact]
    public void TheSemiRifleLoadsRoundByRoundAndAShotStopsIt()
    {
        Play.Start();
        Host.Run(0.6f);
        Swich(2);
        Assert.Equal("5/5 10", Panel);
        // Each hold fires one semi-rifle round of damage 3, leaving 2 of 5.
        for (int i = 0; i < 3; i++) Assert.Equal(3, Assert.Single(Fire(0.52f)).damage.damageAmount);
        Host.Press("Reload");
        var seen = new List<string>();
        for (int i = 0; i < 60; i++) { Host.Step(); if (seen.LastOrDefault() != Panel) seen.Add(Panel); }
        // The reload adds one round at a time, each from the reserve, and ends full at 5/5 7
        // within 60 steps.
        Assert.Equal(new[] { "2/5 10", "3/5 9", "4/5 8", "5/5 7" }, seen);
        Assert.False(Gun<SemiRifleGun>(3).Reloading);

        for (int i = 0; i < 2; i++) Fire(0.52f);
        Host.Press("Reload");
        Host.Run(0.34f);
        // After 0.34 s of reloading one round has been added; a shot then ends the reload, and the
        // reserve stays at 6.
        Assert.Equal("4/5 6", Panel);
        Assert.Single(Fire(0.02f));
        Assert.False(Gun<SemiRifleGun>(3).Reloading);
        Host.Run(1.5f);
        Assert.Equal("3/5 6", Panel);
    }

    [Fact]
    public void DroppingAGunLeavesItOnTheGroundAndTakesTheKnife()
    {
        Play.Start();
        Host.Run(0.3f);
        Fire(0.1f);
        Host.Press("Reload");
        Host.Step();
        Host.Press("Drop");
        Host.Step();
        var rooms = GameObject.FindGameObjectWithTag("RoomGenerator").transform;
        // With a reload just started, Drop leaves nothing under the RoomGenerator object.
        Assert.Equal(0, rooms.childCount);

        Host.Run(0.6f);
        Fire(0.1f);
        Host.Press("Drop");
        Host.Step();
        var ground = Assert.Single(rooms.Cast<Transform>()).GetComponent<GunInGround>();
        Assert.Equal("PistolGround(Clone)", ground.name);
        // The dropped pistol keeps its 7 rounds and rarity 1 and lies at the player's position;
        // slot 0 becomes HandsId 1 with rarity 0, so Hands child 1 is shown and the ammo text is
        // gone.
        Assert.Equal((7, 1), (ground.AmmoInWeapon, ground.StarRarity));
        Assert.Equal(GameScene.Player.transform.position, ground.transform.position);
        Assert.Equal((1, 0), (Hands.Weapon[0].HandsId, Hands.Weapon[0].StarRarity));
        Assert.Equal(new[] { false, true, false, false }, Hands.transform.Cast<Transform>().Select(t => t.gameObject.activeSelf));
        Assert.Empty(Object.FindObjectsOfType<TextMeshProUGUI>().Where(t => t.name == "AmmoAmount"));
    }

    [Fact]
    public void TheKnifeSwingsWhileFire1IsHeld()
    {
        Play.Start();
        // HandsId 1 followed by SwichWeapon(0) puts the knife in slot 0.
        Hands.Weapon[0].HandsId = 1;
        Hands.SwichWeapon(0);
        Host.Run(0.6f);
        var knife = Gun<Animator>(1);
        Host.Hold("Fire1", true);
        var swing = Assert.Single(Run(0.02f));
        // 3 × 1.25 damage, placed 0.7 units to the player's right.
        Assert.Equal(3 * 1.25f, swing.damage.damageAmount);
        Assert.Equal(GameScene.Player.transform.position + new Vector3(0.7f, 0), swing.transform.position);
        Assert.True(knife.GetBool("Swing"));
        Host.Run(0.1f);
        Assert.False(knife.GetBool("Swing"));
        // While Fire1 stays held, two more swings come in the next second; none come once it is
        // released.
        Assert.Equal(2, Run(1).Count);
        Host.Hold("Fire1", false);
        Assert.Empty(Run(1));
    }

    [Fact]
    public void BulletsPierceTheirCountHitEachEnemyOnceAndStopAtBorders()
    {
        Play.Start();
        var player = GameScene.Player.transform;
        player.position = new Vector3(96, 0);
        Host.Run(0.6f);
        var dummies = Object.FindObjectsOfType<BasicEnemy>();
        // Immunity is zeroed so every hit on the dummies counts.
        foreach (var dummy in dummies) dummy.immuneTime = 0;
        Host.Mouse(new Vector3(200, 0));
        var apart = dummies[1].transform.position;
        dummies[1].transform.position = dummies[0].transform.position; // together, one bullet hurts one
        Assert.Empty(Fire(0.5f).Where(b => b));
        // With both dummies in one place a single pistol hit of 2.5 lowers only the first, from 6
        // to 3.5.
        Assert.Equal(new[] { 3.5f, 6 }, dummies.Select(d => d.hitpoint));
        dummies[1].transform.position = apart;

        // Sets MaxTreashold on the bullet prefab, after which one bullet takes 2.5 from each
        // dummy.
        Host.Set(GameScene.BulletPrefab.GetComponent<Projectile>(), "MaxTreashold", 2f);
        Host.Run(0.3f);
        Fire(0.5f);
        Assert.Equal(new[] { 1, 3.5f }, dummies.Select(d => d.hitpoint));

        Host.Mouse(new Vector3(96, 100));
        var bullet = Assert.Single(Fire(0.3f));
        // Aimed up, the bullet is destroyed within 0.3 s.
        Assert.False(bullet);

        var box = Object.Instantiate(GameScene.WeaponBox, player.position + new Vector3(0, -3), Quaternion.identity).GetComponent<Box>();
        Host.Mouse(new Vector3(96, -100));
        bullet = Assert.Single(Fire(2.9f));
        // The box below, hit by a bullet aimed down, goes to 3.5; the bullet still exists after
        // 2.9 s and is gone 0.2 s later.
        Assert.Equal(3.5f, box.hitpoint);
        Assert.True(bullet);
        Host.Run(0.2f);
        Assert.False(bullet);
    }

    [Fact]
    public void AnAmmoPickupFillsTheReserveAndFloatsItsAmount()
    {
        Play.Start();
        Host.Run(0.1f);
        var pickup = Object.Instantiate(GameScene.AmmoPickup, GameScene.Player.transform.position, Quaternion.identity);
        Host.Step();
        Assert.False(pickup);
        // The pickup is taken on the first step: the pistol reserve goes from 24 to 34, and a
        // floating "+10" rises.
        Assert.Equal((34, "8/8 34"), (Ammo[0].AmmoAmount, Panel));
        var text = GameObject.FindGameObjectWithTag("WorldCanvas").transform.GetChild(0);
        Assert.Equal("+10", text.GetChild(1).GetComponent<TextMeshProUGUI>().text);
        var y = text.position.y;
        Host.Run(0.2f);
        Assert.True(text.position.y > y);

        pickup = Object.Instantiate(GameScene.AmmoPickup, GameScene.Player.transform.position, Quaternion.identity);
        Host.Set(pickup.GetComponent<AmmoGround>(), "Ammotype", AmmoType.Rifle);
        Host.Step();
        // A rifle pickup leaves the pistol panel unchanged, and Ammo[1] reads 20.
        Assert.Equal((20, "8/8 34"), (Ammo[1].AmmoAmount, Panel));

        Hands.Weapon[0].HandsId = 1;
        Hands.SwichWeapon(0);
        pickup = Object.Instantiate(GameScene.AmmoPickup, GameScene.Player.transform.position, Quaternion.identity);
        Host.Step();
        // With the knife held a pickup is still taken, and Ammo[0] reaches 44.
        Assert.False(pickup);
        Assert.Equal(44, Ammo[0].AmmoAmount);
    }

    [Fact]
    public void TheAimFollowsTheMouse()
    {
        Play.Start();
        var at = GameScene.Player.transform.position;
        Host.Mouse(at + new Vector3(3, 3));
        Host.Step();
        // Aiming at (+3, +3) turns the hands to 45°, and aiming at (−2, 0) to 180°.
        Assert.Equal(45, Hands.transform.rotation.eulerAngles.z, 3);
        Host.Mouse(at + new Vector3(-2, 0));
        Host.Step();
        Assert.Equal(180, Hands.transform.rotation.eulerAngles.z, 3);
        Host.Run(0.3f);
        var bullet = Assert.Single(Fire(0.02f)).transform.position; // from the gun's muzzle, 0.6 along the aim
        Assert.Equal(at.x - 0.6f, bullet.x, 3);
        Assert.Equal(at.y, bullet.y, 3);
    }
}
