using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// A powerup button of the lobby's powerup selection: takes its powerup out of the pool that crates draw from,
/// or puts it back, and shows whether it is in.
/// </summary>
public class PowerupActivationUtility : MonoBehaviour
{
    public GameObject Powerup;

    private List<GameObject> _pool;
    private TextMeshProUGUI _stateText;

    private void Start()
    {
        PowerupList powerupList = MonoSingleton<GameStateSingletonComponent>.Instance.GameVersion.PowerupList;
        _pool = powerupList.SuperPowerups.Contains(Powerup) ? powerupList.SuperPowerups : powerupList.Powerups;
        _stateText = GetComponentInChildren<TextMeshProUGUI>();
        ShowState();
    }

    public void TogglePowerup()
    {
        if (!_pool.Remove(Powerup))
        {
            _pool.Add(Powerup);
        }

        CustomLogger.LogDebug(Powerup.name + (_pool.Contains(Powerup) ? " is back in the powerup pool." : " is out of the powerup pool."));
        ShowState();
    }

    private void ShowState()
    {
        _stateText.text = Powerup.name + (_pool.Contains(Powerup) ? ": On" : ": Off");
    }
}
