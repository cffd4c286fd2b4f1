/*
 * Drives the in-game console and the scenes' own scripts through host commands: key presses and
 * typed text go through Program.Run, and the tests then read the console's output and the scene
 * objects. Command returns the whole output text, so the checks look only at how it ends.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using Xunit;

public class ConsoleTests : GameTest
{
    // Opens the console with the back-quote key and runs each command as typed, through the host's lines.
    private static string Command(string command)
    {
        // Callers open the console with key BackQuote first; this helper only types and submits.
        Assert.True(Program.Run("type " + command));
        Assert.True(Program.Run("key Return"));
        return Object.FindObjectOfType<Console>().OutputText.text;
    }

    [Fact]
    public void TheConsoleRunsTypedCommands()
    {
        StartMatch(1);
        Go();
        Assert.True(Program.Run("key BackQuote"));
        Assert.Equal(1f, Object.FindObjectOfType<Console>().GetComponent<CanvasGroup>().alpha);
        Assert.EndsWith("Round count set to 3.\n", Command("setRoundCount 3"));
        Assert.Equal(3, Instance<MatchSingletonComponent>().RoundsPerMatch);
        Assert.EndsWith("Foundry\nJunkyard\nFoundry\n\n", Command("showLevelList"));
        Assert.EndsWith("Player scores randomized.\n", Command("randomizeScores"));
        // Player numbers count from 1, so P1 is Players[0].
        Assert.EndsWith("Killed all players except P1.\n", Command("makePlayerWin 1"));
        Frames(2);
        Assert.False(Instance<PlayerStateSingletonComponent>().Players[0].IsDead);
        Assert.True(Instance<PlayerStateSingletonComponent>().Players[1].IsDead);
    }

    /// <summary>
    /// With two players the valid numbers are 1 and 2, so 0 and 3 are refused, as is a round count
    /// that is not a number.
    /// </summary>
    [Theory]
    [InlineData("makePlayerWin 0", "0 is an invalid player number.")]
    [InlineData("makePlayerWin 3", "3 is an invalid player number.")]
    [InlineData("setRoundCount x", "x is an invalid round count.")]
    public void NumbersThatAreNoPlayerOrCountAreInvalid(string command, string answer)
    {
        StartMatch(1);
        Go();
        Program.Run("key BackQuote");
        Assert.EndsWith(answer + "\n", Command(command));
        Frames(2);
        // A refused command must leave every player alive.
        Assert.False(Instance<PlayerStateSingletonComponent>().Players.Exists(p => p.IsDead));
    }

    [Fact]
    public void TheSceneScriptsRunAsWritten()
    {
        QualitySettings.Level = 1;
        Boot();
        Frames(60);
        // After 60 frames the info screen's fade must match the background's.
        Assert.Equal(GameObject.Find("MenuCanvas/InfoScreen").GetComponent<CanvasGroup>().alpha, GameObject.Find("MenuCanvas/Background").GetComponent<CanvasGroup>().alpha);
        Assert.False(GameObject.Find("MenuCanvas").GetComponent<UnityEngine.UI.AspectRatioFitter>().enabled);
        Boot("Arena02");
        Assert.Equal(64f, GameObject.Find("Arena02/Main Camera").GetComponent<Camera>().fieldOfView, 0);
        GameObject.Find("Arena02/PostProcessing").GetComponent<PostProcessVolume>().profile.TryGetSettings(out AmbientOcclusion ao);
        Assert.False(ao.enabled.value);
        Assert.Equal(GameObject.Find("Arena02/Sun").transform.forward, Shader.GetGlobalVector("LightDirection"));

        GameObject crane = GameObject.Find("Arena02/Crane");
        Frames(60);
        Assert.False(crane.GetComponent<Animation>().isPlaying);
        // The crane waits: it is not animating after 60 frames but is animating by 130.
        Frames(70);
        Assert.True(crane.GetComponent<Animation>().isPlaying);
        crane.SendMessage("PlayAudio", null);
        Assert.True(crane.GetComponent<AudioSource>().isPlaying);

        GameObject.Find("Arena02/RollingBall").transform.position = new Vector3(5, 1, 5);
        Frames(2);
        // Two frames after the ball is moved, its shadow must stand at the same position.
        Assert.Equal(GameObject.Find("Arena02/RollingBall").transform.position, GameObject.Find("Arena02/RollingBallShadow").transform.position);
    }
}
