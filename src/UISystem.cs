using System.Linq;
using Norrinex.UI;

/// <summary>
/// Ticks every menu each frame, paused or not, and keeps track of whether any menu is showing.
/// </summary>
public class UISystem : IGameSystem
{
    private UIStateSingletonComponent _uiState;

    public void Initialize()
    {
        _uiState = MonoSingleton<UIStateSingletonComponent>.Instance;
    }

    public void Tick()
    {
        foreach (MenuController menu in _uiState.AllMenus.Values.ToList())
        {
            if (menu != null)
            {
                menu.Tick();
            }
        }

        _uiState.AllMenusDisabled = _uiState.AllMenus.Values.All(menu => menu == null || !menu.Enabled);
    }
}
