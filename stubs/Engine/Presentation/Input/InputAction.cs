// Stand-in for the Input System's UnityEngine.InputSystem.InputAction, its CallbackContext and InputActionPhase:
// the host makes a context carrying a value and a phase and hands it to the scripts' action handlers.
using System;

namespace UnityEngine.InputSystem
{
    public enum InputActionPhase
    {
        Disabled = 0,
        Waiting = 1,
        Started = 2,
        Performed = 3,
        Canceled = 4
    }

    public sealed class InputAction
    {
        public struct CallbackContext
        {
            private object contextValue;
            private InputActionPhase contextPhase;

            // Host hook: a context with this value (null reads as the type's default) and phase.
            internal static CallbackContext Create(object value, InputActionPhase phase)
            {
                return new CallbackContext { contextValue = value, contextPhase = phase };
            }

            public InputActionPhase phase => contextPhase;

            public bool started => contextPhase == InputActionPhase.Started;

            public bool performed => contextPhase == InputActionPhase.Performed;

            public bool canceled => contextPhase == InputActionPhase.Canceled;

            // As in the Input System, reading the value as a different type than it has is an error.
            public TValue ReadValue<TValue>() where TValue : struct
            {
                if (contextValue == null)
                {
                    return default;
                }
                if (contextValue is TValue value)
                {
                    return value;
                }
                throw new InvalidOperationException("Cannot read value of type '" + typeof(TValue).Name + "' from a value of type '" + contextValue.GetType().Name + "'");
            }
        }
    }
}
