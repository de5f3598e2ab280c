/*
 * Supplies Polish text for the TextResources members: hints and status for a targeted animal,
 * settings categories, names and descriptions, and feedback for single changes, the world-wide
 * fertility reset and mod data cleanup. Among these language classes it is the only one that
 * passes a few: form to MakePlural, matching the three noun shapes Polish uses after numbers.
 * PolishPluralRules decides which shape a count receives.
 */
namespace OffWithTheirNuts;

internal sealed class PolishTextResources : TextResources
{
    /// <summary>
    /// Created once per instance by the initializer and read-only afterwards.
    /// </summary>
    internal override PluralRules PluralRules { get; } = new PolishPluralRules();

    internal override string SterileStatus => "Wysterylizowane";
    internal override string SterilizeHint => "Wysterylizuj";
    internal override string IrreversibleSterilizationHint => "Wysterylizuj (nieodwracalnie)";
    internal override string RestoreFertilityHint => "Przywróć płodność";
    internal override string ModActivationCategory => "Aktywacja moda";
    internal override string PersonalSettingsCategory => "Ustawienia osobiste";
    internal override string AdministrationCategory => "Administracja";
    internal override string EnabledName => "Włącz mod";
    internal override string EnabledDescription =>
        "Stosuj zapisane ograniczenia rozmnażania. W trybie wieloosobowym o tym ustawieniu decyduje serwer.";
    internal override string IrreversibleSterilizationName => "Nieodwracalność sterylizacji";
    /// <summary>
    /// The pieces are joined at compile time. The first ends with a space because '+' inserts none.
    /// </summary>
    internal override string IrreversibleSterilizationDescription =>
        "Gdy opcja jest włączona, nie można cofnąć sterylizacji pojedynczego zwierzęcia. " +
        "Administratorzy nadal mogą przywrócić płodność wszystkim zwierzętom naraz.";
    internal override string Enabled => "Włączone";
    internal override string Disabled => "Wyłączone";
    internal override string ShortcutName => "Przypisanie klawisza";
    internal override string ShortcutDescription =>
        "Wyceluj w oswojone zwierzę i naciśnij ten klawisz lub kombinację klawiszy.";
    internal override string SterilizationEffectsName => "Efekty sterylizacji";
    internal override string SterilizationEffectsDescription =>
        "Odtwarzaj dźwięki i efekty wizualne podczas sterylizacji zwierzęcia lub przywracania mu płodności.";
    internal override string ResetName => "Cofnięcie sterylizacji";
    internal override string ResetDescription =>
        "Przywróć płodność wszystkim wysterylizowanym zwierzętom w bieżącym świecie.";
    internal override string ResetButton => "Przywróć płodność wszystkim";
    internal override string CleanupName => "Usuwanie danych moda";
    /// <summary>
    /// Four pieces, each but the last ending in a space. Dropping one would fuse two sentences in
    /// the settings text.
    /// </summary>
    internal override string CleanupDescription =>
        "Usuń wszystkie dane moda z zapisu bieżącego świata. Rozpocznij czyszczenie tylko wtedy, " +
        "gdy żaden inny gracz nie jest połączony. Upewnij się, że do końca czyszczenia nikt nie dołączy, " +
        "ponieważ mod nie blokuje połączeń. Na koniec zapisz świat i wczytaj go ponownie. " +
        "Potem możesz odinstalować mod.";
    internal override string CleanupButton => "Usuń dane moda ze świata";
    internal override string CleanupPlayersConnected =>
        "Pozostali gracze muszą się rozłączyć przed rozpoczęciem czyszczenia";
    internal override string CleanupCompleted =>
        "Usunięto dane moda. Zapisz świat, aby zachować zmiany";
    internal override string ChangePending => "Zmiana jest już w toku. Spróbuj ponownie po jej zakończeniu.";
    internal override string TargetUnavailable =>
        "Nie udało się zmienić stanu zwierzęcia. Podejdź bliżej i spróbuj ponownie.";
    internal override string AlreadySterile => "To zwierzę jest już wysterylizowane.";
    internal override string AlreadyFertile => "To zwierzę może już się rozmnażać.";
    internal override string ChangeUnconfirmed => "Nie udało się potwierdzić zmiany dla tego zwierzęcia.";
    internal override string Sterilized => "Zwierzę wysterylizowane";
    internal override string FertileAgain => "Zwierzę odzyskało płodność";
    internal override string FertilityRestorationBlocked => "Administrator wyłączył możliwość przywracania płodności";
    internal override string ResetRunning => "Przywracanie płodności jest już w toku.";
    internal override string ResetStarted => "Trwa przywracanie płodności zwierzętom...";
    /// <summary>
    /// The arguments are the default, one: and few: forms in turn. By Polish grammar, 'zwierzę …
    /// odzyskało' fits 1, 'zwierzęta … odzyskały' fits counts such as 2, 3, 4 or 22, and 'zwierząt
    /// … odzyskało' fits counts such as 5, 12 or 25. If the rules pick the few form for 22 animals
    /// over 3.456 s, it reads '22 zwierzęta odzyskały płodność w 3.46 s', with the separator
    /// depending on the culture.
    /// </summary>
    internal override Plural ResetResult => MakePlural(
        "{0} zwierząt odzyskało płodność w {1:0.00} s",
        one: "{0} zwierzę odzyskało płodność w {1:0.00} s",
        few: "{0} zwierzęta odzyskały płodność w {1:0.00} s");
    /// <summary>
    /// The leading space is part of the value. {0} takes the count of animals left without
    /// confirmation.
    /// </summary>
    internal override string ResetUnconfirmed => " ({0} bez potwierdzenia)";
}
