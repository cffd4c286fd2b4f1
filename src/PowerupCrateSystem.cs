/*
 * Each Tick scans the match's crate list, settles every broken crate, then checks the props it has
 * thrown. A crate broken by a car gives its powerup straight to the car that hit it. A crate
 * broken by a driver spawns a prop, kept in _props with the powerup it carries, and a later Tick
 * gives that powerup to whichever PowerupUser the prop reports touching.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pays out the round's crates: a crate a car broke queues its powerup on that car; a crate a driver punched open
/// throws its powerup as a prop in the punch's direction, and the first car to touch the prop gets the powerup.
/// </summary>
public class PowerupCrateSystem : IGameSystem
{
    private const float PROP_THROW_SPEED = 8f;
    private const float PROP_THROW_UP_SPEED = 4f;

    private MatchSingletonComponent _match;
    private readonly Dictionary<PowerupProp, GameObject> _props = new Dictionary<PowerupProp, GameObject>();

    public void Initialize()
    {
        _match = MonoSingleton<MatchSingletonComponent>.Instance;
    }

    public void Tick()
    {
        // Walking backward lets RemoveAt drop entries without skipping the next one; destroyed
        // crates compare equal to null and are only dropped.
        for (int i = _match.PowerupCrates.Count - 1; i >= 0; i--)
        {
            PowerupCrate crate = _match.PowerupCrates[i];
            if (crate == null)
            {
                _match.PowerupCrates.RemoveAt(i);
            }
            else if (crate.brokenByCar)
            {
                if (crate.collidedPowerupUser != null)
                {
                    crate.collidedPowerupUser.QueuedPowerup = crate.Powerup;
                }
                crate.BreakOpen();
                _match.PowerupCrates.RemoveAt(i);
            }
            else if (crate.brokenByDriver)
            {
                ThrowProp(crate);
                crate.BreakOpen();
                _match.PowerupCrates.RemoveAt(i);
            }
        }

        // Iterates a copy because entries are removed from _props inside the loop.
        foreach (KeyValuePair<PowerupProp, GameObject> prop in new List<KeyValuePair<PowerupProp, GameObject>>(_props))
        {
            if (prop.Key == null)
            {
                _props.Remove(prop.Key);
            }
            else if (prop.Key.CollidedPowerupUser != null)
            {
                // Replaces any powerup already queued on that car.
                prop.Key.CollidedPowerupUser.QueuedPowerup = prop.Value;
                _props.Remove(prop.Key);
                Object.Destroy(prop.Key.gameObject);
            }
        }
    }

    private void ThrowProp(PowerupCrate crate)
    {
        GameObject prop = SpawnUtility.SpawnGameObject(MonoSingleton<SpawnQueueSingletonComponent>.Instance.PowerupPropPrefab,
            crate.transform.position + Vector3.up, Quaternion.identity);
        // With a punch direction of (1, 0, 0) the prop flies off at (8, 4, 0) from one unit above
        // the crate.
        prop.GetComponent<Rigidbody>().velocity = crate.brokenByDriverDirection * PROP_THROW_SPEED + Vector3.up * PROP_THROW_UP_SPEED;
        _props[prop.GetComponent<PowerupProp>()] = crate.Powerup;
        CustomLogger.LogDebug(crate.Powerup.name + " was punched out of a crate.");
    }
}
