/*
 * Describes a code list or code dictionary file (where it is, its format and delimiter, and which
 * of its columns hold which values) and one entry read from such a file. Both are value types:
 * callers keep them inside other structures, fill fresh array elements member by member and copy
 * them by assignment.
 */
namespace TorroTec
{
    /// <summary>
    /// The settings of one code list or code dictionary: the file, its layout, and the field that
    /// it serves.
    /// </summary>
    public struct DictionaryInfo
    {
        /// <summary>The list kind: "FILE" for an external file, "TABLE" for an inline table, empty for none.</summary>
        public string DictListType;

        /// <summary>The file format, one of the DictionaryFileFormats values.</summary>
        public string DictFileFormat;

        /// <summary>The folder of the file, ending with a directory separator.</summary>
        public string DictFilePath;

        /// <summary>The name of the file.</summary>
        public string DictFileName;

        /// <summary>The name stem from which a laboratory's own file name is built.</summary>
        public string DictFileNameBase;

        /// <summary>The version letter of the file layout.</summary>
        public string DictVersion;

        /// <summary>The character that separates the columns of a text file.</summary>
        public char DictFieldDelimiter;

        /// <summary>The number of columns of the file.</summary>
        public int DictNumFields;

        /// <summary>The output field name that the list or dictionary serves.</summary>
        public string DictFieldName;

        /// <summary>The index of that field in the field table.</summary>
        public int DictFieldNumber;

        /// <summary>The column name holding the local code.</summary>
        public string DictFieldNameLocalCode;

        /// <summary>The column name holding the standard code.</summary>
        public string DictFieldNameCalnevioCode;

        /// <summary>The longest standard code the column must hold.</summary>
        public long DictFieldNameCalnevioCodeMaxLength;

        /// <summary>The column name holding the description.</summary>
        public string DictFieldNameDescription;

        /// <summary>The column number of the local code.</summary>
        public int DictFieldNumLocalCode;

        /// <summary>The column number of the description.</summary>
        public int DictFieldNumDescription;

        /// <summary>The column number of the standard code.</summary>
        public int DictFieldNumCalnevioCode;

        /// <summary>The column number of the institution code (location dictionaries).</summary>
        public int DictFieldNumCalnevioInstitutionCode;

        /// <summary>The column number of the department code (location dictionaries).</summary>
        public int DictFieldNumCalnevioDepartmentCode;

        /// <summary>The column number of the location type (location dictionaries).</summary>
        public int DictFieldNumCalnevioLocationType;

        /// <summary>The column number of the organism flags (organism dictionaries).</summary>
        public int DictFieldNumCalnevioOrganismFlag;

        /// <summary>The column number of the specimen type number (specimen dictionaries).</summary>
        public int DictFieldNumCalnevioSpecimenTypeNumber;

        /// <summary>The column number of the NHSN location code (location dictionaries).</summary>
        public int DictFieldNumNhsnLocationCode;

        /// <summary>The column number of the NHSN location flag (location dictionaries).</summary>
        public int DictFieldNumNhsnLocationSave;
    }

    /// <summary>
    /// One entry of a code list or code dictionary: a local code, its standard code and
    /// description, and the extra columns that location, specimen, organism and antibiotic
    /// dictionaries carry.
    /// </summary>
    public struct DictionaryInfoEntry
    {
        /// <summary>The local code.</summary>
        public string DictLocalCode;

        /// <summary>The standard code that the local code stands for.</summary>
        public string DictCalnevioCode;

        /// <summary>The description of the code.</summary>
        public string DictFullText;

        /// <summary>The institution code of a location.</summary>
        public string DictCalnevioInstitutionCode;

        /// <summary>The department code of a location.</summary>
        public string DictCalnevioDepartmentCode;

        /// <summary>The location type of a location.</summary>
        public string DictCalnevioLocationType;

        /// <summary>The specimen type number of a specimen.</summary>
        public string DictCalnevioSpecimenNumber;

        /// <summary>The organism type of an organism.</summary>
        public string DictCalnevioOrganismType;

        /// <summary>The flags (MRSA, ESBL and the like) set for an organism.</summary>
        public string DictCalnevioOrganismFlags;

        /// <summary>The standard name of an antibiotic.</summary>
        public string DictCalnevioAntibioticName;

        /// <summary>The disk potency of an antibiotic.</summary>
        public string DictCalnevioDiskPotency;
    }
}
