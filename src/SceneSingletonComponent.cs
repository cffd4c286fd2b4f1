using System.Collections.Generic;

/// <summary>
/// The scenes waiting to be loaded.
/// </summary>
public class SceneSingletonComponent : MonoSingleton<SceneSingletonComponent>
{
    public Queue<string> SceneQueue = new Queue<string>();

    public void QueueNewScene(string sceneName)
    {
        CustomLogger.LogDebug($"Scene {sceneName} queued.");
        SceneQueue.Enqueue(sceneName);
    }
}
