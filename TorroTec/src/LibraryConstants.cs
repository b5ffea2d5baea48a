/*
 * Small fixed values shared by the program and the library: the guideline codes a configuration
 * stores, the column names of the unmatched-code log, the marker for a code the user chose to
 * ignore, date format strings and text pieces. BacLinkConstants and LibraryConstants are opened
 * with `using static` by an import preset and hold nothing it needs; they stay empty so that none
 * of their names can shadow the field names it uses unqualified.
 */

namespace TorroTec
{
    /// <summary>
    /// Constants of the conversion program; opened by `using static` in an import preset.
    /// </summary>
    public static class BacLinkConstants
    {
    }

    /// <summary>
    /// Constants of the library; opened by `using static` in an import preset.
    /// </summary>
    public static class LibraryConstants
    {
    }

    /// <summary>
    /// Antibiotic guideline codes, as stored in a configuration's TestGuidelines and returned for
    /// the test guideline field. The configuration is matched by upper-casing these codes, so all
    /// are upper case.
    /// </summary>
    public static class BacLinkGuidelineCodes
    {
        /// <summary>Clinical and Laboratory Standards Institute.</summary>
        public const string CLSI = "CLSI";

        /// <summary>European Committee on Antimicrobial Susceptibility Testing.</summary>
        public const string EUCAST = "EUCAST";

        /// <summary>Comité de l'antibiogramme de la Société Française de Microbiologie.</summary>
        public const string CA_SFM = "CA-SFM";

        /// <summary>Any other guideline.</summary>
        public const string Other = "OTHER";

        /// <summary>Several guidelines in one file, each row naming its own.</summary>
        public const string Multiple = "MULTIPLE";
    }

    /// <summary>
    /// Column names of the unmatched-code log table, and the column header under which the log
    /// files antibiotic codes and antibiotic results, which have no field of their own.
    /// </summary>
    public static class BacLinkNewCodeColumnNames
    {
        /// <summary>Field (column header) the code was found in.</summary>
        public const string ColumnHeader = "ColumnHeader";

        /// <summary>English name of that field.</summary>
        public const string FieldNameEnglish = "FieldNameEnglish";

        /// <summary>The unmatched code.</summary>
        public const string Code = "Code";

        /// <summary>Isolates with the code over all conversions.</summary>
        public const string NumberOfIsolates = "NumberOfIsolates";

        /// <summary>Isolates with the code in the latest conversion.</summary>
        public const string NumberOfIsolatesForRun = "NumberOfIsolatesForRun";

        /// <summary>Identification numbers of the patients with the code.</summary>
        public const string PatientIDs = "PatientIDs";

        /// <summary>Numbers of the specimens with the code.</summary>
        public const string SpecimenNumbers = "SpecimenNumbers";

        /// <summary>Laboratory code.</summary>
        public const string LabCode = "LabCode";

        /// <summary>Identifier of the conversion that last saw the code.</summary>
        public const string RunID = "RunID";

        /// <summary>Column header logged for antibiotic codes.</summary>
        public const string Antibiotic = "ANTIBIOTIC";

        /// <summary>Column header logged for antibiotic results.</summary>
        public const string AntibioticResult = "ANTIBIOTIC RESULT";
    }

    /// <summary>
    /// Values with a fixed meaning in code lists and dictionaries.
    /// </summary>
    public static class CodeListConstants
    {
        /// <summary>
        /// Code given to a local code the user chose to ignore: the lookup treats it as found and
        /// then writes nothing. It is longer than any real code, so it is never cut to a code's
        /// length.
        /// </summary>
        public const string IgnoredCode = "<IGNORE>";
    }

    /// <summary>
    /// Date format strings.
    /// </summary>
    public static class DateFormatStrings
    {
        /// <summary>
        /// Format dates are shown in where the user can edit them; year first, so the text reads
        /// back as the same date in any culture.
        /// </summary>
        public const string g_DefaultDateFormatText = "yyyy-MM-dd";

        /// <summary>Date with the month as three letters, for messages, e.g. 05-Mar-2021.</summary>
        public const string ThreeLetterMonth = "dd-MMM-yyyy";

        /// <summary>
        /// Year, month and day as eight digits, e.g. 20210305; the form workbook and database
        /// dates are read in, and the date put for [DATE] in an input file name.
        /// </summary>
        public const string YearMonthDayFormat = "yyyyMMdd";
    }

    /// <summary>
    /// Text pieces.
    /// </summary>
    public static class TextConstants
    {
        /// <summary>Separator between the parts of a window title.</summary>
        public const string HyphenSpacer = " - ";
    }

    /// <summary>
    /// Opened by `using static` in the import routines; nothing of it is used.
    /// </summary>
    public static class CrossReferenceFiles
    {
    }

    /// <summary>
    /// Opened by `using static` in the import routines; nothing of it is used.
    /// </summary>
    public static class ExpectedResultsRoutines
    {
    }

    /// <summary>
    /// Opened by `using static` in the import routines; nothing of it is used.
    /// </summary>
    public static class templates
    {
    }

    /// <summary>
    /// Opened by `using static` in the import routines; nothing of it is used.
    /// </summary>
    public static class testTableRoutines
    {
    }
}
