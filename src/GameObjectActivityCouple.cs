using UnityEngine;

/// <summary>
/// Pairs a GameObject with a rewindable boolean that represents its activity
/// </summary>
public struct GameObjectActivityCouple
{
    public GameObject GameObject;

    public Rewindable<bool> ActivityHistory;

    /// <summary>
    /// Stores both arguments exactly as given; neither is checked for null here.
    /// </summary>
    public GameObjectActivityCouple(GameObject inGameObject, Rewindable<bool> inHistory)
    {
        GameObject = inGameObject;
        ActivityHistory = inHistory;
    }
}
