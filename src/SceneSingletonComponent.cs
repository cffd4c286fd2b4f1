using System.Collections.Generic;

/// <summary>
/// The levels a match is played in, the one being played, and the scenes waiting to be loaded.
/// </summary>
public class SceneSingletonComponent : MonoSingleton<SceneSingletonComponent>
{
    public SceneEntry[] ActiveScenes;
    public int CurrentSceneIndex;
    public Queue<string> SceneQueue = new Queue<string>();
    public bool ShouldLoadMainMenu;
    public bool ThanksForPlayingComplete;

    public void QueueNewScene(string sceneName)
    {
        CustomLogger.LogDebug($"Scene {sceneName} queued.");
        SceneQueue.Enqueue(sceneName);
    }
}

/// <summary>
/// A level: the name of its scene and the name players see.
/// </summary>
[System.Serializable]
public class SceneEntry
{
    public string LevelId;
    public string DisplayName;
}
