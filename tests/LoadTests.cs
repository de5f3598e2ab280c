/*
 * These tests check the plugin's life cycle in a host: the load message and settings window on a
 * normal start, an inert plugin with no Harmony patches when its load fails, and cleanup when
 * leaving the world and unloading. The failure is forced by a temporary Harmony prefix on the
 * logger. That prefix is removed in a finally block because patches apply to the whole process.
 */
using System.Reflection;
using BepInEx.Logging;
using HarmonyLib;
using OffWithTheirNuts;
using Xunit;

namespace Tests;

public class LoadTests
{
    [Fact]
    public void HostLoadsThePluginWithItsSettingsAndOpensAWorld()
    {
        using var session = new HostSession();

        string start = session.Run();
        Assert.Contains("[Info   :Off With Their Nuts!] Off With Their Nuts! 1.0.0 loaded.", start);
        Assert.Contains("Serving on 127.0.0.1:", start);
        string window = session.Run("config");
        Assert.Contains("Mod Activation | Enable mod | [x] Enabled | Apply saved breeding restrictions.", window);
        Assert.Contains("Personal Settings | Key binding | U | Aim at a tamed animal", window);
        Assert.Contains("Personal Settings | Sterilization effects | [x] Enabled |", window);
        Assert.Contains("Administration | Sterilization irreversibility | [ ] Disabled |", window);
        Assert.Contains("Administration | Sterilization reset | <Undo all sterilizations> |", window);
        Assert.Contains("Administration | Mod data removal | <Remove mod data from world> |", window);
    }

    [Fact]
    public void FailureDuringAwakeLeavesThePluginInertWithoutPatches()
    {
        var harmony = new Harmony("tests.failing-load");
        harmony.Patch(
            AccessTools.Method(typeof(ManualLogSource), nameof(ManualLogSource.LogInfo)),
            prefix: new HarmonyMethod(typeof(LoadTests), nameof(FailOnLoaded)));
        try
        {
            using var session = new HostSession();

            // The plugin reports the failure, leaves no method patched under its id, and gives no
            // hint or notice for a tamed boar.
            Assert.Contains("[Error  :Off With Their Nuts!] Off With Their Nuts! was disabled during initialization.", session.Run());
            Assert.DoesNotContain(Harmony.GetAllPatchedMethods(), method => Harmony.GetPatchInfo(method).Owners.Contains(Constants.PluginId));
            string boar = session.Spawn("Boar tame");
            string hover = session.Run($"look {boar}", "hover", "press U");
            Assert.DoesNotContain("Sterilize", hover);
            Assert.DoesNotContain("[TopLeft]", hover);
        }
        finally
        {
            harmony.UnpatchAll("tests.failing-load");
        }
    }

    [Fact]
    public void LeavingStopsPendingChangesAndReleasesTheKeyAndUnloadingRemovesThePatches()
    {
        // This is not a using declaration, because disposing the session is itself the step
        // checked at the end.
        var session = new HostSession();
        string boar = session.Spawn("Boar tame");
        session.Run($"look {boar}", "press U", "config");
        var plugin = (OffWithTheirNutsPlugin)BepInEx.Bootstrap.Chainloader.PluginInfos[Constants.PluginId].Instance!;

        Assert.Contains("[TopLeft] Restoring fertility to animals...", session.Run("click Undo all sterilizations"));
        // Leaving while a reset runs must stop it, so no result arrives. Leaving must also release
        // the key, which shows as a null shortcut label read from the private field.
        session.Host.LeaveWorld();
        Assert.DoesNotContain("Restored fertility", session.Run("wait 1"));
        var hotkey = (SterilizationHotkey)typeof(OffWithTheirNutsPlugin)
            .GetField("hotkey", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(plugin)!;
        Assert.Null(hotkey.ShortcutLabel);

        session.Dispose();
        Assert.DoesNotContain(Harmony.GetAllPatchedMethods(), method => Harmony.GetPatchInfo(method).Owners.Contains(Constants.PluginId));
    }

    /// <summary>
    /// Harmony binds this prefix's data parameter by name to LogInfo's argument, so only a message
    /// ending in "loaded." throws, which fails the plugin's load report.
    /// </summary>
    private static void FailOnLoaded(object data)
    {
        if (data is string text && text.EndsWith("loaded.", StringComparison.Ordinal))
            throw new InvalidOperationException("The test fails the load.");
    }
}
