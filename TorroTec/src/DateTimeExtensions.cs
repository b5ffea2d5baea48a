/*
 * Dates as text in the invariant culture, for file names and export periods that must not change
 * with the machine's regional settings.
 */
using System;
using System.Globalization;

namespace TorroTec
{
    /// <summary>
    /// Culture-independent date formatting.
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Formats a date with the invariant culture, so yyyyMMdd_HHmm or MMM always give the same
        /// digits, separators and English month names.
        /// </summary>
        /// <param name="value">The date.</param>
        /// <param name="format">A .NET date format.</param>
        /// <returns>The formatted date.</returns>
        public static string ToInvarientString(this DateTime value, string format)
        {
            return value.ToString(format, CultureInfo.InvariantCulture);
        }
    }
}
