// Stand-in for the game's network: ZNet serves or joins a world over TCP on 127.0.0.1, each
// connection is a peer with an RPC channel, and the peers exchange their info and the world's
// records.
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using UnityEngine;

public sealed class ZNet : MonoBehaviour
{
    public static ZNet? instance;

    /// <summary>
    /// Set by the host before the network awakes: its role, port, platform id and admins.
    /// </summary>
    public static bool m_isServer = true;
    public static int m_port = 2456;
    public static string m_platformID = "";
    public static readonly List<string> m_adminList = new();

    private readonly List<ZNetPeer> m_peers = new();
    private TcpListener? listener;
    private double timeOffset;
    /// <summary>
    /// The connection to the server, made in Awake and taken up by the first frame.
    /// </summary>
    private ZSocket? joining;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        instance = this;
        new ZDOMan(Random.Shared.NextInt64(1, 1_000_000));
        if (m_isServer)
        {
            listener = new TcpListener(IPAddress.Loopback, m_port);
            listener.Start();
            Console.WriteLine($"Serving on 127.0.0.1:{m_port}");
            return;
        }

        var client = new TcpClient();
        client.Connect(IPAddress.Loopback, m_port);
        joining = new ZSocket(client);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDestroy()
    {
        foreach (ZNetPeer peer in m_peers)
            peer.m_socket.Close();
        m_peers.Clear();
        listener?.Stop();
        ZDOMan.instance = null;
        instance = null;
    }

    private void Update()
    {
        while (listener != null && listener.Pending())
            AddPeer(new ZSocket(listener.AcceptTcpClient()), false);
        if (joining != null)
        {
            AddPeer(joining, true);
            SendPeerInfo(GetServerPeer()!);
            joining = null;
        }

        foreach (ZNetPeer peer in m_peers.ToArray())
        {
            peer.m_rpc.Update();
            if (!peer.m_socket.IsConnected())
            {
                m_peers.Remove(peer);
                Console.WriteLine($"Peer {peer.m_socket.GetHostName()} disconnected");
                if (IsServer())
                    ZDOMan.instance?.ReleaseOwned(peer.m_uid, m_peers);
            }
        }

        ZDOMan.instance?.Update();
    }

    public bool IsServer() => m_isServer;

    public ZNetPeer? GetServerPeer() => m_isServer ? null : m_peers.Find(peer => peer.m_server);

    public ZNetPeer? GetPeer(long uid) => m_peers.Find(peer => peer.m_uid == uid);

    public List<ZNetPeer> GetPeers() => m_peers;

    public bool IsAdmin(string hostName) => m_adminList.Contains(hostName);

    /// <summary>
    /// The world's clock: the server's own, which a client takes over when it joins.
    /// </summary>
    public double GetTimeSeconds() => Engine.Now + timeOffset;

    private void AddPeer(ZSocket socket, bool server)
    {
        var peer = new ZNetPeer(socket, server);
        m_peers.Add(peer);
        OnNewConnection(peer);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnNewConnection(ZNetPeer peer)
    {
        peer.m_rpc.Register<ZPackage>("PeerInfo", RPC_PeerInfo);
        peer.m_rpc.Register<ZPackage>("ZDOData", (_, package) => ZDOMan.instance?.RPC_ZDOData(peer, package));
    }

    /// <summary>
    /// The other side's session id, platform id, character and clock. The server answers with its
    /// own; then each side sends the other every record it holds.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void RPC_PeerInfo(ZRpc rpc, ZPackage package)
    {
        ZNetPeer? peer = m_peers.Find(candidate => candidate.m_rpc == rpc);
        if (peer == null)
            return;
        peer.m_uid = package.ReadLong();
        peer.m_socket.m_hostName = package.ReadString();
        peer.m_characterID = package.ReadZDOID();
        double time = package.ReadDouble();
        if (IsServer())
            SendPeerInfo(peer);
        else
            timeOffset = time - Engine.Now;
        Console.WriteLine($"Peer {peer.m_socket.GetHostName()} connected");
        ZDOMan.instance?.SendAll(peer);
    }

    private void SendPeerInfo(ZNetPeer peer)
    {
        var package = new ZPackage();
        package.Write(ZDOMan.GetSessionID());
        package.Write(m_platformID);
        package.Write(Player.m_localPlayer?.GetComponent<ZNetView>()?.GetZDO()?.m_uid ?? ZDOID.None);
        package.Write(GetTimeSeconds());
        peer.m_rpc.Invoke("PeerInfo", package);
    }
}

public sealed class ZNetPeer(ZSocket socket, bool server)
{
    public readonly ZSocket m_socket = socket;
    public readonly ZRpc m_rpc = new(socket);
    /// <summary>
    /// Whether this peer is the server that this client joined.
    /// </summary>
    public readonly bool m_server = server;
    public long m_uid;
    public ZDOID m_characterID;

    public bool IsReady() => m_uid != 0;
}

/// <summary>
/// Named calls that carry one package each way over a socket.
/// </summary>
public sealed class ZRpc(ZSocket socket)
{
    private readonly Dictionary<string, Action<ZRpc, ZPackage>> handlers = new();

    public void Register<T>(string name, Action<ZRpc, T> handler) =>
        handlers[name] = (rpc, package) => handler(rpc, (T)(object)package);

    public void Invoke(string method, params object[] parameters)
    {
        var message = new ZPackage();
        message.Write(method);
        message.Write(((ZPackage)parameters[0]).GetArray());
        socket.Send(message.GetArray());
    }

    /// <summary>
    /// Hands every call that has arrived to its handler.
    /// </summary>
    public void Update()
    {
        while (socket.TryReceive(out byte[] data))
        {
            var message = new ZPackage(data);
            string method = message.ReadString();
            var package = new ZPackage(message.ReadByteArray());
            if (handlers.TryGetValue(method, out Action<ZRpc, ZPackage>? handler))
                handler(this, package);
        }
    }
}

/// <summary>
/// A TCP connection that sends length-prefixed messages and queues the ones that arrive.
/// </summary>
public sealed class ZSocket
{
    private readonly TcpClient client;
    private readonly NetworkStream stream;
    private readonly ConcurrentQueue<byte[]> received = new();
    private volatile bool connected = true;
    internal string m_hostName = "";

    public ZSocket(TcpClient client)
    {
        this.client = client;
        client.NoDelay = true;
        stream = client.GetStream();
        new Thread(ReadAll) { IsBackground = true }.Start();
    }

    /// <summary>
    /// The other side's platform id, known once its peer info has arrived.
    /// </summary>
    public string GetHostName() => m_hostName;

    public bool IsConnected() => connected || !received.IsEmpty;

    public void Close() => client.Close();

    internal void Send(byte[] data)
    {
        try
        {
            stream.Write(BitConverter.GetBytes(data.Length));
            stream.Write(data);
        }
        catch (Exception exception) when (exception is IOException or ObjectDisposedException)
        {
            connected = false;
        }
    }

    internal bool TryReceive(out byte[] data) => received.TryDequeue(out data!);

    private void ReadAll()
    {
        try
        {
            var reader = new BinaryReader(stream);
            while (true)
                received.Enqueue(reader.ReadBytes(reader.ReadInt32()));
        }
        catch (Exception exception) when (exception is IOException or ObjectDisposedException)
        {
            connected = false;
        }
    }
}
