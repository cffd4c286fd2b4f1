/*
 * Cinemachine extension that adds screen shake after the Aim stage. Two EventManager events feed
 * it. CameraShakeEvent adds to a single amount, which scales Perlin-noise position and rotation
 * offsets and then drains in a straight line. CameraShakeDirectionalEvent adds to a target vector;
 * the applied directional offset chases that target while the target eases back to zero. Both
 * inputs are scaled by GameStateSingletonComponent.ScreenShakeStrength and are dropped when that
 * singleton was not found at Start.
 */
using System;
using Cinemachine;
using UnityEngine;

public class CameraShake : CinemachineExtension
{
    // Noise
    private Vector3 _shakePosition;
    private Vector3 _shakeRotation;

    private Vector3 _positionShakeStrength = new Vector3(1f, 1f, 1f);
    private Vector3 _rotationShakeStrength = new Vector3(0.5f, 0.5f, 0.5f);

    private float _positionShakeFrequency = 10;
    private float _rotationShakeFrequency = 15;
    
    // Shake Values
    private float _shakeFalloff = 1f;

    private float _directionalShakeFalloff = 2f;
    private float _directionalShakeUpdateSpeed = 64f;
    
    // Noise Combine
    private float _shakeAmount;
    private float _directionalShakePower = 0.03f;
    private float _shakePower = 0.02f;

    private float _maxShakePower = 1.5f;

    private Vector3 _directionalShake;
    private Vector3 _directionalShakeTarget;

    private GameStateSingletonComponent _gameState;

    private void Start()
    {
        base.Awake();
        
        Singleton<EventManager>.Instance.Subscribe<CameraShakeEvent>(AddShake);
        Singleton<EventManager>.Instance.Subscribe<CameraShakeDirectionalEvent>(AddDirectionalShake);

        _gameState = MonoSingleton<GameStateSingletonComponent>.Instance;
    }

    private void AddDirectionalShake(CameraShakeDirectionalEvent eventDelegate)
    {
        if (_gameState == null)
            return;

        _directionalShakeTarget += eventDelegate.ShakeVector * _gameState.ScreenShakeStrength;
    }

    private void AddShake(CameraShakeEvent eventDelegate)
    {
        if (_gameState == null)
            return;

        // Each event adds ShakeStrength times 0.02 times the user's strength. For example,
        // strength 50 at user strength 1 adds 1.0.
        _shakeAmount += eventDelegate.ShakeStrength * _shakePower * _gameState.ScreenShakeStrength;
    }

    protected override void PostPipelineStageCallback(
        CinemachineVirtualCameraBase vcam,
        CinemachineCore.Stage stage, ref CameraState state, float deltaTime)
    {
        if (enabled)
        {
            if (stage == CinemachineCore.Stage.Aim)
            {
                // Only up to _maxShakePower (1.5) is used, and the stored amount is rebuilt from
                // the clamped value, so any excess is thrown away rather than saved up. Falloff 1
                // drains 1 per second, so a full 1.5 lasts 1.5 s.
                float amount = Mathf.Clamp(_shakeAmount, 0f, _maxShakePower);

                _shakeAmount = Mathf.Clamp(amount - Time.deltaTime * _shakeFalloff, 0f, Mathf.Infinity);

                // Every axis samples the noise at the same time value with its own fixed y offset,
                // so the axes move apart from each other. Each result, roughly between 0 and 1, is
                // scaled by that axis's strength.
                _shakePosition.x = Mathf.PerlinNoise(Time.time * _positionShakeFrequency, 0.11f) *
                                   _positionShakeStrength.x;

                _shakePosition.y = Mathf.PerlinNoise(Time.time * _positionShakeFrequency, 0.72f) *
                                   _positionShakeStrength.y;

                _shakePosition.z = Mathf.PerlinNoise(Time.time * _positionShakeFrequency, 0.45f) *
                                   _positionShakeStrength.z;

                _shakeRotation.x = Mathf.PerlinNoise(Time.time * _rotationShakeFrequency, 0.27f) *
                                   _rotationShakeStrength.x;

                _shakeRotation.y = Mathf.PerlinNoise(Time.time * _rotationShakeFrequency, 0.64f) *
                                   _rotationShakeStrength.y;

                _shakeRotation.z = Mathf.PerlinNoise(Time.time * _rotationShakeFrequency, 0.89f) *
                                   _rotationShakeStrength.z;

                // The target decays toward zero at a rate of 2 per second of deltaTime.
                _directionalShakeTarget =
                    Vector3.Lerp(
                        _directionalShakeTarget, Vector3.zero, 
                        Time.deltaTime * _directionalShakeFalloff);
           
                // The applied value chases the target with t = deltaTime × 64. Lerp clamps t to 1,
                // so at 60 fps (t ≈ 1.07) it jumps straight to the target.
                _directionalShake = 
                    Vector3.Lerp(
                        _directionalShake, _directionalShakeTarget, 
                        Time.deltaTime * _directionalShakeUpdateSpeed);

                // Noise offsets are scaled by the current amount. The directional offset is scaled
                // by a fixed 0.03.
                state.PositionCorrection += _shakePosition * _shakeAmount + _directionalShake * _directionalShakePower;
                state.OrientationCorrection *= Quaternion.Euler(_shakeRotation * _shakeAmount);
            }
        }
    }
}
