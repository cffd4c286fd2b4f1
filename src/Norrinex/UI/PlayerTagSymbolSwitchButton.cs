/*
 * Stores a set of symbol strings and a player slot; its press and highlight handlers do nothing.
 */
using TMPro;
using UnityEngine;

namespace Norrinex.UI
{
	public class PlayerTagSymbolSwitchButton : IPlayerTagButton
	{
		private string[] _entryTextArray;
		private PlayerSlot _playerslot;

		public PlayerTagSymbolSwitchButton(string[] entryText, PlayerSlot playerSlot)
		{
			_entryTextArray = entryText;
			_playerslot = playerSlot;
		}

		public void OnPress()
		{
			return;
		}

		public void OnHighlight()
		{
			return;
		}
	}
}
