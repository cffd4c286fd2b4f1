/*
 * Checks the pause menu, the settings menus and the kept game options by pressing buttons on given
 * controllers and reading back time scale, mixer parameters, menu flags and game-state values.
 * PauseAMatch and OpenSettingsFromTheStartMenu are the two entry points. Choose moves down a given
 * number of items and confirms, so positions count from the top. In the pause menu these are 0
 * resume, 1 controls, 2 settings, 3 end match, 4 main menu; in the settings hub, 0 audio, 1 video,
 * 2 controls, 3 game. Mixer reads parameters from the loaded "MasterMixer" asset. Tests of kept
 * settings call Restart then Boot and expect the changed values back.
 */
using Norrinex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PauseTests : GameTest
{
    private static MatchSingletonComponent Match
    {
        get { return Instance<MatchSingletonComponent>(); }
    }

    private static float Mixer(string parameter)
    {
        ((AudioMixer)AssetFiles.Load("MasterMixer")).GetFloat(parameter, out float value);
        return value;
    }

    /// <summary>
    /// The player argument picks the pressing controller; zero downs confirms the item selected
    /// when the menu opens, which is the top one.
    /// </summary>
    private static void Choose(int downs, int player = 0)
    {
        for (int i = 0; i < downs; i++)
        {
            Press("MENU_DOWN", player);
        }
        Press("CONFIRM", player);
    }

    private static void PauseAMatch()
    {
        StartMatch(1);
        Go();
        // Pausing from controller 3 makes that controller the authority input, as the first test
        // asserts.
        Press("PAUSE", 3);
        Assert.True(Menu<PauseMenu>().Enabled);
    }

    private static TextMeshProUGUI FpsText()
    {
        return Object.FindObjectOfType<FpsCounter>().GetComponent<TextMeshProUGUI>();
    }

    // Boots to the start menu and opens its settings
    private static void OpenSettingsFromTheStartMenu()
    {
        // Follows the same path to the start menu as MenuTests, then one MENU_DOWN selects
        // Settings.
        Boot();
        Press("CONFIRM");
        Frames(120);
        Press("CONFIRM");
        Choose(1);
        Assert.True(Menu<SettingsParentMenu>().Enabled);
    }

    [Fact]
    public void PauseStopsTimeAndTheGameplaySoundUntilBackOrResume()
    {
        PauseAMatch();
        Assert.Same(Instance<InputSingletonComponent>().ControllerStates[3], Instance<UIStateSingletonComponent>().AuthorityInput);
        Assert.Equal(0f, Time.timeScale);
        // While paused, GameplayVolume sits at -80; resuming puts it back to 0.
        Assert.Equal(-80f, Mixer("GameplayVolume"));
        float roundTime = Match.RoundDuration;
        Frames(30);
        // RoundDuration does not change across 30 paused frames, because time scale is 0.
        Assert.Equal(roundTime, Match.RoundDuration);
        // PAUSE from another controller while paused keeps the menu open instead of toggling it
        // off.
        Press("PAUSE", 1);
        Assert.True(Menu<PauseMenu>().Enabled);

        Press("BACK", 3);
        Assert.False(Menu<PauseMenu>().Enabled);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0f, Mixer("GameplayVolume"));
        Frames(30);
        Assert.True(Match.RoundDuration > roundTime);

        Press("PAUSE", 2);
        // Choose(0, 2) confirms the top item, Resume, from controller 2.
        Choose(0, 2);
        Assert.False(Menu<PauseMenu>().Enabled);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(GameState.Playing, Match.CurrentGameState);
    }

    [Fact]
    public void PauseOpensTheControlsAndTheSettingsAndComesBackToThem()
    {
        PauseAMatch();
        Choose(1, 3);
        Assert.True(Menu<Controls>().Enabled);
        Press("BACK", 3);
        Assert.True(Menu<PauseMenu>().Enabled);

        Choose(2, 3);
        Assert.True(Menu<SettingsParentMenu>().Enabled);
        Press("BACK", 3);
        Assert.True(Menu<PauseMenu>().Enabled);
        // Time scale is still 0 after coming back from the sub menus, so the match stays paused.
        Assert.Equal(0f, Time.timeScale);
    }

    [Fact]
    public void TheShowPauseMenuEventPausesAndConfirmWithNothingSelectedDoesNothing()
    {
        StartMatch(1);
        Go();
        Singleton<EventManager>.Instance.Broadcast(new ShowPauseMenuEvent());
        Assert.True(Menu<PauseMenu>().Enabled);
        Assert.Equal(GameState.PauseMenu, Match.CurrentGameState);

        Instance<UIStateSingletonComponent>().AuthorityInput = Instance<InputSingletonComponent>().ControllerStates[0];
        Frames(1);
        // With controller 0 as authority and the selection cleared, the next CONFIRM arrives with
        // nothing selected.
        UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
        // Press and release are sent separately so two frames run with CONFIRM held; the text
        // logged over those frames must contain no "Exception".
        Assert.True(Program.Run("press 0 CONFIRM"));
        Assert.DoesNotContain("Exception", FramesLogged(2));
        Assert.True(Program.Run("release 0 CONFIRM"));
        Assert.True(Menu<PauseMenu>().Enabled);
    }

    [Fact]
    public void EndMatchAsksThenDestroysEveryCarAndMakesThisTheLastRound()
    {
        PauseAMatch();
        Choose(3, 3);
        Assert.True(Menu<DialogMenu>().Enabled);
        // MENU_LEFT moves to the dialog's positive button; confirming it ends the match.
        Press("MENU_LEFT", 3);
        Press("CONFIRM", 3);

        Frames(2);
        Assert.All(Instance<PlayerStateSingletonComponent>().Players, player => Assert.True(player.IsDead));
        // RoundsPerMatch becomes 1, which makes this round the last, and 250 frames later the
        // scoreboard shows.
        Assert.Equal(1, Match.RoundsPerMatch);
        Assert.Equal(0f, Mixer("GameplayVolume"));
        Frames(250);
        Assert.True(Menu<Scoreboard>().Enabled);
    }

    [Fact]
    public void MainMenuAsksThenClearsThePlayersAndReturnsToTheStartMenu()
    {
        var exits = new System.Collections.Generic.List<ExitToMainMenuEvent>();
        Singleton<EventManager>.Instance.Subscribe<ExitToMainMenuEvent>(exits.Add);
        PauseAMatch();
        // On the first pass Choose opens the dialog and the raw CONFIRM takes its default negative
        // button, so the pause menu returns and no ExitToMainMenuEvent is sent.
        Choose(4, 3);
        Assert.True(Program.Run("press 3 CONFIRM"));
        Assert.DoesNotContain("Exception", FramesLogged(2));
        Assert.True(Program.Run("release 3 CONFIRM"));
        Assert.True(Menu<PauseMenu>().Enabled);
        Assert.Empty(exits);

        Choose(4, 3);
        // On the second pass the positive button is chosen, which sends exactly one exit event.
        Press("MENU_LEFT", 3);
        Press("CONFIRM", 3);
        Frames(2);
        Assert.Single(exits);
        Assert.Empty(Instance<PlayerStateSingletonComponent>().Players);
        Assert.Equal("AdMaker", SceneManager.GetActiveScene().name);
        Assert.Null(Match.CurrentArena);
        Assert.True(Menu<StartMenu>().Enabled);
        // Exactly one UIStateSingletonComponent and one GameSystemRunner must exist after the
        // return, so going back must not create a second set.
        Assert.Single(Object.FindObjectsOfType<UIStateSingletonComponent>());
        Assert.Single(Object.FindObjectsOfType<GameSystemRunner>());
    }

    [Fact]
    public void TheSettingsHubOpensEachSettingsMenuAndBackReturnsToTheStartMenu()
    {
        OpenSettingsFromTheStartMenu();
        Choose(0);
        Assert.True(Menu<AudioSettingsMenu>().Enabled);
        Press("BACK");
        // Choose(2) after returning from Video reaches ControlsSettingsMenu, which only holds if
        // the hub's selection is back at the top after each BACK.
        Choose(1);
        Assert.True(Menu<VideoSettingsMenu>().Enabled);
        Press("BACK");
        Choose(2);
        Assert.True(Menu<ControlsSettingsMenu>().Enabled);
        Press("BACK");
        Choose(3);
        Assert.True(Menu<GameSettingsMenu>().Enabled);
        Press("BACK");
        Assert.True(Menu<SettingsParentMenu>().Enabled);
        Press("BACK");
        Assert.True(Menu<StartMenu>().Enabled);
    }

    [Fact]
    public void TheVideoMenuSwitchesTheDisplayModeAndTheMatchResumesWithItsSound()
    {
        PauseAMatch();
        // Records the starting display mode so the test works from either mode and expects the
        // opposite after one CONFIRM.
        bool fullScreen = Screen.fullScreen;
        Choose(2, 3);
        // Pause item 2 opens settings, and hub item 1 opens the video menu.
        Choose(1, 3);
        TextMeshProUGUI mode = Menu<VideoSettingsMenu>().GetComponentInChildren<TextMeshProUGUI>();
        Assert.Equal(fullScreen ? "Fullscreen" : "Windowed", mode.text);
        Press("CONFIRM", 3);
        Assert.Equal(!fullScreen, Screen.fullScreen);
        Assert.Equal(fullScreen ? "Windowed" : "Fullscreen", mode.text);

        Press("BACK", 3);
        Assert.True(Menu<SettingsParentMenu>().Enabled);
        Press("BACK", 3);
        // Two BACKs reach the pause menu; resuming there must restore both time scale and gameplay
        // volume.
        Choose(0, 3);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(0f, Mixer("GameplayVolume"));
    }

    [Fact]
    public void AudioSlidersStepTheMixerVolumesAndTheTogglesMuteThem()
    {
        OpenSettingsFromTheStartMenu();
        Choose(0);
        // Two MENU_LEFTs from 0 give -4, so one step is 2; the mute toggle below sets -80, and
        // confirming it again restores -4.
        Press("MENU_LEFT");
        Press("MENU_LEFT");
        Assert.Equal(-4f, Mixer("MusicVolume"), 3);
        Choose(1);
        Assert.Equal(-80f, Mixer("MusicVolume"));
        Choose(0);
        Assert.Equal(-4f, Mixer("MusicVolume"), 3);

        Press("MENU_DOWN");
        // Ten steps left bottom out the SFX slider, which the mixer reads as -80; one step right
        // from there gives -18.
        for (int i = 0; i < 10; i++)
        {
            Press("MENU_LEFT");
        }
        Assert.Equal(-80f, Mixer("SFXVolume"));
        Press("MENU_RIGHT");
        Assert.Equal(-18f, Mixer("SFXVolume"), 3);
    }

    [Fact]
    public void AudioSlidersStartAtTheMixerVolumes()
    {
        var mixer = (AudioMixer)AssetFiles.Load("MasterMixer");
        // The mixer is set before the menu opens, so the sliders must start from it: -10 less one
        // step is -12, and one step up from -80 is -18. The two MENU_DOWNs pass the music mute
        // toggle to reach the SFX slider.
        mixer.SetFloat("MusicVolume", -10f);
        mixer.SetFloat("SFXVolume", -80f);
        OpenSettingsFromTheStartMenu();
        Choose(0);
        Press("MENU_LEFT");
        Assert.Equal(-12f, Mixer("MusicVolume"), 3);
        Press("MENU_DOWN");
        Press("MENU_DOWN");
        Press("MENU_RIGHT");
        Assert.Equal(-18f, Mixer("SFXVolume"), 3);
    }

    [Fact]
    public void GameSettingsSetTheGameStateAndAreKeptForTheNextStart()
    {
        OpenSettingsFromTheStartMenu();
        // Reads the starting values first so the test passes whatever the settings were before.
        bool fps = Instance<GameStateSingletonComponent>().ShowFps;
        bool tags = Instance<GameStateSingletonComponent>().ShowPlayerTags;
        Frames(1);
        Assert.Equal(fps, FpsText().enabled);
        Choose(3);
        // Game settings item 1 toggles ShowFps; the second argument makes controller 8 the one
        // pressing.
        Choose(1, 8);
        Assert.Equal(!fps, Instance<GameStateSingletonComponent>().ShowFps);
        Choose(1);
        Assert.Equal(!tags, Instance<GameStateSingletonComponent>().ShowPlayerTags);
        Press("MENU_DOWN");
        // Two steps left are expected to leave ScreenShakeStrength at 0.8.
        Press("MENU_LEFT");
        Press("MENU_LEFT");
        Assert.Equal(0.8f, Instance<GameStateSingletonComponent>().ScreenShakeStrength, 3);

        Assert.Equal(!fps, FpsText().enabled);
        // With the counter shown, its text is expected to read "60 FPS".
        Assert.Equal("60 FPS", FpsText().text);

        // Restart then Boot starts the game again, and every value changed above must come back.
        Restart();
        Boot();
        Assert.Equal(0.8f, Instance<GameStateSingletonComponent>().ScreenShakeStrength, 3);
        Assert.Equal(!fps, Instance<GameStateSingletonComponent>().ShowFps);
        Assert.Equal(!fps, FpsText().enabled);
        Assert.Equal(!tags, Instance<GameStateSingletonComponent>().ShowPlayerTags);
    }

    [Fact]
    public void TheXInputToggleRebuildsTheControllersAndIsKept()
    {
        OpenSettingsFromTheStartMenu();
        Choose(2);
        // Kept so a reference comparison can show that the controllers' input behaviour was
        // replaced, not changed in place.
        Norrinex.InputBehavior before = Instance<InputSingletonComponent>().ControllerStates[0].InputBehavior;
        // One MENU_UP from the top selects the XInput toggle.
        Press("MENU_UP");
        Press("CONFIRM");
        Assert.True(Instance<GameStateSingletonComponent>().UseXInput);
        Assert.NotSame(before, Instance<InputSingletonComponent>().ControllerStates[0].InputBehavior);

        Restart();
        Boot();
        Assert.True(Instance<GameStateSingletonComponent>().UseXInput);
    }

    [Fact]
    public void TheControlsScreenSwitchesBetweenPadAndKeyboard()
    {
        Boot();
        Press("CONFIRM");
        Frames(120);
        Press("CONFIRM");
        Choose(2);
        Assert.True(Menu<Controls>().Enabled);
        Press("MENU_RIGHT");
        // CanvasText.Describe gives the on-screen text, and the keyboard view adds
        // "[DisplayingKeyboard]" to the Controls entry.
        Assert.Contains("Controls [DisplayingKeyboard]", CanvasText.Describe());
        Press("MENU_LEFT");
        Assert.DoesNotContain("[DisplayingKeyboard]", CanvasText.Describe());
        Press("BACK");
        Assert.True(Menu<StartMenu>().Enabled);
    }

    [Fact]
    public void ThePauseButtonTogglesTimeAndShowsWhatItWillDo()
    {
        Boot();
        GameObject button = Object.Instantiate(AssetFiles.Load("PauseButton") as GameObject);
        Frames(1);
        Text label = button.GetComponentInChildren<Text>();
        // After Boot and one frame with the button, time scale is 0 and the label names the action
        // a click would take, "Resume".
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("Resume", label.text);

        button.GetComponent<PauseButtonManager>().TogglePause();
        Frames(1);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Instance<GameStateSingletonComponent>().IsPaused);
        Assert.Equal("Pause", label.text);
        button.GetComponent<PauseButtonManager>().TogglePause();
        // This toggle is checked without running a frame, so TogglePause sets the time scale at
        // once.
        Assert.Equal(0f, Time.timeScale);
    }
}
