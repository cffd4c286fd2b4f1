// The start: stands in for the Unity player and its scenes. Builds the scenes the game loads, loads the boot
// scene, and runs frames at 60 a second as the lines read from standard input say. The game's log is printed.
using System.Globalization;
using System.Reflection;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public const float FRAME_TIME = 1f / 60f;
    public const string BOOT_SCENE = "AdMaker";

    public static int Main(string[] args)
    {
        string level = args.Length == 2 && args[0] == "--level" ? args[1] : null;
        RegisterScenes(level);
        SceneManager.LoadScene(level ?? BOOT_SCENE);
        EngineLoop.Frame(FRAME_TIME);

        string line;
        while (!EngineLoop.QuitRequested && (line = System.Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "" || line.StartsWith("#")) continue;
            System.Console.WriteLine("> " + line);
            if (!Run(line))
            {
                System.Console.WriteLine("Unknown input: " + line);
            }
        }
        if (EngineLoop.QuitRequested) System.Console.WriteLine("The game quit.");
        return 0;
    }

    /// <summary>Registers the boot scene and, for a level played directly, that level with an AutoSystemLoader.</summary>
    public static void RegisterScenes(string level = null)
    {
        SceneManager.RegisterBuilder(BOOT_SCENE, () =>
        {
            Object.Instantiate(AssetFiles.Load("MenuCanvas"));
            Object.Instantiate(AssetFiles.Load("Systems"));
        });
        if (level != null)
        {
            SceneManager.RegisterBuilder(level, () => new GameObject("AutoSystemLoader", typeof(AutoSystemLoader)));
        }
    }

    /// <summary>Runs one input line; false if it is not understood.</summary>
    public static bool Run(string line)
    {
        string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "frames" when words.Length == 2 && int.TryParse(words[1], out int count):
                for (int i = 0; i < count && !EngineLoop.QuitRequested; i++) EngineLoop.Frame(FRAME_TIME);
                return true;
            case "screen" when words.Length == 1:
                System.Console.Write(CanvasText.Describe());
                return true;
            case "press" when words.Length == 3:
                return SetAction(words[1], words[2], "1");
            case "release" when words.Length == 3:
                return SetAction(words[1], words[2], "0");
            case "axis" when words.Length == 4:
                return SetAction(words[1], words[2], words[3]);
            default:
                return false;
        }
    }

    // Sets a Rewired player's action, named as in RewiredConsts.Action, to a value (1 pressed, 0 released).
    private static bool SetAction(string player, string action, string value)
    {
        FieldInfo id = typeof(RewiredConsts.Action).GetField(action);
        if (id == null || !int.TryParse(player, out int playerId) || playerId < 0 || playerId > RewiredConsts.Player.KEYBOARD_PLAYER
            || !float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float amount))
        {
            return false;
        }
        ReInput.players.GetPlayer(playerId).SetValue((int)id.GetValue(null), amount);
        return true;
    }
}
