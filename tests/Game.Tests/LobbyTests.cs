/*
 * Drives the lobby's AddPlayersMenu with pad commands and checks the players, slots, broadcast
 * events and menus that result. The constructor boots, presses CONFIRM through the start screens
 * with 120 frames after the first press, and asserts that the add-players menu is open. It then
 * subscribes _events to PlayerLeftEvent and StartNewMatchEvent so tests can check what was
 * broadcast. Slot, SlotText and EntryText find slot UI by transform path, and JoinAndOpenReadyMenu
 * and OpenNameKeypad chain presses to reach a slot's sub-menus. Players reads the shared list in
 * PlayerStateSingletonComponent each time it is used.
 */
using System.Collections.Generic;
using Norrinex;
using Norrinex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class LobbyTests : GameTest
{
    /// <summary>
    /// Events are stored in the order they arrive; the match-start test also subscribes
    /// ArenaLoadCompleteEvent, so there index 0 is the load and index 1 the match start.
    /// </summary>
    private readonly List<BroadcastedEvent> _events = new List<BroadcastedEvent>();

    public LobbyTests()
    {
        Boot();
        // The three CONFIRM presses, with 120 frames after the first, lead from boot to the
        // add-players menu; the assert below stops every test early if that path changes.
        Press("CONFIRM");
        Frames(120);
        Press("CONFIRM");
        Press("CONFIRM");
        Assert.True(Menu<AddPlayersMenu>().Enabled);
        Singleton<EventManager>.Instance.Subscribe<PlayerLeftEvent>(_events.Add);
        Singleton<EventManager>.Instance.Subscribe<StartNewMatchEvent>(_events.Add);
    }

    private static List<Player> Players
    {
        get { return Instance<PlayerStateSingletonComponent>().Players; }
    }

    private static PlayerSlot Slot(int index)
    {
        // Slots 0 to 3 are children of TopRow and slots 4 and up are children of BottomRow, picked
        // at index % 4; for example, slot 5 is BottomRow child 1.
        return Menu<AddPlayersMenu>().transform.Find(index < 4 ? "Content/PlayerSlots/TopRow" : "Content/PlayerSlots/BottomRow")
            .GetChild(index % 4).GetComponent<PlayerSlot>();
    }

    private static string SlotText(int index, string path)
    {
        return Slot(index).transform.Find(path).GetComponent<TextMeshProUGUI>().text;
    }

    private static string EntryText()
    {
        // Reads the name typed so far from slot 0's keypad entry field.
        return SlotText(0, "Content/CustomPlayerTagMenu/Row0/EntryField/SignPanel/Text");
    }

    // Joins with pad 0 and opens the slot's menu of Name, Input and Ready, with Ready selected.
    private static PlayerSlot JoinAndOpenReadyMenu()
    {
        // The first CONFIRM joins pad 0 into slot 0 and the second leaves car selection, which
        // puts the slot in its Menu state.
        Press("CONFIRM");
        Press("CONFIRM");
        Assert.Equal(PlayerSlot.MenuState.Menu, Slot(0).SlotState);
        return Slot(0);
    }

    private static PlayerSlot OpenNameKeypad()
    {
        PlayerSlot slot = JoinAndOpenReadyMenu();
        // MENU_DOWN moves the selection from Ready round to Name, and CONFIRM opens the keypad.
        Press("MENU_DOWN");
        Press("CONFIRM");
        return slot;
    }

    [Fact]
    public void PadsJoinAsPlayersAndCpusAreAddedAndRemoved()
    {
        // Pad 2 joins first and gets number 1 and slot 0, so numbers and slots follow join order,
        // not pad index.
        Press("CONFIRM", 2);
        Assert.Single(Players);
        Assert.Equal(1, Players[0].PlayerNumber);
        Assert.Same(Instance<InputSingletonComponent>().ControllerStates[2], Players[0].InputState);
        Assert.Same(Players[0], Slot(0).CurrentPlayer);
        Assert.Equal("Player 1", SlotText(0, "Content/SignPanel/PlayerPanel/Text"));

        // Pad 5 adds a CPU, which takes number 2 and is ready at once; pad 3 then joins as number
        // 3.
        Press("ADD_CPU", 5);
        Press("CONFIRM", 3);
        Assert.Equal(new[] { 1, 2, 3 }, Players.ConvertAll(p => p.PlayerNumber));
        Assert.True(Players[1].IsAi);
        Assert.IsType<AiInputBehavior>(Players[1].InputState.InputBehavior);
        Assert.True(Players[1].ReadyToStartMatch);

        // Removing the CPU frees number 2 and slot 1 and broadcasts a PlayerLeftEvent for an AI
        // player; the next join, from pad 4, reuses both, while it is appended at index 2 of
        // Players.
        Press("REMOVE_CPU", 7);
        Assert.Equal(new[] { 1, 3 }, Players.ConvertAll(p => p.PlayerNumber));
        Assert.Null(Slot(1).CurrentPlayer);
        Assert.True(Assert.IsType<PlayerLeftEvent>(Assert.Single(_events)).Player.IsAi);

        Press("CONFIRM", 4);
        Assert.Equal(2, Players[2].PlayerNumber);
        Assert.Same(Players[2], Slot(1).CurrentPlayer);
    }

    [Fact]
    public void HoldingBackForASecondOnAPadThatIsNoPlayerReturnsToTheStartMenu()
    {
        Press("CONFIRM");
        Press("ADD_CPU");

        // Pad 1 owns no player here. Holding BACK for 40 frames and releasing restarts the hold:
        // after 50 frames of a new hold both players remain, and by 65 frames the lobby is emptied
        // and the start menu shown.
        Assert.True(Program.Run("press 1 BACK"));
        Frames(40);
        Assert.True(Program.Run("release 1 BACK"));
        Frames(2);
        Assert.True(Program.Run("press 1 BACK"));
        Frames(50);
        Assert.Equal(2, Players.Count);

        Frames(15);
        Assert.Empty(Players);
        Assert.False(Menu<AddPlayersMenu>().Enabled);
        Assert.True(Menu<StartMenu>().Enabled);
        Assert.Null(Slot(0).CurrentPlayer);
        Assert.Null(Slot(1).CurrentPlayer);
    }

    [Fact]
    public void ASlotPicksAFreeColourAndACarBodyAndLeavesOnBack()
    {
        // The CPU added from pad 1 takes a colour first, and the following join fills slot 1.
        Press("ADD_CPU", 1);
        Press("CONFIRM");
        Player player = Slot(1).CurrentPlayer;
        List<PlayerVisualsData> colours = Instance<PlayerStateSingletonComponent>().PlayerVisualData;
        PlayerVisualsData cpuColour = Players[0].VisualData;
        var visited = new List<PlayerVisualsData> { player.VisualData };
        // Starting at i = 2 gives colours.Count - 2 steps, so visited, counting the starting
        // colour, holds colours.Count - 1 entries, one for each colour the CPU does not have; for
        // example, 8 colours give 7 distinct visits.
        for (int i = 2; i < colours.Count; i++)
        {
            Press("MENU_RIGHT");
            visited.Add(player.VisualData);
        }
        Assert.Equal(colours.Count - 1, new HashSet<PlayerVisualsData>(visited).Count);
        Assert.DoesNotContain(cpuColour, visited);
        // One more step wraps to the first colour visited, and MENU_LEFT goes back to the last, so
        // the cycle skips the CPU's colour in both directions.
        Press("MENU_RIGHT");
        Assert.Same(visited[0], player.VisualData);
        Press("MENU_LEFT");
        Assert.Same(visited[visited.Count - 1], player.VisualData);

        // The body index starts at 0 and flips between 0 and 1 on either MENU_UP or MENU_DOWN,
        // which fits two car bodies that wrap.
        Assert.Equal(0, player.CarBodyIndex);
        Press("MENU_UP");
        Assert.Equal(1, player.CarBodyIndex);
        Press("MENU_UP");
        Assert.Equal(0, player.CarBodyIndex);
        Press("MENU_DOWN");
        Assert.Equal(1, player.CarBodyIndex);

        // CONFIRM goes from car selection to Menu, then to Ready. BACK then undoes one step per
        // press: it clears ready, returns to SelectingCar, and finally removes the player,
        // broadcasting a PlayerLeftEvent.
        Press("CONFIRM");
        Assert.Equal(PlayerSlot.MenuState.Menu, Slot(1).SlotState);
        Press("CONFIRM");
        Assert.Equal(PlayerSlot.MenuState.Ready, Slot(1).SlotState);
        Assert.True(player.ReadyToStartMatch);
        Press("BACK");
        Assert.False(player.ReadyToStartMatch);
        Press("BACK");
        Assert.Equal(PlayerSlot.MenuState.SelectingCar, Slot(1).SlotState);
        Press("BACK");
        Assert.DoesNotContain(player, Players);
        Assert.Null(Slot(1).CurrentPlayer);
        Assert.Same(player, Assert.IsType<PlayerLeftEvent>(Assert.Single(_events)).Player);
    }

    [Fact]
    public void BackWithADirectionInTheSameFrameLeavesTheSlot()
    {
        // BACK and MENU_RIGHT reach pad 0 before the same frame while it is choosing a car; the
        // test expects no exception and an empty slot.
        Press("CONFIRM");
        Assert.True(Program.Run("press 0 BACK"));
        Assert.True(Program.Run("press 0 MENU_RIGHT"));
        Assert.DoesNotContain("Exception", FramesLogged(1));
        Assert.Null(Slot(0).CurrentPlayer);
    }

    [Fact]
    public void ANameKeypadWithACharListOfTheWrongSizeSaysSo()
    {
        // Cutting the first char set to 10 entries makes a new PlayerSlot log a count mismatch
        // against its 11 entry texts, without throwing.
        CharListSGO chars = (CharListSGO)AssetFiles.Load("CharList");
        chars.CharElement[0].charSet = chars.CharElement[0].charSet[..10];
        string log = Logged(() => Object.Instantiate(Resources.Load<GameObject>("PlayerSlot")));
        Assert.Contains("entryText count:10 does not equal: 11", log);
        Assert.DoesNotContain("Exception", log);
    }

    [Fact]
    public void TheNameKeypadTypesByMultiTapAndKeepsTheAcceptedTag()
    {
        // The six presses are expected to give BDM: repeated CONFIRM on one key cycles its
        // letters, and moving to another key starts a new letter. BACK deletes the last letter,
        // and START accepts BD as the tag and shows it on the sign panel.
        PlayerSlot slot = OpenNameKeypad();
        Assert.Equal(PlayerSlot.MenuState.SelectingName, slot.SlotState);

        Press("CONFIRM");
        Press("CONFIRM");
        Press("MENU_RIGHT");
        Press("CONFIRM");
        Press("MENU_DOWN");
        Press("CONFIRM");
        Assert.Equal("BDM", EntryText());
        Press("BACK");
        Assert.Equal("BD", EntryText());

        Press("START");
        Assert.Equal(PlayerSlot.MenuState.Menu, slot.SlotState);
        Assert.Equal("BD", slot.CurrentPlayer.CustomPlayerTag);
        Assert.Equal("BD", SlotText(0, "Content/SignPanel/PlayerPanel/Text"));
    }

    [Fact]
    public void ATagKeepsAtMostSevenCharactersAndBackClosesAnEmptyEntry()
    {
        PlayerSlot slot = OpenNameKeypad();
        // The first CONFIRM types one letter and eight key-and-confirm pairs try eight more, nine
        // in all, but the entry keeps only seven.
        Press("CONFIRM");
        for (int i = 0; i < 8; i++)
        {
            Press("MENU_RIGHT");
            Press("CONFIRM");
        }
        Assert.Equal(7, EntryText().Length);

        // Seven BACKs empty the entry but leave the keypad open; an eighth BACK on the empty entry
        // closes it, and the default Player 1 name stays.
        for (int i = 0; i < 7; i++)
        {
            Press("BACK");
        }
        Assert.Equal(PlayerSlot.MenuState.SelectingName, slot.SlotState);
        Press("BACK");
        Assert.Equal(PlayerSlot.MenuState.Menu, slot.SlotState);
        Assert.Equal("Player 1", SlotText(0, "Content/SignPanel/PlayerPanel/Text"));
    }

    [Fact]
    public void TheInputMenuTogglesScreenSpaceSteering()
    {
        PlayerSlot slot = JoinAndOpenReadyMenu();
        // From Ready, MENU_UP selects Input. Each CONFIRM then flips UseScreenSpaceSteering and
        // its label, and BACK hides the input menu with CanvasGroup alpha 0.
        Press("MENU_UP");
        Press("CONFIRM");
        Assert.Equal(PlayerSlot.MenuState.SelectingInput, slot.SlotState);
        Assert.Equal("Steering: Car", SlotText(0, "Content/InputMenu/Steering/Text"));

        Press("CONFIRM");
        Assert.True(slot.CurrentPlayer.UseScreenSpaceSteering);
        Assert.Equal("Steering: Screen Space", SlotText(0, "Content/InputMenu/Steering/Text"));
        Press("CONFIRM");
        Assert.False(slot.CurrentPlayer.UseScreenSpaceSteering);

        Press("BACK");
        Assert.Equal(PlayerSlot.MenuState.Menu, slot.SlotState);
        Assert.Equal(0f, slot.InputMenu.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void ThePowerupSelectionTakesPowerupsOutOfThePoolAndPutsThemBack()
    {
        PowerupList pool = Instance<GameStateSingletonComponent>().GameVersion.PowerupList;
        // Both lists are counted together, since a selected powerup is expected to be gone from
        // either one.
        int count = pool.Powerups.Count + pool.SuperPowerups.Count;

        Press("SELECT");
        Assert.True(Menu<PowerupSelectionUI>().Enabled);
        Assert.False(Menu<AddPlayersMenu>().Enabled);
        // MENU_UP lands on a powerup button, and its Powerup is read before CONFIRM so that its
        // removal can be checked.
        Press("MENU_UP");
        GameObject powerup = EventSystem.current.currentSelectedGameObject.GetComponent<PowerupActivationUtility>().Powerup;
        Press("CONFIRM");
        Assert.DoesNotContain(powerup, pool.Powerups);
        Assert.DoesNotContain(powerup, pool.SuperPowerups);
        // Consistent with each CONFIRM toggling the same powerup: after four presses it is back in
        // the pool, and a fifth takes it out again.
        Press("CONFIRM", 3);
        Assert.Equal(count, pool.Powerups.Count + pool.SuperPowerups.Count);
        Press("CONFIRM");
        Assert.Equal(count - 1, pool.Powerups.Count + pool.SuperPowerups.Count);

        // MENU_DOWN then MENU_LEFT reaches the control that closes the selection back to the
        // lobby; later, SELECT opens and closes the menu again.
        Press("MENU_DOWN");
        Press("MENU_LEFT");
        Press("CONFIRM");
        Assert.False(Menu<PowerupSelectionUI>().Enabled);
        Assert.True(Menu<AddPlayersMenu>().Enabled);
        Assert.Empty(Players);

        Press("SELECT");
        Press("SELECT");
        Assert.False(Menu<PowerupSelectionUI>().Enabled);
        Assert.True(Menu<AddPlayersMenu>().Enabled);
    }

    [Fact]
    public void StartWithEveryoneReadyLoadsTheFirstLevelAndAnyButtonStartsTheMatch()
    {
        // Added so that _events records the arena load and then the match start, in that order.
        Singleton<EventManager>.Instance.Subscribe<ArenaLoadCompleteEvent>(_events.Add);
        PlayerSlot slot = JoinAndOpenReadyMenu();
        // START from pad 4 does nothing while pad 0's player is not ready, even after a CPU is
        // added.
        Press("START", 4);
        Press("ADD_CPU", 4);
        Press("START", 4);
        Assert.Empty(_events);

        Press("CONFIRM");
        Assert.Equal(PlayerSlot.MenuState.Ready, slot.SlotState);
        // Once everyone is ready, START shows the loading screen; the arena is still null at 40
        // frames and is Arena01, at scene index 0, by 50, after which the status text asks for any
        // button.
        Press("START", 4);
        TextMeshProUGUI loading = Menu<LoadingScreen>().StatusText;
        Assert.True(Menu<LoadingScreen>().Enabled);
        Assert.Equal("Loading...", loading.text);
        Frames(40);
        Assert.Null(Instance<MatchSingletonComponent>().CurrentArena);
        Frames(10);
        Assert.Equal("Arena01", Instance<MatchSingletonComponent>().CurrentArena.name);
        Assert.Equal(0, Instance<SceneSingletonComponent>().CurrentSceneIndex);
        Assert.IsType<ArenaLoadCompleteEvent>(Assert.Single(_events));
        Assert.True(Menu<AddPlayersMenu>().Enabled);
        Assert.Equal("Press any button", loading.text);

        // JUMP from pad 6, which joined no player here, starts the match and closes both menus.
        Press("JUMP", 6);
        Assert.IsType<StartNewMatchEvent>(_events[1]);
        Assert.False(Menu<AddPlayersMenu>().Enabled);
        Assert.False(Menu<LoadingScreen>().Enabled);
    }
}
