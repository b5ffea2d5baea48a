/*
 * Loads the laboratory's configuration and its code dictionaries. ReadBaclinkConfigurationFile
 * reads the .cfg named in Globals.BaclinkConfig through BacLinkConfigurationLibrary into the
 * configuration, field table, criteria and import-file antibiotics, and copies it to the
 * temporary valid-entries file, where CodeFileLibrary reads the fields' code lists.
 * ImportCodesFromFile reads a code list or dictionary (tab or comma text, SQLite or dBASE) into a
 * one-based DictionaryInfoEntry array; text goes through ImportTextDictionary, the databases are
 * read here. FindCodeFields finds the columns from the header names: the location, specimen,
 * organism and antibiotic dictionaries have fixed names, other fields' files the names their
 * settings give. CreateCodeListDictInfo gives the settings of the code files that the built-in
 * formats ship with.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using TorroTec;
using TorroTec_Resources = TorroTec.TorroTec_Resources;

namespace BacLink
{
    internal static partial class ImportRoutines
    {
        /// <summary>
        /// Reads the configuration file named by Globals.BaclinkConfig.ConfigurationFilePath and
        /// ConfigurationFileName into Globals.BaclinkConfig, BacLinkFields, Criteria and
        /// ImportFileDrugs, finds the standard fields of the new field table and copies the file
        /// to the temporary valid-entries file. Returns false, with cantRead set and the globals
        /// unchanged, when the file is missing or is not a configuration. forceReadOnly comes back
        /// true also when the file itself is read-only. Mode "IMPORT" is the read before a
        /// conversion, whose caller reports a failure itself, or the main form's read after one;
        /// other modes report it here, on the error stream in batch mode.
        /// </summary>
        public static bool ReadBaclinkConfigurationFile(ref bool forceReadOnly, ref bool cantRead, string mode)
        {
            string configurationPath = Globals.BaclinkConfig.ConfigurationFilePath;
            string configurationFile = Globals.BaclinkConfig.ConfigurationFileName;
            string configurationFullName = configurationPath + configurationFile;
            try
            {
                var config = Globals.BaclinkConfig;
                var fields = Globals.BacLinkFields;
                var criteria = Globals.Criteria;
                var drugs = Globals.ImportFileDrugs;
                cantRead = string.IsNullOrEmpty(configurationFile) || !BacLinkConfigurationLibrary.ReadConfigurationFile(configurationFullName, ref config, ref fields, ref criteria, ref drugs);
                if (cantRead)
                {
                    if (mode != "IMPORT")
                    {
                        string message = TorroTec_Resources.Resources.ConfigurationProblem + "\r\n" + configurationFullName;
                        if (Globals.BatchMode)
                        {
                            Console.Error.WriteLine(message);
                        }
                        else
                        {
                            MessageBox.Show(message, TorroTec_Resources.Resources.ConfigurationFile, MessageBoxButtons.OK);
                        }
                    }

                    return false;
                }

                // The folder and name stay as the caller wrote them.
                config.ConfigurationFilePath = configurationPath;
                config.ConfigurationFileName = configurationFile;
                Globals.BaclinkConfig = config;
                Globals.BacLinkFields = fields;
                Globals.Criteria = criteria;
                Globals.ImportFileDrugs = drugs;
                FindStandardExportFields();

                if (!forceReadOnly)
                {
                    forceReadOnly = (File.GetAttributes(configurationFullName) & FileAttributes.ReadOnly) != 0;
                }

                // The code lists typed into tables live only in the file's code sections, which
                // RetrieveUserCodes reads from the valid-entries file.
                File.Copy(configurationFullName, Globals.TemporaryFilesPath + Globals.ValidEntriesTempFile, true);
                return true;
            }
            catch (Exception ex)
            {
                bool quitNow = false;
                cantRead = true;
                MainModule.SystemErrorHandler(ex, nameof(ReadBaclinkConfigurationFile), ModuleName, false, ref quitNow);
                return false;
            }
        }

        /// <summary>
        /// Reads the codes of a code list or code dictionary file into theDictionaryCodes, a
        /// one-based array (slot 0 empty), and its column names into theDictionaryHeaders,
        /// one-based too. numberOfCodes caps the codes read (0 or less: all) and comes back as the
        /// number read. With ifValidDictionaryCheck only the columns are found. ifUpdateDictionary
        /// comes back true when the file has an older layout that UpdateDictionaries rewrites.
        /// The column numbers, count and delimiter found are recorded in theDictionary; a text
        /// dictionary without a format gets the one its header suggests. A missing location,
        /// specimen, organism or antibiotic text dictionary is first copied from its base file or
        /// created with its header, so that codes learned later have a layout to be added in.
        /// </summary>
        public static void ImportCodesFromFile(CodeListDictionaryConfiguration.FormModes theCodeListOrDictionary, ref DictionaryInfo theDictionary, ref string[] theDictionaryHeaders, ref DictionaryInfoEntry[] theDictionaryCodes, ref int numberOfCodes, ref bool ifValidDictionaryCheck, ref bool ifUpdateDictionary)
        {
            int maximumCodes = numberOfCodes;
            bool badDictionary = false;
            numberOfCodes = 0;
            ifUpdateDictionary = false;
            theDictionaryHeaders = new string[1];
            theDictionaryCodes = new DictionaryInfoEntry[1];
            try
            {
                if (string.IsNullOrEmpty(theDictionary.DictFileName))
                {
                    return;
                }

                string dictionaryFile = theDictionary.DictFilePath + theDictionary.DictFileName;
                if (!File.Exists(dictionaryFile) && !CreateMissingDictionary(ref theDictionary))
                {
                    // A dBASE file not made yet has the columns CodeFileLibrary gives a new one,
                    // which the dictionary editor opens empty.
                    if (theDictionary.DictFileFormat == DictionaryFileFormats.DBASE)
                    {
                        theDictionaryHeaders = theCodeListOrDictionary == CodeListDictionaryConfiguration.FormModes.CodeDictionary
                            ? new[] { null, "WHONETCODE", "LOCALCODE", "DESCRPTION" }
                            : new[] { null, "WHONETCODE", "DESCRPTION" };
                    }

                    return;
                }

                string fileFormat = theDictionary.DictFileFormat ?? "";
                if (fileFormat == DictionaryFileFormats.SQLite || fileFormat == DictionaryFileFormats.DBASE)
                {
                    ImportDatabaseDictionary(theCodeListOrDictionary, ref theDictionary, ref theDictionaryHeaders, ref theDictionaryCodes, maximumCodes, ifValidDictionaryCheck, ref badDictionary, ref ifUpdateDictionary);
                }
                else
                {
                    string delimiter;
                    if (fileFormat == DictionaryFileFormats.Text_Tab)
                    {
                        delimiter = "\t";
                    }
                    else if (fileFormat == DictionaryFileFormats.Text_Comma)
                    {
                        delimiter = ",";
                    }
                    else
                    {
                        // The master dictionaries, and laboratory dictionaries named but never
                        // set up, have no format; SaveCodeToDictionary needs one to add codes.
                        delimiter = new FileInfo(dictionaryFile).Length > 0 ? GuessDictionaryDelimiter(dictionaryFile) : "\t";
                        theDictionary.DictFileFormat = delimiter == "," ? DictionaryFileFormats.Text_Comma : DictionaryFileFormats.Text_Tab;
                    }

                    theDictionary.DictFieldDelimiter = delimiter[0];
                    string calnevioCode = string.Empty;
                    ImportTextDictionary(ref theDictionaryHeaders, ref theDictionaryCodes, ref theDictionary, theCodeListOrDictionary, maximumCodes, CalnevioCodeSize(theDictionary), ref calnevioCode, delimiter, ref badDictionary, ifValidDictionaryCheck, ifUpdateDictionary);

                    // ImportTextDictionary takes the update flag by value, so the layout is
                    // looked at again on a copy of the settings.
                    var layout = theDictionary;
                    bool badLayout = false;
                    FindCodeFields(theDictionaryHeaders, ref layout, theCodeListOrDictionary, Information.UBound(theDictionaryHeaders, 1), ref badLayout, ref ifUpdateDictionary);
                }

                numberOfCodes = Information.UBound(theDictionaryCodes, 1);
                if (badDictionary)
                {
                    ConversionMessage?.Invoke(TorroTec_Resources.Resources.ThereIsAnErrorInTheDictionary + "\t" + theDictionary.DictFileName);
                }
            }
            catch (Exception ex)
            {
                bool quitNow = false;
                MainModule.SystemErrorHandler(ex, nameof(ImportCodesFromFile), ModuleName, false, ref quitNow);
            }
        }

        /// <summary>
        /// Finds the columns of a code file from its header names (theHeaders one-based,
        /// numFields of them) and records their numbers in theDictionary, 0 for a column not
        /// found. The location, specimen, organism and antibiotic dictionaries have the fixed
        /// column names CodeFileLibrary.CreateUserCodeFile writes (the names set in the
        /// dictionary are taken too). Other fields' files are searched for the names their
        /// settings give, and a name not set stands for the column CreateUserCodeFile puts there:
        /// the code first, then in a dictionary the local code, then the description.
        /// badDictionary is set when the code column, or a dictionary's local code column, is
        /// missing. ifUpdateDictionary is set for the older text layouts UpdateDictionaries
        /// rewrites: an antibiotic dictionary headed CALNEVIO Antibiotic Code (comma-delimited,
        /// marked version A), an organism dictionary without its flag column, and a
        /// tab-delimited location dictionary without institution, department or location type.
        /// </summary>
        public static void FindCodeFields(string[] theHeaders, ref DictionaryInfo theDictionary, CodeListDictionaryConfiguration.FormModes theCodeListOrDictionary, int numFields, ref bool badDictionary, ref bool ifUpdateDictionary)
        {
            int lastColumn = Math.Min(numFields, theHeaders == null ? 0 : theHeaders.Length - 1);
            int Find(params string[] names)
            {
                for (int i = 1; i <= lastColumn; i++)
                {
                    foreach (string name in names)
                    {
                        if (!string.IsNullOrWhiteSpace(name) && string.Equals((theHeaders[i] ?? "").Trim(), name.Trim(), StringComparison.OrdinalIgnoreCase))
                        {
                            return i;
                        }
                    }
                }

                return 0;
            }

            int Default(string name, int column) => string.IsNullOrWhiteSpace(name) ? (column <= lastColumn ? column : 0) : Find(name);

            string codeName = theDictionary.DictFieldNameCalnevioCode;
            string localName = theDictionary.DictFieldNameLocalCode;
            string descriptionName = theDictionary.DictFieldNameDescription;
            string fileFormat = theDictionary.DictFileFormat ?? "";
            bool isTab = fileFormat == DictionaryFileFormats.Text_Tab;
            bool isText = isTab || fileFormat == DictionaryFileFormats.Text_Comma || fileFormat.Length == 0;
            bool needsLocalCode = theCodeListOrDictionary == CodeListDictionaryConfiguration.FormModes.CodeDictionary;
            bool update = false;

            ref var d = ref theDictionary;
            d.DictFieldNumCalnevioCode = 0;
            d.DictFieldNumLocalCode = 0;
            d.DictFieldNumDescription = 0;
            d.DictFieldNumCalnevioInstitutionCode = 0;
            d.DictFieldNumCalnevioDepartmentCode = 0;
            d.DictFieldNumCalnevioLocationType = 0;
            d.DictFieldNumCalnevioOrganismFlag = 0;
            d.DictFieldNumCalnevioSpecimenTypeNumber = 0;
            d.DictFieldNumNhsnLocationCode = 0;
            d.DictFieldNumNhsnLocationSave = 0;

            switch (d.DictFieldName ?? "")
            {
                case CommonFields.Location.Ward:
                    d.DictFieldNumLocalCode = Find("Local Location Code", localName);
                    d.DictFieldNumDescription = Find("Local Location Name", descriptionName);
                    d.DictFieldNumNhsnLocationCode = Find("NHSN Location Code");
                    d.DictFieldNumNhsnLocationSave = Find("Send to NHSN?");
                    d.DictFieldNumCalnevioCode = Find("CALNEVIO Location Code", codeName);
                    d.DictFieldNumCalnevioInstitutionCode = Find("CALNEVIO Institution Code");
                    d.DictFieldNumCalnevioDepartmentCode = Find("CALNEVIO Department Code");
                    d.DictFieldNumCalnevioLocationType = Find("CALNEVIO Location Type");
                    update = isTab && (d.DictFieldNumCalnevioInstitutionCode == 0 || d.DictFieldNumCalnevioDepartmentCode == 0 || d.DictFieldNumCalnevioLocationType == 0);
                    break;

                case CommonFields.Specimen.SpecimenType:
                    d.DictFieldNumCalnevioCode = Find("CALNEVIO Specimen Code", codeName);
                    d.DictFieldNumCalnevioSpecimenTypeNumber = Find("CALNEVIO Specimen Number");
                    d.DictFieldNumLocalCode = Find("Local Specimen Code", localName);
                    d.DictFieldNumDescription = Find("Specimen Name", descriptionName);
                    break;

                case CommonFields.Microbiology.Organism:
                    d.DictFieldNumCalnevioCode = Find("CALNEVIO Organism Code", codeName);
                    d.DictFieldNumLocalCode = Find("Local Organism Code", localName);
                    d.DictFieldNumDescription = Find("Organism Name", descriptionName);
                    d.DictFieldNumCalnevioOrganismFlag = Find("CALNEVIO Organism Flag");
                    update = isText && d.DictFieldNumCalnevioOrganismFlag == 0;
                    break;

                case "ANTIBIOTIC":
                    d.DictFieldNumCalnevioCode = Find("CALNEVIO5 Antibiotic Code", codeName);
                    if (d.DictFieldNumCalnevioCode == 0)
                    {
                        // The layout before codes carried their potency.
                        d.DictFieldNumCalnevioCode = Find("CALNEVIO Antibiotic Code");
                        if (d.DictFieldNumCalnevioCode > 0)
                        {
                            d.DictVersion = "A";
                            update = fileFormat == DictionaryFileFormats.Text_Comma;
                        }
                    }

                    d.DictFieldNumLocalCode = Find("Local Antibiotic Code", localName);
                    d.DictFieldNumDescription = Find("Antibiotic Name", descriptionName);
                    break;

                default:
                    d.DictFieldNumCalnevioCode = Default(codeName, 1);
                    if (needsLocalCode)
                    {
                        d.DictFieldNumLocalCode = Default(localName, 2);
                        d.DictFieldNumDescription = Default(descriptionName, 3);
                    }
                    else
                    {
                        d.DictFieldNumDescription = Default(descriptionName, 2);
                    }

                    break;
            }

            badDictionary = d.DictFieldNumCalnevioCode == 0 || (needsLocalCode && d.DictFieldNumLocalCode == 0);
            ifUpdateDictionary = update && !badDictionary;
        }

        /// <summary>
        /// The settings of a code list or code dictionary shipped as a tab-delimited text file,
        /// in the program's code folder (inCodeFolder) or else in the configuration folder. A
        /// code list has the columns CALNEVIO code and Description, a code dictionary CALNEVIO
        /// code, Local code and Description, the names CodeFileLibrary gives new code files. The
        /// field's name and number are recorded.
        /// </summary>
        public static DictionaryInfo CreateCodeListDictInfo(string fieldName, int fieldNumber, CodeListDictionaryConfiguration.FormModes theCodeListOrDictionary, string fileName, bool inCodeFolder)
        {
            bool dictionary = theCodeListOrDictionary == CodeListDictionaryConfiguration.FormModes.CodeDictionary;
            return new DictionaryInfo
            {
                DictListType = "FILE",
                DictFilePath = inCodeFolder ? Globals.ApplicationCodePath : Globals.BaclinkConfig.ConfigurationFilePath,
                DictFileName = fileName,
                DictFileFormat = DictionaryFileFormats.Text_Tab,
                DictFieldDelimiter = '\t',
                DictFieldName = fieldName,
                DictFieldNumber = fieldNumber,
                DictFieldNameCalnevioCode = "CALNEVIO code",
                DictFieldNameLocalCode = dictionary ? "Local code" : string.Empty,
                DictFieldNameDescription = "Description",
                DictNumFields = dictionary ? 3 : 2,
                DictFieldNumCalnevioCode = 1,
                DictFieldNumLocalCode = dictionary ? 2 : 0,
                DictFieldNumDescription = dictionary ? 3 : 2
            };
        }

        /// <summary>
        /// Reads a SQLite dictionary (the table named after the field) or a dBASE one into
        /// headers and codes, like ImportTextDictionary does for text: codes cut to the field's
        /// length unless they are the ignored-code marker, rows without code and local code
        /// left out.
        /// </summary>
        private static void ImportDatabaseDictionary(CodeListDictionaryConfiguration.FormModes theCodeListOrDictionary, ref DictionaryInfo theDictionary, ref string[] theDictionaryHeaders, ref DictionaryInfoEntry[] theDictionaryCodes, int maximumCodes, bool ifValidDictionaryCheck, ref bool badDictionary, ref bool ifUpdateDictionary)
        {
            string dictionaryFile = theDictionary.DictFilePath + theDictionary.DictFileName;
            var table = new DataTable();
            if (theDictionary.DictFileFormat == DictionaryFileFormats.SQLite)
            {
                using (var connection = new SQLiteConnection(SQLite_Database.GetSQLiteConnectionString(dictionaryFile)))
                {
                    connection.Open();
                    using (var adapter = new SQLiteDataAdapter("SELECT * FROM " + SQLite_Database.QuoteName(theDictionary.DictFieldName ?? ""), connection))
                    {
                        adapter.Fill(table);
                    }
                }
            }
            else
            {
                using (var reader = new TorroTec.dBASE_Library.Reader(dictionaryFile, MainModule.WindowsSystemDefaultOemEncoding(Globals.BaclinkConfig.CountryCode), null, false))
                {
                    table = reader.GetDataTable();
                }

                // Drops the records marked deleted.
                table.AcceptChanges();
            }

            int columnCount = table.Columns.Count;
            theDictionaryHeaders = new string[columnCount + 1];
            for (int i = 1; i <= columnCount; i++)
            {
                theDictionaryHeaders[i] = table.Columns[i - 1].ColumnName;
            }

            FindCodeFields(theDictionaryHeaders, ref theDictionary, theCodeListOrDictionary, columnCount, ref badDictionary, ref ifUpdateDictionary);
            theDictionary.DictNumFields = columnCount;
            // The text rewrites of UpdateDictionaries do not apply to a database.
            ifUpdateDictionary = false;
            if (ifValidDictionaryCheck || badDictionary)
            {
                return;
            }

            int codeSize = CalnevioCodeSize(theDictionary);
            var d = theDictionary;
            var entries = new List<DictionaryInfoEntry>(table.Rows.Count + 1) { default };
            foreach (DataRow row in table.Rows)
            {
                string code = Cell(row, d.DictFieldNumCalnevioCode);
                string localCode = Cell(row, d.DictFieldNumLocalCode);
                if (code.Length == 0 && localCode.Length == 0)
                {
                    continue;
                }
                if (code != CodeListConstants.IgnoredCode)
                {
                    code = Strings.Left(code, codeSize).Trim();
                }
                entries.Add(new DictionaryInfoEntry
                {
                    DictCalnevioCode = code,
                    DictLocalCode = localCode,
                    DictFullText = Cell(row, d.DictFieldNumDescription),
                    DictCalnevioInstitutionCode = Cell(row, d.DictFieldNumCalnevioInstitutionCode),
                    DictCalnevioDepartmentCode = Cell(row, d.DictFieldNumCalnevioDepartmentCode),
                    DictCalnevioLocationType = Cell(row, d.DictFieldNumCalnevioLocationType),
                    DictCalnevioSpecimenNumber = Cell(row, d.DictFieldNumCalnevioSpecimenTypeNumber),
                    DictCalnevioOrganismFlags = Cell(row, d.DictFieldNumCalnevioOrganismFlag).ToUpperInvariant()
                });
                if (maximumCodes > 0 && entries.Count - 1 >= maximumCodes)
                {
                    break;
                }
            }

            theDictionaryCodes = entries.ToArray();
        }

        /// <summary>The trimmed text of a row's column by its one-based number; "" for 0.</summary>
        private static string Cell(DataRow row, int column)
        {
            return column > 0 && column <= row.Table.Columns.Count ? DatabaseHelper.NullSafeString(row[column - 1]).Trim() : string.Empty;
        }

        /// <summary>
        /// The longest standard code a dictionary holds: the output length of the field it
        /// serves, or its own recorded maximum when larger; no limit when neither is known (the
        /// antibiotic dictionaries, whose codes carry the potency).
        /// </summary>
        private static int CalnevioCodeSize(DictionaryInfo theDictionary)
        {
            long size = theDictionary.DictFieldNameCalnevioCodeMaxLength;
            var fields = Globals.BacLinkFields;
            string fieldName = theDictionary.DictFieldName;
            if (fields != null && !string.IsNullOrEmpty(fieldName))
            {
                int fieldNumber = theDictionary.DictFieldNumber;
                if (fieldNumber <= 0 || fieldNumber >= fields.Length || fields[fieldNumber].ExportField.dbName != fieldName)
                {
                    fieldNumber = Array.FindIndex(fields, f => f.ExportField.dbName == fieldName);
                }
                if (fieldNumber > 0)
                {
                    size = Math.Max(size, fields[fieldNumber].ExportField.dbLength);
                }
            }

            return size > 0 && size < int.MaxValue ? (int)size : int.MaxValue;
        }

        /// <summary>
        /// For a missing location, specimen, organism or antibiotic text dictionary whose folder
        /// exists: copies its base file in through CodeFileLibrary.BaseDictionaryFileExists, or
        /// else writes a file holding only the header CodeFileLibrary.CreateUserCodeFile writes
        /// for it. Returns whether the file is there now.
        /// </summary>
        private static bool CreateMissingDictionary(ref DictionaryInfo theDictionary)
        {
            string[] header;
            switch (theDictionary.DictFieldName ?? "")
            {
                case "ANTIBIOTIC":
                    header = new[] { "CALNEVIO5 Antibiotic Code", "Local Antibiotic Code", "Antibiotic Name" };
                    break;
                case CommonFields.Location.Ward:
                    header = Globals.BaclinkConfig.NhsnLaboratory
                        ? new[] { "Local Location Code", "Local Location Name", "NHSN Location Code", "Send to NHSN?", "CALNEVIO Location Code", "CALNEVIO Institution Code", "CALNEVIO Department Code", "CALNEVIO Location Type" }
                        : new[] { "Local Location Code", "Local Location Name", "CALNEVIO Location Code", "CALNEVIO Institution Code", "CALNEVIO Department Code", "CALNEVIO Location Type" };
                    break;
                case CommonFields.Specimen.SpecimenType:
                    header = new[] { "CALNEVIO Specimen Code", "CALNEVIO Specimen Number", "Local Specimen Code", "Specimen Name" };
                    break;
                case CommonFields.Microbiology.Organism:
                    header = new[] { "CALNEVIO Organism Code", "Local Organism Code", "Organism Name", "CALNEVIO Organism Flag" };
                    break;
                default:
                    return false;
            }

            string fileFormat = theDictionary.DictFileFormat ?? "";
            bool isText = fileFormat.Length == 0 || fileFormat == DictionaryFileFormats.Text_Tab || fileFormat == DictionaryFileFormats.Text_Comma;
            if (!isText || string.IsNullOrEmpty(theDictionary.DictFilePath) || !Directory.Exists(theDictionary.DictFilePath))
            {
                return false;
            }

            if (CodeFileLibrary.BaseDictionaryFileExists(ref theDictionary))
            {
                return true;
            }

            if (fileFormat.Length == 0)
            {
                theDictionary.DictFileFormat = DictionaryFileFormats.Text_Tab;
            }
            string delimiter = theDictionary.DictFileFormat == DictionaryFileFormats.Text_Comma ? "," : "\t";
            File.WriteAllText(theDictionary.DictFilePath + theDictionary.DictFileName, string.Join(delimiter, header) + Environment.NewLine, Encoding.GetEncoding(Globals.BaclinkConfig.DictionaryFileCodePage));
            return true;
        }
    }
}
