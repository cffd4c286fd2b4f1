/*
 * Runs matches with console commands and frame stepping, and checks how the arena behaves. It
 * covers objects that leave the arena, the laser, the grinder and the rolling ball, joints that
 * break, how level pieces take impacts, punches and blasts, the furnace sound, when the hippos
 * start, and the tyres dropped by the P key. Players and Part read live scene state by path.
 * NextArena steps frames until the match is back in its starting sequence.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WorldTests : GameTest
{
    private static List<Player> Players
    {
        get { return Instance<PlayerStateSingletonComponent>().Players; }
    }

    private static T Part<T>(string path)
    {
        return GameObject.Find(path).GetComponent<T>();
    }

    // Runs until the round that follows, in the next arena of the list, is loaded
    private static void NextArena()
    {
        // Stepping stops as soon as the state is StartingSequence. If 400 frames pass first, the
        // loop just ends and the test carries on from wherever the match is.
        for (int i = 0; i < 400 && Instance<MatchSingletonComponent>().CurrentGameState != GameState.StartingSequence; i++)
        {
            Frames(1);
        }
    }

    [Fact]
    public void WhatLeavesTheArenaIsDestroyedUntilTheRoundIsComplete()
    {
        StartMatch(1);
        Go();
        GameObject flying = Players[0].CurrentGameobject;
        GameObject falling = Players[1].CurrentGameobject;
        // Player 0 is put high above the arena and player 1 below it. Only the one below is
        // expected to be disabled and counted as dead, and no crate may be switched off.
        flying.transform.position = new Vector3(0f, 30f, 55f);
        falling.transform.position = new Vector3(0f, -12f, 0f);
        Frames(2);
        Assert.True(flying.activeSelf);
        Assert.All(Instance<MatchSingletonComponent>().PowerupCrates, crate => Assert.True(crate.gameObject.activeSelf));
        Assert.False(falling.activeSelf);
        Assert.True(Players[1].IsDead);

        bool complete = false;
        // The handler moves the flying car far out sideways once the round completes. The final
        // check expects that car to stay active, so leaving the arena no longer destroys it at
        // that point.
        Singleton<EventManager>.Instance.Subscribe<RoundCompleteEvent>(e =>
        {
            complete = true;
            flying.transform.position = new Vector3(100f, 1f, 0f);
        });
        for (int i = 0; i < 400 && !complete; i++)
        {
            Frames(1);
        }
        Assert.True(complete);
        Assert.True(flying.activeSelf);
    }

    [Fact]
    public void TheLaserBurnsACarTheGrinderGrindsOneAndTheRollingBallShakesTheCamera()
    {
        StartMatch(1);
        Go();
        GameObject lasered = Players[0].CurrentGameobject;
        // At z -8 the car is still active after 45 frames and dead by 75, so the laser kills it
        // between those two points.
        lasered.transform.position = new Vector3(0f, 1f, -8f);
        Frames(45);
        Assert.True(lasered.activeSelf);
        Frames(30);
        Assert.True(Players[0].IsDead);

        GameObject caught = Players[1].CurrentGameobject;
        AudioSource grinding = Part<AudioSource>("Arena01/Grinder/Rollers");
        // In one frame the collision joins the car to the rollers' body with a spring joint. The
        // rollers' sound is silent at first and playing 30 frames later, once the player is dead.
        Assert.True(Program.Run("collide Car(Clone) Grinder"));
        Frames(1);
        Assert.Same(grinding.GetComponent<Rigidbody>(), caught.GetComponent<SpringJoint>().connectedBody);
        Assert.False(grinding.isPlaying);
        Frames(30);
        Assert.True(Players[1].IsDead);
        Assert.True(grinding.isPlaying);

        NextArena();
        Go();
        var shakes = new List<CameraShakeEvent>();
        Singleton<EventManager>.Instance.Subscribe<CameraShakeEvent>(shakes.Add);
        // One collision must publish exactly one shake event, with a strength of 30.
        Assert.True(Program.Run("collide RollingBall Car(Clone) 10"));
        Frames(1);
        Assert.Equal(30f, Assert.Single(shakes).ShakeStrength);
        Rigidbody ball = Part<Rigidbody>("Arena02/RollingBall");
        // The ball's Collider child must sit one unit ahead along the ball's direction of travel
        // and 0.4 below it. This is checked with Vector3's approximate equality.
        Vector3 lead = ball.transform.Find("Collider").position - ball.position;
        Assert.True(lead == ball.velocity.normalized + Vector3.down * 0.4f);
    }

    [Fact]
    public void ABrokenJointLetsGo()
    {
        StartMatch(1);
        Go();
        Assert.True(Program.Run("collide Car(Clone) Grinder"));
        Frames(1);
        GameObject caught = Players[0].CurrentGameobject;
        Transform door = GameObject.Find("Arena01/Catwalk/Gate/Door").transform;
        // The engine destroys a joint that breaks
        Object.Destroy(caught.GetComponent<SpringJoint>());
        Object.Destroy(door.GetComponent<HingeJoint>());
        // With its spring joint gone, the caught car is still active and the rollers keep playing.
        // With its hinge gone, the door is detached from its parent.
        Frames(40);
        Assert.True(caught.activeSelf);
        Assert.True(Part<AudioSource>("Arena01/Grinder/Rollers").isPlaying);
        Assert.Null(door.parent);
    }

    [Fact]
    public void LevelPiecesAnswerImpactsPunchesAndExplosionsAsTheirCodeSays()
    {
        StartMatch(1);
        Go();
        var railing = Part<BreakableLevelInteraction>("Arena01/Catwalk/Railing2");
        var cart = Part<DestructableInteraction>("Arena01/OreCarts/OreCart1");
        Rigidbody punched = Part<Rigidbody>("Arena01/Buckets/Bucket1");
        Rigidbody blown = Part<Rigidbody>("Arena01/Buckets/Bucket2");

        Assert.True(Program.Run("collide Car(Clone) OreCart1 10"));
        Frames(2);
        // Cart health is checked to three decimals. The impact brings it to 3, the punch brings it
        // to 2 and the blast brings it to 1.
        Assert.Equal(3f, cart.Health, 3);

        // Drivers' punches are not in the build yet
        foreach (IObjectInteraction piece in new IObjectInteraction[] { railing, cart, punched.GetComponent<PropInteraction>() })
        {
            Rigidbody body = ((Component)piece).GetComponent<Rigidbody>();
            // Each piece is punched with the same arguments on behalf of player 0. The prop must
            // then move faster than 1 along x, while the railing stays kinematic until the blast.
            piece.Punched(body, Vector3.right, body.position, 60f, 0f, Players[0]);
        }
        Frames(2);
        Assert.Equal(2f, cart.Health, 3);
        Assert.True(punched.velocity.x > 1f);
        Assert.True(railing.GetComponent<Rigidbody>().isKinematic);

        GameObject mine = SpawnUtility.SpawnGameObject((GameObject)AssetFiles.Load("Landmine"), new Vector3(0f, 0f, -31f), Quaternion.identity);
        mine.GetComponent<Landmine>().Prime(Players[0]);
        Frames(80);
        Assert.True(Program.Run("collide Car(Clone) Landmine(Clone)"));
        // The body is taken before the blast because the railing component is destroyed by it. The
        // body itself remains, now falling under gravity and playing its Debris particles.
        Rigidbody broken = railing.GetComponent<Rigidbody>();
        Frames(80);
        Assert.True(railing == null);
        Assert.False(broken.isKinematic);
        Assert.True(broken.useGravity);
        Assert.True(broken.transform.Find("Debris").GetComponent<ParticleSystem>().isPlaying);
        Assert.Equal(1f, cart.Health, 3);
        Assert.True(blown.velocity.x > 0f && blown.velocity.z > 0f);
    }

    [Fact]
    public void TheFurnaceRoarsTheHipposStartInTurnAndPDropsTyres()
    {
        StartMatch(1);
        Go();
        var furnace = Part<FurnaceAudio>("Arena01/Furnace");
        // As the furnace's blast animation sets it
        furnace.Activate = true;
        Frames(1);
        Assert.True(furnace.AudioSource1.isPlaying);
        // Set again one frame later, Activate must not start the second source within 30 frames.
        // After 35 more frames, another Activate leaves both sources playing.
        furnace.Activate = true;
        Frames(30);
        Assert.False(furnace.AudioSource2.isPlaying);
        Frames(35);
        furnace.Activate = true;
        Frames(1);
        Assert.True(furnace.AudioSource1.isPlaying && furnace.AudioSource2.isPlaying);

        // The second car is sent into the pit before NextArena waits for the next arena.
        Assert.True(Program.Run("collide Car(Clone)#2 Pit"));
        NextArena();
        var hippos = Part<HippoTiming>("Arena02/Hippos").HippoAnimators;
        // When the arena loads, only the first hippo has the Start state. 106 frames later the
        // second has it too, and the last two are still empty.
        Assert.Equal(new[] { "Start", "", "", "" }, hippos.ConvertAll(hippo => hippo.State));
        Frames(106);
        Assert.Equal(new[] { "Start", "Start", "", "" }, hippos.ConvertAll(hippo => hippo.State));

        // One press and release of P must give 20 tyres at height 15, each within 40 of the origin
        // on x and z.
        Assert.True(Program.Run("keydown P"));
        Frames(1);
        Assert.True(Program.Run("keyup P"));
        Frames(1);
        Transform[] tyres = System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name == "Tyre(Clone)");
        Assert.Equal(20, tyres.Length);
        Assert.All(tyres, tyre => Assert.True(tyre.position.y == 15f && Mathf.Abs(tyre.position.x) <= 40f && Mathf.Abs(tyre.position.z) <= 40f));
    }
}
