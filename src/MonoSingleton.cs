using UnityEngine;

/// <summary>
/// Base of the state holders that live on the boot scene's objects. Instance is set when the component wakes
/// and is never created on demand, so it stays null until the boot scene is loaded. When the boot scene is loaded
/// again, its objects are already kept, and the new copy of the object goes at once.
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        if (Instance != null && Instance != this)
        {
            DestroyImmediate(gameObject);
            return;
        }

        Instance = (T)this;
        DontDestroyOnLoad(gameObject);
    }
}
