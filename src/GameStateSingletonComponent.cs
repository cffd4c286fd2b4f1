using UnityEngine;

/// <summary>
/// The game's settings and whether it is paused. The saved settings are loaded when it wakes.
/// </summary>
public class GameStateSingletonComponent : MonoSingleton<GameStateSingletonComponent>
{
    public GameVersion GameVersion;
    public RuntimePlatform Platform;
    public bool IsPaused;
    public bool UseXInput;
    public bool UseXInputChanged;
    public bool ShowFps;
    public bool ShowPlayerTags;
    public float ScreenShakeStrength;

    protected override void Awake()
    {
        base.Awake();

        Platform = Application.platform;

        PlayerPrefsUtility.LoadData();
        UseXInput = SaveData.Instance.XInputEnabled;
        ShowFps = SaveData.Instance.ShowFps;
        ShowPlayerTags = SaveData.Instance.ShowPlayerTags;
        ScreenShakeStrength = SaveData.Instance.ScreenShakeStrength;
    }
}
