/*
 * Runs one full conversion of a laboratory export into the surveillance format and returns whether
 * any codes went unmatched, plus the isolate count. ImportMain resets the shared static conversion
 * state, checks the configuration and the input and output files, then loads the local and master
 * code dictionaries into static arrays. It then builds a temporary SQLite table and reads the
 * input file into it, and copies that table to the output file unless the run was cancelled. The
 * finally block always runs last. It saves codes found in the master dictionaries back to the
 * local dictionaries and writes the unmatched-code log when needed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TorroTec;
using TorroTec_Resources = TorroTec.TorroTec_Resources;
using static TorroTec.Criteria;
using Microsoft.VisualBasic;            // needed because we now have Microsoft.VisualBasic references in the code

namespace BacLink
{
    static partial class ImportRoutines
    {
        /// <summary>
        /// Every ref argument is read, and the input table name and output file name may also be
        /// changed for the caller. formInstance is used only to host the partial-output prompt when
        /// the user cancels.
        /// </summary>
        public static Tuple<bool, long> ImportMain(ref string TheInputFilePath,
                                                   ref string TheInputFileName,
                                                   ref string TheInputTableName,
                                                   ref DateTime TheInputStartDate,
                                                   ref DateTime TheInputEndDate,
                                                   ref string TheOutputFilePath,
                                                   ref string TheOutputFileName,
                                                   System.Windows.Forms.Form formInstance)
        {
            // Set only in the finally block. True means unmatched codes remain; it does not mean
            // the conversion succeeded.
            bool ReturnCode;

            string tempOutputFileName;

            int i;
            string LogLine = string.Empty;
            bool FileNotFound = false;
            string MessageText = string.Empty;
            bool LogOnly = false;
            DataField[] ExportFileFields = Array.Empty<DataField>();
            string TheWarning = string.Empty;

            // Filled by the antibiotic dictionary import through its last ref argument. When it
            // comes back true, the local antibiotic dictionary is updated and then read again.
            bool forceUpdateOfAntibioticDictionary = false;
            string[] lines = Array.Empty<string>();
            string TheMasterFileName = string.Empty;

            // Becomes true only when the user cancels and then agrees to write a partial output
            // file. It lets the copy step run despite UserCancelConversion.
            bool overrideUserCancellation = false;

            try
            {
                // Clear this field here, to mean we're not at the end.

                Globals.ConversionProgressLoadCompleted = false;

                // The sample tables and the isolate count start fresh for each conversion, so rows
                // from an earlier run in the same session are not carried over.
                s_conversionSampleDataTable = SampleIsolateDisplay.CreateSampleDataTable();
                s_conversionSampleAntibioticDataTable = SampleIsolateDisplay.CreateSampleAntibioticDataTable();

                s_importedIsolateCount = 0;

                // Each call gets a new identifier, so data tagged with CurrentConversionID can be
                // told apart from other runs.
                Globals.CurrentConversionID = Guid.NewGuid();

                // These overrides are set further down only when an inFARM file name matches the
                // pattern. Clearing them here stops one inFARM file's year and program from
                // leaking into a later conversion whose name does not match.
                s_inFARMDataYearOverride = string.Empty;
                s_inFARMDataRepresentativenessOverride = string.Empty;
                s_inFARMSurveillanceProgramOverride = string.Empty;

                // Set this to false before the conversion, as the Cancel flag may have been set before or last time BacLink was run.

                Globals.SystemCancelConversion = false;
                Globals.UserCancelConversion = false;

                // These two outputs of ReadBaclinkConfigurationFile are never read afterwards;
                // only its return value decides whether to go on.
                bool result1 = default;
                bool result2 = default;

                // Load the current BacLink Configuration file contents.
                if (!ReadBaclinkConfigurationFile(ref result1, ref result2, "IMPORT"))
                {
                    // Each failure before the output is written sets SystemCancelConversion and
                    // returns (false, 0). The finally block still runs on that path, but the early
                    // return value stands.
                    if (!Globals.BatchMode) System.Windows.Forms.MessageBox.Show(TorroTec_Resources.Resources.ConfigurationProblem, TorroTec_Resources.Resources.ConfigurationFile, System.Windows.Forms.MessageBoxButtons.OK);

                    Globals.SystemCancelConversion = true;
                    return new Tuple<bool, long>(false, 0);
                }

                if (string.IsNullOrWhiteSpace(Globals.BaclinkConfig.CountryCode))
                {
                    // If the InputBox is cancelled it returns an empty string, so the method
                    // returns (false, 0) without setting SystemCancelConversion.
                    Globals.BaclinkConfig.CountryCode =
                    Interaction.InputBox(TorroTec_Resources.Resources.WhatIsYourCountryCode, TorroTec_Resources.Resources.CountryCode).Trim();
                    if (string.IsNullOrWhiteSpace(Globals.BaclinkConfig.CountryCode)) return new Tuple<bool, long>(false, 0);

                    // The code is padded with spaces and cut to exactly three characters, then
                    // upper-cased. For example "ab" becomes "AB " and "abcd" becomes "ABC".
                    Globals.BaclinkConfig.CountryCode =
                        (Strings.Left(Globals.BaclinkConfig.CountryCode + Strings.Space(3), 3)).ToUpperInvariant();
                }

                if (string.IsNullOrWhiteSpace(Globals.BaclinkConfig.LaboratoryCode))
                {
                    Globals.BaclinkConfig.LaboratoryCode =
                        Interaction.InputBox(TorroTec_Resources.Resources.WhatIsYourLabCode, TorroTec_Resources.Resources.LaboratoryCode).Trim();
                    if (string.IsNullOrWhiteSpace(Globals.BaclinkConfig.LaboratoryCode)) return new Tuple<bool, long>(false, 0);

                    // Same three-character rule as the country code, e.g. "lab1" becomes "LAB".
                    Globals.BaclinkConfig.LaboratoryCode =
                        (Strings.Left(Globals.BaclinkConfig.LaboratoryCode + Strings.Space(3), 3)).ToUpperInvariant();
                }

                // Copy the criteria in case the user modified them but did not save them.
                s_importCriteria = new Criteria[Information.UBound(Globals.Criteria, 1) + 1];
                // From here on the conversion reads s_importCriteria, not Globals.Criteria.
                Globals.Criteria.CopyTo(s_importCriteria, 0);

                s_unmatchedCodesAllFieldsNumberOfIsolates =
                    new int[Information.UBound(s_unmatchedCodesAllFields, 1) + 1][];

                // Derives the age range from the copied criteria into s_ageStartValue and
                // s_ageEndValue.
                CalculateStartEndAge(s_importCriteria, Globals.BacLinkFields, ref s_ageStartValue, ref s_ageEndValue);

                // UBound plus 3 gives a length of the field count plus two. With 10 BacLink
                // fields, UBound is 9 and the array has 12 slots, 0 to 11.
                s_unmatchedCodesAllFields
                = new string[Information.UBound(Globals.BacLinkFields, 1) + 2 + 1][]; // All BacLink field definitions, plus 2.    Each one is reused later for each isolate.


                // The isolate counts, patient numbers and specimen numbers are sized from
                // s_unmatchedCodesAllFields. This keeps all four arrays aligned index by index,
                // and CreateBacLinkLog receives them together.
                s_unmatchedCodesAllFieldsNumberOfIsolates =
                    new int[Information.UBound(s_unmatchedCodesAllFields, 1) + 1][];

                s_unmatchedCodesAllFieldsPatientNumbers =
                    new string[Information.UBound(s_unmatchedCodesAllFields, 1) + 1][];

                s_unmatchedCodesAllFieldsSpecimenNumbers =
                    new string[Information.UBound(s_unmatchedCodesAllFields, 1) + 1][];

                // These arrays follow the one-based convention: slot 0 is unused, so length 1
                // means no entries. The save loops in the finally block start at index 1, so
                // nothing is saved until entries are added.
                s_newSpecimensFromMasterDictionary = new DictionaryInfoEntry[1];      // Size = 0, not zero based
                s_newOrganismsFromMasterDictionary = new DictionaryInfoEntry[1];
                s_newAntibioticsFromMasterDictionary = new DictionaryInfoEntry[1];

                // Main ImportRoutines procedure
                string errorLogText = string.Empty;
                bool result4 = default;
                // When FileExists fails, FileNotFound tells a missing file apart from an unusable
                // path or name. That choice selects which warning text the user sees.
                if (!modDatabaseRoutines.FileExists(TheInputFilePath,
                                                    TheInputFileName,
                                                    ref FileNotFound,
                                                    ref result4))
                {
                    errorLogText += "File path = ^" + TheInputFilePath + "^";
                    errorLogText += "File name = ^" + TheInputFileName + "^";
                    TheWarning = TorroTec_Resources.Resources.OriginalDataFile + @" = ";
                    TheWarning += TheInputFilePath + TheInputFileName + "\r\r";
                    if (!Globals.BatchMode)
                    {
                        if (FileNotFound) TheWarning += TorroTec_Resources.Resources.TheFileWasNotFound;
                        else TheWarning += TorroTec_Resources.Resources.ThisIsNotAValidFileName;

                        System.Windows.Forms.MessageBox.Show(TheWarning);
                    }

                    Globals.SystemCancelConversion = true;
                    return new Tuple<bool, long>(false, 0);
                }

                // In inFARM data, there can be multiple datasets for the one Year, Surveillance Program, Type of Data and Representativeness.
                // Studies complained that if BacLink gives errors and stops after 1,000 records, 
                // they need to work out which part of the database had the issue.
                // The inFARM CALNEVIO import spreadsheet will now send the Representativeness field, so we use that and the Source_Environment field (inFARM Type of Data) to separate the files.
                const string pattern = "^[A-Z]{3}_\\d{4}_(PILOTLOC|PILOTNAT|SYSTEMATIC)_(ANIMPH|AQUAPH|FOODPH|ANIMAH|AQUAAH)_";

                // The pattern is tried only for inFARM export formats. The match ignores case, but
                // the split parts keep the case used in the file name.
                if (TorroTec.BacLinkInputFileFormats.InFARM_Exports.Contains(Globals.BaclinkConfig.ImportFile.FileFormat))
                {
                    Regex r = new Regex(pattern, RegexOptions.IgnoreCase);

                    if (r.IsMatch(TheInputFileName))
                    {
                        // After splitting on '_', part 1 is the four-digit segment, part 2 is the
                        // PILOTLOC, PILOTNAT or SYSTEMATIC segment and part 3 is the ANIMPH to
                        // AQUAAH segment. They are stored in that order in the year,
                        // representativeness and program overrides.
                        string[] splitFileName = TheInputFileName.Split('_');                   // E.g. FARM_2023_PILOTLOC_ANIMPH_Chicken-CommunityLevel-Catchment_CALNEVIO.xlsx

                        s_inFARMDataYearOverride = splitFileName[1];
                        s_inFARMDataRepresentativenessOverride = splitFileName[2];
                        s_inFARMSurveillanceProgramOverride = splitFileName[3];
                    }
                }

                // Main ImportRoutines procedure
                bool result5 = default;
                // If the output file exists, ReplaceFile decides whether to go on and prompts only
                // outside batch mode. If FileExists fails for a reason other than the file being
                // absent, the name is invalid and the run stops. An absent file is the normal case
                // and the conversion continues.
                if (modDatabaseRoutines.FileExists(TheOutputFilePath,
                                                   TheOutputFileName,
                                                   ref FileNotFound,
                                                   ref result5))
                {
                    if (!FileHelper.ReplaceFile(TheOutputFilePath, TheOutputFileName, !Globals.BatchMode))
                    {
                        Globals.SystemCancelConversion = true;
                        return new Tuple<bool, long>(false, 0);
                    }
                }
                else if (!FileNotFound)
                {
                    TheWarning = TorroTec_Resources.Resources.NewDataFile + @" = ";
                    TheWarning = TheWarning + TheOutputFilePath + TheOutputFileName + "\r\r" +
                                 TorroTec_Resources.Resources.ThisIsNotAValidFileName;
                    if (!Globals.BatchMode)
                        Interaction.MsgBox(TheWarning, MsgBoxStyle.OkOnly);
                    Globals.SystemCancelConversion = true;
                    return new Tuple<bool, long>(false, 0);
                } // FileNotFound

                // The log file is created before any dictionary or data reading, so anything
                // logged later in the conversion has a file to write to.
                CodeLogging.CreateBacLinkLogFile();

                // 1. Load dictionaries into memory

                if (!Globals.BatchMode)
                    ConversionMessage?.Invoke(TorroTec_Resources.Resources.ReadingCodeDictionaries);
                if (!Globals.BatchMode)
                    ConversionMessage?.Invoke(Globals.BaclinkConfig.LocationDictionary.DictFileName);

                CodeListDictionaryConfiguration.FormModes ImportFormMode =
                    CodeListDictionaryConfiguration.FormModes.CodeDictionary;
                // Location, specimen and antibiotic imports pass 100000 in TempNumOrg, while
                // organism imports pass g_NumOrgMax. The same lines buffer is passed by ref to
                // every import call.
                int TempNumOrg = 100000;
                bool left1 = false;
                bool left2 = false;
                ImportCodesFromFile(ImportFormMode,
                                 ref Globals.BaclinkConfig.LocationDictionary,
                                 ref lines,
                                 ref s_wardDictionaryEntries,
                                 ref TempNumOrg,
                                 ref left1,
                                 ref left2);

                if (!Globals.BatchMode)
                    ConversionMessage?.Invoke(Globals.BaclinkConfig.SpecimenDictionary.DictFileName);

                CodeListDictionaryConfiguration.FormModes set_ImportFormMode0 =
                    CodeListDictionaryConfiguration.FormModes.CodeDictionary;
                int TempNumOrg0 = 100000;
                bool result6 = false;
                bool result7 = false;
                ImportCodesFromFile(set_ImportFormMode0,
                                 ref Globals.BaclinkConfig.SpecimenDictionary,
                                 ref lines,
                                 ref s_specimenDictionaryEntries,
                                 ref TempNumOrg0,
                                 ref result6,
                                 ref result7);

                if (!Globals.BatchMode)
                    ConversionMessage?.Invoke(Globals.BaclinkConfig.OrganismDictionary.DictFileName);

                CodeListDictionaryConfiguration.FormModes set_ImportFormMode =
                    CodeListDictionaryConfiguration.FormModes.CodeDictionary;
                int TempNumOrg1 = g_NumOrgMax;
                bool result8 = false;
                bool result9 = false;
                ImportCodesFromFile(set_ImportFormMode,
                                 ref Globals.BaclinkConfig.OrganismDictionary,
                                 ref lines,
                                 ref s_organismDictionaryEntries,
                                 ref TempNumOrg1,
                                 ref result8,
                                 ref result9);

                // The antibiotic dictionary is loaded only when UseAntibioticDictionary is set.
                // Otherwise s_antibioticDictionaryEntries is left as it was.
                if (Globals.BaclinkConfig.UseAntibioticDictionary)  // This is the mode that will make use of CALNEVIO Version 7's in built Antibiotic and Program dictionary
                {
                    if (!Globals.BatchMode)
                        ConversionMessage?.Invoke(Globals.BaclinkConfig.AntibioticDictionary.DictFileName);

                    CodeListDictionaryConfiguration.FormModes
                        set_ImportFormMode3 = CodeListDictionaryConfiguration.FormModes.CodeDictionary;
                    int TempNumOrg3 = 100000;
                    bool result10 = false;
                    ImportCodesFromFile(set_ImportFormMode3,
                                     ref Globals.BaclinkConfig.AntibioticDictionary,
                                     ref lines,
                                     ref s_antibioticDictionaryEntries,
                                     ref TempNumOrg3,
                                     ref result10,
                                     ref forceUpdateOfAntibioticDictionary);

                    if (forceUpdateOfAntibioticDictionary)
                    {
                        // After UpdateAntibioticDictionary changes the dictionary, it is imported
                        // again so s_antibioticDictionaryEntries holds the updated entries and not
                        // the ones read just before.
                        UpdateAntibioticDictionary(ref Globals.BaclinkConfig.AntibioticDictionary);
                        CodeListDictionaryConfiguration.FormModes
                            set_ImportFormMode4 = CodeListDictionaryConfiguration.FormModes.CodeDictionary;
                        int TempNumOrg2 = 100000;
                        bool result11 = false;
                        ImportCodesFromFile(set_ImportFormMode4,
                                         ref Globals.BaclinkConfig.AntibioticDictionary,
                                         ref lines,
                                         ref s_antibioticDictionaryEntries,
                                         ref TempNumOrg2,
                                         ref result11,
                                         ref forceUpdateOfAntibioticDictionary);
                    }
                }

                // 2. Load Master Antibiotic and Master Spec/Organism files

                s_masterSpecimenDictionaryEntries = new DictionaryInfoEntry[1];
                // The master arrays are reset to empty one-based arrays before the files are
                // checked. A master file that is absent therefore leaves no entries rather than
                // ones from an earlier run.
                s_masterOrganismDictionaryEntries = new DictionaryInfoEntry[1];
                s_masterAntibioticDictionaryEntries = new DictionaryInfoEntry[1];

                // The master antibiotic lookup is dropped here, so it is built again from the
                // master antibiotic file loaded below.
                MasterAntibioticLookup = null;

                if (System.IO.File.Exists(Globals.ApplicationMachinePath + "CodeDict_Specimen_Master.txt"))
                {
                    if (!Globals.BatchMode)
                        ConversionMessage?.Invoke("CodeDict_Specimen_Master.txt");

                    CodeListDictionaryConfiguration.FormModes
                        set_ImportFormMode7 = CodeListDictionaryConfiguration.FormModes.CodeDictionary;
                    int TempNumOrg7 = 100000;
                    bool result12 = false;
                    bool result13 = false;
                    ImportCodesFromFile(set_ImportFormMode7,
                                     ref Globals.MasterSpecimenDictionary,
                                     ref lines,
                                     ref s_masterSpecimenDictionaryEntries,
                                     ref TempNumOrg7,
                                     ref result12,
                                     ref result13);
                }

                if (System.IO.File.Exists(Globals.ApplicationMachinePath + "CodeDict_Organism_Master.txt"))
                {
                    if (!Globals.BatchMode)
                        ConversionMessage?.Invoke("CodeDict_Organism_Master.txt");

                    CodeListDictionaryConfiguration.FormModes
                        set_ImportFormMode6 = CodeListDictionaryConfiguration.FormModes.CodeDictionary;
                    int TempNumOrg6 = g_NumOrgMax;
                    bool result14 = false;
                    bool result15 = false;
                    ImportCodesFromFile(set_ImportFormMode6,
                                     ref Globals.MasterOrganismDictionary,
                                     ref lines,
                                     ref s_masterOrganismDictionaryEntries,
                                     ref TempNumOrg6,
                                     ref result14,
                                     ref result15);

                    // Amend the Organism Master to be itself plus the CALNEVIO organism list.

                    List<DictionaryInfoEntry> organismMasterPlusMasterCALNEVIO = new List<DictionaryInfoEntry>();

                    organismMasterPlusMasterCALNEVIO.AddRange(s_masterOrganismDictionaryEntries);
                    // Skip(1) drops the unused slot 0 of CalnevioOrganisms. Each CALNEVIO organism
                    // name is used as both local code and full text, so a data file that holds
                    // CALNEVIO organism names can match the master list.
                    organismMasterPlusMasterCALNEVIO.AddRange(from o in Globals.CalnevioOrganisms.Skip(1)
                                                            select new DictionaryInfoEntry { DictCalnevioCode = o.CalnevioOrganismCode, DictLocalCode = o.CalnevioOrganismName, DictFullText = o.CalnevioOrganismName, DictCalnevioOrganismType = o.CalnevioOrganismType, DictCalnevioOrganismFlags = string.Empty });

                    s_masterOrganismDictionaryEntries = organismMasterPlusMasterCALNEVIO.ToArray();
                }

                if (Globals.BaclinkConfig.UseAntibioticDictionary)
                {
                    // Drops the 4-character ".txt" and adds "_", the test guidelines and the text
                    // extension. Guidelines "G" give "CodeDict_Antibiotic_Master_G" followed by
                    // that extension.
                    TheMasterFileName = Strings.Left("CodeDict_Antibiotic_Master.txt",
                                                     Strings.Len("CodeDict_Antibiotic_Master.txt") - 4)
                                        + "_" + Globals.BaclinkConfig.ImportFile.TestGuidelines +
                                        FileExtensions.Text;
                    
                    // The name is stored even when that file is absent, so
                    // MasterAntibioticDictionary always refers to the guideline-specific file.
                    Globals.MasterAntibioticDictionary.DictFileName = TheMasterFileName;

                    if (System.IO.File.Exists(Globals.ApplicationMachinePath + TheMasterFileName))
                    {
                        if (!Globals.BatchMode)
                            ConversionMessage?.Invoke(TheMasterFileName);

                        CodeListDictionaryConfiguration.FormModes
                            set_ImportFormMode5 = CodeListDictionaryConfiguration.FormModes.CodeDictionary;
                        int TempNumOrg5 = 100000;
                        bool result16 = false;
                        ImportCodesFromFile(set_ImportFormMode5,
                                         ref Globals.MasterAntibioticDictionary,
                                         ref lines,
                                         ref s_masterAntibioticDictionaryEntries,
                                         ref TempNumOrg5,
                                         ref result16,
                                         ref forceUpdateOfAntibioticDictionary);
                    }
                }

                // This is likely only useful for testing purposes now, because of shared Temp file between conversions.

                if (!System.IO.File.Exists(Globals.TemporaryFilesPath + Globals.BacLinkSqlSessionTempFile))
                    SQLite_Database.CreateDatabase(Globals.TemporaryFilesPath + Globals.BacLinkSqlSessionTempFile);

                // The field list is defined for the temporary file (true), and the temporary table
                // below is created from it.
                DefineExportFileFields(ref ExportFileFields, true); // for temp file

                // If the table cannot be defined, SystemCancelConversion is set but execution goes
                // on. The check before CopyTempFileToExportFile then stops any output from being
                // written.
                if (!SQLite_Database.CreateSQLiteTableDef(Globals.TemporaryFilesPath +
                                                                    Globals.BacLinkSqlSessionTempFile,
                                                                    TempOutputTableName,
                                                                    ExportFileFields))
                {
                    Globals.SystemCancelConversion = true;
                }

                // Here we read the actual data file and convert it to CALNEVIO data.

                if (!Globals.BatchMode)
                    ConversionMessage?.Invoke(TorroTec_Resources.Resources.DataFile + "\t" + TheInputFilePath
                                          + TheInputFileName);

                // The input file is read and converted here, after all dictionaries are in memory,
                // because code matching depends on them.
                ImportReadFile(ref TheInputFilePath,
                    ref TheInputFileName,
                    ref TheInputTableName,                              // This is an OUT which always gets set to String.Empty.
                                                                        // We pass it to SampleIsolateDisplay in the BacLink flow to then query the actual conversion matches.  If we didn't clear it here, the table name is not valid.
                    ref TheInputStartDate,
                    ref TheInputEndDate);

                // The partial-output prompt appears only when the user, not the system, cancelled,
                // and never in batch mode. Invoke runs the dialog on the form's UI thread.
                if (!Globals.BatchMode && Globals.UserCancelConversion && !Globals.SystemCancelConversion)
                {
                    tempOutputFileName = TheOutputFileName;
                    formInstance.Invoke((Action)(() =>
                    {
                        using (GeneratePartialOutputOnCancel frmPartialPrompt = new GeneratePartialOutputOnCancel())
                        {
                            if (FormHelper.ShowModalChild(formInstance, frmPartialPrompt, false, FormStartPosition.CenterParent) == DialogResult.OK)
                            {
                                overrideUserCancellation = true;

                                string incompleteKeyWord = $"_{TorroTec_Resources.Resources.Incomplete}_";

                                // The resource word is put between underscores before the
                                // extension. With "results.csv" the name becomes "results_" + that
                                // word + "_.csv". A name without a dot just gets the word added at
                                // the end.
                                if (tempOutputFileName.Contains("."))
                                {
                                    string fileNameNoExtension = Path.GetFileNameWithoutExtension(tempOutputFileName);
                                    string fileExtension = Path.GetExtension(tempOutputFileName);
                                    tempOutputFileName = fileNameNoExtension + incompleteKeyWord + fileExtension;
                                }
                                else
                                {
                                    tempOutputFileName = tempOutputFileName + incompleteKeyWord;
                                }
                            }
                        }
                    }));

                    // The new name goes back through the ref parameter so the caller sees the
                    // renamed output. If the dialog was not confirmed, tempOutputFileName is
                    // unchanged and so is the name.
                    TheOutputFileName = tempOutputFileName;
                }

                ConversionShowWaitCursor?.Invoke();
                // Output is written only if no cancellation happened, or the user cancelled and
                // agreed to partial output. A system cancellation always blocks it.
                if ((!Globals.UserCancelConversion || overrideUserCancellation) && !Globals.SystemCancelConversion)
                {
                    if (!Globals.BatchMode)
                    {
                        ConversionRowCountUpdate?.Invoke(s_importedIsolateCount);
                        ConversionMessage?.Invoke(TorroTec_Resources.Resources.CreatingOutputFile);
                    }

                    CopyTempFileToExportFile(TheOutputFilePath, TheOutputFileName);
                }
            }
            catch (Exception e)
            {
                // Any exception is passed to SystemErrorHandler and marks the run as
                // system-cancelled. Control then falls through to the finally block and the normal
                // return.
                MainModule.SystemErrorHandler(e, "ImportMain", ModuleName, false, ref LogOnly);
                Globals.SystemCancelConversion = true;
            }
            finally
            {

                // Skips slot 0 of the outer array and of each field list. A field list {unused,
                // "XYZ"} makes ReturnCode true, while a list holding only slot 0, or null, does
                // not count.
                ReturnCode =
                    s_unmatchedCodesAllFields.Skip(1).Any(singleFieldList => singleFieldList != null && singleFieldList.Skip(1).Any());

                // Codes taken from the master dictionaries are written into the local dictionaries
                // on every exit path, including cancellation and errors. Future conversions can
                // then match those codes locally.
                if (s_newSpecimensFromMasterDictionary != null)
                {
                    int lastNewDictEntry = Information.UBound(s_newSpecimensFromMasterDictionary, 1);
                    for (i = 1; i <= lastNewDictEntry; i++)
                    {
                        SaveCodeToDictionary(ref Globals.BaclinkConfig.SpecimenDictionary,
                                                ref s_newSpecimensFromMasterDictionary[i]);
                    }
                }

                if (s_newOrganismsFromMasterDictionary != null)
                {
                    int lastNewDictEntry = Information.UBound(s_newOrganismsFromMasterDictionary, 1);
                    for (i = 1; i <= lastNewDictEntry; i++)
                        SaveCodeToDictionary(ref Globals.BaclinkConfig.OrganismDictionary,
                                             ref s_newOrganismsFromMasterDictionary[i]);
                }

                if (s_newAntibioticsFromMasterDictionary != null)
                {
                    int lastNewDictEntry = Information.UBound(s_newAntibioticsFromMasterDictionary, 1);
                    for (i = 1; i <= lastNewDictEntry; i++)
                    {
                        SaveCodeToDictionary(ref Globals.BaclinkConfig.AntibioticDictionary,
                                                ref s_newAntibioticsFromMasterDictionary[i]);
                    }
                }

                // The unmatched-code log is written only when ReturnCode is true. It uses the four
                // aligned arrays built at the start.
                if (ReturnCode)
                {
                    ConversionMessage?.Invoke(TorroTec_Resources.Resources.BacLinkDidNotUnderstandAllOfTheCodesInYourDataFile);
                    CodeLogging.CreateBacLinkLog(s_unmatchedCodesAllFields,
                        s_unmatchedCodesAllFieldsNumberOfIsolates,
                        s_unmatchedCodesAllFieldsPatientNumbers,
                        s_unmatchedCodesAllFieldsSpecimenNumbers);
                }

            }

            // Reached only when the try block did not return early. Item1 reports unmatched codes
            // and Item2 is s_importedIsolateCount.
            return new Tuple<bool, long>(ReturnCode, s_importedIsolateCount);

        }
    }
}
