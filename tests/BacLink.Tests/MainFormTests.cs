/*
 * Test of the interactive session: the main form opens on a configuration, and Begin
 * conversion runs ImportRoutines.BeginImport on its worker with the input and output files chosen
 * on the form, through the review of the first isolate (its fields with their local and converted
 * values) and the completion message.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TorroTec;
using TorroTec.DataManipulation;
using TorroTec.TorroTec_Resources;
using Xunit;

namespace BacLink.Tests
{
    public class MainFormTests : IDisposable
    {
        private static readonly string s_app = MainModule.FixPath(AppDomain.CurrentDomain.BaseDirectory);
        private readonly string folder = MainModule.FixPath(Path.Combine(Path.GetTempPath(), "baclink-mainform-" + Guid.NewGuid().ToString("N")));

        public MainFormTests()
        {
            Directory.CreateDirectory(folder + "Temp");
            // As Main does before it shows the form; the form's Load runs SetupDefaults itself.
            Globals.BatchMode = false;
            Globals.ApplicationPath = s_app;
            Globals.ApplicationCodePath = s_app + "Codes" + Path.DirectorySeparatorChar;
            Globals.TemporaryFilesPath = folder + "Temp" + Path.DirectorySeparatorChar;
            CodeLookup.LoadAntibiotics(Globals.ApplicationCodePath, ref Globals.AntibioticsTable);
            CodeLookup.LoadCountryTable(Globals.ApplicationCodePath, ref Globals.CountriesTable);
            Organism[] custom = Array.Empty<Organism>();
            CodeLookup.LoadOrganismLists(ref custom, ref Globals.OrganismsTable);
        }

        public void Dispose() => Directory.Delete(folder, true);

        /// <summary>Pumps messages until the condition holds, failing after 60 seconds.</summary>
        private static void Pump(Func<bool> condition)
        {
            DateTime limit = DateTime.Now.AddSeconds(60);
            while (!condition())
            {
                Assert.True(DateTime.Now < limit, "timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Writes a comma-delimited configuration with patient, specimen and organism columns
        /// and opens it as the Open button does.
        /// </summary>
        private void OpenConfiguration()
        {
            ImportRoutines.DefineStandardImportFields();
            ImportRoutines.FindStandardExportFields();
            Type_ImportExportFields[] fields = Globals.BacLinkFields;
            fields[Globals.FieldNumber.PatientNumber].ImportField.LocalFieldName = "PID";
            fields[Globals.FieldNumber.SpecimenType].ImportField.LocalFieldName = "SPEC";
            fields[Globals.FieldNumber.Organism].ImportField.LocalFieldName = "ORG";
            fields[Globals.FieldNumber.Country].ImportField.LocalFixedValue = "GBR";
            fields[Globals.FieldNumber.Laboratory].ImportField.LocalFixedValue = "LAB";
            var config = new Type_BacLinkConfiguration { CountryCode = "GBR", LaboratoryCode = "LAB", DictionaryFileCodePage = 65001 };
            config.ImportFile.Initialize();
            config.ImportFile.FileFormat = BacLinkInputFileFormats.TextDelimited;
            config.ImportFile.FieldDelimiter = ",";
            config.ImportFile.Header = true;
            config.ImportFile.SingleRows = true;
            config.ImportFile.CodePage = 65001;
            config.ImportFile.TestGuidelines = BacLinkGuidelineCodes.CLSI;
            config.LocationDictionary = new DictionaryInfo { DictFilePath = folder, DictFileName = "CodeDict_Location_LAB.txt", DictFileFormat = DictionaryFileFormats.Text_Tab, DictFieldName = CommonFields.Location.Ward };
            config.SpecimenDictionary = new DictionaryInfo { DictFilePath = folder, DictFileName = "CodeDict_Specimen_LAB.txt", DictFileFormat = DictionaryFileFormats.Text_Tab, DictFieldName = CommonFields.Specimen.SpecimenType };
            config.OrganismDictionary = new DictionaryInfo { DictFilePath = folder, DictFileName = "CodeDict_Organism_LAB.txt", DictFileFormat = DictionaryFileFormats.Text_Tab, DictFieldName = CommonFields.Microbiology.Organism };
            File.WriteAllText(folder + "CodeDict_Organism_LAB.txt", "CALNEVIO Organism Code\tLocal Organism Code\tOrganism Name\tCALNEVIO Organism Flag\r\neco\tECOLI\tEscherichia coli\t\r\n");
            BacLinkConfigurationLibrary.SaveConfigurationFile(config, fields, new Criteria[1], new Type_ImportAntibioticFields[1], folder + "lab.cfg");

            Globals.BaclinkConfig = new Type_BacLinkConfiguration { ConfigurationFilePath = folder, ConfigurationFileName = "lab.cfg" };
            bool readOnly = false;
            bool cantRead = false;
            Assert.True(ImportRoutines.ReadBaclinkConfigurationFile(ref readOnly, ref cantRead, ""));
        }

        [Fact]
        public void BeginConversionConvertsTheChosenFileIntoTheChosenOutput()
        {
            OpenConfiguration();
            File.WriteAllText(folder + "input.txt", "PID,SPEC,ORG\r\nP1,BLOOD,ECOLI\r\nP2,URINE,ECOLI\r\n");
            var dialogs = new List<string>();
            // Answers the modal windows of the run: Next on the first isolate, whose fields read
            // are recorded with their local and converted values, Continue on the completion
            // message; any other window (an error, a message) is recorded and closed.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (_, _) =>
            {
                foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
                {
                    if (dialog is SampleIsolateDisplay sample)
                    {
                        dialogs.Add(string.Join("|", sample.SampleDataGrid.Rows.Cast<DataGridViewRow>().Where(r => $"{r.Cells[1].Value}" != "")
                            .Select(r => string.Join(":", r.Cells[0].Value, r.Cells[1].Value, r.Cells[2].Value))));
                        dialog.DialogResult = DialogResult.OK;
                    }
                    else if (dialog is ConversionCompletedForm completed)
                    {
                        dialogs.Add(completed.ConversionCompletionMessageLabel.Text);
                        dialog.DialogResult = DialogResult.Cancel;
                    }
                    else if (!(dialog is BacLinkMainForm))
                    {
                        dialogs.Add(dialog.GetType().Name + ": " + dialog.Text);
                        dialog.Close();
                    }
                }
            };

            using (var form = new BacLinkMainForm())
            {
                form.Show();
                Assert.Equal(folder + "lab.cfg", form.ConfigurationFileTextBox.Text);
                Assert.False(form.SelectDatesButton.Visible);
                form.InputFileTextBox.Text = folder + "input.txt";
                form.OutputFileTextBox.Text = folder + "out.sqlite";
                timer.Start();
                form.BeginConversionButton.PerformClick();
                Pump(() => form.Enabled && !form.ConversionWorker.IsBusy);
                timer.Dispose();
            }

            Assert.Equal(new[] { "Identification number:P1:P1|Specimen type:BLOOD:bl|Organism:ECOLI:eco", Resources.TheConversionHasBeenCompleted + "\r\n\r\n" + Resources.Isolates + ": 2" }, dialogs);
            var isolates = new List<string>();
            using (var connection = new SQLiteConnection(SQLite_Database.GetSQLiteConnectionString(folder + "out.sqlite")))
            {
                connection.Open();
                using (var command = new SQLiteCommand($"SELECT [PATIENT_ID], [SPEC_TYPE], [ORGANISM] FROM [{DatabaseHelper.IsolatesTableName}] ORDER BY [{DatabaseHelper.RowIndexColumnName}]", connection))
                using (SQLiteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        isolates.Add(string.Join("|", reader.GetValue(0), reader.GetValue(1), reader.GetValue(2)));
                    }
                }
            }
            Assert.Equal(new[] { "P1|bl|eco", "P2|ur|eco" }, isolates);
        }
    }
}
