/*
 * Covers what follows a player death and several small scene helpers. The helpers find menu panels
 * among the Play button's siblings, press buttons by name and list the lobby stairs. Dummies
 * collects the practice enemies two levels below the polygon, and Hit damages the player at his
 * own position. The long test goes from death to the game-over panel, then a new game, a second
 * run, practice, the lobby teleport and one more run in which a gun fires. Further tests check the
 * volume slider and the menu location text, portrait, floating damage number, room lights and
 * location texts.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameOverTests
{
    /// <summary>
    /// Panels are found by name among the siblings of the Play button.
    /// </summary>
    static GameObject UI(string name) => GameScene.PlayButton.transform.parent.Cast<Transform>().First(t => t.name == name).gameObject;
    static void Click(string panel, string button) => UI(panel).transform.Cast<Transform>().First(t => t.name == button).GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
    static Transform Stairs => GameScene.Lobby.Cast<Transform>().First(t => t.name == "Stairs");

    static System.Collections.Generic.List<Enemy> Dummies(Transform polygon) =>
        polygon.Cast<Transform>().SelectMany(ground => ground.Cast<Transform>()).Select(t => t.GetComponent<Enemy>()).Where(e => e).ToList();

    // A blow as an enemy deals it (outside the player's immunity window).
    static void Hit(float damage)
    {
        var player = GameScene.Player;
        // The damage comes from the player's own position, with pushForce 1.
        player.ReciveDamage(new Damage { damageAmount = damage, origin = player.transform.position, pushForce = 1 });
    }

    [Fact]
    public void ADeathEndsTheRunAndTheScenesButtonsLeadToANewGamePracticeAndANewRun()
    {
        Play.FirstFloor();
        Play.TakePortal();
        var statistic = Object.FindObjectOfType<GameoverStatistic>(); // as the run's pickups and kills count
        (statistic.CoinsEarned, statistic.ExpEarned, statistic.EnemyDefeated) = (12, 30, 4);
        var levelSystem = Object.FindObjectOfType<LevelSystem>();
        levelSystem.Exp = 5;
        Hit(100);

        Assert.True(UI("GameOverPanel").activeSelf);
        Assert.False(UI("GameUI").activeSelf);
        foreach (var panel in new[] { "GameOver", "LastMatch" })
            Assert.Equal(new[] { "12", "30", "4" }, new[] { "Coins", "Exp", "Enemies" }.Select(t => Play.Text(panel + t)));
        Assert.Same(GameScene.LobbyMusic, Play.Music);
        Assert.True(UI("MenuPanel").activeSelf);
        Assert.True(Menu.MenuOpen);
        // Two stair children after this death; after the next death the earlier ones are destroyed
        // and one remains.
        Assert.Equal(2, Stairs.childCount);
        Assert.False(GameScene.Player.gameObject.activeSelf);
        Host.Step();
        // One step after death the generated rooms are gone.
        Assert.Equal(0, Play.Generator.GenerationStart.childCount);
        Assert.Equal("1-2", Play.Text("MenuLocation"));
        // 35 = the 5 already held + the 30 ExpEarned in the run.
        Assert.Equal(35, levelSystem.Exp);

        Click("GameOverPanel", "CloseButton");
        Assert.False(UI("GameOverPanel").activeSelf);
        Click("MenuPanel", "NewGameButton");
        // New Game resets level and floor to 0 and the menu location to "1-1".
        Assert.Equal((0, 0, "1-1"), (Play.Generator.DungeonLevel, Play.Generator.Floor, Play.Text("MenuLocation")));

        // Another run: Play readies the player.
        var lastStairs = Stairs.Cast<Transform>().ToList();
        GameScene.PlayButton.onClick.Invoke();
        // Play closes the menu, reactivates the player and gives him 20 hitpoints.
        Assert.Equal((false, false, true, 20f), (UI("MenuPanel").activeSelf, Menu.MenuOpen, GameScene.Player.gameObject.activeSelf, GameScene.Player.hitpoint));
        Play.Until(() => Play.Generator.Floor == 1);
        statistic.CoinsEarned = 3;
        Hit(100);
        Host.Step();
        Assert.All(lastStairs, stair => Assert.False(stair));
        Assert.Equal(1, Stairs.childCount);
        Assert.Equal("3", Play.Text("LastMatchCoins"));
        Assert.Equal("1-1", Play.Text("MenuLocation"));

        // Practice, from the menu's button.
        Click("GameOverPanel", "CloseButton");
        Click("MenuPanel", "PracticeButton");
        Assert.Equal(GameScene.PolygonStart.position, GameScene.Player.transform.position);
        var polygon = Object.FindObjectOfType<PolygonReload>().transform;
        var dummies = Dummies(polygon);
        // Placed at offset (1, -3) from the polygon and given 0.6 s before the killing blow.
        GameScene.Player.transform.position = polygon.position + new Vector3(1, -3);
        Host.Run(0.6f);
        Hit(100);
        Host.Step();

        // A death in practice replaces the dummies with two new ones and respawns the player at
        // PolygonStart with full hitpoints, with no game-over panel or menu.
        Assert.All(dummies, dummy => Assert.False(dummy));
        Assert.Equal(2, Dummies(polygon).Count);
        Assert.Equal(GameScene.PolygonStart.position, GameScene.Player.transform.position);
        Assert.True(GameScene.Player.gameObject.activeSelf);
        Assert.Equal(GameScene.Player.maxHitpoint, GameScene.Player.hitpoint);
        Assert.False(Menu.MenuOpen);
        Assert.False(UI("GameOverPanel").activeSelf);

        // Then into the lobby teleport, and a new run in which a gun fires.
        GameScene.Player.transform.position = Object.FindObjectsOfType<Transform>().First(t => t.name == "LobbyTeleport").position;
        // One step on the lobby teleport moves the player to the lobby.
        Host.Step();
        Assert.Equal(GameScene.Lobby.position, GameScene.Player.transform.position);
        GameScene.PlayButton.onClick.Invoke();
        Play.Until(() => Play.Generator.Floor == 1);
        Host.Press("Fire1");
        Host.Step();
        Assert.NotNull(Object.FindObjectOfType<Projectile>());
    }

    [Fact]
    public void TheVolumeSliderSetsTheGameVolume()
    {
        Play.Start();
        // The volume starts at 0.8, and the slider's value is written straight to
        // AudioListener.volume.
        Assert.Equal(0.8f, AudioListener.volume);
        GameScene.VolumeSlider.value = 0.3f;
        Assert.Equal(0.3f, AudioListener.volume);
    }

    [Fact]
    public void TheSceneHelpersEachDoTheirOneThing()
    {
        Play.Start();
        Host.Run(0.1f);
        // The menu location is still empty at 0.1 s and reads "1-1" by 0.16 s, so it is filled in
        // after a delay between the two.
        Assert.Equal("", Play.Text("MenuLocation"));
        Host.Run(0.06f);
        Assert.Equal("1-1", Play.Text("MenuLocation"));
        var portrait = UI("Portrait");
        portrait.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Assert.True(portrait.GetComponent<Animator>().GetBool("Talk"));

        Host.Run(0.4f);
        Hit(1);
        var number = Object.FindObjectOfType<TextObject>().transform;
        var y = number.position.y;
        Host.Run(0.5f);
        // 0.5 s is 25 steps, and the number rises 0.006 per step; it is destroyed within the next
        // 0.12 s.
        Assert.Equal(y + 25 * 0.006f, number.position.y, 4);
        Host.Run(0.12f);
        Assert.False(number);

        GameScene.PlayButton.onClick.Invoke();
        Play.Until(() => Play.Generator.Floor == 1);
        var room = Play.Rooms()[0].GetComponent<RoomLightSwitcher>();
        // Child 1 of the room holds the light animators, two of them in this room.
        var lights = room.transform.GetChild(1).Cast<Transform>().Select(t => t.GetComponent<Animator>()).ToList();
        Assert.Equal(2, lights.Count);
        room.OffLights();
        Assert.All(lights, light => Assert.True(light.GetBool("LightOff")));
        room.OnLights();
        Assert.All(lights, light => Assert.False(light.GetBool("LightOff")));

        var location = Object.FindObjectOfType<LocationUI>();
        (Play.Generator.DungeonLevel, Play.Generator.Floor) = (1, 2);
        location.OnChangeLocation();
        location.OnEnterMenu(0);
        // With level 1 and floor 2, OnChangeLocation writes "2-3" to the game text and
        // OnEnterMenu(0) writes "2-2" to the menu text.
        Assert.Equal(("2-3", "2-2"), (Play.Text("GameLocation"), Play.Text("MenuLocation")));
    }
}
