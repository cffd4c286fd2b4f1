/*
 * Builds a fixed table, for one controller, from every game action to the generic inputs that
 * trigger it. The constructor first gives each action value an empty list and then adds the
 * bindings, so indexing Mapping with a defined action never fails on a missing key.
 * RewiredBehavior reads these lists and checks the inputs in list order, stopping at the first
 * active one.
 */
using System.Collections.Generic;

public class ControllerInputMap : IInputMap
{
    /// <summary>
    /// Readonly fixes only the dictionary reference; the dictionary and its lists stay mutable, so
    /// bindings can still be added or removed after construction.
    /// </summary>
    public readonly Dictionary<Norrinex.Action, List<GenericInput>> Mapping = new Dictionary<Norrinex.Action, List<GenericInput>>();

    public ControllerInputMap()
    {
        // Seeding every action before BuildMappings lets the indexer there assume the key exists.
        foreach (Norrinex.Action action in System.Enum.GetValues(typeof(Norrinex.Action)))
        {
            Mapping.Add(action, new List<GenericInput>());
        }

        // An action given no binding below keeps its empty list, and the RewiredBehavior queries
        // then return false or 0 for it.
        BuildMappings();
    }

    private void BuildMappings()
    {
        Mapping[Norrinex.Action.Accelerate].Add(GenericInput.Gas);
        Mapping[Norrinex.Action.Reverse].Add(GenericInput.Reverse);
        Mapping[Norrinex.Action.TurnHorizontal].Add(GenericInput.MoveHorizontal);
        Mapping[Norrinex.Action.TurnVertical].Add(GenericInput.MoveVertical);
        Mapping[Norrinex.Action.ExitCar].Add(GenericInput.Dismount);
        Mapping[Norrinex.Action.Drift].Add(GenericInput.Handbrake);
        Mapping[Norrinex.Action.Drift].Add(GenericInput.Handbrake);
        Mapping[Norrinex.Action.Powerup].Add(GenericInput.Powerup);
        Mapping[Norrinex.Action.Powerup].Add(GenericInput.Powerup);
        Mapping[Norrinex.Action.Brake].Add(GenericInput.Brakes);
        Mapping[Norrinex.Action.RunVertical].Add(GenericInput.RunVertical);
        Mapping[Norrinex.Action.RunHorizontal].Add(GenericInput.RunHorizontal);
        Mapping[Norrinex.Action.FlipEnterCar].Add(GenericInput.Mount);
        Mapping[Norrinex.Action.Jump].Add(GenericInput.Jump);
        Mapping[Norrinex.Action.Punch].Add(GenericInput.Punch);
        Mapping[Norrinex.Action.Roll].Add(GenericInput.Flail);
        Mapping[Norrinex.Action.Taunt1].Add(GenericInput.Taunt1);
        Mapping[Norrinex.Action.CatapultHorizontal].Add(GenericInput.CatapultHorizontal);
        Mapping[Norrinex.Action.CatapultVertical].Add(GenericInput.CatapultVertical);
        Mapping[Norrinex.Action.Shoot].Add(GenericInput.CatapultFire);
        Mapping[Norrinex.Action.MenuUp].Add(GenericInput.MenuUp);
        Mapping[Norrinex.Action.MenuDown].Add(GenericInput.MenuDown);
        Mapping[Norrinex.Action.MenuRight].Add(GenericInput.MenuRight);
        Mapping[Norrinex.Action.MenuLeft].Add(GenericInput.MenuLeft);
        Mapping[Norrinex.Action.Choose].Add(GenericInput.Confirm);
        Mapping[Norrinex.Action.Start].Add(GenericInput.Start);
        Mapping[Norrinex.Action.Pause].Add(GenericInput.Pause);
        Mapping[Norrinex.Action.Select].Add(GenericInput.Select);
        Mapping[Norrinex.Action.Back].Add(GenericInput.Back);
        Mapping[Norrinex.Action.AddCpu].Add(GenericInput.AddCpu);
        Mapping[Norrinex.Action.RemoveCpu].Add(GenericInput.RemoveCpu);
    }

}
