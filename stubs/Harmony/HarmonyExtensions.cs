// Stand-in for the one HarmonyX member that Lib.Harmony lacks.
namespace HarmonyLib;

public static class HarmonyExtensions
{
    /// <summary>
    /// Removes every patch that this Harmony instance applied.
    /// </summary>
    public static void UnpatchSelf(this Harmony harmony) => harmony.UnpatchAll(harmony.Id);
}
