/*
 * Multi-tap character key for the tag entry field: repeated presses cycle through the letters of
 * _entryText, each new letter replacing the one just typed. Highlighting resets the cycle, so the
 * next press appends a new letter.
 */
using TMPro;
using UnityEngine;

namespace Norrinex.UI
{
	public class PlayerTagCharButton : IPlayerTagButton
	{
		private string _entryText;
		private TextMeshProUGUI _entryFieldText;

		public PlayerTagCharButton(string entryText, TextMeshProUGUI entryFieldText)
		{
			_entryText = entryText;
			_entryFieldText = entryFieldText;
		}

		int index = 0;

		bool _firstPressHappened;

		private const int MAX_ENTRIES = 7;

		public void OnPress()
		{
			// With entryText "abc", presses give "a", then "b", then "c", then "a" again. Once the
			// field holds 7 characters, a press replaces the last one instead of appending, so
			// this key never makes the field longer than 7.
			if (_entryFieldText.text.Length <= MAX_ENTRIES)
			{
				if (_firstPressHappened || _entryFieldText.text.Length == MAX_ENTRIES)
				{
					if (_entryFieldText.text.Length > 0)
					{
						_entryFieldText.text = _entryFieldText.text.Remove(_entryFieldText.text.Length - 1);
					}
				}
				_entryFieldText.text += _entryText[index];
			}
			else
			{
				Debug.Log("Max Entries");
			}

			_firstPressHappened = true;
			index = (index + 1) % _entryText.Length;
		}

		public void OnHighlight()
		{
			_firstPressHappened = false;
			index = 0;
		}

	}
}
