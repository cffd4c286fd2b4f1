/*
 * Steers a mech AI the same way as the on-foot mode. Tick caches the Rigidbody, moves tapped
 * buttons on, and then calls RunMech. RunMech chooses between the nearest unoccupied car, crate
 * and enemy, turns the chosen direction into stick axes filtered by downward ray probes, and
 * writes them into AiBrain.AiInputBehavior. The goal helpers set _runSpeed and tap X, so the stick
 * scale follows the goal chosen that tick. Compared with the person mode, the choice ratios and
 * reach distances are larger.
 */
using System;
using Norrinex;
using UnityEngine;

public class MechAi : IAiMode
{
    public string GameobjectTag => "Mech";

    public AiBrain AiBrain;
    public Rigidbody AiRigidbody;
    public LayerMask EnvironmentLayer;
    public LayerMask DangerLayer;

    private float _runSpeed = 1;
    private bool _pressingX;
    private bool _pressingB;

    public void Tick() {

        // Until a Rigidbody is found on AiBrain.AiTransform, the whole tick is skipped.
        if (AiRigidbody == null && !FindRigidbody(AiBrain.AiTransform))
            return;
        
        // Buttons advance before RunMech, so any tap it requests stays Pressed for this tick.
        UpdatePressedButtons();
        RunMech(AiBrain.AiTransform);
    }
    
    public void EndMode()
    {
        AiBrain.AiInputBehavior.BButton = AiInputBehavior.FakeKeyState.None;
        AiBrain.AiInputBehavior.XButton = AiInputBehavior.FakeKeyState.None;
    }

    /// <summary>
    /// Taps step from Pressed to Released to None across ticks, which lets TapXButton and
    /// TapAButton start a new tap once the state is back to None.
    /// </summary>
    public void UpdatePressedButtons()
    {

        //Tap X Button
        switch (AiBrain.AiInputBehavior.XButton)
        {
            case AiInputBehavior.FakeKeyState.Pressed:
                AiBrain.AiInputBehavior.XButton = AiInputBehavior.FakeKeyState.Released;
                break;
             case AiInputBehavior.FakeKeyState.Released:
                AiBrain.AiInputBehavior.XButton = AiInputBehavior.FakeKeyState.None;
                break;
        }

        //Tap A Button
        switch (AiBrain.AiInputBehavior.AButton)
        {
            case AiInputBehavior.FakeKeyState.Pressed:
                AiBrain.AiInputBehavior.AButton = AiInputBehavior.FakeKeyState.Released;
                break;
            case AiInputBehavior.FakeKeyState.Released:
                AiBrain.AiInputBehavior.AButton = AiInputBehavior.FakeKeyState.None;
                break;
        }
    }
    
    public void BeginMode()
    {
        // Sets the earliest time TryToEnterCar may act to half a second from now.
        AiBrain.AllowedCarEntryTime = Time.time + 0.5f;
    }

    private bool FindRigidbody(Transform aiPlayerTransform) {

        AiRigidbody = aiPlayerTransform.GetComponent<Rigidbody>();
        if (AiRigidbody != null)
            return true;

        return false;
    }

    private void RunMech(Transform aiPlayerTransform) {

        var currentPosition = aiPlayerTransform.position;

        var emptyCar = GameUtility.FindClosestUnoccupiedCar(currentPosition, out var emptyCarDistance);
        var normalCrate = GameUtility.FindClosestCrate(currentPosition, out var crateDistance);
        var fightTarget = GameUtility.FindClosestEnemy(currentPosition, out var fightTargetDistance);

        Vector3 direction;

        // An empty car must be under a quarter of the enemy's distance; for example, a car at 3
        // and an enemy at 15 gives 12 < 15. It is approached with AttackNearestEnemy, so the mech
        // taps X near it.
        if (emptyCar != null && emptyCarDistance * 4f < fightTargetDistance)
        {
            direction = AttackNearestEnemy(aiPlayerTransform, emptyCar);
        }
        else if (crateDistance * 10 < fightTargetDistance)
        {
            direction = PunchNearestCrate(aiPlayerTransform, normalCrate);
        }
        else
        {
            direction = AttackNearestEnemy(aiPlayerTransform, fightTarget);
        }

        // Stick values are the world x and z parts of the direction times _runSpeed. Vector3.up
        // from a null target yields zero on both.
        var horizontalAxis = Vector3.Dot(direction * _runSpeed, Vector3.right);
        var verticalAxis = Vector3.Dot(direction * _runSpeed, Vector3.forward);

        var lookDistance = 3f;
        // If only one probe finds EnvironmentLayer below it, the other axis is zeroed. If neither
        // finds it, both axes are zeroed.
        var leftBlocked = Physics.Raycast(currentPosition + lookDistance * horizontalAxis * Vector3.right + Vector3.up * 2f, Vector3.down, 12f, EnvironmentLayer);
        var forwardBlocked = Physics.Raycast(currentPosition + lookDistance * verticalAxis * Vector3.forward + Vector3.up * 2f, Vector3.down, 12f, EnvironmentLayer);
        
        //Try strafing if only one direction is blocked
        if (!forwardBlocked && leftBlocked)
        {
            verticalAxis = 0;
        } else if (forwardBlocked && !leftBlocked)
        {
            horizontalAxis = 0;
        } else if (!leftBlocked && !forwardBlocked)
        {
            horizontalAxis = 0;
            verticalAxis = 0;
        }
        
        AiBrain.AiInputBehavior.LeftStickHorizontalAxis = horizontalAxis;
        AiBrain.AiInputBehavior.LeftStickVerticalAxis = verticalAxis;
        
        if (UnityEngine.Random.Range(0f, 1f) > 0.99f)
            TapAButton();
    }

    /// <summary>
    /// Targets a point on the target's forward axis, offset up to 3 units toward the mech. Within
    /// 5.5 units it slows to half speed and taps X.
    /// </summary>
    private Vector3 AttackNearestEnemy(Transform aiPlayerTransform, Transform targetTransform)
    {
        if (targetTransform == null)
            return Vector3.up;
        
        var currentPosition = aiPlayerTransform.position;
        var crushDirection = (currentPosition - targetTransform.position).normalized * 3f;
        var closestPointBehindTheCar = targetTransform.position - targetTransform.forward + Vector3.Project(crushDirection, targetTransform.forward);
        var distance = Vector3.Distance(closestPointBehindTheCar, currentPosition);
        var direction = (closestPointBehindTheCar - currentPosition).normalized;
        Debug.DrawLine(currentPosition, closestPointBehindTheCar, Color.red);
        
        if (distance < 5.5f)
        {
            _runSpeed = 0.5f;
            TapXButton();
        }
        else
        {
            _runSpeed = 1f;
        }

        return direction;
    }

    /// <summary>
    /// Within 3.5 units of the crate centre, the mech slows to a quarter speed and taps X.
    /// </summary>
    private Vector3 PunchNearestCrate(Transform aiPlayerTransform, Transform crate)
    {
        if (crate == null)
            return Vector3.up;
        
        var cratePosition = crate.position;
        var currentPosition = aiPlayerTransform.position;
        var distance = Vector3.Distance(cratePosition, currentPosition);
        var direction = (cratePosition - currentPosition).normalized;
        Debug.DrawLine(currentPosition, cratePosition, Color.red);
        
        if (distance < 3.5f)
        {
            _runSpeed = 0.25f;
            TapXButton();
        }
        else
        {
            _runSpeed = 1f;
        }

        return direction;
    }

    private void TapXButton() {
        if (AiBrain.AiInputBehavior.XButton == AiInputBehavior.FakeKeyState.None)
            AiBrain.AiInputBehavior.XButton = AiInputBehavior.FakeKeyState.Pressed;
    }

    private void TapAButton() {
        if (AiBrain.AiInputBehavior.AButton == AiInputBehavior.FakeKeyState.None)
            AiBrain.AiInputBehavior.AButton = AiInputBehavior.FakeKeyState.Pressed;
    }

    /// <summary>
    /// Once the entry time has passed, B flips between Pressed and None on each call.
    /// </summary>
    private void TryToEnterCar()
    {
        if (Time.time < AiBrain.AllowedCarEntryTime) return;
        if (_pressingB == false) {
            _pressingB = true;
            AiBrain.AiInputBehavior.BButton = AiInputBehavior.FakeKeyState.Pressed;
        } else {
            _pressingB = false;
            AiBrain.AiInputBehavior.BButton = AiInputBehavior.FakeKeyState.None;
        }
    }
}
