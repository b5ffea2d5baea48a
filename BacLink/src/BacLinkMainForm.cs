/*
 * The program's main form, shown by MainModule.Main when BacLink starts without arguments. It
 * loads the language-dependent lists at start, creates, opens and saves a configuration (.cfg)
 * with its country and laboratory codes, and opens the forms that edit it: the input-file
 * structure, the isolate criteria and the languages. It picks the input file with its table,
 * worksheet, year or date range and the output file, and runs the conversion on a background
 * worker (ImportRoutines.BeginImport) while ConversionProgress follows the conversion events;
 * SampleIsolateDisplay shows the first isolate, and ConversionCompletedForm closes the run. The
 * log of the last conversion can be viewed. Closing the form saves the settings and removes the
 * session's temporary files.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TorroTec;
using TorroTec.TorroTec_Resources;

namespace BacLink
{
    internal partial class BacLinkMainForm : FormTemplate
    {
        /// <summary>
        /// Passed to MainModule.SystemErrorHandler so reported errors name this form.
        /// </summary>
        private const string ModuleName = "BacLinkMainForm";

        /// <summary>
        /// The value of Globals.ConfigurationStatus while the configuration is being edited.
        /// </summary>
        private const string ConfigurationStatusEditing = "CONFIGURATION";

        /// <summary>
        /// True once the configuration in memory differs from its file.
        /// </summary>
        private bool _configurationChanged;

        /// <summary>
        /// True when the open configuration file is read-only, so it cannot be saved.
        /// </summary>
        private bool _configurationReadOnly;

        /// <summary>
        /// The field number, in Globals.BacLinkFields, of each entry of CriteriaFieldComboBox.
        /// </summary>
        private readonly System.Collections.Generic.List<int> _criteriaFieldNumbers = new System.Collections.Generic.List<int>();

        /// <summary>
        /// The progress window of the conversion that is running; null between conversions.
        /// </summary>
        private ConversionProgress _progress;

        /// <summary>Builds the form's controls.</summary>
        public BacLinkMainForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The filter of the configuration file dialogs.
        /// </summary>
        private static string ConfigurationFilter => $"{Resources.ConfigurationFile} (*.cfg)|*.cfg|{Resources.AllFiles} (*.*)|*.*";

        /// <summary>Puts the title and the localised texts on the group boxes, labels and buttons.</summary>
        protected override void ApplyTranslations()
        {
            Text = TorroTec.Properties.Resources.NonTranslatedResources.BacLink_SoftwareTitle;
            ConfigurationGroupBox.Text = Resources.ConfigurationFile;
            NewConfigurationButton.Text = Resources.New1;
            OpenConfigurationButton.Text = Resources.Open1;
            SaveConfigurationButton.Text = Resources.Save1;
            CountryCodeLabel.Text = Resources.CountryCode;
            LaboratoryCodeLabel.Text = Resources.LaboratoryCode;
            FileStructureButton.Text = Resources.FileStructure;
            LanguagesButton.Text = Resources.Languages1;
            CriteriaGroupBox.Text = Resources.Isolates;
            EditCriterionButton.Text = Resources.Edit1;
            DeleteCriterionButton.Text = Resources.Delete1;
            DataFilesGroupBox.Text = Resources.DataFiles;
            InputFileLabel.Text = Resources.DataFile;
            InputBrowseButton.Text = Resources.Browse1;
            SelectDatesButton.Text = Resources.SelectDates1;
            OutputFileLabel.Text = Resources.OutputDataFile;
            OutputBrowseButton.Text = Resources.Browse1;
            ViewLogButton.Text = Resources.LogFile;
            BeginConversionButton.Text = Resources.BeginConversion1;
            ExitButton.Text = Resources.Exit1;
        }

        /// <summary>
        /// Main skips SetupDefaults in interactive mode, so the organism, specimen and master
        /// dictionary lists are built here before anything is converted.
        /// </summary>
        private void BacLinkMainForm_Load(object sender, EventArgs e)
        {
            MainModule.SetupDefaults();
            ShowConfiguration();
        }

        #region Configuration

        /// <summary>
        /// Puts the configuration in memory on the form: its file, codes, format, criteria and the
        /// input and output files it names. The buttons that change a configuration work only
        /// when one is loaded.
        /// </summary>
        private void ShowConfiguration()
        {
            ref Type_BacLinkConfiguration config = ref Globals.BaclinkConfig;
            bool loaded = !string.IsNullOrEmpty(config.ConfigurationFileName);
            ConfigurationFileTextBox.Text = loaded ? config.ConfigurationFilePath + config.ConfigurationFileName : string.Empty;
            CountryCodeTextBox.Text = config.CountryCode;
            LaboratoryCodeTextBox.Text = config.LaboratoryCode;
            FileFormatLabel.Text = config.ImportFile.FileFormat;
            InputFileTextBox.Text = config.ImportFile.DataFileLocation + config.ImportFile.DataFileName;
            OutputFileTextBox.Text = config.ExportFile.DataFileLocation + config.ExportFile.DataFileName;
            SaveConfigurationButton.Enabled = loaded && !_configurationReadOnly;
            FileStructureButton.Enabled = loaded;
            CriteriaGroupBox.Enabled = loaded;
            ShowTableNames();
            ShowCriteria();
        }

        /// <summary>
        /// Asks whether to save a changed configuration. Returns false when the user cancels.
        /// </summary>
        private bool ConfirmSaveChanges()
        {
            if (!_configurationChanged || !SaveConfigurationButton.Enabled)
            {
                return true;
            }

            switch (MessageBox.Show(this, Resources.DoYouWantToSaveTheChanges, Resources.ConfigurationFile, MessageBoxButtons.YesNoCancel))
            {
                case DialogResult.Yes:
                    return SaveConfiguration();
                case DialogResult.No:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Writes the configuration to the temporary valid-entries file, which keeps the code lines
        /// that the code list forms stored there, and copies that file over the configuration
        /// file. Returns false when the file could not be written.
        /// </summary>
        private bool SaveConfiguration()
        {
            try
            {
                string validEntriesFile = Globals.TemporaryFilesPath + Globals.ValidEntriesTempFile;
                BacLinkConfigurationLibrary.SaveConfigurationFile(Globals.BaclinkConfig, Globals.BacLinkFields, Globals.Criteria, Globals.ImportFileDrugs, validEntriesFile);
                File.Copy(validEntriesFile, Globals.BaclinkConfig.ConfigurationFilePath + Globals.BaclinkConfig.ConfigurationFileName, true);
                _configurationChanged = false;
                return true;
            }
            catch (Exception ex)
            {
                bool cancel = false;
                MainModule.SystemErrorHandler(ex, nameof(SaveConfiguration), ModuleName, false, ref cancel);
                return false;
            }
        }

        /// <summary>
        /// Starts a configuration in a new file: the codes on the form, the standard field table,
        /// no criteria and no code lists. The file is written at once.
        /// </summary>
        private void NewConfigurationButton_Click(object sender, EventArgs e)
        {
            if (!ConfirmSaveChanges())
            {
                return;
            }

            string path = Globals.BaclinkConfig.ConfigurationFilePath;
            string name = string.Empty;
            string defaultPath = path;
            bool cancelled = false;
            MainModule.FileSaveDialog(ref path, ref name, ref defaultPath, ConfigurationFilter, ref cancelled);
            if (cancelled)
            {
                return;
            }

            if (!name.EndsWith(".cfg", true, CultureInfo.InvariantCulture))
            {
                name += ".cfg";
            }

            Globals.BaclinkConfig = new Type_BacLinkConfiguration
            {
                ConfigurationFilePath = path,
                ConfigurationFileName = name,
                CountryCode = CountryCodeTextBox.Text.Trim(),
                LaboratoryCode = LaboratoryCodeTextBox.Text.Trim()
            };
            Globals.BaclinkConfig.ImportFile.Initialize();
            Globals.BaclinkConfig.ExportFile.Initialize();
            ImportRoutines.DefineStandardImportFields();
            ImportRoutines.FindStandardExportFields();
            Globals.Criteria = new Criteria[1];
            File.Delete(Globals.TemporaryFilesPath + Globals.ValidEntriesTempFile);
            _configurationReadOnly = false;
            SaveConfiguration();
            ShowConfiguration();
        }

        /// <summary>Opens a configuration file chosen by the user, after offering to save a changed one.</summary>
        private void OpenConfigurationButton_Click(object sender, EventArgs e)
        {
            if (!ConfirmSaveChanges())
            {
                return;
            }

            string previousPath = Globals.BaclinkConfig.ConfigurationFilePath;
            string previousName = Globals.BaclinkConfig.ConfigurationFileName;
            string path = previousPath;
            string name = previousName;
            string defaultPath = previousPath;
            bool cancelled = false;
            MainModule.FileOpenDialog(ref path, ref name, ref defaultPath, ConfigurationFilter, ref cancelled);
            if (cancelled)
            {
                return;
            }

            Globals.BaclinkConfig.ConfigurationFilePath = path;
            Globals.BaclinkConfig.ConfigurationFileName = name;
            bool forceReadOnly = false;
            bool cantRead = false;
            if (!ImportRoutines.ReadBaclinkConfigurationFile(ref forceReadOnly, ref cantRead, ""))
            {
                // The reader has said why; the configuration in memory stays the one before.
                Globals.BaclinkConfig.ConfigurationFilePath = previousPath;
                Globals.BaclinkConfig.ConfigurationFileName = previousName;
                return;
            }

            _configurationReadOnly = forceReadOnly;
            _configurationChanged = false;
            ShowConfiguration();
        }

        /// <summary>Saves the configuration and confirms it once written.</summary>
        private void SaveConfigurationButton_Click(object sender, EventArgs e)
        {
            if (SaveConfiguration())
            {
                MessageBox.Show(this, Resources.ChangesSavedSuccessfully, Resources.ConfigurationFile);
            }
        }

        /// <summary>
        /// Stores the typed country and laboratory codes in the configuration, and in the fixed
        /// values of the country and laboratory fields when the input file has no column for them.
        /// </summary>
        private void CodeTextBox_Leave(object sender, EventArgs e)
        {
            string countryCode = CountryCodeTextBox.Text.Trim();
            string laboratoryCode = LaboratoryCodeTextBox.Text.Trim();
            if (countryCode == (Globals.BaclinkConfig.CountryCode ?? "") && laboratoryCode == (Globals.BaclinkConfig.LaboratoryCode ?? ""))
            {
                return;
            }

            Globals.BaclinkConfig.CountryCode = countryCode;
            Globals.BaclinkConfig.LaboratoryCode = laboratoryCode;
            if (Globals.BacLinkFields != null && Globals.FieldNumber.Country > 0)
            {
                if (string.IsNullOrEmpty(Globals.BacLinkFields[Globals.FieldNumber.Country].ImportField.LocalFieldName))
                {
                    Globals.BacLinkFields[Globals.FieldNumber.Country].ImportField.LocalFixedValue = countryCode;
                }
                if (string.IsNullOrEmpty(Globals.BacLinkFields[Globals.FieldNumber.Laboratory].ImportField.LocalFieldName))
                {
                    Globals.BacLinkFields[Globals.FieldNumber.Laboratory].ImportField.LocalFixedValue = laboratoryCode;
                }
            }
            _configurationChanged = true;
        }

        /// <summary>
        /// Opens the input-file structure form, which writes straight into the configuration;
        /// the code list forms it opens leave the valid-entries file to the save while the status
        /// says the configuration is being edited.
        /// </summary>
        private void FileStructureButton_Click(object sender, EventArgs e)
        {
            Globals.ConfigurationStatus = ConfigurationStatusEditing;
            try
            {
                using (SourceFileStructure structureForm = new SourceFileStructure())
                {
                    FormHelper.ShowModalChild(this, structureForm);
                }
            }
            finally
            {
                Globals.ConfigurationStatus = string.Empty;
            }
            _configurationChanged = true;
            ShowConfiguration();
        }

        /// <summary>
        /// After new languages are chosen, the form's texts and field names are shown again.
        /// </summary>
        private void LanguagesButton_Click(object sender, EventArgs e)
        {
            using (LanguageSelectionForm languageForm = new LanguageSelectionForm())
            {
                if (FormHelper.ShowModalChild(this, languageForm) == DialogResult.OK)
                {
                    ApplyTranslations();
                    ShowTableNames();
                    ShowCriteria();
                }
            }
        }

        #endregion

        #region Isolate criteria

        /// <summary>
        /// Lists the output fields that can filter isolates (text and date fields offered to the
        /// user) and the criteria of the configuration.
        /// </summary>
        private void ShowCriteria()
        {
            CriteriaFieldComboBox.Items.Clear();
            CriteriaListBox.Items.Clear();
            _criteriaFieldNumbers.Clear();
            if (Globals.BacLinkFields == null || Globals.Criteria == null)
            {
                return;
            }

            for (int i = 1; i < Globals.BacLinkFields.Length; i++)
            {
                DataField field = Globals.BacLinkFields[i].ExportField;
                if (Globals.BacLinkFields[i].ImportField.IncludeInExport && (field.dbType == "TEXT" || field.dbType == "DATE"))
                {
                    _criteriaFieldNumbers.Add(i);
                    CriteriaFieldComboBox.Items.Add(DynamicTranslator.DataField(field.Description));
                }
            }
            if (CriteriaFieldComboBox.Items.Count > 0)
            {
                CriteriaFieldComboBox.SelectedIndex = 0;
            }

            for (int k = 1; k < Globals.Criteria.Length; k++)
            {
                Criteria criterion = Globals.Criteria[k];
                string fieldName = criterion.VariableFieldNumber > 0 ? DynamicTranslator.DataField(Globals.BacLinkFields[criterion.VariableFieldNumber].ExportField.Description) + ": " : string.Empty;
                string exclude = criterion.ExcludeIsolate ? Globals.IncludeExclude[1] + " " : string.Empty;
                CriteriaListBox.Items.Add(fieldName + exclude + criterion.DisplayText);
            }
        }

        /// <summary>
        /// Opens the criterion form for one field: it edits the field's criterion when there is
        /// one and adds one otherwise. An edit left empty removes the criterion.
        /// </summary>
        private void EditCriterion(int fieldNumber)
        {
            int lastField = Globals.BacLinkFields.Length - 1;
            string[] names = new string[lastField + 1];
            string[] types = new string[lastField + 1];
            int[] lengths = new int[lastField + 1];
            string[] descriptions = new string[lastField + 1];
            for (int i = 1; i <= lastField; i++)
            {
                names[i] = Globals.BacLinkFields[i].ExportField.dbName;
                types[i] = Globals.BacLinkFields[i].ExportField.dbType;
                lengths[i] = Globals.BacLinkFields[i].ExportField.dbLength;
                descriptions[i] = Globals.BacLinkFields[i].ExportField.Description;
            }

            bool enableExclude = true;
            bool removeCriterion = false;
            using (DefineIsolateCriteria criteriaForm = new DefineIsolateCriteria())
            {
                criteriaForm.InitializeForm(ref names, ref types, ref lengths, ref descriptions, ref fieldNumber, ref enableExclude);
                FormHelper.ShowModalChild(this, criteriaForm);
                criteriaForm.RetrieveFormOptions(ref removeCriterion);
            }

            if (removeCriterion)
            {
                // The form finds a field's criterion by the field's name, so it is removed the same way.
                string dbName = names[fieldNumber];
                Globals.Criteria = Globals.Criteria.Where((c, k) => k == 0 || c.VariableFieldNumber <= 0 || names[c.VariableFieldNumber] != dbName).ToArray();
            }
            _configurationChanged = true;
            ShowCriteria();
        }

        /// <summary>Edits the criterion of the field chosen in the list of fields.</summary>
        private void EditCriterionButton_Click(object sender, EventArgs e)
        {
            if (CriteriaFieldComboBox.SelectedIndex >= 0)
            {
                EditCriterion(_criteriaFieldNumbers[CriteriaFieldComboBox.SelectedIndex]);
            }
        }

        /// <summary>Edits the criterion double-clicked.</summary>
        private void CriteriaListBox_DoubleClick(object sender, EventArgs e)
        {
            int fieldNumber = CriteriaListBox.SelectedIndex >= 0 ? Globals.Criteria[CriteriaListBox.SelectedIndex + 1].VariableFieldNumber : 0;
            if (fieldNumber > 0)
            {
                EditCriterion(fieldNumber);
            }
        }

        /// <summary>Removes the selected criterion.</summary>
        private void DeleteCriterionButton_Click(object sender, EventArgs e)
        {
            int selected = CriteriaListBox.SelectedIndex + 1;
            if (selected > 0)
            {
                Globals.Criteria = Globals.Criteria.Where((c, k) => k != selected).ToArray();
                _configurationChanged = true;
                ShowCriteria();
            }
        }

        #endregion

        #region Data files

        /// <summary>
        /// Splits a file name into its folder and name; a bare name takes the default folder.
        /// </summary>
        private static void SplitFileName(string fullName, string defaultPath, out string path, out string name)
        {
            path = string.Empty;
            name = string.Empty;
            modDatabaseRoutines.ExtractFileNamePath(ref fullName, ref path, ref name, ref defaultPath);
        }

        /// <summary>
        /// Shows the table, worksheet, year or date range choice that the input format needs. A
        /// file that cannot be read is reported, and the form stays open.
        /// </summary>
        private void ShowTableNames()
        {
            SplitFileName(InputFileTextBox.Text.Trim(), Globals.ApplicationDataPath, out string path, out string name);
            bool ifConfig = false;
            bool fileMustExist = false;
            SelectDatesButton.Visible = false;
            try
            {
                MainModule.EnableTableName(ref ifConfig, ref TableNameComboBox, ref TableNameLabel, ref path, ref name, ref fileMustExist);
            }
            catch (Exception ex)
            {
                bool cancel = false;
                MainModule.SystemErrorHandler(ex, nameof(ShowTableNames), ModuleName, false, ref cancel);
            }
        }

        /// <summary>
        /// Names the output after the country, the laboratory, the input file and, when the
        /// workbook has several sheets, the sheet, in the configured output folder.
        /// </summary>
        private void SetDefaultOutputFile()
        {
            SplitFileName(InputFileTextBox.Text.Trim(), Globals.ApplicationDataPath, out string path, out string name);
            string sheetName = BacLinkInputFileFormats.ExcelFormats.Contains(Globals.BaclinkConfig.ImportFile.FileFormat) && TableNameComboBox.Items.Count > 1 ? TableNameComboBox.Text : string.Empty;
            OutputFileTextBox.Text = MainModule.UsePath(ref Globals.BaclinkConfig.ExportFile.DataFileLocation) + MainModule.GenerateDefaultOutputFileName(Globals.BaclinkConfig.CountryCode, Globals.BaclinkConfig.LaboratoryCode, name, FileExtensions.SQLite, sheetName);
        }

        /// <summary>
        /// Picks the input file; a workbook with several sheets asks for the sheet to read.
        /// </summary>
        private void InputBrowseButton_Click(object sender, EventArgs e)
        {
            SplitFileName(InputFileTextBox.Text.Trim(), MainModule.UsePath(ref Globals.BaclinkConfig.ImportFile.DataFileLocation), out string path, out string name);
            string filter = name.Contains("*") ? string.Format("{0} ({1})|{1}|", Resources.DataFiles, name) : string.Empty;
            filter += string.Format("{0} (*.*)|*.*", Resources.AllFiles);
            string defaultPath = path;
            bool cancelled = false;
            MainModule.FileOpenDialog(ref path, ref name, ref defaultPath, filter, ref cancelled);
            if (cancelled)
            {
                return;
            }

            InputFileTextBox.Text = path + name;
            ShowTableNames();
            if (BacLinkInputFileFormats.ExcelFormats.Contains(Globals.BaclinkConfig.ImportFile.FileFormat) && TableNameComboBox.Items.Count > 1)
            {
                using (ExcelSheetSelection sheetForm = new ExcelSheetSelection(TableNameComboBox.Items.Cast<object>().Select(item => item.ToString()).ToList(), TableNameComboBox.Text))
                {
                    if (FormHelper.ShowModalChild(this, sheetForm) == DialogResult.OK)
                    {
                        TableNameComboBox.SelectedItem = sheetForm.RetrieveFormOptions();
                    }
                }
            }
            SetDefaultOutputFile();
        }

        /// <summary>Names the output after the newly chosen table or sheet.</summary>
        private void TableNameComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            SetDefaultOutputFile();
        }

        /// <summary>
        /// Picks the output file. The conversion itself asks before replacing a file, so the
        /// dialog does not.
        /// </summary>
        private void OutputBrowseButton_Click(object sender, EventArgs e)
        {
            SplitFileName(OutputFileTextBox.Text.Trim(), MainModule.UsePath(ref Globals.BaclinkConfig.ExportFile.DataFileLocation), out string path, out string name);
            string defaultPath = path;
            bool cancelled = false;
            MainModule.FileSaveDialog(ref path, ref name, ref defaultPath, string.Format("SQLite (*{0})|*{0}|{1} (*.*)|*.*", FileExtensions.SQLite, Resources.AllFiles), ref cancelled, false);
            if (!cancelled)
            {
                OutputFileTextBox.Text = path + name;
            }
        }

        /// <summary>
        /// Chooses the specimen dates to convert (MIKRA format): all isolates, or the isolates
        /// between two dates.
        /// </summary>
        private void SelectDatesButton_Click(object sender, EventArgs e)
        {
            using (FormTemplate datesForm = new FormTemplate())
            {
                CheckBox allIsolatesCheckBox = new CheckBox { Text = Resources.AllIsolates, Checked = !Globals.InputDatesDefineRange, Location = new Point(12, 12), AutoSize = true };
                Label startLabel = new Label { Text = Resources.StartDate, Location = new Point(12, 46), AutoSize = true };
                DateTimePicker startPicker = new DateTimePicker { Format = DateTimePickerFormat.Short, Location = new Point(120, 42), Width = 120 };
                Label endLabel = new Label { Text = Resources.EndDate, Location = new Point(12, 78), AutoSize = true };
                DateTimePicker endPicker = new DateTimePicker { Format = DateTimePickerFormat.Short, Location = new Point(120, 74), Width = 120 };
                Button okButton = new Button { Text = Resources.OK1, DialogResult = DialogResult.OK, Location = new Point(84, 112) };
                Button cancelButton = new Button { Text = Resources.Cancel1, DialogResult = DialogResult.Cancel, Location = new Point(165, 112) };
                if (Globals.InputDatesDefineRange)
                {
                    startPicker.Value = Globals.InputDataStartDate;
                    endPicker.Value = Globals.InputDataEndDate;
                }
                startPicker.Enabled = endPicker.Enabled = !allIsolatesCheckBox.Checked;
                allIsolatesCheckBox.CheckedChanged += (s, a) => startPicker.Enabled = endPicker.Enabled = !allIsolatesCheckBox.Checked;
                datesForm.Text = Resources.SpecimenDate;
                datesForm.ClientSize = new Size(252, 147);
                datesForm.FormBorderStyle = FormBorderStyle.FixedDialog;
                datesForm.MaximizeBox = false;
                datesForm.MinimizeBox = false;
                datesForm.AcceptButton = okButton;
                datesForm.CancelButton = cancelButton;
                datesForm.Controls.AddRange(new Control[] { allIsolatesCheckBox, startLabel, startPicker, endLabel, endPicker, okButton, cancelButton });
                if (FormHelper.ShowModalChild(this, datesForm) != DialogResult.OK)
                {
                    return;
                }

                Globals.InputDatesDefineRange = !allIsolatesCheckBox.Checked;
                if (Globals.InputDatesDefineRange)
                {
                    Globals.InputDataStartDate = startPicker.Value.Date;
                    Globals.InputDataEndDate = endPicker.Value.Date;
                    Globals.InputDatesRangeDisplay = Globals.InputDataStartDate.ToShortDateString() + TextConstants.HyphenSpacer + Globals.InputDataEndDate.ToShortDateString();
                }
                else
                {
                    Globals.InputDatesRangeDisplay = Resources.AllIsolates;
                }
            }
            ShowTableNames();
        }

        /// <summary>Shows the log file.</summary>
        private void ViewLogButton_Click(object sender, EventArgs e)
        {
            using (frmViewTextFile logForm = new frmViewTextFile())
            {
                FormHelper.ShowModalChild(this, logForm);
            }
        }

        #endregion

        #region Conversion

        /// <summary>
        /// Connects the progress window to the conversion events, or disconnects it.
        /// </summary>
        private void ConnectProgress(bool connect)
        {
            if (connect)
            {
                ImportRoutines.ConversionMessage += _progress.ConversionMessageHandler;
                ImportRoutines.NewCode += _progress.HandleNewCodeEvent;
                ImportRoutines.ConversionProgressUpdate += _progress.HandleProgressUpdate;
                CodeLogging.ConversionProgressUpdate += _progress.HandleProgressUpdate;
                ImportRoutines.ConversionRowCountUpdate += _progress.HandleRowCountUpdate;
                ImportRoutines.ConversionShowWaitCursor += _progress.HandleShowWaitCursor;
                ImportRoutines.ConversionInitialIsolateDisplay += ShowInitialIsolate;
            }
            else
            {
                ImportRoutines.ConversionMessage -= _progress.ConversionMessageHandler;
                ImportRoutines.NewCode -= _progress.HandleNewCodeEvent;
                ImportRoutines.ConversionProgressUpdate -= _progress.HandleProgressUpdate;
                CodeLogging.ConversionProgressUpdate -= _progress.HandleProgressUpdate;
                ImportRoutines.ConversionRowCountUpdate -= _progress.HandleRowCountUpdate;
                ImportRoutines.ConversionShowWaitCursor -= _progress.HandleShowWaitCursor;
                ImportRoutines.ConversionInitialIsolateDisplay -= ShowInitialIsolate;
            }
        }

        /// <summary>
        /// The conversion reads the configuration from its file, so a changed configuration is
        /// offered for saving first. The progress window follows the run, and the form waits.
        /// </summary>
        private void BeginConversionButton_Click(object sender, EventArgs e)
        {
            if (ConversionWorker.IsBusy || !ConfirmSaveChanges())
            {
                return;
            }

            _progress = new ConversionProgress();
            ConnectProgress(true);
            _progress.Show(this);
            Enabled = false;
            ConversionWorker.RunWorkerAsync(new AnalysisLaunchOptions
            {
                InputFileName = InputFileTextBox.Text.Trim(),
                OutputFileName = OutputFileTextBox.Text.Trim(),
                // The MIKRA date range shown in the table box is not a table name.
                InputTableName = TableNameComboBox.Visible && !SelectDatesButton.Visible ? TableNameComboBox.Text : string.Empty,
                FormInstance = this
            });
        }

        /// <summary>
        /// Raised by the conversion with its first isolate. Cancel stops the conversion.
        /// </summary>
        private void ShowInitialIsolate(long rowCount, DataTable sampleDataTable, DataTable antibioticsTable)
        {
            Invoke((Action)delegate
            {
                using (SampleIsolateDisplay isolateForm = new SampleIsolateDisplay(rowCount, sampleDataTable, antibioticsTable))
                {
                    if (FormHelper.ShowModalChild(_progress, isolateForm) == DialogResult.Cancel)
                    {
                        Globals.UserCancelConversion = true;
                    }
                }
            });
        }

        /// <summary>
        /// Ends the run: the messages are written to the log, and a conversion that was neither
        /// refused nor cancelled reports its isolate count and offers its output database; a
        /// refused one leaves its messages in view.
        /// </summary>
        private void ConversionWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ConnectProgress(false);
            Enabled = true;
            // The preset's changes for the run (a MIKRA format's variant, its column names and date
            // layout) belong to the run: the configuration in memory is taken back from its file,
            // quietly, as the run's own read has reported a file that can't be read.
            bool readOnly = false;
            bool cantRead = false;
            ImportRoutines.ReadBaclinkConfigurationFile(ref readOnly, ref cantRead, "IMPORT");
            _progress.ConversionCompleted = true;
            _progress.GenerateMessageLog();
            if (e.Error != null)
            {
                bool cancel = false;
                MainModule.SystemErrorHandler(e.Error, "BeginImport", ModuleName, false, ref cancel);
            }
            else if (!e.Cancelled && !Globals.UserCancelConversion && !Globals.SystemCancelConversion)
            {
                Tuple<bool, long> result = (Tuple<bool, long>)e.Result;
                SplitFileName(OutputFileTextBox.Text.Trim(), MainModule.UsePath(ref Globals.BaclinkConfig.ExportFile.DataFileLocation), out string outputPath, out string outputName);
                string outputFile = outputPath + Globals.OutputFileName;
                if (File.Exists(outputFile))
                {
                    string message = Resources.TheConversionHasBeenCompleted + "\r\n\r\n" + Resources.Isolates + ": " + result.Item2;
                    if (result.Item1)
                    {
                        message += "\r\n" + Resources.BacLinkDidNotUnderstandAllOfTheCodesInYourDataFile;
                    }
                    using (ConversionCompletedForm completedForm = new ConversionCompletedForm(message, outputFile))
                    {
                        FormHelper.ShowModalChild(this, completedForm);
                    }
                }
            }
            if (e.Cancelled || !Globals.SystemCancelConversion || Globals.UserCancelConversion)
            {
                _progress.Close();
                _progress.Dispose();
            }
            _progress = null;
        }

        #endregion

        /// <summary>Closes the form.</summary>
        private void ExitButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>Keeps the form open while a conversion runs or when the user cancels saving changes.</summary>
        private void BacLinkMainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (ConversionWorker.IsBusy || !ConfirmSaveChanges())
            {
                e.Cancel = true;
            }
        }

        /// <summary>Ends the program.</summary>
        private void BacLinkMainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            MainModule.CloseApplication(string.Empty);
        }
    }
}
