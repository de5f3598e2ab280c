using System.Linq;

namespace OffWithTheirNuts
{
    /// <summary>
    ///     Supplies the text shown by the mod in one language.
    /// Base for one language's on-screen text. Every string is abstract, so adding a key forces each
    /// language class to supply it at compile time.
    /// </summary>
    internal abstract class TextResources
    {
        /// <summary>
        ///     Rules used to choose the correct plural text for this language.
        /// </summary>
        internal abstract PluralRules PluralRules { get; }

        /// <summary>
        ///     Creates a plural text selected by this language's rules.
        /// Only other is required. Categories a language does not use stay null. The Plural is bound to
        /// this instance's PluralRules, so a form is always chosen by the rules of the same language.
        /// Derived classes call this from expression-bodied properties, so each read builds a new
        /// Plural.
        /// </summary>
        protected Plural MakePlural(string other, string zero = null, string one = null, string two = null, string few = null, string many = null) =>
            new Plural(PluralRules, other, zero, one, two, few, many);

        /// <summary>
        ///     Status line shown for a sterile animal, before the first hover line that starts with "[".
        /// </summary>
        internal abstract string SterileStatus { get; }

        /// <summary>
        ///     Help text shown when an animal can be sterilized.
        /// </summary>
        internal abstract string SterilizeHint { get; }

        /// <summary>
        ///     Help text shown when an animal can be sterilized permanently.
        /// </summary>
        internal abstract string IrreversibleSterilizationHint { get; }

        /// <summary>
        ///     Help text shown when a sterile animal can become fertile again.
        /// </summary>
        internal abstract string RestoreFertilityHint { get; }

        /// <summary>
        ///     Section title for enabling or disabling the mod for this client.
        /// </summary>
        internal abstract string ModActivationCategory { get; }

        /// <summary>
        ///     Section title for settings saved locally for this player.
        /// </summary>
        internal abstract string PersonalSettingsCategory { get; }

        /// <summary>
        ///     Section title for mod maintenance actions.
        /// </summary>
        internal abstract string AdministrationCategory { get; }

        /// <summary>
        ///     Setting name for enabling or disabling the mod on this client.
        /// </summary>
        internal abstract string EnabledName { get; }

        /// <summary>
        ///     Description for enabling or disabling the mod on this client.
        /// </summary>
        internal abstract string EnabledDescription { get; }

        /// <summary>
        ///     Setting name for making sterilization permanent for all animals.
        /// </summary>
        internal abstract string IrreversibleSterilizationName { get; }

        /// <summary>
        ///     Description for making sterilization permanent for all animals.
        /// </summary>
        internal abstract string IrreversibleSterilizationDescription { get; }

        /// <summary>
        ///     Setting name for showing the active keyboard shortcut.
        /// </summary>
        internal abstract string ShortcutName { get; }

        /// <summary>
        ///     Description for binding a keyboard key or shortcut.
        /// </summary>
        internal abstract string ShortcutDescription { get; }

        /// <summary>
        ///     Setting name for showing the active sterilization keyboard shortcut.
        /// </summary>
        internal string SterilizationShortcutName => ShortcutName;

        /// <summary>
        ///     Description for binding a sterilization keyboard key or shortcut.
        /// </summary>
        internal string SterilizationShortcutDescription => ShortcutDescription;

        /// <summary>
        ///     Setting name for visual and audio sterilization effects.
        /// </summary>
        internal abstract string SterilizationEffectsName { get; }

        /// <summary>
        ///     Description for visual and audio sterilization effects.
        /// </summary>
        internal abstract string SterilizationEffectsDescription { get; }

        /// <summary>
        ///     Setting name for restoring fertility in bulk.
        /// </summary>
        internal abstract string ResetName { get; }

        /// <summary>
        ///     Description for restoring fertility in bulk.
        /// </summary>
        internal abstract string ResetDescription { get; }

        /// <summary>
        ///     Setting name for removing all saved mod data from the world.
        /// </summary>
        internal abstract string CleanupName { get; }

        /// <summary>
        ///     Description for removing all saved mod data from the world.
        /// </summary>
        internal abstract string CleanupDescription { get; }

        /// <summary>
        ///     Setting name for changing the enabled state.
        /// </summary>
        internal string EnableName => EnabledName;

        /// <summary>
        ///     Description for changing the enabled state.
        /// </summary>
        internal string EnableDescription => EnabledDescription;

        /// <summary>
        ///     Label of an on/off setting that is on.
        /// </summary>
        internal abstract string Enabled { get; }

        /// <summary>
        ///     Label of an on/off setting that is off.
        /// </summary>
        internal abstract string Disabled { get; }

        /// <summary>
        ///     Button text for restoring fertility in bulk.
        /// </summary>
        internal abstract string ResetButton { get; }

        /// <summary>
        ///     Button text for removing all saved mod data from the world.
        /// </summary>
        internal abstract string CleanupButton { get; }

        /// <summary>
        ///     Message shown when remote cleanup cannot start because other players are connected.
        /// </summary>
        internal string CleanupOtherPlayersConnected => CleanupPlayersConnected;

        /// <summary>
        ///     Message shown when remote cleanup cannot start because other players are connected.
        /// </summary>
        internal abstract string CleanupPlayersConnected { get; }

        /// <summary>
        ///     Message shown after the displayed client has cleared its local mod data.
        /// </summary>
        internal string CleanupFinished => CleanupCompleted;

        /// <summary>
        ///     Message shown after the displayed client has cleared its local mod data and the world can be saved.
        /// </summary>
        internal abstract string CleanupCompleted { get; }

        /// <summary>
        ///     Message shown while another sterility change is still being processed.
        /// </summary>
        internal abstract string ChangePending { get; }

        /// <summary>
        ///     Message shown when the target animal's state cannot be updated.
        /// </summary>
        internal abstract string TargetUnavailable { get; }

        /// <summary>
        ///     Message shown when a sterilization attempt finds the animal already sterile.
        /// </summary>
        internal abstract string AlreadySterile { get; }

        /// <summary>
        ///     Message shown when a fertility-restoration attempt finds the animal already able to breed.
        /// </summary>
        internal abstract string AlreadyFertile { get; }

        /// <summary>
        ///     Message shown when an animal's new state cannot be confirmed.
        /// </summary>
        internal abstract string ChangeUnconfirmed { get; }

        /// <summary>
        ///     Message shown after an animal is sterilized.
        /// </summary>
        internal abstract string Sterilized { get; }

        /// <summary>
        ///     Message shown after an animal's fertility is restored.
        /// </summary>
        internal abstract string FertileAgain { get; }

        /// <summary>
        ///     Message shown by an individual restoration attempt while sterilization is irreversible.
        /// </summary>
        internal abstract string FertilityRestorationBlocked { get; }

        /// <summary>
        ///     Message shown when a server is already restoring fertility in bulk.
        /// </summary>
        internal abstract string ResetRunning { get; }

        /// <summary>
        ///     Message shown when a local or remote bulk-restoration request begins.
        /// </summary>
        internal abstract string ResetStarted { get; }

        /// <summary>
        ///     The result of restoring fertility in bulk.
        /// Shared placeholders across all translations: {0} is the number of animals, {1} the elapsed
        /// seconds. A translation may reorder them but must keep both indices.
        /// </summary>
        internal abstract Plural ResetResult { get; }

        /// <summary>
        ///     Appended when bulk requests were applied but not immediately confirmed.
        /// </summary>
        internal abstract string ResetUnconfirmed { get; }
    }

    /// <summary>
    ///     Supplies German text.
    /// </summary>
    internal sealed class GermanTextResources : TextResources
    {
        /// <summary>
        /// One rules instance is created per resources object at construction. MakePlural reads it,
        /// so ResetResult depends on it being set.
        /// </summary>
        internal override PluralRules PluralRules { get; } = new OneOrOtherPluralRules();

        internal override string SterileStatus => "Sterilisiert";

        internal override string SterilizeHint => "Sterilisieren";

        internal override string IrreversibleSterilizationHint => "Sterilisieren (unumkehrbar)";

        internal override string RestoreFertilityHint => "Fruchtbarkeit wiederherstellen";

        internal override string ModActivationCategory => "Mod-Aktivierung";

        internal override string PersonalSettingsCategory => "Persönliche Einstellungen";

        internal override string AdministrationCategory => "Verwaltung";

        internal override string EnabledName => "Mod aktivieren";

        internal override string EnabledDescription =>
            "Gespeicherte Zuchtbeschränkungen anwenden. Im Mehrspielermodus bestimmt der Server diese Einstellung.";

        internal override string IrreversibleSterilizationName => "Unumkehrbarkeit der Sterilisation";

        internal override string IrreversibleSterilizationDescription =>
            "Solange diese Einstellung aktiv ist, lässt sich die Sterilisation einzelner Tiere nicht rückgängig machen. Admins können die Sterilisation aller Tiere auf einmal zurücksetzen.";

        internal override string Enabled => "Aktiviert";

        internal override string Disabled => "Deaktiviert";

        internal override string ShortcutName => "Tastenbelegung";

        internal override string ShortcutDescription =>
            "Visiere ein gezähmtes Tier an und drücke diese Taste oder Tastenkombination.";

        internal override string SterilizationEffectsName => "Sterilisationseffekte";

        internal override string SterilizationEffectsDescription =>
            "Ton- und Bildeffekte abspielen, wenn ein Tier sterilisiert oder seine Fruchtbarkeit wiederhergestellt wird.";

        internal override string ResetName => "Aufhebung der Sterilisation";

        internal override string ResetDescription =>
            "Die Fruchtbarkeit aller sterilisierten Tiere in der aktuellen Welt wiederherstellen.";

        internal override string ResetButton => "Alle wieder fruchtbar machen";

        internal override string CleanupName => "Löschen der Mod-Daten";

        /// <summary>
        /// The concatenated pieces join with no separator, so every piece but the last must end
        /// with a space.
        /// </summary>
        internal override string CleanupDescription =>
            "Alle Mod-Daten aus dem Spielstand der aktuellen Welt entfernen. Starte die Bereinigung erst, wenn keine anderen Spieler verbunden sind. Achte darauf, dass bis zum Ende niemand beitritt, da der Mod Verbindungen nicht blockiert. " +
            "Speichere zum Abschluss die Welt und lade sie neu. Danach kannst du den Mod deinstallieren.";

        internal override string CleanupButton => "Mod-Daten aus der Welt löschen";

        internal override string CleanupPlayersConnected => "Für die Bereinigung müssen alle anderen Spieler die Verbindung trennen";

        internal override string CleanupCompleted => "Mod-Daten gelöscht. Speichere die Welt, um die Änderungen zu übernehmen";

        internal override string ChangePending => "Eine Änderung läuft bereits. Versuche es danach erneut.";

        internal override string TargetUnavailable => "Der Status dieses Tieres konnte nicht geändert werden. Geh näher heran und versuch es erneut.";

        internal override string AlreadySterile => "Dieses Tier ist bereits sterilisiert.";

        internal override string AlreadyFertile => "Dieses Tier kann sich bereits fortpflanzen.";

        internal override string ChangeUnconfirmed => "Die Änderung für dieses Tier konnte nicht bestätigt werden.";

        internal override string Sterilized => "Tier sterilisiert";

        internal override string FertileAgain => "Tier ist wieder fruchtbar";

        internal override string FertilityRestorationBlocked => "Das Wiederherstellen der Fruchtbarkeit wurde vom Admin deaktiviert";

        internal override string ResetRunning => "Die Sterilisation wird bereits zurückgesetzt.";

        internal override string ResetStarted => "Fruchtbarkeit der Tiere wird wiederhergestellt...";

        /// <summary>
        /// Under OneOrOtherPluralRules, only 1 and -1 use the singular text, so 0 uses "Tieren".
        /// {1:0.00} always shows two decimals, e.g. 0.5 becomes "0,50"... under the invariant
        /// culture used by TextMapper it becomes "0.50".
        /// </summary>
        internal override Plural ResetResult => MakePlural(
            other: "Fruchtbarkeit bei {0} Tieren in {1:0.00} s wiederhergestellt",
            one: "Fruchtbarkeit bei {0} Tier in {1:0.00} s wiederhergestellt");

        /// <summary>
        /// Appended straight after the result, so the leading space is what separates it from the
        /// preceding text.
        /// </summary>
        internal override string ResetUnconfirmed => " ({0} ohne Bestätigung)";
    }

    /// <summary>
    ///     Supplies English text.
    /// </summary>
    internal sealed class EnglishTextResources : TextResources
    {
        /// <summary>
        /// Also serves as the fallback for null and unlisted language names, so every string here
        /// must stay populated.
        /// </summary>
        internal override PluralRules PluralRules { get; } = new OneOrOtherPluralRules();

        internal override string SterileStatus => "Sterile";

        internal override string SterilizeHint => "Sterilize";

        internal override string IrreversibleSterilizationHint => "Sterilize (irreversible)";

        internal override string RestoreFertilityHint => "Restore fertility";

        internal override string ModActivationCategory => "Mod Activation";

        internal override string PersonalSettingsCategory => "Personal Settings";

        internal override string AdministrationCategory => "Administration";

        internal override string EnabledName => "Enable mod";

        internal override string EnabledDescription =>
            "Apply saved breeding restrictions. In multiplayer, the server controls this setting.";

        internal override string IrreversibleSterilizationName => "Sterilization irreversibility";

        internal override string IrreversibleSterilizationDescription =>
            "Prevent restoring fertility to individual animals while this setting is enabled. Admins can still reset sterilization for all animals at once.";

        internal override string Enabled => "Enabled";

        internal override string Disabled => "Disabled";

        internal override string ShortcutName => "Key binding";

        internal override string ShortcutDescription => "Aim at a tamed animal and press this key or shortcut.";

        internal override string SterilizationEffectsName => "Sterilization effects";

        internal override string SterilizationEffectsDescription =>
            "Play sounds and visual effects when an animal is sterilized or its fertility is restored.";

        internal override string ResetName => "Sterilization reset";

        internal override string ResetDescription =>
            "Restore fertility to all sterile animals in the current world.";

        internal override string ResetButton => "Undo all sterilizations";

        internal override string CleanupName => "Mod data removal";

        /// <summary>
        /// Pieces are joined with no separator, so each one except the last ends with a space.
        /// </summary>
        internal override string CleanupDescription =>
            "Remove all mod data from the current world's save. " +
            "Start the cleanup with no other players connected. " +
            "Make sure no one joins until cleanup is complete - the mod does not block connections. " +
            "To finish, save and reload the world. " +
            "You can then uninstall the mod.";

        internal override string CleanupButton => "Remove mod data from world";

        internal override string CleanupPlayersConnected => "Cleanup requires all other players to disconnect";

        internal override string CleanupCompleted => "Mod data removed. Save the world to keep the changes";

        internal override string ChangePending => "A change is already in progress. Try again when it finishes.";

        internal override string TargetUnavailable => "Could not change the animal's status. Move closer and try again.";

        internal override string AlreadySterile => "This animal is already sterile.";

        internal override string AlreadyFertile => "This animal can already breed.";

        internal override string ChangeUnconfirmed => "Could not confirm the change for this animal.";

        internal override string Sterilized => "Animal sterilized";

        internal override string FertileAgain => "Animal is fertile again";

        internal override string FertilityRestorationBlocked => "Fertility restoration is disabled by admin";

        internal override string ResetRunning => "A sterility reset is already in progress.";

        internal override string ResetStarted => "Restoring fertility to animals...";

        /// <summary>
        /// 0 selects other and reads "0 animals". Each read builds a new Plural through MakePlural.
        /// Both forms must keep {0} as the count and {1} as the seconds to match TextMapper.
        /// </summary>
        internal override Plural ResetResult => MakePlural(
            other: "Restored fertility to {0} animals in {1:0.00}s",
            one: "Restored fertility to {0} animal in {1:0.00}s");

        /// <summary>
        /// The leading space separates it from the result it is appended to. {0} is the unconfirmed
        /// count.
        /// </summary>
        internal override string ResetUnconfirmed => " ({0} unconfirmed)";
    }

    /// <summary>
    ///     Supplies Spanish text.
    /// </summary>
    internal sealed class SpanishTextResources : TextResources
    {
        /// <summary>
        /// SpanishPluralRules put nonzero multiples of 1,000,000 in Many. No many text is given
        /// here, so those counts use other.
        /// </summary>
        internal override PluralRules PluralRules { get; } = new SpanishPluralRules();

        internal override string SterileStatus => "Esterilizado";

        internal override string SterilizeHint => "Esterilizar";

        internal override string IrreversibleSterilizationHint => "Esterilizar (irreversible)";

        internal override string RestoreFertilityHint => "Restaurar la fertilidad";

        internal override string ModActivationCategory => "Activación del mod";

        internal override string PersonalSettingsCategory => "Ajustes personales";

        internal override string AdministrationCategory => "Administración";

        internal override string EnabledName => "Activar el mod";

        internal override string EnabledDescription =>
            "Aplicar las restricciones de reproducción guardadas. " +
            "En multijugador, el servidor controla este ajuste.";

        internal override string IrreversibleSterilizationName => "Irreversibilidad de la esterilización";

        internal override string IrreversibleSterilizationDescription =>
            "Mientras este ajuste esté activo, no se puede revertir la esterilización de un animal por separado. " +
            "Los administradores pueden restaurar la fertilidad de todos los animales a la vez.";

        internal override string Enabled => "Activado";

        internal override string Disabled => "Desactivado";

        internal override string ShortcutName => "Asignación de tecla";

        internal override string ShortcutDescription => "Apunta a un animal domesticado y pulsa esta tecla o combinación de teclas.";

        internal override string SterilizationEffectsName => "Efectos de esterilización";

        internal override string SterilizationEffectsDescription =>
            "Reproducir sonidos y efectos visuales al esterilizar a un animal o restaurar su fertilidad.";

        internal override string ResetName => "Reversión de la esterilización";

        internal override string ResetDescription =>
            "Restaurar la fertilidad de todos los animales esterilizados del mundo actual.";

        internal override string ResetButton => "Restaurar fertilidad a todos";

        internal override string CleanupName => "Eliminación de datos del mod";

        /// <summary>
        /// Concatenated pieces need trailing spaces, because the parts are joined with no
        /// separator.
        /// </summary>
        internal override string CleanupDescription =>
            "Eliminar del archivo de guardado del mundo actual todos los datos del mod. " +
            "Inicia la limpieza cuando no haya otros jugadores conectados. " +
            "Asegúrate de que nadie se conecte hasta que termine, ya que el mod no bloquea las conexiones. " +
            "Para terminar, guarda el mundo y vuelve a cargarlo. Después podrás desinstalar el mod.";

        internal override string CleanupButton => "Borrar los datos del mod del mundo";

        internal override string CleanupPlayersConnected =>
            "Todos los demás jugadores deben desconectarse para iniciar la limpieza";

        internal override string CleanupCompleted =>
            "Datos del mod borrados. Guarda el mundo para conservar los cambios";

        internal override string ChangePending =>
            "Ya hay un cambio en curso. Vuelve a intentarlo cuando termine.";

        internal override string TargetUnavailable =>
            "No se ha podido cambiar el estado del animal. Acércate e inténtalo de nuevo.";

        internal override string AlreadySterile => "Este animal ya está esterilizado.";

        internal override string AlreadyFertile => "Este animal ya puede reproducirse.";

        internal override string ChangeUnconfirmed => "No se ha podido confirmar el cambio para este animal.";

        internal override string Sterilized => "Animal esterilizado";

        internal override string FertileAgain => "El animal vuelve a ser fértil";

        internal override string FertilityRestorationBlocked =>
            "El administrador ha desactivado la restauración de la fertilidad";

        internal override string ResetRunning => "Ya se está restaurando la fertilidad de los animales.";

        internal override string ResetStarted => "Restaurando la fertilidad de los animales...";

        /// <summary>
        /// 1 and -1 take the singular. 0, 2 and 1000000 all read "animales", the last one through
        /// the fallback to other.
        /// </summary>
        internal override Plural ResetResult => MakePlural(
            other: "Se ha restaurado la fertilidad de {0} animales en {1:0.00} s",
            one: "Se ha restaurado la fertilidad de {0} animal en {1:0.00} s");

        /// <summary>
        /// The leading space separates it from the result text it is appended to.
        /// </summary>
        internal override string ResetUnconfirmed => " ({0} sin confirmar)";
    }

    /// <summary>
    ///     Supplies French text.
    /// </summary>
    internal sealed class FrenchTextResources : TextResources
    {
        /// <summary>
        /// ZeroAndOneSingularPluralRules treat 0 and 1 as One, so 0 reads "0 animal" here.
        /// Multiples of 1,000,000 select Many, which falls back to other because no many text is
        /// given.
        /// </summary>
        internal override PluralRules PluralRules { get; } = new ZeroAndOneSingularPluralRules();

        internal override string SterileStatus => "Stérilisé";

        internal override string SterilizeHint => "Stériliser";

        internal override string IrreversibleSterilizationHint => "Stériliser (irréversible)";

        internal override string RestoreFertilityHint => "Rétablir la fertilité";

        internal override string ModActivationCategory => "Activation du mod";

        internal override string PersonalSettingsCategory => "Paramètres personnels";

        internal override string AdministrationCategory => "Administration";

        internal override string EnabledName => "Activer le mod";

        internal override string EnabledDescription =>
            "Appliquer les restrictions de reproduction enregistrées. En multijoueur, le serveur contrôle ce paramètre.";

        internal override string IrreversibleSterilizationName => "Irréversibilité de la stérilisation";

        internal override string IrreversibleSterilizationDescription =>
            "Tant que cette option est activée, la stérilisation d'un animal ne peut pas être annulée individuellement. Les administrateurs peuvent toujours rétablir la fertilité de tous les animaux à la fois.";

        internal override string Enabled => "Activé";

        internal override string Disabled => "Désactivé";

        internal override string ShortcutName => "Raccourci clavier";

        internal override string ShortcutDescription =>
            "Vise un animal apprivoisé, puis appuie sur cette touche ou combinaison de touches.";

        internal override string SterilizationEffectsName => "Effets de stérilisation";

        internal override string SterilizationEffectsDescription =>
            "Déclencher les effets sonores et visuels lorsqu'un animal est stérilisé ou retrouve sa fertilité.";

        internal override string ResetName => "Rétablissement de la fertilité";

        internal override string ResetDescription =>
            "Rétablir la fertilité de tous les animaux stérilisés du monde actuel.";

        internal override string ResetButton => "Rendre la fertilité à tous";

        internal override string CleanupName => "Suppression des données du mod";

        /// <summary>
        /// Each concatenated piece but the last ends with a space, because the parts are joined
        /// directly.
        /// </summary>
        internal override string CleanupDescription =>
            "Supprimer les données du mod de la sauvegarde du monde actuel. " +
            "Lance le nettoyage quand aucun autre joueur n'est connecté. " +
            "Veille à ce que personne ne rejoigne la partie avant la fin, car le mod ne bloque pas les connexions. " +
            "Pour terminer, sauvegarde le monde et recharge-le. Tu pourras ensuite désinstaller le mod.";

        internal override string CleanupButton => "Supprimer les données du mod du monde";

        internal override string CleanupPlayersConnected =>
            "Tous les autres joueurs doivent se déconnecter avant le nettoyage";

        internal override string CleanupCompleted => "Données du mod supprimées. Sauvegarde le monde pour conserver les modifications";

        internal override string ChangePending =>
            "Une modification est déjà en cours. Réessaie lorsqu'elle sera terminée.";

        internal override string TargetUnavailable =>
            "Impossible de modifier le statut de cet animal. Approche-toi et réessaie.";

        internal override string AlreadySterile => "Cet animal est déjà stérilisé.";

        internal override string AlreadyFertile => "Cet animal peut déjà se reproduire.";

        internal override string ChangeUnconfirmed => "Impossible de confirmer la modification pour cet animal.";

        internal override string Sterilized => "Animal stérilisé";

        internal override string FertileAgain => "L'animal est de nouveau fertile";

        internal override string FertilityRestorationBlocked =>
            "La restauration de la fertilité a été désactivée par un administrateur";

        internal override string ResetRunning => "La restauration de la fertilité est déjà en cours.";

        internal override string ResetStarted => "Restauration de la fertilité des animaux...";

        /// <summary>
        /// Both forms keep {0} for the count and {1:0.00} for the seconds, matching the argument
        /// order in TextMapper.
        /// </summary>
        internal override Plural ResetResult => MakePlural(
            other: "Fertilité rétablie pour {0} animaux en {1:0.00} s",
            one: "Fertilité rétablie pour {0} animal en {1:0.00} s");

        /// <summary>
        /// The leading space separates it from the result it follows.
        /// </summary>
        internal override string ResetUnconfirmed => " ({0} sans confirmation)";
    }

    /// <summary>
    ///     Supplies Japanese text.
    /// </summary>
    internal sealed class JapaneseTextResources : TextResources
    {
        /// <summary>
        /// InvariantPluralRules always return Other, so ResetResult gives only other.
        /// </summary>
        internal override PluralRules PluralRules { get; } = new InvariantPluralRules();

        internal override string SterileStatus => "不妊化済み";

        internal override string SterilizeHint => "不妊化する";

        internal override string IrreversibleSterilizationHint => "不妊化する（元に戻せない）";

        internal override string RestoreFertilityHint => "繁殖能力を回復する";

        internal override string ModActivationCategory => "MODの有効化";

        internal override string PersonalSettingsCategory => "個人設定";

        internal override string AdministrationCategory => "管理";

        internal override string EnabledName => "MODを有効にする";

        internal override string EnabledDescription =>
            "保存済みの繁殖制限を適用します。マルチプレイではサーバーがこの設定を管理します。";

        internal override string IrreversibleSterilizationName => "不妊化の不可逆性";

        internal override string IrreversibleSterilizationDescription =>
            "この設定が有効な間は、個別の動物の不妊化を取り消せません。管理者は引き続き、すべての動物の繁殖能力を一括で回復できます。";

        internal override string Enabled => "有効";

        internal override string Disabled => "無効";

        internal override string ShortcutName => "キー設定";

        internal override string ShortcutDescription =>
            "手なずけた動物に照準を合わせ、このキーまたはキーの組み合わせを押してください。";

        internal override string SterilizationEffectsName => "不妊化エフェクト";

        internal override string SterilizationEffectsDescription =>
            "動物を不妊化したときや繁殖能力を回復したときに、効果音と視覚エフェクトを再生します。";

        internal override string ResetName => "不妊化の一括解除";

        internal override string ResetDescription => "現在のワールドで不妊化されたすべての動物の繁殖能力を回復します。";

        internal override string ResetButton => "すべての動物の不妊化を解除";

        internal override string CleanupName => "MODデータの削除";

        /// <summary>
        /// The two pieces join with no added space, as Japanese sentences are not separated by
        /// spaces.
        /// </summary>
        internal override string CleanupDescription =>
            "現在のワールドのセーブデータから、このMODのデータをすべて削除します。ほかのプレイヤーが接続していない状態で開始してください。このMODは接続をブロックしないため、削除が終わるまで誰も参加しないようにしてください。" +
            "最後にワールドを保存し、読み込み直してください。その後、このMODをアンインストールできます。";

        internal override string CleanupButton => "ワールドからMODデータを削除";

        internal override string CleanupPlayersConnected => "削除するには、ほかのプレイヤー全員が切断する必要があります";

        internal override string CleanupCompleted => "MODデータを削除しました。変更を反映するにはワールドを保存してください";

        internal override string ChangePending => "変更を処理中です。完了してからもう一度お試しください。";

        internal override string TargetUnavailable => "動物の状態を変更できませんでした。近づいてからもう一度試してください。";

        internal override string AlreadySterile => "この動物はすでに不妊化されています。";

        internal override string AlreadyFertile => "この動物はすでに繁殖できます。";

        internal override string ChangeUnconfirmed => "この動物の不妊化状態が変わったか確認できませんでした。";

        internal override string Sterilized => "動物を不妊化しました";

        internal override string FertileAgain => "動物の繁殖能力を回復しました";

        internal override string FertilityRestorationBlocked => "管理者が繁殖能力の回復を無効にしています";

        internal override string ResetRunning => "繁殖能力の一括回復はすでに進行中です。";

        internal override string ResetStarted => "動物の繁殖能力を回復しています…";

        /// <summary>
        /// Placeholder indices may appear in any order, so {1} for seconds can precede {0} for the
        /// count. TextMapper passes count and then seconds regardless of where they appear in the
        /// text.
        /// </summary>
        internal override Plural ResetResult => MakePlural(
            other: "{1:0.00}秒で{0}匹の動物の繁殖能力を回復しました");

        /// <summary>
        /// Uses full-width parentheses with no leading space, because it is appended directly after
        /// the result text.
        /// </summary>
        internal override string ResetUnconfirmed => "（{0}匹は未確認）";
    }
}
