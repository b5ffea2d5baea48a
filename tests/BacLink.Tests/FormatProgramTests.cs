/*
 * The built-in laboratory formats as the program joins them: choosing a format in the input-file
 * structure form (J5) loads that format's preset, and a file in a preset layout is converted by
 * the batch command line (J1, J4) into the output database.
 */
using System;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using TorroTec;
using Xunit;

namespace BacLink.Tests
{
    public class FormatProgramTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "baclink-test-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public FormatProgramTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

        /// <summary>
        /// Starts a new configuration as the main form does, then picks formatName in the
        /// input-file structure form.
        /// </summary>
        private void ChooseFormat(string formatName)
        {
            Globals.ApplicationPath = MainModule.FixPath(AppContext.BaseDirectory);
            Globals.TemporaryFilesPath = folder;
            Globals.BaclinkConfig = new Type_BacLinkConfiguration { ConfigurationFilePath = folder, ConfigurationFileName = "lab.cfg", CountryCode = "XXX", LaboratoryCode = "LAB" };
            Globals.BaclinkConfig.ImportFile.Initialize();
            Globals.BaclinkConfig.ExportFile.Initialize();
            ImportRoutines.DefineStandardImportFields();
            ImportRoutines.FindStandardExportFields();
            Globals.Criteria = new Criteria[1];
            using (var form = new SourceFileStructure())
            {
                form.Show();
                form.cmbFileStructure.SelectedIndex = form.cmbFileStructure.Items.IndexOf(formatName);
                form.Close();
            }
        }

        [Fact]
        public void ChoosingAFormatLoadsItsPreset()
        {
            ChooseFormat("SIRScan");

            Assert.Equal(BacLinkInputFileFormats.SIRscan, Globals.BaclinkConfig.ImportFile.FileFormat);
            Assert.True(Globals.BaclinkConfig.ImportFile.Proprietary);
            Assert.Equal("Germe", Globals.BacLinkFields[Globals.FieldNumber.Organism].ImportField.LocalFieldName);
            Assert.Equal("Numero du prelevement", Globals.BacLinkFields[Globals.FieldNumber.SpecimenNumber].ImportField.LocalFieldName);
            // SIRscan names its antibiotics in the header, so they are found through the dictionary.
            Assert.True(Globals.BaclinkConfig.UseAntibioticDictionary);
        }

        [Fact]
        public void BlisExportIsConverted()
        {
            ChooseFormat("BLIS");
            Assert.Equal("Antibiotic", Globals.ImportFileDrugs[1].DrugNameField);
            BacLinkConfigurationLibrary.SaveConfigurationFile(Globals.BaclinkConfig, Globals.BacLinkFields, Globals.Criteria, Globals.ImportFileDrugs, folder + "lab.cfg");
            File.WriteAllLines(folder + "blis.csv", new[]
            {
                "Patient ID,Name,Sex,Specimen ID,Sample Collection Date,Specimen Type,Organism,Method,Antibiotic,Measurement,Interpretation",
                "P1,Ann Lee,F,S1,15/03/2024,Blood,E. coli,DISK,AMP,12,R",
                "P1,Ann Lee,F,S1,15/03/2024,Blood,E. coli,DISK,AK,20,S",
                "P2,Bob Ray,M,S2,16/03/2024,Urine,S. aureus,DISK,AMP,30,S"
            });

            var start = new ProcessStartInfo("mono", string.Join(" ", "\"" + Path.Combine(AppContext.BaseDirectory, "BacLink.exe") + "\"", "\"" + folder + "lab.cfg\"", "\"" + folder + "blis.csv\"", "\"" + folder + "out.sqlite\""))
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                WorkingDirectory = folder
            };
            using (Process process = Process.Start(start))
            {
                string errors = process.StandardError.ReadToEnd();
                process.WaitForExit(120000);
                Assert.True(process.ExitCode == 0, errors);
            }

            using (var connection = new SQLiteConnection("Data Source=" + folder + "out.sqlite"))
            {
                connection.Open();
                using (var command = new SQLiteCommand("SELECT [PATIENT_ID], [ORGANISM], [AMP_ND10], [AMK_ND30] FROM [Isolates] ORDER BY [PATIENT_ID]", connection))
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    Assert.True(reader.Read());
                    Assert.Equal(new object[] { "P1", "eco", "12", "20" }, new[] { reader[0], reader[1], reader[2], reader[3] });
                    Assert.True(reader.Read());
                    Assert.Equal(new object[] { "P2", "sau", "30" }, new[] { reader[0], reader[1], reader[2] });
                    Assert.False(reader.Read());
                }
            }
        }
    }
}
