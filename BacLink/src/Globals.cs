/*
 * Holds process-wide static state for a conversion: a session identifier, the registry of
 * temporary files, the application folders, the loaded configuration, code lists and tables, and
 * cancel flags. Temporary file names are built from SessionID and the software title. Each read of
 * those properties registers the name in TempFiles through FileHelper.AddTempFile, together with
 * TemporaryFilesPath, so that path should be set before they are read. The folder properties
 * append a subfolder to ApplicationPath and pass the result through MainModule.UsePath, so
 * ApplicationPath must be assigned first and end with a backslash.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using TorroTec;
using TorroTec.Properties;

namespace BacLink
{
    internal class Globals
    {
        #region Update Code

        /// <summary>
        /// Created once when the class is first used, and the private setter keeps it fixed for the
        /// process, so every temporary file name in one run shares this prefix.
        /// </summary>
        public static string SessionID { get; private set; } = Guid.NewGuid().ToString();
        /// <summary>
        /// Unlike SessionID, this one can be replaced by callers; it starts as a new GUID for each
        /// process.
        /// </summary>
        public static System.Guid CurrentConversionID { get; set; } = Guid.NewGuid();
        /// <summary>
        /// Keys compare case-insensitively, so two names that differ only in letter case count as
        /// one entry.
        /// </summary>
        public static Dictionary<string, bool> TempFiles = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);

        public static string BacLinkSqlSessionTempFile
        {
            get
            {
                // For a session id of <id> this gives <id>_ followed by the title and .sqlite. The
                // name is registered again on every read of the property.
                string ordfile = string.Format("{0}_{1}.sqlite", SessionID, Resources.NonTranslatedResources.BacLink_SoftwareTitle);
                FileHelper.AddTempFile(ordfile, TempFiles, TemporaryFilesPath, null, false);
                return ordfile;
            }
        }

        public static string ValidEntriesTempFile
        {
            get
            {
                // Uses the same naming as the session database but ends in .Codes.tmp. The last
                // argument to AddTempFile is true here, where the database passes false.
                string ordfile = string.Format("{0}_{1}.Codes.tmp", SessionID, Resources.NonTranslatedResources.BacLink_SoftwareTitle);
                FileHelper.AddTempFile(ordfile, TempFiles, TemporaryFilesPath, null, true);
                return ordfile;
            }
        }

        public static string BaclinkLogFileName
        {
            get
            {
                // Unlike the temporary files, the log names carry no SessionID, so every run uses
                // the same log file names.
                return string.Format("{0}Log.txt", Resources.NonTranslatedResources.BacLink_SoftwareTitle);
            }
        }

        public static string BacLinkLogSQLiteFileName
        {
            get
            {
                return string.Format("{0}Log.sqlite", Resources.NonTranslatedResources.BacLink_SoftwareTitle);
            }
        }

        #endregion

        /// <summary>
        /// This flag is set by BaseModule if there are 2-byte language codes.
        /// </summary>
        public static bool DoubleByteSystem;

        // BacLink Modes
        public static bool BatchMode;

        public static string ConfigurationStatus;
        public static bool ConversionProgressLoadCompleted;

        public static bool InputDatesDefineRange;
        public static string InputDatesRangeDisplay;
        public static DateTime InputDataStartDate;
        public static DateTime InputDataEndDate;
        public static Type_BacLinkConfiguration BaclinkConfig;

        // CALNEVIO constants
        public static Type_ImportExportFields[] BacLinkFields;

        public static Type_ImportAntibioticFields[] ImportFileDrugs;
        public static Type_StandardFields FieldNumber;
        public static Type_Specimen[] CalnevioSpecimens;
        public static List<List<int>> SpecimenTypeNumberListPositions;
        public static Type_Organism[] CalnevioOrganisms;

        // Conversion status
        public static bool SystemCancelConversion;

        public static bool UserCancelConversion;
        public static bool UserHasDefinedCode;

        // checks if the ims (import) data file has the department provided field
        public static bool CurrentDataFileHasDepartmentField;
        public static bool CurrentDataFileHasLocationTypeField;

        // Radar special variables
        public static DictionaryInfo MasterOrganismDictionary;

        public static DictionaryInfo MasterSpecimenDictionary;
        public static DictionaryInfo MasterAntibioticDictionary;

        // Instant mode
        public static Criteria[] Criteria;

        public static string[] IncludeExclude;

        // One empty slot until the criteria form loads the location dictionary, so the location,
        // department and institution lists read as empty.
        public static Type_Locations[] Locations = new Type_Locations[1];
        public static Type_NHSNLocations[] NHSNLocationTypes;

        public static string[] Departments = new string[1];
        public static string[] Institutions = new string[1];

        public static DataTable AntibioticsTable;
        public static DataTable CountriesTable;
        public static DataTable FieldListTable;
        public static DataTable DistinctModulesTable;
        public static DataTable OrganismsTable;

        public static string TemporaryFilesPath;    // Directory for temporary database, standard and antibiotic files.
        public static string ApplicationDataPath
        {
            get
            {
                // With ApplicationPath set to D:\App\ this gives D:\App\Data\ before UsePath. If
                // ApplicationPath is null, string concatenation yields just Data\.
                string dataPath = ApplicationPath + @"Data\";
                // The local is passed by ref, and callers get the value that UsePath returns, not
                // the local.
                return MainModule.UsePath(ref dataPath);
            }
        }
        public static string ApplicationCodePath { get; set; }

        public static string ApplicationLanguagePath
        {
            get
            {
                string languagePath = ApplicationPath + @"Language\";
                return MainModule.UsePath(ref languagePath);
            }
        }
        public static string ApplicationPath { get; set; }

        public static string ApplicationMachinePath
        {
            get
            {
                string machinePath = ApplicationPath + @"Machines\";
                return MainModule.UsePath(ref machinePath);
            }
        }
        public static string OutputFileName;

        public static readonly int NumberOfBytesInNewline = 2;
        /// <summary>
        /// A single stopwatch shared by the whole process; a new Stopwatch starts out stopped at
        /// zero.
        /// </summary>
        public static Stopwatch ConversionTimer = new Stopwatch();
        internal static Specimen[] s_specimens;
    }
}
