/*
 * Turns the configured sterilization shortcut into a Unity Input System button that hands the
 * creature under the crosshair to a callback. Refresh creates the action only while restrictions
 * are active and a graphics device exists, and tears it down otherwise. The main key becomes an
 * input path, while modifier keys are checked through ZInput at press time; Dispose removes the
 * handler and clears the label.
 */
namespace OffWithTheirNuts;

using BepInEx.Configuration;
using HarmonyLib;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Rendering;

internal sealed class SterilizationHotkey : IDisposable
{
    private readonly Func<bool> restrictionsActive;
    private readonly Action<Character> onTargetSelected;
    private readonly Func<Player, bool> takeInput;
    private readonly Func<KeyCode, bool, string> keyPath;
    private InputAction? shortcutAction;
    private KeyCode[]? shortcutModifiers;

    internal string? ShortcutLabel { get; private set; }

    internal SterilizationHotkey(
        Func<bool> restrictionsActive,
        Action<Character> onTargetSelected)
    {
        this.restrictionsActive = restrictionsActive;
        this.onTargetSelected = onTargetSelected;
        // Non-public game methods are bound once as delegates through reflection.
        takeInput = AccessTools.MethodDelegate<Func<Player, bool>>(
            AccessTools.DeclaredMethod(typeof(Player), "TakeInput", Type.EmptyTypes));
        keyPath = AccessTools.MethodDelegate<Func<KeyCode, bool, string>>(
            AccessTools.DeclaredMethod(
                typeof(ZInput),
                "KeyCodeToPath",
                [typeof(KeyCode), typeof(bool)]));
    }

    internal void Refresh(KeyboardShortcut binding)
    {
        if (!restrictionsActive() ||
            SystemInfo.graphicsDeviceType == GraphicsDeviceType.Null)
        {
            Dispose();
            return;
        }
        // An existing action is kept, so a changed binding applies only after Dispose.
        if (shortcutAction != null)
            return;
        if (binding.MainKey == KeyCode.None)
            return;
        string path = keyPath(binding.MainKey, false);
        // An unmapped key yields an empty path or one ending in /None, and no action is made.
        if (string.IsNullOrEmpty(path) ||
            path.EndsWith("/None", StringComparison.OrdinalIgnoreCase))
            return;

        shortcutModifiers = [.. binding.Modifiers];
        shortcutAction = new InputAction(
            Constants.PluginId,
            InputActionType.Button,
            path);
        shortcutAction.performed += OnShortcutPressed;
        shortcutAction.Enable();
        string main = binding.MainKey.ToString();
        string modifiers = string.Join(" + ", shortcutModifiers);
        // Modifiers LeftControl and main key K give "LeftControl + K".
        ShortcutLabel = modifiers.Length == 0 ? main :
            modifiers + " + " + main;
    }

    public void Dispose()
    {
        ShortcutLabel = null;
        if (shortcutAction == null)
            return;
        shortcutAction.performed -= OnShortcutPressed;
        shortcutAction.Dispose();
        shortcutAction = null;
    }

    private void OnShortcutPressed(InputAction.CallbackContext context)
    {
        Player? player = Player.m_localPlayer;
        // Ignored unless the game has focus, the cursor is locked for gameplay and the player is
        // taking input.
        if (!restrictionsActive() || player == null || !Application.isFocused ||
            Cursor.lockState != CursorLockMode.Locked || !takeInput(player))
            return;
        // Every configured modifier must be held down at the moment of the press.
        if (shortcutModifiers!.Any(key => !ZInput.GetKey(key, false)))
            return;
        Character? creature = player.GetHoverCreature();
        if (creature != null)
            onTargetSelected(creature);
    }
}
