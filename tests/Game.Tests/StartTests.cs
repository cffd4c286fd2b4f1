/*
 * Checks the start-up path. Boot must build the singleton components on one systems object and
 * tick them. A level opened first must bring up the systems and then queue itself. Loading the
 * level from a running game must leave the existing systems in place.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    /// <summary>
    /// Passes "Level" to the base class for every test in this class.
    /// </summary>
    public StartTests() : base("Level")
    {
    }

    [Fact]
    public void BootSceneCreatesTheSingletonsAndTicksTheSystems()
    {
        Boot();

        GameObject systems = Instance<HistorySingletonComponent>().gameObject;
        Assert.Same(systems, Instance<PlayerStateSingletonComponent>().gameObject);
        Assert.Same(systems, Instance<MatchSingletonComponent>().gameObject);
        Assert.Same(systems, Instance<GameStateSingletonComponent>().gameObject);
        Assert.Same(systems, Instance<SceneSingletonComponent>().gameObject);

        // The history system was initialized and is ticked: a rewind request is taken up on the next fixed step.
        Instance<HistorySingletonComponent>().RewindRequest = 5;
        // Within two frames the request of 5 is taken back to 0 and resimulate mode is on.
        Frames(2);
        Assert.Equal(0, Instance<HistorySingletonComponent>().RewindRequest);
        Assert.True(Instance<HistorySingletonComponent>().InResimulateMode);

        // The resimulation ends once its frames are run, and asks for no other rewind
        Frames(20);
        Assert.False(Instance<HistorySingletonComponent>().InResimulateMode);
        Assert.Equal(0, Instance<HistorySingletonComponent>().RewindRequest);
    }

    [Fact]
    public void LevelStartedDirectlyLoadsTheBootSceneAndQueuesItself()
    {
        // Starting in the level itself means no SceneSingletonComponent exists before the first
        // frame.
        Boot("Level");
        Assert.Null(Instance<SceneSingletonComponent>());

        // One frame in, the systems exist while AutoSystemLoader remains and the queue is empty;
        // one frame later "Level" is queued and the loader is gone.
        Frames(1);
        Assert.NotNull(Instance<SceneSingletonComponent>());
        Assert.NotNull(GameObject.Find("AutoSystemLoader"));
        Assert.Empty(Instance<SceneSingletonComponent>().SceneQueue);

        Frames(1);
        Assert.Equal(new[] { "Level" }, Instance<SceneSingletonComponent>().SceneQueue);
        Assert.Null(GameObject.Find("AutoSystemLoader"));
    }

    [Fact]
    public void LoaderInALevelLoadedFromTheGameLeavesTheSystemsAlone()
    {
        Boot();
        GameObject systems = Instance<SceneSingletonComponent>().gameObject;

        // Loading the level from the running game keeps the same systems object and queues
        // nothing, even after 5 frames.
        SceneManager.LoadScene("Level");
        Frames(5);

        Assert.Same(systems, Instance<SceneSingletonComponent>().gameObject);
        Assert.Empty(Instance<SceneSingletonComponent>().SceneQueue);
        Assert.Equal("Level", SceneManager.GetActiveScene().name);
    }
}
