/*
 * Lets the user choose how values of one export field are checked: not at all, against codes typed
 * into a grid, or against an external code file whose format and column roles are picked here. The
 * constructor takes the field's code list or code dictionary settings from Globals.BacLinkFields,
 * depending on the form mode. The Load handler fills the grid from the saved user codes, then
 * checks the radio button that matches DictListType, which enables the matching panel through the
 * shared CheckedChanged handler. File choices pass through FileNameChanged, the structure handler
 * and CheckCodeFile, which all read and write the shared _dictionaryInformation and refill the
 * three column combo boxes. The Initialized flag keeps events raised during setup from resetting
 * saved settings. OK writes the settings back into the field and saves the grid rows to a
 * temporary code file; Cancel closes without running either step.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TorroTec;
using static BacLink.ImportRoutines;
using static BacLink.MainModule;
using IO = System.IO;

namespace BacLink
{
    public partial class CodeListDictionaryConfiguration : FormTemplate
    {

        /// <summary>
        /// formMode_ decides whether the field's CodeList or CodeDictionary settings are edited.
        /// fieldNumber indexes Globals.BacLinkFields and is kept for every later lookup. Settings
        /// are loaded only for CodeList and CodeDictionary.
        /// </summary>
        public CodeListDictionaryConfiguration(CodeListDictionaryConfiguration.FormModes formMode_, int fieldNumber)
        {
            // The controls must exist before the structure combo box below is bound.
            InitializeComponent();

            FormMode = formMode_;
            DataFieldNumber = fieldNumber;

            switch (FormMode)
            {
                case FormModes.CodeList:
                    {
                        _dictionaryInformation = Globals.BacLinkFields[DataFieldNumber].ExportField.CodeList;
                        break;
                    }

                case FormModes.CodeDictionary:
                    {
                        _dictionaryInformation = Globals.BacLinkFields[DataFieldNumber].ExportField.CodeDictionary;
                        break;
                    }
            }

            // The export field's dbLength is stored as the maximum code length in the settings.
            // SetupCodeTable gives the grid's code column the same width.
            _dictionaryInformation.DictFieldNameCalnevioCodeMaxLength = Globals.BacLinkFields[DataFieldNumber].ExportField.dbLength;

            // Configure the file structure combobox
            var fileFormats = new List<Tuple<string, string>>(4);
            // Each entry pairs a translated display text with the DictionaryFileFormats value that
            // the rest of the dialog compares against. The two text formats share one label, with
            // the delimiter shown in brackets.
            fileFormats.Add(new Tuple<string, string>(TorroTec.TorroTec_Resources.Resources.Text + "   (" + TorroTec.TorroTec_Resources.Resources.TabDelimited + ")", DictionaryFileFormats.Text_Tab));
            fileFormats.Add(new Tuple<string, string>(TorroTec.TorroTec_Resources.Resources.Text + "   (" + TorroTec.TorroTec_Resources.Resources.CommaDelimited + ")", DictionaryFileFormats.Text_Comma));
            fileFormats.Add(new Tuple<string, string>(TorroTec.Properties.Resources.NonTranslatedResources.SQLite, DictionaryFileFormats.SQLite));
            fileFormats.Add(new Tuple<string, string>(TorroTec.TorroTec_Resources.Resources.dBASE, DictionaryFileFormats.DBASE));
            FileStructureComboBox.DisplayMember = "Item1";
            // Item1 is what the list shows; Item2 becomes SelectedValue, which the handlers read
            // as the format string.
            FileStructureComboBox.ValueMember = "Item2";
            // Binding happens before Initialized is set. A selection change raised now only
            // reaches the handler's file-name check, which does nothing while the file name box is
            // still empty.
            FileStructureComboBox.DataSource = fileFormats;
        }

        /// <summary>
        /// Replaces every designer caption with the matching resource string. LoadInitialOptions
        /// sets the title again, adding the field's name.
        /// </summary>
        protected override void ApplyTranslations()
        {
            Text = TorroTec.TorroTec_Resources.Resources.DataCodes;
            OkButton.Text = TorroTec.TorroTec_Resources.Resources.OK1;
            Cancel_Button.Text = TorroTec.TorroTec_Resources.Resources.Cancel1;
            IndicateTheCodesToUseLabel.Text = TorroTec.TorroTec_Resources.Resources.IndicateTheCodesToUseInTheNewFile;
            IndicateTheRelationLabel.Text = TorroTec.TorroTec_Resources.Resources.IndicateTheRelationBetweenTheOriginalCodesAndTheCodesToUseInTheNewDataFile;
            DescriptionsAreNotRequiredLabel.Text = TorroTec.TorroTec_Resources.Resources.DescriptionsAreNotRequired;
            NoCodeValidationRadioButton.Text = TorroTec.TorroTec_Resources.Resources.NoCodeValidation1;
            UseCodesFromTheTableBelowRadioButton.Text = TorroTec.TorroTec_Resources.Resources.UseCodesFromTheTableBelow1;
            DeleteRowButton.Text = TorroTec.TorroTec_Resources.Resources.Delete1;
            UseCodesFromAFileRadioButton.Text = TorroTec.TorroTec_Resources.Resources.UseCodesFromAFile1;
            FileNameLabel.Text = TorroTec.TorroTec_Resources.Resources.FileName;
            ViewCodesButton.Text = TorroTec.TorroTec_Resources.Resources.ViewCodes1;
            BrowseForCodeFileButton.Text = TorroTec.TorroTec_Resources.Resources.Browse1;
            FileStructureLabel.Text = TorroTec.TorroTec_Resources.Resources.FileStructure;
            CodesFieldLabel.Text = TorroTec.TorroTec_Resources.Resources.Codes;
            DescriptionField1Label.Text = TorroTec.TorroTec_Resources.Resources.Description;
            OriginalFieldLabel.Text = TorroTec.TorroTec_Resources.Resources.OriginalCode;
        }

        /// <summary>
        /// Load handler, and the order of steps matters. The grid is filled first. Then the radio
        /// button for the saved list type is checked, which runs RadioButtons_CheckedChanged (and,
        /// for FILE, the whole file section setup) while Initialized is still false. This way the
        /// saved file format and column names are read rather than reset.
        /// </summary>
        private void LoadInitialOptions(object s, EventArgs e)
        {
            // The title names the export field, whose description is passed through
            // DynamicTranslator.
            Text = TorroTec.TorroTec_Resources.Resources.DataCodes + ":  " + DynamicTranslator.DataField(Globals.BacLinkFields[DataFieldNumber].ExportField.Description);
            switch (FormMode)
            {
                case FormModes.CodeList:
                    {
                        // A code list has no original code column, so that selector and its label
                        // are hidden. The dictionary mode keeps them visible as set in the
                        // designer.
                        OriginalFieldComboBox.Visible = false;
                        OriginalFieldLabel.Visible = false;
                        IndicateTheCodesToUseLabel.Visible = true;
                        IndicateTheRelationLabel.Visible = false;
                        break;
                    }

                case FormModes.CodeDictionary:
                    {
                        IndicateTheCodesToUseLabel.Visible = false;
                        IndicateTheRelationLabel.Visible = true;
                        break;
                    }
            }

            SetupCodeTable();
            // DictListType is empty for no check, TABLE or FILE. Null is treated as empty, and any
            // other value leaves all three radio buttons unchecked.
            switch (_dictionaryInformation.DictListType ?? "")
            {
                case "":
                    {
                        NoCodeValidationRadioButton.Checked = true;
                        break;
                    }

                case "TABLE":
                    {
                        UseCodesFromTheTableBelowRadioButton.Checked = true;
                        break;
                    }

                case "FILE":
                    {
                        UseCodesFromAFileRadioButton.Checked = true;
                        // The full path is rebuilt by plainly joining DictFilePath and
                        // DictFileName, the same way the rest of the dialog joins them.
                        if (!string.IsNullOrEmpty(_dictionaryInformation.DictFileName))
                            FileNameTextBox.Text = _dictionaryInformation.DictFilePath + _dictionaryInformation.DictFileName;
                        break;
                    }
            }

            // From here on, table resizes and file format changes are handled in full.
            Initialized = true;
        }

        /// <summary>
        /// Shares the grid's usable width evenly among its columns and gives the remainder to the
        /// last one. Example: 700 usable pixels and 3 columns give colWidth 233, so columns 0 and 1
        /// get 233 and column 2 gets 700 - 466 = 234. Does nothing before Initialized is set or
        /// while the grid has no columns.
        /// </summary>
        private void TableResized(object s, EventArgs e)
        {
            if (Initialized)
            {
                var table = (DoubleBufferedDataGridView)s;
                if (table.ColumnCount > 0)
                {
                    int width = table.GetUsableGridWidth();
                    int colWidth = width / table.ColumnCount;
                    for (int i = 0, loopTo = table.ColumnCount - 2; i <= loopTo; i++)
                        table.Columns[i].Width = colWidth;
                    table.Columns[table.ColumnCount - 1].Width = width - colWidth * (table.ColumnCount - 1);
                }
            }
        }

        /// <summary>
        /// Shared by all three radio buttons. CheckedChanged also fires on the button that becomes
        /// unchecked, so only the button that became checked acts. The buttons are told apart by
        /// Name, and each choice enables only its own panel.
        /// </summary>
        private void RadioButtons_CheckedChanged(object sender, EventArgs e)
        {
            var rb = (RadioButton)sender;
            if (rb.Checked)
            {
                switch (rb.Name ?? "")
                {
                    case var @case when @case == (NoCodeValidationRadioButton.Name ?? ""):
                        {
                            CodeTablePanel.Enabled = false;
                            CodeFilePanel.Enabled = false;
                            break;
                        }

                    case var case1 when case1 == (UseCodesFromTheTableBelowRadioButton.Name ?? ""):
                        {
                            CodeTablePanel.Enabled = true;
                            CodeFilePanel.Enabled = false;
                            break;
                        }

                    case var case2 when case2 == (UseCodesFromAFileRadioButton.Name ?? ""):
                        {
                            CodeTablePanel.Enabled = false;
                            CodeFilePanel.Enabled = true;
                            // Choosing the file option fills in a file name, a format and the
                            // column lists as soon as the file panel is enabled.
                            SetupCodeFileSection();
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Reacts to a new file structure. Before Initialized is set, it only re-checks a file name
        /// that has been entered. After that, a format different from the saved one sets the
        /// delimiter, resets the column names to the format's defaults and clears the file name, so
        /// CheckCodeFile proposes a default file for the new format. Picking the same format only
        /// re-checks the file. In both cases the chosen columns are then read back from the combo
        /// boxes.
        /// </summary>
        private void FileStructureComboBox_SelectedIndexChanged(object s, EventArgs e)
        {
            if (Initialized)
            {
                var cb = (ComboBox)s;
                // SelectedValue is the Item2 format string from the bound tuple list.
                string selectedFileStructure = DatabaseHelper.NullSafeString(cb.SelectedValue);
                if ((selectedFileStructure ?? "") != (_dictionaryInformation.DictFileFormat ?? ""))
                {
                    switch (selectedFileStructure ?? "")
                    {
                        case var case3 when case3 == (DictionaryFileFormats.Text_Tab ?? ""):
                            {
                                // Takes the first character of the string, giving the tab as a
                                // char.
                                _dictionaryInformation.DictFieldDelimiter = "\t".First();
                                break;
                            }

                        case var case4 when case4 == (DictionaryFileFormats.Text_Comma ?? ""):
                            {
                                _dictionaryInformation.DictFieldDelimiter = ',';
                                break;
                            }

                        case var case5 when case5 == (DictionaryFileFormats.DBASE ?? ""):
                        case var case6 when case6 == (DictionaryFileFormats.SQLite ?? ""):
                            {
                                // The binary formats have no field delimiter, which is marked by
                                // the null character.
                                _dictionaryInformation.DictFieldDelimiter = '\0';
                                break;
                            }
                    }

                    _dictionaryInformation.DictFileFormat = selectedFileStructure;
                    // Resets the stored column names to the new format's defaults, which
                    // CheckCodeFile then looks for among the file's columns.
                    SetupNewDictionaryInformation();
                    // Clearing the box runs FileNameChanged, which empties the stored path and
                    // name. It also makes CheckCodeFile pick the default file name for this field
                    // and format.
                    FileNameTextBox.Text = string.Empty;
                    CheckCodeFile();
                }
                else if (!string.IsNullOrEmpty(FileNameTextBox.Text))
                {
                    CheckCodeFile();
                }
                // A ref local, so the writes below go straight into _dictionaryInformation.
                ref DictionaryInfo inf = ref _dictionaryInformation;
                switch (FormMode)
                {
                    case FormModes.CodeList:
                        {
                            // Index 0 is the <None> entry, which is stored as an empty column
                            // name.
                            if (CodesFieldComboBox.SelectedIndex == 0)
                            {
                                inf.DictFieldNameCalnevioCode = string.Empty;
                            }
                            else
                            {
                                inf.DictFieldNameCalnevioCode = CodesFieldComboBox.Text;
                            }

                            if (DescriptionFieldComboBox.SelectedIndex == 0)
                            {
                                inf.DictFieldNameDescription = string.Empty;
                            }
                            else
                            {
                                inf.DictFieldNameDescription = DescriptionFieldComboBox.Text;
                            }

                            break;
                        }

                    case FormModes.CodeDictionary:
                        {
                            if (CodesFieldComboBox.SelectedIndex == 0)
                            {
                                inf.DictFieldNameCalnevioCode = string.Empty;
                            }
                            else
                            {
                                inf.DictFieldNameCalnevioCode = CodesFieldComboBox.Text;
                            }

                            if (DescriptionFieldComboBox.SelectedIndex == 0)
                            {
                                inf.DictFieldNameDescription = string.Empty;
                            }
                            else
                            {
                                inf.DictFieldNameDescription = DescriptionFieldComboBox.Text;
                            }

                            // Only dictionaries record which column holds the original, local
                            // code.
                            if (OriginalFieldComboBox.SelectedIndex == 0)
                            {
                                inf.DictFieldNameLocalCode = string.Empty;
                            }
                            else
                            {
                                inf.DictFieldNameLocalCode = OriginalFieldComboBox.Text;
                            }

                            break;
                        }
                }
            }
            else if (!string.IsNullOrEmpty(FileNameTextBox.Text))
            {
                CheckCodeFile();
            }
        }

        /// <summary>
        /// Removes the selected rows from the bound DataTable, and the grid follows through data
        /// binding. The placeholder row for new entries has no DataRowView to remove, so it is
        /// skipped.
        /// </summary>
        private void DeleteCodeTableRow(object s, EventArgs e)
        {
            DataGridViewSelectedRowCollection sr = CodeTableDataGridView.SelectedRows;
            if (sr.Count > 0)
            {
                foreach (DataGridViewRow r in sr)
                {
                    if (!r.IsNewRow && r.DataBoundItem is DataRowView view)
                        _codesDataTable.Rows.Remove(view.Row);
                }
            }
        }

        /// <summary>
        /// Keeps DictFilePath and DictFileName in step with the text box on every change, including
        /// changes made in code. The trimmed text is split into a directory, which is passed
        /// through FixPath, and a file name. Blank text clears both.
        /// </summary>
        private void FileNameChanged(object s, EventArgs e)
        {
            string fileLocation = FileNameTextBox.Text.Trim();
            if (!string.IsNullOrWhiteSpace(fileLocation))
            {
                string filePath = FixPath(IO.Path.GetDirectoryName(fileLocation));
                string fileName = IO.Path.GetFileName(fileLocation);
                _dictionaryInformation.DictFilePath = filePath;
                _dictionaryInformation.DictFileName = fileName;
            }
            else
            {
                _dictionaryInformation.DictFilePath = string.Empty;
                _dictionaryInformation.DictFileName = string.Empty;
            }
        }

        /// <summary>
        /// Opens the code editor on the chosen file. A file that does not exist yet is created
        /// first and its columns offered; a failure is reported and ends here. Codes are then
        /// read from the file, and the stored dictionaries are updated if the
        /// import reports that the file changed. CodeDictionaryEditor is shown modally and
        /// disposed afterwards.
        /// </summary>
        private void ViewCodesButton_Click(object s, EventArgs e)
        {
            bool localCreateUserCodeFile()
            {
                // FormMode is copied to a local because C# cannot pass a property by ref.
                var args = FormMode;
                // The file is written in the code page set in the BacLink configuration.
                bool ret = CodeFileLibrary.CreateUserCodeFile(ref _dictionaryInformation, ref args, Encoding.GetEncoding(Globals.BaclinkConfig.DictionaryFileCodePage));
                return ret;
            }

            if (!IO.File.Exists(_dictionaryInformation.DictFilePath + _dictionaryInformation.DictFileName))
            {
                if (!localCreateUserCodeFile())
                {
                    MessageBox.Show(TorroTec.TorroTec_Resources.Resources.TheFileCouldNotBeCreated);
                    return;
                }
                else
                {
                    // The column selectors offer the columns of the file just made.
                    CheckCodeFile();
                }
            }

            // These locals receive the results of ImportCodesFromFile; createMissingFile is passed
            // in as true.
            string[] OriginalFileEntries = Array.Empty<string>();
            DictionaryInfoEntry[] CodeEntries = Array.Empty<DictionaryInfoEntry>();
            bool UpdatedDictFile = false;
            var args1 = FormMode;
            int LineCount = default;
            bool createMissingFile = true;
            ImportCodesFromFile(args1, ref _dictionaryInformation, ref OriginalFileEntries, ref CodeEntries, ref LineCount, ref createMissingFile, ref UpdatedDictFile);
            if (UpdatedDictFile)
            {
                ImportRoutines.UpdateDictionaries(ref _dictionaryInformation);
            }

            // The editor receives the file entries without their first element, the OEM encoding
            // for the configured country code, the temporary file locations, and the lists its
            // Edit dialogs offer.
            var d = new CodeDictionaryEditor(_dictionaryInformation, Globals.TempFiles, Globals.TemporaryFilesPath, Globals.ApplicationCodePath, OriginalFileEntries.Skip(1).ToArray(), WindowsSystemDefaultOemEncoding(Globals.BaclinkConfig.CountryCode), Globals.BaclinkConfig,
                Globals.BacLinkFields, Globals.AntibioticsTable, Globals.FieldNumber, Globals.CalnevioOrganisms, Globals.CalnevioSpecimens, Globals.Criteria, Globals.ImportFileDrugs);
            try
            {
                FormHelper.ShowModalChild(this, d, false);
            }
            finally
            {
                if (d is not null)
                    d.Dispose();
            }
        }

        /// <summary>
        /// Lets the user pick a code file through a filter that matches the selected structure,
        /// then stores and checks the file. If no structure matches, the filter stays empty.
        /// </summary>
        private void BrowseForCodeFileButton_Click(object s, EventArgs e)
        {
            string filter = string.Empty;
            switch (DatabaseHelper.NullSafeString(FileStructureComboBox.SelectedValue) ?? "")
            {
                case var case7 when case7 == (DictionaryFileFormats.Text_Comma ?? ""):
                case var case8 when case8 == (DictionaryFileFormats.Text_Tab ?? ""):
                    {
                        filter = string.Format("{0} (*.txt)|*.txt|{1} (*.*)|*.*", TorroTec.TorroTec_Resources.Resources.TextFiles, TorroTec.TorroTec_Resources.Resources.AllFiles);
                        break;
                    }

                case var case9 when case9 == (DictionaryFileFormats.DBASE ?? ""):
                    {
                        filter = string.Format("{0} (*.dbf)|*.dbf|{1} (*.*)|*.*", TorroTec.TorroTec_Resources.Resources.dBASEFiles, TorroTec.TorroTec_Resources.Resources.AllFiles);
                        break;
                    }

                case var case10 when case10 == (DictionaryFileFormats.SQLite ?? ""):
                    {
                        filter = string.Format("{0} (*.sqlite)|*.sqlite|{1} (*.*)|*.*", TorroTec.Properties.Resources.NonTranslatedResources.SQLite, TorroTec.TorroTec_Resources.Resources.AllFiles);
                        break;
                    }
            }

            string InitialPath = Globals.BaclinkConfig.ConfigurationFilePath;
            string SelectedFileName = string.Empty;
            bool cancelled = false;
            try
            {
                Cursor = Cursors.WaitCursor;
                // The dialog returns the folder in InitialPath and the file name in
                // SelectedFileName. It also takes the configuration file path by ref.
                FileOpenDialog(ref InitialPath, ref SelectedFileName, ref Globals.BaclinkConfig.ConfigurationFilePath, filter, ref cancelled);
            }
            finally
            {
                // The wait cursor is reset even if the dialog throws.
                Cursor = Cursors.Arrow;
            }

            if (!cancelled)
            {
                // Folder and name are joined directly, as elsewhere in this dialog. A blank result
                // leaves the current file untouched.
                string filePath = InitialPath + SelectedFileName;
                if (string.IsNullOrWhiteSpace(filePath))
                    return;
                // Setting the text updates the stored path and name through FileNameChanged before
                // CheckCodeFile reads them.
                FileNameTextBox.Text = filePath;
                CheckCodeFile();
            }
        }

        /// <summary>
        /// Fills the file section when the file option is chosen. An empty box with a saved file
        /// name is restored from the settings together with its format, falling back to
        /// comma-delimited text if no format was saved. An empty box with nothing saved gets
        /// comma-delimited text, and a box that already has text is kept. CheckCodeFile then builds
        /// the column lists.
        /// </summary>
        private void SetupCodeFileSection()
        {
            if (string.IsNullOrEmpty(FileNameTextBox.Text) && !string.IsNullOrEmpty(_dictionaryInformation.DictFileName))
            {
                FileNameTextBox.Text = _dictionaryInformation.DictFilePath + _dictionaryInformation.DictFileName;
                string format = _dictionaryInformation.DictFileFormat;
                if (string.IsNullOrEmpty(format))
                    format = DictionaryFileFormats.Text_Comma;
                // During loading this raises the structure handler while Initialized is false, so
                // the saved format is shown without resetting the settings.
                FileStructureComboBox.SelectedValue = format;
            }
            else if (string.IsNullOrEmpty(FileNameTextBox.Text))
            {
                FileStructureComboBox.SelectedValue = DictionaryFileFormats.Text_Comma;
            }

            CheckCodeFile();
        }

        /// <summary>
        /// Works out the code file, reads its column names, refills the three column selectors and
        /// returns whether the file can be used. An empty box gets a default file for this field,
        /// mode and format. An existing file supplies its header line (text) or its schema (dBASE,
        /// SQLite). A missing file gets the standard column names for the mode and format and
        /// counts as valid; View codes creates files that are missing. Slot 0 of fields stays
        /// empty, so once &lt;None&gt; takes index 0, selector index i matches fields[i].
        /// </summary>
        private bool CheckCodeFile()
        {
            CodesFieldComboBox.Items.Clear();
            DescriptionFieldComboBox.Items.Clear();
            OriginalFieldComboBox.Items.Clear();
            bool validFile = false;
            string filePath = null;
            string fileName = null;
            string[] fields;
            if (string.IsNullOrWhiteSpace(FileNameTextBox.Text))
            {
                // GetDefaultCodeFileName builds the path and name from the export field's dbName,
                // the mode and the current format.
                GetDefaultCodeFileName(ref Globals.BacLinkFields[DataFieldNumber].ExportField.dbName, FormMode, ref _dictionaryInformation.DictFileFormat, ref filePath, ref fileName);
                // This raises FileNameChanged, which stores the same path and name that the two
                // lines below store again.
                FileNameTextBox.Text = filePath + fileName;
            }
            else
            {
                string inputFile = FileNameTextBox.Text.Trim();
                filePath = FixPath(IO.Path.GetDirectoryName(inputFile));
                fileName = IO.Path.GetFileName(inputFile);
            }

            _dictionaryInformation.DictFilePath = filePath;
            _dictionaryInformation.DictFileName = fileName;
            fields = Array.Empty<string>();
            if (IO.File.Exists(filePath + fileName))
            {
                switch (_dictionaryInformation.DictFileFormat ?? "")
                {
                    case var case11 when case11 == (DictionaryFileFormats.Text_Comma ?? ""):
                    case var case12 when case12 == (DictionaryFileFormats.Text_Tab ?? ""):
                        {
                            string delimiter;
                            if ((_dictionaryInformation.DictFileFormat ?? "") == (DictionaryFileFormats.Text_Tab ?? ""))
                            {
                                delimiter = "\t";
                            }
                            else
                            {
                                delimiter = ",";
                            }

                            // Only the first line is read, and it must hold the column names.
                            using (var file = new IO.StreamReader(_dictionaryInformation.DictFilePath + _dictionaryInformation.DictFileName))
                            {
                                if (file.EndOfStream)
                                {
                                    validFile = false;
                                }
                                else
                                {
                                    string line = file.ReadLine();
                                    int LinePosition = default;
                                    Misc.ParseDelimitedLine(line, delimiter, true, ref LinePosition, ref fields);
                                    // A text file counts as valid only if its first line parses
                                    // into more than two entries. An empty file is not valid.
                                    validFile = fields.Count() > 2;
                                }
                            }

                            break;
                        }

                    case var case13 when case13 == (DictionaryFileFormats.DBASE ?? ""):
                        {
                            DataField[] ValidationFields = Array.Empty<DataField>();
                            // The file must be a valid dBASE file with more than one schema entry.
                            // Slot 0 of the schema is skipped when the names are copied, matching
                            // the empty slot 0 of fields.
                            validFile = dBASE_Library.IsValid_dBASE(_dictionaryInformation.DictFilePath + _dictionaryInformation.DictFileName, ref ValidationFields) == dBASE_Library.dBASE_FileStatus.ValidDataFile_1 && ValidationFields.Count() > 1;
                            if (validFile)
                            {
                                fields = new string[ValidationFields.Count()];
                                for (int i = 1, loopTo = ValidationFields.Count() - 1; i <= loopTo; i++)
                                    fields[i] = ValidationFields[i].dbName;
                            }
                            else
                            {
                                MessageBox.Show(TorroTec.TorroTec_Resources.Resources.ThisIsNotaValidDbaseFile);
                            }

                            break;
                        }

                    case var case14 when case14 == (DictionaryFileFormats.SQLite ?? ""):
                        {
                            DataField[] ValidationFields = Array.Empty<DataField>();
                            try
                            {
                                // SQLite code files must hold a table named after the export
                                // field's dbName.
                                string tableName = Globals.BacLinkFields[DataFieldNumber].ExportField.dbName;
                                using (var _sqliteConnection = new SQLiteConnection(SQLite_Database.GetSQLiteConnectionString(_dictionaryInformation.DictFilePath + _dictionaryInformation.DictFileName, false)))
                                {
                                    _sqliteConnection.Open();
                                    ValidationFields = SQLite_Database.GetTableSchema_DataField(_sqliteConnection, tableName, false);
                                }

                                // Any failure while opening the database or reading the schema is
                                // caught below and marks the file as not valid, without passing
                                // the exception on.
                                validFile = ValidationFields.Count() > 1;
                            }
                            catch
                            {
                                validFile = false;
                                ValidationFields = Array.Empty<DataField>();
                            }

                            if (validFile)
                            {
                                fields = new string[ValidationFields.Count()];
                                for (int i = 1, loopTo1 = ValidationFields.Count() - 1; i <= loopTo1; i++)
                                    fields[i] = ValidationFields[i].dbName;
                            }
                            else
                            {
                                MessageBox.Show(TorroTec.TorroTec_Resources.Resources.ThisIsNotAValidCodeFile);
                            }

                            break;
                        }
                }
            }
            else
            {
                // No file exists yet, so the stored column names are reset to their defaults and
                // the selectors offer those same names. Example for a comma-delimited dictionary:
                // fields are {null, Local code, CALNEVIO code, Description}, so the original, codes
                // and description selectors land on indexes 1, 2 and 3.
                SetupNewDictionaryInformation();
                if (FormMode == FormModes.CodeList)
                {
                    if ((_dictionaryInformation.DictFileFormat ?? "") == (DictionaryFileFormats.DBASE ?? ""))
                    {
                        // dBASE field names are limited to ten characters, and DESCRPTION fits
                        // that limit.
                        fields = new[] { null, "WHONETCODE", "DESCRPTION" };
                    }
                    else
                    {
                        fields = new[] { null, "CALNEVIO code", "Description" };
                    }
                }
                else if (FormMode == FormModes.CodeDictionary)
                {
                    if ((_dictionaryInformation.DictFileFormat ?? "") == (DictionaryFileFormats.DBASE ?? ""))
                    {
                        fields = new[] { null, "LOCALCODE", "WHONETCODE", "DESCRPTION" };
                    }
                    else
                    {
                        fields = new[] { null, "Local code", "CALNEVIO code", "Description" };
                    }
                }

                validFile = true;
            }

            // Each selector gets <None> at index 0, followed by the file's columns, and selects
            // the saved column through a case-insensitive match. Example: with a saved codes
            // column of "calnevio code", the codes selector in the dictionary case above lands on
            // index 2. With no match, index 1 (the first column) is chosen, or <None> if the file
            // has no columns.
            if (validFile)
            {
                CodesFieldComboBox.Items.Add("<" + TorroTec.TorroTec_Resources.Resources.None + ">");
                for (int i = 1, loopTo2 = fields.Count() - 1; i <= loopTo2; i++)
                {
                    CodesFieldComboBox.Items.Add(fields[i]);
                    if (StringComparer.InvariantCultureIgnoreCase.Equals(_dictionaryInformation.DictFieldNameCalnevioCode, fields[i]))
                        CodesFieldComboBox.SelectedIndex = i;
                }
                if (CodesFieldComboBox.SelectedIndex == -1)
                {
                    if (fields.Count() > 1)
                        CodesFieldComboBox.SelectedIndex = 1;
                    else
                        CodesFieldComboBox.SelectedIndex = 0;
                }

                DescriptionFieldComboBox.Items.Add("<" + TorroTec.TorroTec_Resources.Resources.None + ">");
                for (int i = 1, loopTo3 = fields.Count() - 1; i <= loopTo3; i++)
                {
                    DescriptionFieldComboBox.Items.Add(fields[i]);
                    if (StringComparer.InvariantCultureIgnoreCase.Equals(_dictionaryInformation.DictFieldNameDescription, fields[i]))
                        DescriptionFieldComboBox.SelectedIndex = i;
                }
                if (DescriptionFieldComboBox.SelectedIndex == -1)
                {
                    if (fields.Count() > 1)
                        DescriptionFieldComboBox.SelectedIndex = 1;
                    else
                        DescriptionFieldComboBox.SelectedIndex = 0;
                }

                OriginalFieldComboBox.Items.Add("<" + TorroTec.TorroTec_Resources.Resources.None + ">");
                for (int i = 1, loopTo4 = fields.Count() - 1; i <= loopTo4; i++)
                {
                    OriginalFieldComboBox.Items.Add(fields[i]);
                    if (StringComparer.InvariantCultureIgnoreCase.Equals(_dictionaryInformation.DictFieldNameLocalCode, fields[i]))
                        OriginalFieldComboBox.SelectedIndex = i;
                }
                if (OriginalFieldComboBox.SelectedIndex == -1)
                {
                    if (fields.Count() > 1)
                        OriginalFieldComboBox.SelectedIndex = 1;
                    else
                        OriginalFieldComboBox.SelectedIndex = 0;
                }
            }
            else
            {
                // The message names the file and asks the user to enter another one.
                MessageBox.Show(_dictionaryInformation.DictFileName + Constants.vbCrLf + Constants.vbCrLf + TorroTec.TorroTec_Resources.Resources.ThisIsNotAValidCodeFile + Constants.vbCrLf + TorroTec.TorroTec_Resources.Resources.PleaseReEnter);
            }

            // The column selectors can be used only when the file is valid.
            FieldComboBoxSubPanel.Enabled = validFile;
            return validFile;
        }

        /// <summary>
        /// Points the settings at this field and resets them to the standard column names for the
        /// current format. Text and SQLite files get readable names, and dBASE files get short
        /// upper-case names. With any other format, all three names become empty.
        /// </summary>
        private void SetupNewDictionaryInformation()
        {
            string codeField = string.Empty;
            string originalCodeField = string.Empty;
            string descriptionField = string.Empty;
            ref DictionaryInfo inf = ref _dictionaryInformation;
            switch (inf.DictFileFormat ?? "")
            {
                case var case15 when case15 == (DictionaryFileFormats.Text_Tab ?? ""):
                case var case16 when case16 == (DictionaryFileFormats.Text_Comma ?? ""):
                case var case17 when case17 == (DictionaryFileFormats.SQLite ?? ""):
                    {
                        originalCodeField = "Local code";
                        codeField = "CALNEVIO code";
                        descriptionField = "Description";
                        break;
                    }

                case var case18 when case18 == (DictionaryFileFormats.DBASE ?? ""):
                    {
                        originalCodeField = "LOCALCODE";
                        codeField = "WHONETCODE";
                        descriptionField = "DESCRPTION";
                        break;
                    }
            }

            inf.DictFieldNumber = DataFieldNumber;
            inf.DictFieldName = Globals.BacLinkFields[DataFieldNumber].ExportField.dbName;
            inf.DictFieldNameLocalCode = originalCodeField;
            inf.DictFieldNameCalnevioCode = codeField;
            inf.DictFieldNameDescription = descriptionField;
        }

        /// <summary>
        /// Builds the editable grid. Each field gets a string DataTable column with a maximum
        /// length, with slot 0 of the field array left empty. The table is then filled with the
        /// field's saved user codes and bound, and the captions and input limits are set. DataField
        /// is a value type, since members of fresh array elements are assigned here without
        /// construction.
        /// </summary>
        private void SetupCodeTable()
        {
            DataField[] fields = null;
            switch (FormMode)
            {
                case FormModes.CodeList:
                    {
                        // Code list: a description of up to 100 characters, then the code limited
                        // to the export field's width.
                        fields = new DataField[3];
                        fields[1].dbName = DescriptionColumnName;
                        fields[1].dbLength = 100;
                        fields[2].dbName = CodeColumnName;
                        fields[2].dbLength = Globals.BacLinkFields[DataFieldNumber].ExportField.dbLength;
                        break;
                    }

                case FormModes.CodeDictionary:
                    {
                        // Dictionary: the new code at the field's width, the original code up to
                        // 100 characters and the description up to 1001.
                        fields = new DataField[4];
                        fields[1].dbName = NewCodeColumnName;
                        fields[1].dbLength = Globals.BacLinkFields[DataFieldNumber].ExportField.dbLength;
                        fields[2].dbName = OldCodeColumnName;
                        fields[2].dbLength = 100;
                        fields[3].dbName = DescriptionColumnName;
                        fields[3].dbLength = 1001;
                        break;
                    }
            }

            foreach (var f in fields.Skip(1))
                _codesDataTable.Columns.Add(new DataColumn(f.dbName, typeof(string)) { MaxLength = f.dbLength });
            var codeArray = Array.Empty<DictionaryInfoEntry>();
            var args = DataFieldNumber;
            var args1 = FormMode;
            string outputFile = Globals.ValidEntriesTempFile;
            bool reportStructuralValues = true;
            bool remapDuplicates = true;
            // Reads the field's saved codes into codeArray. Its entries start at index 1, which is
            // where the loop below begins.
            CodeFileLibrary.RetrieveUserCodes(args, args1, ref Globals.TemporaryFilesPath, ref outputFile, ref codeArray, ref reportStructuralValues, ref remapDuplicates);
            for (int i = 1, loopTo = Conversions.ToInteger(codeArray.Length - 1); i <= loopTo; i++)
            {
                switch (FormMode)
                {
                    case FormModes.CodeList:
                        {
                            // Entries whose code is empty after LeftDoubleByte with the column
                            // length are left out of the grid. The dictionary branch applies the
                            // same rule.
                            if (string.IsNullOrEmpty(LeftDoubleByte(codeArray[i].DictCalnevioCode, fields[2].dbLength)))
                            {
                                continue;
                            }

                            DataRow rw = _codesDataTable.NewRow();
                            rw[DescriptionColumnName] = LeftDoubleByte(codeArray[i].DictFullText, fields[1].dbLength);
                            rw[CodeColumnName] = LeftDoubleByte(codeArray[i].DictCalnevioCode, fields[2].dbLength);
                            _codesDataTable.Rows.Add(rw);
                            break;
                        }

                    case FormModes.CodeDictionary:
                        {
                            if (!string.IsNullOrEmpty(LeftDoubleByte(codeArray[i].DictCalnevioCode, fields[1].dbLength)))
                            {
                                DataRow r = _codesDataTable.NewRow();
                                r[NewCodeColumnName] = LeftDoubleByte(codeArray[i].DictCalnevioCode, fields[1].dbLength);
                                r[OldCodeColumnName] = LeftDoubleByte(codeArray[i].DictLocalCode, fields[2].dbLength);
                                r[DescriptionColumnName] = LeftDoubleByte(codeArray[i].DictFullText, fields[3].dbLength);
                                _codesDataTable.Rows.Add(r);
                            }

                            break;
                        }
                }
            }

            // The loaded rows are marked as unchanged before the table is bound.
            _codesDataTable.AcceptChanges();
            CodeTableDataGridView.DataSource = _codesDataTable;
            // Grid columns follow the DataTable's order, so index i here is DataTable column i.
            // Captions come from resources, and the input length matches the DataTable limit.
            for (int i = 0, loopTo1 = CodeTableDataGridView.Columns.Count - 1; i <= loopTo1; i++)
            {
                DataGridViewColumn col = CodeTableDataGridView.Columns[i];
                switch (FormMode)
                {
                    case FormModes.CodeList:
                        {
                            switch (i)
                            {
                                case 0:
                                    {
                                        col.HeaderText = TorroTec.TorroTec_Resources.Resources.Description;
                                        break;
                                    }

                                case 1:
                                    {
                                        col.HeaderText = TorroTec.TorroTec_Resources.Resources.Code;
                                        col.Tag = TorroTec.TorroTec_Resources.Resources.Code;
                                        break;
                                    }
                            }

                            break;
                        }

                    case FormModes.CodeDictionary:
                        {
                            switch (i)
                            {
                                case 0:
                                    {
                                        col.HeaderText = TorroTec.TorroTec_Resources.Resources.NewCode;
                                        col.Tag = TorroTec.TorroTec_Resources.Resources.NewCode;
                                        break;
                                    }

                                case 1:
                                    {
                                        col.HeaderText = TorroTec.TorroTec_Resources.Resources.OriginalCode;
                                        col.Tag = TorroTec.TorroTec_Resources.Resources.OriginalCode;
                                        break;
                                    }

                                case 2:
                                    {
                                        col.HeaderText = TorroTec.TorroTec_Resources.Resources.Description;
                                        col.Tag = TorroTec.TorroTec_Resources.Resources.Description;
                                        break;
                                    }
                            }

                            break;
                        }
                }

                // The cast holds because columns generated for string DataTable columns are text
                // box columns.
                var tbCol = (DataGridViewTextBoxColumn)CodeTableDataGridView.Columns[i];
                tbCol.MaxInputLength = _codesDataTable.Columns[i].MaxLength;
            }

            TableResized(CodeTableDataGridView, null);
        }

        /// <summary>
        /// Stores the chosen list type, plus the format, delimiter and column names when a file is
        /// used. It then turns the grid rows into a code array, writes the settings back to the
        /// export field (and a location, specimen or organism dictionary file to the
        /// configuration) and saves the codes to the temporary code file. The grid rows are saved
        /// whatever list type is chosen.
        /// </summary>
        private void OkButton_Click(object s, EventArgs e)
        {
            int i;
            if (NoCodeValidationRadioButton.Checked)
            {
                _dictionaryInformation.DictListType = string.Empty;
            }
            else if (UseCodesFromTheTableBelowRadioButton.Checked)
            {
                _dictionaryInformation.DictListType = "TABLE";
            }
            else if (UseCodesFromAFileRadioButton.Checked)
            {
                _dictionaryInformation.DictListType = "FILE";
                ref DictionaryInfo inf = ref _dictionaryInformation;
                // The format is taken from the combo box at the moment OK is pressed, not from the
                // last change event.
                inf.DictFileFormat = DatabaseHelper.NullSafeString(FileStructureComboBox.SelectedValue);
                switch (inf.DictFileFormat ?? "")
                {
                    case var case19 when case19 == (DictionaryFileFormats.Text_Tab ?? ""):
                        {
                            inf.DictFieldDelimiter = "\t".First();
                            break;
                        }

                    case var case20 when case20 == (DictionaryFileFormats.Text_Comma ?? ""):
                        {
                            inf.DictFieldDelimiter = ',';
                            break;
                        }

                    case var case21 when case21 == (DictionaryFileFormats.DBASE ?? ""):
                    case var case22 when case22 == (DictionaryFileFormats.SQLite ?? ""):
                        {
                            inf.DictFieldDelimiter = '\0';
                            break;
                        }
                }

                switch (FormMode)
                {
                    case FormModes.CodeList:
                        {
                            if (CodesFieldComboBox.SelectedIndex == 0)
                            {
                                inf.DictFieldNameCalnevioCode = string.Empty;
                            }
                            else
                            {
                                inf.DictFieldNameCalnevioCode = CodesFieldComboBox.Text;
                            }

                            if (DescriptionFieldComboBox.SelectedIndex == 0)
                            {
                                inf.DictFieldNameDescription = string.Empty;
                            }
                            else
                            {
                                inf.DictFieldNameDescription = DescriptionFieldComboBox.Text;
                            }

                            break;
                        }

                    case FormModes.CodeDictionary:
                        {
                            if (CodesFieldComboBox.SelectedIndex == 0)
                            {
                                inf.DictFieldNameCalnevioCode = string.Empty;
                            }
                            else
                            {
                                inf.DictFieldNameCalnevioCode = CodesFieldComboBox.Text;
                            }

                            if (DescriptionFieldComboBox.SelectedIndex == 0)
                            {
                                inf.DictFieldNameDescription = string.Empty;
                            }
                            else
                            {
                                inf.DictFieldNameDescription = DescriptionFieldComboBox.Text;
                            }

                            if (OriginalFieldComboBox.SelectedIndex == 0)
                            {
                                inf.DictFieldNameLocalCode = string.Empty;
                            }
                            else
                            {
                                inf.DictFieldNameLocalCode = OriginalFieldComboBox.Text;
                            }

                            break;
                        }
                }
            }

            // codesArray is 1-based: slot 0 stays empty and i counts the rows kept.
            i = 0;
            // Accepting changes leaves only current rows in the table for the loop below.
            _codesDataTable.AcceptChanges();
            var codesArray = new DictionaryInfoEntry[_codesDataTable.Rows.Count + 1];
            foreach (System.Data.DataRow r in _codesDataTable.Rows)
            {
                string desc = DatabaseHelper.NullSafeString(r[DescriptionColumnName]);
                string code = string.Empty;
                string origCode = string.Empty;
                switch (FormMode)
                {
                    case FormModes.CodeList:
                        {
                            code = DatabaseHelper.NullSafeString(r[CodeColumnName]);
                            break;
                        }

                    case FormModes.CodeDictionary:
                        {
                            code = DatabaseHelper.NullSafeString(r[NewCodeColumnName]);
                            origCode = DatabaseHelper.NullSafeString(r[OldCodeColumnName]);
                            break;
                        }
                }

                // A row is kept if it has a description or a code, and fully blank rows are
                // dropped. Example: five rows with one blank give i = 4, and the array is cut from
                // 6 slots to 5.
                if (!string.IsNullOrEmpty(desc) || !string.IsNullOrEmpty(code))
                {
                    // Adds one to i; the result equals i + 1.
                    i = (int)Conversions.ToLong(Operators.AddObject(i, 1));
                    codesArray[i].DictCalnevioCode = code;
                    codesArray[i].DictLocalCode = origCode;
                    codesArray[i].DictFullText = desc;
                }
            }

            Array.Resize(ref codesArray, i + 1);
            switch (FormMode)
            {
                case FormModes.CodeList:
                    {
                        // The edited settings are stored back into the export field for the
                        // current mode.
                        Globals.BacLinkFields[DataFieldNumber].ExportField.CodeList = _dictionaryInformation;
                        break;
                    }

                case FormModes.CodeDictionary:
                    {
                        Globals.BacLinkFields[DataFieldNumber].ExportField.CodeDictionary = _dictionaryInformation;
                        // A chosen file becomes the configuration's location, specimen or organism
                        // dictionary, as one made by CreateUserCodeFile does.
                        if (_dictionaryInformation.DictListType == "FILE")
                            CodeFileLibrary.SetConfigurationDictionary(_dictionaryInformation);
                        break;
                    }
            }

            var args = FormMode;
            // Saves the code array for this field, identified by its dbName, together with the
            // settings.
            CodeFileLibrary.SaveUserCodesToTempFile(args, Globals.BacLinkFields, Globals.BacLinkFields[DataFieldNumber].ExportField.dbName, _dictionaryInformation, codesArray);
            Close();
        }

        /// <summary>
        /// Chooses which settings the dialog edits: CodeList holds codes with descriptions, while
        /// CodeDictionary maps original codes to new codes. The dialog's switches act only on
        /// CodeList and CodeDictionary.
        /// </summary>
        public enum FormModes
        {
            NotSet = 0,
            CodeList = 1,
            CodeDictionary = 2
        }

        private FormModes FormMode { get; set; }
        private int DataFieldNumber { get; set; }
        /// <summary>
        /// Stays false until the Load handler finishes. It gates resize handling and the processing
        /// of format changes.
        /// </summary>
        private bool Initialized { get; set; }

        /// <summary>
        /// Settings for the field in the current mode, read and written by almost every handler.
        /// </summary>
        private DictionaryInfo _dictionaryInformation;
        /// <summary>
        /// Backing table for the code grid; its columns depend on the form mode.
        /// </summary>
        private readonly DataTable _codesDataTable = new();
        /// <summary>
        /// Column names inside _codesDataTable. The code list uses DESCRIPT and CODE; the
        /// dictionary uses NEWCODE, OLDCODE and DESCRIPT.
        /// </summary>
        private const string DescriptionColumnName = "DESCRIPT";
        private const string CodeColumnName = "CODE";
        private const string NewCodeColumnName = "NEWCODE";
        private const string OldCodeColumnName = "OLDCODE";
    }
}
