/*
 * The main form and the dialogs it opens, driven under Xvfb as a user drives them, with a timer
 * on the UI thread that answers each modal window as it appears: Begin conversion through the
 * review of the first isolate (its fields with their local and converted values) and the
 * completion message, the isolate criteria, the language choice, the cancel of a running
 * conversion with its partial output kept or discarded and the log of the run, a MIKRA database
 * refused and then converted for each date window chosen, and the choice of an input workbook with
 * its sheet and the default output name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TorroTec;
using TorroTec.DataManipulation;
using TorroTec.TorroTec_Resources;
using Xunit;

namespace BacLink.Tests
{
    public class FormJobTests : IDisposable
    {
        private static readonly string s_app = MainModule.FixPath(AppDomain.CurrentDomain.BaseDirectory);
        private readonly string _folder = MainModule.FixPath(Path.Combine(Path.GetTempPath(), "baclink-formjobs-" + Guid.NewGuid().ToString("N")));
        private readonly bool _batchMode = Globals.BatchMode;

        public FormJobTests()
        {
            Directory.CreateDirectory(_folder + "Temp");
            // As Main does before it shows the main form.
            Globals.BatchMode = false;
            Globals.ApplicationPath = s_app;
            Globals.ApplicationCodePath = s_app + "Codes" + Path.DirectorySeparatorChar;
            Globals.TemporaryFilesPath = _folder + "Temp" + Path.DirectorySeparatorChar;
            CodeLookup.LoadAntibiotics(Globals.ApplicationCodePath, ref Globals.AntibioticsTable);
            CodeLookup.LoadCountryTable(Globals.ApplicationCodePath, ref Globals.CountriesTable);
            Organism[] custom = Array.Empty<Organism>();
            CodeLookup.LoadOrganismLists(ref custom, ref Globals.OrganismsTable);
        }

        public void Dispose()
        {
            Globals.BatchMode = _batchMode;
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Writes a configuration of the given input format whose input file is _folder + input, in
        /// single rows or several rows per isolate, with patient, specimen and organism columns, the
        /// format's preset as the File structure form sets it, and the output in _folder, and
        /// opens it as the Open button does.
        /// </summary>
        private void OpenConfiguration(string format, string input, bool singleRows = true)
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
            config.ImportFile.FileFormat = format;
            config.ImportFile.FieldDelimiter = ",";
            config.ImportFile.Header = true;
            config.ImportFile.SingleRows = singleRows;
            config.ImportFile.CodePage = 65001;
            config.ImportFile.TestGuidelines = BacLinkGuidelineCodes.CLSI;
            config.ImportFile.DataFileLocation = _folder;
            config.ImportFile.DataFileName = input;
            config.ExportFile.Initialize();
            config.ExportFile.DataFileLocation = _folder;
            ImportRoutines.GetImportFileFormatProperties(ref config, true);
            config.OrganismDictionary = new DictionaryInfo { DictFilePath = _folder, DictFileName = "CodeDict_Organism_LAB.txt", DictFileFormat = DictionaryFileFormats.Text_Tab, DictFieldName = CommonFields.Microbiology.Organism };
            BacLinkConfigurationLibrary.SaveConfigurationFile(config, fields, new Criteria[1], new Type_ImportAntibioticFields[1], _folder + "lab.cfg");

            Globals.BaclinkConfig = new Type_BacLinkConfiguration { ConfigurationFilePath = _folder, ConfigurationFileName = "lab.cfg" };
            bool readOnly = false;
            bool cantRead = false;
            Assert.True(ImportRoutines.ReadBaclinkConfigurationFile(ref readOnly, ref cantRead, ""));
        }

        /// <summary>
        /// Runs act on the main form while a timer on the UI thread passes each visible modal
        /// window other than the main form to answer, at each tick until it closes; then pumps
        /// messages until the main form is enabled and no conversion runs.
        /// </summary>
        private static void WithDialogs(BacLinkMainForm form, Action act, Action<Form> answer)
        {
            using (var timer = new System.Windows.Forms.Timer { Interval = 50 })
            {
                timer.Tick += (_, _) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && f.Modal && f != form);
                    if (dialog != null)
                    {
                        answer(dialog);
                    }
                };
                timer.Start();
                act();
                DateTime limit = DateTime.Now.AddSeconds(60);
                while (!form.Enabled || form.ConversionWorker.IsBusy)
                {
                    Assert.True(DateTime.Now < limit, "timed out");
                    Application.DoEvents();
                    Thread.Sleep(10);
                }
            }
        }

        [Fact]
        public void BeginConversionConvertsTheChosenFileIntoTheChosenOutput()
        {
            OpenConfiguration(BacLinkInputFileFormats.TextDelimited, "input.txt");
            File.WriteAllText(_folder + "CodeDict_Organism_LAB.txt", "CALNEVIO Organism Code\tLocal Organism Code\tOrganism Name\tCALNEVIO Organism Flag\r\neco\tECOLI\tEscherichia coli\t\r\n");
            File.WriteAllText(_folder + "input.txt", "PID,SPEC,ORG\r\nP1,BLOOD,ECOLI\r\nP2,URINE,ECOLI\r\n");
            var dialogs = new List<string>();
            using (var form = new BacLinkMainForm())
            {
                form.Show();
                Assert.Equal(_folder + "lab.cfg", form.ConfigurationFileTextBox.Text);
                Assert.False(form.SelectDatesButton.Visible);
                form.OutputFileTextBox.Text = _folder + "out.sqlite";
                // Next on the first isolate, whose fields read are recorded with their local and
                // converted values, Continue on the completion message
                WithDialogs(form, () => form.BeginConversionButton.PerformClick(), dialog =>
                {
                    dialogs.Add(dialog is ConversionCompletedForm completed ? completed.ConversionCompletionMessageLabel.Text
                        : dialog is SampleIsolateDisplay sample ? string.Join("|", sample.SampleDataGrid.Rows.Cast<DataGridViewRow>().Where(r => $"{r.Cells[1].Value}" != "")
                            .Select(r => string.Join(":", r.Cells[0].Value, r.Cells[1].Value, r.Cells[2].Value)))
                        : dialog.GetType().Name);
                    dialog.DialogResult = dialog is SampleIsolateDisplay ? DialogResult.OK : DialogResult.Cancel;
                });
            }

            Assert.Equal(new[] { "Identification number:P1:P1|Specimen type:BLOOD:bl|Organism:ECOLI:eco", Resources.TheConversionHasBeenCompleted + "\r\n\r\n" + Resources.Isolates + ": 2" }, dialogs);
            using (var connection = new SQLiteConnection(SQLite_Database.GetSQLiteConnectionString(_folder + "out.sqlite")))
            using (var command = new SQLiteCommand($"SELECT group_concat([PATIENT_ID] || '|' || [SPEC_TYPE] || '|' || [ORGANISM], ' ') FROM [{DatabaseHelper.IsolatesTableName}]", connection))
            {
                connection.Open();
                Assert.Equal("P1|bl|eco P2|ur|eco", command.ExecuteScalar());
            }
        }

        [Fact]
        public void CriteriaDefinedOnTheCriteriaFormAreKeptAndAnEmptiedOneIsRemoved()
        {
            OpenConfiguration(BacLinkInputFileFormats.TextDelimited, "input.txt");
            File.WriteAllText(_folder + "CodeDict_Location_LAB.txt", "Local Location Code\tLocal Location Name\tCALNEVIO Location Code\tCALNEVIO Institution Code\tCALNEVIO Department Code\tCALNEVIO Location Type\r\nW12\tIntensive care\ticu2\tH1\tmed\t\r\nW13\tSurgery\tsur\tH1\tsur\t\r\nW14\tMedicine\tmed2\tH1\tMED\t\r\n");
            Globals.BaclinkConfig.LocationDictionary = new DictionaryInfo { DictFilePath = _folder, DictFileName = "CodeDict_Location_LAB.txt", DictFileFormat = DictionaryFileFormats.Text_Tab, DictFieldName = CommonFields.Location.Ward };
            using (var form = new BacLinkMainForm())
            {
                form.Show();
                // Edit opens the criteria form on the field chosen in the list of fields
                void Edit(int number, Action<DefineIsolateCriteria> answer)
                {
                    form.CriteriaFieldComboBox.SelectedItem = DynamicTranslator.DataField(Globals.BacLinkFields[number].ExportField.Description);
                    Form first = null;
                    WithDialogs(form, () => form.EditCriterionButton.PerformClick(), dialog =>
                    {
                        first ??= dialog;
                        if (dialog is DefineIsolateCriteria criteria)
                        {
                            answer(criteria);
                        }
                        else
                        {
                            dialog.Close();
                        }
                    });
                    Assert.IsType<DefineIsolateCriteria>(first);
                }

                // A code chosen in the sex field's code list
                Edit(Globals.FieldNumber.Sex, criteria =>
                {
                    criteria.TextValuesListBox.SelectedIndex = criteria.TextValuesListBox.Items.Cast<string>().ToList().FindIndex(v => v.StartsWith("m\t"));
                    criteria.MoveTextRightButton.PerformClick();
                    criteria.OkButton.PerformClick();
                });
                // An age range
                Edit(Globals.FieldNumber.Age, criteria =>
                {
                    criteria.txtStartTextRange.Text = "2y";
                    criteria.txtEndTextRange.Text = "18";
                    criteria.OkButton.PerformClick();
                });
                // The country has no code list: its code is typed
                Edit(Globals.FieldNumber.Country, criteria =>
                {
                    Assert.False(criteria.SearchValueTextBox.Visible);
                    criteria.TextCriterionTextBox.Text = "GBR";
                    criteria.MoveTextRightButton.PerformClick();
                    criteria.OkButton.PerformClick();
                });
                // A location chosen from the location dictionary
                Edit(Globals.FieldNumber.Location, criteria =>
                {
                    criteria.TextValuesListBox.SelectedItem = "icu2\tIntensive care";
                    criteria.MoveTextRightButton.PerformClick();
                    criteria.OkButton.PerformClick();
                });
                Assert.Equal(4, form.CriteriaListBox.Items.Count);
                // The departments of the location dictionary are offered, each once
                Edit(Array.FindIndex(Globals.BacLinkFields, f => f.ExportField.dbName == CommonFields.Location.Department), criteria =>
                {
                    Assert.Equal(new[] { "med", "sur" }, criteria.TextValuesListBox.Items.Cast<string>());
                    criteria.OkButton.PerformClick();
                });

                // Opened again, the country's code is shown; emptied, the criterion goes
                Edit(Globals.FieldNumber.Country, criteria =>
                {
                    Assert.Equal(new[] { "GBR\t" }, criteria.TextCriteriaListBox.Items.Cast<string>());
                    criteria.TextCriteriaListBox.SelectedIndex = 0;
                    criteria.MoveTextLeftButton.PerformClick();
                    criteria.OkButton.PerformClick();
                });
                Assert.Equal(3, form.CriteriaListBox.Items.Count);
            }

            Criteria sex = Globals.Criteria[1];
            Criteria age = Globals.Criteria[2];
            Assert.Equal(4, Globals.Criteria.Length);
            Assert.Equal("\ticu2\t", Globals.Criteria[3].TextValues);
            Assert.Equal(Globals.FieldNumber.Sex, sex.VariableFieldNumber);
            Assert.Equal("\tm\t", sex.TextValues);
            Assert.Equal(Globals.FieldNumber.Age, age.VariableFieldNumber);
            Assert.Equal(new[] { "2", "18" }, new[] { age.StartAge, age.EndAge });
        }

        [Fact]
        public void LanguagesChosenOnTheLanguageFormAreSavedInTheSettings()
        {
            Properties.Settings settings = Properties.Settings.Default;
            string organisms = settings.OrganismsCultureCode;
            string specimens = settings.SpecimensCultureCode;
            string messages = settings.MessagesCultureCode;
            // The messages' language is not installed, so its list opens with nothing chosen
            settings.MessagesCultureCode = "fr-FR";
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                using (var form = new BacLinkMainForm())
                {
                    form.Show();
                    bool answered = false;
                    WithDialogs(form, () => form.LanguagesButton.PerformClick(), dialog =>
                    {
                        answered = true;
                        var languages = (LanguageSelectionForm)dialog;
                        Tuple<string, string> Language(ComboBox list, string code) => list.Items.Cast<Tuple<string, string>>().Single(l => l.Item2 == code);
                        languages.OrganismsDropDown.SelectedItem = Language(languages.OrganismsDropDown, "fr-FR");
                        languages.SpecimensDropDown.SelectedItem = Language(languages.SpecimensDropDown, "es-ES");
                        languages.cmdOK.PerformClick();
                    });
                    Assert.True(answered);
                }

                // Read back from the stored settings
                settings.Reload();
                Assert.Equal(new[] { "fr-FR", "es-ES", "fr-FR" }, new[] { settings.OrganismsCultureCode, settings.SpecimensCultureCode, settings.MessagesCultureCode });
            }
            finally
            {
                settings.OrganismsCultureCode = organisms;
                settings.SpecimensCultureCode = specimens;
                settings.MessagesCultureCode = messages;
                SettingsTransaction.SaveLocked(settings, settings.Save);
                MainModule.SetGlobalVariablesWithLanguage();
                Application.CurrentCulture = culture;
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = uiCulture;
            }
        }

        [Fact]
        public void ACancelledConversionKeepsItsPartialOutputOnlyWhenAskedAndItsLogIsShown()
        {
            OpenConfiguration(BacLinkInputFileFormats.TextDelimited, "input.txt");
            File.WriteAllText(_folder + "input.txt", "PID,SPEC,ORG\r\nP1,BLOOD,ECOLI\r\nP2,URINE,ECOLI\r\nP3,URINE,ECOLI\r\n");
            using (var form = new BacLinkMainForm())
            {
                form.Show();
                // The user cancels from the progress window when the first isolate has been
                // saved (the test's handler of the first-isolate event runs before the form's);
                // the partial output question is answered with the button chosen.
                void CancelOnProgress(long rowCount, DataTable sample, DataTable drugs) =>
                    form.Invoke((Action)(() => Application.OpenForms.OfType<ConversionProgress>().Single().Cancel_Button.PerformClick()));
                List<string> Convert(string output, Func<GeneratePartialOutputOnCancel, Button> choice)
                {
                    var dialogs = new List<string>();
                    form.OutputFileTextBox.Text = _folder + output;
                    ImportRoutines.ConversionInitialIsolateDisplay += CancelOnProgress;
                    try
                    {
                        WithDialogs(form, () => form.BeginConversionButton.PerformClick(), dialog =>
                        {
                            dialogs.Add(dialog is SampleIsolateDisplay ? "first isolate" : dialog is GeneratePartialOutputOnCancel ? "partial output" : dialog.Text);
                            if (dialog is GeneratePartialOutputOnCancel partial)
                            {
                                choice(partial).PerformClick();
                            }
                            else if (dialog.GetType().Name.Contains("MessageBox"))
                            {
                                dialog.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == "Yes").PerformClick();
                            }
                            else
                            {
                                dialog.DialogResult = DialogResult.OK;
                            }
                        });
                    }
                    finally
                    {
                        ImportRoutines.ConversionInitialIsolateDisplay -= CancelOnProgress;
                    }
                    return dialogs;
                }

                Assert.Equal(new[] { Resources.Cancel, "first isolate", "partial output" }, Convert("out.sqlite", partial => partial.SaveButton));
                Assert.False(File.Exists(_folder + "out.sqlite"));
                Assert.Equal(1, IsolateCount(_folder + $"out_{Resources.Incomplete}_.sqlite"));

                Assert.Equal(new[] { Resources.Cancel, "first isolate", "partial output" }, Convert("out2.sqlite", partial => partial.DiscardButton));
                Assert.Empty(Directory.GetFiles(_folder, "out2*"));

                // The log of the last run, written by the progress window
                string log = null;
                WithDialogs(form, () => form.ViewLogButton.PerformClick(), dialog =>
                {
                    log = ((frmViewTextFile)dialog).txtTextFile.Text;
                    dialog.Close();
                });
                Assert.Contains(Resources.DataFile + "\t" + _folder + "input.txt", log);
            }
        }

        [Fact]
        public void AMikraDatabaseRefusedIsReportedAndEachDateWindowChosenIsConverted()
        {
            // Made as the File structure form makes it: the input is either variant
            OpenConfiguration(BacLinkInputFileFormats.MIKRA_Croatia, "*.txt; *.mdb", singleRows: false);
            string dateLayout = Globals.BacLinkFields[Globals.FieldNumber.SpecimenDate].ImportField.DateField.DateFormat;
            // This database lacks the MIKRA columns
            ImportTests.AccessFile(_folder, "CREATE TABLE A (x);");
            using (var form = new BacLinkMainForm())
            {
                form.Show();
                form.InputFileTextBox.Text = _folder + "input.mdb";
                // The dates chosen in the Dates dialog, then Begin conversion with the first
                // isolate and the completion message answered; the output's specimens
                string Convert(string output, DateTime start, DateTime end)
                {
                    WithDialogs(form, () => form.SelectDatesButton.PerformClick(), dialog =>
                    {
                        dialog.Controls.OfType<CheckBox>().Single().Checked = false;
                        DateTimePicker[] pickers = dialog.Controls.OfType<DateTimePicker>().ToArray();
                        pickers[0].Value = start;
                        pickers[1].Value = end;
                        dialog.DialogResult = DialogResult.OK;
                    });
                    form.OutputFileTextBox.Text = _folder + output;
                    WithDialogs(form, () => form.BeginConversionButton.PerformClick(), dialog => dialog.DialogResult = dialog is SampleIsolateDisplay ? DialogResult.OK : DialogResult.Cancel);
                    if (!File.Exists(_folder + output))
                    {
                        return null;
                    }
                    using (var connection = new SQLiteConnection(SQLite_Database.GetSQLiteConnectionString(_folder + output)))
                    using (var command = new SQLiteCommand($"SELECT [PATIENT_ID], [SPEC_DATE] FROM [{DatabaseHelper.IsolatesTableName}]", connection))
                    {
                        connection.Open();
                        var specimens = new List<string>();
                        using (SQLiteDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                specimens.Add(reader.GetString(0) + "|" + reader.GetDateTime(1).ToString("yyyy-MM-dd"));
                            }
                        }
                        return string.Join(" ", specimens);
                    }
                }

                // The refusal stays in view until the user closes it
                Assert.Null(Convert("refused.sqlite", new DateTime(2021, 1, 1), new DateTime(2021, 12, 31)));
                ConversionProgress progress = Application.OpenForms.OfType<ConversionProgress>().Single();
                Assert.Contains(Resources.ThereWasAProblemReadingTheInputDataFile + " broj, datum, naziv", progress.OutputMessageTextBox.Text);
                progress.Close();

                ImportTests.AccessFile(_folder, "CREATE TABLE T (veza, broj, datum DATETIME, naziv); INSERT INTO T VALUES ('P1', 1, '2021-02-10', 'AMP'), ('P2', 2, '2021-03-15', 'AMP'), ('P3', 3, '2021-03-20', 'AMP');");
                Assert.Equal("P1|2021-02-10", Convert("february.sqlite", new DateTime(2021, 2, 1), new DateTime(2021, 2, 28)));
                Assert.Equal("P2|2021-03-15 P3|2021-03-20", Convert("march.sqlite", new DateTime(2021, 3, 1), new DateTime(2021, 3, 31)));
                Assert.True(form.SelectDatesButton.Visible);
                Assert.Equal(BacLinkInputFileFormats.MIKRA_Croatia, Globals.BaclinkConfig.ImportFile.FileFormat);
                // The database's date layout was the run's; the configuration is the file's again
                Assert.Equal(dateLayout, Globals.BacLinkFields[Globals.FieldNumber.SpecimenDate].ImportField.DateField.DateFormat);
            }
        }

        /// <summary>The number of rows of an output database's isolates table.</summary>
        private static long IsolateCount(string database)
        {
            using (var connection = new SQLiteConnection(SQLite_Database.GetSQLiteConnectionString(database)))
            using (var command = new SQLiteCommand($"SELECT COUNT(*) FROM [{DatabaseHelper.IsolatesTableName}]", connection))
            {
                connection.Open();
                return (long)command.ExecuteScalar();
            }
        }

        [Fact]
        public void AWorkbookChosenAsInputAsksForItsSheetAndNamesTheOutputAfterIt()
        {
            WriteWorkbook(_folder + "lab.xlsx", "Isolates 2023", "Isolates 2024");
            OpenConfiguration(BacLinkInputFileFormats.Excel, string.Empty);
            string[] offered = null;
            string input = "lab.xlsx";
            int errors = 0;
            using (var form = new BacLinkMainForm())
            {
                form.Show();
                void Answer(Form dialog)
                {
                    if (dialog is ExcelSheetSelection sheets)
                    {
                        offered = sheets.WorksheetComboBox.Items.Cast<string>().ToArray();
                        sheets.WorksheetComboBox.SelectedItem = "Isolates 2024";
                        sheets.OK_Button.PerformClick();
                    }
                    else if (dialog is ErrorDialog)
                    {
                        errors++;
                        dialog.Close();
                    }
                    else
                    {
                        // The file dialog: the workbook's name is typed and opened
                        dialog.Controls.OfType<ComboBox>().Single(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = _folder + input;
                        dialog.Controls.OfType<Button>().Single(b => b.Text == "Open").PerformClick();
                    }
                }
                WithDialogs(form, () => form.InputBrowseButton.PerformClick(), Answer);

                Assert.Equal(new[] { "Isolates 2023", "Isolates 2024" }, offered);
                Assert.Equal(_folder + "lab.xlsx", form.InputFileTextBox.Text);
                Assert.Equal(offered, form.TableNameComboBox.Items.Cast<string>());
                Assert.Equal("Isolates 2024", form.TableNameComboBox.SelectedItem);
                Assert.Equal(_folder + "GBR-LAB-lab-Isolates 2024.sqlite", form.OutputFileTextBox.Text);

                // An unreadable workbook is reported, and the form stays
                input = "bad.xlsx";
                File.WriteAllText(_folder + input, "not a workbook");
                WithDialogs(form, () => form.InputBrowseButton.PerformClick(), Answer);
                Assert.Equal(1, errors);
                Assert.Equal(_folder + input, form.InputFileTextBox.Text);
            }
        }

        /// <summary>Writes a workbook (.xlsx) of empty sheets with the given names.</summary>
        private static void WriteWorkbook(string path, params string[] sheetNames)
        {
            const string Main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
            const string Relationships = "http://schemas.openxmlformats.org/package/2006/relationships";
            const string OfficeDocument = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            var sheets = sheetNames.Select((name, i) => (Name: name, Part: $"worksheets/sheet{i + 1}.xml", Id: $"rId{i + 1}")).ToList();
            var parts = new Dictionary<string, string>
            {
                ["[Content_Types].xml"] = "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/>" +
                    "<Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/>" +
                    string.Concat(sheets.Select(s => $"<Override PartName=\"/xl/{s.Part}\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/>")) + "</Types>",
                ["_rels/.rels"] = $"<Relationships xmlns=\"{Relationships}\"><Relationship Id=\"rId1\" Type=\"{OfficeDocument}/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>",
                ["xl/workbook.xml"] = $"<workbook xmlns=\"{Main}\" xmlns:r=\"{OfficeDocument}\"><sheets>" +
                    string.Concat(sheets.Select((s, i) => $"<sheet name=\"{s.Name}\" sheetId=\"{i + 1}\" r:id=\"{s.Id}\"/>")) + "</sheets></workbook>",
                ["xl/_rels/workbook.xml.rels"] = $"<Relationships xmlns=\"{Relationships}\">" +
                    string.Concat(sheets.Select(s => $"<Relationship Id=\"{s.Id}\" Type=\"{OfficeDocument}/worksheet\" Target=\"{s.Part}\"/>")) + "</Relationships>"
            };
            foreach (var sheet in sheets)
            {
                parts["xl/" + sheet.Part] = $"<worksheet xmlns=\"{Main}\"><sheetData/></worksheet>";
            }
            using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                foreach (var part in parts)
                {
                    using (var writer = new StreamWriter(zip.CreateEntry(part.Key).Open()))
                    {
                        writer.Write(part.Value);
                    }
                }
            }
        }
    }
}
