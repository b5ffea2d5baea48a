/*
 * The rest of Misc: the five-argument form of ParseDelimitedLine that the program calls, either
 * positionally or with the flag named qualifiersPresent, with no field limit and a one-based
 * result.
 */
namespace TorroTec
{
    public static partial class Misc
    {
        /// <summary>
        /// Parses a delimited line into a one-based array of all its fields, as
        /// <see cref="ParseDelimitedLine(string, string, bool, ref int, ref string[], int, bool)"/>
        /// does with MAXFIELDS 0.
        /// </summary>
        /// <param name="PARSELINE">The line of text to parse.</param>
        /// <param name="DELIMITER">The field delimiter.</param>
        /// <param name="qualifiersPresent">If true, fields may be enclosed in double quotes.</param>
        /// <param name="NumParseFields">Set to the number of parsed fields.</param>
        /// <param name="ParseField">Set to the parsed fields, from index 1.</param>
        public static void ParseDelimitedLine(string PARSELINE, string DELIMITER, bool qualifiersPresent, ref int NumParseFields, ref string[] ParseField)
        {
            ParseDelimitedLine(PARSELINE, DELIMITER, qualifiersPresent, ref NumParseFields, ref ParseField, 0, true);
        }
    }
}
