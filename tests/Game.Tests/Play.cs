/*
 * Static helpers shared by the tests. Start seeds Random and builds the scene, and Until steps
 * Host frames until a condition holds. Logged captures console output around an action, and the
 * rest look up rooms, texts, music and minimap icons. TakePortal walks the player onto the exit
 * portal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>Drives the scene that GameScene builds through the Host loop.</summary>
static class Play
{
    public static DungeonGenerator Generator => GameScene.Generator;

    public static void Start(int seed = 1)
    {
        Random.InitState(seed);
        GameScene.Build();
        Host.Step();
    }

    /// <summary>Presses Play and runs until the first floor is built.</summary>
    public static void FirstFloor(int seed = 1)
    {
        Start(seed);
        GameScene.PlayButton.onClick.Invoke();
        Until(() => Generator.Floor == 1);
    }

    public static void Until(Func<bool> done, float seconds = 30)
    {
        for (int frame = 0; !done(); frame++)
        {
            // Counts 0.02 s per frame: with the default 30 s, at most 1501 steps run before the
            // throw.
            if (frame * 0.02f > seconds) throw new TimeoutException("not reached in " + seconds + " s");
            Host.Step();
        }
    }

    /// <summary>Runs while collecting what Debug.Log prints.</summary>
    public static string Logged(Action run)
    {
        var console = Console.Out;
        var log = new StringWriter();
        // The previous writer is restored in finally, so a throwing action does not leave Console
        // redirected.
        Console.SetOut(log);
        try { run(); }
        finally { Console.SetOut(console); }
        return log.ToString();
    }

    public static List<Room> Rooms() => Generator.GenerationStart.Cast<Transform>().Select(t => t.GetComponent<Room>()).Where(r => r).ToList();
    public static Room Room(string kind) => Rooms().First(r => r.name.StartsWith(kind));
    public static string Text(string name) => Object.FindObjectsOfType<TextMeshProUGUI>().First(t => t.name == name).text;
    public static AudioClip Music => Object.FindObjectOfType<MusicManager>().GetComponent<AudioSource>().clip;
    /// <summary>
    /// A room's icon is the last child of its minimap entry.
    /// </summary>
    public static Sprite Icon(Room room) => room.RoomInUI.transform.GetChild(room.RoomInUI.transform.childCount - 1).GetComponent<UnityEngine.UI.Image>().sprite;

    public static void TakePortal()
    {
        var (level, floor) = (Generator.DungeonLevel, Generator.Floor);
        GameScene.Player.transform.position = Room("PortalRoom").transform.GetChild(3).position;
        // Ends on a level change, or on a new floor number that is not 0, the value seen while a
        // floor is being rebuilt.
        Until(() => Generator.DungeonLevel != level || Generator.Floor != floor && Generator.Floor != 0);
        // Then waits for the new floor to be built, unless the portal led back to the lobby
        // (DungeonLevel 0).
        Until(() => Generator.Floor != 0 || Generator.DungeonLevel == 0);
    }
}
