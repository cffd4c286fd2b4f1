using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Rewired {
    /// <summary>
    /// The Flight Pedals Template Interface.
    /// </summary>
    public interface IFlightPedalsTemplate : IControllerTemplate {
    /// <summary>
    /// <para>Elements: 1</para>
    /// </summary>
        IControllerTemplateAxis leftPedal { get; }
    /// <summary>
    /// <para>Elements: 1</para>
    /// </summary>
        IControllerTemplateAxis rightPedal { get; }
    /// <summary>
    /// <para>Elements: 1</para>
    /// </summary>
        IControllerTemplateAxis slide { get; }
    }
}
