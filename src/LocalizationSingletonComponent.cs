using UnityEngine;

/// <summary>
/// Holds the language pack the menus read their text from.
/// </summary>
public class LocalizationSingletonComponent : Singleton<LocalizationSingletonComponent>
{
    public LocalizationData LanguagePack = Resources.Load<LocalizationData>("LanguagePack");
}
