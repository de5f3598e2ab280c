// Stand-in for the game's world records: ZDOs with their values and owner, and the manager that
// keeps them, syncs every change to the other peers and hands a departed peer's records on.
using System.Globalization;
using UnityEngine;

public readonly struct ZDOID(long userID, uint id) : IEquatable<ZDOID>
{
    public static readonly ZDOID None = default;

    public long UserID { get; } = userID;
    public uint ID { get; } = id;

    public static bool operator ==(ZDOID a, ZDOID b) => a.Equals(b);
    public static bool operator !=(ZDOID a, ZDOID b) => !a.Equals(b);

    public bool Equals(ZDOID other) => UserID == other.UserID && ID == other.ID;
    public override bool Equals(object? other) => other is ZDOID id && Equals(id);
    public override int GetHashCode() => HashCode.Combine(UserID, ID);
    public override string ToString() => UserID.ToString(CultureInfo.InvariantCulture) + ":" + ID.ToString(CultureInfo.InvariantCulture);

    /// <summary>
    /// Reads the "user:id" form that ToString writes.
    /// </summary>
    public static bool TryParse(string text, out ZDOID id)
    {
        string[] parts = text.Split(':');
        id = None;
        if (parts.Length != 2 || !long.TryParse(parts[0], out long user) || !uint.TryParse(parts[1], out uint number))
            return false;
        id = new ZDOID(user, number);
        return true;
    }
}

public static class ZDOVars
{
    public static readonly int s_tamed = "tamed".GetStableHashCode();
    public static readonly int s_pregnant = "pregnant".GetStableHashCode();
    public static readonly int s_lovePoints = "lovePoints".GetStableHashCode();
}

public sealed class ZDO(ZDOID id, int prefab, Vector3 position, long owner)
{
    /// <summary>
    /// The stub's record holds only bool, int and long values, unlike the game's ZDO, which also
    /// holds floats, strings, vectors, quaternions and byte arrays.
    /// </summary>
    private readonly Dictionary<int, object> values = new();
    private Vector3 position = position;
    private long owner = owner;

    public ZDOID m_uid = id;
    public ushort OwnerRevision { get; private set; }
    internal uint DataRevision { get; set; }

    public int GetPrefab() => prefab;
    public Vector3 GetPosition() => position;
    public long GetOwner() => owner;
    public bool HasOwner() => owner != 0;
    public bool IsOwner() => owner == ZDOMan.GetSessionID();

    /// <summary>
    /// Here a bool is kept apart from an int under the same hash, so GetInt on a key set by
    /// Set(hash, true) returns the default. The game's ZDO stores a bool as the int 1 or 0 instead,
    /// so its GetBool and GetInt read each other's values.
    /// </summary>
    public bool GetBool(int hash, bool defaultValue = false) => values.TryGetValue(hash, out object? value) && value is bool b ? b : defaultValue;
    public int GetInt(int hash, int defaultValue = 0) => values.TryGetValue(hash, out object? value) && value is int i ? i : defaultValue;
    public long GetLong(int hash, long defaultValue = 0) => values.TryGetValue(hash, out object? value) && value is long l ? l : defaultValue;

    public void Set(int hash, bool value) => SetValue(hash, value);
    public void Set(int hash, int value) => SetValue(hash, value);
    public void Set(int hash, long value) => SetValue(hash, value);

    public bool RemoveBool(int hash)
    {
        if (!values.TryGetValue(hash, out object? value) || value is not bool || !values.Remove(hash))
            return false;
        Changed();
        return true;
    }

    public void SetPosition(Vector3 value)
    {
        if (position == value)
            return;
        position = value;
        Changed();
    }

    public void SetOwner(long uid)
    {
        if (owner == uid)
            return;
        owner = uid;
        OwnerRevision++;
        Changed();
    }

    private void SetValue(int hash, object value)
    {
        if (values.TryGetValue(hash, out object? old) && old.Equals(value))
            return;
        values[hash] = value;
        Changed();
    }

    private void Changed()
    {
        DataRevision++;
        ZDOMan.instance?.MarkChanged(this, null);
    }

    internal void Write(ZPackage package)
    {
        package.Write(m_uid);
        package.Write(prefab);
        package.Write(owner);
        package.Write(OwnerRevision);
        package.Write(DataRevision);
        package.Write(position.x);
        package.Write(position.y);
        package.Write(position.z);
        package.Write(values.Count);
        foreach ((int hash, object value) in values)
        {
            package.Write(hash);
            switch (value)
            {
                case bool flag:
                    package.Write((byte)0);
                    package.Write(flag);
                    break;
                case int number:
                    package.Write((byte)1);
                    package.Write(number);
                    break;
                default:
                    package.Write((byte)2);
                    package.Write((long)value);
                    break;
            }
        }
    }

    /// <summary>
    /// Reads a record from the package. A newer one than this replaces it whole; an older one or
    /// this peer's own echo is skipped. Returns whether it was taken.
    /// </summary>
    internal static bool Read(ZPackage package, Func<ZDOID, int, ZDO> find)
    {
        ZDOID id = package.ReadZDOID();
        ZDO zdo = find(id, package.ReadInt());
        long owner = package.ReadLong();
        ushort ownerRevision = package.ReadUShort();
        uint dataRevision = package.ReadUInt();
        var position = new Vector3(package.ReadSingle(), package.ReadSingle(), package.ReadSingle());
        var values = new Dictionary<int, object>();
        for (int count = package.ReadInt(); count > 0; count--)
        {
            int hash = package.ReadInt();
            values[hash] = package.ReadByte() switch
            {
                0 => package.ReadBool(),
                1 => package.ReadInt(),
                _ => package.ReadLong(),
            };
        }

        if (dataRevision <= zdo.DataRevision && ownerRevision <= zdo.OwnerRevision)
            return false;
        zdo.owner = owner;
        zdo.OwnerRevision = ownerRevision;
        zdo.DataRevision = dataRevision;
        zdo.position = position;
        zdo.values.Clear();
        foreach ((int hash, object value) in values)
            zdo.values[hash] = value;
        return true;
    }
}

public sealed class ZDOMan
{
    public static ZDOMan? instance;

    private readonly Dictionary<ZDOID, ZDO> m_objectsByID = new();
    /// <summary>
    /// Changed records waiting to be sent, each with the peer it came from, which does not get it
    /// back.
    /// </summary>
    private readonly Dictionary<ZDO, ZNetPeer?> changed = new();
    private readonly long m_sessionID;
    private uint nextId = 1;

    public ZDOMan(long sessionID)
    {
        m_sessionID = sessionID;
        instance = this;
    }

    public static long GetSessionID() => instance?.m_sessionID ?? 0;

    internal IEnumerable<ZDO> Objects => m_objectsByID.Values;

    /// <summary>
    /// A new record owned by this peer.
    /// </summary>
    public ZDO CreateNewZDO(Vector3 position, int prefab)
    {
        var zdo = new ZDO(new ZDOID(m_sessionID, nextId++), prefab, position, m_sessionID) { DataRevision = 1 };
        m_objectsByID.Add(zdo.m_uid, zdo);
        MarkChanged(zdo, null);
        return zdo;
    }

    public ZDO? GetZDO(ZDOID id) => m_objectsByID.GetValueOrDefault(id);

    public void SetDirtySector(ZDO zdo) => MarkChanged(zdo, null);

    /// <summary>
    /// Sends the record to the other peers now instead of with the next frame's changes.
    /// </summary>
    public void ForceSendZDO(ZDOID id)
    {
        ZDO? zdo = GetZDO(id);
        if (zdo != null && changed.Remove(zdo, out ZNetPeer? source))
            Send([zdo], source);
    }

    internal void MarkChanged(ZDO zdo, ZNetPeer? source) => changed[zdo] = source;

    internal void Update()
    {
        foreach (IGrouping<ZNetPeer?, ZDO> group in changed.GroupBy(entry => entry.Value, entry => entry.Key).ToArray())
            Send(group.ToArray(), group.Key);
        changed.Clear();
    }

    /// <summary>
    /// Sends every record to a peer that has just become ready.
    /// </summary>
    internal void SendAll(ZNetPeer peer) => SendTo(peer, m_objectsByID.Values.ToArray());

    /// <summary>
    /// Gives each record that a departed peer owned to the nearest player within the load range,
    /// the server's own included, or to no owner while no player is near.
    /// </summary>
    internal void ReleaseOwned(long departed, List<ZNetPeer> peers)
    {
        var players = peers.Where(peer => peer.IsReady() && GetZDO(peer.m_characterID) != null)
            .Select(peer => (Owner: peer.m_uid, Position: GetZDO(peer.m_characterID)!.GetPosition()))
            .ToList();
        if (Player.m_localPlayer != null)
            players.Add((m_sessionID, Player.m_localPlayer.transform.position));
        foreach (ZDO zdo in m_objectsByID.Values.Where(zdo => zdo.GetOwner() == departed).ToArray())
        {
            float Distance((long Owner, Vector3 Position) player) => (player.Position - zdo.GetPosition()).magnitude;
            zdo.SetOwner(players.Where(player => Distance(player) <= ZNetScene.LoadRange)
                .OrderBy(Distance).Select(player => player.Owner).FirstOrDefault());
        }
    }

    internal void RPC_ZDOData(ZNetPeer peer, ZPackage package)
    {
        for (int count = package.ReadInt(); count > 0; count--)
        {
            ZDO? taken = null;
            bool newer = ZDO.Read(package, (id, prefab) =>
            {
                if (!m_objectsByID.TryGetValue(id, out taken))
                {
                    taken = new ZDO(id, prefab, default, 0);
                    m_objectsByID.Add(id, taken);
                }
                return taken;
            });
            // The server hands what a client changed on to the other clients.
            if (newer && ZNet.instance!.IsServer())
                changed[taken!] = peer;
        }
    }

    private void Send(ZDO[] zdos, ZNetPeer? source)
    {
        ZNet? network = ZNet.instance;
        if (network == null)
            return;
        foreach (ZNetPeer peer in network.GetPeers())
        {
            if (peer != source && peer.IsReady())
                SendTo(peer, zdos);
        }
    }

    private static void SendTo(ZNetPeer peer, ZDO[] zdos)
    {
        var package = new ZPackage();
        package.Write(zdos.Length);
        foreach (ZDO zdo in zdos)
            zdo.Write(package);
        peer.m_rpc.Invoke("ZDOData", package);
    }
}
