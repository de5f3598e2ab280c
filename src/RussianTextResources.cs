/*
 * Supplies Russian text for the TextResources members, covering hints and status for a targeted
 * animal, settings labels and descriptions, and feedback for single changes, the mass reset and
 * mod data cleanup. Instructions to the player use the informal imperative (наведи, сохрани,
 * повтори), so new strings should keep that register. The plural rules type is the same one the
 * Ukrainian class uses.
 */
namespace OffWithTheirNuts;

internal sealed class RussianTextResources : TextResources
{
    /// <summary>
    /// Created once per instance by the initializer; the getter returns that same object on every
    /// read.
    /// </summary>
    internal override PluralRules PluralRules { get; } = new EastSlavicPluralRules();

    internal override string SterileStatus => "Стерилизован";
    internal override string SterilizeHint => "Стерилизовать";
    internal override string IrreversibleSterilizationHint => "Стерилизовать (необратимо)";
    internal override string RestoreFertilityHint => "Вернуть фертильность";
    internal override string ModActivationCategory => "Включение мода";
    internal override string PersonalSettingsCategory => "Индивидуальные настройки";
    internal override string AdministrationCategory => "Администрирование";
    internal override string EnabledName => "Включить мод";
    internal override string EnabledDescription =>
        "Применять сохранённые статусы стерилизации. В мультиплеере эту настройку задаёт сервер.";
    internal override string IrreversibleSterilizationName => "Необратимость стерилизации";
    internal override string IrreversibleSterilizationDescription =>
        "Пока настройка включена, отмена стерилизации у отдельных животных запрещена. " +
        "Администраторы по-прежнему могут сбросить стерилизацию у всех животных сразу.";
    internal override string Enabled => "Включено";
    internal override string Disabled => "Выключено";
    internal override string ShortcutName => "Назначение клавиши";
    internal override string ShortcutDescription => "Наведи прицел на приручённое животное и нажми эту клавишу или сочетание.";
    internal override string SterilizationEffectsName => "Эффекты стерилизации";
    internal override string SterilizationEffectsDescription =>
        "Воспроизводить звук и визуальные эффекты при стерилизации животного или её отмене.";
    internal override string ResetName => "Сброс стерилизации";
    internal override string ResetDescription => "Снять статус стерилизации со всех отмеченных животных текущего мира.";
    internal override string ResetButton => "Отменить стерилизацию у всех";
    internal override string CleanupName => "Удаление данных мода";
    /// <summary>
    /// Three literal pieces joined at compile time. The trailing spaces inside them are the only
    /// separators between the sentences across each break.
    /// </summary>
    internal override string CleanupDescription =>
        "Удалить все данные мода из сохранения текущего мира. Запускай очистку без подключённых игроков. " +
        "Проследи, чтобы никто не подключался до окончания очистки - мод не блокирует подключения. Для завершения " +
        "сохрани и перезагрузи мир. После этого мод можно удалить.";
    internal override string CleanupButton => "Удалить данные мода из мира";
    internal override string CleanupPlayersConnected =>
        "Для очистки нужно, чтобы все остальные игроки отключились";
    internal override string CleanupCompleted =>
        "Данные мода удалены. Сохрани мир, чтобы записать изменения";
    internal override string ChangePending => "Изменение уже выполняется. Повтори после завершения.";
    internal override string TargetUnavailable => "Не удалось изменить статус животного. Подойди ближе и попробуй снова.";
    internal override string AlreadySterile => "Животное уже стерилизовано.";
    internal override string AlreadyFertile => "Размножение уже разрешено.";
    internal override string ChangeUnconfirmed => "Не удалось подтвердить изменение для животного.";
    internal override string Sterilized => "Животное стерилизовано";
    internal override string FertileAgain => "Животное снова фертильно";
    internal override string FertilityRestorationBlocked => "Восстановление фертильности запрещено админом";
    internal override string ResetRunning => "Сброс стерилизации уже выполняется.";
    internal override string ResetStarted => "Снимаем стерилизацию с животных...";
    /// <summary>
    /// Only the default and one: forms are passed. The count follows the preposition 'у', which
    /// takes the genitive, so 'животного' serves the one form and 'животных' covers counts such as
    /// 2 or 5. If the rules choose one for 21 animals over 0.333 s, it prints 'Стерилизация снята у
    /// 21 животного за 0.33с'. There is no space before 'с', unlike the ' s' used elsewhere.
    /// </summary>
    internal override Plural ResetResult => MakePlural(
        "Стерилизация снята у {0} животных за {1:0.00}с",
        one: "Стерилизация снята у {0} животного за {1:0.00}с");
    /// <summary>
    /// {0} stands at the end of the phrase, so no noun has to agree with the count. The leading
    /// space belongs to the value.
    /// </summary>
    internal override string ResetUnconfirmed => " (не подтверждено снятие у {0})";
}
