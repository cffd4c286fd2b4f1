/*
 * Places the arena camera each frame relative to the pose it had at Start. When the match starts
 * it begins 30 units ahead and eases back over 2 s. Once a round winner is declared it eases 25
 * units ahead over 0.6 s. It also follows a smoothed average of the living players' positions and
 * leans its rotation a little toward them. Both zooms use unscaled time, but the player smoothing
 * uses scaled deltaTime.
 */
using System;
using UnityEngine;

public class CameraZoom : MonoBehaviour
{
    private Vector3 _zoomedInStartPosition;
    private float _matchZoomStart;
    private Vector3 _zoomedInEndPosition;
    private float _matchZoomStartLength = 2;
    /// <summary>
    /// With infinity the end blend stays at 0 until RoundWon runs: (time − ∞)/0.6 is −∞, which
    /// clamps to 0, and EaseOutCubic(0) is 0.
    /// </summary>
    private float _matchZoomEnd = float.PositiveInfinity;
    private float _matchZoomEndLength = 0.6f;
    
    public float playerFollowSpeed = 2;
    public float playerRotationFollowStrength = 0.025f;
    public float playerMoveFollowStrength = 1f;
    public float aimTargetUpwardNudge = 0.1f;

    private Quaternion _defaultRotation;
    private Vector3 _defaultPosition;

    private Vector3 _smoothedAveragePlayerPosition;
    
    private void Start()
    {
        _defaultPosition = transform.position;
        _defaultRotation = transform.rotation;
        
        // These offsets are taken along the starting forward direction and stored as world
        // vectors, so later rotation does not change them.
        _zoomedInStartPosition = transform.forward * 30;
        _zoomedInEndPosition = transform.forward * 25;

        Singleton<EventManager>.Instance.Subscribe<RoundWinnerDeclaredEvent>(RoundWon);
        _matchZoomStart = Time.unscaledTime;
    }

    private void RoundWon(RoundWinnerDeclaredEvent eventDelegate)
    {
        _matchZoomEnd = Time.unscaledTime;
    }

    private void Update()
    {
        float zoomedInStartBlend = EaseOutCubic(
            Mathf.Clamp01((Time.unscaledTime - _matchZoomStart) / _matchZoomStartLength));
        
        float zoomedInEndBlend = EaseOutCubic(
            Mathf.Clamp01((Time.unscaledTime - _matchZoomEnd) / _matchZoomEndLength));
        
        _smoothedAveragePlayerPosition = 
            Vector3.Lerp(
                _smoothedAveragePlayerPosition, 
                GetPlayerAveragePosition(_smoothedAveragePlayerPosition), 
                Time.deltaTime * playerFollowSpeed);

        // During the end zoom the vertical part of the follow point fades out and reaches 0 at
        // full blend.
        _smoothedAveragePlayerPosition.y *= 1 - zoomedInEndBlend;
        
        Vector3 zoomedInStartModifier = Vector3.Lerp(_zoomedInStartPosition, Vector3.zero, zoomedInStartBlend);
        Vector3 zoomedInEndModifier = Vector3.Lerp(Vector3.zero, _zoomedInEndPosition, zoomedInEndBlend);
        
        // The follow factor grows from playerMoveFollowStrength to that value plus 0.5 as the end
        // zoom finishes.
        transform.position = 
            _defaultPosition +
            zoomedInStartModifier +
            zoomedInEndModifier +
            _smoothedAveragePlayerPosition * (playerMoveFollowStrength + zoomedInEndBlend * 0.5f);

        // A slerp factor of 0.025 turns the camera only 2.5% of the way from its default rotation
        // toward the players.
        transform.rotation =
            Quaternion.Slerp(
                _defaultRotation, 
                Quaternion.LookRotation(
                    (_smoothedAveragePlayerPosition 
                     - transform.position 
                     + new Vector3(0, aimTargetUpwardNudge, 0))
                        .normalized, 
                    Vector3.up), 
                playerRotationFollowStrength);
    }

    private float EaseOutCubic(float t)
    {
        // Computes (t−1)³+1. For example, t = 0.5 gives −0.125 + 1 = 0.875, so most of the
        // movement happens early.
        t--;
        return t * t * t + 1;
    }

    private Vector3 GetPlayerAveragePosition(Vector3 currentTargetPosition)
    {
        var players  = MonoSingleton<PlayerStateSingletonComponent>.Instance.Players;

        var averagePosition = Vector3.zero;
        int validPositionsCount = 0;
        foreach (var player in players)
        {
            if (player.CurrentGameobject == null || player.IsDead)
            {
                continue;
            }
            averagePosition += player.CurrentGameobject.transform.position;
            validPositionsCount++;
        }

        if (validPositionsCount > 0)
        {
            averagePosition /= validPositionsCount;
            // The height is replaced by a constant −20, so only the horizontal average of the
            // players counts.
            averagePosition.y = -20;
            return averagePosition;
        }

        // With no living player that has an object, the current target is returned, so the Lerp in
        // Update holds still.
        return currentTargetPosition;
    }
}
