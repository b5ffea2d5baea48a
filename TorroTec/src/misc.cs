/*
 * Static helpers shared across the library: speed and duration strings, the build date, antibiotic
 * field-name tests, short potency text, delimited-line splitting, and organism name and type text.
 * ParseDelimitedLine cleans the line and then sends it to one of three parsers. The CSV reader
 * takes a one-character ASCII separator directly. The CSV reader over a byte stream handles a
 * longer delimiter by swapping it for an unused ASCII character. A character-by-character parser
 * takes everything else. All three append to one shared list, which is then cut to MAXFIELDS. No
 * method keeps state between calls apart from the two compiled regular expressions.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Data;
using CsvHelper;
using TorroTec.Extensions;
using TorroTec.DataManipulation;

namespace TorroTec
{
    /// <summary>
    /// Provides utility methods for formatting CALNEVIO numeric fields and antibiotic codes.
    /// </summary>
    public static partial class Misc
    {
        #region Local Constant Declarations
        /// <summary>
        /// Accepts three word characters, an underscore and one more word character, followed by D
        /// and anything, or exactly M, or exactly E, ignoring case. AMP_ND10, AMP_NM and amp_ne
        /// match; AMP_NX and AMPI_ND10 do not.
        /// </summary>
        private static readonly Regex s_antibioticFieldNameRegex = new Regex(@"^\w{3}_\w(D.*|M|E)$", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// Matches only disk-diffusion antibiotic field names.
        /// </summary>
        public static readonly Regex DiskAntibioticFieldNameRegex = new Regex(@"^\w{3}_\wD.*$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        #endregion Local Constant Declarations
        #region Local Type Declarations

        #endregion Local Type Declarations
        #region Private Instance Methods

        #endregion Private Instance Methods
        #region Public Wrapper Methods

        /// <summary>
        /// Formats a byte count and elapsed interval as a human-readable transmission speed.
        /// </summary>
        /// <param name="bytesReceived">The number of bytes received.</param>
        /// <param name="elapsedSeconds">The elapsed interval, in seconds.</param>
        /// <returns>The speed in b/s, Kb/s, Mb/s, or Gb/s.</returns>
        public static string FormatTransmissionSpeed(long bytesReceived, double elapsedSeconds)
        {
            // Passing the size speed in kb/mb/gb
            double sOne = Math.Pow(2, 10);
            double sTwo = Math.Pow(2, 20);
            double sThree = Math.Pow(2, 30);

            // Bytes become bits before dividing, and the units scale by powers of 1024. Example:
            // 1,000,000 bytes over 2 seconds gives 4,000,000 b/s, which lies between 2^20 and 2^30
            // and prints as 3.8 Mb/s.
            double size = (8 * bytesReceived) / elapsedSeconds;

            // A zero elapsedSeconds yields a non-finite double; every comparison then fails, so
            // the Gb/s branch formats it.
            if (size < sOne)
                return $"{size:0} b/s";
            else if (size < sTwo)
                return $"{size / sOne:0.0} Kb/s";
            else if (size < sThree)
                return $"{size / sTwo:0.0} Mb/s";
            else
                return $"{size / sThree:0.0} Gb/s";
        }

        /// <summary>
        /// Formats a time span as an adaptive human-readable progress elapsed time string.
        /// </summary>
        /// <param name="ts">The time span to format.</param>
        /// <param name="wholeSecondsOnly">If true, the duration is only represented by seconds and omits fractional seconds and minutes.</param>
        /// <returns>The formatted elapsed time string.</returns>
        public static string FormatTimespan(TimeSpan ts, bool wholeSecondsOnly = false)
        {
            // Spans under two seconds, including negative spans, are shown as whole milliseconds
            // (1.5 s prints as 1500ms), and wholeSecondsOnly has no effect in this range.
            if (ts.TotalSeconds < 2)
                return $"{ts.TotalMilliseconds:0}ms";

            if (ts.TotalSeconds < 60)
            {
                // wholeSecondsOnly only matters between two and sixty seconds; ts.Seconds
                // truncates, so 45.7 s prints 45 with the plural word instead of 45.7.
                if (wholeSecondsOnly)
                {
                    return $"{ts.Seconds}" + " " + (ts.Seconds == 1 ? TorroTec_Resources.Resources.Second : TorroTec_Resources.Resources.Seconds);
                }
                // Use fractional seconds for sub-minute runtimes so very short analyses remain visible.
                return $"{ts.TotalSeconds:0.0} {TorroTec_Resources.Resources.Seconds}";
            }

            else if (ts.TotalMinutes < 60)
                return $"{ts.Minutes}" + " " + (ts.Minutes == 1 ? TorroTec_Resources.Resources.Minute : TorroTec_Resources.Resources.Minutes) + ", " + $"{ts.Seconds}" + " " + (ts.Seconds == 1 ? TorroTec_Resources.Resources.Second : TorroTec_Resources.Resources.Seconds);

            // Each coarser range shows only its two largest components and drops the rest without
            // rounding: 90 s gives 1 minute, 30 seconds, and 3,725 s gives 1 hour, 2 minutes.
            if (ts.TotalDays < 1)
                return $"{ts.Hours}" + " " + (ts.Hours == 1 ? TorroTec_Resources.Resources.Hour : TorroTec_Resources.Resources.Hours) + ", " + $"{ts.Minutes}" + " " + (ts.Minutes == 1 ? TorroTec_Resources.Resources.Minute : TorroTec_Resources.Resources.Minutes);

            // Spans of a day or more show days and hours only, so 90,000 s gives 1 day, 1 hour,
            // and minutes are never shown here.
            return $"{ts.Days}" + " " + (ts.Days == 1 ? TorroTec_Resources.Resources.Day : TorroTec_Resources.Resources.Days) + ", " + $"{ts.Hours}" + " " + (ts.Hours == 1 ? TorroTec_Resources.Resources.Hour : TorroTec_Resources.Resources.Hours);
        }

        /// <summary>
        /// Returns the build date recorded by the build process.
        /// </summary>
        /// <returns>The recorded build date, or <c>DateTime.MinValue</c> when unavailable.</returns>
        public static DateTime GetBuildDate()
        {
            // The parse result is ignored; on failure the out variable holds default(DateTime),
            // which is DateTime.MinValue, so callers get MinValue instead of an exception.
            _ = DateTime.TryParseExact(Properties.Resources.NonTranslatedResources.BuildDate, "yyyy/MM/dd", null, System.Globalization.DateTimeStyles.None, out DateTime buildDate);
            return buildDate;
        }

        /// <summary>
        /// Determines whether a field name denotes any CALNEVIO antibiotic result/potency field.
        /// </summary>
        /// <param name="TheDrugCodeComplete">The field name to check.</param>
        /// <returns>True if the field name denotes an antibiotic field otherwise false.</returns>
        public static bool IsAntibioticField(string TheDrugCodeComplete)
        {
            // This is to deal with the significantly legacy example dataset which tried to
            // store antibiotic coded with a ABX_ prefix, which we don't use and which is not produced by CALNEVIO.
            if (TheDrugCodeComplete.StartsWith("ABX_")) return false;
            // The prefix test above is case-sensitive while this pattern ignores case, so only an
            // upper-case ABX_ prefix is turned away early. A null name throws at StartsWith before
            // the pattern is reached.
            return s_antibioticFieldNameRegex.IsMatch(TheDrugCodeComplete);
        }

        /// <summary>
        /// Shortens a potency value for display.
        /// </summary>
        /// <param name="ThePotency">The potency value.</param>
        /// <returns>A shortened string representation of the potency field</returns>
        /// <remarks>
        ///  Potencies that are missing or not numeric return "".
        ///      
        ///  Potencies with values will have variable returns:
        ///         conc = 0 (return "")
        ///         conc < 1000 (return at most the first 3 chars of string(conc))
        ///              ex> "15"   -> "15"
        ///              ex> "9.17" -> "9.1"
        ///         conc >= 1000 (return conc / 1000 w/ "g" at end)
        ///              ex> "1500"   -> "1.5g"
        /// </remarks>

        public static string MakeShortPotency(ref string ThePotency)
        {
            decimal conc;

            // conc must be definitely assigned before it is passed by ref; the method returns an
            // empty string whenever parsing fails.
            conc = 0;
            // ThePotency is taken by ref but never reassigned here, so the caller's string is left
            // as it was.
            if (NumericExtensions.TryToInvariantDecimal(ThePotency, ref conc))
            {
                // A zero potency prints nothing, the same as unparseable input.
                if (conc == 0)
                    return string.Empty;
                else if (conc >= 1000)
                {
                    // At 1000 and above the value is divided by 1000 and given a g suffix, and no
                    // three-character cap applies in this branch.
                    conc = conc / 1000;
                    return NumericExtensions.ToInvariant(conc, "") + "g";
                }
                else
                {
                    string concText = NumericExtensions.ToInvariant(conc, "");
                    // Cutting to three characters truncates instead of rounding and can leave a
                    // trailing point: 9.17 gives 9.1, 12.5 gives 12., and 0.125 gives 0.1.
                    return concText.Length > 3 ? concText.Substring(0, 3) : concText;
                }
            }
            else
                return "";
        }

        /// <summary>
        /// Parses a delimited line into an array of fields.
        /// </summary>
        /// <param name="PARSELINE">The line of text to parse.</param>
        /// <param name="DELIMITER">The field delimiter.</param>
        /// <param name="CHECKQUOTES">If true, quoted fields are parsed using CSV quote rules.</param>
        /// <param name="NumParseFields">Set to the number of parsed fields.</param>
        /// <param name="ParseField">Set to the parsed fields.</param>
        /// <param name="MAXFIELDS">If greater than zero, limits the number of parsed fields.</param>
        /// <param name="oneBasedArray">If true, the returned array is one-based with an empty first element.</param>
        public static void ParseDelimitedLine(string PARSELINE, string DELIMITER, bool CHECKQUOTES, ref int NumParseFields, ref string[] ParseField, int MAXFIELDS, bool oneBasedArray = true)
        {
            var fields = new System.Collections.Generic.List<string>();
            // With oneBasedArray a null placeholder fills index 0, so real fields start at index 1
            // and the counts below subtract it.
            if (oneBasedArray)
            {
                fields.Add(null);
            }
            // Null lines, and whitespace-only lines without the delimiter, skip parsing and give
            // zero fields. The delimiter is validated only after this test, so an invalid
            // delimiter is not reported for such lines.
            if (PARSELINE != null && (!string.IsNullOrWhiteSpace(PARSELINE) || PARSELINE.Contains(DELIMITER)))
            {
                // We don't ever want to accept nulls, just turn into spaces
                PARSELINE = PARSELINE.Replace("\0", " "); //chr(0)
                // Line breaks become spaces before any parser runs. Where Environment.NewLine is
                // \r\n, a lone \n survives both replacements, and the character-based parser stops
                // at it.
                PARSELINE = PARSELINE.Replace(Environment.NewLine, " ");
                PARSELINE = PARSELINE.Replace("\r", " ");

                if (string.IsNullOrEmpty(DELIMITER))
                {
                    throw new ArgumentException("The delimiter must not be null or empty.", nameof(DELIMITER));
                }
                if (DELIMITER == "\"" || DELIMITER == "\r" || DELIMITER == "\n" || DELIMITER == "\r\n")
                {
                    throw new ArgumentException("The delimiter conflicts with a quote, whitespace, or line ending.", nameof(DELIMITER));
                }

                // When parserSafe is true the character-based parser always takes the line. That
                // happens for a single-space delimiter, a leading byte order mark, or unpaired
                // surrogates in the line or the delimiter.
                bool parserSafe = DELIMITER == " " ||
                    PARSELINE.StartsWith("\uFEFF", StringComparison.Ordinal) ||
                    ContainsUnpairedSurrogate(PARSELINE) ||
                    ContainsUnpairedSurrogate(DELIMITER);
                // Only a single character from U+0001 to U+007F qualifies. A comma or tab does; a
                // multi-character or non-ASCII delimiter does not and goes to the
                // separator-replacement test instead.
                bool canUseNativeSeparator = DELIMITER.Length == 1 && DELIMITER[0] <= 127 && DELIMITER[0] > 0;
                // A single ASCII delimiter is passed to the reader directly; other delimiters
                // are either remapped to a one-byte separator or handled by the legacy parser.
                var csvOptions = new CsvReaderOptions
                {
                    Separator = canUseNativeSeparator ? DELIMITER[0] : (char?)null,
                    HasHeader = false,
                    SkipEmptyLines = false,
                    Mode = CHECKQUOTES ? CsvMode.Rfc4180 : CsvMode.NoEscape,
                    MalformedData = CsvMalformedDataHandling.Recover,
                    MissingField = CsvMissingFieldHandling.ReturnEmpty,
                };

                if (!parserSafe && canUseNativeSeparator)
                {
                    using (var reader = CsvReader.FromText(PARSELINE, csvOptions))
                    {
                        AddDelimitedRecord(reader, fields);
                    }
                }
                else if (!parserSafe && TryGetSeparatorReplacement(PARSELINE, DELIMITER, out char separatorReplacement))
                {
                    // The line is encoded as UTF-8 bytes so the wrapping stream can be given both
                    // the delimiter and its unused replacement character; Separator stays null in
                    // the options on this path.
                    using (var bytes = new MemoryStream(Encoding.UTF8.GetBytes(PARSELINE)))
                    using (var separators = new CsvSeparatorStream(bytes, DELIMITER, separatorReplacement, false))
                    using (var reader = CsvReader.Create(separators, csvOptions, false))
                    {
                        AddDelimitedRecord(reader, fields);
                    }
                }
                else
                {
                    // A single space delimiter, a byte order mark, or unpaired surrogates
                    // are handled by the character-based parser.
                    ParseLegacyDelimitedRecord(PARSELINE, DELIMITER, CHECKQUOTES, fields);
                }

                // Extra fields are dropped from the end, keeping the first MAXFIELDS, and zero or
                // a negative MAXFIELDS keeps all. Example, one-based with five fields and
                // MAXFIELDS 3: Count is 6, keep is 4, two entries go, and NumParseFields becomes
                // 3.
                int numParseFields = fields.Count - (oneBasedArray ? 1 : 0);
                if (MAXFIELDS > 0 && numParseFields > MAXFIELDS)
                {
                    int keep = MAXFIELDS + (oneBasedArray ? 1 : 0);
                    fields.RemoveRange(keep, fields.Count - keep);
                }
            }

            // NumParseFields never counts the placeholder, so a one-based ParseField has length
            // NumParseFields + 1. A skipped line gives 0 and an array holding only the
            // placeholder, or an empty array.
            NumParseFields = oneBasedArray ? fields.Count - 1 : fields.Count;
            ParseField = fields.ToArray();
        }

        /// <summary>
        /// Reads only the first record the reader yields and appends each of its fields with
        /// surrounding whitespace trimmed; if no record is read, nothing is appended.
        /// </summary>
        private static void AddDelimitedRecord(CsvReader csv, System.Collections.Generic.List<string> values)
        {
            if (csv.Read())
            {
                for (int i = 0; i < csv.FieldCount; i++)
                {
                    values.Add(csv.GetString(i).Trim());
                }
            }
        }

        /// <summary>
        /// Returning false sends the caller on to the character-based parser.
        /// </summary>
        private static bool TryGetSeparatorReplacement(string line, string delimiter, out char replacement)
        {
            replacement = '\0';
            // The delimiter may be at most 16 UTF-8 bytes, must not contain quotes or line
            // endings, and must not occur partially in the line. The replacement is an ASCII
            // character that appears in neither the line nor the delimiter.
            if (Encoding.UTF8.GetByteCount(delimiter) > 16 ||
                delimiter.IndexOfAny(new[] { '"', '\r', '\n' }) >= 0 ||
                HasPartialDelimiterMatch(line, delimiter))
            {
                return false;
            }

            // Candidates run upward from U+0001, skipping carriage return, line feed, double quote
            // and backslash, and the first one absent from both strings wins. If the line already
            // holds every allowed ASCII character, no replacement exists.
            for (char candidate = '\u0001'; candidate <= 127; candidate++)
            {
                if (candidate != '\r' && candidate != '\n' && candidate != '"' && candidate != '\\' &&
                    line.IndexOf(candidate) < 0 && delimiter.IndexOf(candidate) < 0)
                {
                    replacement = candidate;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the line holds two or more leading characters of the delimiter without the
        /// rest, or a delimiter prefix that runs into the end of the line. With delimiter || the
        /// line a|b gives false, a| gives true and a||b gives false; with &lt;-&gt; the line
        /// a&lt;-b gives true. A one-character delimiter is never partial.
        /// </summary>
        private static bool HasPartialDelimiterMatch(string line, string delimiter)
        {
            for (int index = 0; index < line.Length; index++)
            {
                if (line[index] != delimiter[0])
                {
                    continue;
                }

                int match = 1;
                while (match < delimiter.Length && index + match < line.Length &&
                    line[index + match] == delimiter[match])
                {
                    match++;
                }

                if (match == delimiter.Length)
                {
                    // Jumping past a full match keeps its characters from being re-examined as the
                    // start of another occurrence; the loop's own increment supplies the final
                    // step.
                    index += match - 1;
                }
                else if (match > 1 || index + match == line.Length)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A high surrogate must be followed at once by a low one, and the pair is skipped as a
        /// unit. A low surrogate on its own, or a high surrogate at the end or before any other
        /// character, counts as unpaired.
        /// </summary>
        private static bool ContainsUnpairedSurrogate(string value)
        {
            for (int index = 0; index < value.Length; index++)
            {
                if (char.IsHighSurrogate(value[index]))
                {
                    if (index + 1 == value.Length || !char.IsLowSurrogate(value[index + 1]))
                    {
                        return true;
                    }
                    index++;
                }
                else if (char.IsLowSurrogate(value[index]))
                {
                    return true;
                }
            }
            return false;
        }

        private static void ParseLegacyDelimitedRecord(string line, string delimiter, bool checkQuotes,
            System.Collections.Generic.List<string> values)
        {
            // Splits the line character by character, honouring quoted fields when requested.
            int fieldStart = 0;
            // quoteCount and badField describe only the current field and are reset at every full
            // delimiter; inQuotes is recomputed at each field's first character.
            int quoteCount = 0;
            bool badField = false;
            bool inQuotes = false;
            // While inCommitedQuotes is set, every character, including delimiters and line feeds,
            // is kept in the field without being examined.
            bool inCommitedQuotes = false;
            char previousCharacter = '\0';
            int index = 0;

            while (index < line.Length)
            {
                char character = line[index];
                bool begin = index == fieldStart;
                // Example with checkQuotes and a comma: "a,b",c opens quotes at index 0, passes
                // over the inner comma, closes at index 4, splits at index 5, and yields a,b and
                // c.
                if (checkQuotes)
                {
                    if (begin)
                    {
                        // A field is quoted only if its first character is a quote; a field with a
                        // space before its quote stays unquoted, so that quote then marks it bad.
                        inQuotes = character == '"';
                    }
                    if (inQuotes)
                    {
                        if (character == '"')
                        {
                            quoteCount++;
                            // A quote in quoted text must either close the open quotes or directly
                            // follow a quote. A doubled quote closes and reopens them, which is
                            // how escaped quotes pass; any other quote marks the field bad.
                            if (!inCommitedQuotes && !begin && previousCharacter != '"')
                            {
                                badField = true;
                            }
                            else if (!badField)
                            {
                                inCommitedQuotes = !inCommitedQuotes;
                            }
                        }
                        if (inCommitedQuotes)
                        {
                            previousCharacter = character;
                            index++;
                            continue;
                        }
                    }
                    else if (character == '"')
                    {
                        // A quote in an unquoted field marks it bad, but the field is only
                        // rejected when it is added, so scanning first continues to the next
                        // delimiter.
                        badField = true;
                    }
                }

                // Longer delimiters are matched by extending from the first character. A full
                // match closes the field; a partial match leaves those characters in the field.
                if (character == delimiter[0])
                {
                    int separatorLength = 1;
                    while (separatorLength < delimiter.Length && index + separatorLength < line.Length &&
                        line[index + separatorLength] == delimiter[separatorLength])
                    {
                        separatorLength++;
                    }

                    if (separatorLength == delimiter.Length)
                    {
                        AddLegacyField(line, fieldStart, index - fieldStart, checkQuotes,
                            badField, quoteCount, values);
                        previousCharacter = line[index + separatorLength - 1];
                        index += separatorLength;
                        fieldStart = index;
                        quoteCount = 0;
                        badField = false;

                        // A delimiter that ends the line adds a trailing empty field, so a, gives
                        // a and an empty field, and with a space delimiter a single space gives
                        // two empty fields.
                        if (index == line.Length)
                        {
                            values.Add(string.Empty);
                            return;
                        }
                        continue;
                    }

                    // A partial delimiter that reaches the end of the line also ends parsing with
                    // a trailing empty field.
                    if (index + separatorLength == line.Length)
                    {
                        AddLegacyField(line, fieldStart, line.Length - fieldStart - separatorLength,
                            checkQuotes, badField, quoteCount, values);
                        values.Add(string.Empty);
                        return;
                    }

                    // The matched prefix characters stay in the current field and scanning resumes
                    // after them.
                    previousCharacter = line[index + separatorLength - 1];
                    index += separatorLength;
                    continue;
                }

                // A line feed outside quoted text ends the record: the current field is added and
                // the rest of the line is ignored.
                if (character == '\n')
                {
                    AddLegacyField(line, fieldStart, index - fieldStart, checkQuotes,
                        badField, quoteCount, values);
                    return;
                }

                previousCharacter = character;
                index++;
            }

            // Adds the last field when scanning runs off the end of the line without a closing
            // delimiter.
            if (fieldStart < line.Length)
            {
                AddLegacyField(line, fieldStart, line.Length - fieldStart, checkQuotes,
                    badField, quoteCount, values);
            }
        }

        private static void AddLegacyField(string line, int start, int length, bool checkQuotes,
            bool badField, int quoteCount, System.Collections.Generic.List<string> values)
        {
            // A negative length is reported as InvalidDataException rather than passed to
            // Substring.
            if (length < 0)
            {
                throw new InvalidDataException("A partial delimiter extends beyond the start of the field.");
            }
            // Empty fields are added before any quote checks, so they are never rejected.
            if (length == 0)
            {
                values.Add(string.Empty);
                return;
            }

            string value = line.Substring(start, length);

            if (checkQuotes)
            {
                // A field containing quotes must begin and end with one and be longer than one
                // character; a lone quote fails because its opening quote is also its last
                // character.
                bool malformedTerminator = quoteCount > 0 &&
                    (length == 1 || value[0] != '"' || value[length - 1] != '"');
                if (badField || malformedTerminator)
                {
                    throw new InvalidDataException("A delimited field contains malformed quotes.");
                }

                if (quoteCount > 0)
                {
                    // The outer pair of quotes is removed. When more than two quotes remain, each
                    // quote makes the next character literal, so "a""b" becomes a"b.
                    value = value.Substring(1, length - 2);
                    if (quoteCount > 2)
                    {
                        var cleaned = new StringBuilder(value.Length);
                        bool escape = false;
                        foreach (char character in value)
                        {
                            if (escape)
                            {
                                cleaned.Append(character);
                                escape = false;
                                continue;
                            }
                            if (character == '"')
                            {
                                escape = true;
                                continue;
                            }
                            cleaned.Append(character);
                        }
                        value = cleaned.ToString();
                    }
                }
            }

            // Trimming comes after the quotes are removed, so spaces inside quotes are dropped
            // too, and " a " becomes a.
            values.Add(value.Trim());
        }

        #endregion Public Method Wrappers // Public wrapper methods for those functions that relate directly to legacy code
        #region Public Methods
        // Non-Legacy methods go here that conventionally live within CommonFunctions class.
     
        /// <summary>
        /// Looks up and returns the name of a single organism
        /// </summary>
        /// <param name="orgCode">The code of the organism you want to return the name of</param>
        /// <param name="currentOrganismsTable">The current organisms DataTable (assuming this is the currently-selected CALNEVIO edition/language)</param>
        /// <returns>The name of the organism</returns>
        public static string LookupOrganismDescription(string orgCode, DataTable currentOrganismsTable)
        {
            // MatchOrganism takes the Organism by ref; when it returns true its Name is returned,
            // otherwise the input is returned unchanged, so names that are not codes pass through.
            Organism org = new Organism() { Code = orgCode };
            if(CodeLookup.MatchOrganism(ref org, currentOrganismsTable)) return org.Name;

            /*Assume orgCode is not actually a codename, but already a name and leave it alone*/
            return orgCode;
       }


      /// <summary>
        /// Removes a redundant sensu lato subspecies from an organism name
       /// </summary>
       /// <param name="organismName">The name of the organism</param>
        /// <returns>The organism name</returns>
        /// <remarks>
        /// First, the function checks if the organism name contains " ss. ".
        /// If it does, it extracts the text between the first space and " ss. " and the text after " ss. ".
        /// The function then checks if these two pieces of text are the same.
        /// If they are, it means the organism is in sensu lato format and the subspecies part is removed.
        /// </remarks>

        public static string FormatOrganismName(string organismName)
        {
            // Only the first " ss. " is examined, and the text between the first space and that
            // marker must equal everything after it, compared exactly and case-sensitively. Genus
            // species ss. species gives Genus species; a different or longer subspecies text is
            // left unchanged. A null name throws at Contains.
            if (organismName.Contains(" ss. "))
            {
                int firstSpaceIndex = organismName.IndexOf(' ');
                int ssIndex = organismName.IndexOf(" ss. ");

                string firstPart = organismName.Substring(firstSpaceIndex + 1, ssIndex - firstSpaceIndex - 1);
                string otherPart = organismName.Substring(ssIndex + " ss. ".Length);

                if (firstPart == otherPart)
                {
                    return organismName.Substring(0, ssIndex); // Remove the sensu lato part of the name
                }
            }

            return organismName;
        }

        /// <summary>
        /// Converts an organism type code to a string description.
        /// </summary>
        /// <param name="organismTypeCode">The organism type code to convert.</param>
        /// <returns>The string description of the organism type code.</returns>
        public static string GetOrganismTypeDescription(string organismTypeCode)
        {
            // type starts as the input, so an unrecognised code, or null, is returned as given.
            string type = organismTypeCode;
            // Null is compared as an empty string and each Code is coalesced the same way, so a
            // null input matches any type whose Code is null or empty. Cases are tried top to
            // bottom and the first match wins.
            switch (organismTypeCode ?? "")
            {
                case var code when code == (OrganismTypeCodes.GramPositiveOrganisms.Code ?? ""):
                    // Gram-positive, gram-negative and other-organism codes take their text from
                    // resource strings; the other types use the Text of their OrganismTypeCodes
                    // entry.
                    type = TorroTec_Resources.Resources.AerobicGramPositiveBacteria;
                    break;
                case var code when code == (OrganismTypeCodes.GramNegativeOrganisms.Code ?? ""):
                    type = TorroTec_Resources.Resources.AerobicGramNegativeBacteria;
                    break;
                case var code when code == (OrganismTypeCodes.Anaerobes.Code ?? ""):
                    type = OrganismTypeCodes.Anaerobes.Text;
                    break;
                case var code when code == (OrganismTypeCodes.Mycobacteria.Code ?? ""):
                    type = OrganismTypeCodes.Mycobacteria.Text;
                    break;
                case var code when code == (OrganismTypeCodes.Fungi.Code ?? ""):
                    type = OrganismTypeCodes.Fungi.Text;
                    break;
                case var code when code == (OrganismTypeCodes.Insect.Code ?? ""):
                    type = OrganismTypeCodes.Insect.Text;
                    break;
                case var code when code == (OrganismTypeCodes.Parasites.Code ?? ""):
                    type = OrganismTypeCodes.Parasites.Text;
                    break;
                case var code when code == (OrganismTypeCodes.Virus.Code ?? ""):
                    type = OrganismTypeCodes.Virus.Text;
                    break;
                case var code when code == (OrganismTypeCodes.OtherBacteria.Code ?? ""):
                    type = OrganismTypeCodes.OtherBacteria.Text;
                    break;
                case var code when code == (OrganismTypeCodes.OtherOrganisms.Code ?? ""):
                    type = TorroTec_Resources.Resources.OtherResults;
                    break;
            }
            return type;
        }

        #endregion Public Methods
    }
}
