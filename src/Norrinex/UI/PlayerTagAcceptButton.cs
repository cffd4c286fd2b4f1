/*
 * A tag-entry button whose press only sets the menu's NewNameAccepted flag and leaves the menu to
 * act on it; highlighting it does nothing.
 */
using TMPro;
using UnityEngine;

namespace Norrinex.UI
{
	public class PlayerTagAcceptButton : IPlayerTagButton
	{
		private string _acceptedEntryText;
		private TextMeshProUGUI _entryFieldText;
		private PlayerTagMenuUI _playerTagMenu;
		private Player _player;

		public PlayerTagAcceptButton(string acceptedEntry, TextMeshProUGUI entryFieldText, PlayerTagMenuUI playerTagMenu)
		{
			_entryFieldText = entryFieldText;
			_acceptedEntryText = acceptedEntry;
			_playerTagMenu = playerTagMenu;
		}

		public void OnPress()
		{
			_playerTagMenu.NewNameAccepted = true;
			return;
		}

		public void OnHighlight()
		{
			return;
		}
	}
}
