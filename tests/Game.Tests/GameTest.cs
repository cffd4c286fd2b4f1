using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test from an empty world, as a fresh start of the game would: the engine is emptied and the
/// game's static state is set back as when the player loads, then the scenes are registered as the host does.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// This is static, so it persists across tests in the process. It holds the first value seen
    /// for each field.
    /// </summary>
    private static readonly Dictionary<FieldInfo, object> _firstValues = new Dictionary<FieldInfo, object>();

    private readonly string _level;

    protected GameTest(string level = null)
    {
        _level = level;
        // Each test gets its own preferences file, so nothing one test saves is read by another.
        // Dispose deletes the file.
        PlayerPrefs.FilePath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-test-prefs-" + Guid.NewGuid() + ".json");
        Restart();
    }

    public void Dispose()
    {
        System.IO.File.Delete(PlayerPrefs.FilePath);
    }

    /// <summary>Empties the world as if the game were started again; saved preferences stay.</summary>
    protected void Restart()
    {
        EngineLoop.Reset();
        foreach (Type type in typeof(Player).Assembly.GetTypes())
        {
            // Statics on Singleton<T> and MonoSingleton<T> live on the closed base type.
            // DeclaredOnly on the derived type would not reach them.
            Type singleton = type.BaseType;
            if (singleton != null && singleton.IsGenericType
                && (singleton.GetGenericTypeDefinition() == typeof(Singleton<>) || singleton.GetGenericTypeDefinition() == typeof(MonoSingleton<>)))
            {
                ForgetStatics(singleton);
            }
            // The static fields of an open generic type cannot be read or set, so those types are
            // skipped.
            if (!type.IsGenericTypeDefinition)
            {
                ForgetStatics(type);
            }
        }
        Program.RegisterScenes(_level);
        // CPUs and spawns choose at random: each test's run repeats
        UnityEngine.Random.InitState(1);
    }

    // Sets the type's static fields back to the values their initializers gave them, as a new start of the player
    // does. A type initializer runs once in a process, so each field's first value is kept from the first restart.
    private static void ForgetStatics(Type type)
    {
        foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
        {
            // Readonly and const fields keep the value their initializer gave and are never set
            // here.
            if (field.IsInitOnly || field.IsLiteral) continue;
            if (!_firstValues.TryGetValue(field, out object first))
            {
                // Reading a static field runs its type initializer first, so the stored value is
                // the one the initializer set.
                _firstValues[field] = first = field.GetValue(null);
            }
            field.SetValue(null, first);
        }
    }

    protected static void Boot(string scene = Program.BOOT_SCENE)
    {
        SceneManager.LoadScene(scene);
        // A loaded scene is only in place on the next frame.
        Frames(1);
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++) EngineLoop.Frame(Program.FRAME_TIME);
    }

    /// <summary>Runs frames and returns what the game logged meanwhile.</summary>
    protected static string FramesLogged(int count)
    {
        return Logged(() => Frames(count));
    }

    /// <summary>Runs the action and returns what the game logged meanwhile.</summary>
    protected static string Logged(Action action)
    {
        System.IO.TextWriter standardOutput = System.Console.Out;
        var log = new System.IO.StringWriter();
        System.Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            // Console.Out is put back even when the action throws. Otherwise later tests would
            // write into this log.
            System.Console.SetOut(standardOutput);
        }
        return log.ToString();
    }

    protected static T Instance<T>() where T : MonoSingleton<T>
    {
        return MonoSingleton<T>.Instance;
    }

    /// <summary>Presses an action on a player's pad for one frame, as the host's press and release lines do.</summary>
    protected static void Press(string action, int player = 0)
    {
        // A press spends two frames: one held and one released. Frame counts in the tests include
        // them.
        Assert.True(Program.Run($"press {player} {action}"));
        Frames(1);
        Assert.True(Program.Run($"release {player} {action}"));
        Frames(1);
    }

    protected static T Menu<T>() where T : Norrinex.UI.MenuController
    {
        return (T)Instance<UIStateSingletonComponent>().AllMenus[typeof(T)];
    }

    // Boots the game; in the lobby pads 0 to humans - 1 join and ready, CPUs join, Start loads the first arena and
    // a button starts the match.
    protected static void StartMatch(int cpus, int humans = 1)
    {
        Boot();
        Press("CONFIRM");
        // These 120 frames cover the title before the next confirm is taken.
        Frames(120);
        Press("CONFIRM");
        Press("CONFIRM");
        for (int pad = 0; pad < humans; pad++)
        {
            for (int i = 0; i < 3; i++)
            {
                Press("CONFIRM", pad);
            }
        }
        for (int i = 0; i < cpus; i++)
        {
            // CPUs are added from pad 1.
            Press("ADD_CPU", 1);
        }
        Press("START", 1);
        // After Start, the arena needs 50 frames to load before the button that starts the match.
        Frames(50);
        Press("JUMP", 1);
        Assert.Equal(GameState.StartingSequence, Instance<MatchSingletonComponent>().CurrentGameState);
    }

    // Runs until Ready-Set-Go is over and the round is played.
    protected static void Go()
    {
        // Ready-Set-Go takes fewer than 130 frames.
        Frames(130);
        Assert.Equal(GameState.Playing, Instance<MatchSingletonComponent>().CurrentGameState);
    }
}
