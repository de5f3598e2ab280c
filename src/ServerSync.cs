/*
 * Keeps the plugin's world settings and control messages in step between server and clients.
 * Harmony patches track the live ZNet: Awake opens a world, OnDestroy closes it, every new
 * connection gets the control RPC registered, and a client asks for settings once the server's
 * peer info arrives. The server is authoritative: its config entries feed the live state, and each
 * ready peer is sent the enabled and irreversible flags plus its own admin flag. Receive checks
 * the sender's role and the exact payload size per command, then hands work to the callbacks
 * passed in.
 */
namespace OffWithTheirNuts;

using System.IO;
using BepInEx.Configuration;
using HarmonyLib;
using Jotunn.Utils;

internal sealed class ServerSync(
    ConfigEntry<bool> enabledSetting,
    ConfigEntry<bool> irreversibleSterilizationSetting,
    Action refreshHotkey,
    Action onWorldClosed,
    Action<ZNetPeer, ZDOID, bool> startChange,
    Action<ZNetPeer?> startReset,
    Action<PlayerNotice> showNotice,
    Action<ZDOID, bool> playSterilityChangeEffect)
{
    private readonly ConfigEntry<bool> enabledSetting = enabledSetting;
    private readonly ConfigEntry<bool> irreversibleSterilizationSetting = irreversibleSterilizationSetting;
    private readonly Action refreshHotkey = refreshHotkey;
    private readonly Action onWorldClosed = onWorldClosed;
    private readonly Action<ZNetPeer, ZDOID, bool> startChange = startChange;
    private readonly Action<ZNetPeer?> startReset = startReset;
    private readonly Action<PlayerNotice> showNotice = showNotice;
    private readonly Action<ZDOID, bool> playSterilityChangeEffect = playSterilityChangeEffect;
    /// <summary>
    /// Non-null only while a world is open; members use it to tell offline, server and client
    /// apart.
    /// </summary>
    private ZNet? network;
    private bool canManageWorld;
    private bool irreversibleSterilization;

    internal ZNet? CurrentNetwork => network;
    internal bool HasWorld => network != null;
    internal bool SettingsReady { get; private set; }
    internal bool RestrictionsEnabled { get; private set; }
    /// <summary>
    /// On a client this stays false until the server's Settings packet has arrived.
    /// </summary>
    internal bool RestrictionsActive => SettingsReady && RestrictionsEnabled;
    /// <summary>
    /// With no world open the local config is shown; inside a world the synced value is used.
    /// </summary>
    internal bool Enabled => network == null ? enabledSetting.Value : RestrictionsEnabled;
    internal bool IsIrreversibleSterilizationEnabled => network == null
        ? irreversibleSterilizationSetting.Value
        : irreversibleSterilization;
    internal bool CanChangeWorldSettings => network == null || CanReset;
    /// <summary>
    /// The host can always reset; a client can only after the server has marked it as admin in
    /// Settings.
    /// </summary>
    internal bool CanReset => network != null && (network.IsServer() || (SettingsReady && canManageWorld));

    [HarmonyPatch(typeof(ZNet), nameof(ZNet.Awake))]
    private static class WorldAwakePatch
    {
        private static void Postfix(ZNet __instance)
        {
            OffWithTheirNutsPlugin.ActiveServerSync?.OpenWorld(__instance);
        }
    }

    [HarmonyPatch(typeof(ZNet), nameof(ZNet.OnDestroy))]
    private static class WorldDestroyPatch
    {
        /// <summary>
        /// A prefix, so the instance is still intact; a ZNet other than the current one is ignored
        /// and cannot clear a newer world.
        /// </summary>
        private static void Prefix(ZNet __instance)
        {
            ServerSync? owner = OffWithTheirNutsPlugin.ActiveServerSync;
            if (owner != null && owner.IsCurrentNetwork(__instance))
                owner.CloseWorld();
        }
    }

    [HarmonyPatch(typeof(ZNet), "OnNewConnection")]
    private static class PeerConnectionPatch
    {
        /// <summary>
        /// __0 is the new peer; its control RPC is registered on servers and clients alike.
        /// </summary>
        private static void Postfix(ZNet __instance, ZNetPeer __0)
        {
            ServerSync? owner = OffWithTheirNutsPlugin.ActiveServerSync;
            if (owner != null && owner.IsCurrentNetwork(__instance))
                owner.RegisterPeer(__0);
        }
    }

    [HarmonyPatch(typeof(ZNet), nameof(ZNet.RPC_PeerInfo))]
    private static class PeerInfoPatch
    {
        private static void Postfix(ZNet __instance, ZRpc __0)
        {
            ServerSync? owner = OffWithTheirNutsPlugin.ActiveServerSync;
            if (owner == null || !owner.IsCurrentNetwork(__instance) || __instance.IsServer())
                return;
            ZNetPeer? server = __instance.GetServerPeer();
            // Only a client asks, and only when the peer info came over the server's own RPC.
            if (server != null && server.m_rpc == __0)
                Send(server, NetworkCommand.AskSettings);
        }
    }

    private void OpenWorld(ZNet current)
    {
        // Resets the previous world's state and runs onWorldClosed before switching.
        CloseWorld();
        network = current;
        // The server is ready at once from its own config; a client keeps every flag false until
        // Settings arrives.
        SettingsReady = current.IsServer();
        RestrictionsEnabled = SettingsReady && enabledSetting.Value;
        irreversibleSterilization = SettingsReady && irreversibleSterilizationSetting.Value;
        refreshHotkey();
    }

    internal void CloseWorld()
    {
        network = null;
        SettingsReady = false;
        RestrictionsEnabled = false;
        canManageWorld = false;
        irreversibleSterilization = false;
        onWorldClosed();
    }

    internal void RequestEnabled(bool requested)
    {
        // Offline or on the host the config entry is written directly; a client sends a request,
        // which the server applies only for admins.
        if (network == null || network.IsServer())
        {
            enabledSetting.Value = requested;
            return;
        }
        SendToServer(NetworkCommand.SetEnabled, package => package.Write(requested));
    }

    internal void RequestIrreversibleSterilization(bool requested)
    {
        if (network == null || network.IsServer())
        {
            irreversibleSterilizationSetting.Value = requested;
            return;
        }
        SendToServer(
            NetworkCommand.SetIrreversibleSterilization,
            package => package.Write(requested));
    }

    internal void RefreshWorldSettings()
    {
        // Only the server copies its config into the live state and pushes it to every ready peer.
        if (network == null || !network.IsServer())
            return;
        RestrictionsEnabled = enabledSetting.Value;
        irreversibleSterilization = irreversibleSterilizationSetting.Value;
        PublishSettings();
        refreshHotkey();
    }

    internal void RequestChange(ZDOID id, bool requested)
    {
        // Payload is a 12-byte ZDOID and a bool, 13 bytes.
        SendToServer(NetworkCommand.Toggle, package =>
        {
            package.Write(id);
            package.Write(requested);
        });
    }

    internal void RequestReset()
    {
        // Requires an open world; a null peer passed to startReset stands for the local host.
        if (network!.IsServer())
        {
            startReset(null);
            return;
        }
        SendToServer(NetworkCommand.ResetAll);
    }

    private void RegisterPeer(ZNetPeer peer)
    {
        // Each handler is bound to its peer, so Receive knows the sender from the connection, not
        // from the packet.
        peer.m_rpc.Register<ZPackage>(Constants.ControlRpc, (_, package) => Receive(peer, package));
    }

    private void Receive(ZNetPeer peer, ZPackage package)
    {
        // Packets must be 1 to 4096 bytes and come from a ready peer.
        if (network == null || package == null || package.Size() < 1 ||
            package.Size() > Constants.MaxControlPacketBytes || !peer.IsReady())
            return;
        // Native ZRPC can retain a socket whose ZNet peer is already gone.
        if (network.GetPeer(peer.m_uid) != peer)
            return;
        try
        {
            var command = (NetworkCommand)package.ReadByte();
            // Excludes the command byte; each case requires its exact payload size, and commands
            // failing their guard are ignored.
            var remaining = package.Size() - package.GetPos();
            var isServer = network.IsServer();
            // A client accepts commands only from its server peer.
            var isWorldOwner = !isServer && peer.m_server && network.GetServerPeer() == peer;
            if (isServer)
            {
                switch (command)
                {
                    case NetworkCommand.AskSettings when remaining == 0:
                        SendSettings(peer);
                        break;
                    case NetworkCommand.SetEnabled
                        when remaining == 1 && IsWorldAdmin(peer):
                        enabledSetting.Value = package.ReadBool();
                        break;
                    case NetworkCommand.SetIrreversibleSterilization
                        when remaining == 1 && IsWorldAdmin(peer):
                        irreversibleSterilizationSetting.Value = package.ReadBool();
                        break;
                    // No admin check here; any connected player may request a change.
                    case NetworkCommand.Toggle when remaining == 13:
                        startChange(peer, package.ReadZDOID(), package.ReadBool());
                        break;
                    case NetworkCommand.ResetAll when remaining == 0 && IsWorldAdmin(peer):
                        startReset(peer);
                        break;
                }
            }
            else if (isWorldOwner)
            {
                switch (command)
                {
                    // Three bools in the order SendSettings writes them: enabled, this client's
                    // admin flag, irreversible.
                    case NetworkCommand.Settings when remaining == 3:
                        RestrictionsEnabled = package.ReadBool();
                        canManageWorld = package.ReadBool();
                        irreversibleSterilization = package.ReadBool();
                        SettingsReady = true;
                        refreshHotkey();
                        break;
                    // Owner writes are ignored until settings have arrived.
                    case NetworkCommand.OwnerWrites when SettingsReady:
                        NetworkSterilityWrites.ApplyOwnerWrites(network, package);
                        break;
                    case NetworkCommand.LocalizedNotice:
                        if (PlayerNotice.TryRead(package, remaining, out PlayerNotice notice))
                            showNotice(notice);
                        break;
                    case NetworkCommand.SterilityChangeEffect when remaining == 13:
                        playSterilityChangeEffect(package.ReadZDOID(), package.ReadBool());
                        break;
                }
            }
        }
        catch (IOException)
        {
        }
    }

    private void SendToServer(NetworkCommand command, Action<ZPackage>? fill = null)
    {
        // Nothing is sent without an open world and a ready server peer.
        ZNetPeer? server = network?.GetServerPeer();
        if (server != null && server.IsReady())
            Send(server, command, fill);
    }

    private static void Send(ZNetPeer peer, NetworkCommand command, Action<ZPackage>? fill = null)
    {
        var package = new ZPackage();
        package.Write((byte)command);
        fill?.Invoke(package);
        peer.m_rpc.Invoke(Constants.ControlRpc, package);
    }

    internal bool IsWorldAdmin(ZNetPeer? peer)
    {
        // A null peer means the local host, which counts as admin only on the server; remote peers
        // are checked by host name against the admin list.
        return network != null && network.IsServer() &&
               (peer == null || network.IsAdmin(peer.m_socket.GetHostName()));
    }

    private void PublishSettings()
    {
        foreach (ZNetPeer peer in network!.GetPeers())
        {
            if (peer.IsReady())
                SendSettings(peer);
        }
    }

    private void SendSettings(ZNetPeer peer)
    {
        Send(peer, NetworkCommand.Settings, package =>
        {
            package.Write(RestrictionsEnabled);
            package.Write(IsWorldAdmin(peer));
            package.Write(irreversibleSterilization);
        });
    }

    internal static ZDO? GetRequestingPlayer(ZNetPeer requester)
    {
        ZDO? zdo = ZDOMan.instance.GetZDO(requester.m_characterID);
        // Returns the requester's character ZDO only if that same peer owns it, else null.
        return zdo == null || zdo.GetOwner() != requester.m_uid ? null : zdo;
    }

    internal void PublishSterilityChangeEffect(ZDOID id, bool isSterile)
    {
        // Server only: tells every ready peer, then plays the effect locally as well.
        if (network == null || !network.IsServer())
            return;
        foreach (ZNetPeer peer in network.GetPeers())
        {
            if (peer.IsReady())
            {
                Send(peer, NetworkCommand.SterilityChangeEffect, package =>
                {
                    package.Write(id);
                    package.Write(isSterile);
                });
            }
        }
        playSterilityChangeEffect(id, isSterile);
    }

    internal void Notify(ZNetPeer? peer, PlayerNoticeKind kind)
    {
        Notify(peer, new PlayerNotice(kind));
    }

    internal void Notify(ZNetPeer? peer, PlayerNotice notice)
    {
        // A null peer is the local player; an unready remote peer gets nothing.
        if (peer == null)
        {
            showNotice(notice);
            return;
        }
        if (peer.IsReady())
            Send(peer, NetworkCommand.LocalizedNotice, notice.Write);
    }

    private bool IsCurrentNetwork(ZNet current) => network == current;
}
