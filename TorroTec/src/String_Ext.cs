/*
 * String helpers shared by the program and the library: writing values as one delimited line
 * (quoting a value only when the delimiter, a quote or a line break would split it, so that
 * Misc.ParseDelimitedLine with quote checking reads the same values back), escaping a term for a
 * DataView RowFilter string literal, turning a user date pattern such as D/M/Y into .NET date
 * formats, and telling SQLite and text code files apart by their extension.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace TorroTec
{
    /// <summary>
    /// Extension methods on strings and string lists.
    /// </summary>
    public static class String_Ext
    {
        /// <summary>
        /// The pattern used when a user date format is empty or TODAY: year, month and day with
        /// dashes, which every date reader takes without a layout.
        /// </summary>
        private const string SortableDateFormat = "yyyy-MM-dd";

        /// <summary>
        /// Joins the values into one line, each passed through <see cref="Quote"/>. A null value
        /// is written as an empty field. For example a, b,c and x"y joined with a comma give
        /// a,"b,c","x""y".
        /// </summary>
        /// <param name="values">The field values, in order.</param>
        /// <param name="delimiter">The field delimiter.</param>
        /// <param name="alwaysQuote">If true, every value is put in quotes.</param>
        /// <param name="escapedQuote">What a quote inside a quoted value becomes.</param>
        /// <returns>The delimited line, without a line ending.</returns>
        public static string ToLine(this IEnumerable<string> values, string delimiter, bool alwaysQuote = false, string escapedQuote = "\"\"")
        {
            return string.Join(delimiter, values.Select(value => value.Quote(delimiter, alwaysQuote, escapedQuote)));
        }

        /// <summary>
        /// The plain form of <see cref="ToLine(IEnumerable{string}, string, bool, string)"/> for
        /// arrays, so files with <c>using static TorroTec.String_Ext</c> can call ToLine(array, ...)
        /// without a receiver.
        /// </summary>
        public static string ToLine(string[] values, string delimiter, bool alwaysQuote = false, string escapedQuote = "\"\"")
        {
            return ((IEnumerable<string>)values).ToLine(delimiter, alwaysQuote, escapedQuote);
        }

        /// <summary>
        /// Makes a value safe to write as one field of a delimited line. A value holding the
        /// delimiter, a double quote or a line break (or any value when alwaysQuote is set) is put
        /// in double quotes, and each quote inside it becomes escapedQuote. Other values are
        /// returned as they are; null becomes an empty string.
        /// </summary>
        /// <param name="value">The field value.</param>
        /// <param name="delimiter">The field delimiter of the line the value goes into.</param>
        /// <param name="alwaysQuote">If true, the value is quoted even when nothing requires it.</param>
        /// <param name="escapedQuote">What a quote inside a quoted value becomes; a doubled quote by default.</param>
        /// <returns>The value, quoted when needed.</returns>
        public static string Quote(this string value, string delimiter, bool alwaysQuote = false, string escapedQuote = "\"\"")
        {
            value = value ?? string.Empty;
            bool needsQuotes = alwaysQuote ||
                (!string.IsNullOrEmpty(delimiter) && value.Contains(delimiter)) ||
                value.IndexOfAny(new[] { '"', '\r', '\n' }) >= 0;
            return needsQuotes ? "\"" + value.Replace("\"", escapedQuote) + "\"" : value;
        }

        /// <summary>
        /// Escapes a term for use inside a single-quoted string literal of a DataView RowFilter,
        /// as in <c>[CODE] = '{term}'</c>: each single quote is doubled, so O'Brien becomes
        /// O''Brien. Null becomes an empty string.
        /// </summary>
        /// <param name="term">The text to compare with.</param>
        /// <returns>The escaped text, without surrounding quotes.</returns>
        public static string EscapeRowFilterTerm(this string term)
        {
            return (term ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// Turns a user date format into the .NET custom formats that dates written in it may
        /// take, the fullest last. D, M and Y (any case) stand for day, month and year; a single
        /// letter stands for a part of either width, so D/M/Y gives the eight patterns from d/M/yy
        /// to dd/MM/yyyy, while a run keeps its width (DDMMYY gives only ddMMyy, MMM a month
        /// name). Every other character is kept literally. An empty format or TODAY gives only
        /// yyyy-MM-dd.
        /// </summary>
        /// <param name="dateFormat">The user date format, as chosen in the field configuration.</param>
        /// <returns>The .NET date formats, ending with the one using full day, month and year.</returns>
        public static string[] ExpandDateFormat(string dateFormat)
        {
            if (string.IsNullOrWhiteSpace(dateFormat) || dateFormat.Trim().Equals("TODAY", StringComparison.OrdinalIgnoreCase))
            {
                return new[] { SortableDateFormat };
            }

            var patterns = new List<string> { string.Empty };
            string format = dateFormat.Trim().ToUpperInvariant();
            int index = 0;
            while (index < format.Length)
            {
                char letter = format[index];
                int run = 1;
                while (index + run < format.Length && format[index + run] == letter)
                {
                    run++;
                }

                string[] variants;
                switch (letter)
                {
                    case 'D':
                        variants = run == 1 ? new[] { "d", "dd" } : new[] { new string('d', Math.Min(run, 2)) };
                        break;
                    case 'M':
                        variants = run == 1 ? new[] { "M", "MM" } : new[] { new string('M', Math.Min(run, 4)) };
                        break;
                    case 'Y':
                        variants = run == 1 ? new[] { "yy", "yyyy" } : new[] { run <= 2 ? "yy" : "yyyy" };
                        break;
                    default:
                        // Separators and any other character are escaped, so / stays a slash
                        // instead of becoming the culture's date separator.
                        var literal = new StringBuilder();
                        foreach (char character in format.Substring(index, run))
                        {
                            literal.Append('\\').Append(character);
                        }
                        variants = new[] { literal.ToString() };
                        break;
                }

                patterns = patterns.SelectMany(prefix => variants.Select(variant => prefix + variant)).ToList();
                index += run;
            }

            return patterns.ToArray();
        }

        /// <summary>
        /// True when the file name has the SQLite database extension, ignoring case.
        /// </summary>
        /// <param name="fileName">A file name or path.</param>
        public static bool IsSQLite(this string fileName)
        {
            return HasExtension(fileName, FileExtensions.SQLite);
        }

        /// <summary>
        /// True when the file name has the text file extension, ignoring case.
        /// </summary>
        /// <param name="fileName">A file name or path.</param>
        public static bool IsText(this string fileName)
        {
            return HasExtension(fileName, FileExtensions.Text);
        }

        /// <summary>
        /// Compares the extension of a possibly null or quoted file name with the given one.
        /// </summary>
        private static bool HasExtension(string fileName, string extension)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                return false;
            }
            return string.Equals(Path.GetExtension(fileName.Trim().Trim('"')), extension, StringComparison.OrdinalIgnoreCase);
        }
    }
}
