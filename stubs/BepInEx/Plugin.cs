// Stand-in for the BepInEx mod loader: the plug-in base, its attributes and the chainloader that
// loads plug-ins into one manager object.
namespace BepInEx
{
    using System.Reflection;
    using BepInEx.Configuration;
    using BepInEx.Logging;
    using UnityEngine;

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BepInPlugin(string GUID, string Name, string Version) : Attribute
    {
        public string GUID { get; } = GUID;
        public string Name { get; } = Name;
        public Version Version { get; } = new Version(Version);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class BepInDependency(string DependencyGUID, BepInDependency.DependencyFlags Flags) : Attribute
    {
        [Flags]
        public enum DependencyFlags
        {
            HardDependency = 1,
            SoftDependency = 2,
        }

        public string DependencyGUID { get; } = DependencyGUID;
        public DependencyFlags Flags { get; } = Flags;
    }

    public sealed class PluginInfo
    {
        public BepInPlugin Metadata { get; internal set; } = null!;
        public BaseUnityPlugin? Instance { get; internal set; }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected BaseUnityPlugin()
        {
            BepInPlugin metadata = GetType().GetCustomAttribute<BepInPlugin>()!;
            Logger = new ManualLogSource(metadata.Name);
            Config = new ConfigFile();
        }

        public ConfigFile Config { get; }

        protected ManualLogSource Logger { get; }
    }
}

namespace BepInEx.Bootstrap
{
    using System.Reflection;
    using UnityEngine;

    public static class Chainloader
    {
        public static Dictionary<string, PluginInfo> PluginInfos { get; } = new();

        public static GameObject? ManagerObject { get; private set; }

        /// <summary>
        /// Loads a plug-in type the way the mod loader does: its PluginInfo is listed, then the
        /// plug-in is added to the manager object, which runs its Awake.
        /// </summary>
        public static BaseUnityPlugin LoadPlugin(Type type)
        {
            var info = new PluginInfo { Metadata = type.GetCustomAttribute<BepInPlugin>()! };
            PluginInfos[info.Metadata.GUID] = info;
            ManagerObject ??= new GameObject("BepInEx_Manager");
            info.Instance = (BaseUnityPlugin)ManagerObject.AddComponent(type);
            return info.Instance;
        }

        /// <summary>
        /// Destroys the manager object, so every plug-in's OnDestroy runs, and forgets the plug-ins.
        /// </summary>
        public static void UnloadAll()
        {
            if (ManagerObject != null)
                UnityEngine.Object.DestroyImmediate(ManagerObject);
            ManagerObject = null;
            PluginInfos.Clear();
        }
    }
}

namespace BepInEx.Logging
{
    using System.Runtime.CompilerServices;

    public sealed class ManualLogSource(string sourceName)
    {
        public string SourceName { get; } = sourceName;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LogInfo(object data) => Log("Info", data);

        public void LogWarning(object data) => Log("Warning", data);

        public void LogError(object data) => Log("Error", data);

        private void Log(string level, object data) => Console.WriteLine($"[{level,-7}:{SourceName,10}] {data}");
    }
}
