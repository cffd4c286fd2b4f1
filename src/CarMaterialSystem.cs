/*
 * Sets up each registered car's look once at registration and then keeps its material in step with
 * ownership and driving state on every Tick. Registration picks a visual variant, from the owning
 * player or at random when unowned. It then swaps meshes, spawns accessories, builds one material
 * instance shared by all body renderers, and hides the car until its appear time. Tick loads each
 * entry into fields that UpdateCarMaterial and UpdateColors read. It then reveals the car once,
 * syncs the visibility flags, recolors on an owner change and writes the brake, reverse and burn
 * values to the shader.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarMaterialSystem : Singleton<CarMaterialSystem>, IGameSystem
{
    public List<CarMaterialSystemStruct> _carMaterialSystemComponents;

    private CarMaterialHandler _carMaterialHandler;
    private CarStats _carStats;
    private PlayerProxy _playerProxy;

    public void Initialize()
    {
        _carMaterialSystemComponents = new List<CarMaterialSystemStruct>();
    }

    public void RegisterCarMaterialComponent(CarMaterialSystemStruct inputStruct)
    {
        // The car stays hidden until this time. With DelayBeforeCarAppears 2 and registration at
        // time 10, it shows on the first Tick after time 12.
        inputStruct.CarMaterialHandler.carAppearTime = Time.time + inputStruct.CarMaterialHandler.DelayBeforeCarAppears;
        // Reading Renderer.material gives the first renderer its own material instance. It is then
        // assigned as sharedMaterial to every body renderer below, so one set of color and texture
        // changes affects them all.
        inputStruct.CarMaterialHandler.instancedCarMaterial = inputStruct.CarMaterialHandler.PlayerRenderers[0].material;

        CarVisualData visualDataOfPlayer;
        
        if (inputStruct.PlayerProxy.Player == null)
        {
            //need to get random car variant data here
            int randIndex = Random.Range(0, MonoSingleton<PlayerStateSingletonComponent>.Instance.PlayerVisualData.Count);
            PlayerVisualsData visLookup = MonoSingleton<PlayerStateSingletonComponent>.Instance.PlayerVisualData[randIndex];
            // Integer Random.Range excludes its upper bound, so both indices stay in range,
            // provided PlayerVisualData and CarVariants are non-empty.
            int randCarVariant = Random.Range(0, visLookup.CarVariants.Length);
            visualDataOfPlayer = visLookup.CarVariants[randCarVariant];
        }
        else
        {
            // currentOwner is recorded so that UpdateCarMaterial can detect a change of owner.
            inputStruct.CarMaterialHandler.currentOwner = inputStruct.PlayerProxy.Player.PlayerNumber;
            inputStruct.CarMaterialHandler.currentCarBodyIndex = inputStruct.PlayerProxy.Player.CarBodyIndex;
            
            visualDataOfPlayer = inputStruct.PlayerProxy.Player.VisualData.CarVariants[inputStruct.CarMaterialHandler.currentCarBodyIndex];
        }

        inputStruct.CarMaterialHandler.CarBody.sharedMesh = visualDataOfPlayer.CarBodyMesh;
        inputStruct.CarMaterialHandler.CarUndercarriage.sharedMesh = visualDataOfPlayer.CarUndercarriageMesh;

        foreach (GameObject acc in visualDataOfPlayer.Accessories)
        {
            // Each accessory root must carry a Renderer, because it is added to AccessoryRenderers
            // and toggled in SetCarMeshVisibility. Setting parent keeps the world pose, so local
            // position and rotation are reset afterwards to place the accessory at the car's
            // origin.
            Transform accessoryTransform = Object.Instantiate(acc).transform;
            inputStruct.CarMaterialHandler.AccessoryRenderers.Add(accessoryTransform.GetComponent<Renderer>());

            accessoryTransform.parent = inputStruct.CarMaterialHandler.transform;
            accessoryTransform.localPosition = Vector3.zero;
            accessoryTransform.localRotation = Quaternion.identity;
        }

        foreach (Renderer r in inputStruct.CarMaterialHandler.PlayerRenderers)
        {
            r.sharedMaterial = inputStruct.CarMaterialHandler.instancedCarMaterial;
        }

        // An unowned car keeps the meshes and textures of its random variant but takes its colors
        // from UnownedPlayerVisualData.
        if (inputStruct.PlayerProxy.Player == null)
        {
            PlayerVisualsData unownedDat = MonoSingleton<PlayerStateSingletonComponent>.Instance.UnownedPlayerVisualData;
            inputStruct.CarMaterialHandler.instancedCarMaterial.SetColor(CarMaterialHandler.MainColorId, unownedDat.MainCarColor);
            inputStruct.CarMaterialHandler.instancedCarMaterial.SetColor(CarMaterialHandler.SecondaryColorId, unownedDat.SecondaryCarColor);
            inputStruct.CarMaterialHandler.instancedCarMaterial.SetColor(CarMaterialHandler.TrimColorId, unownedDat.TrimCarColor);
        }
        else
        {
            inputStruct.CarMaterialHandler.instancedCarMaterial.SetColor(CarMaterialHandler.MainColorId, visualDataOfPlayer.MainCarColor);
            inputStruct.CarMaterialHandler.instancedCarMaterial.SetColor(CarMaterialHandler.SecondaryColorId, visualDataOfPlayer.SecondaryCarColor);
            inputStruct.CarMaterialHandler.instancedCarMaterial.SetColor(CarMaterialHandler.TrimColorId, visualDataOfPlayer.TrimCarColor);
        }

        inputStruct.CarMaterialHandler.instancedCarMaterial.SetTexture(CarMaterialHandler.MainTex, visualDataOfPlayer.CarAlbedo);
        inputStruct.CarMaterialHandler.instancedCarMaterial.SetTexture(CarMaterialHandler.Metallic, visualDataOfPlayer.CarMetallic);
        inputStruct.CarMaterialHandler.instancedCarMaterial.SetTexture(CarMaterialHandler.Masks, visualDataOfPlayer.CarMask);
        inputStruct.CarMaterialHandler.instancedCarMaterial.SetTexture(CarMaterialHandler.Glass, visualDataOfPlayer.CarGlass);

        // The car is hidden here, and UpdateCarMaterial shows it once carAppearTime passes.
        SetCarMeshVisibility(inputStruct.CarMaterialHandler, false);
        
        _carMaterialSystemComponents.Add(inputStruct);
    }

    public void DeregisterCarMaterialComponent(CarMaterialSystemStruct structToRemove)
    {
        _carMaterialSystemComponents.Remove(structToRemove);
    }

    /// <summary>
    /// CarIsVisible records the applied state, which UpdateCarMaterial compares with
    /// CarShouldBeVisible to decide whether to call this again.
    /// </summary>
    public void SetCarMeshVisibility(CarMaterialHandler carMaterialHandler, bool isVisible)
    {
        carMaterialHandler.CarIsVisible = isVisible;

        carMaterialHandler.PlayerShadow.enabled = isVisible;
        foreach (Renderer r in carMaterialHandler.PlayerRenderers)
        {
            r.enabled = isVisible;
        }

        foreach (Renderer r in carMaterialHandler.AccessoryRenderers)
        {
            r.enabled = isVisible;
        }
    }

    public void Tick()
    {
        foreach (CarMaterialSystemStruct entry in _carMaterialSystemComponents)
        {
            _carMaterialHandler = entry.CarMaterialHandler;
            _carStats = entry.CarStats;
            _playerProxy = entry.PlayerProxy;

            UpdateCarMaterial();
        }
    }

    private void UpdateCarMaterial()
    {
        // CarHasSpawned makes this reveal happen only once.
        if (!_carMaterialHandler.CarHasSpawned && Time.time > _carMaterialHandler.carAppearTime)
        {
            _carMaterialHandler.CarHasSpawned = true;
            _carMaterialHandler.CarShouldBeVisible = true;
            SetCarMeshVisibility(_carMaterialHandler, true);
        }

        // Renderers are touched only when the requested and applied visibility differ.
        if (_carMaterialHandler.CarShouldBeVisible != _carMaterialHandler.CarIsVisible)
        {
            SetCarMeshVisibility(_carMaterialHandler, _carMaterialHandler.CarShouldBeVisible);
        }

        // With no player this stays true, so an unowned car's colors are rewritten on every tick.
        // With a player, it is true only when PlayerNumber differs from the recorded owner.
        bool changedPlayers = _playerProxy.Player == null || _playerProxy.Player.PlayerNumber != _carMaterialHandler.currentOwner;

        if (changedPlayers)
        {
            UpdateColors();
        }

        _carMaterialHandler.instancedCarMaterial.SetFloat(CarMaterialHandler.BrakesOn, _carStats.IsBraking ? 1 : 0);
        _carMaterialHandler.instancedCarMaterial.SetFloat(CarMaterialHandler.InReverse, _carStats.IsDrivingBackward ? 1 : 0);
        // BurnedAmount is divided by 3.5, so an amount of 1.75 writes 0.5 and 3.5 writes 1.
        _carMaterialHandler.instancedCarMaterial.SetFloat(CarMaterialHandler.BurningGlow, _carStats.BurnedAmount / 3.5f);
    }

    private void UpdateColors()
    {
        // Only colors change on an owner switch; meshes, accessories and textures stay as chosen
        // at registration.
        if (_playerProxy != null && _playerProxy.Player != null)
        {
            _carMaterialHandler.currentOwner = _playerProxy.Player.PlayerNumber;
            CarVisualData carVisualData = _playerProxy.Player.VisualData.CarVariants[_playerProxy.Player.CarBodyIndex];
            _carMaterialHandler.instancedCarMaterial.SetColor(CarMaterialHandler.MainColorId, carVisualData.MainCarColor);
            _carMaterialHandler.instancedCarMaterial.SetColor(CarMaterialHandler.SecondaryColorId,  carVisualData.SecondaryCarColor);
            _carMaterialHandler.instancedCarMaterial.SetColor(CarMaterialHandler.TrimColorId, carVisualData.TrimCarColor);
        }
        else
        {
            // -1 is stored as the owner for the unowned case, so a later player with any
            // PlayerNumber registers as a change.
            _carMaterialHandler.currentOwner = -1;
            PlayerVisualsData carVisualData = MonoSingleton<PlayerStateSingletonComponent>.Instance.UnownedPlayerVisualData;
            _carMaterialHandler.instancedCarMaterial.SetColor(CarMaterialHandler.MainColorId, carVisualData.MainCarColor);
            _carMaterialHandler.instancedCarMaterial.SetColor(CarMaterialHandler.SecondaryColorId,  carVisualData.SecondaryCarColor);
            _carMaterialHandler.instancedCarMaterial.SetColor(CarMaterialHandler.TrimColorId, carVisualData.TrimCarColor);
        }
    }
}

/// <summary>
/// DeregisterCarMaterialComponent removes by default field-wise equality, so it needs a struct
/// holding the same three references.
/// </summary>
public struct CarMaterialSystemStruct
{
    public CarMaterialHandler CarMaterialHandler;
    public CarStats CarStats;
    public PlayerProxy PlayerProxy;

    public CarMaterialSystemStruct(CarMaterialHandler carMaterialHandler, CarStats carStats, PlayerProxy playerProxy)
    {
        CarMaterialHandler = carMaterialHandler;
        CarStats = carStats;
        PlayerProxy = playerProxy;
    }
}
