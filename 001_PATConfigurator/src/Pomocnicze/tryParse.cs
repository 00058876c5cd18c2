/*
 * Converts text to numbers, dates and booleans without throwing. Each method wraps the framework
 * `Parse` in a catch-all and returns a fallback on any failure, including null input. The fallback
 * is NaN, null, zero, false or a caller-supplied default. Floats and decimals are parsed with the
 * invariant culture, while dates, ints and longs use the current thread culture.
 */
using System;
using System.Globalization;

namespace Pomocnicze
{
    class tryParse
    {
        /// <summary>
        /// Failure yields NaN, which never equals itself, so callers must test the result with
        /// `float.IsNaN`.
        /// </summary>
        internal static float toFloat(string text)
        {
            try
            {
                // With the invariant culture "1.5" gives 1.5, but "1,5" reads the comma as a
                // thousands separator and gives 15.
                return float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
            }
            return float.NaN;
        }

        internal static float toFloat(string text, float defaultValue)
        {
            try
            {
                return float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
            }
            return defaultValue;
        }

        /// <summary>
        /// Only a string argument is parsed. Any other object, such as a boxed float, returns NaN.
        /// </summary>
        internal static float toFloat(object text)
        {
            try
            {
                if (text is string) return float.Parse((string)text, CultureInfo.InvariantCulture);
            }
            catch
            {
            }
            return float.NaN;
        }


        /// <summary>
        /// Null separates a failed parse from a genuine zero.
        /// </summary>
        internal static decimal? toDecimal(string text)
        {
            try
            {
                return decimal.Parse(text, CultureInfo.InvariantCulture);
            }
            catch
            {
            }
            return null;
        }

        internal static decimal toDecimal(string text, decimal defaultValue)
        {
            try
            {
                return decimal.Parse(text, CultureInfo.InvariantCulture);
            }
            catch
            {
            }
            return defaultValue;
        }

        /// <summary>
        /// Non-string objects return null without any parsing attempt.
        /// </summary>
        internal static decimal? toDecimal(object text)
        {
            try
            {
                if (text is string) return decimal.Parse((string)text, CultureInfo.InvariantCulture);
            }
            catch
            {
            }
            return null;
        }


        /// <summary>
        /// How the text is read depends on the current thread culture.
        /// </summary>
        internal static DateTime? toDateTime(string text)
        {
            try
            {
                return DateTime.Parse(text);
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// A failure returns 0, which is indistinguishable from parsing "0". Use the overload with
        /// a default value to tell them apart.
        /// </summary>
        internal static int toInt(string text)
        {
            try
            {
                // An overflowing value such as "3000000000" throws `OverflowException`, which is
                // caught, so the method returns 0.
                return int.Parse(text);
            }
            catch
            {
            }
            return 0;
        }

        internal static int toInt(string text, int defaultValue)
        {
            try
            {
                return int.Parse(text);
            }
            catch
            {
            }
            return defaultValue;
        }

        /// <summary>
        /// Like `toInt`, failure and overflow both return 0.
        /// </summary>
        internal static long toLong(string text)
        {
            try
            {
                return long.Parse(text);
            }
            catch
            {
            }
            return 0;
        }

        internal static long toLong(string text, long defaultValue)
        {
            try
            {
                return long.Parse(text);
            }
            catch
            {
            }
            return defaultValue;
        }

        internal static bool toBool(string text)
        {
            return toBool(text, false);
        }

        internal static bool toBool(string text, bool defaultValue)
        {
            try
            {
                // Null input skips parsing and returns the default.
                if (text != null)
                {
                    // Exact "1" and "0" are checked first. `bool.Parse` then accepts "true" or
                    // "False" in any case and with surrounding spaces. Text such as "yes" or " 1"
                    // falls through to the default.
                    if (text == "1") return true;
                    if (text == "0") return false;
                    return bool.Parse(text);
                }
            }
            catch
            {
            }
            return defaultValue;
        }


    }
}
