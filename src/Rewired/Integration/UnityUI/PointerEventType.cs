namespace Rewired.Integration.UnityUI {

    /// <summary>
    /// The pointer event type.
    /// </summary>
    public enum PointerEventType {
        /// <summary>
        /// The pointer events are from the Mouse device.
        /// </summary>
        Mouse = 0,
        /// <summary>
        /// The pointer events are from Touch devices.
        /// </summary>
        Touch = 1
    }
}
