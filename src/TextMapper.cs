/*
 * Builds the bulk fertility-restore result message: the language's plural rules pick the result
 * text for the count, count and seconds are filled in, and an unconfirmed suffix is appended when
 * needed.
 */
namespace OffWithTheirNuts
{
    /// <summary>
    ///     Formats localized messages from text resources.
    /// </summary>
    internal class TextMapper
    {
        internal static string GetFormattedResetResult(
            TextResources textResources,
            int count,
            double seconds,
            int unconfirmed)
        {
            // Invariant culture keeps a period decimal separator, so 1.5 seconds prints as "1.50".
            string result = string.Format(
                System.Globalization.CultureInfo.InvariantCulture,
                textResources.ResetResult.GetQuantityString(count),
                count,
                seconds);
            // Zero or negative values add nothing.
            if (unconfirmed > 0)
                result += string.Format(
                    System.Globalization.CultureInfo.InvariantCulture,
                    textResources.ResetUnconfirmed,
                    unconfirmed);
            return result;
        }
    }
}
