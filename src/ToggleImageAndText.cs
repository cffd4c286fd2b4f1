/*
 * A Selectable that switches a child image and a text label between an enabled pair and a disabled
 * pair. Initialize must run first. It stores both pairs and looks up the children at
 * "Image/Toggle" and "Image/Text". Toggle then applies the chosen pair and records the state in
 * IsEnabled.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ToggleImageAndText : Selectable
{
	private Sprite _enabledSprite;
	private string _enabledText;
	private Sprite _disabledSprite;
	private string _disabledText;
	private Image _image;
	private TextMeshProUGUI _text;

	[HideInInspector]
	public bool IsEnabled;

	private bool _isInitialized;

	public void Initialize(Sprite enabledSprite, string enabledText, Sprite disabledSprite, string disabledText, bool defaultEnabled = false)
	{
		_enabledSprite = enabledSprite;
		_enabledText = enabledText;
		_disabledSprite = disabledSprite;
		_disabledText = disabledText;
		_image = transform.Find("Image/Toggle").GetComponent<Image>();
		_text = transform.Find("Image/Text").GetComponent<TextMeshProUGUI>();
		_isInitialized = true;

		// Applies the default state at once, so the visuals match IsEnabled from the start.
		Toggle(defaultEnabled);
	}

	public void Toggle()
	{
		Toggle(!IsEnabled);
	}

	public void Toggle(bool active)
	{
		// Calls made before Initialize only log an error, and IsEnabled stays unchanged.
		if (!_isInitialized)
		{
			Debug.LogError("ToggleImageAndText was not instantiated before attempting to toggle. Please initialize first!");
			return;
		}

		_image.sprite = active ? _enabledSprite : _disabledSprite;
		_text.text = active ? _enabledText : _disabledText;
		IsEnabled = active;
    }
}
