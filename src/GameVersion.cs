using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What this build of the game offers: how many car bodies players may pick from and the powerups crates hold.
/// </summary>
[CreateAssetMenu(fileName = "GameVersion", menuName = "Data/GameVersion")]
public class GameVersion : ScriptableObject
{
    public int CarVariantCount;
    public PowerupList PowerupList;
}

/// <summary>
/// The powerup prefabs that crates draw from; the lobby's powerup selection takes them out and puts them back.
/// </summary>
[System.Serializable]
public class PowerupList
{
    public List<GameObject> Powerups = new List<GameObject>();
    public List<GameObject> SuperPowerups = new List<GameObject>();
}
