using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads the scenes queued in SceneSingletonComponent, one at a time, and tells the game about it: the level
/// events, and for a scene that holds an arena, the arena in MatchSingletonComponent.CurrentArena. When
/// ShouldLoadMainMenu is set it loads the boot scene instead and shows its main menu.
/// </summary>
public class SceneSystem : IGameSystem
{
    private const string BOOT_SCENE = "AdMaker";

    private SceneSingletonComponent _scenes;
    private MatchSingletonComponent _match;
    private bool _loading;
    private bool _loadingMainMenu;

    public void Initialize()
    {
        _scenes = MonoSingleton<SceneSingletonComponent>.Instance;
        _match = MonoSingleton<MatchSingletonComponent>.Instance;
        SceneManager.sceneLoaded += SceneLoaded;
    }

    public void Tick()
    {
        if (_loading)
        {
            return;
        }

        if (_scenes.ShouldLoadMainMenu)
        {
            _scenes.ShouldLoadMainMenu = false;
            _loadingMainMenu = true;
            Load(BOOT_SCENE);
        }
        else if (_scenes.SceneQueue.Count > 0)
        {
            Load(_scenes.SceneQueue.Dequeue());
        }
    }

    private void Load(string sceneName)
    {
        CustomLogger.LogDebug($"Loading scene {sceneName}.");
        _loading = true;
        Singleton<EventManager>.Instance.Broadcast(new LevelLoadStartEvent());
        Singleton<EventManager>.Instance.Broadcast(new UnloadingLevelEvent());
        SceneManager.LoadScene(sceneName);
    }

    private void SceneLoaded(Scene scene, LoadSceneMode mode)
    {
        _loading = false;
        _match.CurrentArena = Object.FindObjectOfType<Arena>();
        Singleton<EventManager>.Instance.Broadcast(new LevelLoadCompleteEvent());

        if (_match.CurrentArena != null)
        {
            CustomLogger.LogDebug($"Arena {scene.name} loaded.");
            Singleton<EventManager>.Instance.Broadcast(new ArenaLoadCompleteEvent());
        }

        if (_loadingMainMenu)
        {
            _loadingMainMenu = false;
            Singleton<EventManager>.Instance.Broadcast(new ShowMainMenuEvent());
        }
    }
}
