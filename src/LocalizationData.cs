/*
 * Holds one language's interface strings as a Unity asset, created from the Data/LanguagePack
 * entry of the asset menu. Each field is one label, and the Inspector headers group the labels by
 * screen. The asset has no lookup logic, so a reader must use the public fields directly.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Data/LanguagePack")]
public class LocalizationData : ScriptableObject
{
    [Header("Main Menu")]
    public string Title;
    public string Social;
    public string Play;
    public string Quit;
    
    [Header("Loading Screen")]
    public string Loading;
    public string PressAnyButton;
    
    [Header("Add Players Menu")]
    public string CarSelect;
    public string Rounds;
    public string ScreenSpaceSteering;
    
    [Header("Win Screen")]
    public string MatchComplete;
    public string Deaths;
    public string PressButtonToContinue;
    
    [Header("Pause Menu")]
    public string Resume;
    public string ReturnToMainMenu;
    public string EndMatch;
    
    [Header("Settings Menu")]
    public string Audio;
    public string Video;
    public string MusicVolume;
    public string SFXVolume;
    
    [Header("Controls Settings Menu")]
    public string XInputOn;
    public string XInputOff;
    
    [Header("Game Settings Menu")]
    public string ShowFps;
    public string ShowPlayerTags;
    public string ScreenShakeStrength;
    
    [Header("Social Menu")]
    public string Discord;
    public string Twitter;
    public string Website;
    
    /// <summary>
    /// The header places these strings under no single screen.
    /// </summary>
    [Header("Multi-Reference")]
    public string Player;
    public string Wins;
    public string Controls;
    public string Game;
    public string Settings;
    public string GoBack;
    
    [Header("Other")]
    public string Ready;
    public string Set;
    public string Go;
    public string NumberOfWins;
}
