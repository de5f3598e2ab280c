/*
 * Tracks the game's UI language and exposes the matching text resources, raising Changed when they
 * change. A Harmony postfix on the game's SetupLanguage method calls Refresh on the active
 * plugin's instance. Refresh rereads the stored language preference and replaces the resources
 * only when a different object comes back.
 */
using System;
using HarmonyLib;

namespace OffWithTheirNuts;

internal sealed class GameUiLanguage
{
    internal event Action Changed;

    internal TextResources TextResources { get; private set; } = ReadTextResources();

    internal static bool PatchLanguageSetup(Harmony harmony)
    {
        Type localization = AccessTools.TypeByName("Localization");
        if (localization == null)
        {
            return false;
        }

        var setup = AccessTools.DeclaredMethod(localization, "SetupLanguage", new[] { typeof(string) });
        // The postfix is attached only to an instance method that returns bool. Otherwise the
        // caller logs a warning and keeps the startup language.
        if (setup == null || setup.IsStatic || setup.ReturnType != typeof(bool))
        {
            return false;
        }

        var finished = AccessTools.DeclaredMethod(typeof(GameUiLanguage), nameof(AfterLanguageSetup));
        harmony.Patch(setup, postfix: new HarmonyMethod(finished));
        return true;
    }

    private static void AfterLanguageSetup() => OffWithTheirNutsPlugin.ActiveUiLanguage?.Refresh();

    private void Refresh()
    {
        TextResources resources = ReadTextResources();
        // Compared by reference, so getting back the same resources object raises no event.
        if (!ReferenceEquals(TextResources, resources))
        {
            TextResources = resources;
            Changed?.Invoke();
        }
    }

    private static TextResources ReadTextResources()
    {
        return LocalizationCore.ForLanguage(PlatformPrefs.GetString("language", LocalizationCore.DefaultLanguage));
    }
}
