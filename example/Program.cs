using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

// Presses Play in the scene that GameScene builds and plays a short run, printing what happens.
Random.InitState(7);
GameScene.Build();
Host.Run(0.2f);
var generator = GameScene.Generator;
var player = GameScene.Player;
var statistic = Object.FindObjectOfType<GameoverStatistic>();
Console.WriteLine("Play pressed");
GameScene.PlayButton.onClick.Invoke();
Console.WriteLine($"Floor built in {RunUntil(() => generator.Floor == 1):0.00} s");
PrintFloor();

// The player walks into the nearest enemy room.
var room = Rooms().Where(r => r.GetComponent<RoomEnemySpawner>().SpawnObject)
    .OrderBy(r => (r.transform.position - player.transform.position).magnitude).First();
var spawner = room.GetComponent<RoomEnemySpawner>();
player.transform.position = room.transform.position;
Host.Run(0.1f);
Console.WriteLine($"Entered {room.name} at {room.transform.position}{(spawner.WavesRoom ? " (waves)" : "")}: doors closed {Doors(room)}, " +
    $"{room.transform.GetChild(2).GetChild(3).childCount} enemy markers, music {Music()}");
Host.Run(0.6f);
Console.WriteLine($"  enemies come: {string.Join(", ", Object.FindObjectsOfType<Enemy>().Where(e => e.SpawnedRoom == spawner).Select(e => e.name.Replace("(Clone)", "") + (e.BigEnemy ? " (big)" : "")))}");

// The player aims at the enemies and shoots until the room is cleared.
var shots = 0;
var fight = RunUntil(() =>
{
    var target = Object.FindObjectsOfType<Enemy>().Where(e => !e.Deadth && e.SpawnedRoom == spawner)
        .OrderBy(e => (e.transform.position - player.transform.position).magnitude).FirstOrDefault();
    if (target != null) Host.Mouse(target.transform.position - Camera.main.transform.position);
    if (shots++ % 15 == 0) Host.Press("Fire1");
    return room.GetComponent<RoomDoorSwitcher>().Cleared;
});
Console.WriteLine($"Room cleared in {fight:0.0} s: ammo {Text("AmmoAmount")} (reserve {Text("AllAmmo")}), player {player.hitpoint}/{player.maxHitpoint} hp, " +
    $"doors closed {Doors(room)}, music {Music()}");
Host.Run(1f);
Console.WriteLine($"  kills {statistic.EnemyDefeated}");
foreach (var drop in Object.FindObjectsOfType<collectable>().Where(c => !(c is EnterRoom)).ToList())
{
    player.transform.position = drop.transform.position;
    Host.Run(0.04f);
}
Console.WriteLine($"  picked up: coins {statistic.CoinsEarned}, experience {statistic.ExpEarned}; minimap explored {Object.FindObjectsOfType<UIRoom>().Count(r => r.explored)} of {Object.FindObjectsOfType<UIRoom>().Length}");

// The portal leads on, through the third floor into the next level.
for (int i = 0; i < 3; i++)
{
    player.transform.position = Rooms().First(r => r.name.StartsWith("PortalRoom")).transform.GetChild(3).position;
    var (level, floor) = (generator.DungeonLevel, generator.Floor);
    RunUntil(() => (generator.DungeonLevel, generator.Floor) != (level, floor) && generator.Floor > 0);
    PrintFloor();
}

// A death ends the run.
player.ReciveDamage(new Damage { damageAmount = player.hitpoint, origin = player.transform.position });
Host.Step();
Console.WriteLine($"Game over: panel {Object.FindObjectsOfType<Transform>().Any(t => t.name == "GameOverPanel")}, coins {Text("GameOverCoins")}, " +
    $"experience {Text("GameOverExp")}, enemies {Text("GameOverEnemies")}; menu {Text("MenuLocation")}, music {Music()}");
Console.WriteLine($"  player active {player.gameObject.activeSelf} at {player.transform.position}, stairs {GameScene.Lobby.GetChild(0).childCount}, " +
    $"rooms left {generator.GenerationStart.childCount}, level experience {Object.FindObjectOfType<LevelSystem>().Exp}");

void PrintFloor()
{
    var rooms = Rooms();
    Console.WriteLine($"Floor {Text("GameLocation")}: " + string.Join(", ", rooms.GroupBy(r => r.name.Replace("(Clone)", "").TrimEnd("LeftRightUpDown".ToCharArray()))
        .Select(g => $"{g.Count()} {g.Key}")));
    Console.WriteLine($"  chests {rooms.Count(r => r.transform.Cast<Transform>().Any(c => c.name.StartsWith("Chest")))}, " +
        $"waves rooms {rooms.Count(r => r.GetComponent<RoomEnemySpawner>().WavesRoom)}, boss rooms {rooms.Count(r => r.GetComponent<RoomEnemySpawner>().BossPrefab)}");
    var icons = rooms.Select(r => r.RoomInUI.transform.GetChild(r.RoomInUI.transform.childCount - 1)).SelectMany(i => new[] { i, i.GetChild(0) })
        .Select(i => i.GetComponent<UnityEngine.UI.Image>().sprite).Where(s => s != null).Select(s => s.name);
    Console.WriteLine($"  minimap: {Object.FindObjectsOfType<UIRoom>().Length} rooms, icons: {string.Join(" ", icons.OrderBy(n => n))}");
    var spawn = rooms.First(r => r.name.StartsWith("StartRoom")).transform.GetChild(3);
    Console.WriteLine($"  player at {player.transform.position}, spawn point {spawn.position}; music {Music()}");
}

System.Collections.Generic.List<Room> Rooms() => generator.GenerationStart.Cast<Transform>().Select(t => t.GetComponent<Room>()).Where(r => r).ToList();
string Text(string name) => Object.FindObjectsOfType<TMPro.TextMeshProUGUI>().First(t => t.name == name).text;
string Music() => Object.FindObjectOfType<MusicManager>().GetComponent<AudioSource>().clip.name;
bool Doors(Room r) => r.transform.GetChild(5).GetChild(0).GetComponent<Animator>().GetBool("Close");

float RunUntil(Func<bool> done, float limit = 60)
{
    int frames = 0;
    while (!done() && frames++ < limit / 0.02f) Host.Step();
    if (!done()) throw new TimeoutException("the run did not get there in " + limit + " s");
    return frames * 0.02f;
}
