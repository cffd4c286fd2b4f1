/// <summary>
/// The players waiting to be spawned.
/// </summary>
public class SpawnQueueSingletonComponent : MonoSingleton<SpawnQueueSingletonComponent>
{
}
