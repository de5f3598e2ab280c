/*
 * These tests check the networked side. HostProcess instances share a free port for end-to-end
 * play. RawPeer objects inject NetworkCommand packages into one HostSession to test the server's
 * checks on size, admin rights, reach and write revisions. Settle runs between the sends and the
 * checks. The helper at the end builds an owner-write package in the layout ApplyOwnerWrites
 * reads.
 */
using OffWithTheirNuts;
using UnityEngine;
using Xunit;

namespace Tests;

public class MultiplayerTests
{
    [Fact]
    public void AClientSterilizesAndRestoresItsAnimalThroughTheServer()
    {
        string port = HostSession.FreePort().ToString();
        using var host = new HostProcess("host", port);
        using var guest = new HostProcess("join", port, "G2");
        string boar = guest.Spawn("Boar tame");

        guest.Send($"look {boar}");
        guest.Send("press U");
        // The guest and the host both see the birth effect, and the host reads the boar as
        // sterile, so the change went through the server.
        guest.WaitFor("effect vfx_boar_birth at (0.0, 0.0, 2.0)");
        guest.WaitFor("[TopLeft] Animal sterilized");
        host.WaitFor("effect vfx_boar_birth at (0.0, 0.0, 2.0)");
        host.Send($"status {boar}");
        host.WaitFor($"Boar {boar}: tamed yes, sterile yes");

        guest.Send("press U");
        guest.WaitFor("effect vfx_creature_soothed");
        guest.WaitFor("[TopLeft] Animal is fertile again");
        host.WaitFor("effect vfx_creature_soothed");
    }

    [Fact]
    public void AnotherClientSterilizesTheAnimalOfAnOwnerWhoLeft()
    {
        string port = HostSession.FreePort().ToString();
        using var server = new HostProcess("server", port);
        using var stayer = new HostProcess("join", port, "A1");
        string boar;
        using (var leaver = new HostProcess("join", port, "G2"))
        {
            boar = leaver.Spawn("Boar tame 0 2");
            // This waits for the stayer's status to show the boar tamed, so the stayer knows the
            // animal before its owner leaves.
            stayer.Until($"status {boar}", "tamed yes");
        }
        // The leaver is disposed at the end of the using block; waiting for the server to log the
        // disconnect means the stayer presses only after the owner is gone.
        server.WaitFor("Peer G2 disconnected");

        stayer.Send($"look {boar}");
        stayer.Send("press U");
        stayer.WaitFor("[TopLeft] Animal sterilized");
    }

    [Fact]
    public void ClientsGetTheWorldSettingsAndOnlyAdminsChangeThem()
    {
        string port = HostSession.FreePort().ToString();
        using var host = new HostProcess("host", port, "--admin", "A1");
        using var admin = new HostProcess("join", port, "A1");
        using var guest = new HostProcess("join", port, "G2");

        guest.Send("config");
        guest.WaitFor("Enable mod | [x] Enabled (greyed out) |");
        admin.Send("config");
        admin.WaitFor("Enable mod | [x] Enabled |");

        admin.Send("click Enable mod");
        host.Until("config", "Enable mod | [ ] Disabled |");
        guest.Until("config", "Enable mod | [ ] Disabled (greyed out) |");
        guest.Send("click Enable mod");
        guest.Send("close");
        guest.Send("config");
        guest.WaitFor("Enable mod | [ ] Disabled (greyed out) |");
    }

    [Fact]
    public void TheServerDropsMisSizedTogglesAndNonAdminSettingsAndResets()
    {
        string port = HostSession.FreePort().ToString();
        using var session = new HostSession("host", port, "--admin", "A1");
        using var guest = new RawPeer(session, 77, "G2", ZDOID.None);
        using var admin = new RawPeer(session, 78, "A1", ZDOID.None);
        session.Run("config");

        // The plain client sends a toggle with a trailing byte, then a setting change and a reset
        // that only admins may send; all three must be dropped without a change or a notice.
        guest.Send(NetworkCommand.Toggle, package => { package.Write(new ZDOID(1, 1)); package.Write(true); package.Write((byte)0); });
        guest.Send(NetworkCommand.SetEnabled, package => package.Write(false));
        guest.Send(NetworkCommand.ResetAll);
        session.Settle();
        Assert.Contains("Enable mod | [x] Enabled |", session.Run("config"));
        Assert.Empty(guest.Notices());

        // A toggle of the right size is not dropped and gets TargetUnavailable, while the admin's
        // setting change goes through.
        guest.Send(NetworkCommand.Toggle, package => { package.Write(new ZDOID(1, 1)); package.Write(true); });
        admin.Send(NetworkCommand.SetEnabled, package => package.Write(false));
        session.Settle();
        Assert.Contains("Enable mod | [ ] Disabled |", session.Run("config"));
        Assert.Equal([PlayerNoticeKind.TargetUnavailable], guest.Notices());
        admin.Send(NetworkCommand.ResetAll);
        session.Settle();
        Assert.Equal([PlayerNoticeKind.ResetStarted, PlayerNoticeKind.ResetResult], admin.Notices());
    }

    [Fact]
    public void OwnersDropExpiredMisSizedAndOutdatedWrites()
    {
        using var session = new HostSession();
        ZDOID.TryParse(session.Spawn("Boar tame"), out ZDOID id);
        ZDO zdo = ZDOMan.instance!.GetZDO(id)!;
        double now = ZNet.instance!.GetTimeSeconds();

        // Three writes must be dropped: one that expired a second ago, one that claims two entries
        // but holds one, and one for a revision newer than the ZDO's.
        NetworkSterilityWrites.ApplyOwnerWrites(ZNet.instance, Writes(now - 1, 1, (id, zdo.OwnerRevision)));
        NetworkSterilityWrites.ApplyOwnerWrites(ZNet.instance, Writes(now + 8, 2, (id, zdo.OwnerRevision)));
        NetworkSterilityWrites.ApplyOwnerWrites(ZNet.instance, Writes(now + 8, 1, (id, (ushort)(zdo.OwnerRevision + 1))));
        Assert.False(ZdoSterilityOperations.IsSterile(zdo));

        // Only the write that is unexpired, correctly sized and matching the current owner
        // revision marks the boar sterile.
        NetworkSterilityWrites.ApplyOwnerWrites(ZNet.instance, Writes(now + 8, 1, (id, zdo.OwnerRevision)));
        Assert.True(ZdoSterilityOperations.IsSterile(zdo));
    }

    [Theory]
    [InlineData("host")]
    [InlineData("server")]
    public void AClientReachesAnAnimalWithinInteractDistanceOfItsSurface(string role)
    {
        using var session = new HostSession(role, HostSession.FreePort().ToString());
        ZDOID.TryParse(session.Spawn("Boar tame 0 0"), out ZDOID boar);
        // This creates the guest's player ZDO, owned by peer 77, and the server measures reach
        // from its position.
        ZDO player = ZDOMan.instance!.CreateNewZDO(new Vector3(5.6f, 0f, 0f), "Player".GetStableHashCode());
        player.SetOwner(77);
        using var guest = new RawPeer(session, 77, "G2", player.m_uid);
        // As host the boar's instance is loaded, and as a dedicated server it is not, so reach is
        // checked both with and without a loaded instance.
        Assert.Equal(role == "host", ZNetScene.instance!.FindInstance(boar) != null);

        guest.Send(NetworkCommand.Toggle, package => { package.Write(boar); package.Write(true); });
        session.Settle();
        Assert.Equal([PlayerNoticeKind.TargetUnavailable], guest.Notices());

        // Moving from 5.6 to 5.4 units away turns an unreachable target into a sterilized one, so
        // the reach limit lies between those two distances.
        player.SetPosition(new Vector3(5.4f, 0f, 0f));
        guest.Send(NetworkCommand.Toggle, package => { package.Write(boar); package.Write(true); });
        session.Settle();
        Assert.Equal([PlayerNoticeKind.Sterilized], guest.Notices());
    }

    /// <summary>
    /// The package holds a leading true, the expiry time, the claimed entry count, then each id
    /// with its owner revision. The count may differ from the real number of entries, which makes a
    /// mis-sized package.
    /// </summary>
    private static ZPackage Writes(double expiresAt, int count, params (ZDOID Id, ushort Revision)[] entries)
    {
        var written = new ZPackage();
        written.Write(true);
        written.Write(expiresAt);
        written.Write(count);
        foreach ((ZDOID entryId, ushort revision) in entries)
        {
            written.Write(entryId);
            written.Write(revision);
        }
        // This copies the bytes into a fresh package so reading starts at the first byte.
        return new ZPackage(written.GetArray());
    }
}
