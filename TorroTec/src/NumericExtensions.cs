/*
 * Number text in the invariant culture, so files, field names and codes read the same on every
 * machine: numbers to text (1.5, never 1,5), and text to int or decimal.
 */
using System;
using System.Globalization;

namespace TorroTec
{
    /// <summary>
    /// Culture-independent conversions between numbers and text.
    /// </summary>
    public static class NumericExtensions
    {
        /// <summary>
        /// Writes an int, long, float, double or decimal in the invariant culture.
        /// </summary>
        /// <param name="value">The number.</param>
        /// <param name="format">A .NET numeric format; null or empty gives the general format.</param>
        /// <returns>The number as text, for example 1.5 or 12.</returns>
        public static string ToInvariant<T>(this T value, string format = null) where T : struct, IFormattable
        {
            return value.ToString(string.IsNullOrEmpty(format) ? null : format, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads a whole number written in the invariant culture, allowing surrounding spaces and a
        /// sign. Text that is not a whole number throws, as int.Parse does.
        /// </summary>
        /// <param name="text">The text to read.</param>
        /// <returns>The number.</returns>
        public static int ToInvariantInt(this string text)
        {
            return int.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads a whole number written in the invariant culture. On failure, including null, the
        /// result is 0 and false is returned, so a date part such as "AP" reads as 0.
        /// </summary>
        /// <param name="text">The text to read.</param>
        /// <param name="value">The number, or 0.</param>
        /// <returns>True if the text was a whole number.</returns>
        public static bool TryToInvariantInt(this string text, out int value)
        {
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
        }

        /// <summary>
        /// Reads a decimal number written in the invariant culture (a point before the decimals,
        /// no thousands separators). On failure value keeps what it held.
        /// </summary>
        /// <param name="text">The text to read, such as a potency of 10 or 1.5.</param>
        /// <param name="value">Set to the number when the text is one.</param>
        /// <returns>True if the text was a number.</returns>
        public static bool TryToInvariantDecimal(string text, ref decimal value)
        {
            if (decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal parsed))
            {
                value = parsed;
                return true;
            }
            return false;
        }
    }
}
