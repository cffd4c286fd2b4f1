using UnityEngine;

// Class for keeping track of passed car data like cosmetic selection inside the game world
[CreateAssetMenu(fileName = "Car", menuName = "Visuals Data/Car", order = 0)]
public class CarVisualData : ScriptableObject
{
    /// <summary>
    /// There is one asset per car option. As a shared asset, runtime edits affect everything
    /// referencing it.
    /// </summary>
    [Header("Car Colors")]
    public Color MainCarColor;
    public Color SecondaryCarColor;
    public Color TrimCarColor;

    [Header("Car Meshes")]
    public Mesh CarBodyMesh;
    public Mesh CarUndercarriageMesh;

    [Header("Car Textures")]
    public Sprite CarMenuSprite;
    public Texture2D CarAlbedo;
    public Texture2D CarMetallic;
    public Texture2D CarMask;
    public Texture2D CarGlass;

    [Header("Car Accessories")]
    public GameObject[] Accessories;
}
