// Stand-in for the game's message HUD, effects, input, preferences, hashing and localization.
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.InputSystem;

public sealed class MessageHud : MonoBehaviour
{
    public enum MessageType
    {
        TopLeft = 1,
        Center = 2,
    }

    public static MessageHud? instance;

    private void Awake() => instance = this;

    private void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public void ShowMessage(MessageType type, string text) => Console.WriteLine($"[{type}] {text}");
}

public sealed class EffectList
{
    public EffectData[] m_effectPrefabs = [];

    public sealed class EffectData
    {
        public GameObject? m_prefab;
    }

    /// <summary>
    /// Makes each effect at the place given, under the parent when there is one.
    /// </summary>
    public GameObject[] Create(Vector3 basePos, Quaternion baseRot, Transform? baseParent = null, float scale = 1f, int variant = -1, ZDOID source = default) =>
        m_effectPrefabs
            .Where(effect => effect?.m_prefab != null)
            .Select(effect => UnityEngine.Object.Instantiate(effect.m_prefab!, basePos, baseRot, baseParent))
            .ToArray();
}

public static class ZInput
{
    private static readonly HashSet<KeyCode> held = new();

    public static bool GetKey(KeyCode key, bool logWarning = true) => held.Contains(key);

    /// <summary>
    /// Presses a key while the modifiers are held.
    /// </summary>
    public static void Press(KeyCode key, params KeyCode[] modifiers)
    {
        held.UnionWith(modifiers);
        held.Add(key);
        try
        {
            InputAction.Press(KeyCodeToPath(key, false));
        }
        finally
        {
            held.Clear();
        }
    }

    /// <summary>
    /// The input path of a key, such as "&lt;Keyboard&gt;/j"; None gives an empty path when asked.
    /// </summary>
    private static string KeyCodeToPath(KeyCode key, bool emptyForNone)
    {
        if (key == KeyCode.None)
            return emptyForNone ? "" : "<Keyboard>/None";
        string name = key.ToString();
        name = name.StartsWith("Alpha", StringComparison.Ordinal) ? name[5..] : char.ToLowerInvariant(name[0]) + name[1..];
        return "<Keyboard>/" + name;
    }
}

public static class PlatformPrefs
{
    private static readonly Dictionary<string, string> values = new();

    public static string GetString(string key, string defaultValue = "") => values.GetValueOrDefault(key, defaultValue);

    public static void SetString(string key, string value) => values[key] = value;
}

public static class StringExtensionMethods
{
    /// <summary>
    /// The same number for the same text in every process (FNV-1a).
    /// </summary>
    public static int GetStableHashCode(this string text)
    {
        uint hash = 2166136261;
        foreach (char character in text)
            hash = (hash ^ character) * 16777619;
        return unchecked((int)hash);
    }
}

public sealed class Localization
{
    public static Localization instance { get; } = new();

    private string language = "English";

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool SetupLanguage(string language)
    {
        this.language = language;
        return true;
    }
}
