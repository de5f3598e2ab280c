/*
 * Runs the plug-in from a console as the game would run it. The constructor puts the role, port,
 * platform id and admins into ZNet's static fields, which ZNet's Awake reads when OpenWorld adds
 * it. LoadPlugins must come before Execute, because the config, close, click and set commands use
 * the settings window it keeps. Execute splits each line into words and dispatches them: spawn and
 * status work on the world's records through ZDOMan, look, move, hover and press act as the local
 * player, and config, click and set drive the settings window. Quit leaves the world before
 * unloading the plug-ins.
 */
namespace Example;

using System.Globalization;
using BepInEx.Bootstrap;
using OffWithTheirNuts;
using UnityEngine;
using UnityEngine.Rendering;
using SettingsWindow = ConfigurationManager.ConfigurationManager;

/// <summary>
/// Plays the game's part for the plug-in: loads it as the mod loader does, opens a world as a host
/// (server with a local player), a dedicated server or a client, and turns each typed command into
/// what a player does.
/// </summary>
internal sealed class GameHost
{
    /// <summary>
    /// Status reads the sterile flag under this key; GetStableHashCode gives the same number for
    /// the same text in every process.
    /// </summary>
    private static readonly int SterileKey = "OffWithTheirNuts.sterile".GetStableHashCode();
    private readonly string role;
    /// <summary>
    /// Null until LoadPlugins runs.
    /// </summary>
    private SettingsWindow window = null!;
    /// <summary>
    /// The root of the scene, HUD and network; null before OpenWorld and after LeaveWorld.
    /// </summary>
    private GameObject? world;

    /// <summary>
    /// Reads "host [port] [--admin ID]...", "server [port] [--admin ID]..." or "join [port] [ID]".
    /// </summary>
    internal GameHost(string[] args)
    {
        role = args.Length > 0 ? args[0] : "host";
        // Only "join" makes a client; any other first word, even an unknown one, makes a server.
        ZNet.m_isServer = role != "join";
        ZNet.m_port = 2456;
        ZNet.m_platformID = ZNet.m_isServer ? "Host" : "Guest";
        ZNet.m_adminList.Clear();
        // "--admin" takes the next word, a number sets the port, and any other word becomes the
        // platform id, with the last one winning. For example, "join 2460 Viewer" gives a client
        // on port 2460 named Viewer. A trailing "--admin" with no ID becomes the platform id.
        for (int index = 1; index < args.Length; index++)
        {
            if (args[index] == "--admin" && index + 1 < args.Length)
                ZNet.m_adminList.Add(args[++index]);
            else if (int.TryParse(args[index], out int port))
                ZNet.m_port = port;
            else
                ZNet.m_platformID = args[index];
        }
    }

    /// <summary>
    /// The time until which a "wait" holds the next command back.
    /// </summary>
    internal double WaitUntil { get; private set; }

    internal void LoadPlugins()
    {
        SystemInfo.graphicsDeviceType = role == "server" ? GraphicsDeviceType.Null : GraphicsDeviceType.Vulkan;
        Chainloader.LoadPlugin(typeof(OffWithTheirNutsPlugin));
        window = (SettingsWindow)Chainloader.LoadPlugin(typeof(SettingsWindow));
    }

    /// <summary>
    /// The scene, the message HUD (not on a dedicated server) and the network awake, then the local
    /// player spawns.
    /// </summary>
    internal void OpenWorld()
    {
        world = new GameObject("_GameMain");
        world.AddComponent<ZNetScene>();
        if (role != "server")
            world.AddComponent<MessageHud>();
        // ZNet's Awake creates the ZDOMan, then listens on m_port as a server or connects to it as
        // a client, so the constructor's static fields must already be set.
        world.AddComponent<ZNet>();
        // A dedicated server has no local player, and no player is made without a record manager.
        if (role == "server" || ZDOMan.instance == null)
            return;
        // The player's record sits at the origin under the hash of "Player"; CreateObject turns it
        // into a scene object, and the ! operators assume the scene has that prefab.
        ZDO player = ZDOMan.instance.CreateNewZDO(default, "Player".GetStableHashCode());
        Player.m_localPlayer = ZNetScene.instance!.CreateObject(player)!.GetComponent<Player>();
        Cursor.lockState = CursorLockMode.Locked;
    }

    internal void Frame(double deltaSeconds) => Engine.RunFrame(deltaSeconds);

    /// <summary>
    /// Leaves the world: the network, the scene and its objects are destroyed.
    /// </summary>
    internal void LeaveWorld()
    {
        // Destroying the root runs ZNet's OnDestroy, which closes the peers and clears
        // ZDOMan.instance. Setting world to null makes a second call, such as Quit after
        // LeaveWorld, do nothing.
        if (world != null)
            UnityEngine.Object.DestroyImmediate(world);
        world = null;
        Cursor.lockState = CursorLockMode.None;
    }

    internal void Quit()
    {
        // The world is torn down while the plug-ins still exist; the plug-ins are unloaded after
        // it.
        LeaveWorld();
        Chainloader.UnloadAll();
        Engine.DestroyAll();
    }

    /// <summary>
    /// Runs one command; returns false for "quit".
    /// </summary>
    internal bool Execute(string line)
    {
        // Everything after '#' is ignored, even inside quotes: "spawn Boar 3 4 # near" gives
        // spawn, Boar, 3, 4.
        int comment = line.IndexOf('#');
        string[] words = (comment >= 0 ? line[..comment] : line).Split(' ', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        if (words.Length == 0)
            return true;
        // The rest is rejoined with single spaces, so a quoted name loses any doubled spaces.
        string rest = string.Join(' ', words[1..]);
        try
        {
            // Only the command word is matched case-insensitively; the arguments keep their case.
            switch (words[0].ToLowerInvariant())
            {
                case "quit":
                    return false;
                case "spawn":
                    // "spawn" with no name fails at words[1] with IndexOutOfRangeException, which
                    // the catch below reports.
                    Spawn(words[1], words[2..]);
                    break;
                case "look":
                    Look(rest);
                    break;
                case "move":
                    Move(Number(words[1]), Number(words[2]));
                    break;
                case "hover":
                    Hover();
                    break;
                case "press":
                    Press(rest);
                    break;
                case "config":
                    OpenSettings();
                    break;
                case "close":
                    window.DisplayingWindow = false;
                    break;
                case "click":
                    Click(rest.Trim('"'));
                    break;
                case "set":
                    Set(rest);
                    break;
                case "language":
                    PlatformPrefs.SetString("language", rest);
                    Localization.instance.SetupLanguage(rest);
                    Console.WriteLine($"Language: {rest}");
                    break;
                case "status":
                    Status(rest);
                    break;
                case "wait":
                    // Program holds back the next line until Engine.Now reaches this time: "wait
                    // 1.5" at Now 10 gives 11.5.
                    WaitUntil = Engine.Now + Number(rest);
                    break;
                default:
                    Console.WriteLine($"Unknown command: {words[0]}");
                    break;
            }
        }
        catch (Exception exception) when (exception is FormatException or ArgumentException or IndexOutOfRangeException)
        {
            // Only parse and index errors are reported here; any other exception leaves Execute.
            Console.WriteLine($"Could not read \"{line}\": {exception.Message}");
        }
        // Every command except quit keeps the loop running, including one that failed.
        return true;
    }

    /// <summary>
    /// Uses the invariant culture, so "1.5" parses whatever the system locale is, while "1,5"
    /// throws FormatException.
    /// </summary>
    private static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>
    /// A creature at X Z, or beside the local player, owned by this peer.
    /// </summary>
    private static void Spawn(string name, string[] options)
    {
        GameObject? prefab = ZNetScene.instance?.GetPrefab(name);
        if (prefab == null || ZDOMan.instance == null)
        {
            Console.WriteLine($"No prefab named {name}");
            return;
        }

        // "tame" may appear anywhere and in any case; every other option must be a number. "spawn
        // Boar tame 3 4" gives a tamed record at (3, 0, 4). With fewer than two numbers, the
        // record goes 2 along z from the local player, or at (0, 0, 2) without one. Numbers past
        // the second are ignored.
        bool tame = options.Contains("tame", StringComparer.OrdinalIgnoreCase);
        float[] place = options.Where(option => !option.Equals("tame", StringComparison.OrdinalIgnoreCase)).Select(Number).ToArray();
        Vector3 position = place.Length >= 2
            ? new Vector3(place[0], 0f, place[1])
            : (Player.m_localPlayer?.transform.position ?? default) + new Vector3(0f, 0f, 2f);
        // Only the world record is created, keyed by the hash of the prefab name, as OpenWorld
        // does for the player.
        ZDO zdo = ZDOMan.instance.CreateNewZDO(position, prefab.name.GetStableHashCode());
        if (tame)
            zdo.Set(ZDOVars.s_tamed, true);
        Console.WriteLine($"spawn {prefab.name} {zdo.m_uid} at {position}");
    }

    private static void Look(string id)
    {
        Player? player = Player.m_localPlayer;
        if (player == null)
        {
            Console.WriteLine("There is no local player.");
            return;
        }

        // An id that does not parse or is not loaded gives null, and LookAt(null) clears whatever
        // the crosshair was on.
        GameObject? target = ZDOID.TryParse(id, out ZDOID zdoid) ? ZNetScene.instance?.FindInstance(zdoid) : null;
        Character? creature = target?.GetComponent<Character>();
        player.LookAt(creature);
        Console.WriteLine(creature != null ? $"Looking at {creature.m_name} {id}" : $"Nothing loaded here has the id {id}");
    }

    private static void Move(float x, float z)
    {
        if (Player.m_localPlayer == null)
        {
            Console.WriteLine("There is no local player.");
            return;
        }
        // Height is always set to 0.
        Player.m_localPlayer.transform.position = new Vector3(x, 0f, z);
        Console.WriteLine($"Moved to {Player.m_localPlayer.transform.position}");
    }

    private static void Hover()
    {
        Character? creature = Player.m_localPlayer?.GetHoverCreature();
        if (creature == null)
        {
            Console.WriteLine("Nothing under the crosshair");
            return;
        }
        // A wild creature or one without Tameable gives empty hover text, so its name is printed
        // instead.
        string text = creature.GetComponent<Tameable>()?.GetHoverText() ?? "";
        Console.WriteLine(text.Length > 0 ? text : creature.m_name);
    }

    /// <summary>
    /// Presses keys such as "U" or "LeftShift+J": the last key with the others held.
    /// </summary>
    private static void Press(string keys)
    {
        // Key names are parsed case-insensitively; an unknown name throws ArgumentException, which
        // Execute reports. The last key is pressed while the earlier ones are held.
        KeyCode[] codes = keys.Split('+', StringSplitOptions.TrimEntries).Select(key => Enum.Parse<KeyCode>(key, true)).ToArray();
        ZInput.Press(codes[^1], codes[..^1]);
    }

    private void OpenSettings()
    {
        // The list is rebuilt only when the window opens, so labels stay as read then until it is
        // closed and reopened; "config" on an open window only redraws it.
        if (!window.DisplayingWindow)
        {
            window.DisplayingWindow = true;
            window.BuildSettingList();
        }
        window.DrawWindow();
    }

    private void Click(string name)
    {
        if (!window.DisplayingWindow)
            Console.WriteLine("The settings window is closed; open it with \"config\".");
        else if (!window.Click(name))
            Console.WriteLine($"No entry named {name}");
    }

    /// <summary>
    /// Reads "NAME VALUE", with the name in quotes or one of the window's names.
    /// </summary>
    private void Set(string text)
    {
        // A quoted name runs to the next quote, and a missing closing quote throws and is
        // reported. Otherwise, the longest display name that the text starts with followed by a
        // space is used, so "Speed Max 3" picks "Speed Max" over "Speed".
        string? name = text.StartsWith('"')
            ? text[1..text.IndexOf('"', 1)]
            : window.Names.Where(candidate => text.StartsWith(candidate + " ", StringComparison.OrdinalIgnoreCase)).MaxBy(candidate => candidate.Length);
        if (!window.DisplayingWindow)
            Console.WriteLine("The settings window is closed; open it with \"config\".");
        else if (name == null || !window.SetValue(name, text[(text.IndexOf(name, StringComparison.OrdinalIgnoreCase) + name.Length)..].Trim(' ', '"')))
            Console.WriteLine($"No entry to set in \"{text}\"");
    }

    /// <summary>
    /// What the world holds for a creature, as its save would show.
    /// </summary>
    private static void Status(string id)
    {
        // Both an unparseable id and an unknown record end up here.
        ZDO? zdo = ZDOID.TryParse(id, out ZDOID zdoid) ? ZDOMan.instance?.GetZDO(zdoid) : null;
        if (zdo == null)
        {
            Console.WriteLine($"No record has the id {id}");
            return;
        }
        string name = ZNetScene.instance?.GetPrefab(zdo.GetPrefab())?.name ?? "?";
        Console.WriteLine(
            $"{name} {id}: tamed {YesNo(zdo.GetBool(ZDOVars.s_tamed))}, sterile {YesNo(zdo.GetBool(SterileKey))}, " +
            $"love points {zdo.GetInt(ZDOVars.s_lovePoints)}, pregnant {YesNo(zdo.GetLong(ZDOVars.s_pregnant) != 0)}");
    }

    private static string YesNo(bool value) => value ? "yes" : "no";
}
