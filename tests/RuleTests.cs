/*
 * These tests cover pure pieces without a game session: hover text layout, the plural rules of
 * each language group, fallbacks, the culture-independent reset message, and strict PlayerNotice
 * reading. English is loaded once and shared, and some checks rely on ForLanguage returning the
 * same instance each time.
 */
using System.Globalization;
using OffWithTheirNuts;
using Xunit;

namespace Tests;

public class RuleTests
{
    private static readonly TextResources English = LocalizationCore.ForLanguage("English");

    [Fact]
    public void TheSterileLineGoesBeforeTheFirstActionLineOrAtTheEnd()
    {
        var hover = new AnimalHoverText();

        // The Sterile line goes right after the first line, ahead of "[E] Pet", and the key hint
        // goes last.
        Assert.Equal(
            "Boar\n<color=#FFC6A8>Sterile</color>\n[E] Pet\n[<color=yellow><b>U</b></color>] Restore fertility",
            hover.WithSterilityInfo("Boar\n[E] Pet", English, true, false, "U"));
        Assert.Equal(
            "Boar\n<color=#FFC6A8>Sterile</color>\n[<color=yellow><b>U</b></color>] Restore fertility",
            hover.WithSterilityInfo("Boar", English, true, false, "U"));
    }

    [Fact]
    public void ASterileAnimalGetsNoHintWhileSterilizationIsIrreversible()
    {
        var hover = new AnimalHoverText();

        // When sterilization is irreversible, a sterile animal gets no hint, and a fertile one
        // gets a hint warning that it cannot be undone.
        Assert.Equal("Boar\n<color=#FFC6A8>Sterile</color>", hover.WithSterilityInfo("Boar", English, true, true, "U"));
        Assert.Equal(
            "Boar\n[<color=yellow><b>U</b></color>] Sterilize (irreversible)",
            hover.WithSterilityInfo("Boar", English, false, true, "U"));
    }

    [Fact]
    public void HoverLinesAreRebuiltWhenResourcesStateOrLabelChange()
    {
        // The same instance serves every call, each changing one input, so text left over from an
        // earlier call would fail the check.
        var hover = new AnimalHoverText();
        hover.WithSterilityInfo("Boar", English, false, false, "U");

        Assert.Equal(
            "Boar\n[<color=yellow><b>U</b></color>] Sterilisieren",
            hover.WithSterilityInfo("Boar", LocalizationCore.ForLanguage("German"), false, false, "U"));
        Assert.Equal("Boar\n<color=#FFC6A8>Sterile</color>\n[<color=yellow><b>U</b></color>] Restore fertility",
            hover.WithSterilityInfo("Boar", English, true, false, "U"));
        Assert.Equal("Boar\n<color=#FFC6A8>Sterile</color>", hover.WithSterilityInfo("Boar", English, true, true, "U"));
        Assert.Equal(
            "Boar\n<color=#FFC6A8>Sterile</color>\n[<color=yellow><b>LeftShift + J</b></color>] Restore fertility",
            hover.WithSterilityInfo("Boar", English, true, false, "LeftShift + J"));
    }

    [Fact]
    public void EastSlavicRulesSplitOneFewAndMany()
    {
        var rules = new EastSlavicPluralRules();

        // 1 and 21 end in 1 but not 11, so they are One; 2 and 104 end in 2 to 4 but not 12 to 14,
        // so they are Few; the rest, including 0, 11, 12 and 112, are Many.
        Assert.Equal(
            [PluralForm.One, PluralForm.One, PluralForm.Few, PluralForm.Few, PluralForm.Many, PluralForm.Many, PluralForm.Many, PluralForm.Many, PluralForm.Many],
            new[] { 1, 21, 2, 104, 0, 5, 11, 12, 112 }.Select(rules.GetPluralForm));
        // The magnitude of int.MinValue does not fit in an int, yet it must still come out Many.
        Assert.Equal(PluralForm.Many, rules.GetPluralForm(int.MinValue));
    }

    [Fact]
    public void PolishRulesGiveOneOnlyToExactlyOne()
    {
        var rules = new PolishPluralRules();

        // Unlike the East Slavic rules, 21 is Many here. 22 is Few, 12 is Many, and -3 is Few, so
        // negatives follow their magnitude.
        Assert.Equal(
            [PluralForm.One, PluralForm.Many, PluralForm.Few, PluralForm.Many, PluralForm.Many, PluralForm.Few],
            new[] { 1, 21, 22, 12, 0, -3 }.Select(rules.GetPluralForm));
    }

    [Fact]
    public void ZeroAndOneSingularRulesShareOneAndGiveMillionsMany()
    {
        var rules = new ZeroAndOneSingularPluralRules();

        // 0 and 1 are both One. 3,000,000 is a whole number of millions and so Many, while
        // 1,500,000 is not and stays Other.
        Assert.Equal(
            [PluralForm.One, PluralForm.One, PluralForm.Other, PluralForm.Many, PluralForm.Other],
            new[] { 0, 1, 2, 3000000, 1500000 }.Select(rules.GetPluralForm));
    }

    [Fact]
    public void SpanishRulesGiveManyOnlyToNonzeroMillions()
    {
        var rules = new SpanishPluralRules();

        // Zero is Other, not Many, although it is a multiple of a million.
        Assert.Equal(
            [PluralForm.One, PluralForm.Other, PluralForm.Many, PluralForm.Other],
            new[] { 1, 0, 1000000, 2 }.Select(rules.GetPluralForm));
    }

    [Fact]
    public void OneOrOtherAndInvariantRules()
    {
        // -1 counts as One here and 0 as Other; the invariant rules give Other even for 1.
        Assert.Equal(
            [PluralForm.One, PluralForm.One, PluralForm.Other],
            new[] { 1, -1, 0 }.Select(new OneOrOtherPluralRules().GetPluralForm));
        Assert.Equal(PluralForm.Other, new InvariantPluralRules().GetPluralForm(1));
    }

    [Fact]
    public void APluralFallsBackToOtherForAMissingForm()
    {
        var plural = new Plural(new EastSlavicPluralRules(), "other", one: "one");

        Assert.Equal("one", plural.GetQuantityString(1));
        // 3 is Few under these rules and no few form was given, so the other string is used.
        Assert.Equal("other", plural.GetQuantityString(3));
    }

    [Fact]
    public void TheResetResultUsesTheInvariantDecimalPointAndAddsUnconfirmedOnlyAboveZero()
    {
        CultureInfo previous = CultureInfo.CurrentCulture;
        // German culture would write a decimal comma, so a dot in the output shows the formatting
        // ignores the current culture.
        CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo("de-DE");
        try
        {
            // 1.234 seconds rounds to 1.23s. A zero unconfirmed count adds no suffix, and a count
            // of 1 takes the singular.
            Assert.Equal("Restored fertility to 3 animals in 1.23s", TextMapper.GetFormattedResetResult(English, 3, 1.234, 0));
            Assert.Equal("Restored fertility to 1 animal in 0.50s (2 unconfirmed)", TextMapper.GetFormattedResetResult(English, 1, 0.5, 2));
        }
        finally
        {
            CultureInfo.CurrentCulture = previous;
        }
    }

    [Fact]
    public void LanguageNamesMatchInAnyCaseAndOthersFallBackToEnglish()
    {
        Assert.Same(LocalizationCore.ForLanguage("German"), LocalizationCore.ForLanguage("gErMaN"));
        Assert.Equal("Sterilisieren", LocalizationCore.ForLanguage("german").SterilizeHint);
        Assert.Same(English, LocalizationCore.ForLanguage(null));
        Assert.Same(English, LocalizationCore.ForLanguage("Klingon"));
    }

    [Fact]
    public void NoticesAreReadOnlyInTheirExactWireForm()
    {
        Assert.True(Read(package => new PlayerNotice(3, 1.5, 1).Write(package), out PlayerNotice result));
        Assert.Equal("Restored fertility to 3 animals in 1.50s (1 unconfirmed)", result.Format(English));
        Assert.True(Read(package => new PlayerNotice(PlayerNoticeKind.Sterilized).Write(package), out PlayerNotice sterilized));
        Assert.Equal("Animal sterilized", sterilized.Format(English));

        // Each of these must fail: a trailing byte, a negative count, a NaN or infinite duration,
        // a negative unconfirmed count, an unknown kind, or a Sterilized notice with a trailing
        // byte.
        Assert.False(Read(package => { new PlayerNotice(3, 1.5, 1).Write(package); package.Write((byte)0); }, out _));
        Assert.False(Read(package => new PlayerNotice(-1, 1.5, 0).Write(package), out _));
        Assert.False(Read(package => new PlayerNotice(1, double.NaN, 0).Write(package), out _));
        Assert.False(Read(package => new PlayerNotice(1, double.PositiveInfinity, 0).Write(package), out _));
        Assert.False(Read(package => new PlayerNotice(1, 1.5, -2).Write(package), out _));
        Assert.False(Read(package => package.Write((byte)99), out _));
        Assert.False(Read(package => { package.Write((byte)PlayerNoticeKind.Sterilized); package.Write((byte)0); }, out _));
    }

    /// <summary>
    /// This rereads the written bytes from the start and passes the full size, so TryRead can
    /// reject leftover bytes.
    /// </summary>
    private static bool Read(Action<ZPackage> write, out PlayerNotice notice)
    {
        var written = new ZPackage();
        write(written);
        var package = new ZPackage(written.GetArray());
        return PlayerNotice.TryRead(package, package.Size(), out notice);
    }
}
