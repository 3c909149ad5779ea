/*
 * Tests one enemy kind per test in the shared static scene. Each test calls Play.Start, places a
 * prefab copy at an offset from GameScene.Player, and moves time on with Host.Step, Host.Run or
 * Play.Until. It then checks the player's hitpoint, the projectiles it finds by clone name and
 * where the enemy stands. While a condition is awaited, Keep moves the player every frame so it
 * stays at a fixed offset from the enemy, letting an attack be timed without the enemy closing in.
 * Damage checks compare Hp with 20, which they take as the player's starting hitpoint. Hit and
 * NewRoom place copies of scene prefabs (a player bullet, a room) exactly where a test needs them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class EnemyKindTests
{
    static Transform Player => GameScene.Player.transform;
    /// <summary>
    /// Read again on every use, so a lambda such as Hp &lt; hp sees damage taken after hp was
    /// stored.
    /// </summary>
    static float Hp => GameScene.Player.hitpoint;

    /// <summary>The prefab's enemy at an offset from the player, chasing as a marker sets it.</summary>
    static T Spawn<T>(GameObject prefab, float dx, float dy = 0, bool chasing = true) where T : Enemy
    {
        // The offset is added to the player's position at the time of the call, so dx 6 puts the
        // enemy 6 units to the player's right; if the copy has no T component, GetComponent gives
        // null and the next line throws.
        var enemy = Object.Instantiate(prefab, Player.position + new Vector3(dx, dy), Quaternion.identity).GetComponent<T>();
        enemy.chasing = chasing;
        return enemy;
    }

    /// <summary>
    /// Matches a copy by its prefab name followed by (Clone) and gives null if none is found;
    /// lambdas in Play.Until return this object, which turns true through Object's bool conversion
    /// once such a shot exists.
    /// </summary>
    static EnemyProjectile Shot(string name) => Object.FindObjectsOfType<EnemyProjectile>().FirstOrDefault(p => p.name == name + "(Clone)");

    /// <summary>Runs until done, the player kept dx from the enemy, out of its reach.</summary>
    static void Keep(Component enemy, float dx, Func<bool> done, float seconds = 30) => Play.Until(() =>
    {
        // The check runs before the move, so the frame that ends the wait leaves the player where
        // the previous frame put it.
        if (done()) return true;
        // Resets the player to the enemy's position plus dx on every frame, so a chasing enemy
        // never closes the gap; an archer at x 5 with dx -4 keeps the player at x 1.
        Player.position = enemy.transform.position + new Vector3(dx, 0);
        return false;
    }, seconds);

    /// <summary>The shot starts at the spawn point and flies at the player.</summary>
    static void AimedAt(EnemyProjectile shot, Transform spawn, float speed)
    {
        // The aim is taken from the spawn point's position now; a player 4 units to the left on
        // the same line gives aim (-4, 0), and speed 8 then expects velocity (-8, 0), compared
        // within the 1e-5 tolerance of Vector2 equality.
        Vector2 aim = Player.position - spawn.position;
        Assert.Equal(spawn.position, shot.transform.position);
        Assert.Equal(aim / aim.magnitude * speed, shot.GetComponent<Rigidbody2D>().velocity);
    }

    /// <summary>A player's bullet lands on the enemy.</summary>
    static void Hit(Enemy enemy, float damage)
    {
        // The bullet appears right on the enemy, and the 0.04 s run lets the hit land before the
        // caller checks.
        Object.Instantiate(GameScene.BulletPrefab, enemy.transform.position, Quaternion.identity).GetComponent<Projectile>().damage = new Damage { damageAmount = damage };
        Host.Run(0.04f);
    }

    /// <summary>
    /// The slider is the first child of the object tagged BossBar; FindGameObjectWithTag returns
    /// only a live object, so this throws while that root is inactive or destroyed.
    /// </summary>
    static Slider Bar() => GameObject.FindGameObjectWithTag("BossBar").transform.GetChild(0).GetComponent<Slider>();

    /// <summary>A room of the floors' kind, away from the rest.</summary>
    static RoomEnemySpawner NewRoom(float x) => Object.Instantiate(GameScene.OpenCross, new Vector3(x, 100), Quaternion.identity).GetComponent<RoomEnemySpawner>();

    [Fact]
    public void MeleeEnemyHitboxHurtsItChasesSwingsAndItsVolumeFollowsDistance()
    {
        Play.Start(1);
        var idle = Spawn<BasicEnemy>(GameScene.BasicEnemyPrefab, 6, 0, false);
        Host.Step();
        var sound = idle.GetComponent<AudioSource>();
        // The expected volumes fit 1 - distance / 12: 6 units give 0.5, 12 give 0 and 1.2 give
        // 0.9, each checked to three decimals.
        Assert.Equal(0.5f, sound.volume, 3);
        Player.position = idle.transform.position + new Vector3(12, 0);
        Host.Step();
        Assert.Equal(0f, sound.volume);

        // At 1.2 units the idle enemy hurts the player within a second, yet no Swing shot exists,
        // so the damage came without a swing.
        Player.position = idle.transform.position + new Vector3(-1.2f, 0);
        Play.Until(() => Hp < 20, 1);
        Assert.Equal(0.9f, sound.volume, 3);
        Assert.Null(Shot("Swing"));
        Object.Destroy(idle.gameObject);

        foreach (var side in new[] { -3, 3 }) // the player on its right, then on its left
        {
            var hp = Hp;
            var enemy = Spawn<BasicEnemy>(GameScene.BasicEnemyPrefab, side);
            enemy.transform.GetChild(0).gameObject.SetActive(false); // its hitbox out: only the swing can hurt
            Play.Until(() => Shot("Swing"), 3);
            // The chasing enemy stops to swing at 1.3 to 1.4 units from the player.
            Assert.InRange((Player.position - enemy.transform.position).magnitude, 1.3f, 1.4f);
            var swing = Shot("Swing").transform;
            // For side -3 the enemy is left of the player, so the swing is expected 0.5 to its
            // right and facing (1, 0); side 3 mirrors this to -0.5 and (-1, 0). -side / 3 is
            // integer division, which is exact for ±3.
            Assert.Equal(enemy.transform.position + new Vector3(-side / 6f, 0), swing.position);
            Assert.Equal(new Vector3(-side / 3, 0), swing.right);
            Play.Until(() => Hp < hp, 0.1f);
            // With the hitbox off, the swing alone costs exactly one hitpoint.
            Assert.Equal(hp - 1, Hp);
            Object.Destroy(enemy.gameObject);
            Host.Run(0.3f);
        }

        // A box in its way is swung at before its hitbox reaches it.
        var box = Object.Instantiate(GameScene.WeaponBox, Player.position + new Vector3(-2, 0), Quaternion.identity).GetComponent<Box>();
        // With the enemy at -4 and the box at -2, the box lies between the enemy and the player.
        Spawn<BasicEnemy>(GameScene.BasicEnemyPrefab, -4);
        Play.Until(() => box.hitpoint < 6, 3);
        Assert.NotNull(Shot("Swing"));
        // The wait ends at the first drop below 6, and by then a single swing has left the box at
        // 3.
        Assert.Equal(3, box.hitpoint);
    }

    [Fact]
    public void ArcherShootsArrowsAtThePlayerOnItsCooldown()
    {
        Play.Start(2);
        var archer = Spawn<BasicArcher>(GameScene.Archer, 5);
        Keep(archer, -4, () => Shot("Arrow"));
        var first = Time.time;
        var arrow = Shot("Arrow");
        AimedAt(arrow, archer.transform.GetChild(3), 8);
        // A destroyed arrow compares equal to null, so !arrow turns true once the arrow is gone;
        // by then the player has lost one hitpoint.
        Keep(archer, -4, () => !arrow, 1);
        Assert.Equal(19, Hp);
        Keep(archer, -4, () => Shot("Arrow"));
        Assert.InRange(first, 1.3f, 2.4f);
        // The second arrow must come at about twice the time of the first (a first shot at 1.8 s
        // wants the next near 3.6 s), so the wait before the first shot matches the cooldown
        // between shots.
        Assert.Equal(first, Time.time - first, 0.05f);
    }

    [Fact]
    public void SpearmanThrowsSpearsStandingAndSwingsInReach()
    {
        Play.Start(3);
        var spearman = Spawn<BasicSpear>(GameScene.Spearman, 6);
        Keep(spearman, -5, () => Shot("Spear"));
        AimedAt(Shot("Spear"), spearman.transform.GetChild(3), 8);
        var at = spearman.transform.position;
        Host.Run(0.1f);
        // Having thrown, the spearman stays put for at least 0.1 s.
        Assert.Equal(at, spearman.transform.position);
        Keep(spearman, -5, () => Hp < 20, 1);
        // A spear costs two hitpoints.
        Assert.Equal(18, Hp);

        // Play.Until does not move the player, so the chasing spearman closes in; because it
        // started to the player's right, its swing must face (-1, 0).
        Play.Until(() => Shot("Swing"), 3);
        Assert.Equal(new Vector3(-1, 0), Shot("Swing").transform.right);
    }

    [Fact]
    public void FireMageDropsAnExplosionOnThePlayer()
    {
        Play.Start(4);
        var mage = Spawn<FireMage>(GameScene.FireMagePrefab, 5);
        Keep(mage, -4, () => Shot("Explosion"));
        // The explosion appears on the spot where the player stands in the frame it is found.
        Assert.Equal(Player.position, Shot("Explosion").transform.position);
        Keep(mage, -4, () => Hp < 20, 0.1f);
        Assert.Equal(18, Hp);
    }

    [Fact]
    public void ElectroMageDropsLightningBoltsAroundItself()
    {
        Play.Start(28);
        var mage = Spawn<ElectroMage>(GameScene.ElectroMagePrefab, 3);
        var bolts = new HashSet<EnemyProjectile>();
        Keep(mage, -1.5f, () =>
        {
            // Where(bolts.Add) lets each projectile through only once, since HashSet.Add returns
            // false for one already seen; every new bolt must land within 3 units of the mage on
            // both axes.
            foreach (var bolt in Object.FindObjectsOfType<EnemyProjectile>().Where(bolts.Add))
            {
                var off = bolt.transform.position - mage.transform.position;
                Assert.True(Math.Abs(off.x) <= 3 && Math.Abs(off.y) <= 3);
            }
            return Hp < 20;
        });
        Assert.Equal(19, Hp);
    }

    [Fact]
    public void SummoningMageSummonsAnEnemyThatJoinsTheRoom()
    {
        Play.Start(6);
        var room = NewRoom(0);
        var mage = Spawn<SummoningMage>(GameScene.SummonerPrefab, 5);
        mage.SpawnedRoom = room;
        Keep(mage, -4, () => Object.FindObjectOfType<SummonProjectTile>());
        var circle = Object.FindObjectOfType<SummonProjectTile>().transform.position;
        // The room counts one enemy as soon as the summoning circle appears.
        Assert.Equal(1, room.EnemyCount);
        Assert.Contains(circle, room.transform.GetChild(2).GetChild(1).Cast<Transform>().Select(t => t.position));
        Enemy Summoned() => Object.FindObjectsOfType<Enemy>().FirstOrDefault(e => e.name == "Skeleton(Clone)");
        Keep(mage, -4, () => Summoned(), 1);
        // The skeleton appears on the circle, already chasing, tied to the same room and placed
        // under the room's GetChild(2).GetChild(3).
        Assert.Equal(circle, Summoned().transform.position);
        Assert.True(Summoned().chasing);
        Assert.Same(room, Summoned().SpawnedRoom);
        Assert.Same(room.transform.GetChild(2).GetChild(3), Summoned().transform.parent);
    }

    [Fact]
    public void SlimesJumpInCyclesAndTheSandSlimeSplashesOnLanding()
    {
        Play.Start(7);
        var slime = Spawn<Slime>(GameScene.SlimePrefab, 0, 10);
        var sand = Spawn<SandSlime>(GameScene.SandSlimePrefab, 8);
        var moves = new List<float>();
        var last = slime.transform.position;
        Play.Until(() =>
        {
            // Records the time of every frame in which the slime moved.
            if (slime.transform.position != last) moves.Add(Time.time);
            last = slime.transform.position;
            return Time.time > 3.6f;
        });
        // A cycle from t 1, every 1.5 s: it moves only in the jump, 0.5 s into the cycle, for 0.5 s.
        var jumps = moves.Where((t, i) => i == 0 || t - moves[i - 1] > 0.1f).ToList();
        // Gaps of more than 0.1 s split the moving frames into jumps. Up to t 3.6 there are two:
        // the first near 1.5 (cycle start 1 plus 0.5) and the second 1.5 s later. About 50 moving
        // frames across two 0.5 s jumps fits a 0.02 s frame.
        Assert.Equal(2, jumps.Count);
        Assert.Equal(1.5f, jumps[0], 0.1f);
        Assert.Equal(1.5f, jumps[1] - jumps[0], 0.05f);
        Assert.Equal(50, moves.Count, 2f);

        Keep(sand, -1.4f, () => Shot("Splash"));
        // The splash appears at the sand slime's own position and costs the player one hitpoint.
        Assert.Equal(sand.transform.position, Shot("Splash").transform.position);
        Keep(sand, -1.4f, () => Hp < 20, 0.1f);
        Assert.Equal(19, Hp);

        // Killed in the air, it does not splash on landing.
        var at = sand.transform.position;
        // Waits for the first frame of a jump, so the hit lands while the slime is in the air; the
        // 0.6 s run then covers the rest of the 0.5 s jump.
        Play.Until(() => sand.transform.position != at);
        Hit(sand, 100);
        Host.Run(0.6f);
        Assert.Null(Shot("Splash"));
    }

    [Fact]
    public void ShootingSlimeComesWithinItsDistanceStaysAndShoots()
    {
        Play.Start(8);
        var slime = Spawn<ShootSlime>(GameScene.ShootSlimePrefab, -6);
        Play.Until(() => Shot("SlimeBall"));
        AimedAt(Shot("SlimeBall"), slime.BulletSpawner, 6);
        Play.Until(() => Hp < 20, 2);
        GameScene.Player.immuneTime = 100; // no more hits to push the player
        Host.Run(3);
        var at = slime.transform.position;
        // After 3 s the slime stands 4.9 to 5 units from the player, and for the next 2 s it does
        // not move at all.
        Assert.InRange((Player.position - at).magnitude, 4.9f, 5);
        Host.Run(2);
        Assert.Equal(at, slime.transform.position);

        // Killed as it starts a shot, it does not fire.
        Play.Until(() => slime.GetComponent<Animator>().GetBool("Attack"));
        // Projectiles that existed before the hit; Except below compares by reference, so only
        // shots fired after the hit are left.
        var balls = Object.FindObjectsOfType<EnemyProjectile>();
        Hit(slime, 100);
        Host.Run(0.5f);
        Assert.Empty(Object.FindObjectsOfType<EnemyProjectile>().Except(balls));
    }

    [Fact]
    public void SkeletonMageBossCastsWaterFireEarthPausesBlinksAndShowsItsBar()
    {
        Play.Start(9);
        var room = NewRoom(0);
        var boss = Spawn<SkeletonMageBoss>(GameScene.SkeletonBoss, 60);
        boss.SpawnedRoom = room;
        Host.Run(0.6f);
        Hit(boss, 5);
        var bar = Bar();
        Assert.True(bar.gameObject.activeSelf);
        // A hit of 5 takes the bar from its maximum of 40 down to 35.
        Assert.Equal((40f, 35f), (bar.maxValue, bar.value));

        var casts = new List<(string name, float time)>();
        var seen = new HashSet<EnemyProjectile>();
        var last = boss.transform.position;
        Play.Until(() =>
        {
            foreach (var shot in Object.FindObjectsOfType<EnemyProjectile>().Where(seen.Add))
            {
                var name = shot.name.Replace("(Clone)", "");
                // A name is recorded only when it differs from the previous one, so a volley of
                // same-named projectiles counts as a single cast.
                if (casts.Count == 0 || casts[^1].name != name) casts.Add((name, Time.time));
                if (name == "Wave") Assert.Equal(boss.transform.position, shot.transform.position);
                if (name == "Fire") Assert.Equal(Player.position, shot.transform.position);
                if (name == "Rock") AimedAt(shot, boss.transform.GetChild(3), 6);
            }
            // A jump of more than 1 unit within one frame counts as a blink and ends the wait.
            if ((boss.transform.position - last).magnitude > 1) casts.Add(("Blink", Time.time));
            last = boss.transform.position;
            return casts.Count > 0 && casts[^1].name == "Blink";
        });
        Assert.Equal(new[] { "Wave", "Fire", "Rock", "Blink" }, casts.Select(c => c.name));
        // Fire must follow Wave by 2 to 3.1 s.
        Assert.InRange(casts[1].time - casts[0].time, 2, 3.1f);
        Assert.InRange(casts[3].time - casts[2].time, 10.2f, 11.3f); // a cooldown, the pause, the blink clip
        // After the blink the boss stands exactly on one of the positions under the room's
        // GetChild(2).GetChild(1).
        Assert.Contains(boss.transform.position, room.transform.GetChild(2).GetChild(1).Cast<Transform>().Select(t => t.position));
        Assert.True(Hp < 20);
    }

    [Fact]
    public void SlimeBossTurnsLightsOffInEveryRoomAndOnAgainAndAtItsDeath()
    {
        Play.Start(10);
        var rooms = new[] { NewRoom(0), NewRoom(30) };
        var boss = Spawn<SlimeBoss>(GameScene.SlimeBossPrefab, 40, 40);
        Host.Run(0.6f);
        Hit(boss, 5);
        var bar = Bar();
        Assert.True(bar.gameObject.activeSelf);
        Assert.Equal(35f, bar.value);
        // The bar's second child holds an Image that must be red for this boss.
        Assert.Equal(Color.red, bar.transform.GetChild(1).GetComponent<Image>().color);

        // Each room's light animators are the children of its GetChild(1); Off needs every
        // LightOff set, On needs none set.
        var lights = rooms.SelectMany(r => r.transform.GetChild(1).Cast<Transform>()).Select(t => t.GetComponent<Animator>()).ToList();
        bool Off() => lights.All(l => l.GetBool("LightOff"));
        bool On() => !lights.Any(l => l.GetBool("LightOff"));
        var hit = Time.time;
        Play.Until(Off, 11);
        // Lights go off in both rooms 10 s after the hit and come back on at 15 s, each within
        // 0.05 s.
        Assert.Equal(hit + 10, Time.time, 0.05f);
        Play.Until(On, 6);
        Assert.Equal(hit + 15, Time.time, 0.05f);
        Play.Until(Off, 11);
        Hit(boss, 100);
        // Killed while the lights are off, the boss turns them back on and hides its bar within
        // the 0.04 s that Hit runs.
        Assert.True(On());
        Assert.False(bar.gameObject.activeSelf);
    }

    [Fact]
    public void CheckWallsPointsAwayFromTheNearerBorderWithAnEnemyToTheRight()
    {
        Play.Start();
        var at = new Vector3(0, -50);
        var enemy = Object.Instantiate(GameScene.BasicEnemyPrefab, at, Quaternion.identity).transform;
        var wall = GameObject.FindGameObjectWithTag("Border");
        Object.Instantiate(wall, at + new Vector3(0, 3), Quaternion.identity);
        var down = Object.Instantiate(wall, at + new Vector3(0, -5), Quaternion.identity).transform;
        // With walls 3 above and 5 below but no other enemy, CheckWalls gives zero.
        Assert.Equal(Vector2.zero, EnemyLogic.CheckWalls(enemy));

        Object.Instantiate(GameScene.BasicEnemyPrefab, at + new Vector3(4, 0), Quaternion.identity);
        // With a second enemy 4 to the right, the nearer wall (3 above) gives a point 2 below the
        // enemy's y of -50; moving the lower wall to 2 below makes it the nearer one and flips the
        // point to 2 above, -48.
        Assert.Equal(new Vector2(0, -52), EnemyLogic.CheckWalls(enemy));
        down.position = at + new Vector3(0, -2);
        Assert.Equal(new Vector2(0, -48), EnemyLogic.CheckWalls(enemy));
    }
}
