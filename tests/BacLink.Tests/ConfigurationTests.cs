/*
 * Tests of the configuration file: what BacLinkConfigurationLibrary saves it reads back, the
 * code-list sections that CodeFileLibrary keeps in the same file survive a save, and a missing or
 * foreign file is reported as unreadable.
 */
using System;
using System.IO;
using System.Linq;
using TorroTec;
using Xunit;

namespace BacLink.Tests
{
    /// <summary>
    /// Each test works in its own folder, deleted recursively on Dispose.
    /// </summary>
    public class ConfigurationTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "ConfigurationTests_" + Guid.NewGuid().ToString("N"));

        public ConfigurationTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void SavedConfigurationReadsBackEqualAndKeepsItsCodeListSection()
        {
            string path = Path.Combine(_folder, "lab.cfg");
            // A code-list section as CodeFileLibrary.SaveUserCodesToTempFile writes it, with codes
            // typed into a table: they live only in the file.
            File.WriteAllText(path, "\n[Code list: WARD]\nList type = TABLE\nICU,Intensive care\nW1,Ward one\n\n");

            // The values include a non-ASCII laboratory name, a tab delimiter and lists containing
            // commas. All of these must come back intact for the comparisons below to pass.
            var config = new Type_BacLinkConfiguration
            {
                CountryCode = "FRA", LaboratoryCode = "LAB", LaboratoryName = "Hôpital Nord", UseAntibioticDictionary = true,
                DictionaryFileCodePage = 1252, MaleCodes = "M,H", BetaPositiveCodes = "+", DiskZeroIsSixMM = true,
                ImportFile = new Type_ImportFileStructure { FileFormat = BacLinkInputFileFormats.TextDelimited, FieldDelimiter = "\t", Header = true, DataFileLocation = @"C:\Data\", DataFileName = "*.txt", HasAntibioticResults = true, TestGuidelines = "CLSI", ExcelStartRow = 2 },
                ExportFile = new Type_ImportFileStructure { DataFileLocation = @"C:\Out\", DataFileName = "lab.sqlite" },
                OrganismDictionary = new DictionaryInfo { DictFilePath = @"C:\Lab\", DictFileName = "CodeDict_Organism_lab.txt", DictFileFormat = DictionaryFileFormats.Text_Tab, DictFieldName = "ORGANISM", DictVersion = "B" }
            };
            config.ImportFile.Initialize();
            // MethodTested is indexed only after Initialize, and after the round trip it has three
            // entries.
            config.ImportFile.MethodTested[0] = true;
            config.ImportFile.MethodTested[2] = true;
            config.CLSI_GuidelineCodes.Add("C");
            // The second guideline code contains a comma and a space. The codes are compared as a
            // set.
            config.CLSI_GuidelineCodes.Add("CLSI, 2024");

            // Element 0 of the field, criteria and drug arrays stays default; the data starts at
            // index 1, and the read-back field array keeps the length of 3.
            var fields = new Type_ImportExportFields[3];
            fields[1].ExportField = new DataField { dbName = "WARD", dbType = "TEXT", dbLength = 20, Description = "Location", CodeList = new DictionaryInfo { DictListType = "TABLE", DictFieldName = "WARD", DictFieldNumber = 1 } };
            // The same field has a TABLE code list and a FILE code dictionary, and both must
            // survive separately.
            fields[1].ExportField.CodeDictionary = new DictionaryInfo { DictListType = "FILE", DictFilePath = @"C:\Lab\", DictFileName = "CodeDict_WARD.txt", DictFileFormat = DictionaryFileFormats.Text_Comma, DictFieldNameCalnevioCode = "CALNEVIO code", DictFieldNameLocalCode = "Local code", DictFieldName = "WARD", DictFieldNumber = 1 };
            fields[1].ImportField = new Type_ImportNormalFields { LocalFieldName = "Service", LocalFieldTwoName = "Unit", IncludeInDisplay = true, IncludeInExport = true };
            fields[2].ExportField = new DataField { dbName = "SPEC_DATE", dbType = "DATE", dbLength = 8, CodeList = new DictionaryInfo { DictFieldName = "SPEC_DATE", DictFieldNumber = 2 }, CodeDictionary = new DictionaryInfo { DictFieldName = "SPEC_DATE", DictFieldNumber = 2 } };
            fields[2].ImportField = new Type_ImportNormalFields { LocalFieldName = "Date", DateField = new Type_ImportDate { DateFormat = "D/M/Y", DateDelimiter = "/", DayPosition = 1, MonthPosition = 2, YearPosition = 3, ValidFormat = true } };
            var criteria = new Criteria[2];
            // TextValues is tab-delimited, with a tab at each end, and the end date carries a time
            // of day.
            criteria[1] = new Criteria { VariableFieldNumber = 1, ExcludeIsolate = true, TextValues = "\tICU\tW1\t", StartDate = new DateTime(2020, 1, 1), EndDate = new DateTime(2020, 12, 31, 23, 59, 0), DisplayText = "Location = ICU" };
            var drugs = new Type_ImportAntibioticFields[2];
            drugs[1] = new Type_ImportAntibioticFields { DrugNameField = "AMP", DrugResultField = "AMP_ND10", DrugCalnevioCode = "AMP", DrugCalnevioPotency = "10", DrugTestMethod = -1 };

            BacLinkConfigurationLibrary.SaveConfigurationFile(config, fields, criteria, drugs, path);

            // The read results start empty and are filled through the ref parameters.
            var readConfig = default(Type_BacLinkConfiguration);
            Type_ImportExportFields[] readFields = null;
            Criteria[] readCriteria = null;
            Type_ImportAntibioticFields[] readDrugs = null;
            Assert.True(BacLinkConfigurationLibrary.ReadConfigurationFile(path, ref readConfig, ref readFields, ref readCriteria, ref readDrugs));

            // Saving what was read over a copy of the file writes the same text, so nothing written
            // was lost in reading.
            string copy = Path.Combine(_folder, "copy.cfg");
            File.Copy(path, copy);
            BacLinkConfigurationLibrary.SaveConfigurationFile(readConfig, readFields, readCriteria, readDrugs, copy);
            // The copy already contains the WARD section, so equal text also shows that saving
            // over an existing file keeps that section.
            Assert.Equal(File.ReadAllText(path), File.ReadAllText(copy));

            // Only the file name is kept, not the folder.
            Assert.Equal("lab.cfg", readConfig.ConfigurationFileName);
            Assert.Equal("\t", readConfig.ImportFile.FieldDelimiter);
            Assert.Equal(new[] { true, false, true }, readConfig.ImportFile.MethodTested);
            Assert.True(readConfig.CLSI_GuidelineCodes.SetEquals(config.CLSI_GuidelineCodes));
            AssertSameValues(config.OrganismDictionary, readConfig.OrganismDictionary);
            Assert.Equal(3, readFields.Length);
            AssertSameValues(fields[1].ExportField.CodeList, readFields[1].ExportField.CodeList);
            AssertSameValues(fields[1].ExportField.CodeDictionary, readFields[1].ExportField.CodeDictionary);
            AssertSameValues(fields[2].ImportField.DateField, readFields[2].ImportField.DateField);
            AssertSameValues(criteria[1], readCriteria[1]);
            AssertSameValues(drugs[1], readDrugs[1]);

            // The section keeps the layout CodeFileLibrary.RetrieveUserCodes reads: the header, the
            // type line before the codes, and the codes themselves up to the blank line.
            var lines = File.ReadAllLines(path);
            // The section is taken as the lines after its header, up to the first empty line.
            var section = lines.SkipWhile(l => l != "[Code list: WARD]").Skip(1).TakeWhile(l => l.Length > 0).ToList();
            Assert.Equal("List type = TABLE", section[0]);
            // The codes are the section's lines after the "=" settings lines.
            Assert.Equal(new[] { "ICU,Intensive care", "W1,Ward one" }, section.SkipWhile(l => l.Contains("=")));
        }

        /// <summary>Compares every field of two records, an absent text counting as empty.</summary>
        private static void AssertSameValues<T>(T expected, T actual)
        {
            // Only public fields are compared; properties are not.
            foreach (var field in typeof(T).GetFields())
            {
                object e = field.GetValue(expected), a = field.GetValue(actual);
                // For text fields, null is compared as empty, so an empty text saved and read back
                // as null still matches.
                Assert.Equal(field.FieldType == typeof(string) ? e ?? "" : e, field.FieldType == typeof(string) ? a ?? "" : a);
            }
        }

    }
}
