/*
 * The built-in laboratory formats as the program joins them: choosing a format in the input-file
 * structure form loads that format's preset, and files in preset layouts are converted by the
 * batch command line into the output database: a Vitek Observa export after its rows are put in
 * isolate order, an ASIARS-Net export after it is turned into one row per result, and a MicroScan
 * LabPro export whose interpretation columns are paired with their results.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Text;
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
        /// Starts a new configuration as the main form does, then picks each of formatNames in
        /// turn in the input-file structure form.
        /// </summary>
        private void ChooseFormat(params string[] formatNames)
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
                foreach (string formatName in formatNames)
                {
                    form.cmbFileStructure.SelectedIndex = form.cmbFileStructure.Items.IndexOf(formatName);
                }
                form.Close();
            }
        }

        /// <summary>
        /// Saves the configuration, writes the input lines and converts them with the batch
        /// command line; returns the PATIENT_ID column and the named columns of the isolates, in
        /// order.
        /// </summary>
        private List<object[]> Convert(string inputName, string[] lines, params string[] columns)
        {
            BacLinkConfigurationLibrary.SaveConfigurationFile(Globals.BaclinkConfig, Globals.BacLinkFields, Globals.Criteria, Globals.ImportFileDrugs, folder + "lab.cfg");
            File.WriteAllLines(folder + inputName, lines, Encoding.UTF8);
            string arguments = string.Join(" ", Path.Combine(AppContext.BaseDirectory, "BacLink.exe"), folder + "lab.cfg", folder + inputName, folder + "out.sqlite");
            var start = new ProcessStartInfo("mono", arguments) { UseShellExecute = false, RedirectStandardError = true, WorkingDirectory = folder };
            using (Process process = Process.Start(start))
            {
                string errors = process.StandardError.ReadToEnd();
                process.WaitForExit(120000);
                Assert.True(process.ExitCode == 0, errors);
            }

            var rows = new List<object[]>();
            using (var connection = new SQLiteConnection("Data Source=" + folder + "out.sqlite"))
            using (var command = new SQLiteCommand("SELECT [PATIENT_ID], [" + string.Join("], [", columns) + "] FROM [Isolates] ORDER BY [ROW_INDEX]", connection))
            {
                connection.Open();
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        reader.GetValues(row);
                        rows.Add(row);
                    }
                }
            }
            return rows;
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
            // Left for a generic format, the preset's flag is cleared.
            ChooseFormat("SIRScan", "Microsoft Excel (.xlsx)");
            Assert.False(Globals.BaclinkConfig.UseAntibioticDictionary);
        }

        [Fact]
        public void BlisExportIsConverted()
        {
            ChooseFormat("BLIS");
            List<object[]> isolates = Convert("blis.csv", new[]
            {
                "Patient ID,Name,Sex,Specimen ID,Sample Collection Date,Specimen Type,Organism,Method,Antibiotic,Measurement,Interpretation",
                "P1,Ann Lee,F,S1,15/03/2024,Blood,E. coli,DISK,AMP,12,R",
                "P1,Ann Lee,F,S1,15/03/2024,Blood,E. coli,DISK,AK,20,S",
                "P2,Bob Ray,M,S2,16/03/2024,Urine,S. aureus,DISK,AMP,30,S"
            }, "ORGANISM", "AMP_ND10", "AMK_ND30");

            Assert.Equal(2, isolates.Count);
            Assert.Equal(new object[] { "P1", "eco", "12", "20" }, isolates[0]);
            Assert.Equal(new object[] { "P2", "sau", "30", DBNull.Value }, isolates[1]);
        }

        [Fact]
        public void ObservaRowsOfOneIsolateAreJoined()
        {
            ChooseFormat("Vitek (Observa)");
            List<object[]> isolates = Convert("observa.txt", new[]
            {
                "Patient ID\tAccession Number\tIsolate Number\tOrganism Name\tDate Collected\tTest Type\tAntibiotic Name\tFinal MIC\tFinal Category",
                "P2\tA2\t1\tS. aureus\t16/03/2024\tMIC\tAMP\t0.5\tS",
                "P1\tA1\t1\tE. coli\t15/03/2024\tMIC\tAMP\t8\tR",
                "P2\tA2\t2\tE. coli\t16/03/2024\tMIC\tAMP\t4\tS",
                "P1\tA1\t1\tE. coli\t15/03/2024\tMIC\tCIP\t0.25\tS"
            }, "ISOL_NUM", "AMP_NM", "CIP_NM");

            Assert.Equal(3, isolates.Count);
            Assert.Equal(new object[] { "P1", "1", "8", "0.25" }, isolates[0]);
            Assert.Equal(new object[] { "P2", "1", "0.5", DBNull.Value }, isolates[1]);
            Assert.Equal(new object[] { "P2", "2", "4", DBNull.Value }, isolates[2]);
        }

        [Fact]
        public void AsiarsNetExportIsConvertedFromOneRowPerResult()
        {
            ChooseFormat("ASIARS-Net (Delimited)");
            Globals.BacLinkFields[Globals.FieldNumber.PatientNumber].ImportField.LocalFieldName = "PATIENT_ID";
            Globals.BacLinkFields[Globals.FieldNumber.Organism].ImportField.LocalFieldName = "ORGANISM";
            List<object[]> isolates = Convert("asiars.csv", new[] { "PATIENT_ID,ORGANISM,AMP_ND10,CIP_NM", "P1,E. coli,6,0.5", "P2,S. aureus,," }, "ORGANISM", "AMP_ND10", "CIP_NM");

            Assert.Equal(new object[] { "P1", "eco", "6", "0.5" }, isolates[0]);
            Assert.Equal(new object[] { "P2", "sau", DBNull.Value, DBNull.Value }, isolates[1]);
        }

        [Fact]
        public void LabProInterpretationsArePairedWithTheirResults()
        {
            // An interpretation column is headed with nothing or with its antibiotic's code.
            ChooseFormat("Microscan (Export)");
            List<object[]> isolates = Convert("labpro.txt", new[] { "Patient ID\tOrganism\tAMP MIC\t\tCIP MIC\tCIP", "P1\tE. coli\t\tR\t0.5\tS" }, "AMP_NM", "CIP_NM");

            Assert.Equal(new object[] { "P1", "R", "0.5" }, Assert.Single(isolates));
        }
    }
}
