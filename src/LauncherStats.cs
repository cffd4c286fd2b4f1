using UnityEngine;

/// <summary>
/// What a launcher did this frame, for its audio: released its arm, reset it, or upgraded its barrel.
/// </summary>
public class LauncherStats : MonoBehaviour
{
    public bool Release;
    public bool Reset;
    public bool Upgraded;
}
