/*
 * Reads and writes the sterile flag on a creature's ZDO under a stable hashed key. A null ZDO or
 * missing key reads as fertile; SetSterility does nothing when the state already matches, and
 * clears pregnancy and love points before marking a creature sterile.
 */
namespace OffWithTheirNuts;

// Stores world state directly on the gelded creature's authoritative ZDO.
internal static class ZdoSterilityOperations
{
    private const string ZdoKeyPrefix = "OffWithTheirNuts";
    private static readonly int SterileKey =
        StringExtensionMethods.GetStableHashCode(ZdoKeyPrefix + ".sterile");

    internal static bool IsSterile(ZDO? zdo) => zdo != null && zdo.GetBool(SterileKey);

    internal static bool TryRemoveSterility(ZDO zdo)
    {
        return zdo.RemoveBool(SterileKey);
    }

    internal static void ClearPregnancy(ZDO zdo)
    {
        if (zdo.GetLong(ZDOVars.s_pregnant) != 0)
            zdo.Set(ZDOVars.s_pregnant, 0L);
        if (zdo.GetInt(ZDOVars.s_lovePoints) != 0)
            zdo.Set(ZDOVars.s_lovePoints, 0);
    }

    internal static void SetSterility(ZDO zdo, bool requestedState)
    {
        if (IsSterile(zdo) == requestedState)
            return;
        if (requestedState)
            ClearPregnancy(zdo);
        // Restoring fertility stores false rather than removing the key.
        zdo.Set(SterileKey, requestedState);
    }
}
