// Stand-in for the Unity input system: an enabled action fires performed when its bound key is
// pressed.
namespace UnityEngine.InputSystem;

public enum InputActionType
{
    Value,
    Button,
    PassThrough,
}

public sealed class InputAction(string name, InputActionType type, string binding) : IDisposable
{
    private static readonly List<InputAction> enabledActions = new();

    public event Action<CallbackContext>? performed;

    public string name { get; } = name;
    public InputActionType type { get; } = type;

    public void Enable()
    {
        if (!enabledActions.Contains(this))
            enabledActions.Add(this);
    }

    public void Disable() => enabledActions.Remove(this);

    public void Dispose() => Disable();

    /// <summary>
    /// Fires every enabled action bound to the key at this input path.
    /// </summary>
    internal static void Press(string path)
    {
        foreach (InputAction action in enabledActions.ToArray())
        {
            if (string.Equals(action.binding, path, StringComparison.OrdinalIgnoreCase))
                action.performed?.Invoke(new CallbackContext(action));
        }
    }

    private string binding { get; } = binding;

    public readonly struct CallbackContext(InputAction action)
    {
        public InputAction action { get; } = action;
    }
}
