using Norrinex.UI;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Grid by index into _playerTagButtons and _keypadButtonImage: rows of three are 0-2, 3-5 and 6-8
/// (charSet 0-8), then 9-11 (delete, charSet[9], symbol switch with charSet[10]), and 12 alone is
/// accept. The navigation methods, including their hard-coded 12 and 2, depend on exactly these 13
/// entries.
/// </summary>
public class PlayerTagMenuUI : MonoBehaviour
{
	/// <summary>
	/// amount of columns per row
	/// </summary>
	private const int PLAYER_TAG_MENU_COLUMNS = 3;

	/// <summary>
	/// 9 keypad buffons plus 1 delete button plus 1 charator button
	/// </summary>
	private const int PLAYER_TAG_MENU_ENTRY_COUNT = 11;

	/// <summary>
	/// enable and diable menu true->enable flase->disable
	/// </summary>
	public bool CustomPlayerTagMenuEnabled;

	/// <summary>
	/// true->user enter new name in custom menu
	/// </summary>
	public bool NewNameAccepted;

	/// <summary>
	/// the ASGO state list of char selections
	/// </summary>
	public CharListSGO entryTextCharList;

	/// <summary>
	/// the accepted new name selected in Custom player tag
	/// </summary>
	public string acceptedEntryText;

	// Circular index of the current player tag menu buttons for input purposes.
	// Designed so only up/down/left/right input is required. Will infinitely push
	// user left and right through the list and changes rows once the columna boundary
	// is passed.
	private int _currentPlayerTagMenuIndex;

	// Stores the TEXT components of the text element of each button.
	internal TextMeshProUGUI entryFieldText;

	// Game object of the player tag menu. A sibling to the normal player tag color menu
	private GameObject _customPlayerTagMenu;

	// Track the column before moving to delete/accept buttons so function properly when moving back
	private int _previousColumn;

	// Stores the PlayerTagButtons for each menu option on display
	private List<IPlayerTagButton> _playerTagButtons;

	// Stores the text elements from TMPro library for easy manipulation due to limited selection.
	private List<TextMeshProUGUI> _keypadButtonText;

	// store the image element component of the button
	private List<Image> _keypadButtonImage;

	// Default the color of the button to white
	private readonly Color _keypadButtonDefaultColor = Color.white;

	// set the selected button highlight to Orange
	private readonly Color _keypadButtonHighlightColor = new Color(1, 0.51f, 0.1f);

	/// <summary>
	/// _keypadButtonImage and _playerTagButtons are filled in the same order and must stay
	/// index-aligned, because navigation indexes both with _currentPlayerTagMenuIndex.
	/// </summary>
	private void Awake()
	{
		// Get the game object of the player tag color menu as a sibling.
		_customPlayerTagMenu = transform.Find("Content/CustomPlayerTagMenu").gameObject;

		// Only an assigned entryText list whose size matches the char entry array in LoadoutConfigurationUI.cs builds the keypad
		if (entryTextCharList != null && entryTextCharList.CharElement[0].charSet.Length == PLAYER_TAG_MENU_ENTRY_COUNT)
		{
			// Find the text entry component of player tag menu to store the text selected
			entryFieldText = transform.Find("Content/CustomPlayerTagMenu/Row0/EntryField/SignPanel/Text").GetComponent<TextMeshProUGUI>();

			// intialize the array to store the key pad char components
			_keypadButtonText = new List<TextMeshProUGUI>();

			// pad button component to heighlight selected option
			_keypadButtonImage = new List<Image>();

			// initialize the button layered system of buttoms
			_playerTagButtons = new List<IPlayerTagButton>();

			// intialize the first char pad index for the selection array of char
			int charListIndex = 0;

			// for Set1 3x3 char pad loop over the 3 colums of buttons
			// 0 through 8 of the char array
			// Set 1
			for (int buttonIndex = 0; buttonIndex < PLAYER_TAG_MENU_COLUMNS; buttonIndex++)
			{
				// Create the list of buttons associated with the entry field for the 3x3 char pad
				// store click functions ie. change selection text is the char pad
				_playerTagButtons.Add(new PlayerTagCharButton(entryTextCharList.CharElement[0].charSet[charListIndex], entryFieldText));

				// add the TMPro text component of the char pad buttons
				// this Row1 is how they are layered in the hierachy
				_keypadButtonText.Add(transform.Find($"Content/CustomPlayerTagMenu/Row1/KeypadEntryButton{charListIndex + 1}/SignPanel/Text").GetComponent<TextMeshProUGUI>());
				// update the text property to include the correct char
				// from the selcted char array
				_keypadButtonText[charListIndex].text = entryTextCharList.CharElement[0].charSet[charListIndex];

				// add the image component of the char pad buttons
				// Used to "hightlignt" the button to the player when it is selected
				_keypadButtonImage.Add(transform.Find($"Content/CustomPlayerTagMenu/Row1/KeypadEntryButton{charListIndex + 1}/SignPanel/Image").GetComponent<Image>());

				// go to next array char to include in the key pad buttons
				// locaked to 3 by the for loop
				charListIndex++;
			}

			// Set2 of 3 keypad buttons
			for (int buttonIndex = 0; buttonIndex < PLAYER_TAG_MENU_COLUMNS; buttonIndex++)
			{
				// Rows 2 and 3 repeat the Row1 step; charListIndex carries on from the previous
				// loop, covering charSet 3-5 and then 6-8.
				_playerTagButtons.Add(new PlayerTagCharButton(entryTextCharList.CharElement[0].charSet[charListIndex], entryFieldText));
				_keypadButtonText.Add(transform.Find($"Content/CustomPlayerTagMenu/Row2/KeypadEntryButton{charListIndex + 1}/SignPanel/Text").GetComponent<TextMeshProUGUI>());
				_keypadButtonText[charListIndex].text = entryTextCharList.CharElement[0].charSet[charListIndex];
				_keypadButtonImage.Add(transform.Find($"Content/CustomPlayerTagMenu/Row2/KeypadEntryButton{charListIndex + 1}/SignPanel/Image").GetComponent<Image>());
				charListIndex++;
			}

			// Set3 of 3 keypad buttons
			// 6 through 8 of the char array
			for (int buttonIndex = 0; buttonIndex < PLAYER_TAG_MENU_COLUMNS; buttonIndex++)
			{
				_playerTagButtons.Add(new PlayerTagCharButton(entryTextCharList.CharElement[0].charSet[charListIndex], entryFieldText));
				_keypadButtonText.Add(transform.Find($"Content/CustomPlayerTagMenu/Row3/KeypadEntryButton{charListIndex + 1}/SignPanel/Text").GetComponent<TextMeshProUGUI>());
				_keypadButtonText[charListIndex].text = entryTextCharList.CharElement[0].charSet[charListIndex];
				_keypadButtonImage.Add(transform.Find($"Content/CustomPlayerTagMenu/Row3/KeypadEntryButton{charListIndex + 1}/SignPanel/Image").GetComponent<Image>());
				charListIndex++;
			}

			// Delete Button Image
			// 9th buttoon bc the list is 0 indexed
			_playerTagButtons.Add(new PlayerTagDelButton(entryFieldText));
			// Delete adds an image but no text entry. From here on _keypadButtonText runs one
			// behind the other lists: its index 9 is KeypadEntryButton10, while button index 9 is
			// delete.
			_keypadButtonImage.Add(transform.Find($"Content/CustomPlayerTagMenu/Row4/DeleteEntryButton/SignPanel/Image").GetComponent<Image>());

			// Last keypad button first button in the 4th row
			// 9th char array
			_playerTagButtons.Add(new PlayerTagCharButton(entryTextCharList.CharElement[0].charSet[charListIndex], entryFieldText));
			_keypadButtonText.Add(transform.Find($"Content/CustomPlayerTagMenu/Row4/KeypadEntryButton10/SignPanel/Text").GetComponent<TextMeshProUGUI>());
			// charListIndex is 9 and _keypadButtonText has just reached ten entries, so this
			// writes KeypadEntryButton10's label.
			_keypadButtonText[charListIndex].text = entryTextCharList.CharElement[0].charSet[charListIndex];

			_keypadButtonImage.Add(transform.Find($"Content/CustomPlayerTagMenu/Row4/KeypadEntryButton10/SignPanel/Image").GetComponent<Image>());
			charListIndex++;

			// Switch char symbol button
			// 10th char array or last
			_playerTagButtons.Add(new PlayerTagCharButton(entryTextCharList.CharElement[0].charSet[charListIndex], entryFieldText));
			_keypadButtonText.Add(transform.Find($"Content/CustomPlayerTagMenu/Row4/SymbolSwitchButton/SignPanel/Text").GetComponent<TextMeshProUGUI>());
			// charListIndex ends at 10, so charSet indices 0 through 10 are all used, matching
			// PLAYER_TAG_MENU_ENTRY_COUNT = 11.
			_keypadButtonText[charListIndex].text = entryTextCharList.CharElement[0].charSet[charListIndex];
			_keypadButtonImage.Add(transform.Find($"Content/CustomPlayerTagMenu/Row4/SymbolSwitchButton/SignPanel/Image").GetComponent<Image>());

			// accept button 
			// the char pad sequence is not neccsarily adding exply 10 members to the selection array
			// but the buttons on the main UI
			// so the accpt button needs to be added outside of the char loop
			_playerTagButtons.Add(new PlayerTagAcceptButton(acceptedEntryText, entryFieldText, this));
			// The button receives acceptedEntryText's value as it is now; later assignments to the
			// field do not reach this argument.
			_keypadButtonText.Add(transform.Find($"Content/CustomPlayerTagMenu/AcceptButton/SignPanel/Text").GetComponent<TextMeshProUGUI>());
			_keypadButtonImage.Add(transform.Find($"Content/CustomPlayerTagMenu/AcceptButton/SignPanel/Image").GetComponent<Image>());

			// Hide player tag menu at creation
			Hide();
		}
		else // invaild size or default constructor used without the array assigned from the ASGO
		{
			// The lists stay null on this path, and Show, Hide and the navigation methods all
			// depend on them.
			Debug.LogError($"Entry Text Array is empty OR entryText count:{entryTextCharList?.CharElement[0].charSet.Length} does not equal: {PLAYER_TAG_MENU_ENTRY_COUNT}");
		}
	}

	/// <summary>
	/// Shows the text entry menu.
	/// </summary>
	public void Show()
	{
		CustomPlayerTagMenuEnabled = true;
		_customPlayerTagMenu.SetActive(CustomPlayerTagMenuEnabled);

		// Every open starts on button 0; _previousColumn keeps its last value.
		ClearHighlight();
	}

	/// <summary>
	/// Hide the text entry menu.
	/// </summary>
	public void Hide()
	{
		CustomPlayerTagMenuEnabled = false;
		_customPlayerTagMenu.SetActive(CustomPlayerTagMenuEnabled);

		// for accpting the entry prior to hide()
		ClearHighlight();
	}

	/// <summary>
	/// On c active, select up button
	/// </summary>
	public void CustomPlayerTagMenuUp()
	{
		// unhighlight the previous button
		HighlightButton(_currentPlayerTagMenuIndex, _keypadButtonDefaultColor);

		// row up 1 for 3 columns
		var newRow = (_currentPlayerTagMenuIndex / PLAYER_TAG_MENU_COLUMNS) - 1;
		var newColumn = _currentPlayerTagMenuIndex % PLAYER_TAG_MENU_COLUMNS;
		var newIndex = (newRow * PLAYER_TAG_MENU_COLUMNS) + newColumn;

		// Leaving accept upward enters row 3 at _previousColumn. Example: Down from 10 reaches 12
		// with column 1 saved, and Up then returns to 10.
		if (_currentPlayerTagMenuIndex == _playerTagButtons.Count - 1)
		{
			_currentPlayerTagMenuIndex = (newRow * PLAYER_TAG_MENU_COLUMNS) + _previousColumn;
		}
		else if (newIndex < 0)
		{
			// wrap around index assgnment of _playerTagButton list for "up" selection
			// bottom to top
			_currentPlayerTagMenuIndex = _playerTagButtons.Count - 1;
		}
		else
			_currentPlayerTagMenuIndex = newIndex;

		// Saved from the index before the move; leaving accept saves column 0, since 12 % 3 is 0.
		_previousColumn = newColumn;

		// change the light on button presented to user as the button they "hover" over
		HighlightButton(_currentPlayerTagMenuIndex, _keypadButtonHighlightColor);

		// play sound on new hover over with OnHighlight
		_playerTagButtons[_currentPlayerTagMenuIndex].OnHighlight();
	}

	/// <summary>
	/// Sets the down button.
	/// </summary>
	public void TagMenuDown()
	{
		// unhighlight the previous button
		HighlightButton(_currentPlayerTagMenuIndex, _keypadButtonDefaultColor);

		// go down one row in the keypad
		// PLAYER_TAG_MENU_COLUMNS = 3 colums
		var newRow = (_currentPlayerTagMenuIndex / PLAYER_TAG_MENU_COLUMNS) + 1;
		var newColumn = _currentPlayerTagMenuIndex % PLAYER_TAG_MENU_COLUMNS;
		// Any target at 12 or beyond goes to accept. Example: Down from 10 gives 13, which becomes
		// 12.
		var newIndex = (newRow * PLAYER_TAG_MENU_COLUMNS) + newColumn;

		if (_currentPlayerTagMenuIndex == _playerTagButtons.Count - 1)
		{
			// Down from accept wraps to row 0 at the saved column, mirroring Up from row 0, which
			// wraps to accept.
			_currentPlayerTagMenuIndex = _previousColumn;
		}
		// index limiter ie the count of the buttons on screen
		else if (newIndex >= _playerTagButtons.Count - 1)
		{
			// move past the last row onto the accept button
			_currentPlayerTagMenuIndex = _playerTagButtons.Count - 1;
		}
		else
			_currentPlayerTagMenuIndex = newIndex;

		_previousColumn = newColumn;

		// highlight the new current button for the player to see the button is selected
		HighlightButton(_currentPlayerTagMenuIndex, _keypadButtonHighlightColor);

		// play sound on new hover over with OnHighlight
		_playerTagButtons[_currentPlayerTagMenuIndex].OnHighlight();
	}

	/// <summary>
	/// Sets the left button.
	/// </summary>
	public void TagMenuLeft()
	{
		// unhighlight current button
		HighlightButton(_currentPlayerTagMenuIndex, _keypadButtonDefaultColor);

		// PLAYER_TAG_MENU_COLUMNS = 3 columns
		// int divison truns to earest int
		// floor division really
		var oldRow = _currentPlayerTagMenuIndex / PLAYER_TAG_MENU_COLUMNS;
		// Below, PLAYER_TAG_MENU_COLUMNS + 1 = 4 stands for the accept row (12 / 3 = 4), so left
		// and right never move off accept.
		var newIndex = _currentPlayerTagMenuIndex - 1;
		// C# division truncates toward zero, so (0 - 1) / 3 is 0, not -1. Index 0 needs the
		// explicit newIndex check below, or it would step to -1.
		var newRow = (_currentPlayerTagMenuIndex - 1) / PLAYER_TAG_MENU_COLUMNS;

		// check if current index is on the accept button row
		if (oldRow >= PLAYER_TAG_MENU_COLUMNS + 1)
		{
			// stay on the accept button
			_currentPlayerTagMenuIndex = 12;
		}
		// index wrap bc list
		else if (newIndex <= -1)
		{
			// stay on the same row ie first button to last button col
			_currentPlayerTagMenuIndex = 2;
		}
		// index doesnt divide similarly
		else if (newRow != oldRow)
		{
			// Wraps within the row from the first column to the last, e.g. 3 to 5 or 9 to 11.
			_currentPlayerTagMenuIndex = (oldRow * PLAYER_TAG_MENU_COLUMNS) + 2;
		}
		else
			_currentPlayerTagMenuIndex -= 1;

		// light up new option after decrementing either acceptable modifation, size leap, or one row up
		HighlightButton(_currentPlayerTagMenuIndex, _keypadButtonHighlightColor);

		// play sound on new hover over with OnHighlight
		_playerTagButtons[_currentPlayerTagMenuIndex].OnHighlight();
	}

	/// <summary>
	/// Sets the right button.
	/// </summary>
	public void TagMenuRight()
	{
		// unhighlight the current button
		HighlightButton(_currentPlayerTagMenuIndex, _keypadButtonDefaultColor);

		// PLAYER_TAG_MENU_COLUMNS = 3
		// integer division
		var oldRow = _currentPlayerTagMenuIndex / PLAYER_TAG_MENU_COLUMNS;
		// wrap around index assignmnet for one above next row/col assignmnet
		var newRow = (_currentPlayerTagMenuIndex + 1) / PLAYER_TAG_MENU_COLUMNS;

		// if on the accept button row stay there
		if (oldRow >= PLAYER_TAG_MENU_COLUMNS + 1)
		{
			// stay on the accept button
			_currentPlayerTagMenuIndex = 12;
		}
		// integer division gives a new row once past the last column
		else if (oldRow != newRow)
		{
			// From the last column back to the first, e.g. 5 to 3 or 11 to 9.
			_currentPlayerTagMenuIndex -= 2; // keep on current row and swap to first column
		}
		else
			// move one index to the right
			_currentPlayerTagMenuIndex += 1;

		HighlightButton(_currentPlayerTagMenuIndex, _keypadButtonHighlightColor);

		// play sound on new hover over with OnHighlight
		_playerTagButtons[_currentPlayerTagMenuIndex].OnHighlight();
	}

	/// <summary>
	/// Presses the button.
	/// </summary>
	public void TagMenuChoose()
	{
		// choose current selected char in grid
		if (_currentPlayerTagMenuIndex >= 0 && _currentPlayerTagMenuIndex <= _playerTagButtons.Count)
		{
			// Dispatches to whichever IPlayerTagButton is highlighted.
			_playerTagButtons[_currentPlayerTagMenuIndex].OnPress();
		}
	}

	public void TagMenuDeleteCharacter()
	{
		// pops the last char of the string if not empty
		if (entryFieldText.text.Length > 0)
		{
			// set the new value of the vairable as a string trimmed once to erase it from the string
			entryFieldText.text = entryFieldText.text.Remove(entryFieldText.text.Length - 1, 1);
		}
	}

	/// <summary>
	/// Set the player tag to the entry menu text field value
	/// </summary>
	public void TagMenuAcceptEntry()
	{
		// Copied before Hide, which resets only the highlight, not the entry text.
		acceptedEntryText = entryFieldText.text;
		NewNameAccepted = false;
		Hide();
	}

	/// <summary>
	/// Clears the highlight.
	/// </summary>
	public void ClearHighlight()
	{
		// Resets the selection to index 0 as well as the colours, so both Show and Hide restart at
		// the first key.
		for (int i = 0; i < _keypadButtonImage.Count; i++)
		{
			_keypadButtonImage[i].color = _keypadButtonDefaultColor;
		}

		// set the highlight of the first button at the menu open
		_currentPlayerTagMenuIndex = 0;
		_keypadButtonImage[_currentPlayerTagMenuIndex].color = _keypadButtonHighlightColor;
	}

	/// <summary>
	/// Highlights the button.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="color">Color.</param>
	public void HighlightButton(int index, Color color)
	{
		// index addresses _keypadButtonImage, whose 13 entries align with _playerTagButtons, not
		// with _keypadButtonText.
		_keypadButtonImage[index].color = color;
	}
}
