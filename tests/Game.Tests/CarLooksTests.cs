using UnityEngine;
using Xunit;

public class CarLooksTests : GameTest
{
    private static Player[] Players
    {
        get { return Instance<PlayerStateSingletonComponent>().Players.ToArray(); }
    }

    private static T OnCar<T>(int player = 0) where T : Component
    {
        return Players[player].CurrentGameobject.GetComponent<T>();
    }

    private static void Hold(string action, bool held = true)
    {
        Assert.True(Program.Run((held ? "press 0 " : "release 0 ") + action));
        Frames(2);
    }

    [Fact]
    public void TheEngineRevsWhileTheCarSpeedsUpAndACrashSoundsAsLoudAsTheHit()
    {
        StartMatch(1);
        Go();
        CarAudio audio = OnCar<CarAudio>();
        Rigidbody body = OnCar<Rigidbody>();
        Hold("GAS");
        Assert.True(audio.engineAudio.isPlaying);
        Assert.Equal(audio.minPitch, audio.engineAudio.pitch);

        for (int i = 0; i < 30; i++)
        {
            body.velocity += body.transform.forward;
            Frames(1);
        }
        float revved = audio.engineAudio.pitch;
        Assert.True(revved > 0.5f);
        Frames(30);
        Assert.True(audio.engineAudio.pitch < revved);

        Assert.True(Program.Run("collide Car(Clone) Car(Clone)#2 5"));
        Frames(2);
        Assert.True(audio.crashAudio.isPlaying);
        Assert.Contains(audio.crashAudio.clip, audio.crashClip);
        Assert.Equal(0.75f, audio.crashAudio.volume, 3);
    }

    [Fact]
    public void TheTireSoundFollowsTheSkidAndTheHornSoundsWhileHonking()
    {
        StartMatch(1);
        Go();
        CarAudio audio = OnCar<CarAudio>();
        OnCar<CarStats>().Skidding = 0.5f;      // the tire effects will set it
        audio.isHonking = true;                 // the powerup button without a powerup will set it
        Frames(60);
        Assert.True(audio.tireAudio.isPlaying);
        Assert.Equal(0.5f, audio.tireAudio.volume);
        Assert.Equal(0.75f, audio.tireAudio.pitch);
        Assert.True(audio.HonkAudio.isPlaying);

        audio.isHonking = false;
        Frames(2);
        Assert.False(audio.HonkAudio.isPlaying);
    }
}
