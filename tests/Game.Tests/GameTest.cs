using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test from an empty world, as a fresh start of the game would: the engine is emptied and the
/// game's singletons are forgotten, then the scenes are registered as the host registers them.
/// </summary>
public abstract class GameTest
{
    protected GameTest(string level = null)
    {
        EngineLoop.Reset();
        foreach (Type type in typeof(Player).Assembly.GetTypes())
        {
            Type singleton = type.BaseType;
            if (singleton == null || !singleton.IsGenericType) continue;
            Type definition = singleton.GetGenericTypeDefinition();
            if (definition != typeof(Singleton<>) && definition != typeof(MonoSingleton<>)) continue;
            foreach (FieldInfo field in singleton.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
            {
                field.SetValue(null, null);
            }
        }
        Program.RegisterScenes(level);
    }

    protected static void Boot(string scene = Program.BOOT_SCENE)
    {
        SceneManager.LoadScene(scene);
        Frames(1);
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++) EngineLoop.Frame(Program.FRAME_TIME);
    }

    /// <summary>Runs frames and returns what the game logged meanwhile.</summary>
    protected static string FramesLogged(int count)
    {
        System.IO.TextWriter standardOutput = System.Console.Out;
        var log = new System.IO.StringWriter();
        System.Console.SetOut(log);
        try
        {
            Frames(count);
        }
        finally
        {
            System.Console.SetOut(standardOutput);
        }
        return log.ToString();
    }

    protected static T Instance<T>() where T : MonoSingleton<T>
    {
        return MonoSingleton<T>.Instance;
    }
}
