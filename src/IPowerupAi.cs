/*
 * Powerup AI contract that turns vehicle sensor readings into a float each tick.
 */
using UnityEngine;

public interface IPowerupAi
{
    float Tick(VehicleSensorSuite sensors);
}
