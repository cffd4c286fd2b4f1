/*
 * Checks the arena's Cinemachine setup: which transforms the target group follows, how the camera
 * closes on a round's winner, and how the screen-shake setting scales shakes. Targets and
 * WinnerDistance read the scene after whatever frames a test has run. ShakeOffset sets the
 * setting, fires both shake kinds and measures the camera one frame later.
 */
using System.Linq;
using Cinemachine;
using UnityEngine;
using Xunit;

public class CameraTests : GameTest
{
    private static Transform[] Targets
    {
        // Entries with no target are dropped before the comparison.
        get { return Object.FindObjectOfType<CinemachineTargetGroup>().m_Targets.Select(t => t.target).Where(t => t != null).ToArray(); }
    }

    private static float WinnerDistance(Player winner)
    {
        return Vector3.Distance(Camera.main.transform.position, winner.CurrentGameobject.transform.position);
    }

    // How far the camera stands from where its virtual camera puts it, a frame after a shake of each kind.
    private static float ShakeOffset(float screenShakeStrength)
    {
        Instance<GameStateSingletonComponent>().ScreenShakeStrength = screenShakeStrength;
        Singleton<EventManager>.Instance.Broadcast(new CameraShakeEvent(50));
        Singleton<EventManager>.Instance.Broadcast(new CameraShakeDirectionalEvent(new Vector3(20, 0, 0)));
        Frames(1);
        return Vector3.Distance(Camera.main.transform.position, GameObject.Find("Arena01/CM Mixing Camera/CM Zoom").transform.position);
    }

    [Fact]
    public void TheGroupHoldsTheLivingAndTheCameraZoomsOnTheRoundWinner()
    {
        StartMatch(1);
        Go();
        var players = Instance<PlayerStateSingletonComponent>().Players;
        Assert.Equal(players.Select(p => p.CurrentGameobject.transform), Targets);

        Assert.True(Program.Run("collide Car(Clone)#2 Pit"));
        Frames(2);
        Player winner = players.Single(p => !p.IsDead);
        Assert.Equal(GameState.EndingSequence, Instance<MatchSingletonComponent>().CurrentGameState);
        Assert.Equal(new[] { winner.CurrentGameobject.transform }, Targets);
        float before = WinnerDistance(winner);
        Frames(60);
        // After 60 frames the camera must stand more than 2 units closer to the winner.
        Assert.True(WinnerDistance(winner) < before - 2);
    }

    [Fact]
    public void ShakesAreScaledByTheScreenShakeSetting()
    {
        StartMatch(1);
        // A strength of 0 must leave the camera exactly on the virtual camera's position, and a
        // strength of 1 must move it more than 0.1 units away.
        Assert.Equal(0, ShakeOffset(0));
        Assert.True(ShakeOffset(1) > 0.1f);
    }
}
