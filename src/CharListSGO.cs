using UnityEngine;

/// <summary>
/// The characters of the name-entry keypad: each set lists, key by key, the characters that pressing the key
/// again cycles through.
/// </summary>
[CreateAssetMenu(fileName = "CharList", menuName = "Data/CharList")]
public class CharListSGO : ScriptableObject
{
    public CharListElement[] CharElement;
}

[System.Serializable]
public class CharListElement
{
    public string[] charSet;
}
