/*
 * Groups Rewired layout ids by controller type. Each type has a default layout of 0, and only
 * joysticks add a second, trigger-gas layout with id 3.
 */
namespace RewiredConsts {
    public static class Layout {
        public static class CustomController {
            public const int DEFAULT = 0;
        }

        public static class Joystick {
            // Default
            public const int DEFAULT = 0;
            public const int TRIGGERGAS = 3;
        }
        public static class Keyboard {
            // Default
            public const int DEFAULT = 0;
        }
        public static class Mouse {
            // Default
            public const int DEFAULT = 0;
        }
    }
}
