using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cars standing empty in the arena, which a player on foot can get into.
/// </summary>
public class CarStateSingletonComponent : MonoSingleton<CarStateSingletonComponent>
{
    public List<Transform> UnoccupiedCars = new List<Transform>();

    public void RegisterUnoccupiedCar(Transform car)
    {
        if (!UnoccupiedCars.Contains(car))
        {
            UnoccupiedCars.Add(car);
        }
    }

    public void DeregisterUnoccupiedCar(Transform car)
    {
        UnoccupiedCars.Remove(car);
    }
}
