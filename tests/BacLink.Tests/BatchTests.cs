/*
 * Tests of the batch conversion and the rest of the engine's inputs: the batch command
 * line refuses an output file that another process is writing (exit code 3); and, with the
 * conversion harness of ImportTests, ImportMain converts an Access table, a NARMS database and
 * the MIKRA database rows of a date window (through the OleDb stand-in), keeps the last isolate
 * of a dBASE file whose isolates span several rows, and counts an unmatched code in the
 * unmatched-code log for the run and in total.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using TorroTec;
using TorroTec.DataManipulation;
using Xunit;

namespace BacLink.Tests
{
    /// <summary>
    /// Each test gets its own folder, deleted with everything in it on Dispose.
    /// </summary>
    public class BatchTests : IDisposable
    {
        /// <summary>
        /// The folder ends in a separator so that the paths below can be built by plain
        /// concatenation, as in folder + "lab.cfg".
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "baclink-batch-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public BatchTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

        [Fact]
        public void OutputWrittenByAnotherProcessIsRefusedWithExitCode3()
        {
            var config = new Type_BacLinkConfiguration { CountryCode = "GBR", LaboratoryCode = "LAB" };
            config.ImportFile.Initialize();
            config.ImportFile.FileFormat = BacLinkInputFileFormats.TextDelimited;
            // Fields, criteria and drugs are passed as null; only the header settings and the
            // text-delimited format are saved.
            BacLinkConfigurationLibrary.SaveConfigurationFile(config, null, null, null, folder + "lab.cfg");
            // The input is one header column, PID, and a single row, P1.
            File.WriteAllText(folder + "input.txt", "PID\r\nP1\r\n");

            // This process writes the output, as a second conversion would.
            IDisposable lease = null;
            // A zero timeout makes TryAcquire give up at once instead of waiting. The key is the
            // normalized output path, so the child process sees the conflict only if it normalizes
            // the same path to the same key. The assertion checks that this process really holds
            // the lock.
            Assert.True(SharedResourceLock.TryAcquire("destination", SharedResourceLock.NormalizePath(folder + "out.sqlite"), TimeSpan.Zero, ref lease));
            using (lease)
            {
                // The arguments are the executable, the configuration path without its .cfg
                // extension, the input file and the output file, joined by single spaces.
                string arguments = string.Join(" ", Path.Combine(AppContext.BaseDirectory, "BacLink.exe"), folder + "lab", folder + "input.txt", folder + "out.sqlite");
                var start = new ProcessStartInfo("mono", arguments) { UseShellExecute = false, RedirectStandardError = true };
                using (Process process = Process.Start(start))
                {
                    // Standard error is read to its end before WaitForExit, so the child cannot
                    // stall on a full pipe while the test waits for it.
                    string errors = process.StandardError.ReadToEnd();
                    process.WaitForExit(120000);
                    Assert.Equal(3, process.ExitCode);
                    Assert.Contains("being written by another process", errors);
                }
            }
            // The refused run must not leave a partial output file behind.
            Assert.False(File.Exists(folder + "out.sqlite"));
        }
    }

    public partial class ImportTests
    {
        [Fact]
        public void AccessTableIsReadWithItsDates()
        {
            // StandardFields pairs input column names with field selectors and returns the field
            // table that the later steps index by Globals.FieldNumber.
            var fields = StandardFields(("PID", f => f.PatientNumber), ("SPECDATE", f => f.SpecimenDate), ("ORG", f => f.Organism));
            // Access date columns reach the engine as yyyyMMdd text.
            ImportRoutines.DefineDateFormat("YYYYMMDD", ref fields[Globals.FieldNumber.SpecimenDate].ImportField.DateField, false);
            // The table Other is created first, so the read only succeeds if the table named in
            // Convert, Isolates, is chosen by name.
            AccessFile(folder, "CREATE TABLE Other (PID VARCHAR(10));" +
                "CREATE TABLE Isolates (PID VARCHAR(10), SPECDATE DATETIME, ORG VARCHAR(20), AMP VARCHAR(6));" +
                "INSERT INTO Isolates VALUES ('P1', '2021-03-05', 'ECOLI', '16'), ('P2', '2021-03-06', 'S. aureus', NULL);");

            // The second item is the number of isolates read, 2 here. The first is false here,
            // while UnmatchedCodeIsCountedPerRunAndInTotal, which has a code the dictionary lacks,
            // expects true.
            Assert.Equal(Tuple.Create(false, 2L), Convert(NewConfiguration(BacLinkInputFileFormats.Access, singleRows: true), fields, FixedDrugs("AMP"), "input.mdb", "Isolates"));

            // P2's NULL AMP result comes out as an empty value; ECOLI and S. aureus come out as
            // eco and sau.
            Assert.Equal(new[] { "P1|2021-03-05|eco|16", "P2|2021-03-06|sau|" },
                         Isolates().Select(r => string.Join("|", r["PATIENT_ID"], ((DateTime)r["SPEC_DATE"]).ToString("yyyy-MM-dd"), r["ORGANISM"], r["AMP_NM"])));
        }

        [Fact]
        public void NarmsDatabaseIsReadInIsolateOrder()
        {
            // Without single rows, one isolate may span several input rows.
            var config = NewConfiguration(BacLinkInputFileFormats.NARMS, singleRows: false);
            config.ImportFile.VariableSequence = true;
            config.ImportFile.MethodTested[2] = true;
            config.UseAntibioticDictionary = true;
            config.AntibioticDictionary = Dictionary("CodeDict_Antibiotic_LAB.txt", "ANTIBIOTIC");
            StandardFields();
            ImportRoutines.GetImportFileFormatProperties(ref config, true);
            // N1's AMP and CIP rows are not adjacent: N2 sits between them. The expected result
            // still joins both of N1's results into one isolate.
            AccessFile(folder, "CREATE TABLE _CalnevioExport (System TEXT, Study TEXT, Year TEXT, Lab_section TEXT, Sample_number TEXT, Isolate_number TEXT, " +
                "Genus TEXT, Species TEXT, Exclude TEXT, Date_collected TEXT, TESTTYPE TEXT, TEST TEXT, RSLT TEXT, CONCL TEXT);" +
                "INSERT INTO _CalnevioExport VALUES ('H', 'S', '2021', 'A', 'N1', '1', 'Escherichia', 'coli', 'False', '03/05/2021', 'MIC', 'AMP', '16', 'R')," +
                " ('H', 'S', '2021', 'A', 'N2', '1', 'Escherichia', 'coli', 'True', '04/02/2021', 'MIC', 'AMP', '8', 'S')," +
                " ('H', 'S', '2021', 'A', 'N1', '1', 'Escherichia', 'coli', 'False', '03/05/2021', 'MIC', 'CIP', '0.25', 'S');");

            // "2021" is passed where the Access test passes a table name, and every row has Year
            // 2021.
            Assert.Equal(Tuple.Create(false, 2L), Convert(config, Globals.BacLinkFields, Globals.ImportFileDrugs, "input.mdb", "2021"));

            // Date_collected is month first, so 04/02/2021 becomes 2021-04-02. N2's Exclude value
            // True comes out as X, and its missing CIP as empty.
            Assert.Equal(new[] { "N1|2021-03-05|eco||16|0.25", "N2|2021-04-02|eco|X|8|" },
                         Isolates().Select(r => string.Join("|", r["PATIENT_ID"], ((DateTime)r["SPEC_DATE"]).ToString("yyyy-MM-dd"), r["ORGANISM"], r["EXCLUDE"], r["AMP_NM"], r["CIP_NM"])));
        }

        [Fact]
        public void MikraDatabaseKeepsTheSpecimensOfTheDateWindow()
        {
            var config = NewConfiguration(BacLinkInputFileFormats.MIKRA_Croatia, singleRows: false);
            StandardFields();
            ImportRoutines.GetImportFileFormatProperties(ref config, true);
            // The three specimens fall on the day before the window, its last day and the day
            // after it.
            AccessFile(folder, "CREATE TABLE T (veza, broj, datum DATETIME, naziv); INSERT INTO T VALUES ('P1', 1, '2021-02-28', 'AMP'), ('P2', 2, '2021-03-31', 'AMP'), ('P3', 3, '2021-04-01', 'AMP');");

            // The window runs from 2021-03-01 to 2021-03-31 at midnight. Only P2, dated
            // 2021-03-31, is expected, so the last day counts in full.
            Convert(config, Globals.BacLinkFields, Globals.ImportFileDrugs, "input.mdb", start: new DateTime(2021, 3, 1), end: new DateTime(2021, 3, 31));

            Assert.Equal(new[] { "P2|2021-03-31" }, Isolates().Select(r => string.Join("|", r["PATIENT_ID"], ((DateTime)r["SPEC_DATE"]).ToString("yyyy-MM-dd"))));
        }

        /// <summary>Writes input.mdb in the folder, which the OleDb stand-in keeps as an SQLite database.</summary>
        internal static void AccessFile(string inputFolder, string sql)
        {
            // inputFolder is concatenated directly, so it must end in a separator.
            using (var connection = new SQLiteConnection("Data Source=" + inputFolder + "input.mdb"))
            using (var command = new SQLiteCommand(sql, connection))
            {
                connection.Open();
                // The whole semicolon-separated script runs in this one call.
                command.ExecuteNonQuery();
            }
        }

        [Fact]
        public void DBaseRowsOfOneIsolateAreJoinedUpToTheLastIsolate()
        {
            var fields = StandardFields(("PID", f => f.PatientNumber), ("ORG", f => f.Organism));
            var drugs = new Type_ImportAntibioticFields[2];
            // Index 0 is left empty. Entry 1 says that each row names its drug in DRUG and gives
            // its result in RESULT.
            drugs[1] = new Type_ImportAntibioticFields { DrugNameField = "DRUG", DrugResultField = "RESULT", DrugTestMethod = 1 };
            var config = NewConfiguration(BacLinkInputFileFormats.dBASE, singleRows: false);
            config.ImportFile.VariableSequence = true;
            config.UseAntibioticDictionary = true;
            config.AntibioticDictionary = Dictionary("CodeDict_Antibiotic_LAB.txt", "ANTIBIOTIC");
            // All four columns are text, ten characters wide.
            var columns = new[] { "PID", "ORG", "DRUG", "RESULT" }.Select(name => new KeyValuePair<string, dBASE_Field>(name, new dBASE_Field(typeof(string), 10))).ToArray();
            using (var writer = new dBASE_Library.Writer(folder + "input.dbf", columns, Encoding.ASCII))
            {
                // P1 spans two rows, AMP R and CIP 0.5; P2 has a single row, AMP 8.
                foreach (string[] row in new[] { new[] { "P1", "ECOLI", "AMP", "R" }, new[] { "P1", "ECOLI", "CIP", "0.5" }, new[] { "P2", "ECOLI", "AMP", "8" } })
                {
                    writer.UpdateOrAppendRecord(true, Enumerable.Range(0, 4).ToDictionary(i => columns[i].Key, i => (object)row[i]));
                }
            }

            Assert.Equal(Tuple.Create(false, 2L), Convert(config, fields, drugs, "input.dbf"));

            // P1's two rows become one isolate with both results; P2 has no CIP result.
            Assert.Equal(new[] { "P1|R|0.5", "P2|8|" }, Isolates().Select(r => string.Join("|", r["PATIENT_ID"], r["AMP_NM"], r["CIP_NM"])));
        }

        [Fact]
        public void UnmatchedCodeIsCountedPerRunAndInTotal()
        {
            var fields = StandardFields(("PID", f => f.PatientNumber), ("ORG", f => f.Organism));
            // A fresh random code per test run keeps rows that earlier runs left in the shared log
            // from matching the query.
            string code = "ZQ" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
            // P1 and P3 carry the unknown code; P2 has ECOLI.
            File.WriteAllText(folder + "input.txt", $"PID,ORG,AMP\r\nP1,{code},16\r\nP2,ECOLI,4\r\nP3,{code},8\r\n");

            // The log accumulates across runs. After run 1 NumberOfIsolates is 2 and after run 2
            // it is 4. NumberOfIsolatesForRun stays 2, and RunID is the current conversion's.
            for (int run = 1; run <= 2; run++)
            {
                // Three isolates are read each time, and the first item is true because of the
                // unknown code.
                Assert.Equal(Tuple.Create(true, 3L), Convert(NewConfiguration(BacLinkInputFileFormats.TextDelimited, singleRows: true), fields, FixedDrugs("AMP"), "input.txt"));

                using (var connection = new SQLiteConnection(SQLite_Database.GetSQLiteConnectionString(Globals.ApplicationPath + Globals.BacLinkLogSQLiteFileName)))
                using (var command = new SQLiteCommand("SELECT NumberOfIsolates, NumberOfIsolatesForRun, RunID FROM Unmatched_Codes WHERE Code = @code AND LabCode = 'LAB'", connection))
                {
                    connection.Open();
                    command.Parameters.AddWithValue("@code", code);
                    using (SQLiteDataReader reader = command.ExecuteReader())
                    {
                        Assert.True(reader.Read());
                        Assert.Equal(new object[] { 2L * run, 2L, Globals.CurrentConversionID.ToString() },
                                     new[] { System.Convert.ToInt64(reader[0]), System.Convert.ToInt64(reader[1]), reader[2] });
                        // One code for one laboratory keeps exactly one row, not one row per run.
                        Assert.False(reader.Read());
                    }
                }
            }
        }
    }
}
