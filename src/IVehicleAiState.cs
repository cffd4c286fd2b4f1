/// <summary>
/// Vehicle AI state with init and tick steps, plus settable AI and sensor references.
/// </summary>
public interface IVehicleAiState
{
    void InitState();

    void Tick();

    VehicleAi VehicleAi { get; set; }

    VehicleSensorSuite Sensors { get; set; }
}
