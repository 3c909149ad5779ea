/*
 * Checks dungeon floor generation through the Play and GameScene helpers. Each test seeds and
 * builds the scene, then presses Play or takes a portal. It steps frames until Generator.Floor or
 * DungeonLevel reaches a target, then inspects the rooms under GenerationStart, their minimap
 * icons, the player's position, the music and the location text. Log text captured by Play.Logged
 * ("CheckFail", "Low rooms") shows whether a build was rejected. RoomMarkers and the tests reach
 * markers, spawn points and icons by child index, so the prefabs' child order matters.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FloorTests
{
    [Fact]
    public void PlayBuildsTheFirstFloor()
    {
        Play.Start();
        // Collects the loading texts seen while the overlay is shown, adding one only when it
        // differs from the last entry, so each phase is recorded once per run of frames.
        var overlay = new List<string>();
        GameScene.PlayButton.onClick.Invoke();
        // Looked up once, right after the click, and kept so the same object can be checked after
        // the build has finished.
        var loadText = Object.FindObjectsOfType<TMPro.TextMeshProUGUI>().First(t => t.name == "LoadText");
        Play.Until(() =>
        {
            if (loadText.gameObject.activeInHierarchy && overlay.LastOrDefault() != loadText.text) overlay.Add(loadText.text);
            return Play.Generator.Floor == 1;
        });

        // "Placing enemies" is not among the collected texts: it is the final text (checked next)
        // but is never seen while the overlay is active on a stepped frame.
        Assert.Equal(new[] { "Building rooms", "Placing special rooms" }, overlay.Distinct());
        Assert.Equal("Placing enemies", loadText.text);
        Assert.False(loadText.gameObject.activeInHierarchy);
        var rooms = Play.Rooms();
        // Open rooms are those with at least one door that are not special; their count must equal
        // MaxOpenRooms.
        var open = rooms.Where(r => r.left || r.right || r.up || r.down).Where(r => !r.SpecialRoom).ToList();
        Assert.Equal(Play.Generator.MaxOpenRooms, open.Count);
        Assert.All(open.SelectMany(r => r.GetComponentsInMarkers()), spawn => Assert.True(spawn.Locked));
        Assert.Single(rooms, r => r.name.StartsWith("StartRoom"));
        Assert.Single(rooms, r => r.name.StartsWith("PortalRoom"));
        // No shop on the first floor; the portal test finds one on the second.
        Assert.DoesNotContain(rooms, r => r.name.StartsWith("ShopRoom"));
        Assert.True(rooms.Count(r => r.name.StartsWith("DeadEnd")) >= 1);
        Assert.All(rooms.Where(r => r.transform.Cast<Transform>().Any(c => c.name.StartsWith("Chest"))), r => Assert.NotNull(Play.Icon(r)));
        Assert.All(rooms.Where(r => r.GetComponent<RoomEnemySpawner>().WavesRoom), r => Assert.NotNull(Play.Icon(r)));
        Assert.All(rooms.Where(r => !r.SpecialRoom), r => Assert.Equal(GameScene.EnemyMarker, r.GetComponent<RoomEnemySpawner>().SpawnObject));

        // One minimap UIRoom per generated room.
        Assert.Equal(rooms.Count, Object.FindObjectsOfType<UIRoom>().Length);
        Assert.Equal("StartPortal", Play.Icon(Play.Room("StartRoom")).name);
        Assert.Equal("EndPortal", Play.Icon(Play.Room("PortalRoom")).name);
        // Child 3 of a room is the point the player is put on; Play.TakePortal moves the player
        // onto the PortalRoom's child 3 to use the portal.
        Assert.Equal(Play.Room("StartRoom").transform.GetChild(3).position, GameScene.Player.transform.position);
        Assert.Equal("Calm1", Play.Music.name);
        Assert.Equal("1-1", Play.Text("GameLocation"));
        Assert.Equal(1, Play.Generator.Floor);

        // The start room counts as explored once 1.1 s have run.
        Host.Run(1.1f);
        Assert.True(Play.Room("StartRoom").RoomInUI.GetComponent<UIRoom>().explored);
    }

    [Fact]
    public void ARoomOnADoorWithoutTheMatchingDoorBuildsTheFloorAgain()
    {
        Play.FirstFloor();
        // A marker on its own parent room is expected, even where the parent has no facing door.
        var child = Play.Rooms().First(r => r.parentroom && !r.parentroom.down && r.up);
        // The Up marker of a room whose parent has no down door; moving it onto the parent must
        // not fail the check or remove the room.
        var onParent = child.GetComponentsInMarkers().Single(m => m.direction == SpawnDirection.Up);
        onParent.transform.position = child.parentroom.transform.position;
        Assert.DoesNotContain("CheckFail", Play.Logged(() => Host.Run(0.5f)));
        Assert.True(child);

        var marker = Play.Rooms().Where(r => !r.SpecialRoom).SelectMany(r => r.GetComponentsInMarkers()).First(m => m != onParent);
        var before = Play.Rooms();
        // A locked room prefab placed on a marker that still leads nowhere, parented under
        // GenerationStart so the generator's check and Play.Rooms see it.
        var intruder = Object.Instantiate(Play.Generator.Presets[0].DungeonLevels[0].LockedRooms[0], marker.transform.position, Quaternion.identity);
        intruder.transform.SetParent(Play.Generator.GenerationStart);

        // The rejected floor is rebuilt, and the wait ends when Generator.Floor reads 2.
        var log = Play.Logged(() => Play.Until(() => Play.Generator.Floor == 2));

        Assert.Contains("CheckFail", log);
        Assert.False(intruder);
        // Every room of the rejected build is destroyed along with the intruder; a destroyed
        // object compares false.
        Assert.All(before, room => Assert.False(room));
        Assert.Single(Play.Rooms(), r => r.name.StartsWith("StartRoom"));
    }

    [Fact]
    public void FewerThanThreeDeadEndsBuildTheFloorAgain()
    {
        Play.Start();
        var floor = Play.Generator.Presets[0].DungeonLevels[0];
        // A single open-room kind and at most one open room leave too few dead ends; "Low rooms"
        // is logged and Floor stays 0.
        floor.OpenRooms = new[] { GameScene.OpenHall };
        Play.Generator.MaxOpenRooms = 1;
        GameScene.PlayButton.onClick.Invoke();

        var log = Play.Logged(() => Host.Run(1.5f));
        Assert.Contains("Low rooms", log);
        Assert.Equal(0, Play.Generator.Floor);

        floor.OpenRooms = new[] { GameScene.OpenCross };
        Play.Until(() => Play.Generator.Floor == 1);
        // TrimEnd removes any trailing letters from that set, not a suffix: "DeadEndRight(Clone)"
        // loses "(Clone)", then t, h, g, i, R, and stops at the lowercase d, giving "DeadEnd".
        Assert.Equal(new[] { "CrossRoom", "DeadEnd", "DeadEnd", "PortalRoom", "StartRoom" },
            Play.Rooms().Select(r => r.name.Replace("(Clone)", "").TrimEnd("LeftRightUpDown".ToCharArray())).OrderBy(n => n));

        // On the second floor start, exit and shop take three dead ends, so a boss needs a fourth.
        var tee = GameScene.OpenCross.GetComponent<Room>();
        // Changes the shared prefab itself, so later builds use a cross without its up door and Up
        // marker.
        tee.up = false;
        Object.Destroy(tee.GetComponentsInMarkers().Single(m => m.direction == SpawnDirection.Up).gameObject);
        Play.Generator.Presets[0].DungeonLevels[1].BossPrefab = GameScene.EnemyMarker;
        // Standing on the portal starts the second floor's build.
        GameScene.Player.transform.position = Play.Room("PortalRoom").transform.GetChild(3).position;
        Assert.Contains("Low rooms", Play.Logged(() => Host.Run(1.5f)));
        // Two open rooms give enough dead ends for start, exit, shop and boss, so the build
        // succeeds.
        Play.Generator.MaxOpenRooms = 2;
        Play.Until(() => Play.Generator.Floor == 2);
        Assert.Single(Play.Rooms(), r => r.GetComponent<RoomEnemySpawner>().BossPrefab);
        Assert.Single(Play.Rooms(), r => r.name.StartsWith("ShopRoom"));
    }

    [Fact]
    public void ThePortalLeadsThroughTheFloorsAndLevelsBackToTheLobby()
    {
        Play.FirstFloor();
        Play.TakePortal();
        Assert.Equal("1-2", Play.Text("GameLocation"));
        // Evaluates to "Shop", the name of the shop room's icon sprite.
        Assert.Equal("ShopIcon".Replace("Icon", ""), Play.Icon(Play.Room("ShopRoom")).name);

        Play.TakePortal();
        Assert.Equal("1-3", Play.Text("GameLocation"));
        var boss = Play.Rooms().Single(r => r.GetComponent<RoomEnemySpawner>().BossPrefab);
        Assert.Equal("Boss", Play.Icon(boss).name);
        Assert.False(boss.GetComponent<RoomEnemySpawner>().WavesRoom);

        // The third floor's portal builds the next level's first floor at once.
        GameScene.Player.transform.position = Play.Room("PortalRoom").transform.GetChild(3).position;
        // Waits for the level change first, so the loading overlay can be seen before the new
        // floor is done.
        Play.Until(() => Play.Generator.DungeonLevel == 1);
        Assert.Contains(Object.FindObjectsOfType<TMPro.TextMeshProUGUI>(), t => t.name == "LoadText"); // the loading overlay is up
        Play.Until(() => Play.Generator.Floor == 1);
        Assert.Equal((1, 1), (Play.Generator.DungeonLevel, Play.Generator.Floor));
        // Level index 1, floor 1 shows as "2-1"; on level 0, floor 1 showed "1-1".
        Assert.Equal("2-1", Play.Text("GameLocation"));
        Assert.Equal("Calm2", Play.Music.name);

        Play.TakePortal();
        Play.TakePortal();
        // The third floor's portal of this level returns to the lobby: TakePortal's second wait
        // ends on DungeonLevel 0.
        Play.TakePortal();
        Assert.Equal(0, Play.Generator.DungeonLevel);
        Assert.Equal(GameScene.Lobby.position, GameScene.Player.transform.position);
        Assert.Same(GameScene.LobbyMusic, Play.Music);
    }
}

static class RoomMarkers
{
    /// <summary>
    /// Markers are the children of a room's child 2's child 0, each read through its DungeonSpawn.
    /// </summary>
    public static IEnumerable<DungeonSpawn> GetComponentsInMarkers(this Room room) =>
        room.transform.GetChild(2).GetChild(0).Cast<Transform>().Select(t => t.GetComponent<DungeonSpawn>());
}
