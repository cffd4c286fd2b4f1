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

    public HudTests()
    {
        Boot();
    }

    // The arena's camera: 10 up and 10 back, looking down at the origin, which is the middle of the screen
    private static GameObject ArenaCamera()
    {
        var camera = new GameObject("ArenaCamera", typeof(Camera)) { tag = "MainCamera" };
        camera.transform.SetPositionAndRotation(new Vector3(0f, 10f, -10f), Quaternion.Euler(45f, 0f, 0f));
        return camera;
    }

    private static Player Join(int number, float x = 0f, string customTag = "")
    {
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
            Broadcast(new PlayerSpawnedEvent { SpawnedPlayer = player });
        }
        Frames(1);
    }

    private static Transform Canvas(string path)
    {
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
        return ((RectTransform)marker.transform).anchoredPosition;
    }

    [Fact]
    public void EachSpawnedPlayerGetsATagOverTheirCarAndAKillCounter()
    {
        ArenaCamera();
        Player ace = Join(1, 0f, "ACE");
        Player two = Join(2, 2f);
        Spawn(ace, two);
        Spawn(ace);

        Assert.Single(Markers<PlayerLeaderIndicator>());
        Assert.Equal(2, Markers<PlayerKillNotifier>().Count);
        List<PlayerTag> tags = Markers<PlayerTag>();
        Assert.Equal(new[] { "ACE", "P2" }, tags.ConvertAll(t => Text(t).text));
        Assert.Equal(two.VisualData.TextColor, Text(tags[1]).color);
        Assert.True(Text(tags[0]).enabled);
        Assert.Equal(0f, At(tags[0]).x, 2);
        Assert.Equal(TAG_Y, At(tags[0]).y, 2);
        Assert.True(At(tags[1]).x > 50f);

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
        Assert.Equal("+2", count.text);
        Assert.Equal(MARKER_Y, At(count).y, 2);
        Assert.False(Text(Markers<PlayerKillNotifier>()[0]).enabled);

        Frames(60);
        Assert.False(count.enabled);
        Broadcast(new PlayerKillCountEvent(1));
        Assert.Equal("+1", count.text);
    }

    [Fact]
    public void TheCrownGoesOverTheLeaderAndShowsAgainWhenTheRoundGoes()
    {
        ArenaCamera();
        Player first = Join(1, -2f);
        Player second = Join(2, 2f);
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
        Frames(170);
        Assert.True(image.enabled);
        Assert.True(At(crown).x > 0f);

        Frames(120);
        Assert.False(image.enabled);
        Broadcast(new RoundBeginGoEvent());
        Frames(1);
        Assert.True(image.enabled);
        Assert.True(At(crown).x > 0f);
    }

    [Fact]
    public void AnEmptyCarShowsAnEnterPromptOverItWhileItIsThere()
    {
        ArenaCamera();
        var car = new GameObject("Empty car");
        Instance<CarStateSingletonComponent>().UnoccupiedCars.Add(car.transform);
        Frames(1);
        Image prompt = Canvas("HUD/PlayerActionManager").GetChild(0).GetComponent<Image>();
        Assert.True(prompt.enabled);
        Assert.Equal(0f, prompt.rectTransform.anchoredPosition.x, 2);
        Assert.InRange(prompt.rectTransform.anchoredPosition.y, 35.9f, 40.1f);
        Assert.False(Canvas("HUD/PlayerActionManager").GetChild(1).GetComponent<Image>().enabled);

        car.SetActive(false);
        Frames(1);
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
        Assert.Equal(960f, At(Markers<PlayerTag>()[0]).x, 2);
    }
}
