/*
 * Writes the four settings of SaveData.Instance to PlayerPrefs under fixed keys and reads them
 * back, storing booleans as 1 or 0.
 */
using UnityEngine;

/// <summary>
/// Keeps SaveData in PlayerPrefs.
/// </summary>
public static class PlayerPrefsUtility
{
    private const string X_INPUT_ENABLED_KEY = "XInputEnabled";
    private const string SHOW_FPS_KEY = "ShowFps";
    private const string SHOW_PLAYER_TAGS_KEY = "ShowPlayerTags";
    private const string SCREEN_SHAKE_STRENGTH_KEY = "ScreenShakeStrength";

    public static void SaveData()
    {
        SaveData saveData = global::SaveData.Instance;
        PlayerPrefs.SetInt(X_INPUT_ENABLED_KEY, saveData.XInputEnabled ? 1 : 0);
        PlayerPrefs.SetInt(SHOW_FPS_KEY, saveData.ShowFps ? 1 : 0);
        PlayerPrefs.SetInt(SHOW_PLAYER_TAGS_KEY, saveData.ShowPlayerTags ? 1 : 0);
        PlayerPrefs.SetFloat(SCREEN_SHAKE_STRENGTH_KEY, saveData.ScreenShakeStrength);
        // Save writes the preferences to disk at once rather than when the application quits.
        PlayerPrefs.Save();
    }

    public static void LoadData()
    {
        SaveData saveData = global::SaveData.Instance;
        // The in-memory value is the default, so a key never saved leaves its setting unchanged,
        // and a stored int other than 1 reads as false.
        saveData.XInputEnabled = PlayerPrefs.GetInt(X_INPUT_ENABLED_KEY, saveData.XInputEnabled ? 1 : 0) == 1;
        saveData.ShowFps = PlayerPrefs.GetInt(SHOW_FPS_KEY, saveData.ShowFps ? 1 : 0) == 1;
        saveData.ShowPlayerTags = PlayerPrefs.GetInt(SHOW_PLAYER_TAGS_KEY, saveData.ShowPlayerTags ? 1 : 0) == 1;
        saveData.ScreenShakeStrength = PlayerPrefs.GetFloat(SCREEN_SHAKE_STRENGTH_KEY, saveData.ScreenShakeStrength);
    }
}
