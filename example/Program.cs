/*
 * Drives the scene that GameScene builds through one scripted run with a fixed random seed, and
 * prints what it sees. Host steps frames of 0.02 s and feeds buttons, axes and the mouse. RunUntil
 * and Walk advance the frames until a condition holds. Top-level steps follow one order: play,
 * walk into a room, fight, collect drops, try the semi rifle reload, take the portals, die, use
 * the menu buttons, practice, teleport to the lobby and play again. Helper functions look objects
 * up by name or by the fixed child indices GameScene gives them.
 */
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

// Presses Play in the scene that GameScene builds and plays a short run, printing what happens.
Random.InitState(7);
// The seed is fixed before the build, so the generated floors and enemy picks repeat from run to
// run.
GameScene.Build();
// A few frames pass before Play is pressed.
Host.Run(0.2f);
var generator = GameScene.Generator;
var player = GameScene.Player;
var statistic = Object.FindObjectOfType<GameoverStatistic>();
Console.WriteLine("Play pressed");
GameScene.PlayButton.onClick.Invoke();
// RunUntil returns the time it stepped, so this prints how long the first floor took to generate.
Console.WriteLine($"Floor built in {RunUntil(() => generator.Floor == 1):0.00} s");
PrintFloor();

// The player walks by the axes from the start room through its door into the room it opens onto.
var start = Rooms().First(r => r.name.StartsWith("StartRoom")).transform;
// The start room's first door (child 5/0) is 7 from its centre, and scaling by 15/7 gives 15, the
// distance to a neighbour: a door at (7, 0) gives the point (15, 0), and the closest room to it is
// picked.
var room = Rooms().OrderBy(r => (r.transform.position - (start.position + start.GetChild(5).GetChild(0).localPosition * (15f / 7))).magnitude).First();
var spawner = room.GetComponent<RoomEnemySpawner>();
// The walk stops once the room's spawner counts enemies, which shows the room was entered.
var walked = Walk(room.transform.position, () => spawner.EnemyCount > 0);
Console.WriteLine($"Walked {walked:0.00} s into {room.name} at {room.transform.position}{(spawner.WavesRoom ? " (waves)" : "")}: doors closed {Doors(room)}, " +
    $"{room.transform.GetChild(2).GetChild(3).childCount} enemy markers, music {Music()}");
Host.Run(0.6f);
Console.WriteLine($"  enemies come: {string.Join(", ", Object.FindObjectsOfType<Enemy>().Where(e => e.SpawnedRoom == spawner).Select(e => e.name.Replace("(Clone)", "") + (e.BigEnemy ? " (big)" : "")))}");

// The player changes to the rifle, aims at the enemies and shoots until the room is cleared; only hits move him meanwhile.
Host.Press("Swich");
Host.Step();
Console.WriteLine($"Changed to {Gun().name}: ammo {Text("AmmoAmount")} (reserve {Text("AllAmmo")})");
var shots = 0;
var stood = player.transform.position;
var farthest = 0f;
// Each frame aims at the nearest living enemy of this room relative to the camera, and presses
// Fire1 on frames 0, 15, 30 and so on, one press every 0.3 s.
var fight = RunUntil(() =>
{
    var target = Object.FindObjectsOfType<Enemy>().Where(e => !e.Deadth && e.SpawnedRoom == spawner)
        .OrderBy(e => (e.transform.position - player.transform.position).magnitude).FirstOrDefault();
    if (target != null) Host.Mouse(target.transform.position - Camera.main.transform.position);
    if (shots++ % 15 == 0) Host.Press("Fire1");
    // The player is given no axes while fighting, so any distance from stood is push from hits.
    farthest = Math.Max(farthest, (player.transform.position - stood).magnitude);
    return room.GetComponent<RoomDoorSwitcher>().Cleared;
});
Console.WriteLine($"Room cleared in {fight:0.0} s: ammo {Text("AmmoAmount")} (reserve {Text("AllAmmo")}), player {player.hitpoint}/{player.maxHitpoint} hp, " +
    $"pushed by hits up to {farthest:0.00} from where he stood, doors closed {Doors(room)}, music {Music()}");
Host.Run(1f);
Console.WriteLine($"  kills {statistic.EnemyDefeated}");
// ToList takes a fixed list first; each walk ends when that drop's Unity object is destroyed, and
// EnterRoom is left out because it is collectable too.
foreach (var drop in Object.FindObjectsOfType<collectable>().Where(c => !(c is EnterRoom)).ToList())
    Walk(drop.transform.position, () => !drop);
Console.WriteLine($"  walked onto the drops: coins {statistic.CoinsEarned}, experience {statistic.ExpEarned}; minimap explored {Object.FindObjectsOfType<UIRoom>().Count(r => r.explored)} of {Object.FindObjectsOfType<UIRoom>().Length}");

// The semi rifle loads round by round, and a shot stops the loading; then the pistol again.
Host.Press("Swich");
Host.Run(0.6f);
// The aim is straight up, away from the room.
Host.Mouse(new Vector3(0, 100));
for (int i = 0; i < 2; i++) { Host.Press("Fire1"); Host.Run(0.6f); }
var loading = $"{Gun().name} fired twice: {Text("AmmoAmount")}";
Host.Press("Reload");
// 0.34 s passes the first EndReload event at 0.3 s, so one round is in.
Host.Run(0.34f);
loading += $", reload, one round in: {Text("AmmoAmount")}";
Host.Press("Fire1");
Host.Step();
loading += $", a shot: {Text("AmmoAmount")}";
Host.Run(1.5f);
Console.WriteLine(loading + $", 1.5 s later {Text("AmmoAmount")} (reserve {Text("AllAmmo")})");
Host.Press("Swich");
Host.Step();
Host.Press("Fire1");
Host.Step();
Console.WriteLine($"Changed to {Gun().name} and fired: {Text("AmmoAmount")} (reserve {Text("AllAmmo")})");

// The portal leads on, through the third floor into the next level.
for (int i = 0; i < 3; i++)
{
    // Each pass puts the player on the portal room's child 3 and waits for a new (level, floor)
    // pair with a Floor above 0.
    player.transform.position = Rooms().First(r => r.name.StartsWith("PortalRoom")).transform.GetChild(3).position;
    var (level, floor) = (generator.DungeonLevel, generator.Floor);
    RunUntil(() => (generator.DungeonLevel, generator.Floor) != (level, floor) && generator.Floor > 0);
    PrintFloor();
}

// A death ends the run.
player.ReciveDamage(new Damage { damageAmount = player.hitpoint, origin = player.transform.position });
Host.Step();
Console.WriteLine($"Game over: panel {Active("GameOverPanel")}, coins {Text("GameOverCoins")}, " +
    $"experience {Text("GameOverExp")}, enemies {Text("GameOverEnemies")}; menu {Active("MenuPanel")} {Text("MenuLocation")}, music {Music()}");
Console.WriteLine($"  player active {player.gameObject.activeSelf} at {player.transform.position}, stairs {GameScene.Lobby.GetChild(0).childCount}, " +
    $"rooms left {generator.GenerationStart.childCount}, level experience {Object.FindObjectOfType<LevelSystem>().Exp}");

// The scene's buttons: the game-over panel closes, a new game starts from the first level, practice starts.
Button("CloseButton").onClick.Invoke();
Console.WriteLine($"Game-over panel closed: panel {Active("GameOverPanel")}");
Button("NewGameButton").onClick.Invoke();
Console.WriteLine($"New game: level {generator.DungeonLevel}, floor {generator.Floor}, menu {Text("MenuLocation")}");
Button("PracticeButton").onClick.Invoke();
Host.Step();
Console.WriteLine($"Practice: menu {Active("MenuPanel")}, player active {player.gameObject.activeSelf} at {player.transform.position}, {player.hitpoint}/{player.maxHitpoint} hp");

// A shot wakes a dummy, which beats the player; practice starts again on a new ground.
var polygon = Object.FindObjectOfType<PolygonReload>().transform;
var ground = polygon.GetChild(0);
var dummy = ground.GetChild(0);
Host.Mouse(dummy.position - Camera.main.transform.position);
Host.Press("Fire1");
// Unity's null check on ground turns true once that ground is destroyed.
var beaten = RunUntil(() => !ground);
Host.Step();
Console.WriteLine($"Beaten in practice after {beaten:0.0} s: ground rebuilt {polygon.GetChild(0) != ground}, dummies awake " +
    $"{polygon.GetChild(0).Cast<Transform>().Count(t => t.GetComponent<Enemy>() && t.GetComponent<Enemy>().chasing)}, player at {player.transform.position} " +
    $"{player.hitpoint}/{player.maxHitpoint} hp, game-over panel {Active("GameOverPanel")}");

// The player walks past the dummies into the lobby teleport.
Walk(new Vector3(95, player.transform.position.y), () => false, 0.3f);
Walk(new Vector3(95, 10), () => false, 0.3f);
// The lobby is at x -100, so a negative x shows the teleport happened.
Walk(Object.FindObjectsOfType<Transform>().First(t => t.name == "LobbyTeleport").position, () => player.transform.position.x < 0);
Console.WriteLine($"Lobby teleport: player at {player.transform.position}, {player.hitpoint}/{player.maxHitpoint} hp");

// Play again: a new run with the player ready, and a shot in it.
GameScene.PlayButton.onClick.Invoke();
Console.WriteLine($"Play pressed: menu {Active("MenuPanel")}, player active {player.gameObject.activeSelf}, {player.hitpoint}/{player.maxHitpoint} hp");
RunUntil(() => generator.Floor == 1);
PrintFloor();
var ammo = Text("AmmoAmount");
Host.Press("Fire1");
Host.Step();
Console.WriteLine($"A shot with the {Gun().name}: {ammo} -> {Text("AmmoAmount")}, bullets flying {Object.FindObjectsOfType<Projectile>().Length}");

// Prints the room counts by kind, the chests, the waves and boss rooms, the minimap icons and the
// spawn point of the current floor.
void PrintFloor()
{
    var rooms = Rooms();
    // TrimEnd drops every trailing letter found in "LeftRightUpDown": "DeadEndRight(Clone)"
    // becomes "DeadEndRight" and then "DeadEnd", stopping at the lowercase d.
    Console.WriteLine($"Floor {Text("GameLocation")}: " + string.Join(", ", rooms.GroupBy(r => r.name.Replace("(Clone)", "").TrimEnd("LeftRightUpDown".ToCharArray()))
        .Select(g => $"{g.Count()} {g.Key}")));
    Console.WriteLine($"  chests {rooms.Count(r => r.transform.Cast<Transform>().Any(c => c.name.StartsWith("Chest")))}, " +
        $"waves rooms {rooms.Count(r => r.GetComponent<RoomEnemySpawner>().WavesRoom)}, boss rooms {rooms.Count(r => r.GetComponent<RoomEnemySpawner>().BossPrefab)}");
    // The last child of each minimap room is Icon, and its child 0 is Icon2; only set sprites are
    // listed by name.
    var icons = rooms.Select(r => r.RoomInUI.transform.GetChild(r.RoomInUI.transform.childCount - 1)).SelectMany(i => new[] { i, i.GetChild(0) })
        .Select(i => i.GetComponent<UnityEngine.UI.Image>().sprite).Where(s => s != null).Select(s => s.name);
    Console.WriteLine($"  minimap: {Object.FindObjectsOfType<UIRoom>().Length} rooms, icons: {string.Join(" ", icons.OrderBy(n => n))}");
    var spawn = rooms.First(r => r.name.StartsWith("StartRoom")).transform.GetChild(3);
    Console.WriteLine($"  player at {player.transform.position}, spawn point {spawn.position}; music {Music()}");
}

// The Unity bool check in Where drops children with no Room component.
System.Collections.Generic.List<Room> Rooms() => generator.GenerationStart.Cast<Transform>().Select(t => t.GetComponent<Room>()).Where(r => r).ToList();
string Text(string name) => Object.FindObjectsOfType<TMPro.TextMeshProUGUI>().First(t => t.name == name).text;
string Music() => Object.FindObjectOfType<MusicManager>().GetComponent<AudioSource>().clip.name;
// FindObjectsOfType lists only active objects by default, so this tells whether an object with
// that name is active.
bool Active(string name) => Object.FindObjectsOfType<Transform>().Any(t => t.name == name);
UnityEngine.UI.Button Button(string name) => Object.FindObjectsOfType<UnityEngine.UI.Button>().First(b => b.name == name);
// The hands child is found by the HandsId of the selected slot, so slot indices map to children 0,
// 2 and 3.
Transform Gun() => GameScene.Hands.transform.GetChild(GameScene.Hands.Weapon[GameScene.Hands.SelectedGun].HandsId);
// Reads the Close bool on the room's first door.
bool Doors(Room r) => r.transform.GetChild(5).GetChild(0).GetComponent<Animator>().GetBool("Close");

// Each step counts as 0.02 s, so the default 60 s limit allows 3000 steps before a
// TimeoutException; a condition already true returns 0.
float RunUntil(Func<bool> done, float limit = 60)
{
    int frames = 0;
    while (!done() && frames++ < limit / 0.02f) Host.Step();
    if (!done()) throw new TimeoutException("the run did not get there in " + limit + " s");
    return frames * 0.02f;
}

// Holds the axes toward target (each let go within reach of it) until done or there.
float Walk(Vector3 target, Func<bool> done, float reach = 0)
{
    var time = RunUntil(() =>
    {
        var d = target - player.transform.position;
        Host.Axis("Horizontal", Math.Abs(d.x) <= Math.Max(reach, 0.1f) ? 0 : Math.Sign(d.x));
        Host.Axis("Vertical", Math.Abs(d.y) <= Math.Max(reach, 0.1f) ? 0 : Math.Sign(d.y));
        return done() || reach > 0 && Math.Abs(d.x) <= reach && Math.Abs(d.y) <= reach;
    });
    Host.Axis("Horizontal", 0);
    Host.Axis("Vertical", 0);
    return time;
}
