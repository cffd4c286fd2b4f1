// Stand-in for Rewired's RewiredStandaloneInputModule: menu directions from any Rewired player move the
// EventSystem's selection along the selected Selectable's navigation. No pointer, submit or cancel handling.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Rewired.Integration.UnityUI
{
    public class RewiredStandaloneInputModule : UIBehaviour
    {
        private const int PLAYER_COUNT = 9;

        // The game's menu action ids (RewiredConsts.Action.MENU_UP ...), set in the prefab data; -1 is none.
        public int menuUpActionId = -1;
        public int menuDownActionId = -1;
        public int menuLeftActionId = -1;
        public int menuRightActionId = -1;

        /// <summary>Sums every player's repeating menu directions, like the real module, and makes at most one move a frame.</summary>
        private void Update()
        {
            EventSystem eventSystem = EventSystem.current;
            if (eventSystem == null || eventSystem.currentSelectedGameObject == null) return;

            int x = 0;
            int y = 0;
            for (int id = 0; id < PLAYER_COUNT; id++)
            {
                Player player = ReInput.players.GetPlayer(id);
                if (player.GetButtonRepeating(menuRightActionId)) x++;
                if (player.GetButtonRepeating(menuLeftActionId)) x--;
                if (player.GetButtonRepeating(menuUpActionId)) y++;
                if (player.GetButtonRepeating(menuDownActionId)) y--;
            }
            if (x == 0 && y == 0) return;

            Selectable selected = eventSystem.currentSelectedGameObject.GetComponent<Selectable>();
            if (selected == null) return;
            Navigation navigation = selected.navigation;
            Selectable target;
            if (Mathf.Abs(x) > Mathf.Abs(y)) target = x > 0 ? navigation.selectOnRight : navigation.selectOnLeft;
            else target = y > 0 ? navigation.selectOnUp : navigation.selectOnDown;

            if (target != null && target.gameObject.activeInHierarchy) eventSystem.SetSelectedGameObject(target.gameObject);
        }
    }
}
