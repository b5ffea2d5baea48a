/*
 * The configuration forms, run under Xvfb as a user runs them, with a timer on the UI thread that
 * answers each modal dialog and closes each message box as they appear. The code dictionary editor
 * with its mapping dialogs (organism, location, specimen): a dictionary file is opened, a row is
 * selected, Edit opens the dialog of the dictionary's kind, the dialog is answered, and Save writes
 * the file. The input-file structure with its antibiotic questions and field mapping, the
 * field list, the code validation of a field and the guideline codes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using TorroTec;
using Xunit;
using LibraryResources = TorroTec.TorroTec_Resources.Resources;

namespace BacLink.Tests
{
    /// <summary>
    /// Each test gets its own temporary folder, created by the constructor and removed with
    /// everything in it by Dispose, so the dictionaries, lab.cfg and temporary files that one
    /// test's forms write are never seen by another. Tests that call NewConfiguration point
    /// Globals.TemporaryFilesPath at this folder too.
    /// </summary>
    public class ConfigFormsTests : IDisposable
    {
        /// <summary>
        /// The trailing separator lets file names be joined by plain concatenation, as in _folder +
        /// fileName. The same string is also handed to the editor and the configuration as a path.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "cfgforms_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;

        public ConfigFormsTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Runs act while a timer on the UI thread closes each message box and passes each other
        /// form that opens to answer, once; returns the number of message boxes.
        /// </summary>
        private static int WithDialogs(Action act, Action<Form> answer = null)
        {
            // Forms already open before act are marked as known, so only forms that act opens are
            // handled. known.Add returns false for a form seen on an earlier tick, so a form that
            // stays open across several ticks is handled only once.
            var known = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            int messages = 0;
            // This is the Windows Forms timer, which ticks on the UI thread from the message loop.
            // A modal dialog or message box opened by act runs its own loop, so ticks keep
            // arriving every 50 milliseconds while act is blocked inside it.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // Only visible forms are taken. The list is copied with ToList before the
                    // loop, because closing or answering a form changes Application.OpenForms
                    // while it is being walked.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && known.Add(f)).ToList())
                    {
                        // Message boxes are found by their type name and closed without an answer.
                        // The count lets a test assert how many appeared; a Save click, for
                        // example, is expected to give 1.
                        if (f.GetType().Name.Contains("MessageBox"))
                        {
                            messages++;
                            f.Close();
                        }
                        else
                        {
                            // Any other new form goes to answer. With no answer, a modal form is
                            // left open and act stays blocked inside it.
                            answer?.Invoke(f);
                        }
                    }
                };
                timer.Start();
                // act runs inside the using block, so the timer is disposed and stops ticking once
                // act returns. The count covers only boxes that appeared during act.
                act();
            }
            return messages;
        }

        /// <summary>
        /// Opens the editor on a dictionary file, selects the cell of localCode (if given), clicks Edit while
        /// answer handles the dialog of type T, clicks Save, and returns the saved lines.
        /// </summary>
        private string[] EditAndSave<T>(string fileName, string format, string dictionaryName, string[] lines, string localCode, Action<T> answer,
            Type_BacLinkConfiguration config = default, Type_ImportExportFields[] fields = null, Type_StandardFields fieldNumbers = default,
            Type_Organism[] organisms = null, Type_Specimen[] specimens = null) where T : Form
        {
            // The first line is the header. It is also split on tabs and given to the editor as
            // its column names, so the file on disk and the editor's columns agree.
            File.WriteAllLines(_folder + fileName, lines);
            var dictionary = new DictionaryInfo { DictFileFormat = format, DictFilePath = _folder, DictFileName = fileName, DictFieldName = dictionaryName };
            // Configuration, fields, field numbers, organisms and specimens are passed on
            // unchanged. Each test supplies only what its dialog reads and leaves the rest default
            // or null.
            using (var editor = new CodeDictionaryEditor(dictionary, new Dictionary<string, bool>(), _folder, _folder, lines[0].Split('\t'), Encoding.UTF8,
                config, fields, null, fieldNumbers, organisms, specimens))
            {
                // Show followed by DoEvents lets the form load and fill its grid before the grid
                // is searched.
                editor.Show();
                Application.DoEvents();

                var grid = (DataGridView)Find(editor, "TableDisplayGrid");
                // The user clicks the local code to be mapped, or keeps the first cell that the editor opens on
                if (localCode != null)
                {
                    // The current cell becomes the first cell anywhere in the grid whose value
                    // equals localCode, and First throws when none holds it. In the organism test
                    // STAAUR sits in the file's third line, so the second data row is selected.
                    grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().SelectMany(r => r.Cells.Cast<DataGridViewCell>()).First(c => Equals(c.Value, localCode));
                }
                // answered is set inside the callback, so the assertion below fails when Edit
                // opened no dialog at all. The cast to T fails when Edit opened a dialog of
                // another kind.
                bool answered = false;
                WithDialogs(() => ((Button)Find(editor, "EditButton")).PerformClick(), f =>
                {
                    answered = true;
                    answer((T)f);
                });
                Assert.True(answered);
                // Saving must show exactly one message box, which WithDialogs closes; none or two
                // fail here.
                Assert.Equal(1, WithDialogs(() => ((Button)Find(editor, "SaveChangesButton")).PerformClick()));
            }
            // The file is read back after the editor is disposed, so the lines are what Save
            // wrote.
            return File.ReadAllLines(_folder + fileName);
        }

        /// <summary>
        /// Types values into a grid as the user does: a click on the new row, then each value
        /// into the current cell followed by Tab, so that each row starts on a new row.
        /// </summary>
        private static void TypeRows(DataGridView grid, params string[] values)
        {
            // This is column 0 of the new row, the empty row the grid keeps at its end for adding.
            // The simulated click lands 5 pixels inside that cell's corner.
            Rectangle cell = grid.GetCellDisplayRectangle(0, grid.NewRowIndex, false);
            var click = new MouseEventArgs(MouseButtons.Left, 1, cell.X + 5, cell.Y + 5, 0);
            // OnMouseDown and OnMouseUp are protected, so they are called through reflection. The
            // grid then handles a real click on that cell and makes it current.
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { click });
            typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { click });
            foreach (string value in values)
            {
                if (!grid.IsCurrentCellInEditMode)
                {
                    grid.BeginEdit(true);
                }
                // The text goes into the editing control, which is marked as changed and the cell
                // as dirty, as typing would. The grid then commits the value when the cell is
                // left.
                grid.EditingControl.Text = value;
                ((IDataGridViewEditingControl)grid.EditingControl).EditingControlValueChanged = true;
                grid.NotifyCurrentCellDirty(true);
                // Tab goes through the grid's own key handling, which commits the cell and moves
                // on to the next column, and to the next row after the last one. Three values in
                // three columns fill one row; four values in two columns fill two.
                typeof(DataGridView).GetMethod("ProcessDataGridViewKey", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { new KeyEventArgs(Keys.Tab) });
            }
        }

        private static Control Find(Form form, string name)
        {
            // Controls are searched at every depth and the first match is taken; [0] throws when
            // no control has that name.
            return form.Controls.Find(name, true)[0];
        }

        [Fact]
        public void AnOrganismChosenInTheDialogIsSavedInTheOrganismDictionary()
        {
            // Index 0 holds a default entry and the organisms start at index 1, the same layout as
            // the specimen list below.
            var organisms = new[]
            {
                default(Type_Organism),
                new Type_Organism { CalnevioOrganismCode = "sau", CalnevioOrganismName = "Staphylococcus aureus", CalnevioOrganismStatus = "C", CalnevioOrganismGenus = "STA", CalnevioOrganismGroups = new HashSet<string>(), CalnevioOrganismType = "+" },
                new Type_Organism { CalnevioOrganismCode = "eco", CalnevioOrganismName = "Escherichia coli", CalnevioOrganismStatus = "C", CalnevioOrganismGenus = "ESC", CalnevioOrganismGroups = new HashSet<string> { "EBC" }, CalnevioOrganismType = "-" }
            };
            // The dictionary holds the header and two local codes, ECOLI and STAAUR, with empty
            // code, name and flag columns.
            string[] saved = EditAndSave<BacLinkDefineOrganismCode>("CodeDict_Organism_LAB1.txt", DictionaryFileFormats.Text_Tab, CommonFields.Microbiology.Organism,
                new[] { "CALNEVIO Organism Code\tLocal Organism Code\tOrganism Name\tCALNEVIO Organism Flag", "\tECOLI\t\t", "\tSTAAUR\t\t" },
                "STAAUR",
                dialog =>
                {
                    // A search that leaves one organism (hiding the first listed) matches it to the local code
                    Find(dialog, "SearchTextBox").Text = "aur";
                    // The configuration has no MRSA field yet: the first Positive adds it and saves the configuration
                    ((ComboBox)Find(dialog, "MrsaComboBox")).SelectedIndex = 1;
                    ((Button)Find(dialog, "OkButton")).PerformClick();
                },
                config: new Type_BacLinkConfiguration { ConfigurationFilePath = _folder, ConfigurationFileName = "lab.cfg" },
                fields: new Type_ImportExportFields[2],
                organisms: organisms);

            // Only the selected row changes: the chosen organism's code and name fill the columns
            // around STAAUR, and the Positive answer (index 1) shows in the flag column as
            // MRSA(+). The ECOLI row is saved unchanged.
            Assert.Equal("sau\tSTAAUR\tStaphylococcus aureus\tMRSA(+)", saved[2]);
            Assert.Equal("\tECOLI\t\t", saved[1]);
            // Arrays of length 1 are passed by ref for ReadConfigurationFile to fill from lab.cfg,
            // the file written when Positive was chosen.
            var fields = new Type_ImportExportFields[1];
            var criteria = new Criteria[1];
            var drugs = new Type_ImportAntibioticFields[1];
            var config = default(Type_BacLinkConfiguration);
            Assert.True(BacLinkConfigurationLibrary.ReadConfigurationFile(_folder + "lab.cfg", ref config, ref fields, ref criteria, ref drugs));
            Assert.Contains(fields, f => f.ExportField.dbName == CommonFields.Microbiology.MRSA);
        }

        [Fact]
        public void ALocationDefinedInTheDialogIsSavedWithTheLaboratoryAsInstitution()
        {
            // The institution is limited to the length of its output field
            var config = new Type_BacLinkConfiguration { LaboratoryCode = "LAB1" };
            // fieldNumbers below sets Institution to 1, so fields[1] is the institution's output
            // field, here 10 characters long. LAB1 is 4 characters and fits whole.
            var fields = new Type_ImportExportFields[2];
            fields[1].ExportField.dbLength = 10;
            string[] saved = EditAndSave<BacLinkDefineLocationCode>("CodeDict_Location_LAB1.txt", DictionaryFileFormats.Text_Tab, CommonFields.Location.Ward,
                new[] { "Local Location Code\tLocal Location Name\tCALNEVIO Location Code\tCALNEVIO Institution Code\tCALNEVIO Department Code\tCALNEVIO Location Type", "W12\t\t\t\t\t" },
                "W12",
                dialog =>
                {
                    Find(dialog, "LocationCodeTextBox").Text = "icu2";
                    Find(dialog, "DescriptionTextBox").Text = "Intensive care 2";
                    Find(dialog, "DepartmentComboBox").Text = "med";
                    Find(dialog, "LocationTypeComboBox").Text = "icu";
                    ((Button)Find(dialog, "OkButton")).PerformClick();
                },
                config: config, fields: fields, fieldNumbers: new Type_StandardFields { Institution = 1 });

            // The saved row follows the header's order: local code, description, location,
            // institution, department and type. The institution holds the laboratory code LAB1,
            // which was never typed in the dialog.
            Assert.Equal("W12\tIntensive care 2\ticu2\tLAB1\tmed\ticu", saved[1]);
        }

        [Fact]
        public void ASpecimenTypeChosenInTheDialogIsSavedWithItsNumber()
        {
            // As with the organisms, index 0 is a default entry and the specimen types follow from
            // index 1.
            var specimens = new[]
            {
                default(Type_Specimen),
                new Type_Specimen { SpecimenCode = "bl", SpecimenName = "Blood", SpecimenTypeNumber = "1" },
                new Type_Specimen { SpecimenCode = "ur", SpecimenName = "Urine", SpecimenTypeNumber = "5" }
            };
            // localCode is null, so the editor's first cell stays current; that cell is in URINE's
            // row, the only data row.
            string[] saved = EditAndSave<BacLinkDefineGenericCode>("CodeDict_Specimen_LAB1.txt", DictionaryFileFormats.Text_Tab, CommonFields.Specimen.SpecimenType,
                new[] { "CALNEVIO Specimen Code\tCALNEVIO Specimen Number\tLocal Specimen Code\tSpecimen Name", "\t\tURINE\t" },
                null,
                dialog =>
                {
                    // The search leaves one specimen type, which is then chosen
                    Find(dialog, "SearchTextBox").Text = "uri";
                    ((Button)Find(dialog, "OkButton")).PerformClick();
                },
                specimens: specimens);

            // The Urine entry's code ur and its type number 5 fill the row around the local code
            // URINE, with the name Urine after it.
            Assert.Equal("ur\t5\tURINE\tUrine", saved[1]);
        }

        [Fact]
        public void RowsTypedIntoADbaseDictionaryNotYetOnDiskAreSaved()
        {
            // No .dbf file exists beforehand. The editor starts from the three column names passed
            // below, and the test expects Save to create the file.
            var dictionary = new DictionaryInfo { DictFileFormat = DictionaryFileFormats.DBASE, DictFilePath = _folder, DictFileName = "CodeDict_Sex.dbf", DictFieldName = CommonFields.Origin.Sex };
            // Code page 437 is used both for saving and for reading back, so the text compares
            // equal after the round trip.
            using (var editor = new CodeDictionaryEditor(dictionary, new Dictionary<string, bool>(), _folder, _folder, new[] { "WHONETCODE", "LOCALCODE", "DESCRPTION" }, Encoding.GetEncoding(437)))
            {
                editor.Show();
                TypeRows((DataGridView)Find(editor, "TableDisplayGrid"), "m", "M", "Male");
                Assert.Equal(1, WithDialogs(() => ((Button)Find(editor, "SaveChangesButton")).PerformClick()));
            }

            // dBASE fields have a fixed width, so the first record's values are trimmed before
            // they are compared.
            using (var reader = new dBASE_Library.Reader(_folder + "CodeDict_Sex.dbf", Encoding.GetEncoding(437)))
            {
                var record = reader.GetNextRecord();
                Assert.Equal(new[] { "m", "M", "Male" }, new[] { "WHONETCODE", "LOCALCODE", "DESCRPTION" }.Select(k => record[k].ToString().Trim()));
            }
        }

        /// <summary>
        /// Starts a new configuration as the main form does, in this test's folder.
        /// </summary>
        private void NewConfiguration()
        {
            // The application path comes from the test binaries' folder, and the code path adds
            // Codes and a separator to it by plain concatenation. Only temporary files go to this
            // test's folder.
            Globals.ApplicationPath = MainModule.FixPath(AppContext.BaseDirectory);
            Globals.ApplicationCodePath = Globals.ApplicationPath + "Codes" + Path.DirectorySeparatorChar;
            Globals.TemporaryFilesPath = _folder;
            Globals.ConfigurationStatus = "CONFIGURATION";
            Globals.BaclinkConfig = new Type_BacLinkConfiguration { ConfigurationFilePath = _folder, ConfigurationFileName = "lab.cfg", CountryCode = "XXX", LaboratoryCode = "LAB" };
            // The import and export file structures are initialized before the standard fields are
            // defined and found. DictionaryTests' constructor uses the same order.
            Globals.BaclinkConfig.ImportFile.Initialize();
            Globals.BaclinkConfig.ExportFile.Initialize();
            ImportRoutines.DefineStandardImportFields();
            ImportRoutines.FindStandardExportFields();
            Globals.Criteria = new Criteria[1];
        }

        [Fact]
        public void AnsweredAntibioticQuestionsOpenTheFieldMapping()
        {
            NewConfiguration();
            // A comma-delimited file whose header names four columns; the mapping later lists
            // exactly these names.
            File.WriteAllLines(_folder + "lab.csv", new[] { "PATID,SPECDATE,ORG,AMP", "1,01/02/2024,sau,12" });
            using (var form = new SourceFileStructure())
            {
                form.Show();
                // The entry is chosen by the text the combo box shows, built from the library's
                // resource strings, so it matches whatever those strings hold.
                form.cmbFileStructure.SelectedIndex = form.cmbFileStructure.Items.IndexOf(LibraryResources.Text + " (" + LibraryResources.Delimited + ")");
                // file is a ref local aliasing Globals.BaclinkConfig.ImportFile. The settings
                // written here and the values the assertions read later are the configuration's
                // own.
                ref Type_ImportFileStructure file = ref Globals.BaclinkConfig.ImportFile;
                file.DataFileLocation = _folder;
                file.DataFileName = "lab.csv";
                file.FieldDelimiter = ",";
                file.Header = true;

                // The data fields wait for the antibiotic questions
                Assert.Equal(1, WithDialogs(() => form.cmdFieldConfiguration.PerformClick(), f => f.Close()));

                // The answers are results present, MIC tested and variable sequence. After OK the
                // import file is expected to record all three.
                WithDialogs(() => form.cmdAntibioticConfiguration.PerformClick(), f =>
                {
                    var questions = (ConfigAntibiotics)f;
                    questions.HasAntibioticResultsCheckBox.Checked = true;
                    questions.MicCheckBox.Checked = true;
                    questions.VariableSequenceRadioButton.Checked = true;
                    questions.OkButton.PerformClick();
                });
                Assert.True(file.HasAntibioticResults);
                // MethodTested holds one flag per method, and only the second one, set by the MIC
                // box, is true.
                Assert.Equal(new[] { false, true, false }, file.MethodTested);
                Assert.True(file.VariableSequence);

                // Then the mapping opens on the data file's columns; a column typed for a field is stored
                string[] columns = null;
                // This time no message box is expected, and the mapping lists the column names
                // from lab.csv's header line.
                Assert.Equal(0, WithDialogs(() => form.cmdFieldConfiguration.PerformClick(), f =>
                {
                    var mapping = (MatchDataFieldsType)f;
                    columns = mapping.DataFileFieldsListBox.Items.Cast<string>().ToArray();
                    // The row whose Number cell equals the organism's field number gets ORG in its
                    // LocalField cell; First throws if no row has that number.
                    mapping.FieldsDataGrid.Rows.Cast<DataGridViewRow>().First(r => Equals(r.Cells["Number"].Value, Globals.FieldNumber.Organism)).Cells["LocalField"].Value = "ORG";
                    mapping.OkButton.PerformClick();
                }));
                Assert.Equal(new[] { "PATID", "SPECDATE", "ORG", "AMP" }, columns);
                Assert.Equal("ORG", Globals.BacLinkFields[Globals.FieldNumber.Organism].ImportField.LocalFieldName);
            }
        }

        [Fact]
        public void ARequiredFieldStaysInTheFieldList()
        {
            NewConfiguration();
            // The field list and its distinct modules are loaded from FIELDLST.txt in the Codes
            // folder before the form opens.
            CodeLookup.LoadDataFields(Globals.ApplicationCodePath, "FIELDLST.txt", ref Globals.FieldListTable);
            CodeLookup.LoadDistinctModules(Globals.FieldListTable, ref Globals.DistinctModulesTable);
            using (var form = new ModifyFieldListForm())
            {
                form.Show();
                // The test takes a list position to be the field number minus one, for the
                // organism and for the comment field found by its output name.
                int organism = Globals.FieldNumber.Organism - 1;
                int comment = Array.FindIndex(Globals.BacLinkFields, f => f.ExportField.dbName == CommonFields.Other.Comment) - 1;
                int count = form.lstLocalDataFields.Items.Count;

                // Removing the organism is refused with a message; another field goes
                form.lstLocalDataFields.SelectedIndex = organism;
                // Removing the organism shows one message and leaves the count unchanged. Removing
                // the comment field then shortens the list by one.
                Assert.Equal(1, WithDialogs(() => form.cmdMoveLeft.PerformClick()));
                Assert.Equal(count, form.lstLocalDataFields.Items.Count);

                form.lstLocalDataFields.SelectedIndex = comment;
                form.cmdMoveLeft.PerformClick();
                Assert.Equal(count - 1, form.lstLocalDataFields.Items.Count);
                // After OK, Globals.BacLinkFields is expected to keep the organism and lose the
                // comment field.
                form.cmdOK.PerformClick();
            }
            Assert.Contains(Globals.BacLinkFields, f => f.ExportField.dbName == CommonFields.Microbiology.Organism);
            Assert.DoesNotContain(Globals.BacLinkFields, f => f.ExportField.dbName == CommonFields.Other.Comment);
        }

        [Fact]
        public void CodesTypedForAFieldAreReadBackFromTheConfiguration()
        {
            NewConfiguration();
            // sex is the field's index in Globals.BacLinkFields, found by its output name. It is
            // passed as the field number to the form and to RetrieveUserCodes.
            int sex = Array.FindIndex(Globals.BacLinkFields, f => f.ExportField.dbName == CommonFields.Origin.Sex);
            using (var form = new CodeListDictionaryConfiguration(CodeListDictionaryConfiguration.FormModes.CodeList, sex))
            {
                form.Show();
                form.UseCodesFromTheTableBelowRadioButton.Checked = true;
                // Four values in a two-column grid make two rows. They read back as m:Male and
                // f:Female, with the code taken from the second column.
                TypeRows(form.CodeTableDataGridView, "Male", "m", "Female", "f");
                form.OkButton.PerformClick();
            }

            var userCodes = Array.Empty<DictionaryInfoEntry>();
            string path = Globals.TemporaryFilesPath, file = Globals.ValidEntriesTempFile;
            bool importCodes = true, codeConfiguration = false;
            // The code list is reset to default before reading, so the TABLE asserted next can
            // only come from the valid-entries file that OK wrote in the temporary folder.
            Globals.BacLinkFields[sex].ExportField.CodeList = default;
            CodeFileLibrary.RetrieveUserCodes(sex, CodeListDictionaryConfiguration.FormModes.CodeList, ref path, ref file, ref userCodes, ref importCodes, ref codeConfiguration);

            Assert.Equal("TABLE", Globals.BacLinkFields[sex].ExportField.CodeList.DictListType);
            // Entry 0 is skipped; the codes follow from index 1 in the order they were typed.
            Assert.Equal(new[] { "m:Male", "f:Female" }, userCodes.Skip(1).Select(c => c.DictCalnevioCode + ":" + c.DictFullText));
        }

        [Fact]
        public void GuidelineCodesAreParsedWithoutBlanksOrRepeats()
        {
            NewConfiguration();
            // A code already in the configuration is expected to show in the CLSI box when the
            // form opens.
            Globals.BaclinkConfig.CLSI_GuidelineCodes.Add("OLD");
            using (var form = new GuidelineConfigurationForm())
            {
                form.Show();
                Assert.Equal("OLD", form.CLSI_CodesTextBox.Text);
                // C1, a blank, C2 and C1 again should give C1 and C2, in first-seen order. The
                // quotes around E,1 keep its comma inside that one code.
                form.CLSI_CodesTextBox.Text = "C1, ,C2, C1";
                form.EUCAST_CodesTextBox.Text = "\"E,1\",E2";
                form.OK_Button.PerformClick();
            }
            Assert.Equal(new[] { "C1", "C2" }, Globals.BaclinkConfig.CLSI_GuidelineCodes);
            Assert.Equal(new[] { "E,1", "E2" }, Globals.BaclinkConfig.EUCAST_GuidelineCodes);
        }
    }
}
