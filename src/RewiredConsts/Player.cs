/*
 * Rewired player ids: numbered players 0 to 7, a keyboard player at 8, and a hidden system player.
 * Because KEYBOARD_PLAYER directly follows PLAYER7, ids 0 to 8 form one contiguous range of nine.
 */
namespace RewiredConsts {
    public static class Player {
        /// <summary>
        /// SYSTEM uses 9999999, far outside 0 to 8, so it cannot collide with any numbered or
        /// keyboard player id, and a loop over 0 to 8 never reaches it.
        /// </summary>
        [global::Rewired.Dev.PlayerIdFieldInfo(friendlyName = "System")]
        public const int SYSTEM = 9999999; // The hidden "System" player
        [global::Rewired.Dev.PlayerIdFieldInfo(friendlyName = "Player0")]
        public const int PLAYER0 = 0;
        [global::Rewired.Dev.PlayerIdFieldInfo(friendlyName = "Player1")]
        public const int PLAYER1 = 1;
        [global::Rewired.Dev.PlayerIdFieldInfo(friendlyName = "Player2")]
        public const int PLAYER2 = 2;
        [global::Rewired.Dev.PlayerIdFieldInfo(friendlyName = "Player3")]
        public const int PLAYER3 = 3;
        [global::Rewired.Dev.PlayerIdFieldInfo(friendlyName = "Player4")]
        public const int PLAYER4 = 4;
        [global::Rewired.Dev.PlayerIdFieldInfo(friendlyName = "Player5")]
        public const int PLAYER5 = 5;
        [global::Rewired.Dev.PlayerIdFieldInfo(friendlyName = "Player6")]
        public const int PLAYER6 = 6;
        [global::Rewired.Dev.PlayerIdFieldInfo(friendlyName = "Player7")]
        public const int PLAYER7 = 7;
        [global::Rewired.Dev.PlayerIdFieldInfo(friendlyName = "Keyboard Player")]
        public const int KEYBOARD_PLAYER = 8;
    }
}
