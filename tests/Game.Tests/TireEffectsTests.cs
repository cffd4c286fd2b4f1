/*
 * Plays one-player matches and checks what the first player's car shows when its tyres slide:
 * smoke, skidmarks on the ground and fire, wheel heat that rises while drifting and falls
 * afterwards, and a fire burst that switches itself off. The constructor starts and begins a match
 * before each test and keeps the car. Drift sets the handbrake axis through a console command and
 * pushes the car sideways before letting two frames run.
 */
using UnityEngine;
using Xunit;

public class TireEffectsTests : GameTest
{
    private readonly GameObject _car;

    public TireEffectsTests()
    {
        StartMatch(1);
        Go();
        _car = Instance<PlayerStateSingletonComponent>().Players[0].CurrentGameobject;
    }

    /// <summary>
    /// The wheel group is looked up again on every read, so heat is taken after the frames have
    /// run.
    /// </summary>
    private WheelEffectsGroup Wheel
    {
        get { return _car.GetComponent<CarEffects>().WheelEffectsGroups[0]; }
    }

    // The pad holds the handbrake (or lets it go) while the car slides sideways at the speed
    private void Drift(float speed, float handbrake = 1f)
    {
        Assert.True(Program.Run("axis 0 HANDBRAKE " + handbrake));
        _car.GetComponent<Rigidbody>().velocity = _car.transform.right * speed;
        Frames(2);
    }

    [Fact]
    public void ASkiddingWheelSmokesAndMarksTheGroundAndADriftLightsFire()
    {
        GenericParticlesSingletonComponent particles = Instance<GenericParticlesSingletonComponent>();
        RenderTexture ground = Instance<SkidmarksSingletonComponent>().GetCurrentGroundRenderTexture();
        Assert.Equal(0, ground.MeshesDrawn);

        // Forcing slip on one back wheel is enough for smoke, skidmarks and a Skidding of 1, but
        // not for fire, which only comes from the longer drift below.
        _car.GetComponent<SimpleDrive>().BackLeftWheel.sidewaysSlip = 1f;
        Frames(10);
        Assert.True(particles.TireSmoke.EmittedCount > 0);
        Assert.True(ground.MeshesDrawn > 0);
        Assert.Equal(1f, _car.GetComponent<CarStats>().Skidding);
        Assert.Equal(0, particles.TireFire.EmittedCount);

        Drift(40f);
        Frames(90);
        Assert.True(particles.TireFire.EmittedCount > 0);
    }

    [Fact]
    public void DriftingHeatsTheWheelsByTheMetresDriftedAndTheyCoolAfter()
    {
        Drift(20f);
        // The baseline is taken after Drift's two frames. Sliding at 20 for 60 more frames must
        // add 20 ± 0.5 heat. With the handbrake off and no speed, the next 60 frames must remove
        // 10 ± 0.5.
        float heat = Wheel.Heat;
        Frames(60);
        Assert.InRange(Wheel.Heat - heat, 19.5f, 20.5f);

        Drift(0f, 0f);
        heat = Wheel.Heat;
        Frames(60);
        Assert.InRange(heat - Wheel.Heat, 9.5f, 10.5f);
    }

    [Fact]
    public void AFireBurstPlaysOnce()
    {
        CarEffects effects = _car.GetComponent<CarEffects>();
        effects.IsFireBursting = true;
        Frames(2);
        Assert.False(effects.IsFireBursting);
    }
}
