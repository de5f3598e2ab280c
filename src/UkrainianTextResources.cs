/*
 * Supplies Ukrainian text for the TextResources members, from hints and status for a targeted
 * animal and settings labels to feedback for single changes, the fertility reset and mod data
 * cleanup. It uses the same plural rules type as the Russian class and passes the same two forms,
 * default and one, to MakePlural. Instructions address the player with the informal imperative
 * (наведи, збережи, підійди).
 */
namespace OffWithTheirNuts;

internal sealed class UkrainianTextResources : TextResources
{
    /// <summary>
    /// This is a separate instance, created once per object by the initializer, not the one the
    /// Russian class holds.
    /// </summary>
    internal override PluralRules PluralRules { get; } = new EastSlavicPluralRules();

    internal override string SterileStatus => "Стерилізовано";
    internal override string SterilizeHint => "Стерилізувати";
    internal override string IrreversibleSterilizationHint => "Стерилізувати (незворотно)";
    internal override string RestoreFertilityHint => "Відновити фертильність";
    internal override string ModActivationCategory => "Увімкнення мода";
    internal override string PersonalSettingsCategory => "Індивідуальні налаштування";
    internal override string AdministrationCategory => "Адміністрування";
    internal override string EnabledName => "Увімкнути мод";
    internal override string EnabledDescription =>
        "Застосовувати збережені обмеження на розмноження. У багатокористувацькій грі цей параметр визначає сервер.";
    internal override string IrreversibleSterilizationName => "Незворотність стерилізації";
    internal override string IrreversibleSterilizationDescription =>
        "Поки цей параметр увімкнено, скасувати стерилізацію окремої тварини неможливо. Адміністратори можуть " +
        "відновити фертильність усіх тварин одразу.";
    internal override string Enabled => "Увімкнено";
    internal override string Disabled => "Вимкнено";
    internal override string ShortcutName => "Призначення клавіші";
    internal override string ShortcutDescription => "Наведи приціл на приручену тварину й натисни цю клавішу або комбінацію клавіш.";
    internal override string SterilizationEffectsName => "Ефекти стерилізації";
    internal override string SterilizationEffectsDescription =>
        "Відтворювати звукові й візуальні ефекти під час стерилізації тварини або відновлення її фертильності.";
    internal override string ResetName => "Скасування стерилізації";
    internal override string ResetDescription => "Відновити фертильність усіх стерилізованих тварин у поточному світі.";
    internal override string ResetButton => "Зняти стерилізацію в усіх";
    internal override string CleanupName => "Видалення даних мода";
    /// <summary>
    /// Three pieces joined at compile time. Each trailing space is the only gap between words
    /// across a break.
    /// </summary>
    internal override string CleanupDescription =>
        "Видалити всі дані мода зі збереження поточного світу. Починай очищення, лише якщо жоден інший гравець не " +
        "підключений. Стеж, щоб ніхто не приєднався до завершення очищення, оскільки мод не блокує підключення. " +
        "Щоб завершити очищення, збережи та перезавантаж світ. Після цього мод можна видалити.";
    internal override string CleanupButton => "Видалити дані мода зі світу";
    /// <summary>
    /// The apostrophe in 'від'єднатися' is a single quote, which needs no escaping inside a C#
    /// string literal.
    /// </summary>
    internal override string CleanupPlayersConnected => "Для очищення всі інші гравці мають від'єднатися";
    internal override string CleanupCompleted => "Дані мода видалено. Збережи світ, щоб записати зміни";
    internal override string ChangePending => "Зміна вже триває. Спробуй ще раз після завершення.";
    internal override string TargetUnavailable => "Не вдалося змінити стан тварини. Підійди ближче й спробуй ще раз.";
    internal override string AlreadySterile => "Цю тварину вже стерилізовано.";
    internal override string AlreadyFertile => "Ця тварина вже може розмножуватися.";
    internal override string ChangeUnconfirmed => "Не вдалося підтвердити зміну для цієї тварини.";
    internal override string Sterilized => "Тварину стерилізовано";
    internal override string FertileAgain => "Тварина знову фертильна";
    internal override string FertilityRestorationBlocked => "Адміністратор заборонив відновлення фертильності";
    internal override string ResetRunning => "Відновлення фертильності вже триває.";
    internal override string ResetStarted => "Відновлюємо фертильність тварин...";
    /// <summary>
    /// Passes the default and one: forms. After 'у' the noun takes the genitive: 'тварини' for the
    /// one form and 'тварин' for counts such as 3 or 10. With 1 animal and 0.5 s, the one form
    /// reads 'Фертильність відновлено у 1 тварини за 0.50с', with the separator set by the culture
    /// and no space before 'с'.
    /// </summary>
    internal override Plural ResetResult => MakePlural(
        "Фертильність відновлено у {0} тварин за {1:0.00}с",
        one: "Фертильність відновлено у {0} тварини за {1:0.00}с");
    /// <summary>
    /// The leading space is part of the value. {0} stands last, so no noun has to agree with the
    /// count.
    /// </summary>
    internal override string ResetUnconfirmed => " (не підтверджено відновлення у {0})";
}
