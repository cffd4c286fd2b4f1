/// <summary>
/// Base of the plain systems: the one instance is created the first time it is asked for.
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T _instance;

    public static T Instance
    {
        get { return _instance ?? (_instance = new T()); }
    }
}
