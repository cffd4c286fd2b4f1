/*
 * Fires one missile per press from a fixed set of launch points, then removes itself. Each press
 * spawns a Missile at the next dummy's position and rotation, aims it at the closest enemy if one
 * is found, and moves _missileIndex on. Holding the input fires only once, because _keyHeldDown is
 * cleared only when the input is released.
 */
using UnityEngine;

public class MissileLauncherPowerup : Powerup
{
    public GameObject[] MissileDummies;
    public GameObject MissilePrefab;

    int _missileIndex;
    PlayerStateSingletonComponent _playerState;
    bool _keyHeldDown;

    [Header("Audio")] public AudioSource gunshotAudio;
    public AudioClip[] gunshotClip;

    public override void Init(Transform owner)
    {
        base.Init(owner);
        PowerupAi = new MissileLauncherAi();
        _playerState = MonoSingleton<PlayerStateSingletonComponent>.Instance;
    }

    public override void UpdateInput(bool state)
    {
        if (IsBeingRemoved) { return; }

        // The index reaches the dummy count only after the last missile, so removal happens on the
        // input update that follows the final shot.
        if (_missileIndex >= MissileDummies.Length)
        {
            Remove();
        }

        if (!state)
        {
            _keyHeldDown = false;
        }
        else
        {
            if (!_keyHeldDown)
            {
                if (_missileIndex < MissileDummies.Length)
                {
                    _keyHeldDown = true;
                    PlayFiringAudio(gunshotAudio);
                    FireMissile();
                }
            }
        }
    }

    private void FireMissile()
    {
        var closestEnemy = GameUtility.FindClosestEnemy(transform.position, out float distance);

        // The dummy's position and rotation give the launch point and the direction in which
        // Missile.Launch pushes the missile.
        var missile = SpawnUtility.SpawnGameObject(MissilePrefab, MissileDummies[_missileIndex].transform.position,
                MissileDummies[_missileIndex].transform.rotation)
            .GetComponent<Missile>();
        
        missile.Launch(OwningPlayer, closestEnemy != null ? closestEnemy : null);

        _missileIndex++;
    }

    private void PlayGunEffects(ParticleSystem muzzleFlash)
    {
        for (int i = 0; i < 3; i++)
        {
            muzzleFlash.Emit(3);
            PlayFiringAudio(gunshotAudio);
        }
    }

    private void PlayFiringAudio(AudioSource gunShot)
    {
        // Picks a random clip from gunshotClip, so the array must hold at least one clip.
        var i = Random.Range(0, gunshotClip.Length);
        gunShot.clip = gunshotClip[i];
        gunShot.Play();
    }
}
