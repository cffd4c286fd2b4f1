// The start: stands in for the Unity player and its scenes. Builds the scenes the game loads, loads the boot
// scene, and runs frames at 60 a second as the lines read from standard input say. The game's log is printed.
using System.Globalization;
using System.Linq;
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

    /// <summary>
    /// Registers the boot scene and each level of the level list, whose scene is its arena prefab. A level played
    /// directly also holds an AutoSystemLoader, as a level scene does in the editor.
    /// </summary>
    public static void RegisterScenes(string level = null)
    {
        SceneManager.RegisterBuilder(BOOT_SCENE, () =>
        {
            foreach (string name in new[] { "MenuCanvas", "Systems", "MusicAudio" })
            {
                Object.Instantiate(AssetFiles.Load(name)).name = name;
            }
        });
        var arenas = new System.Collections.Generic.Dictionary<string, System.Action>();
        GameObject systems = (GameObject)AssetFiles.Load("Systems");
        foreach (SceneEntry entry in systems.GetComponent<SceneSingletonComponent>().ActiveScenes)
        {
            string levelId = entry.LevelId;
            arenas[levelId] = () => Object.Instantiate(AssetFiles.Load(levelId)).name = levelId;
            SceneManager.RegisterBuilder(levelId, arenas[levelId]);
        }
        if (level != null)
        {
            arenas.TryGetValue(level, out System.Action buildLevel);
            SceneManager.RegisterBuilder(level, () =>
            {
                buildLevel?.Invoke();
                new GameObject("AutoSystemLoader", typeof(AutoSystemLoader));
            });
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
            case "keydown" when words.Length == 2:
            case "keyup" when words.Length == 2:
                if (!System.Enum.TryParse(words[1], out KeyCode key)) return false;
                Input.SetKey(key, words[0] == "keydown");
                return true;
            case "key" when words.Length == 2:
                return PressKey(words[1]);
            case "type" when words.Length >= 2:
                return InputField.Type(line.Trim().Substring(5));
            case "collide" when words.Length == 3 || words.Length == 4:
                return Collide(FindObject(words[1]), FindObject(words[2]), words.Length == 4 ? words[3] : "10");
            case "inspect" when words.Length >= 2:
                return Inspect(FindObject(string.Join(" ", words.Skip(1))));
            default:
                return false;
        }
    }

    // Presses a keyboard key, named as in KeyCode, for one frame: it goes down in the next frame and up in the one after.
    private static bool PressKey(string name)
    {
        if (!System.Enum.TryParse(name, out KeyCode key)) return false;
        Input.SetKey(key, true);
        EngineLoop.Frame(FRAME_TIME);
        Input.SetKey(key, false);
        EngineLoop.Frame(FRAME_TIME);
        return true;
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

    // An active scene object by name, "NAME#N" for the Nth of those sharing the name, or "Root/Child" by path.
    private static GameObject FindObject(string name)
    {
        if (name.Contains('/')) return GameObject.Find(name);
        string[] parts = name.Split('#');
        int index = parts.Length == 2 && int.TryParse(parts[1], out int n) ? n - 1 : 0;
        GameObject[] named = System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name == parts[0]).Select(t => t.gameObject).ToArray();
        return index >= 0 && index < named.Length ? named[index] : null;
    }

    // Delivers the contact of two objects to both as the physics engine would: a trigger if either collider is one,
    // else a collision in which A, moving at SPEED, runs into B where their bounds are nearest, and which ends after
    // the next frame.
    private static bool Collide(GameObject a, GameObject b, string speedText)
    {
        Collider colliderA = a?.GetComponentInChildren<Collider>();
        Collider colliderB = b?.GetComponentInChildren<Collider>();
        if (colliderA == null || colliderB == null || !float.TryParse(speedText, NumberStyles.Float, CultureInfo.InvariantCulture, out float speed))
        {
            return false;
        }
        if (colliderA.isTrigger || colliderB.isTrigger)
        {
            a.SendMessage("OnTriggerEnter", colliderB);
            b.SendMessage("OnTriggerEnter", colliderA);
            return true;
        }
        Vector3 towardsB = (b.transform.position - a.transform.position).normalized;
        Rigidbody bodyA = colliderA.attachedRigidbody;
        Rigidbody bodyB = colliderB.attachedRigidbody;
        if (bodyA != null) bodyA.velocity = towardsB * speed;
        Vector3 relative = (bodyA != null ? bodyA.velocity : Vector3.zero) - (bodyB != null ? bodyB.velocity : Vector3.zero);
        Vector3 point = (colliderA.bounds.ClosestPoint(b.transform.position) + colliderB.bounds.ClosestPoint(a.transform.position)) * 0.5f;
        var collisionA = new Collision { collider = colliderB, relativeVelocity = relative, contacts = new[] { new ContactPoint { point = point, normal = -towardsB } } };
        var collisionB = new Collision { collider = colliderA, relativeVelocity = -relative, contacts = new[] { new ContactPoint { point = point, normal = towardsB } } };
        a.SendMessage("OnCollisionEnter", collisionA);
        b.SendMessage("OnCollisionEnter", collisionB);

        // The two part again after the next frame
        int framesLeft = 2;
        System.Action part = null;
        part = () =>
        {
            if (--framesLeft > 0) return;
            EngineLoop.FrameStarting -= part;
            if (a != null) a.SendMessage("OnCollisionExit", collisionA);
            if (b != null) b.SendMessage("OnCollisionExit", collisionB);
        };
        EngineLoop.FrameStarting += part;
        return true;
    }

    // Prints an object's place and the public fields of its components, as the editor's inspector shows them, with
    // what an engine component shows while playing: whether it plays, and an animator's state in brackets.
    private static bool Inspect(GameObject go)
    {
        if (go == null) return false;
        Transform t = go.transform;
        System.Console.WriteLine($"{go.name} ({go.tag}) {(go.activeInHierarchy ? "active" : "inactive")} at {Show(t.position, 1)} rotation {Show(t.eulerAngles, 1)}");
        foreach (Component component in go.GetComponents<Component>())
        {
            if (component is Transform) continue;
            System.Type type = component.GetType();
            var shown = type.GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => f.Name + " " + Show(f.GetValue(component), 0));
            if (type.Namespace == "UnityEngine")
            {
                PropertyInfo[] playing = type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                shown = shown.Concat(playing.Where(p => p.PropertyType.IsPrimitive).Select(p => p.Name + " " + Show(p.GetValue(component), 0)));
            }
            string state = component is Animator animator && animator.State != "" ? $" [{animator.State}]" : "";
            System.Console.WriteLine($"  {type.Name}{state}: " + string.Join(", ", shown));
        }
        return true;
    }

    private static string Show(object value, int depth)
    {
        switch (value)
        {
            case null:
                return "null";
            case Object unityObject:
                return unityObject == null ? "null" : unityObject.name;
            case string text:
                return "\"" + text + "\"";
            case float number:
                return number.ToString("0.##", CultureInfo.InvariantCulture);
            case System.Collections.IEnumerable items:
                return "[" + string.Join(", ", items.Cast<object>().Select(item => Show(item, depth + 1))) + "]";
        }
        System.Type type = value.GetType();
        if (type.IsPrimitive || type.IsEnum) return System.Convert.ToString(value, CultureInfo.InvariantCulture);
        FieldInfo[] fields = type.GetFields(BindingFlags.Public | BindingFlags.Instance);
        if (type.IsValueType) return "(" + string.Join(", ", fields.Select(f => Show(f.GetValue(value), depth))) + ")";
        if (depth > 0) return type.Name;
        return "{" + string.Join(", ", fields.Select(f => f.Name + " " + Show(f.GetValue(value), depth + 1))) + "}";
    }
}
