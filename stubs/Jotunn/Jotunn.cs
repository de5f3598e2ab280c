// Stand-in for Jotunn, the modding library: its plug-in id, the network compatibility attribute and
// the prefab manager.
namespace Jotunn
{
    public static class Main
    {
        public const string ModGuid = "com.jotunn.jotunn";
    }
}

namespace Jotunn.Utils
{
    public enum CompatibilityLevel
    {
        NotEnforced,
        EveryoneMustHaveMod,
    }

    public enum VersionStrictness
    {
        None,
        Major,
        Minor,
        Patch,
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class NetworkCompatibilityAttribute(CompatibilityLevel enforceModOnClients, VersionStrictness enforceSameVersion) : Attribute
    {
        public CompatibilityLevel EnforceModOnClients { get; } = enforceModOnClients;
        public VersionStrictness EnforceSameVersion { get; } = enforceSameVersion;
    }
}

namespace Jotunn.Managers
{
    using UnityEngine;

    public sealed class PrefabManager
    {
        public static PrefabManager Instance { get; } = new();

        /// <summary>
        /// Finds one of the game's prefabs by name.
        /// </summary>
        public GameObject? GetPrefab(string name) => ZNetScene.instance?.GetPrefab(name);
    }
}
