using System;
using System.Collections.Generic;

namespace OffWithTheirNuts
{
    internal class LocalizationCore
    {
        internal const String DefaultLanguage = "English";
        /// <summary>
        /// Declared before byLanguage because static field initializers run in textual order.
        /// Placed below it, the English entry would be stored as null.
        /// </summary>
        private static readonly TextResources englishTextResources = new EnglishTextResources();
        /// <summary>
        /// Keys match regardless of case, so "english" selects the same resources as "English".
        /// Chinese and Chinese_Trad each get their own ChineseTextResources instance.
        /// </summary>
        private static readonly Dictionary<string, TextResources> byLanguage = new Dictionary<string, TextResources>(StringComparer.OrdinalIgnoreCase)
        {
            { DefaultLanguage, englishTextResources },
            { "Russian", new RussianTextResources() },
            { "German", new GermanTextResources() },
            { "Portuguese_Brazilian", new BrazilianPortugueseTextResources() },
            { "Spanish", new SpanishTextResources() },
            { "French", new FrenchTextResources() },
            { "Polish", new PolishTextResources() },
            { "Ukrainian", new UkrainianTextResources() },
            { "Turkish", new TurkishTextResources() },
            { "Chinese", new ChineseTextResources() },
            { "Chinese_Trad", new ChineseTextResources() },
            { "Japanese", new JapaneseTextResources() }
        };

        /// <summary>
        /// Null is checked first because Dictionary.TryGetValue throws on a null key. Null and any
        /// unlisted name fall back to English.
        /// </summary>
        internal static TextResources ForLanguage(String language) =>
            language != null && byLanguage.TryGetValue(language, out TextResources textResources)
                ? textResources : englishTextResources;    
    }

    /// <summary>
    /// Selects the appropriate string based on a quantity as defined by the language's rules.
    /// </summary>
    internal sealed class Plural
    {
        private readonly PluralRules pluralRules;
        private readonly string other;
        private readonly string zero;
        private readonly string one;
        private readonly string two;
        private readonly string few;
        private readonly string many;

        /// <summary>
        /// Only other is required. A form left null falls back to other whenever the rules select
        /// it.
        /// </summary>
        internal Plural(PluralRules pluralRules, string other, string zero = null, string one = null, string two = null, string few = null, string many = null)
        {
            this.pluralRules = pluralRules ?? throw new ArgumentNullException(nameof(pluralRules));
            this.other = other ?? throw new ArgumentNullException(nameof(other));

            this.zero = zero;
            this.one = one;
            this.two = two;
            this.few = few;
            this.many = many;
        }

        /// <summary>
        /// Returns the string for the given quantity, selected on the basis of rules associated with this instance.
        /// Falls back to the general form when no string is defined for the selected form.
        /// </summary>
        /// <param name="count">
        /// A numerical value to select the string by.
        /// </param>
        internal string GetQuantityString(int count)
        {
            // A form that has no string falls back to other, and so does any value outside the
            // listed cases.
            switch (pluralRules.GetPluralForm(count))
            {
                case PluralForm.Zero:
                    return zero ?? other;
                case PluralForm.One:
                    return one ?? other;
                case PluralForm.Two:
                    return two ?? other;
                case PluralForm.Few:
                    return few ?? other;
                case PluralForm.Many:
                    return many ?? other;
                default:
                    return other;
            }
        }
    }

    /// <summary>
    /// Implements a set of rules to select plural forms of words from an integer using CLDR cardinal rules.
    ///
    /// Some rules do not apply to all integer inputs. Special cases like 0 or negative values are explicitly
    /// addressed by implementing the rules here where necessary.
    /// </summary>
    internal abstract class PluralRules
    {
        internal abstract PluralForm GetPluralForm(int count);
    }

    /// <summary>
    /// Handles East Slavic languages (Russian, Ukrainian).
    /// </summary>
    internal sealed class EastSlavicPluralRules : PluralRules
    {
        internal override PluralForm GetPluralForm(int count)
        {
            // The value is widened to long before Math.Abs because Math.Abs(int.MinValue) throws
            // OverflowException. The other rules widen for the same reason.
            long absolute = Math.Abs((long)count);
            long mod10 = absolute % 10;
            long mod100 = absolute % 100;
            // 1, 21 and 101 give One, while 11 and 111 give Many.
            if (mod10 == 1 && mod100 != 11)
            {
                return PluralForm.One;
            }
            else if (mod10 >= 2 && mod10 <= 4 && (mod100 < 12 || mod100 > 14))
            {
                // 2, 23 and 104 give Few, while 12 to 14 and 112 give Many.
                return PluralForm.Few;
            }
            else
            {
                // Everything else, including 0, 5 to 20 and 25, is Many.
                return PluralForm.Many;
            }
        }
    }

    /// <summary>
    /// Handles languages that share a single plural form (Chinese, Japanese).
    /// </summary>
    internal sealed class InvariantPluralRules : PluralRules
    {
        /// <summary>
        /// Every count yields Other, so a Plural used with these rules needs only other.
        /// </summary>
        internal override PluralForm GetPluralForm(int count) => PluralForm.Other;
    }

    /// <summary>
    /// Provides rules for languages that have two forms: one applied to the value 1, and the other to all others.
    /// </summary>
    internal sealed class OneOrOtherPluralRules : PluralRules
    {
        /// <summary>
        /// Negative values follow their magnitude, so -1 is One and 0 is Other.
        /// </summary>
        internal override PluralForm GetPluralForm(int count) => Math.Abs((long)count) == 1 ? PluralForm.One : PluralForm.Other;
    }

    /// <summary>
    /// Provides rules for languages where 0 and 1 share a singular form, with other forms for other values
    /// except for multiples of 1,000,000.
    /// </summary>
    internal sealed class ZeroAndOneSingularPluralRules : PluralRules
    {
        internal override PluralForm GetPluralForm(int count)
        {
            long absolute = Math.Abs((long)count);
            // 0 and 1 are both One. This check runs before the million test, so 0 never reaches
            // Many.
            if (absolute <= 1)
            {
                return PluralForm.One;
            }
            else if (absolute % 1000000 == 0)
            {
                // 1000000 and 3000000 give Many, while 1500000 gives Other.
                return PluralForm.Many;
            }

            return PluralForm.Other;
        }
    }

    /// <summary>
    /// Handles Spanish: 1 is singular, nonzero multiples of 1,000,000 have their own form.
    /// </summary>
    internal sealed class SpanishPluralRules : PluralRules
    {
        internal override PluralForm GetPluralForm(int count)
        {
            long absolute = Math.Abs((long)count);
            if (absolute == 1)
            {
                return PluralForm.One;
            }
            else if (absolute != 0 && absolute % 1000000 == 0)
            {
                // Without the nonzero test, 0 would land here, because 0 % 1000000 is 0.
                return PluralForm.Many;
            }

            return PluralForm.Other;
        }
    }

    /// <summary>
    /// Handles Polish.
    /// </summary>
    internal sealed class PolishPluralRules : PluralRules
    {
        internal override PluralForm GetPluralForm(int count)
        {
            long absolute = Math.Abs((long)count);
            long mod10 = absolute % 10;
            long mod100 = absolute % 100;
            // Only exactly 1 is One, unlike the East Slavic rules. So 21 gives Many, 22 gives Few
            // and 12 gives Many.
            if (absolute == 1)
            {
                return PluralForm.One;
            }
            else if ((mod10 >= 2 && mod10 <= 4) && (mod100 < 12 || mod100 > 14))
            {
                return PluralForm.Few;
            }
            else
            {
                return PluralForm.Many;
            }
        }
    }
}
