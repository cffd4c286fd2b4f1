/*
 * Holds Rewired action ids as integer constants, each tagged with an attribute that records its
 * category and display name, so code can name an action instead of passing a raw number. The 32
 * ids are all distinct and range from 58 to 94, leaving 59, 79, 80, 83 and 84 unused. They are
 * neither sorted nor contiguous, so no id can be worked out from its place in the list.
 */
namespace RewiredConsts {
    /// <summary>
    /// Shares its simple name with Norrinex.Action but is a separate type, which is why
    /// IActionMappable writes Norrinex.Action in full. Casting an enum value to int does not give
    /// the matching id here: Norrinex.Action.Pause is 6, while PAUSE is 93.
    /// </summary>
    public static class Action {
        // Default
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Menu Up")]
        public const int MENU_UP = 75;
        /// <summary>
        /// The attribute holds metadata only; the constant's value is the id itself.
        /// </summary>
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Menu Down")]
        public const int MENU_DOWN = 76;
        /// <summary>
        /// MENU_RIGHT is 78 and MENU_LEFT is 77, so these two appear in reverse numeric order,
        /// unlike MENU_UP and MENU_DOWN.
        /// </summary>
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Menu Right")]
        public const int MENU_RIGHT = 78;
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Menu Left")]
        public const int MENU_LEFT = 77;
        /// <summary>
        /// Adding and removing a CPU use the adjacent ids 91 and 92.
        /// </summary>
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Add CPU")]
        public const int ADD_CPU = 91;
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Remove CPU")]
        public const int REMOVE_CPU = 92;
        /// <summary>
        /// START is 71 and SELECT is 72, but PAUSE, declared between them, is 93.
        /// </summary>
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Start")]
        public const int START = 71;
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Pause")]
        public const int PAUSE = 93;
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Select")]
        public const int SELECT = 72;
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Confirm")]
        public const int CONFIRM = 90;
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Back")]
        public const int BACK = 88;
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Move Vertical")]
        public const int MOVE_VERTICAL = 58;
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Move Horizontal")]
        public const int MOVE_HORIZONTAL = 85;
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Gas")]
        public const int GAS = 86;
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Reverse")]
        public const int REVERSE = 60;
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Brakes")]
        public const int BRAKES = 61;
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Handbrake")]
        public const int HANDBRAKE = 87;
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Powerup")]
        public const int POWERUP = 81;
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Dismount")]
        public const int DISMOUNT = 82;
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Hydraulics Vertical")]
        public const int HYDRAULICS_VERTICAL = 62;
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Hydraulics Horizontal")]
        public const int HYDRAULICS_HORIZONTAL = 63;
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Run Vertical")]
        public const int RUN_VERTICAL = 64;
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Run Horizontal")]
        public const int RUN_HORIZONTAL = 65;
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Jump")]
        public const int JUMP = 66;
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Punch")]
        public const int PUNCH = 67;
        /// <summary>
        /// TAUNT1 holds the highest id, 94, even though it is declared among the on-foot actions in
        /// the 60s.
        /// </summary>
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Taunt1")]
        public const int TAUNT1 = 94;
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Mount")]
        public const int MOUNT = 68;
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Flip")]
        public const int FLIP = 69;
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Flail")]
        public const int FLAIL = 70;
        /// <summary>
        /// The catapult axes use 73 and 74, but firing uses 89.
        /// </summary>
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Catapult Vertical")]
        public const int CATAPULT_VERTICAL = 73;
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Catapult Horizontal")]
        public const int CATAPULT_HORIZONTAL = 74;
        [global::Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "Catapult Fire")]
        public const int CATAPULT_FIRE = 89;
    }
}
