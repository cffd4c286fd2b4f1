/*
 * Drops one landmine per press of the input, up to LandminesLeft, and hands each mine the owning
 * player through Prime. Presses are edge-detected with _keyHeldDown, and Remove runs on the first
 * input update after the last mine is gone.
 */
using UnityEngine;

public class LandmineLayerPowerup : Powerup
{
    public GameObject LandminePrefab;
    public Transform LandmineOrigin;
    public int LandminesLeft = 3;
    int _landmineIndex = 0;
    private bool _keyHeldDown;
    
    [Header("Audio")]
    public AudioSource gunshotAudio;
    public AudioClip[] gunshotClip;

    public override void Init(Transform owner)
    {
        base.Init(owner);
        PowerupAi = new StickyBombAi();
    }

    public override void UpdateInput(bool state)
    {
        if (IsBeingRemoved)
        {
            return;
        }
        if (LandminesLeft <= 0)
        {
            Remove();
        }
        if (state)
        {
            if (!_keyHeldDown && LandminesLeft > 0)
            {
                _keyHeldDown = true;
                PlayFiringAudio(gunshotAudio);
                FireBomb();
            }
        }
        else
        {
            _keyHeldDown = false;
        }
    }

    void FireBomb()
    {
        var bombObject = SpawnUtility.SpawnGameObject(LandminePrefab, LandmineOrigin.position, LandmineOrigin.rotation);
        var bombComponent = bombObject.GetComponent<Landmine>();
        bombComponent.Prime(OwningPlayer);
        LandminesLeft--;
    }

    void PlayFiringAudio(AudioSource gunShot)
    {
        // The integer overload of Random.Range excludes its upper bound, so any index from 0 to
        // Length - 1 can be picked; the array needs at least one clip.
        int randomInt = UnityEngine.Random.Range(0, gunshotClip.Length);
        gunShot.clip = gunshotClip[randomInt];
        gunShot.Play();
    }
}
