/*
 * Holds one player's colors for text, driver and car, plus the car variants, as an asset created
 * from the Visuals Data menu.
 */
using UnityEngine;

/// <summary>
/// Visuals data for a player.
/// </summary>
[CreateAssetMenu(fileName = "Player", menuName = "Visuals Data/Player", order = 0)]
public class PlayerVisualsData : ScriptableObject 
{
    public Color          TextColor;

    [Header("Driver Colors")]
    public Color          SkinColor;
    public Color          HairColor;
    public Color          ShirtColor;
    public Color          PantsColor;
    public Color          ShoeColor;

    [Header("Car Colors")]
    public Color          MainCarColor;
    /// <summary>
    /// These stay serialized but hidden from the inspector, so their values come from code or the
    /// asset data.
    /// </summary>
    [HideInInspector] public Color SecondaryCarColor;
    [HideInInspector] public Color TrimCarColor;
    [HideInInspector] public Sprite CarMenuSprite;
    public CarVisualData[] CarVariants;
}
