using TMPro;
using UnityEngine;
public class TmpReveal : MonoBehaviour
{
	public TextMeshProUGUI[] TmpObject;
	public int VisibleCharacters;
	// Update is called once per frame
	void Update()
	{
		// Reapplied every frame, so any change to VisibleCharacters shows at the next Update.
		foreach (TextMeshProUGUI text in TmpObject)
		{
			text.maxVisibleCharacters = VisibleCharacters;
		}
	}
}
