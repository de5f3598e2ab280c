/*
 * These tests exercise the mod's settings through a HostSession's in-game window: the enable
 * switch, irreversibility, key binding and effects, the reset and data-removal buttons, what stays
 * editable outside a world, and language switching. Each test sets its state by clicking or
 * setting window entries. It then checks the hover text, the notices and breeding.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Tests;

public class SettingsTests
{
    [Fact]
    public void TurningTheModOffLiftsEveryRestriction()
    {
        using var session = new HostSession();
        string boar = session.Spawn("Boar tame 0 2");
        string partner = session.Spawn("Boar tame 1 2");
        // This sterilizes both partners, so they can breed during the wait only if disabling the
        // mod lifts the saved marks.
        session.Run($"look {partner}", "press U", $"look {boar}", "press U", "config");

        Assert.Contains("Mod Activation | Enable mod | [ ] Disabled |", session.Run("click Enable mod", "config"));
        // With the mod off, the hover shows no sterility text and the key gives no notice.
        string off = session.Run("hover", "press U");
        Assert.DoesNotContain("Steril", off);
        Assert.DoesNotContain("[TopLeft]", off);
        Assert.Contains("birth Boar_piggy", session.Run("wait 10"));
    }

    [Fact]
    public void IrreversibleSterilizationChangesTheHintAndStillLetsAdminsResetAll()
    {
        using var session = new HostSession();
        string boar = session.Spawn("Boar tame");
        session.Run("config", "click Sterilization irreversibility");

        Assert.Contains("[<color=yellow><b>U</b></color>] Sterilize (irreversible)", session.Run($"look {boar}", "hover"));
        string sterile = session.Run("press U", "hover");
        Assert.Contains("Sterile</color>", sterile);
        Assert.DoesNotContain("Restore fertility", sterile);
        // Even while restoring by key is refused, the admin's reset still restores the sterile
        // boar.
        Assert.Contains("[TopLeft] Fertility restoration is disabled by admin", session.Run("press U"));
        Assert.Contains("Restored fertility to 1 animal in", session.Run("click Undo all sterilizations", "wait 1"));
    }

    [Fact]
    public void ANewKeyBindingTakesOverAndEffectsCanBeTurnedOff()
    {
        using var session = new HostSession();
        string boar = session.Spawn("Boar tame");
        session.Run($"look {boar}", "config", "set \"Key binding\" LeftShift + J");

        // Neither the old key nor J alone triggers the binding; only the combination does, and the
        // hint shows the new label.
        Assert.DoesNotContain("[TopLeft]", session.Run("press U", "press J"));
        Assert.Contains("[TopLeft] Animal sterilized", session.Run("press LeftShift+J"));
        Assert.Contains("[<color=yellow><b>LeftShift + J</b></color>] Restore fertility", session.Run("hover"));

        // Turning effects off keeps the notice but removes every effect line.
        string quiet = session.Run("click Sterilization effects", "press LeftShift+J");
        Assert.Contains("[TopLeft] Animal is fertile again", quiet);
        Assert.DoesNotContain("effect", quiet);
    }

    [Fact]
    public void ResetAllRestoresEveryAnimalIncludingUnloadedOnes()
    {
        using var session = new HostSession();
        foreach (string place in new[] { "0 2", "3 3", "200 0" })
        {
            string[] position = place.Split(' ');
            string id = session.Spawn("Boar tame " + place);
            // The player moves beside each place before aiming, so the boar at 200 is marked too
            // and then lies far from the player back at 0 0.
            session.Run($"move {position[0]} {position[1]}", $"look {id}", "press U");
        }
        session.Run("move 0 0", "config");

        Assert.Contains("[TopLeft] Restoring fertility to animals...", session.Run("click Undo all sterilizations"));
        // The second click comes while the first reset still runs and is refused. The result
        // counts all three boars and gives the time with two decimals.
        string second = session.Run("click Undo all sterilizations", "wait 1");
        Assert.Contains("[TopLeft] A sterility reset is already in progress.", second);
        Assert.Matches(new Regex(@"\[TopLeft\] Restored fertility to 3 animals in \d+\.\d\ds\n"), second);
    }

    [Fact]
    public void DataRemovalClearsEverySterilityMark()
    {
        using var session = new HostSession();
        string boar = session.Spawn("Boar tame");
        session.Run($"look {boar}", "press U", "config");

        // Removal is reported as lasting only once the world is saved, and the boar is no longer
        // sterile.
        Assert.Contains("[Center] Mod data removed. Save the world to keep the changes", session.Run("click Remove mod data from world"));
        Assert.Contains("sterile no", session.Run($"status {boar}"));
    }

    [Fact]
    public void DataRemovalIsRefusedWhilePlayersAreConnectedOrAChangeRuns()
    {
        using var session = new HostSession();
        string boar = session.Spawn("Boar tame");
        // This starts a reset so the removal click arrives while it runs. After the wait, a raw
        // peer joins to test the refusal for connected players.
        session.Run($"look {boar}", "press U", "config", "click Undo all sterilizations");

        Assert.Contains(
            "[Center] A change is already in progress. Try again when it finishes.",
            session.Run("click Remove mod data from world"));
        session.Run("wait 1");
        using (new RawPeer(session, 77, "G2", ZDOID.None))
        {
            Assert.Contains(
                "[Center] Cleanup requires all other players to disconnect",
                session.Run("click Remove mod data from world"));
        }
    }

    [Fact]
    public void WorldControlsAreGreyedOutOutsideAWorldExceptTheWorldSettings()
    {
        // The session opens without entering a world. The world settings stay editable while the
        // world buttons are greyed out.
        using var session = new HostSession(false);

        string window = session.Run("config");
        Assert.Contains("Enable mod | [x] Enabled |", window);
        Assert.Contains("Sterilization irreversibility | [ ] Disabled |", window);
        Assert.Contains("<Undo all sterilizations> (greyed out)", window);
        Assert.Contains("<Remove mod data from world> (greyed out)", window);
    }

    [Fact]
    public void SwitchingTheLanguageRelabelsTheWindowTheHoverAndTheMessages()
    {
        using var session = new HostSession();
        string boar = session.Spawn("Boar tame");
        session.Run($"look {boar}", "config");

        string german = session.Run("language German", "config", "hover");
        Assert.Contains("Mod-Aktivierung | Mod aktivieren | [x] Aktiviert |", german);
        Assert.Contains("[<color=yellow><b>U</b></color>] Sterilisieren", german);
        Assert.Contains("[TopLeft] Tier sterilisiert", session.Run("press U"));
        // The reset button is clicked by its German label, and the result comes back in German.
        Assert.Contains("Fruchtbarkeit bei 1 Tier in", session.Run("click Alle wieder fruchtbar machen", "wait 1"));
        // An unknown language brings back the English labels.
        Assert.Contains("Mod Activation | Enable mod | [x] Enabled |", session.Run("language Klingon", "config"));
    }
}
