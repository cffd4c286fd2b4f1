/*
 * Rewired category ids as constants; values jump from 0 to 9.
 */
namespace RewiredConsts {
    public static class Category {
        // Default
        public const int DEFAULT = 0;
        public const int CAR = 9;
        public const int DRIVER = 10;
        public const int CATAPULT = 11;
    }
}
