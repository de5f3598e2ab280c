/*
 * Drives a sterility change across many creatures until each is confirmed or time runs out.
 * ApplyChanges is a coroutine that polls every 0.1 s. ProcessPendingWrites writes ZDOs this peer
 * owns or that have no owner, and TryQueueOwnerWrite groups ZDOs owned by other peers per owner so
 * SendQueuedWrites can send OwnerWrites packets. The owner applies them in ApplyOwnerWrites, and a
 * later poll sees the new value once the ZDO syncs back.
 */
namespace OffWithTheirNuts;

using System.Collections;
using UnityEngine;

internal static class NetworkSterilityWrites
{
    private const double OwnerResendSeconds = 0.65;
    private const double ChangeTimeoutSeconds = 8d;
    private const float PollSeconds = 0.1f;
    private const int MaxZdosPerPacket = 128;

    /// <summary>
    /// A struct, so changes to LastOwner, LastRevision and ResendAt must be stored back into the
    /// list.
    /// </summary>
    internal struct TargetWrite(ZDOID id)
    {
        internal readonly ZDOID Id = id;
        internal long LastOwner;
        internal ushort LastRevision;
        internal double ResendAt;
    }

    internal sealed class ChangeResult
    {
        internal int Changed;
        internal int Missing;
        internal int TimedOut;
        /// <summary>
        /// Sums the targets that vanished and those still unchanged at the timeout.
        /// </summary>
        internal int Unconfirmed => Missing + TimedOut;
    }

    internal static IEnumerator ApplyChanges(
        ZNet network,
        List<TargetWrite> remaining,
        bool requestedState,
        ChangeResult result)
    {
        if (remaining.Count == 0)
            yield break;

        // Two deadlines: timeoutAt bounds this loop in local real time, while expiresAt travels in
        // each packet in network time so owners drop late writes.
        var timeoutAt = Time.realtimeSinceStartupAsDouble + ChangeTimeoutSeconds;
        double expiresAt = network.GetTimeSeconds() + ChangeTimeoutSeconds;
        var wait = new WaitForSecondsRealtime(PollSeconds);
        var byOwner = new Dictionary<ZNetPeer, List<TargetWrite>>();
        while (remaining.Count > 0)
        {
            var now = Time.realtimeSinceStartupAsDouble;
            ProcessPendingWrites(network, remaining, requestedState, result, byOwner, now);
            SendQueuedWrites(byOwner, requestedState, expiresAt);
            // The check comes after sending, so the last round of packets still goes out before
            // the loop stops on timeout.
            if (remaining.Count == 0 || now >= timeoutAt)
                break;
            yield return wait;
        }
        // Entries neither applied nor found missing by the deadline count as timed out.
        result.TimedOut += remaining.Count;
    }

    private static void ProcessPendingWrites(
        ZNet network,
        List<TargetWrite> remaining,
        bool requestedState,
        ChangeResult result,
        Dictionary<ZNetPeer, List<TargetWrite>> byOwner,
        double now)
    {
        // Walks backwards so RemoveAt does not shift entries not yet visited.
        for (var index = remaining.Count - 1; index >= 0; index--)
        {
            var write = remaining[index];
            var zdo = ZDOMan.instance.GetZDO(write.Id);
            if (zdo == null)
            {
                result.Missing++;
                remaining.RemoveAt(index);
                continue;
            }

            // Targets already in the requested state are counted as Changed too.
            var done = ZdoSterilityOperations.IsSterile(zdo) == requestedState;
            // Another peer owns this ZDO, so the write is queued for it and the entry stays in the
            // list until the synced value confirms it.
            if (!done && !zdo.IsOwner() && zdo.HasOwner())
            {
                if (TryQueueOwnerWrite(network, zdo, ref write, byOwner, now))
                    remaining[index] = write;
                continue;
            }
            if (!done)
                ZdoSterilityOperations.SetSterility(zdo, requestedState);
            result.Changed++;
            remaining.RemoveAt(index);
        }
    }

    private static bool TryQueueOwnerWrite(
        ZNet network,
        ZDO zdo,
        ref TargetWrite write,
        Dictionary<ZNetPeer, List<TargetWrite>> byOwner,
        double now)
    {
        long owner = zdo.GetOwner();
        ushort revision = zdo.OwnerRevision;
        // Skips a resend while owner and revision are unchanged and 0.65 s has not passed; a new
        // owner or revision triggers an immediate resend.
        if (write.LastOwner == owner && write.LastRevision == revision && now < write.ResendAt)
            return false;

        ZNetPeer? peer = network.GetPeer(owner);
        // An absent or unready owner leaves the entry untouched, so the next poll tries again.
        if (peer == null || !peer.IsReady())
            return false;

        write.LastOwner = owner;
        write.LastRevision = revision;
        write.ResendAt = now + OwnerResendSeconds;
        if (!byOwner.TryGetValue(peer, out List<TargetWrite>? writes))
        {
            writes = [];
            byOwner.Add(peer, writes);
        }
        writes.Add(write);
        return true;
    }

    private static void SendQueuedWrites(
        Dictionary<ZNetPeer, List<TargetWrite>> byOwner,
        bool requestedState,
        double expiresAt)
    {
        foreach (KeyValuePair<ZNetPeer, List<TargetWrite>> entry in byOwner)
        {
            if (entry.Value.Count == 0)
                continue;
            SendOwnerWrites(entry.Key, entry.Value, requestedState, expiresAt);
            // Lists are emptied but kept in the dictionary and reused on the next poll.
            entry.Value.Clear();
        }
    }

    private static void SendOwnerWrites(
        ZNetPeer peer,
        List<TargetWrite> writes,
        bool requestedState,
        double expiresAt)
    {
        // Packets hold at most 128 entries; 300 writes go out as 128, 128 and 44.
        for (var offset = 0; offset < writes.Count; offset += MaxZdosPerPacket)
        {
            var count = Math.Min(MaxZdosPerPacket, writes.Count - offset);
            var package = new ZPackage();
            package.Write((byte)NetworkCommand.OwnerWrites);
            package.Write(requestedState);
            package.Write(expiresAt);
            package.Write(count);
            for (var index = offset; index < offset + count; index++)
            {
                package.Write(writes[index].Id);
                package.Write(writes[index].LastRevision);
            }
            peer.m_rpc.Invoke(Constants.ControlRpc, package);
        }
    }

    internal static void ApplyOwnerWrites(ZNet network, ZPackage packet)
    {
        // Sizes after the command byte: bool 1 + double 8 + int count 4, then per item a 12-byte
        // ZDOID and a 2-byte revision. A full 128-item packet is 1 + 13 + 1792 = 1806 bytes,
        // within the 4096-byte limit.
        const int head = 1 + 8 + 4;
        const int item = 12 + 2;
        if (packet.Size() - packet.GetPos() < head)
            return;
        var state = packet.ReadBool();
        var expiresAt = packet.ReadDouble();
        var count = packet.ReadInt();
        // Rejects counts outside 1..128, packets past their network-time expiry, and any payload
        // not exactly count times 14 bytes.
        if (count is < 1 or > MaxZdosPerPacket || ZDOMan.instance == null ||
            network.GetTimeSeconds() > expiresAt ||
            packet.Size() - packet.GetPos() != count * item)
            return;
        for (var index = 0; index < count; index++)
        {
            var id = packet.ReadZDOID();
            var revision = packet.ReadUShort();
            var zdo = ZDOMan.instance.GetZDO(id);
            // A write lands only while this peer still owns the ZDO at the revision the sender
            // saw; otherwise the sender resends to the new owner.
            if (zdo == null || !zdo.IsOwner() || zdo.OwnerRevision != revision)
                continue;
            ZdoSterilityOperations.SetSterility(zdo, state);
            // Forces the updated ZDO out so other peers, including the sender that is polling,
            // receive the new value.
            ZDOMan.instance.ForceSendZDO(id);
        }
    }
}
