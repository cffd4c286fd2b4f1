/*
 * Colours a mech's renderers for its owner. On Start it takes a material instance from the first
 * renderer, shares it across all renderers and sets its colours and textures, and 0.4 s later it
 * enables the renderers. Each frame, Update sets the brake and reverse values to 1 and sets the
 * burning glow from MechStats.Damage. If the mech has no player, it uses the unowned colours and
 * default textures. Otherwise it uses the first car variant's colours, and that variant's textures
 * only for body index 0.
 */
using UnityEngine;

public class MechMaterialHandler : MonoBehaviour
{
    public Renderer[] PlayerRenderers;                              //Used to adjust car color
    public Texture DefaultAlbedo;
    public Texture DefaultMetallic;
    public Texture DefaultMask;
    public Texture DefaultGlass;
    
    private readonly int _mainColorId = Shader.PropertyToID("_MainColor");
    private readonly int _secondaryColorId = Shader.PropertyToID("_SecondaryColor");
    private readonly int _trimColorId = Shader.PropertyToID("_TrimColor");
    
    private static readonly int BrakesOn = Shader.PropertyToID("_BrakesOn");
    private static readonly int InReverse = Shader.PropertyToID("_InReverse");
    private static readonly int MainTex = Shader.PropertyToID("_MainTex");
    private static readonly int Metallic = Shader.PropertyToID("_Metallic");
    private static readonly int Masks = Shader.PropertyToID("_Masks");
    private static readonly int Glass = Shader.PropertyToID("_GlassMasks");
    private static readonly int BurningGlow = Shader.PropertyToID("_BurningGlow");
    
    private Material _instancedMechMaterial;
    private MechStats _mechStats;
    private PlayerProxy _playerProxy;
    private PlayerVisualsData _currentVisualData;

    private void Start()
    {
        // Renderer.material gives this renderer its own copy, so the colour changes below never
        // touch the project asset.
        _instancedMechMaterial = PlayerRenderers[0].material;
        _mechStats = GetComponent<MechStats>();
        _playerProxy = GetComponent<PlayerProxy>();
        CarVisualData data;

        if (_playerProxy.Player == null)
        {
            // The int overload of Random.Range excludes its maximum, so the index falls in 0 to
            // Count − 1.
            int unusedPlayerNumber = UnityEngine.Random.Range(0, MonoSingleton<PlayerStateSingletonComponent>.Instance.PlayerVisualData.Count);
            PlayerVisualsData currentData = MonoSingleton<PlayerStateSingletonComponent>.Instance.PlayerVisualData[unusedPlayerNumber];
            int carVariant = 0;
            data = currentData.CarVariants[carVariant];
        }
        else
        {
            _currentVisualData = _playerProxy.Player.VisualData;
            data = _currentVisualData.CarVariants[0];
        }

        foreach (Renderer renderer in PlayerRenderers)
        {
            // Setting sharedMaterial makes every renderer use the one instance, so each SetColor
            // or SetFloat call below recolours the whole mech at once.
            renderer.sharedMaterial = _instancedMechMaterial; 
        }
        
        if (_playerProxy.Player == null)
        {
            PlayerVisualsData unownedData = MonoSingleton<PlayerStateSingletonComponent>.Instance.UnownedPlayerVisualData;
            _instancedMechMaterial.SetColor(_mainColorId, unownedData.MainCarColor);
            _instancedMechMaterial.SetColor(_secondaryColorId, unownedData.SecondaryCarColor);
            _instancedMechMaterial.SetColor(_trimColorId, unownedData.TrimCarColor);
            _instancedMechMaterial.SetTexture(MainTex, DefaultAlbedo);
            _instancedMechMaterial.SetTexture(Metallic, DefaultMetallic);
            _instancedMechMaterial.SetTexture(Masks, DefaultMask);
            _instancedMechMaterial.SetTexture(Glass, DefaultGlass);
        }
        else
        {
            _instancedMechMaterial.SetColor(_mainColorId, data.MainCarColor);
            _instancedMechMaterial.SetColor(_secondaryColorId, data.SecondaryCarColor);
            _instancedMechMaterial.SetColor(_trimColorId, data.TrimCarColor);

            // Only body index 0 takes the variant's textures, and any other index falls back to
            // the Default textures while keeping the player's colours.
            if (_playerProxy.Player.CarBodyIndex == 0)
            {
                _instancedMechMaterial.SetTexture(MainTex, data.CarAlbedo);
                _instancedMechMaterial.SetTexture(Metallic, data.CarMetallic);
                _instancedMechMaterial.SetTexture(Masks, data.CarMask);
                _instancedMechMaterial.SetTexture(Glass, data.CarGlass);
            }
            else
            {
                _instancedMechMaterial.SetTexture(MainTex, DefaultAlbedo);
                _instancedMechMaterial.SetTexture(Metallic, DefaultMetallic);
                _instancedMechMaterial.SetTexture(Masks, DefaultMask);
                _instancedMechMaterial.SetTexture(Glass, DefaultGlass);
            }
        }
        
        // Renderers are enabled 0.4 s after Start through ShowOnSpawn.
        Invoke(nameof(ShowOnSpawn), .4f);
    }

    private void ShowOnSpawn()
    {
        SetCarMeshVisibility(true);
    }

    /// <summary>
    /// This is public and accepts false, so other code can hide the mech by disabling all of its
    /// renderers.
    /// </summary>
    public void SetCarMeshVisibility(bool isVisible)
    {
        foreach (Renderer renderer in PlayerRenderers)
        {
            renderer.enabled = isVisible;
        }
    }

    private void Update()
    {
        _instancedMechMaterial.SetFloat(BrakesOn, 1);
        _instancedMechMaterial.SetFloat(InReverse, 1);
        // Damage is divided by 120 with no clamp. Example: damage 60 gives a glow of 0.5, and
        // damage 240 gives 2.
        _instancedMechMaterial.SetFloat(BurningGlow, _mechStats.Damage / 120);
    }
}
