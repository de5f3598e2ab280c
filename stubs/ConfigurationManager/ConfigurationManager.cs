// Stand-in for the ConfigurationManager settings window plug-in: it lists every plug-in's entries,
// draws them through their custom drawers, and lets the player click a control or edit a value.
namespace ConfigurationManager;

using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using UnityEngine;

[BepInPlugin("com.bepis.bepinex.configurationmanager", "Configuration Manager", "18.0")]
public sealed class ConfigurationManager : BaseUnityPlugin
{
    private readonly List<SettingEntry> settings = new();

    public bool DisplayingWindow { get; set; }

    /// <summary>
    /// Reads every plug-in's entries with the labels their attributes hold now, grouped by category
    /// and with the highest Order first.
    /// </summary>
    public void BuildSettingList()
    {
        settings.Clear();
        foreach (PluginInfo info in Chainloader.PluginInfos.Values)
        {
            if (info.Instance != null)
                settings.AddRange(info.Instance.Config.Values.Select(entry => new SettingEntry(entry)));
        }
        settings.Sort((left, right) => left.Category != right.Category
            ? string.CompareOrdinal(left.Category, right.Category)
            : right.Order.CompareTo(left.Order));
    }

    /// <summary>
    /// Prints each entry as the window draws it: category, name, control and description.
    /// </summary>
    public void DrawWindow()
    {
        foreach (SettingEntry setting in settings)
            Console.WriteLine($"{setting.Category} | {setting.DispName} | {Draw(setting)} | {setting.Description}");
    }

    /// <summary>
    /// Draws the entry with this display name, or the button with this label, while its control is
    /// clicked.
    /// </summary>
    public bool Click(string name)
    {
        SettingEntry? setting = Find(name) ?? settings.FirstOrDefault(candidate =>
            Draw(candidate).StartsWith("<" + name + ">", StringComparison.OrdinalIgnoreCase));
        if (setting == null)
            return false;
        GUILayout.ClickNext = true;
        Draw(setting);
        GUILayout.ClickNext = false;
        return true;
    }

    /// <summary>
    /// Edits the value of an entry that has no custom drawer.
    /// </summary>
    public bool SetValue(string name, string text)
    {
        SettingEntry? setting = Find(name);
        if (setting == null || setting.CustomDrawer != null)
            return false;
        Type type = setting.Entry.SettingType;
        setting.Entry.BoxedValue = type == typeof(KeyboardShortcut)
            ? KeyboardShortcut.Deserialize(text)
            : Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
        return true;
    }

    public IEnumerable<string> Names => settings.Select(setting => setting.DispName);

    private SettingEntry? Find(string name) =>
        settings.FirstOrDefault(setting => string.Equals(setting.DispName, name, StringComparison.OrdinalIgnoreCase));

    private static string Draw(SettingEntry setting)
    {
        if (setting.CustomDrawer == null)
            return setting.Entry.BoxedValue?.ToString() ?? "";
        GUILayout.LastDrawn = "";
        setting.CustomDrawer(setting.Entry);
        return GUILayout.LastDrawn;
    }

    /// <summary>
    /// One entry with the labels read from its attributes, which are found by field name.
    /// </summary>
    private sealed class SettingEntry
    {
        internal SettingEntry(ConfigEntryBase entry)
        {
            Entry = entry;
            Category = entry.Definition.Section;
            DispName = entry.Definition.Key;
            Description = entry.Description.Description;
            foreach (object tag in entry.Description.Tags)
            {
                Category = Read<string>(tag, nameof(Category)) ?? Category;
                DispName = Read<string>(tag, nameof(DispName)) ?? DispName;
                Description = Read<string>(tag, nameof(Description)) ?? Description;
                CustomDrawer = Read<Action<ConfigEntryBase>>(tag, nameof(CustomDrawer)) ?? CustomDrawer;
                Order = Read<int?>(tag, nameof(Order)) ?? Order;
            }
        }

        internal ConfigEntryBase Entry { get; }
        internal string Category { get; }
        internal string DispName { get; }
        internal string Description { get; }
        internal Action<ConfigEntryBase>? CustomDrawer { get; }
        internal int Order { get; }

        private static T? Read<T>(object tag, string field) =>
            tag.GetType().GetField(field)?.GetValue(tag) is T value ? value : default;
    }
}
