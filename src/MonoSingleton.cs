using UnityEngine;

/// <summary>
/// Base of the state holders that live on the boot scene's objects. Instance is set when the component wakes
/// and is never created on demand, so it stays null until the boot scene is loaded.
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        Instance = (T)this;
        DontDestroyOnLoad(gameObject);
    }
}
