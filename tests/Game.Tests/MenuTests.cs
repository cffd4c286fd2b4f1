/*
 * Drives the info screen, start menu, fades and dialogs with simulated button presses and frame
 * steps, then reads back the UI state they leave. The constructor boots each test. Selected reads
 * the label of the event system's current selection, and Blackness reads the alpha of the
 * "Blackout" canvas group, so single assertions cover both navigation and fading. The start menu
 * is always reached the same way: CONFIRM on the info screen, 120 frames for its ready text, then
 * a second CONFIRM. The theory cases route their event subscriptions into one shared counter.
 */
using Norrinex.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Count adds one for each show-menu event heard; the theory expects exactly 1, so a missing or
    /// extra broadcast fails the case.
    /// </summary>
    private int _shownEvents;

    public MenuTests()
    {
        Boot();
    }

    private static string Selected()
    {
        // Throws if nothing is selected or if the selection has no "Image/Text" child with a
        // TextMeshProUGUI.
        return EventSystem.current.currentSelectedGameObject.transform.Find("Image/Text").GetComponent<TMPro.TextMeshProUGUI>().text;
    }

    private static float Blackness()
    {
        // 1 is fully black and 0 fully clear, as the fade tests assert.
        return GameObject.Find("Blackout").GetComponent<CanvasGroup>().alpha;
    }

    private void ShowStartMenu()
    {
        // The first CONFIRM only starts the info screen's wait; the press after the 120 frames is
        // the one that opens the start menu.
        Press("CONFIRM");
        Frames(120);
        Press("CONFIRM");
        Assert.True(Menu<StartMenu>().Enabled);
    }

    [Fact]
    public void InfoScreenAsksForAnyButtonThenFadesInTheStartMenu()
    {
        InfoScreen info = Menu<InfoScreen>();
        Assert.True(info.Enabled);
        Assert.False(Menu<StartMenu>().Enabled);
        Assert.Equal(1f, Blackness());

        Press("CONFIRM");
        Assert.True(info.Enabled);
        Assert.Equal("", info.ReadyText.text);

        // The ready prompt stays empty until these 120 frames have run.
        Frames(120);
        Assert.Equal("Press any button", info.ReadyText.text);

        // The second argument picks the controller, so controller 3 can also leave the info
        // screen.
        Press("START", 3);
        Assert.False(info.Enabled);
        Assert.True(Menu<StartMenu>().Enabled);
        Assert.Equal("Play", Selected());
        // One frame is enough for the fade to start, and 180 more bring the blackout exactly to 0.
        Frames(1);
        Assert.True(Blackness() < 1f);
        Frames(180);
        Assert.Equal(0f, Blackness());
    }

    [Fact]
    public void MenuDirectionsMoveTheStartMenuSelectionAround()
    {
        ShowStartMenu();

        // Going down, the order is Play, Settings, Controls; three ups from Controls pass Settings
        // and Play and wrap to Quit, the last item.
        Press("MENU_DOWN");
        Assert.Equal("Settings", Selected());
        Press("MENU_DOWN");
        Assert.Equal("Controls", Selected());
        Press("MENU_UP");
        Press("MENU_UP");
        Press("MENU_UP");
        Assert.Equal("Quit", Selected());
    }

    [Theory]
    [InlineData(0, typeof(ShowAddPlayersMenuEvent), false)]
    [InlineData(1, typeof(ShowSettingsParentMenuEvent), true)]
    [InlineData(2, typeof(ShowControlsMenuEvent), true)]
    public void ChoosingAStartMenuItemOpensItsMenu(int position, System.Type shown, bool comesBack)
    {
        // All three events are watched, so a wrong menu's event also reaches Count and fails its
        // type check there.
        Singleton<EventManager>.Instance.Subscribe<ShowAddPlayersMenuEvent>(e => Count(e, shown));
        Singleton<EventManager>.Instance.Subscribe<ShowSettingsParentMenuEvent>(e => Count(e, shown));
        Singleton<EventManager>.Instance.Subscribe<ShowControlsMenuEvent>(e => Count(e, shown));
        ShowStartMenu();

        // Positions 0, 1 and 2 select Play, Settings and Controls, matching the InlineData rows.
        for (int i = 0; i < position; i++) Press("MENU_DOWN");
        // Confirming on controller 2 is what the Assert.Same below expects to become the authority
        // input.
        Press("CONFIRM", 2);

        Assert.Equal(1, _shownEvents);
        Assert.False(Menu<StartMenu>().Enabled);
        // Settings and Controls push the start menu onto PreviousMenu so BACK can return to it,
        // while Play pushes nothing.
        Assert.Equal(comesBack, Instance<UIStateSingletonComponent>().PreviousMenu.Contains(Menu<StartMenu>()));
        Assert.Same(Instance<InputSingletonComponent>().ControllerStates[2], Instance<UIStateSingletonComponent>().AuthorityInput);
        Assert.False(EngineLoop.QuitRequested);
    }

    private void Count(BroadcastedEvent e, System.Type expected)
    {
        // Assert.IsType needs the exact runtime type, so a derived event type also fails.
        Assert.IsType(expected, e);
        _shownEvents++;
    }

    [Fact]
    public void QuitEndsTheGame()
    {
        ShowStartMenu();

        // From Play, one MENU_UP wraps round to Quit.
        Press("MENU_UP");
        Press("CONFIRM");

        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void FadesRunInUnscaledTimeAndTrackTheBlackout()
    {
        UIStateSingletonComponent ui = Instance<UIStateSingletonComponent>();
        // Clearing any blackout first gives the later fades a known starting alpha of 0.
        Singleton<EventManager>.Instance.Broadcast(new FadeFromBlackEvent());
        Frames(240);
        Assert.Equal(0f, Blackness());
        Assert.False(ui.IsBlackedOut);

        // With time scale at 0 the fade still advances, which shows it is driven by unscaled time.
        Time.timeScale = 0f;
        Singleton<EventManager>.Instance.Broadcast(new FadeToBlackEvent());
        Frames(30);
        // Thirty frames in, the fade is only partway, and IsBlackedOut stays false until alpha
        // reaches 1.
        Assert.InRange(Blackness(), 0.1f, 0.99f);
        Assert.False(ui.IsBlackedOut);
        Frames(180);
        Assert.Equal(1f, Blackness());
        Assert.True(ui.IsBlackedOut);

        Singleton<EventManager>.Instance.Broadcast(new FadeFromBlackEvent());
        // IsBlackedOut drops as soon as a fade from black is broadcast, before any frame runs.
        Assert.False(ui.IsBlackedOut);
        Frames(30);
        Assert.InRange(Blackness(), 0.01f, 0.9f);

        // A fade asked for during the other one takes its place
        Singleton<EventManager>.Instance.Broadcast(new FadeToBlackEvent());
        Frames(240);
        Assert.Equal(1f, Blackness());
        Assert.True(ui.IsBlackedOut);
        Singleton<EventManager>.Instance.Broadcast(new FadeFromBlackEvent());
        Frames(240);
        // A fade to black is cut off 30 frames in by a fade from black; the later request wins and
        // alpha ends at 0.
        Singleton<EventManager>.Instance.Broadcast(new FadeToBlackEvent());
        Frames(30);
        Singleton<EventManager>.Instance.Broadcast(new FadeFromBlackEvent());
        Frames(240);
        Assert.Equal(0f, Blackness());
        Assert.False(ui.IsBlackedOut);
    }

    [Fact]
    public void DialogRunsTheCallbackOfTheChosenButton()
    {
        UIStateSingletonComponent ui = Instance<UIStateSingletonComponent>();
        // An authority input plus StartMenu on PreviousMenu let the closing dialog pop back to the
        // start menu, which leaves the stack empty.
        ui.AuthorityInput = Instance<InputSingletonComponent>().ControllerStates[0];
        ui.PreviousMenu.Push(Menu<StartMenu>());
        string chosen = null;
        Frames(1);

        DialogMenu.DisplayDialog("Exit", "Are you sure?", "Yes", () => chosen = "yes", "No", () => chosen = "no");
        Transform dialog = Menu<DialogMenu>().transform;
        Assert.True(Menu<DialogMenu>().Enabled);
        Assert.Equal("Exit", dialog.Find("TextBox/Title/Text").GetComponent<TMPro.TextMeshProUGUI>().text);
        Assert.Equal("Are you sure?", dialog.Find("TextBox/Content/Message").GetComponent<TMPro.TextMeshProUGUI>().text);
        // The negative button is selected first, so a bare CONFIRM picks "No".
        Assert.Equal("No", Selected());

        Frames(1);
        Press("CONFIRM");
        Assert.Equal("no", chosen);
        Assert.False(Menu<DialogMenu>().Enabled);
        Assert.True(Menu<StartMenu>().Enabled);
        Assert.Empty(ui.PreviousMenu);

        DialogMenu.DisplayDialog("Exit", "Are you sure?", "Yes", () => chosen = "yes", "No", () => chosen = "no");
        Frames(1);
        // MENU_LEFT moves the selection from the negative button to the positive one.
        Press("MENU_LEFT");
        Assert.Equal("Yes", Selected());
        Press("CONFIRM");
        Assert.Equal("yes", chosen);
        Assert.False(Menu<DialogMenu>().Enabled);

        // A callback that opens the next dialog leaves that dialog's buttons working
        DialogMenu.DisplayDialog("Exit", "Are you sure?", "Yes", () => DialogMenu.DisplayDialog("Exit", "Really?", "Yes", () => chosen = "really", "No", () => chosen = "no"), "No", () => chosen = "no");
        Frames(1);
        Press("MENU_LEFT");
        Press("CONFIRM");
        // The menu stays enabled after the outer "Yes" because that callback opened the second
        // dialog, whose own "Yes" then sets "really".
        Assert.True(Menu<DialogMenu>().Enabled);
        Press("MENU_LEFT");
        Press("CONFIRM");
        Assert.Equal("really", chosen);
    }

    [Fact]
    public void DialogWithoutANegativeCallbackHidesItsNegativeButton()
    {
        Frames(1);

        // With only one label and one callback, the negative button's GameObject must be inactive.
        DialogMenu.DisplayDialog("Done", "Saved.", "OK", () => { });

        Assert.True(Menu<DialogMenu>().Enabled);
        Assert.False(Menu<DialogMenu>().transform.Find("TextBox/Content/Buttons/NegativeButton").gameObject.activeSelf);
        Assert.Equal("OK", Menu<DialogMenu>().transform.Find("TextBox/Content/Buttons/PositiveButton/Image/Text").GetComponent<TMPro.TextMeshProUGUI>().text);
    }
}
