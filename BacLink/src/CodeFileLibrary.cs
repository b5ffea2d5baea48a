/*
 * Creates, reads and rewrites the files that hold a field's code list (CALNEVIO code and
 * description) or code dictionary (CALNEVIO code, local code and description). CreateUserCodeFile
 * settles on a file name, reuses a base file through BaseDictionaryFileExists and CopyFile or
 * builds an empty text, dBASE or SQLite file with header columns, then stores the settings in the
 * global configuration. RetrieveUserCodes reads one field's '[Code list: X]' or '[Code dictionary:
 * X]' section from an INI-style file into the field's settings and a 1-based code array.
 * SaveUserCodesToTempFile writes such a section back into the temporary valid-entries file. Before
 * that, CopyUserCodeTempFile strips the old section for the same field and type, so the written
 * layout is the one RetrieveUserCodes parses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using static Microsoft.VisualBasic.Conversion;
using Microsoft.VisualBasic.Logging;
using Microsoft.VisualBasic.MyServices;
using TorroTec;
using TorroTec_Resources = TorroTec.TorroTec_Resources;
using TorroTec.DataManipulation;
using static TorroTec.Misc;
using static TorroTec.String_Ext;
using static TorroTec.dBASE_Library;
using SQLite_Database = TorroTec.SQLite_Database;
using BacLink.Properties;

namespace BacLink
{
    /// <summary>
    /// Keeps no state of its own. Every method reads or writes Globals (configuration, field table,
    /// paths and batch mode), so those must already be loaded when any of them is called.
    /// </summary>
    internal static class CodeFileLibrary
    {

        /// <summary>
        /// Passed with the method name to SystemErrorHandler, so reported errors show which module
        /// they came from.
        /// </summary>
        private const string ModuleName = "CodeFileLibrary";
        public const string CodeDict_EmptyTemplate = "CodeDict_EmptyTemplate.txt";

        /// <summary>
        /// Checks existence of default dictionary or conversion file. If missing, copies the one from the application home path.
        /// </summary>
        public static bool BaseDictionaryFileExists(ref DictionaryInfo TheDictionary)
        {
            // Looks in three places in order and copies the first hit to DictFilePath +
            // DictFileName. The places are the machine path under the dictionary's own file name,
            // then the machine path under DictFileNameBase plus the text extension, then a
            // base-named text file in the application folder. Returns true only when the target
            // exists after the copy, and false when nothing is found or DictFileNameBase is empty.
            string outputPath = TheDictionary.DictFilePath;
            string outputFileName = TheDictionary.DictFileName;
            string machinePath = Globals.ApplicationMachinePath;
            // The path returned here is joined to file names by plain concatenation, in the calls
            // below and in CopyFile, so it is used as a folder prefix.
            string inputPath = MainModule.UsePath(ref machinePath);
            string baseFileName = TheDictionary.DictFileNameBase;
            // Both flags go to FileExists by reference and may be changed there, so every lookup
            // below resets them to the same starting values instead of reusing the last call's
            // results.
            bool filePathThere = false, interactive = true;

            // first check for a node-specific conversion file
            if (modDatabaseRoutines.FileExists(inputPath, outputFileName, ref filePathThere, ref interactive))
            {
                // if machine-specific file exists, copy over default folder
                CopyFile(inputPath, outputFileName, outputPath, outputFileName);
                // The result is a fresh existence test on the copied target, so a copy that did
                // not land in the output folder reports false.
                filePathThere = false;
                interactive = true;
                return modDatabaseRoutines.FileExists(outputPath, outputFileName, ref filePathThere, ref interactive);
            }

            // no machine-specific file, so check if base file is only defined
            if (string.IsNullOrEmpty(baseFileName))
            {
                // Without a base name there is nothing further to look for, so a missing
                // machine-specific file means no dictionary.
                return false;
            }

            // check for base file in laboratory folder
            filePathThere = false;
            interactive = true;
            // Second place is the machine path with the base name plus the text extension. The
            // copy is renamed to the dictionary's own file name in the output folder.
            if (modDatabaseRoutines.FileExists(inputPath, baseFileName + FileExtensions.Text, ref filePathThere, ref interactive))
            {
                CopyFile(inputPath, baseFileName + FileExtensions.Text, outputPath, outputFileName);
                filePathThere = false;
                interactive = true;
                return modDatabaseRoutines.FileExists(outputPath, outputFileName, ref filePathThere, ref interactive);
            }

            // if not, check for default file in local folder
            filePathThere = false;
            interactive = true;
            // Third place: the existence test and the copy both use Globals.ApplicationPath under
            // the same base name, and the copy is written under the dictionary's file name.
            if (modDatabaseRoutines.FileExists(Globals.ApplicationPath, baseFileName + FileExtensions.Text, ref filePathThere, ref interactive))
            {
                CopyFile(Globals.ApplicationPath, baseFileName + FileExtensions.Text, outputPath, outputFileName);
                filePathThere = false;
                interactive = true;
                return modDatabaseRoutines.FileExists(outputPath, outputFileName, ref filePathThere, ref interactive);
            }

            return false;
        }

        /// <summary>
        /// Copies inputPath + inputFileName to outputPath + outputFileName, replacing any existing
        /// target. Both paths are prefixes joined to the names by concatenation.
        /// </summary>
        private static void CopyFile(string inputPath, string inputFileName, string outputPath, string outputFileName)
        {
            // The delete and the copy both run while a shared 'folder' lock on the normalized
            // output path is held, taken with SharedFileTimeout.
            using (SharedResourceLock.Acquire(
                "folder",
                SharedResourceLock.NormalizePath(outputPath),
                SharedResourceLock.SharedFileTimeout))
            {
                // File.Copy without an overwrite flag throws when the target exists, so an old
                // target is deleted first.
                if (File.Exists(outputPath + outputFileName))
                {
                    File.Delete(outputPath + outputFileName);
                }

                File.Copy(inputPath + inputFileName, outputPath + outputFileName);
            }
        }

        /// <summary>
        /// Returns true once a dictionary file is in place (built empty or copied from a base file)
        /// and its settings are saved. Returns false when the user declines, cancels, keeps an
        /// existing file or gives an invalid path. TheDictionary is updated through the reference.
        /// FileOK set to true marks failure, not success. DefaultFile records that a base file was
        /// copied, so no empty file is built.
        /// </summary>
        public static bool CreateUserCodeFile(ref DictionaryInfo TheDictionary, ref CodeListDictionaryConfiguration.FormModes CodeListOrDictionary, Encoding fileEncoding)
        {
            bool DefaultFile = default, FilePathThere = default;
            bool FileOK = default;

            DefaultFile = false;
            FileOK = false;

            // check if file and path have been defined, if not, assume new Code List should be created with some defaults
            string FileName = TheDictionary.DictFileName;
            string FilePath = TheDictionary.DictFilePath;

            // no new path defined, so create a default one
            // use field name to open correct default file
            if (string.IsNullOrEmpty(FileName))
            {
                // Runs only when no file name is set yet. The four built-in fields get a prefix
                // such as CodeDict_Antibiotic_ followed by SmartLowerCase of the laboratory code.
                // FilePath keeps whatever DictFilePath held.
                switch (TheDictionary.DictFieldName ?? "")
                {
                    case "ANTIBIOTIC":
                        {
                            FileName = "CodeDict_Antibiotic_" + modDatabaseRoutines.SmartLowerCase(Globals.BaclinkConfig.LaboratoryCode);
                            break;
                        }

                    case var @case when @case == (CommonFields.Location.Ward ?? ""):
                        {
                            FileName = "CodeDict_Location_" + modDatabaseRoutines.SmartLowerCase(Globals.BaclinkConfig.LaboratoryCode);
                            break;
                        }

                    case var case1 when case1 == (CommonFields.Specimen.SpecimenType ?? ""):
                        {
                            FileName = "CodeDict_Specimen_" + modDatabaseRoutines.SmartLowerCase(Globals.BaclinkConfig.LaboratoryCode);
                            break;
                        }

                    case var case2 when case2 == (CommonFields.Microbiology.Organism ?? ""):
                        {
                            FileName = "CodeDict_Organism_" + modDatabaseRoutines.SmartLowerCase(Globals.BaclinkConfig.LaboratoryCode);
                            break;
                        }

                    default:
                        {
                            // Any other field gets its path, name and format from
                            // GetDefaultCodeFileName. It receives the field name, format, path and
                            // name by reference and may set all of them.
                            MainModule.GetDefaultCodeFileName(ref TheDictionary.DictFieldName, CodeListOrDictionary, ref TheDictionary.DictFileFormat, ref FilePath, ref FileName);
                            break;
                        }
                }

                // ask user for location of user code list or dictionary file
                // initialize dialog box
                string MsgString = TorroTec_Resources.Resources.NoDictionaryHasBeenDefinedYet + "\r\n";
                MsgString += "\r\n" + TorroTec_Resources.Resources.DoYouWantToCreateANewDictionary;
                // Answering No sets FileOK, so the method returns false after the existence check
                // below. Answering Yes opens a save dialog seeded with the default folder and
                // name.
                if (MessageBox.Show(MsgString, TorroTec_Resources.Resources.CodeDictionary, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    using (var MainDialogBox = new SaveFileDialog())
                    {
                        MainDialogBox.AddExtension = true;
                        MainDialogBox.InitialDirectory = FilePath;
                        MainDialogBox.FileName = FileName;

                        // Set filter for file extension and default file extension. Also set file format option
                        MainDialogBox.Filter = string.Format("{0}|*.txt|{1}|*.DBF", TorroTec_Resources.Resources.TextFiles, TorroTec_Resources.Resources.dBASEFiles);
                        // A dBASE dictionary defaults the dialog to .DBF and every other format to
                        // .txt. With AddExtension set, that extension is added when the user types
                        // a bare name.
                        if ((TheDictionary.DictFileFormat ?? "") == (DictionaryFileFormats.DBASE ?? ""))
                        {
                            MainDialogBox.DefaultExt = "DBF";
                        }
                        else
                        {
                            MainDialogBox.DefaultExt = "txt";
                        }

                        // open dialog box and browse folders
                        var userResult = MainDialogBox.ShowDialog();

                        // update fields if new dictionary should be created
                        if (userResult == DialogResult.OK)
                        {
                            {
                                var withBlock = MainDialogBox;
                                // The chosen full name is split back into FilePath and FileName.
                                // ApplicationPath is passed by reference and written back
                                // afterwards because ExtractFileNamePath may change it.
                                string selectedFilePath = withBlock.FileName;
                                var argPath = Globals.ApplicationPath;
                                modDatabaseRoutines.ExtractFileNamePath(ref selectedFilePath, ref FilePath, ref FileName, ref argPath);
                                Globals.ApplicationPath = argPath;
                            } // End With
                        }
                        else
                        {
                            // Cancelling the save dialog counts as failure, the same as answering
                            // No.
                            FileOK = true;
                        }
                    } // End Using
                }
                else
                {
                    FileOK = true;
                }
            }

            // check if file exists
            bool NotBatchMode = !Globals.BatchMode;
            // Runs for both a supplied name and a newly chosen one. FileOK may already be true
            // here; the check still runs, but the method returns false right after. User
            // interaction is allowed only outside batch mode.
            if (modDatabaseRoutines.FileExists(FilePath, FileName, ref FilePathThere, ref NotBatchMode))
            {
                // An existing file counts as a failure unless FileHelper.ReplaceFile returns true.
                // In that case the new file is written over it further down.
                if (!FileHelper.ReplaceFile(FilePath, FileName, true))
                {
                    FileOK = true;
                }
            }
            // check for valid file format before asking user for another file
            else if (!FilePathThere)
            {
                // Both the file and its folder are missing: the name is reported as invalid (with
                // no message in batch mode) and the method fails.
                string UserMessage = FilePath + FileName + "\r\n\r\n";
                UserMessage += TorroTec_Resources.Resources.ThisIsNotAValidFileName;
                if (!Globals.BatchMode)
                    Interaction.MsgBox(UserMessage, MsgBoxStyle.OkOnly);
                FileOK = true;
            }
            else
            {
                // The folder exists but the file does not, so the method first tries to fill it
                // from a machine-specific or base file. If that works, DefaultFile is true and the
                // copied file is used as it is.
                var chosenDictionary = TheDictionary;
                chosenDictionary.DictFilePath = FilePath;
                chosenDictionary.DictFileName = FileName;
                DefaultFile = BaseDictionaryFileExists(ref chosenDictionary);
            }

            // Every failure path above ends here with false, before TheDictionary or the
            // configuration has been changed.
            if (FileOK)
                // prompt user failed, quit
                return false;
            {
                ref var withBlock1 = ref TheDictionary;
                // From here on TheDictionary holds the final path and name. The writers below open
                // DictFilePath + DictFileName, so these two must be set before them.
                withBlock1.DictFilePath = FilePath;
                withBlock1.DictFileName = FileName;

                // now modify fields in user code file
                // set file format for user codes
                if (!DefaultFile)
                {
                    // Code lists and code dictionaries both default to tab-delimited text when no
                    // format has been set.
                    if (string.IsNullOrEmpty(TheDictionary.DictFileFormat))
                    {
                        switch (CodeListOrDictionary)
                        {
                            case CodeListDictionaryConfiguration.FormModes.CodeList:
                                {
                                    TheDictionary.DictFileFormat = DictionaryFileFormats.Text_Tab;
                                    TheDictionary.DictFieldDelimiter = "\t".First();
                                    break;
                                }

                            case CodeListDictionaryConfiguration.FormModes.CodeDictionary:
                                {
                                    TheDictionary.DictFileFormat = DictionaryFileFormats.Text_Tab;
                                    TheDictionary.DictFieldDelimiter = "\t".First();
                                    break;
                                }
                        }
                    }

                    // create fields text and empty file based on file format:
                    switch (TheDictionary.DictFileFormat ?? "")
                    {
                        // Text formats: a tab format keeps the tab delimiter. Anything else
                        // reaching this case is stored as Text_Comma with a comma delimiter.
                        case var case3 when case3 == (DictionaryFileFormats.Text_Comma ?? ""):
                        case var case4 when case4 == (DictionaryFileFormats.Text_Tab ?? ""):
                        case var case5 when case5 == "":
                            {
                                // text file, so see if delimiter is defined
                                if ((TheDictionary.DictFileFormat ?? "") == (DictionaryFileFormats.Text_Tab ?? ""))
                                {
                                    TheDictionary.DictFieldDelimiter = "\t".First();
                                }
                                else
                                {
                                    TheDictionary.DictFileFormat = DictionaryFileFormats.Text_Comma;
                                    TheDictionary.DictFieldDelimiter = Conversions.ToChar(",");
                                }

                                // create fields
                                string[] UserFields;
                                // Header texts: ANTIBIOTIC has fixed names. Other fields use the
                                // dictionary's configured column names: two for a code list, three
                                // for a code dictionary, none for any other mode.
                                switch (TheDictionary.DictFieldName ?? "")
                                {
                                    case "ANTIBIOTIC":
                                        {
                                            UserFields = new[] { "CALNEVIO5 Antibiotic Code", "Local Antibiotic Code", "Antibiotic Name" };
                                            break;
                                        }
                                    default:
                                        {
                                            switch (CodeListOrDictionary)
                                            {
                                                case CodeListDictionaryConfiguration.FormModes.CodeList:
                                                    {
                                                        UserFields = new[] { TheDictionary.DictFieldNameCalnevioCode, TheDictionary.DictFieldNameDescription };
                                                        break;
                                                    }

                                                case CodeListDictionaryConfiguration.FormModes.CodeDictionary:
                                                    {
                                                        UserFields = new[] { TheDictionary.DictFieldNameCalnevioCode, TheDictionary.DictFieldNameLocalCode, TheDictionary.DictFieldNameDescription };
                                                        break;
                                                    }

                                                default:
                                                    {
                                                        UserFields = Array.Empty<string>();
                                                        break;
                                                    }
                                            }

                                            break;
                                        }
                                }

                                // Location, specimen and organism fields then replace those
                                // headers with fixed sets, whatever the mode, and the dictionary
                                // keeps their names for its code, local code and description.
                                // Location headers gain the NHSN columns when the laboratory is an
                                // NHSN laboratory, giving eight columns instead of six.
                                switch (TheDictionary.DictFieldName ?? "")
                                {
                                    case var case6 when case6 == (CommonFields.Location.Ward ?? ""):
                                        {
                                            if (Globals.BaclinkConfig.NhsnLaboratory)
                                            {
                                                UserFields = new[] { "Local Location Code", "Local Location Name", "NHSN Location Code", "Send to NHSN?", "CALNEVIO Location Code", "CALNEVIO Institution Code", "CALNEVIO Department Code", "CALNEVIO Location Type" };
                                            }
                                            else
                                            {
                                                UserFields = new[] { "Local Location Code", "Local Location Name", "CALNEVIO Location Code", "CALNEVIO Institution Code", "CALNEVIO Department Code", "CALNEVIO Location Type" };
                                            }

                                            TheDictionary.DictFieldNameCalnevioCode = UserFields[UserFields.Length - 4];
                                            TheDictionary.DictFieldNameLocalCode = UserFields[0];
                                            TheDictionary.DictFieldNameDescription = UserFields[1];
                                            break;
                                        }

                                    case var case7 when case7 == (CommonFields.Specimen.SpecimenType ?? ""):
                                        {
                                            UserFields = new[] { "CALNEVIO Specimen Code", "CALNEVIO Specimen Number", "Local Specimen Code", "Specimen Name" };
                                            TheDictionary.DictFieldNameCalnevioCode = UserFields[0];
                                            TheDictionary.DictFieldNameLocalCode = UserFields[2];
                                            TheDictionary.DictFieldNameDescription = UserFields[3];
                                            break;
                                        }

                                    case var case8 when case8 == (CommonFields.Microbiology.Organism ?? ""):
                                        {
                                            UserFields = new[] { "CALNEVIO Organism Code", "Local Organism Code", "Organism Name", "CALNEVIO Organism Flag" };
                                            TheDictionary.DictFieldNameCalnevioCode = UserFields[0];
                                            TheDictionary.DictFieldNameLocalCode = UserFields[1];
                                            TheDictionary.DictFieldNameDescription = UserFields[2];
                                            break;
                                        }
                                }

                                // open text file and write field tags
                                using (var objStreamWriter = new StreamWriter(TheDictionary.DictFilePath + TheDictionary.DictFileName, false, fileEncoding))
                                {
                                    // The file is overwritten (append is false) and holds only the
                                    // header row, in the requested encoding. ToLine joins the
                                    // names with the chosen delimiter.
                                    objStreamWriter.WriteLine(ToLine(UserFields, Conversions.ToString(TheDictionary.DictFieldDelimiter), false));
                                }

                                break;
                            }

                        case var case9 when case9 == (DictionaryFileFormats.DBASE ?? ""):
                            {
                                // create fields for dBASE file
                                // write dBASE file based on dictionary format
                                var dBASE_Fields = new List<KeyValuePair<string, dBASE_Field>>();
                                // dBASE columns: WHONETCODE is as wide as the larger of the
                                // dictionary's maximum code length and the export field's database
                                // length, so 6 and 20 give 20. LOCALCODE and DESCRPTION are 100
                                // wide. The names fit the 10-character dBASE field name limit. Any
                                // other mode leaves the list empty.
                                switch (CodeListOrDictionary)
                                {
                                    case CodeListDictionaryConfiguration.FormModes.CodeList:
                                        {
                                            dBASE_Fields.Add(new KeyValuePair<string, dBASE_Field>("WHONETCODE", new dBASE_Field(typeof(string), Math.Max(TheDictionary.DictFieldNameCalnevioCodeMaxLength, Globals.BacLinkFields[TheDictionary.DictFieldNumber].ExportField.dbLength))));
                                            dBASE_Fields.Add(new KeyValuePair<string, dBASE_Field>("DESCRPTION", new dBASE_Field(typeof(string), 100)));
                                            break;
                                        }

                                    case CodeListDictionaryConfiguration.FormModes.CodeDictionary:
                                        {
                                            dBASE_Fields.Add(new KeyValuePair<string, dBASE_Field>("WHONETCODE", new dBASE_Field(typeof(string), Math.Max(TheDictionary.DictFieldNameCalnevioCodeMaxLength, Globals.BacLinkFields[TheDictionary.DictFieldNumber].ExportField.dbLength))));
                                            dBASE_Fields.Add(new KeyValuePair<string, dBASE_Field>("LOCALCODE", new dBASE_Field(typeof(string), 100)));
                                            dBASE_Fields.Add(new KeyValuePair<string, dBASE_Field>("DESCRPTION", new dBASE_Field(typeof(string), 100)));
                                            break;
                                        }
                                }

                                // No records are added: the Writer is built from the field
                                // definitions, using the OEM encoding for the configured country
                                // code, and is disposed at once.
                                using (var TheDBASE_File = new Writer(TheDictionary.DictFilePath + TheDictionary.DictFileName, dBASE_Fields, MainModule.WindowsSystemDefaultOemEncoding(Globals.BaclinkConfig.CountryCode))) { }

                                break;
                            }

                        case var case10 when case10 == (DictionaryFileFormats.SQLite ?? ""):
                            {
                                // create dictionary file
                                SQLite_Database.CreateDatabase(TheDictionary.DictFilePath + TheDictionary.DictFileName);

                                // create SQLite table fields
                                var SQLite_Fields = new List<KeyValuePair<string, dBASE_Field>>();
                                // SQLite columns are named after the dictionary's configured field
                                // names rather than the fixed dBASE names. The code column uses
                                // only DictFieldNameCalnevioCodeMaxLength.
                                switch (CodeListOrDictionary)
                                {
                                    case CodeListDictionaryConfiguration.FormModes.CodeList:
                                        {
                                            SQLite_Fields.Add(new KeyValuePair<string, dBASE_Field>(TheDictionary.DictFieldNameCalnevioCode, new dBASE_Field(typeof(string), TheDictionary.DictFieldNameCalnevioCodeMaxLength)));
                                            SQLite_Fields.Add(new KeyValuePair<string, dBASE_Field>(TheDictionary.DictFieldNameDescription, new dBASE_Field(typeof(string), 100)));
                                            break;
                                        }

                                    case CodeListDictionaryConfiguration.FormModes.CodeDictionary:
                                        {
                                            SQLite_Fields.Add(new KeyValuePair<string, dBASE_Field>(TheDictionary.DictFieldNameCalnevioCode, new dBASE_Field(typeof(string), TheDictionary.DictFieldNameCalnevioCodeMaxLength)));
                                            SQLite_Fields.Add(new KeyValuePair<string, dBASE_Field>(TheDictionary.DictFieldNameLocalCode, new dBASE_Field(typeof(string), 100)));
                                            SQLite_Fields.Add(new KeyValuePair<string, dBASE_Field>(TheDictionary.DictFieldNameDescription, new dBASE_Field(typeof(string), 100)));
                                            break;
                                        }
                                }

                                // The table is named after the export field's database name and is
                                // created in the file just made, so CreateDatabase must run first.
                                SQLite_Database.CreateSQLiteTableDef(TheDictionary.DictFilePath + TheDictionary.DictFileName, Globals.BacLinkFields[TheDictionary.DictFieldNumber].ExportField.dbName, SQLite_Fields);
                                break;
                            }
                    }

                    // update position of each type of field in user code file
                    TheDictionary.DictFieldNumCalnevioCode = 1;

                    // create default code fields
                    switch (TheDictionary.DictFieldName ?? "")
                    {
                        // Column positions are 1-based and follow the header order written above.
                        // The CALNEVIO code defaults to column 1, and only the location layouts move
                        // it. The NHSN location order is local code, name, NHSN code, send flag,
                        // CALNEVIO code, institution, department, location type.
                        case var case11 when case11 == (CommonFields.Location.Ward ?? ""):
                            {
                                if (Globals.BaclinkConfig.NhsnLaboratory)
                                {
                                    TheDictionary.DictNumFields = 8;
                                    TheDictionary.DictFieldNumLocalCode = 1;
                                    {
                                        ref var withBlock2 = ref TheDictionary;
                                        withBlock2.DictFieldNumDescription = 2;
                                        withBlock2.DictFieldNumNhsnLocationCode = 3;
                                        withBlock2.DictFieldNumNhsnLocationSave = 4;
                                        withBlock2.DictFieldNumCalnevioCode = 5;
                                        withBlock2.DictFieldNumCalnevioInstitutionCode = 6;
                                        withBlock2.DictFieldNumCalnevioDepartmentCode = 7;
                                        withBlock2.DictFieldNumCalnevioLocationType = 8;
                                    }

                                    // Location dictionaries always get a tab delimiter at this
                                    // point, whatever format was chosen above.
                                    TheDictionary.DictFieldDelimiter = "\t".First();
                                }
                                else
                                {
                                    TheDictionary.DictNumFields = 6;
                                    TheDictionary.DictFieldNumLocalCode = 1;
                                    {
                                        ref var withBlock3 = ref TheDictionary;
                                        withBlock3.DictFieldNumDescription = 2;
                                        // Zero marks the NHSN columns as absent in the six-column
                                        // location layout.
                                        withBlock3.DictFieldNumNhsnLocationCode = 0;
                                        withBlock3.DictFieldNumNhsnLocationSave = 0;
                                        withBlock3.DictFieldNumCalnevioCode = 3;
                                        withBlock3.DictFieldNumCalnevioInstitutionCode = 4;
                                        withBlock3.DictFieldNumCalnevioDepartmentCode = 5;
                                        withBlock3.DictFieldNumCalnevioLocationType = 6;
                                    }

                                    TheDictionary.DictFieldDelimiter = "\t".First();
                                }

                                break;
                            }

                        case var case12 when case12 == (CommonFields.Specimen.SpecimenType ?? ""):
                            {
                                // Specimen layout: CALNEVIO code 1 (set above), specimen number 2,
                                // local code 3, name 4, matching the four specimen headers.
                                TheDictionary.DictNumFields = 4;
                                TheDictionary.DictFieldNumCalnevioSpecimenTypeNumber = 2;
                                TheDictionary.DictFieldNumLocalCode = 3;
                                TheDictionary.DictFieldNumDescription = 4;
                                break;
                            }

                        case "ANTIBIOTIC":
                        case var case13 when case13 == (CommonFields.Microbiology.Organism ?? ""):
                            {
                                // Antibiotic and organism share one layout: CALNEVIO code 1, local
                                // code 2, description 3.
                                TheDictionary.DictNumFields = 3;
                                TheDictionary.DictFieldNumLocalCode = 2;
                                TheDictionary.DictFieldNumDescription = 3;
                                break;
                            }

                        default:
                            {
                                // create standard coded data file
                                switch (CodeListOrDictionary)
                                {
                                    // Any other field gets two columns for a code list and three
                                    // for a code dictionary. Other modes leave the counts as they
                                    // were.
                                    case CodeListDictionaryConfiguration.FormModes.CodeList:
                                        {
                                            TheDictionary.DictNumFields = 2;
                                            TheDictionary.DictFieldNumCalnevioCode = 1;
                                            TheDictionary.DictFieldNumDescription = 2;
                                            break;
                                        }

                                    case CodeListDictionaryConfiguration.FormModes.CodeDictionary:
                                        {
                                            TheDictionary.DictNumFields = 3;
                                            TheDictionary.DictFieldNumCalnevioCode = 1;
                                            TheDictionary.DictFieldNumLocalCode = 2;
                                            TheDictionary.DictFieldNumDescription = 3;
                                            break;
                                        }
                                }

                                break;
                            }
                    }
                }

                {
                    // save and return
                    SetConfigurationDictionary(TheDictionary);

                    // While the status is 'CONFIGURATION' nothing is saved here. Otherwise the
                    // whole configuration, field table, criteria and import drugs are written to
                    // the temporary valid-entries file.
                    if (Globals.ConfigurationStatus != "CONFIGURATION")
                    {
                        BacLinkConfigurationLibrary.SaveConfigurationFile(Globals.BaclinkConfig, Globals.BacLinkFields, Globals.Criteria, Globals.ImportFileDrugs, Globals.TemporaryFilesPath + Globals.ValidEntriesTempFile);
                    }
                }
            } // End With

            // Also reached when DefaultFile is true. In that case only the path, name and saved
            // settings changed, and no file was built.
            return true;
        }

        /// <summary>
        /// Makes TheDictionary the configuration's antibiotic, location, specimen or organism
        /// dictionary, as its field name says; a dictionary of any other field is left out.
        /// </summary>
        public static void SetConfigurationDictionary(DictionaryInfo TheDictionary)
        {
            switch (TheDictionary.DictFieldName ?? "")
            {
                // Only the four built-in dictionaries are written back into
                // Globals.BaclinkConfig. For other fields the new settings reach the
                // caller only through TheDictionary.
                case "ANTIBIOTIC":
                    {
                        Globals.BaclinkConfig.AntibioticDictionary = TheDictionary;
                        break;
                    }

                case var case14 when case14 == (CommonFields.Location.Ward ?? ""):
                    {
                        Globals.BaclinkConfig.LocationDictionary = TheDictionary;
                        break;
                    }

                case var case15 when case15 == (CommonFields.Specimen.SpecimenType ?? ""):
                    {
                        Globals.BaclinkConfig.SpecimenDictionary = TheDictionary;
                        break;
                    }

                case var case16 when case16 == (CommonFields.Microbiology.Organism ?? ""):
                    {
                        Globals.BaclinkConfig.OrganismDictionary = TheDictionary;
                        break;
                    }
            }
        }

        /// <summary>
        /// Reads one field's code list or code dictionary settings, and optionally its codes, from
        /// an INI-style configuration file. TheUserCodes becomes a 1-based array. Codes come from
        /// inline lines when the section type is TABLE or IfCodeConfiguration is set, or from the
        /// external file through ImportCodesFromFile when the type is FILE. With TheImportCodes
        /// false, only settings are read. The field's CodeList or CodeDictionary is then
        /// overwritten.
        /// </summary>
        public static void RetrieveUserCodes(int TheFieldNumber, CodeListDictionaryConfiguration.FormModes TheCodeListType, ref string ConfigFilePath, ref string ConfigFileName, ref DictionaryInfoEntry[] TheUserCodes, ref bool TheImportCodes, ref bool IfCodeConfiguration)
        {
            int position;
            string TextLine = string.Empty, SectionName = string.Empty, ListOrDictType = string.Empty, FilePath = string.Empty, FileName = string.Empty, FileFormat = string.Empty, DictionaryOrCodeListFieldName = string.Empty, OriginalCodeFieldName = string.Empty, TextFieldName = string.Empty;
            CodeListDictionaryConfiguration.FormModes thisFormMode = CodeListDictionaryConfiguration.FormModes.NotSet;
            int NumTokens = 0;
            string TheString = string.Empty, TheSubString = string.Empty, AssumedFileName = string.Empty;
            // True while the lines being read belong to the section for this field and list type.
            // Only those lines are parsed.
            bool WantedSection = false;
            string[] TokenArray = Array.Empty<string>();
            var DictionaryOrCodeList = new DictionaryInfo();
            string[] PermittedExtensions = Array.Empty<string>();

            // read in user code data from configuration file
            try
            {
                // Return if file doesn't exist
                bool BatchMode = true;
                bool FilePathThere = false;
                // A missing configuration file leaves TheUserCodes and the field's settings
                // exactly as they were.
                if (!modDatabaseRoutines.FileExists(ConfigFilePath, ConfigFileName, ref BatchMode, ref FilePathThere))
                {
                    return;
                }

                // Starts from the field's current settings, so members this method does not assign
                // keep their values.
                switch (TheCodeListType)
                {
                    case CodeListDictionaryConfiguration.FormModes.CodeList:
                        {
                            DictionaryOrCodeList = Globals.BacLinkFields[TheFieldNumber].ExportField.CodeList;
                            break;
                        }

                    case CodeListDictionaryConfiguration.FormModes.CodeDictionary:
                        {
                            DictionaryOrCodeList = Globals.BacLinkFields[TheFieldNumber].ExportField.CodeDictionary;
                            break;
                        }
                }

                // Index 0 is a placeholder and the n-th code read goes to index n, so UBound
                // equals the number of codes.
                TheUserCodes = new DictionaryInfoEntry[1]; // start array at [1]
                int FieldNumber = 0;
                ListOrDictType = string.Empty;
                using (var objStreamReader = new StreamReader(ConfigFilePath + ConfigFileName))
                {
                    // Read contents of file
                    while (!objStreamReader.EndOfStream)
                    {
                        // Lines are trimmed before the first character is tested, so indented
                        // headers and settings are recognised too.
                        TextLine = objStreamReader.ReadLine().Trim();
                        switch (Strings.Left(TextLine, 1) ?? "")
                        {
                            case "[":
                                {
                                    {
                                        TheSubString = Strings.UCase(TextLine);

                                        // some builds may use the old name for Code List, so accept that 'error section' too
                                        TheSubString = TheSubString.Replace("ERROR CHECKING", "CODE LIST");

                                        // check type of list
                                        if (Strings.InStr(TheSubString, "[CODE LIST:") == 1)
                                            thisFormMode = CodeListDictionaryConfiguration.FormModes.CodeList;
                                        else if (Strings.InStr(TheSubString, "[CODE DICTIONARY:") == 1)
                                            thisFormMode = CodeListDictionaryConfiguration.FormModes.CodeDictionary;
                                        else
                                            thisFormMode = CodeListDictionaryConfiguration.FormModes.NotSet;

                                        // it could be one of multiple types; must be the right type and field
                                        if (thisFormMode == TheCodeListType)
                                        {
                                            // Example: '[Code list: ward]' upper-cased is '[CODE
                                            // LIST: WARD]'. The text after the colon is ' WARD]';
                                            // dropping the last character and trimming gives WARD,
                                            // which must equal the field's database name exactly.
                                            SectionName = Strings.UCase(Strings.Mid(TheSubString, Strings.InStr(TheSubString, ":") + 1));
                                            SectionName = Strings.Trim(Strings.Left(SectionName, Strings.Len(SectionName) - 1));
                                            // A header of the other type, or for another field,
                                            // turns WantedSection off, so its lines are skipped
                                            // until the next matching header.
                                            if ((SectionName ?? "") == (Globals.BacLinkFields[TheFieldNumber].ExportField.dbName ?? ""))
                                                WantedSection = true;
                                            else
                                                WantedSection = false;
                                        }
                                        else
                                            WantedSection = false;
                                    }

                                    break;
                                }
                            default:
                                {
                                    // uses BacLink-standard INI file syntax
                                    if (WantedSection)
                                    {
                                        // parse data but ignore comments
                                        TokenArray = new string[1];
                                        // Splits on commas. Code lines give two tokens (list) or
                                        // three (dictionary), read from index 1, while a setting
                                        // line without commas gives one token. Lines with any
                                        // other token count are ignored.
                                        ParseDelimitedLine(TextLine, ",", true, ref NumTokens, ref TokenArray, 0, true);
                                        switch (NumTokens)
                                        {
                                            case 1:
                                                {
                                                    {
                                                        // getting the setting and parameter, so extract them
                                                        // start by isolating the position of = which has to exist
                                                        position = Strings.InStr(TextLine, "=");
                                                        // A one-token line without '=' is not a setting, so
                                                        // continue moves on to the next line of the file.
                                                        if (position == 0) continue;

                                                        // keep only the keyword, and delete leading and trailing blanks
                                                        TheSubString = Strings.UCase(Strings.Trim(Strings.Left(TextLine, position - 1)));

                                                        // keep only the keyword, and delete leading and trailing blanks
                                                        TheSubString = Strings.UCase(Strings.Trim(Strings.Left(TextLine, position - 1)));

                                                        // older versions of BacLink referred to 'valid entry' lists and files
                                                        // these have been changed to 'list' or 'dictionary'
                                                        // so we need to keep backwards compatible with INI keys
                                                        TheSubString = TheSubString.Replace("VALID ENTRY METHOD", "LIST TYPE");
                                                        TheSubString = TheSubString.Replace("VALID ENTRY FILE", "FILE");
                                                        TheSubString = TheSubString.Replace("VALID CODE FIELD", "CALNEVIO CODE FIELD");
                                                        TheSubString = TheSubString.Replace("VALID TEXT FIELD", "DESCRIPTION FIELD");

                                                        // now get the parameter
                                                        TheString = Strings.Trim(Strings.Mid(TextLine, position + 1));
                                                        // Keywords are matched after upper-casing and the
                                                        // legacy renames; for example 'Valid code field =
                                                        // CODE' becomes CALNEVIO CODE FIELD. Unknown keywords
                                                        // are ignored.
                                                        switch (TheSubString ?? "")
                                                        {
                                                            case "LIST TYPE":
                                                            case "DICTIONARY TYPE":
                                                                {
                                                                    // Only TABLE, FILE or an empty value is kept
                                                                    // (upper-cased). NONE and anything else clear the
                                                                    // type, which stops file import and, unless
                                                                    // IfCodeConfiguration is set, inline codes as well.
                                                                    switch (Strings.UCase(TheString) ?? "")
                                                                    {
                                                                        case "TABLE":
                                                                        case "FILE":
                                                                        case "":
                                                                            {
                                                                                ListOrDictType = Strings.UCase(TheString);
                                                                                break;
                                                                            }

                                                                        case "NONE":
                                                                            {
                                                                                ListOrDictType = string.Empty;
                                                                                break;
                                                                            }

                                                                        default:
                                                                            {
                                                                                ListOrDictType = string.Empty;
                                                                                break;
                                                                            }
                                                                    }

                                                                    break;
                                                                }

                                                            case "FILE":
                                                                {
                                                                    {
                                                                        // assume directory is local if none indicated
                                                                        AssumedFileName = TheString;
                                                                        // ExtractFileNamePath splits the value into FilePath
                                                                        // and FileName. ApplicationCodePath is passed by
                                                                        // reference and written back afterwards.
                                                                        var argPath = Globals.ApplicationCodePath;
                                                                        modDatabaseRoutines.ExtractFileNamePath(ref AssumedFileName, ref FilePath, ref FileName, ref argPath);
                                                                        Globals.ApplicationCodePath = argPath;
                                                                    }

                                                                    break;
                                                                }

                                                            case "FILE FORMAT":
                                                                {
                                                                    // The format is stored upper-cased and compared as
                                                                    // stored later on.
                                                                    FileFormat = Strings.UCase(TheString);
                                                                    break;
                                                                }

                                                            // The current keyword and the legacy-mapped one both
                                                            // set the CALNEVIO code column name.
                                                            case "CODE FIELD":
                                                            case "CALNEVIO CODE FIELD":
                                                                {
                                                                    DictionaryOrCodeListFieldName = TheString;
                                                                    break;
                                                                }

                                                            case "ORIGINAL CODE FIELD":
                                                                {
                                                                    OriginalCodeFieldName = TheString;
                                                                    break;
                                                                }

                                                            case "DESCRIPTION FIELD":
                                                                {
                                                                    TextFieldName = TheString;
                                                                    break;
                                                                }
                                                        }

                                                        break;
                                                    }
                                                }

                                            // A two-token line is a code and a description. It is
                                            // taken only when reading a code list with
                                            // TheImportCodes set, and only if TABLE was seen
                                            // earlier in the section or IfCodeConfiguration is
                                            // true, so the type line must come before the codes.
                                            case 2:
                                                {
                                                    {
                                                        // will ignore C-like comments (//) at line beginning
                                                        // Import standard CSV strings files
                                                        if (TheCodeListType == CodeListDictionaryConfiguration.FormModes.CodeList & TheImportCodes & (ListOrDictType == "TABLE" | IfCodeConfiguration))
                                                        {
                                                            // increment and resize list of valid codes
                                                            // add code and explanation to array
                                                            FieldNumber += 1;
                                                            // The array grows by one per code; the third code
                                                            // read resizes it to length 4 and is stored at index
                                                            // 3.
                                                            Array.Resize(ref TheUserCodes, FieldNumber + 1);
                                                            TheUserCodes[FieldNumber].DictCalnevioCode = TokenArray[1];
                                                            TheUserCodes[FieldNumber].DictFullText = TokenArray[2];
                                                        }

                                                        break;
                                                    }
                                                }

                                            // Three tokens are CALNEVIO code, local code and
                                            // description. They are taken only for code
                                            // dictionaries, under the same import and type
                                            // conditions as code lists.
                                            case 3:
                                                {
                                                    if (TheCodeListType == CodeListDictionaryConfiguration.FormModes.CodeDictionary & TheImportCodes && (ListOrDictType == "TABLE" | IfCodeConfiguration))
                                                    {
                                                        // increment and resize list of valid codes
                                                        // add shortened code, code and explanation to array
                                                        FieldNumber += 1;
                                                        Array.Resize(ref TheUserCodes, FieldNumber + 1);
                                                        TheUserCodes[FieldNumber].DictCalnevioCode = TokenArray[1];
                                                        TheUserCodes[FieldNumber].DictLocalCode = TokenArray[2];
                                                        TheUserCodes[FieldNumber].DictFullText = TokenArray[3];
                                                    }

                                                    break;
                                                }

                                            default:
                                                {
                                                    // not valid lines
                                                    // ignore comments (//) at line beginning
                                                    break;
                                                }
                                        }
                                    }
                                }

                                break;
                            }
                    }
                }

                // For food-type fields the description column name is set by culture: CODEX_SPAN
                // when messages are Spanish ('es'), otherwise CODEX_DESC. This overrides any
                // description field read from the section.
                switch (Globals.BacLinkFields[TheFieldNumber].ExportField.dbName ?? "")
                {
                    case "FOOD_TYPE":
                    case "TYPE_ORIG":
                        {
                            {
                                // Local char codes for Spanish food type
                                if (Settings.Default.MessagesCultureCode == "es")
                                {
                                    TextFieldName = "CODEX_SPAN";
                                }
                                // normally it's codex_desc
                                else
                                {
                                    TextFieldName = "CODEX_DESC";
                                }
                            } // End If
                            break;
                        }
                }

                // save configurations to normal BacLink parameters
                {
                    // Everything read from the section goes into the working copy, with empty
                    // strings for settings that were absent. The field name always comes from the
                    // field table.
                    ref var withBlock1 = ref DictionaryOrCodeList;
                    withBlock1.DictFieldNumber = TheFieldNumber;
                    withBlock1.DictFieldName = Globals.BacLinkFields[TheFieldNumber].ExportField.dbName;
                    withBlock1.DictListType = ListOrDictType;
                    withBlock1.DictFilePath = FilePath;
                    withBlock1.DictFileName = FileName;
                    withBlock1.DictFileFormat = FileFormat;
                    withBlock1.DictFieldNameCalnevioCode = DictionaryOrCodeListFieldName;
                    withBlock1.DictFieldNameLocalCode = OriginalCodeFieldName;
                    withBlock1.DictFieldNameDescription = TextFieldName;
                }

                // now read all valid entries, but only values associated with this field
                if (!string.IsNullOrEmpty(FileName) && !string.IsNullOrEmpty(DictionaryOrCodeListFieldName) && (ListOrDictType == "FILE") & TheImportCodes && !IfCodeConfiguration)
                {
                    // Restore codes as they were in previously exported file to allow warning of differences in codes here
                    int importCount = 0;
                    bool importSuccess = false;
                    var ignoreWarnings = false;
                    // File import runs only for type FILE with a file name and code field set,
                    // codes requested and IfCodeConfiguration false. The settings and TheUserCodes
                    // are passed by reference, so the import can replace the codes read above.
                    ImportRoutines.ImportCodesFromFile(TheCodeListType, ref DictionaryOrCodeList, ref PermittedExtensions, ref TheUserCodes, ref importCount, ref importSuccess, ref ignoreWarnings);
                }

                // save CodeList or CodeDictionary to array
                switch (TheCodeListType)
                {
                    // The settings are stored back on the field even when no codes were read.
                    case CodeListDictionaryConfiguration.FormModes.CodeList:
                        {
                            Globals.BacLinkFields[TheFieldNumber].ExportField.CodeList = DictionaryOrCodeList;
                            break;
                        }

                    case CodeListDictionaryConfiguration.FormModes.CodeDictionary:
                        {
                            Globals.BacLinkFields[TheFieldNumber].ExportField.CodeDictionary = DictionaryOrCodeList;
                            break;
                        }
                }
            }
            catch (Exception exception)
            {
                // An exception raised before this store leaves the field's list unchanged.
                // TheUserCodes keeps whatever had been read up to that point.
                var ReturnedValue = false;
                MainModule.SystemErrorHandler(exception, "RetrieveUserCodes", ModuleName, false, ref ReturnedValue);
            }
        }

        /// <summary>
        /// Replaces one field's section in the temporary valid-entries file. Existing content is
        /// filtered by CopyUserCodeTempFile first, then a new section is appended in the layout
        /// RetrieveUserCodes reads. Index 0 of TheUserCodes is skipped, matching the 1-based array
        /// RetrieveUserCodes builds.
        /// </summary>
        public static void SaveUserCodesToTempFile(CodeListDictionaryConfiguration.FormModes TheCodeListType, Type_ImportExportFields[] fields, string fieldName, DictionaryInfo listOrDictionary, DictionaryInfoEntry[] TheUserCodes)
        {
            string SavePath = string.Empty, SaveFileName = string.Empty;
            var defaultList = new DictionaryInfo();
            string FileFormat;
            string SectionHeading = string.Empty;
            bool assumeCodeListFile = false;

            // copy non-BacLink user file to temporary file
            bool batchMode = true;
            // Filtering is needed only when the temp file already exists. Otherwise the appending
            // writer below creates it.
            if (modDatabaseRoutines.FileExists(Globals.TemporaryFilesPath, Globals.ValidEntriesTempFile, ref batchMode, ref assumeCodeListFile))
            {
                string TempFile = Globals.ValidEntriesTempFile;
                CopyUserCodeTempFile(TheCodeListType, Globals.TemporaryFilesPath, TempFile, fields, fieldName);
            }

            // set default values
            FileFormat = DictionaryFileFormats.Text_Tab; // tab-delimited by default
            MainModule.GetDefaultCodeFileName(ref fieldName, TheCodeListType, ref FileFormat, ref SavePath, ref SaveFileName);
            defaultList.DictFilePath = SavePath;
            defaultList.DictFileName = SaveFileName;
            defaultList.DictFileFormat = DictionaryFileFormats.Text_Tab;
            defaultList.DictFieldNameLocalCode = "Local code";
            defaultList.DictFieldNameCalnevioCode = "CALNEVIO code";
            defaultList.DictFieldNameDescription = "Description";

            // write file with type of sections, type of fields and type of file                

            switch (TheCodeListType)
            {
                // The heading supplies both the header ('[Code list: ...]' or '[Code dictionary:
                // ...]') and the type keyword ('List type' or 'Dictionary type').
                // RetrieveUserCodes matches both after upper-casing.
                case CodeListDictionaryConfiguration.FormModes.CodeList:
                    {
                        SectionHeading = "List";
                        break;
                    }

                case CodeListDictionaryConfiguration.FormModes.CodeDictionary:
                    {
                        SectionHeading = "Dictionary";
                        break;
                    }
            }

            // Nothing is written for a field with no list type, no file and no codes; since the
            // old section was removed, the field then has no section. UBound 0 means only the
            // placeholder element, while a list with two codes has UBound 2.
            if (!string.IsNullOrEmpty(listOrDictionary.DictListType) || !string.IsNullOrEmpty(listOrDictionary.DictFileName) || Information.UBound(TheUserCodes, 1) != 0)
            {
                using (var objStreamWriter = new StreamWriter(Globals.TemporaryFilesPath + Globals.ValidEntriesTempFile, true))
                {
                    // A blank line separates sections; CopyUserCodeTempFile treats a blank line as
                    // the end of the section it is copying.
                    objStreamWriter.WriteLine();
                    objStreamWriter.WriteLine("[Code " + Strings.LCase(SectionHeading) + ": " + fieldName + "]");
                    // The type line comes before any code line. RetrieveUserCodes needs that order
                    // because it checks the type as each code line arrives.
                    objStreamWriter.WriteLine(SectionHeading + " type = " + listOrDictionary.DictListType);
                    if (!string.IsNullOrEmpty(listOrDictionary.DictFileName))
                    {
                        // Path and name are written joined as one value, which RetrieveUserCodes
                        // splits again with ExtractFileNamePath.
                        objStreamWriter.WriteLine("File = " + listOrDictionary.DictFilePath + listOrDictionary.DictFileName);
                        objStreamWriter.WriteLine("File format = " + listOrDictionary.DictFileFormat);

                        // original code field only used for dictionaries
                        if (TheCodeListType == CodeListDictionaryConfiguration.FormModes.CodeDictionary && !string.IsNullOrEmpty(listOrDictionary.DictFieldNameLocalCode))
                        {
                            objStreamWriter.WriteLine("Original code field = " + listOrDictionary.DictFieldNameLocalCode);
                        }

                        if (!string.IsNullOrEmpty(listOrDictionary.DictFieldNameCalnevioCode))
                        {
                            objStreamWriter.WriteLine("CALNEVIO Code field = " + listOrDictionary.DictFieldNameCalnevioCode);
                        }

                        if (!string.IsNullOrEmpty(listOrDictionary.DictFieldNameDescription))
                        {
                            objStreamWriter.WriteLine("Description field = " + listOrDictionary.DictFieldNameDescription);
                        }
                    }

                    // Codes are written comma-separated through ToLine: two values for a list,
                    // three for a dictionary. That is the token count RetrieveUserCodes uses to
                    // tell the two kinds apart.
                    for (int I = 1, loopTo5 = Information.UBound(TheUserCodes, 1); I <= loopTo5; I++)
                    {
                        // write code and text to valid entry file depending on type of lists in file
                        switch (TheCodeListType)
                        {
                            case CodeListDictionaryConfiguration.FormModes.CodeList:
                                {
                                    objStreamWriter.WriteLine(ToLine(new[] { TheUserCodes[I].DictCalnevioCode, TheUserCodes[I].DictFullText }, Conversions.ToString(','), false));
                                    break;
                                }

                            case CodeListDictionaryConfiguration.FormModes.CodeDictionary:
                                {
                                    objStreamWriter.WriteLine(ToLine(new[] { TheUserCodes[I].DictCalnevioCode, TheUserCodes[I].DictLocalCode, TheUserCodes[I].DictFullText }, Conversions.ToString(','), false));
                                    break;
                                }
                        }
                    }

                    objStreamWriter.WriteLine();
                }
            }
        }

        /// <summary>
        /// Rewrites the file in place. It keeps only code list and code dictionary sections whose
        /// field matches a database name in fields and that are not the section for fieldName of
        /// theCodeListType. The result goes to a GUID-named file in the same folder, which then
        /// replaces the original; blank lines, lines before the first header and other kinds of
        /// header are never copied.
        /// </summary>
        private static void CopyUserCodeTempFile(CodeListDictionaryConfiguration.FormModes theCodeListType, string sourceFilePath, string sourceFileName, Type_ImportExportFields[] fields, string fieldName)
        {
            bool WriteFile = false;
            try
            {
                // create a unique file name for shadow file
                string shadowFileName = Guid.NewGuid().ToString();
                {
                    // open the file to copy, and filter as appropriate
                    using (var objStreamReader = new StreamReader(sourceFilePath + sourceFileName, Encoding.GetEncoding(Globals.BaclinkConfig.DictionaryFileCodePage)))
                    using (var objStreamWriter = new StreamWriter(sourceFilePath + shadowFileName, false, Encoding.GetEncoding(Globals.BaclinkConfig.DictionaryFileCodePage)))
                    {
                        while (!objStreamReader.EndOfStream)
                        {
                            // Read contents of file
                            string TextLine = objStreamReader.ReadLine().Trim();
                            // A blank line ends the section being copied; the next header decides
                            // whether copying resumes.
                            if (!string.IsNullOrEmpty(TextLine))
                            {
                                if (TextLine.StartsWith("["))
                                {
                                    // get new SectionName, and check if it's being replaced
                                    string TheSubString = TextLine.ToUpperInvariant().Replace("ERROR CHECKING", "CODE LIST");
                                    CodeListDictionaryConfiguration.FormModes thisFormMode;
                                    if (TheSubString.StartsWith("[CODE LIST:"))
                                        thisFormMode = CodeListDictionaryConfiguration.FormModes.CodeList;
                                    else if (TheSubString.StartsWith("[CODE DICTIONARY:"))
                                        thisFormMode = CodeListDictionaryConfiguration.FormModes.CodeDictionary;
                                    else
                                        thisFormMode = CodeListDictionaryConfiguration.FormModes.NotSet;
                                    if (thisFormMode != CodeListDictionaryConfiguration.FormModes.NotSet)
                                    {
                                        // Same extraction as RetrieveUserCodes: '[CODE DICTIONARY:
                                        // WARD]' yields WARD.
                                        string thisFieldName = Strings.Mid(TheSubString, Strings.InStr(TheSubString, ":") + 1);
                                        thisFieldName = Strings.Trim(Strings.Left(thisFieldName, Strings.Len(thisFieldName) - 1));
                                        bool permittedField = false;
                                        // Field names are searched from index 1, so fields[0] is
                                        // never matched. A section for a field not in the table is
                                        // dropped.
                                        for (int I = 1, loopTo1 = Information.UBound(fields, 1); I <= loopTo1; I++)
                                        {
                                            if ((thisFieldName ?? "") == (Strings.UCase(fields[I].ExportField.dbName) ?? ""))
                                            {
                                                permittedField = true;
                                                break;
                                            }
                                        }

                                        // delete section if it matches the field name we are trying to write
                                        WriteFile = ((thisFieldName ?? "") != (fieldName ?? "") || !(theCodeListType == thisFormMode)) & permittedField;
                                        if (WriteFile)
                                        {
                                            // Each kept header is preceded by a blank line,
                                            // restoring the separator that blank-line skipping
                                            // leaves out.
                                            objStreamWriter.WriteLine();
                                            objStreamWriter.WriteLine(TextLine);
                                        }
                                    }
                                }
                                // write line
                                else if (WriteFile)
                                {
                                    objStreamWriter.WriteLine(TextLine);
                                }
                            }
                            else if (WriteFile)
                            {
                                // end of valid section
                                WriteFile = false;
                            }
                        }
                    }

                    // move the work file to override the requested file
                    File.Delete(sourceFilePath + sourceFileName);
                    // The original is deleted first because File.Move fails when the target
                    // exists. Both steps run only after the streams above are closed.
                    File.Move(sourceFilePath + shadowFileName, sourceFilePath + sourceFileName);
                }
            }
            catch
            {
                var ReturnedValue = false;
                // Errors are reported from the Err number and description with this method's name
                // and ModuleName.
                MainModule.SystemErrorHandler(Information.Err().Number, Information.Err().Description, "CopyUserCodeTempFile", ModuleName, false, ref ReturnedValue);
            }
        }
    }
}
