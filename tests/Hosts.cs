using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Example;
using UnityEngine;

// The plug-in and the game keep static state, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests;

/// <summary>
/// A world of the console host run in this process, one frame after each command, with what it
/// prints captured.
/// </summary>
internal sealed class HostSession : IDisposable
{
    private static readonly TextWriter OriginalOut = Console.Out;
    private readonly StringWriter output = new();
    private int read;

    internal HostSession(params string[] args) : this(true, args)
    {
    }

    internal HostSession(bool openWorld, params string[] args)
    {
        Console.SetOut(output);
        Host = new GameHost(args.Length > 0 ? args : ["host", FreePort().ToString()]);
        Host.LoadPlugins();
        if (openWorld)
            Host.OpenWorld();
    }

    internal GameHost Host { get; }

    /// <summary>
    /// Runs the commands and the frames that a wait asks for; returns what they printed.
    /// </summary>
    internal string Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Host.Execute(command);
            Host.Frame(0.02);
            while (Engine.Now < Host.WaitUntil)
                Host.Frame(0.02);
        }
        string all = output.ToString();
        string text = all[read..];
        read = all.Length;
        return text;
    }

    internal string Spawn(string what) => Regex.Match(Run("spawn " + what), @"spawn \S+ (\S+)").Groups[1].Value;

    /// <summary>
    /// Runs frames while real time passes, so that what other processes or threads sent arrives
    /// and its answers go out.
    /// </summary>
    internal void Settle()
    {
        for (int frame = 0; frame < 25; frame++)
        {
            Host.Frame(0.02);
            Thread.Sleep(5);
        }
    }

    public void Dispose()
    {
        Host.Quit();
        PlatformPrefs.SetString("language", "English");
        Console.SetOut(OriginalOut);
    }

    internal static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }
}

/// <summary>
/// The console host run as its own process, as a player starts it.
/// </summary>
internal sealed class HostProcess : IDisposable
{
    private readonly Process process;
    private readonly List<string> lines = new();
    private int read;

    internal HostProcess(params string[] args)
    {
        var start = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
        foreach (string arg in args)
            start.ArgumentList.Add(arg);
        process = Process.Start(start)!;
        process.OutputDataReceived += (_, line) =>
        {
            lock (lines)
            {
                if (line.Data != null)
                    lines.Add(line.Data);
            }
        };
        process.BeginOutputReadLine();
        WaitFor(args[0] == "join" ? "Peer Host connected" : "Serving on");
        if (args[0] != "join")
            return;
        // The world settings follow the connection: a client is ready once its window shows them.
        Until("config", "Enable mod | [x] Enabled");
        Send("close");
    }

    internal void Send(string command) => process.StandardInput.WriteLine(command);

    /// <summary>
    /// Sends the command again each second until a line holds the text.
    /// </summary>
    internal string Until(string command, string text)
    {
        for (int attempt = 1; ; attempt++)
        {
            Send(command);
            try
            {
                return WaitFor(text, attempt < 20 ? 1 : 20);
            }
            catch (TimeoutException) when (attempt < 20)
            {
            }
        }
    }

    /// <summary>
    /// Waits for the next line that holds the text; the lines before it are passed over.
    /// </summary>
    internal string WaitFor(string text, double seconds = 20)
    {
        var clock = Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < seconds)
        {
            lock (lines)
            {
                int index = lines.FindIndex(read, line => line.Contains(text));
                if (index >= 0)
                {
                    read = index + 1;
                    return lines[index];
                }
            }
            Thread.Sleep(20);
        }
        lock (lines)
            throw new TimeoutException($"No \"{text}\" in:\n{string.Join("\n", lines)}");
    }

    /// <summary>
    /// The lines printed since the last one waited for, once the marker that follows them is seen.
    /// </summary>
    internal string[] LinesUntil(string marker)
    {
        int start = read;
        WaitFor(marker);
        lock (lines)
            return lines[start..(read - 1)].ToArray();
    }

    internal string Spawn(string what)
    {
        Send("spawn " + what);
        return Regex.Match(WaitFor("spawn "), @"spawn \S+ (\S+)").Groups[1].Value;
    }

    public void Dispose()
    {
        process.StandardInput.Close();
        if (!process.WaitForExit(10000))
            process.Kill(true);
        process.Dispose();
    }
}

/// <summary>
/// A client that speaks the network's wire form itself, to send the server what the plug-in
/// would not: it joins with its own session id, platform id and character record.
/// </summary>
internal sealed class RawPeer : IDisposable
{
    private readonly ZSocket socket;
    private readonly ZRpc rpc;
    private readonly List<byte[]> received = new();

    internal RawPeer(HostSession session, long uid, string platformId, ZDOID character)
    {
        socket = new ZSocket(new TcpClient("127.0.0.1", ZNet.m_port));
        rpc = new ZRpc(socket);
        rpc.Register<ZPackage>(OffWithTheirNuts.Constants.ControlRpc, (_, package) => received.Add(package.GetArray()));
        var info = new ZPackage();
        info.Write(uid);
        info.Write(platformId);
        info.Write(character);
        info.Write(0d);
        rpc.Invoke("PeerInfo", info);
        session.Settle();
    }

    /// <summary>
    /// Sends a control packet: the command byte, then the payload.
    /// </summary>
    internal void Send(OffWithTheirNuts.NetworkCommand command, Action<ZPackage>? fill = null)
    {
        var package = new ZPackage();
        package.Write((byte)command);
        fill?.Invoke(package);
        rpc.Invoke(OffWithTheirNuts.Constants.ControlRpc, package);
    }

    /// <summary>
    /// The kinds of the notices that have arrived since the last call.
    /// </summary>
    internal List<OffWithTheirNuts.PlayerNoticeKind> Notices()
    {
        rpc.Update();
        List<OffWithTheirNuts.PlayerNoticeKind> kinds = received
            .Where(data => data[0] == (byte)OffWithTheirNuts.NetworkCommand.LocalizedNotice)
            .Select(data => (OffWithTheirNuts.PlayerNoticeKind)data[1])
            .ToList();
        received.Clear();
        return kinds;
    }

    public void Dispose() => socket.Close();
}
