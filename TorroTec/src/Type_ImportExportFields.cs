/*
 * The field table of a conversion. Each Type_ImportExportFields entry pairs how a field is read
 * from the laboratory file (Type_ImportNormalFields, with its date layout in Type_ImportDate) with
 * the output column it is written to (a DataField). Type_ImportAntibioticFields maps the columns
 * of one antibiotic result. All are value types, filled member by member in one-based arrays.
 */
using System;

namespace TorroTec
{
    /// <summary>
    /// One field of the conversion: the import side and the export side.
    /// </summary>
    public struct Type_ImportExportFields
    {
        /// <summary>How the field is read from the input file and the values of the current record.</summary>
        public Type_ImportNormalFields ImportField;

        /// <summary>The output column the field is written to.</summary>
        public DataField ExportField;
    }

    /// <summary>
    /// The import side of a field: where its value is found in the input and the value being
    /// processed for the current record.
    /// </summary>
    public struct Type_ImportNormalFields
    {
        /// <summary>The column name (or header) of the field in the input file.</summary>
        public string LocalFieldName;

        /// <summary>The column number of the field in the input file; 0 or less when not found.</summary>
        public int LocalFieldNumber;

        /// <summary>The name of a second input column joined to the first.</summary>
        public string LocalFieldTwoName;

        /// <summary>The column number of the second input column.</summary>
        public int LocalFieldTwoNumber;

        /// <summary>The name of a third input column joined to the first.</summary>
        public string LocalFieldThreeName;

        /// <summary>The column number of the third input column.</summary>
        public int LocalFieldThreeNumber;

        /// <summary>The start position of the field in a fixed-width line.</summary>
        public int LocalStartPosition;

        /// <summary>The length of the field in a fixed-width line.</summary>
        public int LocalFieldLength;

        /// <summary>A value used for every record when the input has no column for the field.</summary>
        public string LocalFixedValue;

        /// <summary>The English description of the field.</summary>
        public string CalnevioDescription;

        /// <summary>True when the field is shown in the sample isolate display.</summary>
        public bool IncludeInDisplay;

        /// <summary>True when the field is written to the output.</summary>
        public bool IncludeInExport;

        /// <summary>The date layout of a DATE field.</summary>
        public Type_ImportDate DateField;

        /// <summary>The value read from the input for the current record.</summary>
        public string CurrentLocalValue;

        /// <summary>The converted text value of the current record.</summary>
        public string CurrentCalnevioText;

        /// <summary>The converted date value of the current record.</summary>
        public DateTime CurrentCalnevioDate;

        /// <summary>The converted yes/no value of the current record.</summary>
        public bool CurrentCalnevioBoolean;
    }

    /// <summary>
    /// The layout of a date pattern such as "DD/MM/YYYY" or "YYYYMMDD", as worked out by
    /// ImportRoutines.DefineDateFormat.
    /// </summary>
    public struct Type_ImportDate
    {
        /// <summary>The pattern as the user gave it.</summary>
        public string DateFormat;

        /// <summary>The separator between the parts; empty when the parts are fixed-width.</summary>
        public string DateDelimiter;

        /// <summary>The position of the day: a part number with a delimiter, else a character offset.</summary>
        public int DayPosition;

        /// <summary>The position of the month, counted like DayPosition.</summary>
        public int MonthPosition;

        /// <summary>The position of the year, counted like DayPosition.</summary>
        public int YearPosition;

        /// <summary>True when a fixed-width year has four digits.</summary>
        public bool HasCentury;

        /// <summary>True when two-digit years are taken as recent years.</summary>
        public bool RecentYears;

        /// <summary>True when the pattern could be understood.</summary>
        public bool ValidFormat;

        /// <summary>
        /// Clears every member, so that a layout worked out from an earlier pattern leaves nothing
        /// behind.
        /// </summary>
        public void Initialize()
        {
            this = default(Type_ImportDate);
        }
    }

    /// <summary>
    /// Where the name, result and qualitative result of one antibiotic are found in the input,
    /// and the standard drug code they stand for.
    /// </summary>
    public struct Type_ImportAntibioticFields
    {
        /// <summary>The column holding the drug name (or, for fixed columns, the result column's name).</summary>
        public string DrugNameField;

        /// <summary>The column number of the drug name.</summary>
        public int DrugNameFieldNumber;

        /// <summary>The start position of the drug name in a fixed-width line.</summary>
        public int DrugNameStartPosition;

        /// <summary>The length of the drug name in a fixed-width line.</summary>
        public int DrugNameLength;

        /// <summary>A second column joined to the drug name.</summary>
        public string DrugNameTwoField;

        /// <summary>The column number of the second drug name column.</summary>
        public int DrugNameTwoFieldNumber;

        /// <summary>A third column joined to the drug name.</summary>
        public string DrugNameThreeField;

        /// <summary>The column number of the third drug name column.</summary>
        public int DrugNameThreeFieldNumber;

        /// <summary>The column holding the measured result (zone or MIC).</summary>
        public string DrugResultField;

        /// <summary>The column number of the result.</summary>
        public int DrugResultFieldNumber;

        /// <summary>The start position of the result in a fixed-width line.</summary>
        public int DrugResultStartPosition;

        /// <summary>The length of the result in a fixed-width line.</summary>
        public int DrugResultLength;

        /// <summary>The column holding the qualitative result (S, I, R).</summary>
        public string DrugQualResultField;

        /// <summary>The column number of the qualitative result.</summary>
        public int DrugQualResultFieldNumber;

        /// <summary>The start position of the qualitative result in a fixed-width line.</summary>
        public int DrugQualResultStartPosition;

        /// <summary>The length of the qualitative result in a fixed-width line.</summary>
        public int DrugQualResultLength;

        /// <summary>The column holding the MIC modifier (such as "&lt;=").</summary>
        public string DrugMicModifierFieldName;

        /// <summary>The column number of the MIC modifier.</summary>
        public int DrugMicModifierFieldNumber;

        /// <summary>The start position of the MIC modifier in a fixed-width line.</summary>
        public int DrugMicModifierStartPosition;

        /// <summary>The length of the MIC modifier in a fixed-width line.</summary>
        public int DrugMicModifierLength;

        /// <summary>The standard drug code.</summary>
        public string DrugCalnevioCode;

        /// <summary>The disk potency of the drug.</summary>
        public string DrugCalnevioPotency;

        /// <summary>The test method: 0 disk diffusion, 1 MIC, 2 E-test; -1 when not set.</summary>
        public int DrugTestMethod;
    }
}
