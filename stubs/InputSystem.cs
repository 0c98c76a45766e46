// Stand-in for the engine's input system: the mouse position the host sets and the phase of an
// action's callback.
namespace UnityEngine.InputSystem
{
    public enum InputActionPhase { Started, Performed, Canceled }

    public class InputAction
    {
        public struct CallbackContext
        {
            public InputActionPhase phase;
            public bool started => phase == InputActionPhase.Started;
        }
    }

    public class Mouse
    {
        public static Mouse current = new Mouse();
        public Vector2Control position = new Vector2Control();
    }

    public class Vector2Control
    {
        public Vector2 value;

        public Vector2 ReadValue() => value;
    }
}
