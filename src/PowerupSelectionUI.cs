/*
 * Builds a grid of powerup toggle buttons, plus Cancel and Save, and handles controller input for
 * it. Start instantiates one button per powerup and then one per super powerup under the second
 * child. It tints each button by class and wires explicit navigation that treats the list as rows
 * of eight. Tick reads each controller. Choose goes to Confirm. Select closes the menu and
 * broadcasts that the add-players menu may be reenabled. Confirm toggles the selected powerup
 * button, or closes the menu the same way when Save or Cancel is selected.
 */
using Norrinex.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PowerupSelectionUI : MenuController
{
	public GameObject PowerupButton;
	public Button CancelButton;
	public Button SaveButton;
	private List<Button> _buttonArray;

	public override void Start()
	{
		base.Start();
		_buttonArray = new List<Button>();

		// New buttons are parented to the second child, so that child must exist in the prefab
		// hierarchy.
		var currentTransform = transform.GetChild(1); // set as parent transform during instantiation

		// instantiate powerup buttons
		foreach (var powerup in MonoSingleton<GameStateSingletonComponent>.Instance.GameVersion.PowerupList.Powerups)
		{
			var powerupScript = powerup.GetComponent<Powerup>();
			if (powerup != null)
			{
				var thisButton = Instantiate(PowerupButton, currentTransform);
				var buttonImage = thisButton.GetComponentInChildren<RawImage>();
				var button = thisButton.GetComponent<Button>();
				thisButton.GetComponent<PowerupActivationUtility>().Powerup = powerup;
				_buttonArray.Add(button);
				buttonImage.texture = powerupScript.PowerupSymbol;
				Color color;
				// Utility powerups get a light blue tint and all other classes get orange. Alpha
				// is forced to 1 below, so the 0 given here has no effect.
				if(powerupScript.PowerupType == Powerup.PowerupClass.Utility)
				{
					color = new Color(.66f, .87f, .97f, 0f);
				}
				else
				{
					color = new Color(1f, .68f, 0f, 0f);
				}
				
				color.a = 1;
				buttonImage.color = color;
			}
		}

		// instantiate superpowerup buttons
		foreach (var superPowerup in MonoSingleton<GameStateSingletonComponent>.Instance.GameVersion.PowerupList.SuperPowerups)
		{
			var powerupScript = superPowerup.GetComponent<Powerup>();
			if (superPowerup != null)
			{
				var thisButton = Instantiate(PowerupButton, currentTransform);
				var buttonImage = thisButton.GetComponentInChildren<RawImage>();
				var button = thisButton.GetComponent<Button>();
				thisButton.GetComponent<PowerupActivationUtility>().Powerup = superPowerup;
				_buttonArray.Add(button);
				buttonImage.texture = powerupScript.PowerupSymbol;
				// Super powerups come after the normal ones in the list, so they fill the last
				// grid cells.
				buttonImage.color = new Color(.8f, .39f, 1, .95f);
			}
		}

		// button navigation override
		for (var i = 0; i < _buttonArray.Count; i++)
		{
			// apply navigation settings to each buttons
			var thisButton = _buttonArray[i];
			// Each button's neighbours come from the helpers below, which treat the list index as
			// row index / 8 and column index % 8.
			Navigation newNav = new Navigation
			{
				mode = Navigation.Mode.Explicit,
				selectOnRight = GetButtonRight(i),
				selectOnLeft = GetButtonLeft(i),
				selectOnUp = GetButtonUp(i),
				selectOnDown = GetButtonDown(i),
			};
			thisButton.navigation = newNav;
		}

		// unique navigation for Save button
		var saveButtonNavigation = new Navigation
		{
			mode = Navigation.Mode.Explicit
		};
		// At least one powerup button must exist. With none, indexing at Count - 1 throws.
		saveButtonNavigation.selectOnUp = _buttonArray[_buttonArray.Count - 1];
		saveButtonNavigation.selectOnLeft = CancelButton;
		SaveButton.navigation = saveButtonNavigation;

		// navigation for cancel button
		var cancelButtonNavigation = new Navigation();
		cancelButtonNavigation.mode = Navigation.Mode.Explicit;
		cancelButtonNavigation.selectOnRight = SaveButton;
		// Picks the button Cancel moves up to from how full the last row is. With 11 buttons, 11 %
		// 8 = 3, so up goes to index 10. With 14 buttons, 14 % 8 = 6, so up goes to index 10 as
		// well.
		if (_buttonArray.Count % 8 < 4)
		{
			cancelButtonNavigation.selectOnUp = _buttonArray[_buttonArray.Count - 1];
		}
		else
		{
			cancelButtonNavigation.selectOnUp = _buttonArray[_buttonArray.Count - 4];
		}

		CancelButton.navigation = cancelButtonNavigation;

		_defaultSelectedItem = SaveButton;

		// Each ShowPowerupSelectionEvent reopens this menu through Show(false).
		Singleton<EventManager>.Instance.Subscribe<ShowPowerupSelectionEvent>(eventArguments =>
		{
			Show(false);
		});
	}

	public override void Tick()
	{
		if (!_enabled)
		{
			return;
		}

		// The first Tick after showing only sets the flag and returns, so no input is read on that
		// frame.
		if (!_shownForOneFrame)
		{
			_shownForOneFrame = true;
			return;
		}

		// Every controller is checked, so two controllers pressing in the same frame can both act.
		foreach (InputState inputState in _inputState.ControllerStates)
		{
			if (inputState.GetActionDown(Norrinex.Action.Choose))
			{
				// The controller that pressed Choose is recorded as the authority input before the
				// press is handled.
				_uiState.AuthorityInput = inputState;
				Confirm();
			}
			else if (inputState.GetActionDown(Norrinex.Action.Select))
			{
				Hide(true);
				//reenabled the add player menu after the powerup menu closes
				Singleton<EventManager>.Instance.Broadcast(new ReenableAddPlayersMenuEvent());
			}
		}
	}

	private void Confirm()
	{
		// Returns without acting when there is no event system or nothing is selected.
		var button = _eventSystem?.currentSelectedGameObject?.GetComponent<Button>();
		if (button == null)
		{
			return;
		}
		//this fixes the weirdness of highlight coming before clicks
		button.OnSelect(null);

		var powerupActivationUtility = button.GetComponent<PowerupActivationUtility>();
		if (powerupActivationUtility != null)
		{
			powerupActivationUtility.TogglePowerup();
		}
		else if (button == CancelButton || button == SaveButton)
		{
			Hide(true);
			//reenabled the add player menu after the powerup menu closes
			Singleton<EventManager>.Instance.Broadcast(new ReenableAddPlayersMenuEvent());
		}
	}
	/// <summary>
	/// Moves up one row of eight. On the top row the button returns itself, so Up does nothing.
	/// </summary>
	private Button GetButtonUp(int index)
	{
		if (index >= 8)
		{
			index -= 8;
		}

		return _buttonArray[index];
	}
	/// <summary>
	/// Moves down one row when that index exists. Otherwise it falls through to the Save button.
	/// </summary>
	private Button GetButtonDown(int index)
	{
		if (index + 8 <= _buttonArray.Count-1)
		{
			index += 8;
		}
		else
		{
			return SaveButton;
		}
		return _buttonArray[index];
	}
	/// <summary>
	/// The last button wraps to the start of its own row. For example, with 11 buttons, index 10
	/// goes to 10 - 2 = 8. Column 7 wraps to column 0 of the same row.
	/// </summary>
	private Button GetButtonRight(int index)
	{
		if (index + 1 >= _buttonArray.Count)
		{
			return _buttonArray[index - (index % 8)];
		}
		if (index % 8 == 7)
		{
			index -= 7;
		}
		else
		{
			index += 1;
		}

		index = Mathf.Min(index, _buttonArray.Count - 1);
		return _buttonArray[index];
	}
	/// <summary>
	/// Column 0 wraps to column 7 and is clamped to the last button. For example, with 11 buttons,
	/// index 8 goes to 15, which is clamped to 10.
	/// </summary>
	private Button GetButtonLeft(int index)
	{
		if(index % 8 == 0)
		{
			index += 7;
		}
		else
		{
			index -= 1;
		}

		index = Mathf.Min(index, _buttonArray.Count - 1);
		return _buttonArray[index];
	}
}
