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
Console.WriteLine("Play pressed");
GameScene.PlayButton.onClick.Invoke();
var frames = RunUntil(() => generator.Floor == 1);
Console.WriteLine($"built in {frames * 0.02f:0.00}s");
PrintFloor();

int RunUntil(Func<bool> done, float limit = 60)
{
    int frames = 0;
    while (!done() && frames++ < limit / 0.02f) Host.Step();
    return frames;
}

void PrintFloor()
{
    var rooms = generator.GenerationStart.Cast<Transform>().Select(t => t.GetComponent<Room>()).Where(r => r).ToList();
    Console.WriteLine($"Floor {Text("GameLocation")}: " + string.Join(", ", rooms.GroupBy(r => r.name.Replace("(Clone)", "").TrimEnd("LeftRightUpDown".ToCharArray()))
        .Select(g => $"{g.Count()} {g.Key}")));
    Console.WriteLine($"  chests {rooms.Count(r => r.transform.Cast<Transform>().Any(c => c.name.StartsWith("Chest")))}, waves rooms {rooms.Count(r => r.GetComponent<RoomEnemySpawner>().WavesRoom)}, boss rooms {rooms.Count(r => r.GetComponent<RoomEnemySpawner>().BossPrefab)}");
    var icons = Object.FindObjectsOfType<UnityEngine.UI.Image>().Concat(Object.FindObjectsOfType<UIRoom>().Select(r => r.transform.GetChild(r.transform.childCount - 1).GetComponent<UnityEngine.UI.Image>()))
        .Where(i => i.sprite != null && i.name.StartsWith("Icon")).Select(i => i.sprite.name).Distinct();
    Console.WriteLine($"  minimap: {Object.FindObjectsOfType<UIRoom>().Length} rooms, icons: {string.Join(" ", icons)}");
    var spawn = Object.FindObjectsOfType<Room>().First(r => r.name.StartsWith("StartRoom")).transform.GetChild(3);
    Console.WriteLine($"  player at {GameScene.Player.transform.position}, spawn point {spawn.position}; music {Object.FindObjectOfType<MusicManager>().GetComponent<AudioSource>().clip.name}; floor counter {generator.Floor}");
}

string Text(string name) => Object.FindObjectsOfType<TMPro.TextMeshProUGUI>().First(t => t.name == name).text;
foreach (var r in Object.FindObjectsOfType<Room>()) Console.WriteLine($"{r.name} {r.transform.position} cnt={r.GetComponent<RoomEnemySpawner>().EnemyCount} enemies={r.transform.GetChild(2).GetChild(3).childCount}");
