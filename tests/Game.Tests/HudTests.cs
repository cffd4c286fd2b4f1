/*
 * Checks the HUD and end-of-round menus by broadcasting game events, adding stand-alone players
 * and cars, running frames and reading UI objects by path under the canvas that holds the start
 * menu. The constructor boots the game and records RoundBeginGoEvent and ShowAddPlayersMenuEvent,
 * so tests can see when the HUD itself sends them. Tests that check positions first add
 * ArenaCamera, which puts the origin at the centre of the screen and gives fixed screen
 * coordinates.
 */
using System.Collections.Generic;
using Norrinex.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudTests : GameTest
{
    // Screen heights the markers stand above a car's point on screen: a tag, and a kill count or the crown
    private const float TAG_Y = 0.046f * 1080f;
    private const float MARKER_Y = TAG_Y + 0.0324f * 1080f;

    private readonly List<BroadcastedEvent> _events = new List<BroadcastedEvent>();

    public HudTests()
    {
        Boot();
        Singleton<EventManager>.Instance.Subscribe<RoundBeginGoEvent>(_events.Add);
        Singleton<EventManager>.Instance.Subscribe<ShowAddPlayersMenuEvent>(_events.Add);
    }

    // The arena's camera: 10 up and 10 back, looking down at the origin, which is the middle of the screen
    private static GameObject ArenaCamera()
    {
        var camera = new GameObject("ArenaCamera", typeof(Camera)) { tag = "MainCamera" };
        // From (0, 10, -10) pitched 45 degrees down, the view ray passes through the origin. A car
        // at x = 0 therefore projects to the centre of the screen.
        camera.transform.SetPositionAndRotation(new Vector3(0f, 10f, -10f), Quaternion.Euler(45f, 0f, 0f));
        return camera;
    }

    private static Player Join(int number, float x = 0f, string customTag = "")
    {
        // Numbers start at 1, so number - 1 picks the matching pad state and visual data.
        var player = new Player(number, Instance<InputSingletonComponent>().ControllerStates[number - 1])
        {
            VisualData = Instance<PlayerStateSingletonComponent>().PlayerVisualData[number - 1],
            CustomPlayerTag = customTag,
            CurrentGameobject = new GameObject("Car " + number)
        };
        player.CurrentGameobject.transform.position = new Vector3(x, 0f, 0f);
        Instance<PlayerStateSingletonComponent>().Players.Add(player);
        return player;
    }

    private static void Broadcast<T>(T e) where T : BroadcastedEvent
    {
        Singleton<EventManager>.Instance.Broadcast(e);
    }

    private static void Spawn(params Player[] players)
    {
        foreach (Player player in players)
        {
            // Markers are made for each PlayerSpawnedEvent, and the frame that follows positions
            // them.
            Broadcast(new PlayerSpawnedEvent { SpawnedPlayer = player });
        }
        Frames(1);
    }

    private static Transform Canvas(string path)
    {
        // The start menu's parent is the canvas that holds HUD, ReadySetGo, DeclareWinner and
        // Scoreboard.
        return Menu<StartMenu>().transform.parent.Find(path);
    }

    // The markers of one kind over the players, in the order they were made
    private static List<T> Markers<T>() where T : Component
    {
        var found = new List<T>();
        foreach (Transform child in Canvas("HUD/PlayerUIManager"))
        {
            if (child.GetComponent<T>() is T marker) found.Add(marker);
        }
        return found;
    }

    private static TextMeshProUGUI Text(Component marker)
    {
        return marker.GetComponent<TextMeshProUGUI>();
    }

    private static Vector2 At(Component marker)
    {
        // The position is relative to the anchor, so a point at the screen centre reads as x = 0.
        return ((RectTransform)marker.transform).anchoredPosition;
    }

    private static TextMeshProUGUI WinnerText(string name)
    {
        return Canvas("DeclareWinner/WinnerDisplay/" + name).GetComponent<TextMeshProUGUI>();
    }

    [Fact]
    public void ReadyThenGoPlayAfterThePlayersSpawnAndThenTheRoundGoes()
    {
        Transform readySetGo = Canvas("ReadySetGo");
        Broadcast(new RoundBeginPlayersSpawnedEvent());
        Frames(1);
        Assert.Equal(1f, readySetGo.GetComponent<CanvasGroup>().alpha);
        Assert.True(readySetGo.Find("Ready").gameObject.activeSelf);
        Assert.False(readySetGo.Find("Go").gameObject.activeSelf);

        // Ready shows at once, and Go replaces it 61 frames later without sending anything yet.
        Frames(61);
        Assert.False(readySetGo.Find("Ready").gameObject.activeSelf);
        Assert.True(readySetGo.Find("Go").gameObject.activeSelf);
        Assert.Empty(_events);

        // After another 61 frames RoundBeginGoEvent goes out and the group fades to 0.
        Frames(61);
        Assert.IsType<RoundBeginGoEvent>(Assert.Single(_events));
        Assert.Equal(0f, readySetGo.GetComponent<CanvasGroup>().alpha);
        Assert.False(readySetGo.Find("Go").gameObject.activeSelf);
    }

    [Fact]
    public void EachSpawnedPlayerGetsATagOverTheirCarAndAKillCounter()
    {
        ArenaCamera();
        Player ace = Join(1, 0f, "ACE");
        Player two = Join(2, 2f);
        Spawn(ace, two);
        // Spawning ace again adds no markers: there are still two kill counters, two tags and only
        // one crown.
        Spawn(ace);

        Assert.Single(Markers<PlayerLeaderIndicator>());
        Assert.Equal(2, Markers<PlayerKillNotifier>().Count);
        List<PlayerTag> tags = Markers<PlayerTag>();
        // An empty custom tag falls back to "P" plus the player number.
        Assert.Equal(new[] { "ACE", "P2" }, tags.ConvertAll(t => Text(t).text));
        Assert.Equal(two.VisualData.TextColor, Text(tags[1]).color);
        Assert.True(Text(tags[0]).enabled);
        Assert.Equal(0f, At(tags[0]).x, 2);
        Assert.Equal(TAG_Y, At(tags[0]).y, 2);
        // Ace at the origin sits at the centre at tag height. Player two at x = 2 lands more than
        // 50 pixels to the right.
        Assert.True(At(tags[1]).x > 50f);

        // Once the car is deactivated, its tag is hidden on the next frame.
        two.CurrentGameobject.SetActive(false);
        Frames(1);
        Assert.False(Text(tags[1]).enabled);
    }

    [Fact]
    public void AKillShowsTheStreakOverTheKillerUntilItsAnimationEnds()
    {
        ArenaCamera();
        Player killer = Join(1);
        Spawn(killer, Join(2, 3f));
        // each new kill counter goes in front of the others, so the killer's, made first, comes second
        TextMeshProUGUI count = Text(Markers<PlayerKillNotifier>()[1]);
        Assert.False(count.enabled);

        Broadcast(new PlayerKillCountEvent(1));
        Frames(30);
        Broadcast(new PlayerKillCountEvent(1));
        Frames(1);
        Assert.True(count.enabled);
        // Two kills 31 frames apart add up to "+2" over the killer at marker height, while the
        // other counter stays hidden.
        Assert.Equal("+2", count.text);
        Assert.Equal(MARKER_Y, At(count).y, 2);
        Assert.False(Text(Markers<PlayerKillNotifier>()[0]).enabled);

        Frames(60);
        Assert.False(count.enabled);
        Broadcast(new PlayerKillCountEvent(1));
        // Sixty frames later the count is hidden, and the next kill starts again at "+1", set
        // during Broadcast itself.
        Assert.Equal("+1", count.text);
    }

    [Fact]
    public void TheCrownGoesOverTheLeaderAndShowsAgainWhenTheRoundGoes()
    {
        ArenaCamera();
        Player first = Join(1, -2f);
        Player second = Join(2, 2f);
        // The crown needs no spawn. It is hidden at first and appears 167 frames in over the
        // leader at x = -2, left of centre.
        first.Wins = 1;
        Frames(2);
        PlayerLeaderIndicator crown = Markers<PlayerLeaderIndicator>()[0];
        Image image = crown.GetComponent<Image>();
        Assert.False(image.enabled);
        Frames(165);
        Assert.True(image.enabled);
        Assert.True(At(crown).x < 0f);
        Assert.Equal(MARKER_Y, At(crown).y, 2);

        second.Wins = 2;
        // When player 2 takes the lead, the crown moves right of centre within 170 frames.
        Frames(170);
        Assert.True(image.enabled);
        Assert.True(At(crown).x > 0f);

        Frames(120);
        Assert.False(image.enabled);
        // The crown hides 120 frames later and shows again on the frame after RoundBeginGoEvent.
        Broadcast(new RoundBeginGoEvent());
        Frames(1);
        Assert.True(image.enabled);
        Assert.True(At(crown).x > 0f);

        // Back in the lobby the crown is taken off
        Broadcast(new ShowAddPlayersMenuEvent());
        // In the lobby the crown is hidden, and the next two frames must log no exception.
        Assert.DoesNotContain("Exception", FramesLogged(2));
        Assert.False(image.enabled);
    }

    [Fact]
    public void TheRoundWinnerIsDeclaredWithTheRoundsLeftUntilTheRoundCompletes()
    {
        Instance<MatchSingletonComponent>().RoundsPerMatch = 5;
        // Rounds left count those after this one: with 5 per match and 1 played, 5 - 1 - 1 = 3.
        Instance<MatchSingletonComponent>().RoundsPlayed = 1;
        Player winner = Join(2);
        Broadcast(new RoundWinnerDeclaredEvent(winner));
        Frames(1);
        Assert.True(Menu<DeclareWinner>().Enabled);
        Assert.Equal("PLAYER 2 WINS!", WinnerText("WinnerText").text);
        Assert.Equal(winner.VisualData.TextColor, WinnerText("WinnerText").color);
        // The rounds-left line stays hidden at first and appears by 80 frames.
        Assert.False(WinnerText("RoundsLeft").enabled);

        Frames(80);
        Assert.True(WinnerText("RoundsLeft").enabled);
        Assert.Equal("3 rounds left", WinnerText("RoundsLeft").text);

        Broadcast(new RoundCompleteEvent());
        // RoundCompleteEvent closes the banner at once, without a frame.
        Assert.False(Menu<DeclareWinner>().Enabled);
        Assert.False(Canvas("DeclareWinner/WinnerDisplay").gameObject.activeSelf);
    }

    [Theory]
    [InlineData(3, "", "PLAYER 1 WINS!", "1 round left")]
    [InlineData(4, "ACE", "ACE WINS!", "Match complete")]
    [InlineData(0, null, "NO WINNER", "4 rounds left")]
    public void TheBannerNamesTheWinnerAndCountsTheRoundsAfterThisOne(int played, string winnerTag, string shown, string left)
    {
        Instance<MatchSingletonComponent>().RoundsPerMatch = 5;
        Instance<MatchSingletonComponent>().RoundsPlayed = played;
        // A null tag means no winner and shows "NO WINNER". An empty tag shows the default "PLAYER
        // 1". With 4 played the count reaches 0 and reads "Match complete".
        Player winner = winnerTag == null ? null : Join(1, 0f, winnerTag);
        Broadcast(new RoundWinnerDeclaredEvent(winner));
        Frames(80);
        Assert.Equal(shown, WinnerText("WinnerText").text);
        Assert.Equal(left, WinnerText("RoundsLeft").text);
        Assert.True(WinnerText("RoundsLeft").enabled);
    }

    [Fact]
    public void TheScoreboardRanksThePlayersAndStartReturnsToTheLobbyAfterTwoSeconds()
    {
        Join(1).Wins = 1;
        Join(2).Kills = 3;
        Join(3).Wins = 1;
        Join(4);
        // Setting the flag opens the scoreboard on the next frame, and the flag is cleared.
        Instance<SceneSingletonComponent>().ThanksForPlayingComplete = true;
        Frames(1);

        Assert.True(Menu<Scoreboard>().Enabled);
        Assert.False(Instance<SceneSingletonComponent>().ThanksForPlayingComplete);
        List<Player> players = Instance<PlayerStateSingletonComponent>().Players;
        // Ranking is a zero-based place. Players 1 and 3 tie on one win at 0, and the places after
        // the tie skip to 2 and 3.
        Assert.Equal(new[] { 0, 2, 0, 3 }, players.ConvertAll(p => p.Ranking));
        Assert.Equal(new[] { Ranking.First, Ranking.Unranked, Ranking.First, Ranking.Unranked }, players.ConvertAll(p => p.WinsRanking));
        Transform row = Canvas("Scoreboard/Content/PlayerScores/TopRow");
        Assert.Equal(4, row.childCount);
        Assert.Equal("Player 3", row.GetChild(2).Find("NameSign/Name").GetComponent<TextMeshProUGUI>().text);

        Frames(100);
        // START on pad 2 after 100 frames does nothing yet.
        Press("START", 2);
        Assert.True(Menu<Scoreboard>().Enabled);
        Frames(300);
        // Player 2's Ranking of 2 is shown as "3rd".
        Assert.Equal("<size=85>3<size=70>rd", row.GetChild(1).Find("Card/Rank/Number").GetComponent<TextMeshProUGUI>().text);
        Assert.Equal("<sprite=0> 1", row.GetChild(0).Find("Card/Stats").GetChild(1).GetComponent<PlayerStat>().StatValue.text);
        Assert.Empty(_events);
        // After the wait, START closes the scoreboard, empties the row, opens AddPlayersMenu and
        // sends a single ShowAddPlayersMenuEvent.
        Press("START", 2);
        Assert.False(Menu<Scoreboard>().Enabled);
        Assert.Equal(0, row.childCount);
        Assert.True(Menu<AddPlayersMenu>().Enabled);
        Assert.IsType<ShowAddPlayersMenuEvent>(Assert.Single(_events));
    }

    [Fact]
    public void AnEmptyCarShowsAnEnterPromptOverItWhileItIsThere()
    {
        ArenaCamera();
        var car = new GameObject("Empty car");
        // An unoccupied car at the origin gets the first prompt, centred in x and 36 to 40 pixels
        // up. The second prompt stays off.
        Instance<CarStateSingletonComponent>().UnoccupiedCars.Add(car.transform);
        Frames(1);
        Image prompt = Canvas("HUD/PlayerActionManager").GetChild(0).GetComponent<Image>();
        Assert.True(prompt.enabled);
        Assert.Equal(0f, prompt.rectTransform.anchoredPosition.x, 2);
        Assert.InRange(prompt.rectTransform.anchoredPosition.y, 35.9f, 40.1f);
        Assert.False(Canvas("HUD/PlayerActionManager").GetChild(1).GetComponent<Image>().enabled);

        car.SetActive(false);
        Frames(1);
        // Deactivating the car hides its prompt on the next frame.
        Assert.False(prompt.enabled);
    }

    [Fact]
    public void AMarkerOfAPlayerOffTheScreenSticksToItsEdge()
    {
        Assert.Equal(new Vector2(1920f, 1080f), ScreenUtility.ScreenEdgeClamp(new Vector3(2500f, 1070f, 5f), 40f));
        Assert.Equal(new Vector2(0f, 40f), ScreenUtility.ScreenEdgeClamp(new Vector3(-30f, 0f, 5f), 40f));
        Assert.Equal(new Vector2(0f, 0f), ScreenUtility.ScreenEdgeClamp(new Vector3(-30f, -500f, 5f), 40f));

        ArenaCamera();
        Spawn(Join(1, 100f));
        // A car at x = 100 projects far to the right, so its tag is pinned at 960, the right edge
        // measured from the centre.
        Assert.Equal(960f, At(Markers<PlayerTag>()[0]).x, 2);
    }

    [Fact]
    public void BackInTheLobbyWithTheArenaGoneTheHudLogsNothing()
    {
        GameObject camera = ArenaCamera();
        Player winner = Join(1);
        Player other = Join(2, 2f);
        Spawn(winner, other);
        winner.Wins = 1;
        // Runs the round through the crown, scoreboard and return to the lobby. Then it destroys
        // the camera and cars the markers followed, and 240 frames must log nothing.
        Frames(170);
        Instance<SceneSingletonComponent>().ThanksForPlayingComplete = true;
        Frames(125);
        Press("START");
        Assert.True(Menu<AddPlayersMenu>().Enabled);

        Object.Destroy(camera);
        Object.Destroy(winner.CurrentGameobject);
        Object.Destroy(other.CurrentGameobject);
        Assert.Equal("", FramesLogged(240));
    }
}
