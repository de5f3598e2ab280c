namespace OffWithTheirNuts;

/// <summary>
/// Base for one language's on-screen text. Every string is abstract, so adding a key forces each
/// language class to supply it at compile time.
/// </summary>
internal abstract class TextResources
{
    internal abstract PluralRules PluralRules { get; }
    internal abstract string SterileStatus { get; }
    internal abstract string SterilizeHint { get; }
    internal abstract string IrreversibleSterilizationHint { get; }
    internal abstract string RestoreFertilityHint { get; }
    internal abstract string ModActivationCategory { get; }
    internal abstract string PersonalSettingsCategory { get; }
    internal abstract string AdministrationCategory { get; }
    internal abstract string EnabledName { get; }
    internal abstract string EnabledDescription { get; }
    internal abstract string IrreversibleSterilizationName { get; }
    internal abstract string IrreversibleSterilizationDescription { get; }
    internal abstract string Enabled { get; }
    internal abstract string Disabled { get; }
    internal abstract string ShortcutName { get; }
    internal abstract string ShortcutDescription { get; }
    internal abstract string SterilizationEffectsName { get; }
    internal abstract string SterilizationEffectsDescription { get; }
    internal abstract string ResetName { get; }
    internal abstract string ResetDescription { get; }
    internal abstract string ResetButton { get; }
    internal abstract string CleanupName { get; }
    internal abstract string CleanupDescription { get; }
    internal abstract string CleanupButton { get; }
    internal abstract string CleanupPlayersConnected { get; }
    internal abstract string CleanupCompleted { get; }
    internal abstract string ChangePending { get; }
    internal abstract string TargetUnavailable { get; }
    internal abstract string AlreadySterile { get; }
    internal abstract string AlreadyFertile { get; }
    internal abstract string ChangeUnconfirmed { get; }
    internal abstract string Sterilized { get; }
    internal abstract string FertileAgain { get; }
    internal abstract string FertilityRestorationBlocked { get; }
    internal abstract string ResetRunning { get; }
    internal abstract string ResetStarted { get; }
    /// <summary>
    /// Shared placeholders across all translations: {0} is the number of animals, {1} the elapsed
    /// seconds. A translation may reorder them but must keep both indices.
    /// </summary>
    internal abstract Plural ResetResult { get; }
    internal abstract string ResetUnconfirmed { get; }

    /// <summary>
    /// Only other is required. Categories a language does not use stay null. The Plural is bound to
    /// this instance's PluralRules, so a form is always chosen by the rules of the same language.
    /// Derived classes call this from expression-bodied properties, so each read builds a new
    /// Plural.
    /// </summary>
    protected Plural MakePlural(
        string other, string? zero = null, string? one = null, string? two = null, string? few = null, string? many = null) =>
        new(PluralRules, other, zero, one, two, few, many);
}
