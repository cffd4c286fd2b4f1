/*
 * Checks what a car shows and sounds like as its player drives it: engine, tyre, horn and crash
 * audio, paint colours, lights and glow on its material, and dents in its body mesh. The helpers
 * read player 0's car by default and send press and release commands through Program.Run, waiting
 * two frames for the car to react. Paint reads the first renderer's shared material; the tests
 * expect the car's second renderer to share it and each car to own a separate one.
 */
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

    private static Material Paint(CarMaterialHandler looks)
    {
        return looks.PlayerRenderers[0].sharedMaterial;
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
        // With the car still at rest, the engine plays at its lowest pitch.
        Assert.Equal(audio.minPitch, audio.engineAudio.pitch);

        for (int i = 0; i < 30; i++)
        {
            // This adds 1 unit per second of forward speed each frame, about 30 after the loop, to
            // make the engine rev.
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
        // A collision of magnitude 5 must play one of the crash clips at volume 0.75, checked to 3
        // decimals.
        Assert.Equal(0.75f, audio.crashAudio.volume, 3);
    }

    [Fact]
    public void TheTireSoundFollowsTheSkidAndTheHornSoundsWhileHonking()
    {
        StartMatch(1);
        Go();
        CarAudio audio = OnCar<CarAudio>();
        SimpleDrive drive = OnCar<SimpleDrive>();
        foreach (WheelCollider wheel in new[] { drive.FrontRightWheel, drive.FrontLeftWheel, drive.BackRightWheel, drive.BackLeftWheel })
        {
            // GetGroundHit reports this slip for each wheel, since a wheel counts as grounded
            // unless told otherwise.
            wheel.sidewaysSlip = 0.6f;
        }
        // The test expects holding POWERUP to sound the horn.
        Assert.True(Program.Run("press 0 POWERUP"));
        Frames(60);
        Assert.True(audio.tireAudio.isPlaying);
        Assert.Equal(0.5f, audio.tireAudio.volume, 3);
        Assert.Equal(0.75f, audio.tireAudio.pitch, 3);
        Assert.True(audio.HonkAudio.isPlaying);

        Assert.True(Program.Run("release 0 POWERUP"));
        Frames(3);
        Assert.False(audio.HonkAudio.isPlaying);
    }

    [Fact]
    public void EachCarAppearsAfterItsDelayInItsPlayersColoursAndBody()
    {
        StartMatch(1);
        // Before Go() the car's body renderer is still off, because each car shows only once its
        // delay has passed.
        Assert.False(OnCar<CarMaterialHandler>().PlayerRenderers[0].enabled);
        Go();
        foreach (Player player in Players)
        {
            CarMaterialHandler looks = player.CurrentGameobject.GetComponent<CarMaterialHandler>();
            CarVisualData variant = player.VisualData.CarVariants[player.CarBodyIndex];
            Assert.True(looks.PlayerRenderers[0].enabled);
            Assert.True(looks.PlayerShadow.enabled);
            Assert.Equal(variant.MainCarColor, Paint(looks).GetColor(CarMaterialHandler.MainColorId));
            Assert.Equal(variant.TrimCarColor, Paint(looks).GetColor(CarMaterialHandler.TrimColorId));
            // The second renderer must use the very same material object, so paint set once shows
            // on both.
            Assert.Same(Paint(looks), looks.PlayerRenderers[1].sharedMaterial);
            Assert.Same(variant.CarBodyMesh, looks.CarBody.sharedMesh);
        }
        // Cars of different players must not share one paint material.
        Assert.NotEqual(Paint(OnCar<CarMaterialHandler>(0)), Paint(OnCar<CarMaterialHandler>(1)));
    }

    [Fact]
    public void BrakeAndReverseLightsFollowTheDriveAndTheGlowFollowsTheBurn()
    {
        StartMatch(1);
        Go();
        Material paint = Paint(OnCar<CarMaterialHandler>());
        Hold("BRAKES");
        Assert.Equal(1f, paint.GetFloat(CarMaterialHandler.BrakesOn));
        Assert.Equal(0f, paint.GetFloat(CarMaterialHandler.InReverse));

        // Brakes are released before reverse is held, so each flag is checked on its own.
        Hold("BRAKES", false);
        Hold("REVERSE");
        Assert.Equal(0f, paint.GetFloat(CarMaterialHandler.BrakesOn));
        Assert.Equal(1f, paint.GetFloat(CarMaterialHandler.InReverse));

        OnCar<CarStats>().BurnedAmount = 1.75f;  // burning hits will raise it
        Frames(1);
        // A burned amount of 1.75 must give a glow of 0.5 within a frame.
        Assert.Equal(0.5f, paint.GetFloat(CarMaterialHandler.BurningGlow));
    }

    [Fact]
    public void ACarLeftEmptyTakesTheUnownedLook()
    {
        StartMatch(1);
        Go();
        Material paint = Paint(OnCar<CarMaterialHandler>());
        Press("DISMOUNT");
        PlayerVisualsData unowned = Instance<PlayerStateSingletonComponent>().UnownedPlayerVisualData;
        Assert.Equal(unowned.MainCarColor, paint.GetColor(CarMaterialHandler.MainColorId));
        Assert.Equal(unowned.SecondaryCarColor, paint.GetColor(CarMaterialHandler.SecondaryColorId));
    }

    [Fact]
    public void AHitOnTheFrontDentsTheFrontOfThisCarOnlyAndBreaksTheWindshield()
    {
        StartMatch(1);
        Go();
        Dentable dentable = OnCar<Dentable>();
        Transform car = dentable.transform;
        Vector3[] box = dentable.DentableMesh.sharedMesh.vertices;

        // The hit is 2 units ahead of the car and 1.3 up, near the windshield, and the impact
        // sphere has a radius of 1.5 and a depth of 0.2.
        Vector3 hit = car.position + car.forward * 2f + car.up * 1.3f;
        dentable.SphereImpact(hit, -car.forward, 1.5f, 0.2f);
        // If this second impact dented the car, vertices near its nose but outside the first
        // sphere would move and the loop below would fail.
        dentable.SphereImpact(car.position + car.forward * 2f, -car.forward, 1.5f, 0.2f);     // too soon: no dent
        Vector3[] dented = dentable.DentableMesh.mesh.vertices;
        for (int i = 0; i < box.Length; i++)
        {
            bool near = Vector3.Distance(car.TransformPoint(box[i]), hit) < 1.5f;
            // Each vertex within 1.5 of the hit must move 0.2 back along the car's local z, and
            // every other vertex must stay put, to 4 decimals.
            Vector3 moved = near ? new Vector3(0f, 0f, -0.2f) : Vector3.zero;
            Assert.Equal(0f, Vector3.Distance(box[i] + moved, dented[i]), 4);
        }
        // The body mesh asset of the player's variant must keep its undented vertices.
        Assert.Equal(box, Players[0].VisualData.CarVariants[Players[0].CarBodyIndex].CarBodyMesh.vertices);

        Assert.True(dentable.WindshieldBroken);
        Assert.False(dentable.RearBroken);
        Assert.True(dentable.WindshieldParticles.isPlaying);
        Assert.Equal(1f, Paint(OnCar<CarMaterialHandler>()).GetColor(Shader.PropertyToID("_BrokenGlass")).r);
    }
}
