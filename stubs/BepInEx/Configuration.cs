// Stand-in for the BepInEx configuration: bound entries, their descriptions and keyboard shortcuts.
namespace BepInEx.Configuration;

using UnityEngine;

public sealed class ConfigFile
{
    private readonly Dictionary<ConfigDefinition, ConfigEntryBase> entries = new();

    /// <summary>
    /// The bound entries in the order they were bound.
    /// </summary>
    public ICollection<ConfigEntryBase> Values => entries.Values;

    public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, ConfigDescription? configDescription = null)
    {
        var definition = new ConfigDefinition(section, key);
        if (entries.TryGetValue(definition, out ConfigEntryBase? existing))
            return (ConfigEntry<T>)existing;
        var entry = new ConfigEntry<T>(definition, defaultValue, configDescription ?? new ConfigDescription(""));
        entries.Add(definition, entry);
        return entry;
    }
}

public sealed record ConfigDefinition(string Section, string Key);

public abstract class AcceptableValueBase
{
}

public sealed class ConfigDescription(string description, AcceptableValueBase? acceptableValues = null, params object[] tags)
{
    public string Description { get; } = description;
    public AcceptableValueBase? AcceptableValues { get; } = acceptableValues;
    public object[] Tags { get; } = tags ?? [];
}

public abstract class ConfigEntryBase(ConfigDefinition definition, ConfigDescription description)
{
    public ConfigDefinition Definition { get; } = definition;
    public ConfigDescription Description { get; } = description;
    public abstract Type SettingType { get; }
    public abstract object? BoxedValue { get; set; }
}

public sealed class ConfigEntry<T>(ConfigDefinition definition, T defaultValue, ConfigDescription description)
    : ConfigEntryBase(definition, description)
{
    private T value = defaultValue;

    public event EventHandler? SettingChanged;

    public T Value
    {
        get => value;
        // This stub stores the value as given; BepInEx first clamps it to the description's
        // AcceptableValues.
        set
        {
            if (EqualityComparer<T>.Default.Equals(this.value, value))
                return;
            this.value = value;
            SettingChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public override Type SettingType => typeof(T);

    public override object? BoxedValue
    {
        get => Value;
        set => Value = (T)value!;
    }
}

public readonly struct KeyboardShortcut : IEquatable<KeyboardShortcut>
{
    private readonly KeyCode[] modifiers;

    public KeyboardShortcut(KeyCode mainKey, params KeyCode[] modifiers)
    {
        MainKey = mainKey;
        this.modifiers = modifiers;
    }

    public KeyCode MainKey { get; }
    public IEnumerable<KeyCode> Modifiers => modifiers ?? [];

    /// <summary>
    /// Reads text such as "LeftShift + J": the modifiers, then the main key.
    /// </summary>
    public static KeyboardShortcut Deserialize(string text)
    {
        // An unknown key name throws here, whereas BepInEx logs the error and returns an empty
        // shortcut.
        KeyCode[] keys = text.Split('+', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries)
            .Select(key => Enum.Parse<KeyCode>(key, true))
            .ToArray();
        return keys.Length == 0 ? default : new KeyboardShortcut(keys[^1], keys[..^1]);
    }

    public override string ToString() => string.Join(" + ", Modifiers.Append(MainKey));

    public bool Equals(KeyboardShortcut other) => MainKey == other.MainKey && Modifiers.SequenceEqual(other.Modifiers);
    public override bool Equals(object? other) => other is KeyboardShortcut shortcut && Equals(shortcut);
    public override int GetHashCode() => MainKey.GetHashCode();
}
