/*
 * Drives the game scene through the Play and Host helpers, advancing frames and then checking what
 * rooms, enemies, the shop and drops did. The static helpers at the top find parts of a room by
 * fixed child indices, summon enemies from markers in the lobby and deal damage. Every test first
 * starts a session through Play.Start, Play.FirstFloor or Summoned before it looks up any scene
 * object. Most waits poll a condition with Play.Until, and fixed 0.6 second runs let spawn
 * immunity pass.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class RoomTests
{
    /// <summary>
    /// Returns child b of child a, so it depends on the room prefab layout: (2,3) holds markers and
    /// enemies, (2,1) spawn points and (4,0) the entry point.
    /// </summary>
    static Transform Kids(Room room, int a, int b) => room.transform.GetChild(a).GetChild(b);
    /// <summary>
    /// Looks only at direct children, keeps their order and drops any child without a T.
    /// </summary>
    static List<T> Under<T>(Transform t) => t.Cast<Transform>().Select(c => c.GetComponent<T>()).Where(c => c != null).ToList();
    /// <summary>
    /// A default origin means the enemy's own position, so a real hit from the world origin would
    /// be read the same way.
    /// </summary>
    static void Hit(Enemy enemy, float amount, Vector3 from = default) =>
        enemy.ReciveingDamage(new Damage { damageAmount = amount, origin = from == default ? enemy.transform.position : from, pushForce = 1 });
    /// <summary>
    /// Treats every root-level enemy as a summon, which leaves out enemies parented under a room.
    /// </summary>
    static IEnumerable<Enemy> Summons() => Object.FindObjectsOfType<Enemy>().Where(e => !e.transform.parent);
    /// <summary>
    /// Looked up again on each access rather than cached.
    /// </summary>
    static GameoverStatistic Statistic => Object.FindObjectOfType<GameoverStatistic>();

    /// <summary>
    /// Moving the player to the entry point and stepping one frame lets the room react to the
    /// player before any assertion runs.
    /// </summary>
    static void Enter(Room room)
    {
        GameScene.Player.transform.position = Kids(room, 4, 0).position;
        Host.Step();
    }

    /// <summary>A marker summons an enemy in the lobby; returned once its spawn immunity is over.</summary>
    static Enemy Summoned(int seed, bool big = false)
    {
        Play.Start(seed);
        var marker = Object.Instantiate(GameScene.EnemyMarker, new Vector3(-80, 0), Quaternion.identity);
        marker.GetComponent<EnemySpawn>().BigEnemy = big;
        // A destroyed marker compares as false in Unity, so this waits until the marker has
        // summoned its enemy.
        Play.Until(() => !marker);
        Host.Run(0.6f);
        return Summons().Single();
    }

    [Fact]
    public void WalkingInClearsTheRoomWaveByWave()
    {
        Play.FirstFloor();
        var room = Play.Rooms().First(r => r.GetComponent<RoomEnemySpawner>().WavesRoom);
        var spawner = room.GetComponent<RoomEnemySpawner>();
        var ui = room.RoomInUI.transform;
        // Takes the first child of each non-empty UI slot, plus the UIRoom two levels up, as the
        // rooms that become explored once this room is cleared.
        var neighbours = ui.Cast<Transform>().Where(s => s.childCount > 0).Select(s => s.GetChild(0).GetComponent<UIRoom>()).Where(u => u).Append(ui.parent.parent.GetComponent<UIRoom>()).ToList();
        var doors = Under<Animator>(room.transform.GetChild(5));
        var enemies = Kids(room, 2, 3);
        Assert.All(neighbours, n => Assert.False(n.explored));

        Enter(room);
        Assert.InRange(spawner.EnemyCount, 2, 4);
        Assert.Equal(spawner.EnemyCount, Under<EnemySpawn>(enemies).Count);
        Assert.All(Under<EnemySpawn>(enemies), m => Assert.Contains(m.transform.position, Kids(room, 2, 1).Cast<Transform>().Select(p => p.position)));
        Assert.All(doors, d => Assert.True(d.GetBool("Close")));
        Assert.Equal("Battle1", Play.Music.name);

        int waves = 1, kills = 0;
        var seen = new Dictionary<Enemy, float>();
        // Records when each enemy is first seen and only hits one after 0.6 seconds, once spawn
        // immunity is over. When no enemy is ready, the loop ends once the door switcher reports
        // Cleared. The second argument bounds the wait.
        Play.Until(() =>
        {
            foreach (var e in Under<Enemy>(enemies).Where(e => !seen.ContainsKey(e))) seen[e] = Time.time;
            var ready = Under<Enemy>(enemies).FirstOrDefault(e => !e.Deadth && Time.time - seen[e] > 0.6f);
            if (ready == null) return spawner.GetComponent<RoomDoorSwitcher>().Cleared;
            int before = spawner.EnemyCount;
            Assert.All(doors, d => Assert.True(d.GetBool("Close")));
            // The start room, explored meanwhile, is dimmed again by the selection of this room.
            Assert.Equal((1f, 0.5f), (ui.GetComponent<Image>().color.a, Play.Room("StartRoom").RoomInUI.GetComponent<Image>().color.a));
            Hit(ready, 100);
            kills++;
            // A kill that takes the count from 1 to above zero means a new wave has spawned.
            // Otherwise exactly one enemy must be gone, for example 3 becomes 2.
            if (before == 1 && spawner.EnemyCount > 0) waves++;
            else Assert.Equal(before - 1, spawner.EnemyCount);
            return false;
        }, 20);

        Assert.True(waves >= 2);
        // Each enemy that appeared was killed by exactly one hit of 100.
        Assert.Equal(seen.Count, kills);
        Assert.All(doors, d => Assert.False(d.GetBool("Close")));
        Assert.Equal("Calm1", Play.Music.name);
        Assert.True(ui.GetComponent<UIRoom>().explored);
        Assert.All(neighbours, n => Assert.True(n.explored));
    }

    [Fact]
    public void ARoomTouchedWhileTheFloorIsBuiltFillsWhenEnteredAndADeadEndShutsItsDoor()
    {
        Play.Start();
        GameScene.PlayButton.onClick.Invoke();
        GameScene.Player.transform.position = Play.Generator.GenerationStart.position; // where the first room is built
        // Waits until generation reaches the first floor while the player stands in the first
        // room.
        Play.Until(() => Play.Generator.Floor == 1);
        var first = Play.Rooms().Single(r => r.transform.position == Play.Generator.GenerationStart.position);
        // The room touched during generation has no markers yet, because it fills only when
        // entered.
        Assert.Equal(0, Kids(first, 2, 3).childCount);

        Enter(first);
        Assert.NotEqual(0, Kids(first, 2, 3).childCount);
        Assert.All(Under<Animator>(first.transform.GetChild(5)), d => Assert.True(d.GetBool("Close")));
        var deadEnd = Play.Room("DeadEnd");
        Enter(deadEnd);
        // The dead end has a single door, which closes on entry.
        Assert.True(Under<Animator>(deadEnd.transform.GetChild(5)).Single().GetBool("Close"));
    }

    [Fact]
    public void ARoomWithTwoSpawnPointsFillsBothAndShutsItsDoors()
    {
        Play.FirstFloor();
        var room = Play.Rooms().First(r => !r.SpecialRoom);
        // Keeps only the first two spawn points. ToList copies the children before the loop, and
        // the Step below lets the deferred Destroy take effect.
        foreach (var point in Kids(room, 2, 1).Cast<Transform>().Skip(2).ToList()) Object.Destroy(point.gameObject);
        // A chance of 100 makes every remaining point spawn.
        room.GetComponent<RoomEnemySpawner>().EnemySpawnChance = 100;
        Host.Step();

        Enter(room);
        Assert.Equal(2, Under<EnemySpawn>(Kids(room, 2, 3)).Count);
        Assert.All(Under<Animator>(room.transform.GetChild(5)), d => Assert.True(d.GetBool("Close")));
    }

    [Fact]
    public void TheBossComesWithItsMusicAndBar()
    {
        Play.FirstFloor();
        Play.TakePortal();
        Play.TakePortal();
        // Single asserts that after two portals exactly one room carries a boss prefab.
        var room = Play.Rooms().Single(r => r.GetComponent<RoomEnemySpawner>().BossPrefab);
        var slider = GameObject.FindGameObjectWithTag("BossBar").transform.GetChild(0).GetComponent<Slider>();

        Enter(room);
        Assert.StartsWith("SkeletonMarker", Kids(room, 2, 3).GetChild(0).name);
        Assert.True(Under<Animator>(room.transform.GetChild(5)).Single().GetBool("Close"));
        Assert.Same(GameScene.BossMusic, Play.Music);
        Play.Until(() => Under<SkeletonMageBoss>(Kids(room, 2, 3)).Any());
        Host.Run(0.6f);
        var boss = Under<SkeletonMageBoss>(Kids(room, 2, 3)).Single();
        Assert.False(slider.gameObject.activeSelf);

        Hit(boss, 5);
        Assert.True(slider.gameObject.activeSelf);
        // Max 40 minus the 5 damage gives 35.
        Assert.Equal((40f, 35f), (slider.maxValue, slider.value));
    }

    [Fact]
    public void TheShopPlacesBoxesInFreeSlotsThatBreakUnderFire()
    {
        Play.FirstFloor(9);
        Play.TakePortal();
        var room = Play.Room("ShopRoom");
        Host.Step();
        var slots = Kids(room, 3, 1);
        var boxes = Under<ArmamentBox>(slots);
        Assert.NotEmpty(boxes);
        Assert.Equal(5, slots.childCount);
        // The five slots sit at local x -2 to 2, whichever of them hold boxes.
        Assert.Equal(new float[] { -2, -1, 0, 1, 2 }, slots.Cast<Transform>().Select(s => s.localPosition.x).OrderBy(x => x));

        var box = boxes[0];
        GameScene.Player.transform.position = box.transform.position + new Vector3(0, -2.5f);
        // Aims at the box relative to the camera from 2.5 units below it.
        Host.Mouse(box.transform.position - Camera.main.transform.position);
        int shots = 0, frame = 0;
        Play.Until(() =>
        {
            // Fires on frames 0, 15, 30 and so on. At least two shots are needed, so one shot
            // alone does not break a box.
            if (frame++ % 15 == 0) { Host.Press("Fire1"); shots++; }
            return !box;
        }, 3);
        Assert.True(shots >= 2);
    }

    [Fact]
    public void AnEnemyIsHurtKnockedBackKilledAndDrops()
    {
        var enemy = Summoned(17);
        var plain = Object.Instantiate(GameScene.BasicEnemyPrefab, new Vector3(-80, 5), Quaternion.identity).GetComponent<Enemy>();
        var dummy = Object.FindObjectOfType<PolygonReload>().transform.GetChild(0).GetChild(0).GetComponent<Enemy>();
        var numbers = GameObject.FindGameObjectWithTag("WorldCanvas").transform;
        var at = enemy.transform.position;

        // Both hits come from the lower left, but only 2 damage lands and only one damage number
        // "2.0" appears, so the second hit is ignored right after the first.
        Hit(enemy, 2, at - new Vector3(1, 1));
        Hit(enemy, 2, at - new Vector3(1, 1));
        Assert.Equal(enemy.maxHitpoint - 2, enemy.hitpoint);
        Assert.Equal("2.0", Assert.Single(numbers.Cast<Transform>()).GetChild(1).GetComponent<TextMeshProUGUI>().text);
        Host.Run(0.1f);
        // The knockback pushes the enemy away from the origin, to the upper right.
        Assert.True(enemy.transform.position.x > at.x && enemy.transform.position.y > at.y);

        // After the 0.5 second wait, the 10 damage is taken and kills the enemy.
        Host.Run(0.5f);
        Hit(enemy, 10);
        Hit(plain, 2);
        Hit(dummy, 2);
        Assert.True(enemy.Deadth);
        // The same 2 damage leaves the plain enemy not chasing, while the dummy starts chasing.
        Assert.Equal((false, 6f), (plain.chasing, plain.hitpoint));
        Assert.Equal((true, 4f), (dummy.chasing, dummy.hitpoint));
        Host.Run(0.6f);
        Assert.False(enemy);
        var exp = Object.FindObjectOfType<ExpObject>();
        Assert.Equal(10, exp.Exp);
        Assert.Equal(5, Object.FindObjectOfType<DroppedCoin>().coin);
        // The experience and the ammo drop at the same spot.
        Assert.Equal(exp.transform.position, Object.FindObjectOfType<AmmoGround>().transform.position);
        Assert.Equal(1, Statistic.EnemyDefeated);
    }

    [Fact]
    public void CoinsAndExperienceArePickedUp()
    {
        Hit(Summoned(17), 10);
        Host.Run(0.6f);
        var coin = Object.FindObjectOfType<DroppedCoin>();
        var exp = Object.FindObjectOfType<ExpObject>();
        // One step on the coin's position collects both the coin and the experience.
        GameScene.Player.transform.position = coin.transform.position;
        Host.Step();
        Assert.Equal((5, 10), (Statistic.CoinsEarned, Statistic.ExpEarned));
        Assert.False(coin);
        Assert.False(exp);
    }

    [Fact]
    public void MarkersSummonTheSmallestChanceAtOrAboveTheRollAndTheBigVariant()
    {
        var big = Summoned(1, big: true);
        // The big variant has a y scale of 1.5, 9 of 9 hitpoints and child 1 switched on.
        Assert.Equal((1.5f, 9f, 9f), (big.transform.localScale.y, big.maxHitpoint, big.hitpoint));
        Assert.True(big.transform.GetChild(1).gameObject.activeSelf);

        Play.Start();
        foreach (var x in new[] { -80, -75, -70 }) Object.Instantiate(GameScene.EnemyMarker, new Vector3(x, 0), Quaternion.identity);
        Play.Until(() =>
        {
            // Reseeding before every frame makes the roll on the summoning frame deterministic.
            Random.InitState(11);
            Host.Step();
            return Summons().Any();
        });
        Random.InitState(11);
        // Replays three rolls against the thresholds: at most 30 is Spearman, at most 50 Archer
        // and otherwise Skeleton, so a roll of 42 gives Archer.
        var expected = Enumerable.Range(0, 3).Select(_ => Random.Range(0f, 100f)).Select(r => r <= 30 ? "Spearman" : r <= 50 ? "Archer" : "Skeleton");
        // Sorting by x matches the order the markers were created in, -80, -75 and -70, so the
        // markers must take the rolls in that order within one frame.
        Assert.Equal(expected.Select(n => n + "(Clone)"), Summons().OrderBy(e => e.transform.position.x).Select(e => e.name));
    }
}
