/*
 * The program's configuration and code dictionaries as a conversion and the code list forms use
 * them: a tab-delimited laboratory dictionary and a dBASE code file read through
 * ImportRoutines.ImportCodesFromFile into their columns, the unmatched-code log of CodeLogging
 * keeping one row for a code in any letter case and deleting it, and a bad or missing
 * configuration refused through ReadBaclinkConfigurationFile's cantRead flag.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using TorroTec;
using Xunit;

namespace BacLink.Tests
{
    public class DictionaryTests : IDisposable
    {
        private readonly string folder = MainModule.FixPath(Path.Combine(Path.GetTempPath(), "baclink-dict-" + Guid.NewGuid().ToString("N")));
        private readonly bool batchMode = Globals.BatchMode;
        private readonly string applicationPath = Globals.ApplicationPath;
        private readonly string temporaryFilesPath = Globals.TemporaryFilesPath;

        public DictionaryTests()
        {
            Directory.CreateDirectory(folder);
            // As a batch run stands after its configuration is read: the standard field table.
            // The text code page is named, as the system default (0) cannot be looked up under
            // Mono once an Excel conversion has registered the code page provider.
            Globals.BatchMode = true;
            Globals.TemporaryFilesPath = folder;
            Globals.BaclinkConfig = new Type_BacLinkConfiguration { ConfigurationFilePath = folder, ConfigurationFileName = "lab.cfg", CountryCode = "GBR", LaboratoryCode = "LAB", DictionaryFileCodePage = 65001 };
            ImportRoutines.DefineStandardImportFields();
            ImportRoutines.FindStandardExportFields();
            Globals.Criteria = new Criteria[1];
        }

        public void Dispose()
        {
            Globals.BatchMode = batchMode;
            Globals.ApplicationPath = applicationPath;
            Globals.TemporaryFilesPath = temporaryFilesPath;
            Directory.Delete(folder, true);
        }

        [Fact]
        public void TabLocationDictionaryIsReadFromItsNamedColumns()
        {
            // The location layout puts the local code first and the CALNEVIO code third.
            File.WriteAllText(folder + "CodeDict_Location_LAB.txt",
                "Local Location Code\tLocal Location Name\tCALNEVIO Location Code\tCALNEVIO Institution Code\tCALNEVIO Department Code\tCALNEVIO Location Type\r\n" +
                "ICU1\tIntensive care\ticu\tH1\tmed\tin\r\n" +
                "\r\n" +
                "W2\tWard two\tw2\tH1\tsur\tin\r\n");
            var dictionary = new DictionaryInfo { DictFilePath = folder, DictFileName = "CodeDict_Location_LAB.txt", DictFileFormat = DictionaryFileFormats.Text_Tab, DictFieldName = CommonFields.Location.Ward };
            string[] headers = null;
            DictionaryInfoEntry[] codes = null;
            int count = 100000;
            bool headersOnly = false, update = false;

            ImportRoutines.ImportCodesFromFile(CodeListDictionaryConfiguration.FormModes.CodeDictionary, ref dictionary, ref headers, ref codes, ref count, ref headersOnly, ref update);

            Assert.Equal(2, count);
            Assert.False(update);
            Assert.Equal(new[] { 3, 1, 2, 4, 5, 6 }, new[] { dictionary.DictFieldNumCalnevioCode, dictionary.DictFieldNumLocalCode, dictionary.DictFieldNumDescription,
                dictionary.DictFieldNumCalnevioInstitutionCode, dictionary.DictFieldNumCalnevioDepartmentCode, dictionary.DictFieldNumCalnevioLocationType });
            Assert.Equal(new[] { "icu|ICU1|Intensive care|H1|med|in", "w2|W2|Ward two|H1|sur|in" },
                codes.Skip(1).Select(c => string.Join("|", c.DictCalnevioCode, c.DictLocalCode, c.DictFullText, c.DictCalnevioInstitutionCode, c.DictCalnevioDepartmentCode, c.DictCalnevioLocationType)));
        }

        [Fact]
        public void DBaseCodeFileOfAFieldIsCreatedFilledAndReadBackThroughItsSection()
        {
            // The code list form's "File" choice: a new dBASE dictionary for the specimen reason,
            // codes learned into it, its section written to the valid-entries file on OK.
            int field = Globals.FieldNumber.SpecimenReason;
            string dbName = Globals.BacLinkFields[field].ExportField.dbName;
            var dictionary = new DictionaryInfo
            {
                DictListType = "FILE", DictFilePath = folder, DictFileName = "reasons.dbf", DictFileFormat = DictionaryFileFormats.DBASE, DictFieldName = dbName, DictFieldNumber = field,
                DictFieldNameCalnevioCode = "WHONETCODE", DictFieldNameLocalCode = "LOCALCODE", DictFieldNameDescription = "DESCRPTION"
            };
            var mode = CodeListDictionaryConfiguration.FormModes.CodeDictionary;
            Assert.True(CodeFileLibrary.CreateUserCodeFile(ref dictionary, ref mode, Encoding.UTF8));
            foreach (var entry in new[] { new DictionaryInfoEntry { DictCalnevioCode = "cl", DictLocalCode = "CLIN", DictFullText = "Clinical" }, new DictionaryInfoEntry { DictCalnevioCode = "sc", DictLocalCode = "SCR", DictFullText = "Screening" } })
            {
                var learned = entry;
                ImportRoutines.SaveCodeToDictionary(ref dictionary, ref learned);
            }
            CodeFileLibrary.SaveUserCodesToTempFile(mode, Globals.BacLinkFields, dbName, dictionary, new DictionaryInfoEntry[1]);

            // The field forgets its settings; reading its section brings them and the codes back.
            Globals.BacLinkFields[field].ExportField.CodeDictionary = new DictionaryInfo();
            DictionaryInfoEntry[] codes = null;
            string path = Globals.TemporaryFilesPath, name = Globals.ValidEntriesTempFile;
            bool importCodes = true, configuring = false;
            CodeFileLibrary.RetrieveUserCodes(field, mode, ref path, ref name, ref codes, ref importCodes, ref configuring);

            DictionaryInfo read = Globals.BacLinkFields[field].ExportField.CodeDictionary;
            Assert.Equal(new object[] { "FILE", folder, "reasons.dbf", DictionaryFileFormats.DBASE, 1, 2, 3 },
                new object[] { read.DictListType, read.DictFilePath, read.DictFileName, read.DictFileFormat, read.DictFieldNumCalnevioCode, read.DictFieldNumLocalCode, read.DictFieldNumDescription });
            Assert.Equal(new[] { "cl|CLIN|Clinical", "sc|SCR|Screening" }, codes.Skip(1).Select(c => string.Join("|", c.DictCalnevioCode, c.DictLocalCode, c.DictFullText)));
        }

        [Fact]
        public void UnmatchedCodeInOtherLetterCaseSharesItsLogRowAndIsDeletedFromIt()
        {
            Globals.ApplicationPath = folder;
            int organism = Globals.FieldNumber.Organism;
            var codes = new string[Globals.BacLinkFields.Length + 2][];
            var counts = new int[codes.Length][];
            var patients = new string[codes.Length][];
            var specimens = new string[codes.Length][];
            patients[organism] = new[] { null, "P1" };
            specimens[organism] = new[] { null, "S1" };

            // Two conversions, each starting the log as ImportMain does (BatchTests counts a code
            // over two runs through ImportMain); here the second run sees it in lower case.
            foreach (var (code, isolates) in new[] { ("QQQ", 3), ("qqq", 2) })
            {
                CodeLogging.CreateBacLinkLogFile();
                codes[organism] = new[] { null, code };
                counts[organism] = new[] { 0, isolates };
                CodeLogging.CreateBacLinkLog(codes, counts, patients, specimens);
            }

            string Rows()
            {
                using (var connection = new SQLiteConnection(SQLite_Database.GetSQLiteConnectionString(folder + Globals.BacLinkLogSQLiteFileName)))
                using (var command = new SQLiteCommand("SELECT ColumnHeader, Code, NumberOfIsolates, NumberOfIsolatesForRun, LabCode FROM Unmatched_Codes", connection))
                {
                    connection.Open();
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        var rows = new StringBuilder();
                        while (reader.Read()) rows.Append(string.Join("|", reader[0], reader[1], reader[2], reader[3], reader[4]) + ";");
                        return rows.ToString();
                    }
                }
            }
            Assert.Equal(CommonFields.Microbiology.Organism + "|QQQ|5|2|LAB;", Rows());

            CodeLogging.DeleteCodeFromDatabase("qqq", CommonFields.Microbiology.Organism);
            Assert.Equal(string.Empty, Rows());
        }

        [Fact]
        public void BadOrMissingConfigurationIsNotRead()
        {
            File.WriteAllText(folder + "notes.cfg", "Laboratory code = XYZ\r\n[Import file]\r\nFile format = TEXT\r\n");
            foreach (string name in new[] { "notes.cfg", "missing.cfg" })
            {
                Globals.BaclinkConfig = new Type_BacLinkConfiguration { ConfigurationFilePath = folder, ConfigurationFileName = name, LaboratoryCode = "LAB" };
                bool forceReadOnly = true, cantRead = false;

                Assert.False(ImportRoutines.ReadBaclinkConfigurationFile(ref forceReadOnly, ref cantRead, ""));

                Assert.True(cantRead, name);
                Assert.Equal("LAB", Globals.BaclinkConfig.LaboratoryCode);
            }
        }
    }
}
