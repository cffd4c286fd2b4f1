/// <summary>
/// The settings kept between plays. PlayerPrefsUtility loads them at boot and saves them.
/// </summary>
public class SaveData : Singleton<SaveData>
{
    public bool XInputEnabled;
    public bool ShowFps;
    public bool ShowPlayerTags = true;
    public float ScreenShakeStrength = 1.0f;
}
