/*
 * The configuration of a laboratory's conversion: country and laboratory, the input and output
 * files (Type_ImportFileStructure), the four code dictionaries, the guideline and sex codes used
 * in the laboratory's data, and the conversion options. Both types are value types: the program
 * keeps one in a static field that is never constructed, and passes it and its members by ref.
 */
using System.Collections.Generic;

namespace TorroTec
{
    /// <summary>
    /// The whole configuration of one laboratory's conversion.
    /// </summary>
    public struct Type_BacLinkConfiguration
    {
        private HashSet<string> _clsiGuidelineCodes;
        private HashSet<string> _eucastGuidelineCodes;
        private HashSet<string> _sfmGuidelineCodes;
        private HashSet<string> _ignoredGuidelineCodes;

        /// <summary>The folder of the configuration file, ending with a directory separator.</summary>
        public string ConfigurationFilePath;

        /// <summary>The name of the configuration file.</summary>
        public string ConfigurationFileName;

        /// <summary>The three-letter country code, upper case.</summary>
        public string CountryCode;

        /// <summary>The laboratory code, upper case.</summary>
        public string LaboratoryCode;

        /// <summary>The laboratory name.</summary>
        public string LaboratoryName;

        /// <summary>True when the laboratory reports to NHSN, so location dictionaries carry the NHSN columns.</summary>
        public bool NhsnLaboratory;

        /// <summary>The input file and its layout.</summary>
        public Type_ImportFileStructure ImportFile;

        /// <summary>The output file.</summary>
        public Type_ImportFileStructure ExportFile;

        /// <summary>The dictionary of the laboratory's location codes.</summary>
        public DictionaryInfo LocationDictionary;

        /// <summary>The dictionary of the laboratory's specimen codes.</summary>
        public DictionaryInfo SpecimenDictionary;

        /// <summary>The dictionary of the laboratory's organism codes.</summary>
        public DictionaryInfo OrganismDictionary;

        /// <summary>The dictionary of the laboratory's antibiotic codes.</summary>
        public DictionaryInfo AntibioticDictionary;

        /// <summary>True when antibiotic names are translated through the antibiotic dictionary.</summary>
        public bool UseAntibioticDictionary;

        /// <summary>The code page in which the dictionary files are read and written.</summary>
        public int DictionaryFileCodePage;

        /// <summary>The full path of a field list file whose fields are offered beside the standard ones.</summary>
        public string SupplementalDataFieldList;

        /// <summary>True when a disk zone of 0 is read as the disk's own diameter (6 mm) rather than as no result.</summary>
        public bool DiskZeroIsSixMM;

        /// <summary>True when a row naming an antibiotic already stored for the current isolate starts a new isolate.</summary>
        public bool IfRepeatAntibioticThenNewIsolate;

        /// <summary>The laboratory's codes for male.</summary>
        public string MaleCodes;

        /// <summary>The laboratory's codes for female.</summary>
        public string FemaleCodes;

        /// <summary>The laboratory's codes for another sex.</summary>
        public string OtherSexCodes;

        /// <summary>The laboratory's codes for an unknown sex.</summary>
        public string UnknownSexCodes;

        /// <summary>The laboratory's sex codes to ignore.</summary>
        public string IgnoredSexCodes;

        /// <summary>The laboratory's codes for a positive result of a yes/no test (beta-lactamase, ESBL and the like).</summary>
        public string BetaPositiveCodes;

        /// <summary>The laboratory's codes for a negative result of a yes/no test.</summary>
        public string BetaNegativeCodes;

        /// <summary>The codes that mark a CLSI result in the laboratory's data; an empty set until filled.</summary>
        public HashSet<string> CLSI_GuidelineCodes
        {
            get { return _clsiGuidelineCodes ??= new HashSet<string>(); }
            set { _clsiGuidelineCodes = value; }
        }

        /// <summary>The codes that mark a EUCAST result in the laboratory's data; an empty set until filled.</summary>
        public HashSet<string> EUCAST_GuidelineCodes
        {
            get { return _eucastGuidelineCodes ??= new HashSet<string>(); }
            set { _eucastGuidelineCodes = value; }
        }

        /// <summary>The codes that mark a CA-SFM result in the laboratory's data; an empty set until filled.</summary>
        public HashSet<string> SFM_GuidelineCodes
        {
            get { return _sfmGuidelineCodes ??= new HashSet<string>(); }
            set { _sfmGuidelineCodes = value; }
        }

        /// <summary>The guideline codes whose results are left out; an empty set until filled.</summary>
        public HashSet<string> Ignored_GuidelineCodes
        {
            get { return _ignoredGuidelineCodes ??= new HashSet<string>(); }
            set { _ignoredGuidelineCodes = value; }
        }
    }

    /// <summary>
    /// An input or output file: where it is, its format and layout, and what its antibiotic results
    /// look like.
    /// </summary>
    public struct Type_ImportFileStructure
    {
        /// <summary>The file format, an upper-case key of BacLinkInputFileFormats.</summary>
        public string FileFormat;

        /// <summary>The folder of the file, ending with a directory separator.</summary>
        public string DataFileLocation;

        /// <summary>The file name, or a pattern such as "*.txt".</summary>
        public string DataFileName;

        /// <summary>The table or sheet read from a database or workbook.</summary>
        public string DataTableName;

        /// <summary>The character set kind of a text file: one of EncodingHelper.FileTypes.</summary>
        public string FileOrigin;

        /// <summary>The code page of a text file.</summary>
        public int CodePage;

        /// <summary>The separator of a delimited file; empty for other formats.</summary>
        public string FieldDelimiter;

        /// <summary>True when the first line holds the column names.</summary>
        public bool Header;

        /// <summary>True when each line holds a whole isolate, rather than one result per line.</summary>
        public bool SingleRows;

        /// <summary>True when the antibiotics are named in each record rather than by fixed columns.</summary>
        public bool VariableSequence;

        /// <summary>True when one line holds results of several test methods.</summary>
        public bool MultipleMethodsPerLine;

        /// <summary>True when the file holds antibiotic results.</summary>
        public bool HasAntibioticResults;

        /// <summary>The test methods used: [0] disk diffusion, [1] MIC, [2] E-test. Created by Initialize.</summary>
        public bool[] MethodTested;

        /// <summary>The guideline code of the results, or the code for several guidelines.</summary>
        public string TestGuidelines;

        /// <summary>The first column read from a worksheet, such as "A".</summary>
        public string ExcelStartColumn;

        /// <summary>The first row read from a worksheet.</summary>
        public int ExcelStartRow;

        /// <summary>True for a laboratory-system format whose layout is built in.</summary>
        public bool Proprietary;

        /// <summary>True for a built-in format whose layout cannot be changed.</summary>
        public bool ProprietaryFixed;

        /// <summary>True when an isolate is kept if it meets any one filter, rather than all of them.</summary>
        public bool FilterOrCriteria;

        /// <summary>
        /// Creates the MethodTested array with all three methods cleared. The other members are left
        /// as they are.
        /// </summary>
        public void Initialize()
        {
            MethodTested = new bool[3];
        }
    }
}
