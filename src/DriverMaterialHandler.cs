/*
 * Colours the driver once on Start with the owning player's hair, skin, shirt, pants and shoe
 * colours. Reading material on the first renderer creates an instance that receives the colours.
 * That instance is then made the shared material of every renderer, so all of them use one
 * per-player material.
 */
using UnityEngine;

public class DriverMaterialHandler : MonoBehaviour
{
    public Renderer[] PlayerRenderers;

    private static readonly int HairColor = Shader.PropertyToID("_HairColor");
    private static readonly int SkinColor = Shader.PropertyToID("_SkinColor");
    private static readonly int ShirtColor = Shader.PropertyToID("_ShirtColor");
    private static readonly int PantsColor = Shader.PropertyToID("_PantsColor");
    private static readonly int ShoesColor = Shader.PropertyToID("_ShoesColor");

    private void Start()
    {
        PlayerProxy playerProxy = GetComponent<PlayerProxy>();
        if (PlayerRenderers.Length > 0)
        {
            Material material = PlayerRenderers[0].material;
            material.SetColor(HairColor, playerProxy.Player.VisualData.HairColor);
            material.SetColor(SkinColor, playerProxy.Player.VisualData.SkinColor);
            material.SetColor(ShirtColor, playerProxy.Player.VisualData.ShirtColor);
            material.SetColor(PantsColor, playerProxy.Player.VisualData.PantsColor);
            material.SetColor(ShoesColor, playerProxy.Player.VisualData.ShoeColor);

            for (int i = 0; i < PlayerRenderers.Length; i++)
            {
                // Assigning sharedMaterial reuses the single instance instead of creating a copy
                // per renderer.
                PlayerRenderers[i].sharedMaterial = material;
            }
        }
    }
}
