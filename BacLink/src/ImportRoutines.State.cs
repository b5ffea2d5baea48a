/*
 * The shared state of a conversion: the constants of the session table, the events a running
 * conversion raises, the dictionaries and code lists it matches local codes against, the
 * antibiotic results of the isolate being built, the unmatched-code tallies and the run counters.
 * ImportMain fills the dictionaries and resets the counters; PrepareConversionState, run once per
 * conversion when the first isolate is initialised, fills the code lists from the configuration.
 * The arrays follow the program's one-based convention (slot 0 unused) unless a comment says
 * otherwise.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using TorroTec;

namespace BacLink
{
    static partial class ImportRoutines
    {
        #region Constants

        /// <summary>
        /// The table of the session database that holds the converted isolates until they are
        /// copied to the output file.
        /// </summary>
        private const string TempOutputTableName = "ExportFile";

        /// <summary>
        /// The most entries read from an organism dictionary; other dictionaries are read up to
        /// 100000 entries.
        /// </summary>
        private const int g_NumOrgMax = 200000;

        /// <summary>
        /// The most antibiotic results one isolate can collect before further results are dropped.
        /// </summary>
        private const int MaximumAntibioticResultsPerIsolate = 500;

        /// <summary>
        /// The antibiotic columns ABX1 to ABX105 of the session table; slot n of the export results
        /// is written to column ABXn.
        /// </summary>
        private const int NumberOfExportAntibiotics = 105;

        #endregion

        #region Events

        /// <summary>Shows the first converted isolate with its local and converted values.</summary>
        public static event ConversionInitialIsolateDisplayEventHandler ConversionInitialIsolateDisplay;

        /// <summary>A line of text for the conversion log.</summary>
        public static event ConversionMessageEventHandler ConversionMessage;

        /// <summary>The share of the input read so far, in percent.</summary>
        public static event ConversionProgressUpdateEventHandler ConversionProgressUpdate;

        /// <summary>The number of isolates written so far.</summary>
        public static event ConversionRowCountUpdateEventHandler ConversionRowCountUpdate;

        /// <summary>Asks the progress display to show the wait cursor while the output is written.</summary>
        public static event ConversionShowWaitCursorEventHandler ConversionShowWaitCursor;

        /// <summary>A local code that matched nothing, with the specimen and patient it came with.</summary>
        public static event NewCodeEventHandler NewCode;

        #endregion

        #region Run state

        /// <summary>
        /// The process exit code of a batch run: 0 by default, 1 after an error, 3 when another
        /// process writes the same output, 4 after an unhandled lock failure.
        /// </summary>
        internal static int s_gBatchModeExitCode;

        /// <summary>The isolates written to the session table in the current conversion.</summary>
        private static long s_importedIsolateCount;

        /// <summary>The isolate criteria of the current conversion, copied from Globals.Criteria.</summary>
        private static Criteria[] s_importCriteria = new Criteria[1];

        /// <summary>The age range of the first Age criterion, in years; every age passes by default.</summary>
        private static float s_ageStartValue = 0f;

        /// <summary>The upper end of the age range, in years.</summary>
        private static float s_ageEndValue = 150f;

        /// <summary>The patient number of the isolate being converted, for messages and the unmatched-code log.</summary>
        private static string s_currentPatientNumber = string.Empty;

        /// <summary>The specimen number of the isolate being converted.</summary>
        private static string s_currentSpecimenNumber = string.Empty;

        /// <summary>The number of test methods (disk, MIC, E-test) the configuration marks as used.</summary>
        private static int s_numTestMethods;

        /// <summary>The data year taken from an InFARM file name, or empty.</summary>
        private static string s_inFARMDataYearOverride = string.Empty;

        /// <summary>The representativeness taken from an InFARM file name, or empty.</summary>
        private static string s_inFARMDataRepresentativenessOverride = string.Empty;

        /// <summary>The surveillance programme taken from an InFARM file name, or empty.</summary>
        private static string s_inFARMSurveillanceProgramOverride = string.Empty;

        /// <summary>The fields of the first isolate (field name, local value, converted value).</summary>
        private static DataTable s_conversionSampleDataTable;

        /// <summary>The antibiotic results of the first isolate, three to a row.</summary>
        private static DataTable s_conversionSampleAntibioticDataTable;

        /// <summary>The conversion whose code lists PrepareConversionState last filled.</summary>
        private static Guid s_preparedConversionID = Guid.Empty;

        #endregion

        #region Antibiotic results

        /// <summary>
        /// The antibiotic results read for the isolate being built, in the order read; slot 0 is
        /// unused and the caller keeps the count of filled slots.
        /// </summary>
        private static Type_AntibioticResults[] s_importAntibioticResults = new Type_AntibioticResults[MaximumAntibioticResultsPerIsolate + 1];

        /// <summary>
        /// One slot per antibiotic column of the conversion, in the order the codes were first
        /// met: slot n holds the complete drug code of column ABXn and the isolate's result for it.
        /// Slot 0 takes results that name no antibiotic and is never written.
        /// </summary>
        private static Type_AntibioticResults[] s_exportAntibioticResults = new Type_AntibioticResults[1];

        #endregion

        #region Dictionaries

        /// <summary>The laboratory's location dictionary.</summary>
        private static DictionaryInfoEntry[] s_wardDictionaryEntries = new DictionaryInfoEntry[1];

        /// <summary>The laboratory's specimen dictionary.</summary>
        private static DictionaryInfoEntry[] s_specimenDictionaryEntries = new DictionaryInfoEntry[1];

        /// <summary>The laboratory's organism dictionary.</summary>
        private static DictionaryInfoEntry[] s_organismDictionaryEntries = new DictionaryInfoEntry[1];

        /// <summary>The laboratory's antibiotic dictionary.</summary>
        private static DictionaryInfoEntry[] s_antibioticDictionaryEntries = new DictionaryInfoEntry[1];

        /// <summary>The master specimen dictionary shipped in the Machines folder.</summary>
        private static DictionaryInfoEntry[] s_masterSpecimenDictionaryEntries = new DictionaryInfoEntry[1];

        /// <summary>The master organism dictionary, followed by every standard organism name.</summary>
        private static DictionaryInfoEntry[] s_masterOrganismDictionaryEntries = new DictionaryInfoEntry[1];

        /// <summary>The master antibiotic dictionary of the configured guidelines.</summary>
        private static DictionaryInfoEntry[] s_masterAntibioticDictionaryEntries = new DictionaryInfoEntry[1];

        /// <summary>Specimen codes matched in the master dictionary, saved to the local dictionary at the end.</summary>
        private static DictionaryInfoEntry[] s_newSpecimensFromMasterDictionary = new DictionaryInfoEntry[1];

        /// <summary>Organism codes matched in the master dictionary, saved to the local dictionary at the end.</summary>
        private static DictionaryInfoEntry[] s_newOrganismsFromMasterDictionary = new DictionaryInfoEntry[1];

        /// <summary>Antibiotic codes matched in the master dictionary, saved to the local dictionary at the end.</summary>
        private static DictionaryInfoEntry[] s_newAntibioticsFromMasterDictionary = new DictionaryInfoEntry[1];

        /// <summary>Master organism code to its index in the master organism array; built on first use.</summary>
        private static Dictionary<string, int> MasterOrganismLookup;

        /// <summary>Master specimen code to its index in the master specimen array; built on first use.</summary>
        private static Dictionary<string, int> MasterSpecimenTypeLookup;

        /// <summary>Master antibiotic code to its index in the master antibiotic array; built on first use.</summary>
        private static Dictionary<string, int> MasterAntibioticLookup;

        /// <summary>
        /// The code dictionary of each field that has one (table or file), by the field's database
        /// name: local code (any letter case) to its dictionary entry.
        /// </summary>
        private static Dictionary<string, Dictionary<string, DictionaryInfoEntry>> s_codeDictionaries =
            new Dictionary<string, Dictionary<string, DictionaryInfoEntry>>(StringComparer.OrdinalIgnoreCase);

        #endregion

        #region Unmatched codes

        /// <summary>
        /// The unmatched codes of each field number, plus two slots after the last field for
        /// antibiotic codes and antibiotic results; each list is one-based.
        /// </summary>
        private static string[][] s_unmatchedCodesAllFields = Array.Empty<string[]>();

        /// <summary>The number of isolates with each unmatched code, aligned with s_unmatchedCodesAllFields.</summary>
        private static int[][] s_unmatchedCodesAllFieldsNumberOfIsolates = Array.Empty<int[]>();

        /// <summary>Up to three example patient numbers of each unmatched code.</summary>
        private static string[][] s_unmatchedCodesAllFieldsPatientNumbers = Array.Empty<string[]>();

        /// <summary>Up to three example specimen numbers of each unmatched code.</summary>
        private static string[][] s_unmatchedCodesAllFieldsSpecimenNumbers = Array.Empty<string[]>();

        #endregion

        #region Code lists

        // The sex, yes/no test and test method lists are one-based; the interpretation lists are
        // searched from index 0.

        private static string[] s_maleCodes = new string[1];
        private static string[] s_femaleCodes = new string[1];
        private static string[] s_otherSexCodes = new string[1];
        private static string[] s_unknownSexCodes = new string[1];
        private static string[] s_ignoredSexCodes = new string[1];

        private static string[] s_betaPositiveCodes = new string[1];
        private static string[] s_betaNegativeCodes = new string[1];
        private static string[] s_ignoredBetaLactamaseCodes = new string[1];

        private static string[] s_diskCodes = new string[1];
        private static string[] s_micCodes = new string[1];
        private static string[] s_etestCodes = new string[1];
        private static string[] s_ignoredTestMethods = new string[1];

        /// <summary>Local antibiotic codes that stand for a beta-lactamase test (from the antibiotic dictionary).</summary>
        private static string[] s_betaCodes = new string[1];

        /// <summary>Local antibiotic codes that stand for an ESBL test.</summary>
        private static string[] s_esblCodes = new string[1];

        /// <summary>Local antibiotic codes that stand for an inducible clindamycin resistance test.</summary>
        private static string[] s_inducibleClindamycinCodes = new string[1];

        /// <summary>Local antibiotic codes that stand for a carbapenemase test.</summary>
        private static string[] s_carbapenemaseCodes = new string[1];

        // The result values read as an interpretation category, as UpdateValueList offers them.
        private static string[] s_resistantCodes = { "R" };
        private static string[] s_intermediateCodes = { "I" };
        private static string[] s_susceptibleCodes = { "S" };
        private static string[] s_susceptibleDoseDependentCodes = { "SDD" };
        private static string[] s_nonSusceptibleCodes = { "NS" };
        private static string[] s_wildTypeCodes = { "WT" };
        private static string[] s_nonWildTypeCodes = { "NWT" };
        private static string[] s_ignoredInterpretationCodes = Array.Empty<string>();

        #endregion

        #region Patterns and formats

        /// <summary>One decimal digit.</summary>
        private static readonly Regex s_decimalDigitRegex = new Regex("^[0-9]$", RegexOptions.Compiled);

        /// <summary>One lower-case letter a to z.</summary>
        private static readonly Regex s_lowercaseAtoZ = new Regex("^[a-z]$", RegexOptions.Compiled);

        /// <summary>The interpretation columns of an InFARM export (INT_ and the drug code).</summary>
        private static readonly Regex s_inFARMInterpretationColumnRegex = new Regex("^INT_", RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>The first year of the current century, added to two-digit years.</summary>
        private static readonly int s_currentCentury = DateTime.Now.Year / 100 * 100;

        /// <summary>
        /// The formats whose records are flat (one isolate per row or per run of rows); the
        /// Osiris, Sensititre and MicroScan interface files are hierarchical instead.
        /// </summary>
        private static readonly HashSet<string> s_standardProcessingFormats = new HashSet<string>
        {
            BacLinkInputFileFormats.TextDelimited, BacLinkInputFileFormats.TextFixedColumns, BacLinkInputFileFormats.Excel,
            BacLinkInputFileFormats.Access, BacLinkInputFileFormats.dBASE, BacLinkInputFileFormats.BD_Epicenter,
            BacLinkInputFileFormats.Copernico, BacLinkInputFileFormats.MicroscanLabPro, BacLinkInputFileFormats.SensititreExport,
            BacLinkInputFileFormats.SIRscan, BacLinkInputFileFormats.Vitek_KERN, BacLinkInputFileFormats.Vitek_MAESTRIA,
            BacLinkInputFileFormats.Vitek_MYLA, BacLinkInputFileFormats.Vitek_Observa, BacLinkInputFileFormats.Vitek_REAL,
            BacLinkInputFileFormats.Vitek_Compact_Vitek2, BacLinkInputFileFormats.ALIS, BacLinkInputFileFormats.ASIARS_Net_CSV,
            BacLinkInputFileFormats.BLIS, BacLinkInputFileFormats.Cerner_Millennium, BacLinkInputFileFormats.QUARIVAN_Excel,
            BacLinkInputFileFormats.HISP_India_DHIS2, BacLinkInputFileFormats.InFARM_Excel, BacLinkInputFileFormats.InFARM_Text,
            BacLinkInputFileFormats.LabBook, BacLinkInputFileFormats.MIKRA_Croatia, BacLinkInputFileFormats.MEDITECH,
            BacLinkInputFileFormats.MICLIS, BacLinkInputFileFormats.NARMS, BacLinkInputFileFormats.OpenLDR,
            BacLinkInputFileFormats.SEDRI_LIMS, BacLinkInputFileFormats.SENAITE, BacLinkInputFileFormats.SILAB_Excel,
            BacLinkInputFileFormats.SILAB_Text, BacLinkInputFileFormats.Sunquest, BacLinkInputFileFormats.DEPRECATED_DisaLab,
            DataFileFormats.BacLinkOnly.CroatiaMikraMDB, "CROATIA-MIKRA-TXT", "MICROSCAN (KENTAI)", "MICROSCAN (MAE)",
            "MIC 2000", "WHOAFRO-BACTERIOLOGYLAB"
        };

        #endregion

        /// <summary>
        /// Adds one to value and returns the new value, like ++value.
        /// </summary>
        internal static int PlusPlus(ref int value)
        {
            return ++value;
        }

        /// <summary>
        /// Fills the code lists of the current conversion from its configuration: the sex and
        /// yes/no test codes from the configured code strings, the test method codes from their
        /// keys and the test method field's code dictionary, the field code dictionaries, and the
        /// antibiotic mechanism codes through CheckValidCalnevioDrugs. The master organism and
        /// specimen lookups are dropped so they are built again from this run's master arrays.
        /// </summary>
        private static void PrepareConversionState()
        {
            s_preparedConversionID = Globals.CurrentConversionID;
            ref Type_BacLinkConfiguration config = ref Globals.BaclinkConfig;

            s_numTestMethods = (config.ImportFile.MethodTested ?? Array.Empty<bool>()).Count(tested => tested);

            s_maleCodes = SplitCodeList(config.MaleCodes);
            s_femaleCodes = SplitCodeList(config.FemaleCodes);
            s_otherSexCodes = SplitCodeList(config.OtherSexCodes);
            s_unknownSexCodes = SplitCodeList(config.UnknownSexCodes);
            s_ignoredSexCodes = SplitCodeList(config.IgnoredSexCodes);
            s_betaPositiveCodes = SplitCodeList(config.BetaPositiveCodes);
            s_betaNegativeCodes = SplitCodeList(config.BetaNegativeCodes);
            s_ignoredBetaLactamaseCodes = new string[1];

            s_codeDictionaries = LoadFieldCodeDictionaries();

            // A test method is known by its configuration key, its displayed name, or a local code
            // the test method field's dictionary maps to one of these.
            string testMethodField = Globals.FieldNumber.TestMethod > 0 ? Globals.BacLinkFields[Globals.FieldNumber.TestMethod].ExportField.dbName : null;
            s_diskCodes = CodesFor(testMethodField, "DISK", TorroTec.TorroTec_Resources.Resources.DiskDiffusion);
            s_micCodes = CodesFor(testMethodField, "MIC", TorroTec.TorroTec_Resources.Resources.MIC);
            s_etestCodes = CodesFor(testMethodField, "ETEST", TorroTec.TorroTec_Resources.Resources.Etest);
            s_ignoredTestMethods = CodesFor(testMethodField, CodeListConstants.IgnoredCode);

            // The mechanism lists are rebuilt from the antibiotic dictionary when one is used.
            s_betaCodes = new string[1];
            s_esblCodes = new string[1];
            s_inducibleClindamycinCodes = new string[1];
            s_carbapenemaseCodes = new string[1];
            CheckValidCalnevioDrugs(config.UseAntibioticDictionary);

            MasterOrganismLookup = null;
            MasterSpecimenTypeLookup = null;
        }

        /// <summary>
        /// A one-based list of the comma-separated codes in text, trimmed, blanks left out.
        /// </summary>
        private static string[] SplitCodeList(string text)
        {
            return new string[] { null }
                .Concat((text ?? string.Empty).Split(',').Select(code => code.Trim()).Where(code => code.Length > 0))
                .ToArray();
        }

        /// <summary>
        /// A one-based list of the given codes, followed by the local codes that the code
        /// dictionary of field fieldName maps to any of them (letter case ignored).
        /// </summary>
        private static string[] CodesFor(string fieldName, params string[] codes)
        {
            var result = new List<string> { null };
            result.AddRange(codes);
            if (fieldName != null && s_codeDictionaries.TryGetValue(fieldName, out var dictionary))
            {
                result.AddRange(dictionary.Values
                    .Where(entry => codes.Contains(entry.DictCalnevioCode?.Trim(), StringComparer.InvariantCultureIgnoreCase))
                    .Select(entry => entry.DictLocalCode.Trim()));
            }
            return result.ToArray();
        }

        /// <summary>
        /// Reads the code dictionary of every field whose dictionary is a table or a file, as the
        /// configuration file names it, into a lookup by local code. The first entry of a local
        /// code wins.
        /// </summary>
        private static Dictionary<string, Dictionary<string, DictionaryInfoEntry>> LoadFieldCodeDictionaries()
        {
            var dictionaries = new Dictionary<string, Dictionary<string, DictionaryInfoEntry>>(StringComparer.OrdinalIgnoreCase);
            string configurationPath = Globals.BaclinkConfig.ConfigurationFilePath;
            string configurationName = Globals.BaclinkConfig.ConfigurationFileName;
            for (int i = 1; i < Globals.BacLinkFields.Length; i++)
            {
                string listType = (Globals.BacLinkFields[i].ExportField.CodeDictionary.DictListType ?? string.Empty).ToUpperInvariant();
                if (listType != "TABLE" && listType != "FILE")
                {
                    continue;
                }

                var entries = new DictionaryInfoEntry[1];
                bool importCodes = true;
                bool configuring = false;
                CodeFileLibrary.RetrieveUserCodes(i, CodeListDictionaryConfiguration.FormModes.CodeDictionary, ref configurationPath, ref configurationName, ref entries, ref importCodes, ref configuring);

                var lookup = new Dictionary<string, DictionaryInfoEntry>(StringComparer.InvariantCultureIgnoreCase);
                foreach (DictionaryInfoEntry entry in entries.Skip(1))
                {
                    string localCode = entry.DictLocalCode?.Trim();
                    if (!string.IsNullOrEmpty(localCode) && !lookup.ContainsKey(localCode))
                    {
                        lookup.Add(localCode, entry);
                    }
                }

                dictionaries[Globals.BacLinkFields[i].ExportField.dbName] = lookup;
            }

            return dictionaries;
        }
    }
}
