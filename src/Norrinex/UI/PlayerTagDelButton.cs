/*
 * Backspace key for the tag entry field: each press removes the last character and does nothing
 * when the field is empty.
 */
using TMPro;
using UnityEngine;

namespace Norrinex.UI
{
	public class PlayerTagDelButton : IPlayerTagButton
	{
		private string _entryText;
		private TextMeshProUGUI _entryFieldText;

		public PlayerTagDelButton(TextMeshProUGUI entryFieldText)
		{
			_entryFieldText = entryFieldText;
		}

		int index = 0;

		private const int MAX_ENTRIES = 6;

		public void OnPress()
		{
			if (_entryFieldText.text.Length > 0)
			{
				_entryFieldText.text = _entryFieldText.text.Remove(_entryFieldText.text.Length - 1, 1);
			}
		}

		public void OnHighlight()
		{
			return;
		}

	}
}
