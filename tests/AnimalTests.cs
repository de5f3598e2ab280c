/*
 * These tests drive a scripted game host through text commands to check the sterilization key.
 * They cover which animals the key and the hover text affect, the effects and notices it gives,
 * fertility restoration, the irreversibility setting and breeding. The aim set by a "look" carries
 * into later Run calls. Two tests edit ZDOs directly. One test joins a silent listener to see how
 * a client behaves before the server sends its settings.
 */
using System.Net;
using System.Net.Sockets;
using OffWithTheirNuts;
using Xunit;

namespace Tests;

public class AnimalTests
{
    /// <summary>
    /// This is the hint line the hover text shows for a fertile tamed adult while the key is bound
    /// to U, with the key in yellow bold rich text.
    /// </summary>
    private const string SterilizeHint = "[<color=yellow><b>U</b></color>] Sterilize";

    [Fact]
    public void HoverTextShowsTheHintAndTheSterileLineOnlyForTamedAdults()
    {
        using var session = new HostSession();
        string boar = session.Spawn("Boar tame");
        string wild = session.Spawn("Boar 3 3");
        string young = session.Spawn("Boar_piggy tame 4 4");

        // Before the press, the hint follows the game's own Pet line. After the press, the Sterile
        // line sits above the first action line and the hint turns to Restore fertility.
        Assert.Contains("Boar ( Tame )\n[<color=yellow><b>E</b></color>] Pet\n" + SterilizeHint + "\n", session.Run($"look {boar}", "hover"));
        Assert.Contains(
            "Boar ( Tame )\n<color=#FFC6A8>Sterile</color>\n[<color=yellow><b>E</b></color>] Pet\n[<color=yellow><b>U</b></color>] Restore fertility\n",
            session.Run("press U", "hover"));
        // "Steril" matches both the Sterile line and the Sterilize hint, so neither may show for a
        // wild adult or a tamed young one.
        Assert.DoesNotContain("Steril", session.Run($"look {wild}", "hover"));
        Assert.DoesNotContain("Steril", session.Run($"look {young}", "hover"));
    }

    [Fact]
    public void TheKeySterilizesTheAimedAnimalWithItsBirthEffect()
    {
        using var session = new HostSession();
        string boar = session.Spawn("Boar tame");

        string pressed = session.Run($"look {boar}", "press U");
        Assert.Contains("effect vfx_boar_birth at (0.0, 0.0, 2.0)", pressed);
        Assert.Contains("[TopLeft] Animal sterilized", pressed);
        Assert.Contains($"Boar {boar}: tamed yes, sterile yes, love points 0, pregnant no", session.Run($"status {boar}"));
    }

    [Fact]
    public void TheKeyRestoresFertilityUnlessSterilizationIsIrreversible()
    {
        using var session = new HostSession();
        string boar = session.Spawn("Boar tame");
        session.Run($"look {boar}", "press U");

        // A second press on the same sterile boar restores it, playing the soothed effect and the
        // love sound but not the love visual effect.
        string restored = session.Run("press U");
        Assert.Contains("effect vfx_creature_soothed at (0.0, 0.0, 2.0)", restored);
        Assert.Contains("effect sfx_boar_love at (0.0, 0.0, 2.0)", restored);
        Assert.DoesNotContain("vfx_boar_love", restored);
        Assert.Contains("[TopLeft] Animal is fertile again", restored);
        Assert.Contains("sterile no", session.Run($"status {boar}"));

        // This sterilizes the boar again and then turns irreversibility on, so the next press must
        // be refused and the mark kept.
        session.Run("press U", "config", "click Sterilization irreversibility");
        Assert.Contains("[TopLeft] Fertility restoration is disabled by admin", session.Run("press U"));
        Assert.Contains("sterile yes", session.Run($"status {boar}"));
    }

    [Fact]
    public void SterileAnimalsDoNotBreedWhileFertileOnesDo()
    {
        using var session = new HostSession();
        string boar = session.Spawn("Boar tame 0 2");
        string partner = session.Spawn("Boar tame 1 2");
        session.Run($"look {boar}", "press U");

        Assert.DoesNotContain("birth Boar_piggy", session.Run("wait 10"));
        // Love points stay at zero on the fertile partner too, so one sterile animal blocks the
        // pair.
        Assert.Contains("love points 0, pregnant no", session.Run($"status {boar}"));
        Assert.Contains("love points 0, pregnant no", session.Run($"status {partner}"));

        session.Run("press U");
        Assert.Contains("birth Boar_piggy", session.Run("wait 10"));
    }

    [Fact]
    public void TheKeyLeavesWildYoungAndNonBreedingAnimalsAlone()
    {
        using var session = new HostSession();

        // These are a wild adult, a tamed young one and a tamed deer; the press must give none of
        // them a notice, an effect or a mark.
        foreach (string creature in new[] { "Boar", "Boar_piggy tame", "Deer tame" })
        {
            string id = session.Spawn(creature);
            string pressed = session.Run($"look {id}", "press U");
            Assert.DoesNotContain("[TopLeft]", pressed);
            Assert.DoesNotContain("effect", pressed);
            Assert.Contains("sterile no", session.Run($"status {id}"));
        }
    }

    [Fact]
    public void SterilizingClearsPregnancyAndLovePoints()
    {
        // This works on a bare ZDO with no session, so only SetSterility itself can clear the
        // pregnancy and love points.
        var zdo = new ZDO(new ZDOID(1, 1), 0, default, 1);
        zdo.Set(ZDOVars.s_pregnant, 12345L);
        zdo.Set(ZDOVars.s_lovePoints, 2);

        ZdoSterilityOperations.SetSterility(zdo, true);

        Assert.True(ZdoSterilityOperations.IsSterile(zdo));
        Assert.Equal(0L, zdo.GetLong(ZDOVars.s_pregnant));
        Assert.Equal(0, zdo.GetInt(ZDOVars.s_lovePoints));
    }

    [Fact]
    public void ProcreationClearsAPregnancyThatASterileOwnedAnimalGets()
    {
        using var session = new HostSession();
        string boar = session.Spawn("Boar tame");
        session.Run($"look {boar}", "press U");
        ZDOID.TryParse(boar, out ZDOID id);
        ZDO zdo = ZDOMan.instance!.GetZDO(id)!;
        // This writes a pregnancy and love points straight into the sterile boar's ZDO, so the
        // wait shows procreation itself clearing them without a birth.
        zdo.Set(ZDOVars.s_pregnant, 1L);
        zdo.Set(ZDOVars.s_lovePoints, 2);

        Assert.DoesNotContain("birth", session.Run("wait 5"));
        Assert.Contains("love points 0, pregnant no", session.Run($"status {boar}"));
    }

    [Fact]
    public void AClientDoesNotBreedBeforeTheServerSettingsArrive()
    {
        // Port 0 lets the system pick a free port. The listener never answers, so the joining
        // client never receives the server's settings.
        var silentServer = new TcpListener(IPAddress.Loopback, 0);
        silentServer.Start();
        try
        {
            using var session = new HostSession("join", ((IPEndPoint)silentServer.LocalEndpoint).Port.ToString(), "G2");
            string boar = session.Spawn("Boar tame 0 2");
            session.Spawn("Boar tame 1 2");

            // With no love or birth effect and love points at zero, breeding stays blocked until
            // the settings arrive.
            Assert.DoesNotContain("effect", session.Run("wait 10"));
            Assert.Contains("love points 0, pregnant no", session.Run($"status {boar}"));
        }
        finally
        {
            silentServer.Stop();
        }
    }
}
