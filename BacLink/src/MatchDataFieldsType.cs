/*
 * Maps the columns of the input data file to the output fields and, for a file with antibiotic
 * results, to the antibiotics. The left-hand list shows the data file's columns: the header of a
 * delimited text file (or FIELD 1, FIELD 2, … without one, as the conversion names them), the
 * header row of a worksheet, the fields of a dBASE table. For a workbook the worksheet is chosen
 * here when the configuration names none the workbook has. The upper grid holds one row per output
 * field with the data file column it is read from and, for a date, the input date format; the lower
 * grid one row per antibiotic result column with its standard antibiotic code (or, in a variable
 * sequence, the column naming the antibiotic), its interpretation column and its test method.
 * Double-clicking a column in the list puts it into the current cell; a column may also be typed,
 * such as "COLUMNS 10-15" for a file of fixed columns. Like SourceFileStructure, every change is
 * written straight into Globals.BacLinkFields and Globals.ImportFileDrugs, and OK only closes.
 * "Modify list" opens ModifyFieldListForm; "Code list" and "Code dictionary" open
 * CodeListDictionaryConfiguration for the selected field; "Antibiotic" picks the selected row's
 * antibiotic through BacLinkDefineAntibiotic.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TorroTec;
using LibraryResources = TorroTec.TorroTec_Resources.Resources;

namespace BacLink
{
    /// <summary>
    /// Dialog that maps the data file's columns to the output fields and antibiotics of the
    /// global configuration.
    /// </summary>
    internal class MatchDataFieldsType : FormTemplate
    {
        /// <summary>
        /// Column names of the two tables behind the grids.
        /// </summary>
        private const string NumberColumn = "Number";
        private const string FieldColumn = "Field";
        private const string LocalFieldColumn = "LocalField";
        private const string DateFormatColumn = "DateFormat";
        private const string EntryColumn = "Entry";
        private const string CodeColumn = "Code";
        private const string PotencyColumn = "Potency";
        private const string NameFieldColumn = "NameField";
        private const string ResultFieldColumn = "ResultField";
        private const string InterpretationFieldColumn = "InterpretationField";
        private const string MethodColumn = "Method";

        /// <summary>
        /// One row per output field: its number in Globals.BacLinkFields, description, data file
        /// column and date format.
        /// </summary>
        private readonly DataTable _fieldsTable = new DataTable();

        /// <summary>
        /// One row per entry of Globals.ImportFileDrugs, in order; the Entry column keeps the members
        /// that are not shown.
        /// </summary>
        private readonly DataTable _drugsTable = new DataTable();

        /// <summary>
        /// The test methods, by their number in Type_ImportAntibioticFields.DrugTestMethod.
        /// </summary>
        private readonly string[] _methodNames = { LibraryResources.DiskDiffusion, LibraryResources.MIC, LibraryResources.Etest };

        /// <summary>
        /// The grid that last had the focus, which a double-clicked data file column goes to.
        /// </summary>
        private DataGridView _lastGrid;

        /// <summary>
        /// Builds the two tables and binds the grids; the data file is read when the form loads.
        /// </summary>
        public MatchDataFieldsType()
        {
            InitializeComponent();
            _lastGrid = FieldsDataGrid;

            _fieldsTable.Columns.Add(NumberColumn, typeof(int));
            _fieldsTable.Columns.Add(FieldColumn, typeof(string)).ReadOnly = true;
            _fieldsTable.Columns.Add(LocalFieldColumn, typeof(string));
            _fieldsTable.Columns.Add(DateFormatColumn, typeof(string));
            LoadFields();
            _fieldsTable.ColumnChanged += FieldChanged;
            FieldsDataGrid.DataSource = _fieldsTable;
            // Set on each binding, which makes the columns anew: the number is not shown, and only
            // a date field takes a date format
            FieldsDataGrid.DataBindingComplete += (s, e) =>
            {
                FieldsDataGrid.Columns[NumberColumn].Visible = false;
                foreach (DataGridViewRow r in FieldsDataGrid.Rows)
                {
                    r.Cells[DateFormatColumn].ReadOnly = r.Cells[DateFormatColumn].Value == DBNull.Value;
                }
            };

            _drugsTable.Columns.Add(EntryColumn, typeof(object));
            _drugsTable.Columns.Add(CodeColumn, typeof(string));
            _drugsTable.Columns.Add(PotencyColumn, typeof(string));
            _drugsTable.Columns.Add(NameFieldColumn, typeof(string));
            _drugsTable.Columns.Add(ResultFieldColumn, typeof(string));
            _drugsTable.Columns.Add(InterpretationFieldColumn, typeof(string));
            _drugsTable.Columns.Add(MethodColumn, typeof(string));
            for (int i = 1; i < (Globals.ImportFileDrugs?.Length ?? 0); i++)
            {
                Type_ImportAntibioticFields drug = Globals.ImportFileDrugs[i];
                _drugsTable.Rows.Add(drug, drug.DrugCalnevioCode, drug.DrugCalnevioPotency, drug.DrugNameField, drug.DrugResultField, drug.DrugQualResultField, drug.DrugTestMethod >= 0 && drug.DrugTestMethod < _methodNames.Length ? _methodNames[drug.DrugTestMethod] : null);
            }
            _drugsTable.AcceptChanges();
            _drugsTable.RowChanged += (s, e) => SaveDrugs();
            _drugsTable.RowDeleted += (s, e) => SaveDrugs();
            AntibioticsDataGrid.AutoGenerateColumns = false;
            AntibioticsDataGrid.Columns.AddRange(
                new DataGridViewTextBoxColumn { Name = CodeColumn, DataPropertyName = CodeColumn },
                new DataGridViewTextBoxColumn { Name = NameFieldColumn, DataPropertyName = NameFieldColumn },
                new DataGridViewTextBoxColumn { Name = ResultFieldColumn, DataPropertyName = ResultFieldColumn },
                new DataGridViewTextBoxColumn { Name = InterpretationFieldColumn, DataPropertyName = InterpretationFieldColumn },
                new DataGridViewComboBoxColumn { Name = MethodColumn, DataPropertyName = MethodColumn });
            ((DataGridViewComboBoxColumn)AntibioticsDataGrid.Columns[MethodColumn]).Items.AddRange(_methodNames);
            AntibioticsDataGrid.DataSource = _drugsTable;

            // In a variable sequence the antibiotic is named in a column of each record; in a
            // fixed one each result column stands for one antibiotic.
            bool variableSequence = Globals.BaclinkConfig.ImportFile.VariableSequence;
            AntibioticsDataGrid.Columns[CodeColumn].Visible = !variableSequence;
            AntibioticsDataGrid.Columns[NameFieldColumn].Visible = variableSequence;
            AntibioticButton.Visible = !variableSequence;
            foreach (Control c in new Control[] { AntibioticsLabel, AntibioticsDataGrid, AntibioticButton })
            {
                c.Enabled = Globals.BaclinkConfig.ImportFile.HasAntibioticResults;
            }
        }

        /// <summary>
        /// Puts the localised texts on the caption, the labels, the buttons and the column headers.
        /// </summary>
        protected override void ApplyTranslations()
        {
            Text = LibraryResources.DataFields;
            InstructionsLabel.Text = LibraryResources.DefineTheRelationshipBetweenYourDataFieldsAndCALNEVIODataFields;
            DataFileFieldsLabel.Text = LibraryResources.DataFile;
            AntibioticsLabel.Text = LibraryResources.Antibiotics;
            ModifyListButton.Text = LibraryResources.ModifyList;
            CodeListButton.Text = LibraryResources.CodeList1;
            CodeDictionaryButton.Text = LibraryResources.CodeDictionary;
            AntibioticButton.Text = LibraryResources.Antibiotic;
            OkButton.Text = LibraryResources.OK1;
            FieldsDataGrid.Columns[FieldColumn].HeaderText = LibraryResources.DataFields;
            FieldsDataGrid.Columns[LocalFieldColumn].HeaderText = LibraryResources.DataFile;
            FieldsDataGrid.Columns[DateFormatColumn].HeaderText = LibraryResources.DateFormat;
            AntibioticsDataGrid.Columns[CodeColumn].HeaderText = LibraryResources.CALNEVIOCode1.Replace("&", string.Empty);
            AntibioticsDataGrid.Columns[NameFieldColumn].HeaderText = LibraryResources.Antibiotic;
            AntibioticsDataGrid.Columns[ResultFieldColumn].HeaderText = LibraryResources.AntibioticResult;
            AntibioticsDataGrid.Columns[InterpretationFieldColumn].HeaderText = LibraryResources.Interpretation;
            AntibioticsDataGrid.Columns[MethodColumn].HeaderText = LibraryResources.TestMethods;
        }

        #region Controls

        internal Label InstructionsLabel;
        internal Label DataFileFieldsLabel;
        internal ListBox DataFileFieldsListBox;
        internal DoubleBufferedDataGridView FieldsDataGrid;
        internal Button ModifyListButton;
        internal Button CodeListButton;
        internal Button CodeDictionaryButton;
        internal Label AntibioticsLabel;
        internal DoubleBufferedDataGridView AntibioticsDataGrid;
        internal Button AntibioticButton;
        internal Button OkButton;

        /// <summary>
        /// Designer layout: the data file's columns on the left, the field grid with its buttons
        /// and the antibiotic grid with its button on the right, OK at the bottom right.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            InstructionsLabel = new Label();
            DataFileFieldsLabel = new Label();
            DataFileFieldsListBox = new ListBox();
            FieldsDataGrid = new DoubleBufferedDataGridView();
            ModifyListButton = new Button();
            CodeListButton = new Button();
            CodeDictionaryButton = new Button();
            AntibioticsLabel = new Label();
            AntibioticsDataGrid = new DoubleBufferedDataGridView();
            AntibioticButton = new Button();
            OkButton = new Button();
            ((ISupportInitialize)FieldsDataGrid).BeginInit();
            ((ISupportInitialize)AntibioticsDataGrid).BeginInit();
            SuspendLayout();

            // InstructionsLabel
            InstructionsLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            InstructionsLabel.Location = new Point(12, 9);
            InstructionsLabel.Name = "InstructionsLabel";
            InstructionsLabel.Size = new Size(876, 20);
            InstructionsLabel.Text = "Define the relationship between your data fields and CALNEVIO data fields";

            // DataFileFieldsLabel
            DataFileFieldsLabel.AutoSize = true;
            DataFileFieldsLabel.Location = new Point(12, 32);
            DataFileFieldsLabel.Name = "DataFileFieldsLabel";
            DataFileFieldsLabel.Text = "Data file";

            // DataFileFieldsListBox
            DataFileFieldsListBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            DataFileFieldsListBox.IntegralHeight = false;
            DataFileFieldsListBox.Location = new Point(12, 50);
            DataFileFieldsListBox.Name = "DataFileFieldsListBox";
            DataFileFieldsListBox.Size = new Size(200, 500);
            DataFileFieldsListBox.TabIndex = 0;
            DataFileFieldsListBox.DoubleClick += DataFileFieldsListBox_DoubleClick;

            // FieldsDataGrid and AntibioticsDataGrid
            foreach (DoubleBufferedDataGridView grid in new[] { FieldsDataGrid, AntibioticsDataGrid })
            {
                grid.AllowUserToResizeRows = false;
                grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
                grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
                grid.EditMode = DataGridViewEditMode.EditOnEnter;
                grid.MultiSelect = false;
                grid.RowHeadersVisible = false;
                grid.Enter += (s, e) => _lastGrid = (DataGridView)s;
            }
            FieldsDataGrid.AllowUserToAddRows = false;
            FieldsDataGrid.AllowUserToDeleteRows = false;
            FieldsDataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            FieldsDataGrid.Location = new Point(220, 50);
            FieldsDataGrid.Name = "FieldsDataGrid";
            FieldsDataGrid.Size = new Size(668, 270);
            FieldsDataGrid.TabIndex = 1;
            AntibioticsDataGrid.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            AntibioticsDataGrid.Location = new Point(220, 379);
            AntibioticsDataGrid.Name = "AntibioticsDataGrid";
            AntibioticsDataGrid.Size = new Size(668, 142);
            AntibioticsDataGrid.TabIndex = 5;

            // ModifyListButton, CodeListButton, CodeDictionaryButton
            Button[] fieldButtons = { ModifyListButton, CodeListButton, CodeDictionaryButton };
            string[] fieldButtonNames = { "ModifyList", "CodeList", "CodeDictionary" };
            string[] fieldButtonTexts = { "Modify list", "&Code list", "Code dictionary" };
            EventHandler[] fieldButtonClicks = { ModifyListButton_Click, CodeListButton_Click, CodeDictionaryButton_Click };
            for (int i = 0; i < fieldButtons.Length; i++)
            {
                fieldButtons[i].Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
                fieldButtons[i].Location = new Point(220 + 131 * i, 326);
                fieldButtons[i].Name = fieldButtonNames[i] + "Button";
                fieldButtons[i].Size = new Size(125, 23);
                fieldButtons[i].TabIndex = 2 + i;
                fieldButtons[i].Text = fieldButtonTexts[i];
                fieldButtons[i].UseVisualStyleBackColor = true;
                fieldButtons[i].Click += fieldButtonClicks[i];
            }

            // AntibioticsLabel
            AntibioticsLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            AntibioticsLabel.AutoSize = true;
            AntibioticsLabel.Location = new Point(220, 361);
            AntibioticsLabel.Name = "AntibioticsLabel";
            AntibioticsLabel.Text = "Antibiotics";

            // AntibioticButton
            AntibioticButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            AntibioticButton.Location = new Point(220, 527);
            AntibioticButton.Name = "AntibioticButton";
            AntibioticButton.Size = new Size(125, 23);
            AntibioticButton.TabIndex = 6;
            AntibioticButton.Text = "Antibiotic";
            AntibioticButton.UseVisualStyleBackColor = true;
            AntibioticButton.Click += AntibioticButton_Click;

            // OkButton
            OkButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            OkButton.DialogResult = DialogResult.OK;
            OkButton.Location = new Point(793, 565);
            OkButton.Name = "OkButton";
            OkButton.Size = new Size(95, 23);
            OkButton.TabIndex = 7;
            OkButton.Text = "&OK";
            OkButton.UseVisualStyleBackColor = true;

            // MatchDataFieldsType
            CancelButton = OkButton;
            ClientSize = new Size(900, 600);
            Controls.Add(InstructionsLabel);
            Controls.Add(DataFileFieldsLabel);
            Controls.Add(DataFileFieldsListBox);
            Controls.Add(FieldsDataGrid);
            Controls.AddRange(fieldButtons);
            Controls.Add(AntibioticsLabel);
            Controls.Add(AntibioticsDataGrid);
            Controls.Add(AntibioticButton);
            Controls.Add(OkButton);
            MinimumSize = new Size(700, 500);
            Name = "MatchDataFieldsType";
            Text = "Data fields";
            Load += (s, e) => LoadDataFileFields();
            ((ISupportInitialize)FieldsDataGrid).EndInit();
            ((ISupportInitialize)AntibioticsDataGrid).EndInit();
            ResumeLayout(false);
        }

        #endregion Controls

        #region Data file

        /// <summary>
        /// Lists the columns of the configured data file, when it can be read; a workbook first
        /// gets its worksheet.
        /// </summary>
        private void LoadDataFileFields()
        {
            ref Type_ImportFileStructure file = ref Globals.BaclinkConfig.ImportFile;
            string path = file.DataFileLocation + file.DataFileName;
            if (!File.Exists(path))
            {
                return;
            }

            try
            {
                var names = new List<string>();
                if (BacLinkInputFileFormats.ExcelFormats.Contains(file.FileFormat))
                {
                    List<string> sheets = ExcelLibrary.GetTableNames(file.DataFileLocation, file.DataFileName);
                    if (!sheets.Contains(file.DataTableName ?? string.Empty, StringComparer.InvariantCultureIgnoreCase) && sheets.Count > 0)
                    {
                        file.DataTableName = sheets[0];
                        if (sheets.Count > 1)
                        {
                            using (var sheetForm = new ExcelSheetSelection(sheets))
                            {
                                if (FormHelper.ShowModalChild(this, sheetForm) == DialogResult.OK)
                                {
                                    file.DataTableName = sheetForm.RetrieveFormOptions();
                                }
                            }
                        }
                    }
                    names = ExcelLibrary.GetFieldNames(file.DataFileLocation, file.DataFileName, file.DataTableName, file.ExcelStartColumn, file.ExcelStartRow);
                }
                else if (file.FileFormat == BacLinkInputFileFormats.dBASE)
                {
                    using (var reader = new dBASE_Library.Reader(path, MainModule.WindowsSystemDefaultOemEncoding(Globals.BaclinkConfig.CountryCode)))
                    {
                        // Field 0 is the deleted-record flag
                        names = reader.Fields.Skip(1).Select(f => f.dbName).ToList();
                    }
                }
                else if (file.FileFormat == BacLinkInputFileFormats.TextDelimited)
                {
                    // The first line that is not blank, read in the file's code page
                    string line = File.ReadLines(path, Encoding.GetEncoding(file.CodePage)).FirstOrDefault(l => !string.IsNullOrWhiteSpace(l)) ?? string.Empty;
                    string[] values = Array.Empty<string>();
                    int count = 0;
                    Misc.ParseDelimitedLine(line, file.FieldDelimiter, true, ref count, ref values, 0, true);
                    names = values.Skip(1).ToList();
                }

                // Without a header the conversion names the columns FIELD 1, FIELD 2, …
                bool header = file.Header;
                DataFileFieldsListBox.Items.AddRange(names.Select((n, i) => header ? n : "FIELD " + (i + 1)).ToArray());
            }
            catch (Exception ex)
            {
                bool cancel = false;
                MainModule.SystemErrorHandler(ex, "LoadDataFileFields", Name, false, ref cancel);
            }
        }

        /// <summary>
        /// Puts the double-clicked data file column into the current cell of the grid that last
        /// had the focus, when that cell names a data file column.
        /// </summary>
        private void DataFileFieldsListBox_DoubleClick(object sender, EventArgs e)
        {
            DataGridViewCell cell = _lastGrid.CurrentCell;
            string column = cell?.OwningColumn.Name;
            if (DataFileFieldsListBox.SelectedItem == null || !(column == LocalFieldColumn || column == NameFieldColumn || column == ResultFieldColumn || column == InterpretationFieldColumn))
            {
                return;
            }

            string value = DataFileFieldsListBox.SelectedItem.ToString();
            _lastGrid.EndEdit();
            if (_lastGrid.CurrentRow.IsNewRow)
            {
                // On the empty last row the column starts a new antibiotic
                ((CurrencyManager)BindingContext[_lastGrid.DataSource]).CancelCurrentEdit();
                DataRow newRow = _drugsTable.NewRow();
                newRow[column] = value;
                _drugsTable.Rows.Add(newRow);
                return;
            }
            var view = (DataRowView)_lastGrid.CurrentRow.DataBoundItem;
            view[column] = value;
            view.EndEdit();
        }

        #endregion Data file

        #region Fields

        /// <summary>
        /// Fills the field table from Globals.BacLinkFields: every field with an output name.
        /// </summary>
        private void LoadFields()
        {
            _fieldsTable.Rows.Clear();
            for (int i = 1; i < Globals.BacLinkFields.Length; i++)
            {
                ref Type_ImportExportFields field = ref Globals.BacLinkFields[i];
                if (!string.IsNullOrEmpty(field.ExportField.dbName))
                {
                    _fieldsTable.Rows.Add(i, DynamicTranslator.DataField(field.ExportField.Description), field.ImportField.LocalFieldName,
                        field.ExportField.dbType == "DATE" ? field.ImportField.DateField.DateFormat : null);
                }
            }
            _fieldsTable.AcceptChanges();
        }

        /// <summary>
        /// Writes a changed data file column or date format into its field; a date format is
        /// worked out at once into the field's date layout.
        /// </summary>
        private void FieldChanged(object sender, DataColumnChangeEventArgs e)
        {
            ref Type_ImportExportFields field = ref Globals.BacLinkFields[(int)e.Row[NumberColumn]];
            string value = DatabaseHelper.NullSafeString(e.ProposedValue).Trim();
            if (e.Column.ColumnName == LocalFieldColumn)
            {
                field.ImportField.LocalFieldName = value;
            }
            else if (e.Column.ColumnName == DateFormatColumn && field.ExportField.dbType == "DATE")
            {
                ImportRoutines.DefineDateFormat(value, ref field.ImportField.DateField, false);
            }
        }

        /// <summary>
        /// The number in Globals.BacLinkFields of the selected field, or 0 when none is selected.
        /// </summary>
        private int SelectedFieldNumber()
        {
            return FieldsDataGrid.CurrentRow?.DataBoundItem is DataRowView row ? (int)row[NumberColumn] : 0;
        }

        /// <summary>
        /// Edits the field list, then shows the list as it now stands.
        /// </summary>
        private void ModifyListButton_Click(object sender, EventArgs e)
        {
            using (var modifyForm = new ModifyFieldListForm())
            {
                FormHelper.ShowModalChild(this, modifyForm);
            }
            LoadFields();
        }

        /// <summary>
        /// Opens the code list of the selected field.
        /// </summary>
        private void CodeListButton_Click(object sender, EventArgs e)
        {
            OpenCodeConfiguration(CodeListDictionaryConfiguration.FormModes.CodeList);
        }

        /// <summary>
        /// Opens the code dictionary of the selected field.
        /// </summary>
        private void CodeDictionaryButton_Click(object sender, EventArgs e)
        {
            OpenCodeConfiguration(CodeListDictionaryConfiguration.FormModes.CodeDictionary);
        }

        /// <summary>
        /// Opens the code validation of the selected field in the given mode; that form stores its
        /// own changes.
        /// </summary>
        private void OpenCodeConfiguration(CodeListDictionaryConfiguration.FormModes mode)
        {
            int fieldNumber = SelectedFieldNumber();
            if (fieldNumber <= 0)
            {
                MessageBox.Show(LibraryResources.NoRecordHasBeenSelected);
                return;
            }

            using (var codeForm = new CodeListDictionaryConfiguration(mode, fieldNumber))
            {
                FormHelper.ShowModalChild(this, codeForm);
            }
        }

        #endregion Fields

        #region Antibiotics

        /// <summary>
        /// Picks the standard antibiotic of the selected row, offering its result column as the
        /// local code; the code and the potency of the chosen antibiotic go into the row.
        /// </summary>
        private void AntibioticButton_Click(object sender, EventArgs e)
        {
            if (!(AntibioticsDataGrid.CurrentRow?.DataBoundItem is DataRowView row))
            {
                MessageBox.Show(LibraryResources.NoRecordHasBeenSelected);
                return;
            }

            string localCode = DatabaseHelper.NullSafeString(row[ResultFieldColumn]);
            using (var antibioticForm = new BacLinkDefineAntibiotic(Globals.BaclinkConfig, Globals.BacLinkFields, Globals.AntibioticsTable, new List<string> { localCode }, false))
            {
                if (FormHelper.ShowModalChild(this, antibioticForm) == DialogResult.OK)
                {
                    int tableRow = -1;
                    DataTable result = antibioticForm.RetrieveResults(ref tableRow);
                    row[CodeColumn] = result.Rows[0][BacLinkDefineAntibiotic.ColumnNames.AbxCodeColumnHeader];
                    row[PotencyColumn] = tableRow >= 0 ? Globals.AntibioticsTable.Rows[tableRow]["POTENCY"] : DBNull.Value;
                    row.EndEdit();
                }
            }
        }

        /// <summary>
        /// Rebuilds Globals.ImportFileDrugs, one-based, from the antibiotic rows that name a column,
        /// keeping the members of each entry that the grid does not show.
        /// </summary>
        private void SaveDrugs()
        {
            // A row that names no data file column yet is not an antibiotic of the file
            DataRow[] rows = _drugsTable.Rows.Cast<DataRow>()
                .Where(r => r.RowState != DataRowState.Deleted && (DatabaseHelper.NullSafeString(r[NameFieldColumn]) + DatabaseHelper.NullSafeString(r[ResultFieldColumn])).Length > 0)
                .ToArray();
            var drugs = new Type_ImportAntibioticFields[rows.Length + 1];
            for (int i = 0; i < rows.Length; i++)
            {
                DataRow r = rows[i];
                Type_ImportAntibioticFields drug = r[EntryColumn] is Type_ImportAntibioticFields entry ? entry : new Type_ImportAntibioticFields { DrugTestMethod = -1 };
                drug.DrugCalnevioCode = DatabaseHelper.NullSafeString(r[CodeColumn]);
                drug.DrugCalnevioPotency = DatabaseHelper.NullSafeString(r[PotencyColumn]);
                drug.DrugNameField = DatabaseHelper.NullSafeString(r[NameFieldColumn]);
                drug.DrugResultField = DatabaseHelper.NullSafeString(r[ResultFieldColumn]);
                drug.DrugQualResultField = DatabaseHelper.NullSafeString(r[InterpretationFieldColumn]);
                drug.DrugTestMethod = Array.IndexOf(_methodNames, DatabaseHelper.NullSafeString(r[MethodColumn]));
                drugs[i + 1] = drug;
            }
            Globals.ImportFileDrugs = drugs;
        }

        #endregion Antibiotics
    }
}
