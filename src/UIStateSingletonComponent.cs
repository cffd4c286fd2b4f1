using System.Collections.Generic;
using Norrinex.UI;

/// <summary>
/// The menus: every menu by its type, the menus to go back to, the controller that owns menu input,
/// and whether the screen is faded to black.
/// </summary>
public class UIStateSingletonComponent : MonoSingleton<UIStateSingletonComponent>
{
    public Dictionary<System.Type, MenuController> AllMenus = new Dictionary<System.Type, MenuController>();
    public Stack<MenuController> PreviousMenu = new Stack<MenuController>();
    public InputState AuthorityInput;
    public bool AllMenusDisabled = true;
    public bool IsBlackedOut;
}
