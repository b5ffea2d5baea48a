/*
 * Shows one lookup table of local-to-standard codes in a grid and writes it back to the same file
 * in the same format. LoadForm picks a reader from the dictionary's format (comma or tab text,
 * SQLite, dBASE) and fills _codeDataTable, which is bound to the grid and shared by every handler.
 * Deleting rows, typing in the grid or choosing a standard code through a modal dialog all change
 * that table. SaveFileFromGrid serialises the table back to the file. On closing, the table's
 * pending changes decide whether the user is asked to save.
 */
using AMRIE_Library;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using static TorroTec.dBASE_Library.Schema;
using TorroTec.DataManipulation;
using TorroTec.TorroTec_Resources;

namespace TorroTec
{
    /// <summary>
    /// The Code Dictionary Editor form supports the editing & deletion of imported code dictionary files.
    /// </summary>
    /// <remarks></remarks>
    public partial class CodeDictionaryEditor : FormTemplate
    {

        #region "Public Properties"

        /// <summary>
        /// Set only in the constructor and used both to read and to write the text formats, so a
        /// text file is saved in the encoding it was read with.
        /// </summary>
        private readonly Encoding _textFileEncoding;

        #endregion

        #region "Variables"

        /// <summary>
        /// Set when the user stops loading a faulty text file, so the closing handler does not
        /// offer to save a partly loaded table.
        /// </summary>
        private bool SuppressSaveChanges { get; set; } = false;

        // Column names for default dictionaries
        private static string[] DefaultColumnNames { get; set; } = new string[] { "DESCRIPTION", "CODE" };

        // Used for dictionaries like MICRODILUTION that may have duplicate column names
        private static string DuplicateColumnNameIndicator { get; set; } = "_DUPLICATE_";
        /// <summary>
        /// Dictionaries whose rows are mapped through EditButton_Click rather than typed in; each
        /// entry matches one branch of that handler, and LoadForm makes the grid read-only for
        /// them.
        /// </summary>
        private static readonly HashSet<string> s_specialDictionaries = new HashSet<string>()
        {
            CommonFields.Specimen.SpecimenType,
            CommonFields.Microbiology.Organism,
            CommonFields.Location.Ward,
            "ANTIBIOTIC"
        };

        /// <summary>
        /// Column names supplied by the caller; used to build an empty table when a dBASE file does
        /// not exist yet, and tested by GridResized to choose the two-column layout.
        /// </summary>
        private string[] DataColumnNames { get; set; }
        /// <summary>
        /// Passed unchanged to the location-code dialog.
        /// </summary>
        private string CodePath { get; set; }

        // Variables passed to BacLink config window
        private DictionaryInfo _codeDictionary;
        private Dictionary<string, bool> TempFiles { get; set; }
        /// <summary>
        /// Folder in which the dBASE save writes its temporary file before it replaces the real
        /// one.
        /// </summary>
        private string TempFilePath { get; set; }
        /// <summary>
        /// Used by both the dBASE reader in LoadForm and the dBASE writer in SaveFileFromGrid.
        /// </summary>
        private Encoding dBaseEncoding { get; set; }
        /// <summary>
        /// The fields from here down are held only so they can be passed to the code-definition
        /// dialogs opened from EditButton_Click.
        /// </summary>
        private Type_BacLinkConfiguration _bacLinkConfig;
        private Type_ImportExportFields[] _bacLinkFields;
        /// <summary>
        /// Handed to the antibiotic dialog as its list of drugs to choose from.
        /// </summary>
        private DataTable BacLinkAntibioticsTable { get; set; }
        private Type_StandardFields _bacLinkFieldNumbers;
        private readonly Type_Organism[] _bacLinkCalnevioOrganisms;
        private readonly Type_Specimen[] _bacLinkCalnevioSpecimenTypes;
        private readonly Criteria[] _bacLinkCriteria;
        private readonly Type_ImportAntibioticFields[] _bacLinkImportFileDrugs;

        #endregion

        /// <summary>
        /// Editor's constructor
        /// </summary>
        /// <param name="codeDictionary_"></param>
        /// <param name="tempFiles_"></param>
        /// <param name="tempFilePath_"></param>
        /// <param name="codePath_"></param>
        /// <param name="dictionaryColumns"></param>
        /// <param name="dBaseEncoding_"></param>
        /// <param name="bacLinkConfig_"></param>
        /// <param name="bacLinkFields_"></param>
        /// <param name="bacLinkAntibioticsTable_"></param>
        /// <param name="bacLinkFieldNumbers_"></param>
        /// <param name="bacLinkCalnevioOrganisms_"></param>
        /// <param name="bacLinkCalnevioSpecimenTypes_"></param>
        /// <param name="bacLinkCriteria_"></param>
        public CodeDictionaryEditor(DictionaryInfo codeDictionary_,
            Dictionary<string, bool> tempFiles_,
            string tempFilePath_, string codePath_,
            string[] dictionaryColumns,
            Encoding dBaseEncoding_,
            Type_BacLinkConfiguration bacLinkConfig_ = default,
            Type_ImportExportFields[] bacLinkFields_ = null,
            DataTable bacLinkAntibioticsTable_ = null,
            Type_StandardFields bacLinkFieldNumbers_ = default,
            Type_Organism[] bacLinkCalnevioOrganisms_ = null,
            Type_Specimen[] bacLinkCalnevioSpecimenTypes_ = null,
            Criteria[] bacLinkCriteria_ = null,
            Type_ImportAntibioticFields[] bacLinkImportFileDrugs_ = null
            )
        {
            // Required by the Windows Form Designer
            InitializeComponent();

            // Everything is stored before the encoding is chosen, because that choice reads
            // _bacLinkConfig.
            _codeDictionary = codeDictionary_;
            TempFiles = tempFiles_;
            TempFilePath = tempFilePath_;
            CodePath = codePath_;
            DataColumnNames = dictionaryColumns;
            dBaseEncoding = dBaseEncoding_;

            _bacLinkConfig = bacLinkConfig_;
            _bacLinkFields = bacLinkFields_;
            BacLinkAntibioticsTable = bacLinkAntibioticsTable_;
            _bacLinkFieldNumbers = bacLinkFieldNumbers_;
            _bacLinkCalnevioOrganisms = bacLinkCalnevioOrganisms_;
            _bacLinkCalnevioSpecimenTypes = bacLinkCalnevioSpecimenTypes_;
            _bacLinkCriteria = bacLinkCriteria_;
            _bacLinkImportFileDrugs = bacLinkImportFileDrugs_;

            // A default configuration has code page 0, so callers that pass no configuration get
            // UTF-8.
            if (_bacLinkConfig.DictionaryFileCodePage > 0)
            {
                _textFileEncoding = Encoding.GetEncoding(_bacLinkConfig.DictionaryFileCodePage);
            }
            else
            {
                _textFileEncoding = Encoding.UTF8;
            }

            // In ascii-alphabetical order by name
            DeleteButton = _DeleteButton;
            // The setters run again on the fields InitializeComponent created; each one removes
            // its Click handler before adding it, so every button ends up with exactly one
            // subscription and a click never fires twice.
            ExitButton = _ExitButton;
            SaveChangesButton = _SaveChangesButton;

            // In ascii-alphabetical order by name
            _DeleteButton.Name = "DeleteButton";
            // The designer named the fields with a leading underscore; these lines give the
            // controls the names of their public properties.
            _ExitButton.Name = "ExitButton";
            _SaveChangesButton.Name = "SaveChangesButton";
        }

        /// <summary>
        /// Override to apply translations to the form's caption and buttons.
        /// </summary>
        protected override void ApplyTranslations()
        {
            // Replaces the English designer captions with localised resource strings.
            Text = TorroTec_Resources.Resources.CodeDictionary;
            DeleteButton.Text = TorroTec_Resources.Resources.Delete1;
            EditButton.Text = TorroTec_Resources.Resources.Edit1;
            EditTableButton.Text = TorroTec_Resources.Resources.EditTable1;
            ExitButton.Text = TorroTec_Resources.Resources.Exit1;
            SaveChangesButton.Text = TorroTec_Resources.Resources.Save1;
        }

        /// <summary>
        /// Starts empty so the text reader can add columns to it; the SQLite reader fills this
        /// instance, while the dBASE reader and CreateEmptyGrid replace it.
        /// </summary>
        private DataTable _codeDataTable = new DataTable();

        /// <summary>
        /// Reads the dictionary file into the data table and displays it in the grid.
        /// </summary>
        /// <param name="eventSender"></param>
        /// <param name="eventArgs"></param>
        private void LoadForm(object eventSender, EventArgs eventArgs)
        {

            // Add the filename to the caption.
            Text += TextConstants.HyphenSpacer + (string.IsNullOrWhiteSpace(_codeDictionary.DictFileName) ? string.Empty : _codeDictionary.DictFileName);

            // Only the text formats assign this.
            string delimiter;
            // Filled only for dBASE, so maximum input lengths are applied only to dBASE columns.
            var columnMaxLength = new Dictionary<string, int>();
            // A dBASE dictionary with no file on disk yet opens as an empty table with the
            // caller's columns; for the other formats the file must exist. The path is built by
            // plain concatenation, so DictFilePath must end with a directory separator.
            if ((_codeDictionary.DictFileFormat ?? "") == (DataFileFormats.dBASE ?? "") && (!File.Exists(_codeDictionary.DictFilePath + _codeDictionary.DictFileName)))
            {
                // Create an empty grid with the dictionary's columns
                _codeDataTable = CreateEmptyGrid();
            }
            else
            {
                // Populate the grid
                string fileFormat = _codeDictionary.DictFileFormat ?? "";
                // Any other format string with an existing file matches no branch and leaves the
                // table empty.
                if (fileFormat == "TEXT-COMMA" || fileFormat == "TEXT-TAB")
                {
                    if (_codeDictionary.DictFileFormat == "TEXT-COMMA")
                    {
                        delimiter = ",";
                    }
                    else
                    {
                        delimiter = "\t";
                    }

                    // The read uses the same encoding the save will write with.
                    using (var sr = new StreamReader(_codeDictionary.DictFilePath + _codeDictionary.DictFileName, _textFileEncoding))
                    {
                        bool firstLine = true;
                        var columns = new string[] { };
                        bool errorFound = false;

                        while (!sr.EndOfStream)
                        {
                            string line = sr.ReadLine();
                            // Blank lines are ignored everywhere, so a blank first line does not
                            // become the header.
                            if (string.IsNullOrEmpty(line))
                                continue;

                            if (firstLine)
                            {
                                firstLine = false;
                                int lineStart = 0;
                                // Fills columns with the header cells; element 0 is the
                                // placeholder column described below and gets no table column.
                                Misc.ParseDelimitedLine(line, delimiter, true, ref lineStart, ref columns, 0, true);
                                // The first column is a line item indicator and contains no data
                                // It's only a placeholder to enable easier navigation through Microsoft data objects
                                var columnNameCounts = new HashSet<string>();
                                // Repeated header names get a numbered suffix so DataTable accepts
                                // them. For the header "#,CODE,CODE,CODE" the loop makes CODE,
                                // CODE_DUPLICATE_1 and CODE_DUPLICATE_2; the third tries
                                // CODE_DUPLICATE_1 first, finds it taken and moves on to suffix 2.
                                for (int i = 1, loopTo = columns.Count() - 1; i <= loopTo; i++)
                                {
                                    string columnName = columns[i];
                                    string uniqueName = columnName;
                                    int suffix = 1;
                                    while (columnNameCounts.Contains(uniqueName))
                                    {
                                        uniqueName = $"{columnName}{DuplicateColumnNameIndicator}{suffix}";
                                        suffix++;
                                    }
                                    columnNameCounts.Add(uniqueName);
                                    // The unique name is written back into columns, although only
                                    // its length is used for later lines.
                                    columns[i] = uniqueName;
                                    _codeDataTable.Columns.Add(uniqueName, typeof(string));
                                }
                            }
                            else
                            {
                                var lineValues = new string[] { };
                                int lineStart = 0;
                                Misc.ParseDelimitedLine(line, delimiter, true, ref lineStart, ref lineValues, 0, true);
                                // A line may have fewer cells than the header but not more. With a
                                // header of 4 cells (3 table columns), a line of 3 cells fills
                                // table columns 0 and 1 and leaves column 2 null, while a line of
                                // 5 cells is rejected.
                                if ((columns.Length >= lineValues.Length))
                                {
                                    var column = _codeDataTable.NewRow();
                                    // Value 0 is the placeholder, so value j goes into table
                                    // column j - 1.
                                    for (int j = 1, loopTo1 = lineValues.Length - 1; j <= loopTo1; j++)
                                        column[j - 1] = lineValues[j];
                                    _codeDataTable.Rows.Add(column);
                                }
                                else
                                {
                                    // We'll continue reading files as irregularities are detected
                                    // We don't want to abort from one error
                                    // It will give the program more power in serving the user's specific needs
                                    if (!errorFound)
                                    {
                                        // Only the first bad line brings up a prompt; if the user
                                        // chooses to go on, later bad lines are skipped without a
                                        // message.
                                        errorFound = true;
                                        if (MessageBox.Show(line + Environment.NewLine + Environment.NewLine + TorroTec_Resources.Resources.ThereIsAnErrorInTheDictionary + Environment.NewLine + Environment.NewLine + TorroTec_Resources.Resources.DoYouWishToContinueReadingTheFiles, TorroTec_Resources.Resources._Error, MessageBoxButtons.YesNo) == DialogResult.No)
                                        {
                                            // Answering No sets the flag before Close so the
                                            // closing handler asks nothing, and break stops
                                            // reading at once.
                                            SuppressSaveChanges = true;
                                            Close();
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (fileFormat == (DataFileFormats.SQLite ?? ""))
                {
                    // The table name is taken from DictFieldName; any ']' is doubled so the name
                    // stays inside the bracket quotes, so "A]B" becomes [A]]B].
                    using (var conn = new SQLiteConnection(SQLite_Database.GetSQLiteConnectionString(_codeDictionary.DictFilePath + _codeDictionary.DictFileName)))
                    {
                        conn.Open();
                        using (var ad = new SQLiteDataAdapter(string.Format("SELECT * FROM [{0}]", (_codeDictionary.DictFieldName ?? "").Replace("]", "]]")), conn))
                        {
                            ad.Fill(_codeDataTable);
                        }
                    }
                }
                else if (fileFormat == (DataFileFormats.dBASE ?? ""))
                {
                    // Each dBASE field's declared length is recorded so the matching grid column
                    // cannot accept longer text than the file can store.
                    using (var reader = new dBASE_Library.Reader(_codeDictionary.DictFilePath + _codeDictionary.DictFileName, dBaseEncoding, null, false))
                    {

                        // Get character limits for textboxes. Skip the '_DELETE_' Metadata1 field
                        foreach (DataField field in reader.Fields.Skip(1))
                            columnMaxLength.Add(field.dbName, field.dbLength);
                        // The table is replaced by the reader's table, so the column names are the
                        // dBASE field names.
                        _codeDataTable = reader.GetDataTable();
                    }
                }
            }

            // AcceptChanges will remove _DELETE_ records from the table
            _codeDataTable.AcceptChanges();

            // Besides removing the deleted records, the AcceptChanges above marks every loaded row
            // as unchanged, so GetChanges on closing reports only the user's edits.
            DoubleBufferedDataGridView grid = TableDisplayGrid;
            grid.DataSource = _codeDataTable;
            // Translate hardcoded English dBASE column names
            for (int col = 0, loopTo1 = _codeDataTable.Columns.Count - 1; col <= loopTo1; col++)
            {
                // Grid columns are looked up by the same index as the table columns; this holds
                // because the grid generates one column per table column when it is bound.
                var gridCol = grid.Columns[col];
                // Only the header text is translated; the column Name stays the table's column
                // name, which the edit and save code use.
                gridCol.HeaderText = DynamicTranslator.DataField(gridCol.Name);
                gridCol.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft; // HORIZONTAL
                gridCol.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter; // BOTH HORIZONTAL, VERTICAL
                // The cast assumes the generated column is a text box column, which a string table
                // column produces.
                if (columnMaxLength.ContainsKey(gridCol.Name))
                    ((DataGridViewTextBoxColumn)TableDisplayGrid.Columns[col]).MaxInputLength = columnMaxLength[gridCol.Name];
            }

            // Some dictionaries cannot be edited
            bool isRestrictedEditing = s_specialDictionaries.Contains(_codeDictionary.DictFieldName);
            // Special dictionaries are read-only, take no new rows, allow single selection and
            // show the Edit button; every other dictionary is edited directly in the grid and
            // hides Edit.
            EditButton.Visible = isRestrictedEditing;
            TableDisplayGrid.ReadOnly = isRestrictedEditing;
            TableDisplayGrid.AllowUserToAddRows = !isRestrictedEditing;
            TableDisplayGrid.MultiSelect = !isRestrictedEditing;

            // Called directly because binding the data does not resize the grid, so column widths
            // would otherwise keep their auto-sized values until the first resize.
            GridResized(TableDisplayGrid, null);
        }

        /// <summary>
        /// Call in the Resize parameter of each table display grid so that automatically
        /// resizes itself to fit all of its column contents.
        /// </summary>
        /// <param name="s">Interior, integral DataGridView control of the form containing the DataGridView.</param>
        /// <param name="e"></param>
        private void GridResized(object s, EventArgs e)
        {
            // The sender must be a DoubleBufferedDataGridView; LoadForm passes the grid itself
            // with null arguments, which this method never reads.
            var grid = (DoubleBufferedDataGridView)s;
            // With no columns there is nothing to size.
            if (grid.Columns.Count > 0)
            {
                // Calculate width of usable client area
                int gridWidth = grid.GetUsableGridWidth();

                // True only when DataColumnNames is the very array stored in DefaultColumnNames,
                // not an equal copy; the grid must then have DESCRIPTION and CODE columns.
                if (ReferenceEquals(DataColumnNames, DefaultColumnNames))
                {
                    // Temporarily change widths of Description & Code columns to 2/3 & 1/3 of grid respectively
                    double width = (gridWidth * 2.0d) / 3.0d;
                    // Rounding goes to the description and the rest to the code, so the two always
                    // add up to the grid width. With 601 pixels, 400.67 rounds to 401 for
                    // DESCRIPTION and CODE gets 200.
                    int widthInt = Convert.ToInt32(width), descrWidth = widthInt, codeWidth = gridWidth - widthInt;
                    grid.Columns["DESCRIPTION"].Width = descrWidth;
                    grid.Columns["CODE"].Width = codeWidth;
                    return;
                }

                // Integer division loses the remainder, which the last column receives. With 700
                // pixels and 3 columns the first two are 233 wide and the last is 700 - 466 = 234.
                int columnWidth = gridWidth / grid.ColumnCount;
                for (int col = 0, loopTo = grid.ColumnCount - 2; col <= loopTo; col++)
                    grid.Columns[col].Width = columnWidth;
                grid.Columns[grid.ColumnCount - 1].Width = gridWidth - columnWidth * (grid.ColumnCount - 1);
            }
        }

        /// <summary>
        /// Prompt the user to confirm deletion of the selected record.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteButton_Click(object sender, EventArgs e)
        {
            // An empty selection gets a message instead of an exception from SelectedCells[0].
            if (TableDisplayGrid.SelectedCells.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show(TorroTec_Resources.Resources.NoRecordHasBeenSelected);
                return;
            }

            if (System.Windows.Forms.MessageBox.Show(TorroTec_Resources.Resources.DoYouWantToDeleteThisRow, TorroTec_Resources.Resources.Delete, System.Windows.Forms.MessageBoxButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
            {
                // Only the row of the first selected cell is removed, even when several are
                // selected, and never the blank new row, which has no data to delete. Removing
                // a bound row deletes its DataRow, which GetChanges then reports and which
                // SaveFileFromGrid's AcceptChanges drops from the table.
                if (!TableDisplayGrid.SelectedCells[0].OwningRow.IsNewRow)
                    TableDisplayGrid.Rows.Remove(TableDisplayGrid.SelectedCells[0].OwningRow);
            }
        }

        /// <summary>
        /// Allow the user to update the currently selected entry.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditButton_Click(object sender, EventArgs e)
        {
            if (TableDisplayGrid.SelectedCells.Count == 0)
            {
                System.Windows.Forms.MessageBox.Show(TorroTec_Resources.Resources.NoRecordHasBeenSelected);
                return;
            }

            // Each branch reads the local code from a fixed column of the selected row, opens a
            // modal dialog and, on OK, writes the results into fixed columns of the bound DataRow.
            // The table must have those column names. Writing the row marks it modified, which
            // brings up the save prompt on closing.
            string dictionaryName = _codeDictionary.DictFieldName ?? "";
            if (dictionaryName == (CommonFields.Specimen.SpecimenType ?? ""))
            {
                var calnevioCodes = new List<Tuple<string, string>>();
                // Starts at 1, so entry 0 of the specimen array is never offered.
                for (int i = 1, loopTo = _bacLinkCalnevioSpecimenTypes.Count() - 1; i <= loopTo; i++)
                {
                    var tuple = new Tuple<string, string>(_bacLinkCalnevioSpecimenTypes[i].SpecimenCode, _bacLinkCalnevioSpecimenTypes[i].SpecimenName);
                    calnevioCodes.Add(tuple);
                }

                // Pass the local code of the object being edited, so the form will match,
                // 'Return' the BacLink-defined CALNEVIO code that corresponds to that local code,
                // retrieve that code's description,
                // find the index of that code in the BacLink CALNEVIO dictionary,
                // and put all of that info back in the Code dictionary row that's being edited.
                string localCode = DatabaseHelper.NullSafeString(TableDisplayGrid.SelectedCells[0].OwningRow.Cells["Local Specimen Code"].Value);
                // The dialog receives only the selected row's local code, and its result table is
                // read from row 0.
                var bacLinkEditCode = new BacLinkDefineGenericCode(
                    new List<string> { localCode },
                    calnevioCodes,
                    TorroTec_Resources.Resources.SpecimenType
                    );

                // The using statement disposes the dialog after the modal call, whatever the
                // result.
                using (bacLinkEditCode)
                {
                    // Display the form as a modal dialog box.
                    if (FormHelper.ShowModalChild(this, bacLinkEditCode) == DialogResult.OK)
                    {
                        DataTable t = bacLinkEditCode.RetrieveResults();
                        string thisCalnevioCode = DatabaseHelper.NullSafeString(t.Rows[0][BacLinkDefineGenericCode.ColumnNames.CodeColumnHeader]);
                        string thisCodeDescription = DatabaseHelper.NullSafeString(t.Rows[0][BacLinkDefineGenericCode.ColumnNames.DescriptionColumnHeader]);
                        // Looks up the chosen code among the same entries that were offered,
                        // skipping index 0; First throws if the code is not among them.
                        string calnevioSpecimenTypeNumber = _bacLinkCalnevioSpecimenTypes.Skip(1).First(s => (s.SpecimenCode ?? "") == (thisCalnevioCode ?? "")).SpecimenTypeNumber;
                        // Writes go through the DataRowView to its DataRow, so the grid and
                        // _codeDataTable change together.
                        var tRow = (DataRowView)TableDisplayGrid.SelectedCells[0].OwningRow.DataBoundItem;
                        tRow.Row["CALNEVIO Specimen Code"] = thisCalnevioCode;
                        tRow.Row["CALNEVIO Specimen Number"] = calnevioSpecimenTypeNumber;
                        tRow.Row["Specimen Name"] = thisCodeDescription;
                    }
                }
            }
            else if (dictionaryName == (CommonFields.Microbiology.Organism ?? ""))
            {
                // The organism dialog also gets the shared configuration and field arrays it needs
                // to define a code.
                string localOrganismCode = DatabaseHelper.NullSafeString(TableDisplayGrid.SelectedCells[0].OwningRow.Cells["Local Organism Code"].Value);
                using (var formObj = new BacLinkDefineOrganismCode(
                    new List<string> { localOrganismCode },
                    _bacLinkConfig,
                    _bacLinkFieldNumbers,
                    _bacLinkCalnevioOrganisms,
                    _bacLinkFields,
                    _bacLinkCriteria,
                    _bacLinkImportFileDrugs
                    ))
                {

                    // Display the form as a modal dialog box.
                    if (FormHelper.ShowModalChild(this, formObj) == DialogResult.OK)
                    {
                        var t = default(DataTable);
                        var calnevioSpecimenType = default(DictionaryInfoEntry);
                        // _bacLinkFields is passed by reference, so the dialog can replace the
                        // field array this form uses in later edits.
                        formObj.RetrieveResults(ref t, ref calnevioSpecimenType, ref _bacLinkFields);
                        string actual_code = DatabaseHelper.NullSafeString(t.Rows[0][BacLinkDefineOrganismCode.ColumnNames.OrgCodeColumnHeader]);
                        string actual_desc = DatabaseHelper.NullSafeString(t.Rows[0][BacLinkDefineOrganismCode.ColumnNames.OrgNameColumnHeader]);
                        string actual_institution = calnevioSpecimenType.DictCalnevioOrganismFlags;

                        // Misc common info
                        var tRow = (DataRowView)TableDisplayGrid.SelectedCells[0].OwningRow.DataBoundItem;
                        tRow.Row["CALNEVIO Organism Code"] = actual_code;
                        // Organism dictionaries come with either column name; if neither exists
                        // the description is not stored, but the code and flag still are.
                        if (_codeDataTable.Columns.Contains("Organism Name"))
                        {
                            tRow.Row["Organism Name"] = actual_desc;
                        }
                        else if ((_codeDataTable.Columns.Contains("Local organism name")))
                        {
                            tRow.Row["Local organism name"] = actual_desc;
                        }

                        tRow.Row["CALNEVIO Organism Flag"] = actual_institution;
                    }
                }
            }
            else if (dictionaryName == (CommonFields.Location.Ward ?? ""))
            {
                // Value limitations on Config dialog box
                int institutionLength = 3;
                int departmentLength = 3;
                int locationTypeLength = 3;
                // Each length stays at 3 unless the configuration gives that field a positive
                // number; then the export field's dBASE length at that index sets the limit for
                // the dialog's inputs.
                if (_bacLinkFieldNumbers.Institution > 0)
                    institutionLength = _bacLinkFields[_bacLinkFieldNumbers.Institution].ExportField.dbLength;
                if (_bacLinkFieldNumbers.Department > 0)
                    departmentLength = _bacLinkFields[_bacLinkFieldNumbers.Department].ExportField.dbLength;
                if (_bacLinkFieldNumbers.LocationType > 0)
                    locationTypeLength = _bacLinkFields[_bacLinkFieldNumbers.LocationType].ExportField.dbLength;

                // Pass the local code of the selected location to the Bac Link location dialog box,
                // obtain the CALNEVIO location code, name, institution, department and location type.
                string localLocationCode = DatabaseHelper.NullSafeString(TableDisplayGrid.SelectedCells[0].OwningRow.Cells["Local Location Code"].Value);
                // The dialog gets the same local code list as the other branches, plus CodePath
                // and the three length limits.
                var bacLinkEditCode = new BacLinkDefineLocationCode(_bacLinkConfig, CodePath, institutionLength, departmentLength, locationTypeLength, new List<string>() { localLocationCode });
                using (bacLinkEditCode)
                {
                    // Display the form as a modal dialog box.
                    if (FormHelper.ShowModalChild(this, bacLinkEditCode) == DialogResult.OK)
                    {
                        var t = default(DataTable);
                        var calnevioSpecimenTye = default(DictionaryInfoEntry);
                        // The description and code come from the result table, and institution,
                        // department and location type from the returned entry.
                        bacLinkEditCode.RetrieveResults(ref t, ref calnevioSpecimenTye);
                        string actual_desc = DatabaseHelper.NullSafeString(t.Rows[0][BacLinkDefineLocationCode.ColumnNames.Description]);
                        string actual_code = DatabaseHelper.NullSafeString(t.Rows[0][BacLinkDefineLocationCode.ColumnNames.CALNEVIO_Code]);
                        string actual_institution = calnevioSpecimenTye.DictCalnevioInstitutionCode;
                        string actual_department = calnevioSpecimenTye.DictCalnevioDepartmentCode;
                        string actual_location_type = calnevioSpecimenTye.DictCalnevioLocationType;

                        // Misc common info
                        var tRow = (DataRowView)TableDisplayGrid.SelectedCells[0].OwningRow.DataBoundItem;
                        // Five columns are overwritten together, so a location row always holds
                        // values from one dialog result.
                        tRow.Row["Local Location Name"] = actual_desc;
                        tRow.Row["CALNEVIO Location Code"] = actual_code;
                        tRow.Row["CALNEVIO Institution Code"] = actual_institution;
                        tRow.Row["CALNEVIO Department Code"] = actual_department;
                        tRow.Row["CALNEVIO Location type"] = actual_location_type;
                    }
                }
            }
            else if (dictionaryName == "ANTIBIOTIC")
            {
                // Pass the local code of the selected antibiotic to Bac Link Defining Dialog Box,
                // retrieve the antibiotic's CALNEVIO code, and
                // plop it into the current cell.
                string localAntibioticCode = DatabaseHelper.NullSafeString(TableDisplayGrid.SelectedCells[0].OwningRow.Cells["Local Antibiotic Code"].Value);
                // The antibiotic dialog takes the preloaded antibiotics table instead of a code
                // list built here.
                using (var frmBacLinkDefine = new BacLinkDefineAntibiotic(_bacLinkConfig, _bacLinkFields, BacLinkAntibioticsTable, new List<string>() { localAntibioticCode }, true))
                {
                    // Display the form as a modal dialog box.
                    if (FormHelper.ShowModalChild(this, frmBacLinkDefine) == DialogResult.OK)
                    {
                        int pc = 0;
                        DataTable t = frmBacLinkDefine.RetrieveResults(ref pc);
                        string actual_code = DatabaseHelper.NullSafeString(t.Rows[0][BacLinkDefineAntibiotic.ColumnNames.AbxCodeColumnHeader]);
                        string actual_desc = DatabaseHelper.NullSafeString(t.Rows[0][BacLinkDefineAntibiotic.ColumnNames.AbxNameColumnHeader]);
                        // Remove the (CLSI) or (EUCAST) from the antibiotic name description
                        if (actual_desc.Contains("("))
                        {
                            // Cuts at the character before the first '(' to drop the space as
                            // well. For "Ampicillin (CLSI)" the bracket is at index 11, so
                            // Substring(0, 10) leaves "Ampicillin".
                            actual_desc = actual_desc.Substring(0, actual_desc.IndexOf("(") - 1); // start_index - 1 because of the space before the bracket
                        }

                        var tRow = (DataRowView)TableDisplayGrid.SelectedCells[0].OwningRow.DataBoundItem;
                        // The code goes into "CALNEVIO5 Antibiotic Code" and the trimmed name into
                        // "Antibiotic Name".
                        tRow.Row["CALNEVIO5 Antibiotic Code"] = actual_code;
                        tRow.Row["Antibiotic Name"] = actual_desc;
                    }
                }
            }
        }

        /// <summary>
        /// Writes out the data edits to the hard disk.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SaveChangesButton_Click(object sender, EventArgs e)
        {
            // The Save button writes the table but leaves the form open.
            SaveFileFromGrid();
        }

        /// <summary>
        /// If the user was editing a file and oops, didn't save before shutting the
        /// program, this procedure catches the unintended exit.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        private void PreventUnintentionalClose(object s, FormClosingEventArgs e)
        {
            // Ask whether user changes need to be saved
            if (!SuppressSaveChanges && _codeDataTable.GetChanges() != null)
            {
                // Yes saves and then closes, No closes without saving, and Cancel keeps the form
                // open. After a save the table holds no pending changes, so closing right
                // afterwards does not ask again.
                switch (MessageBox.Show(TorroTec_Resources.Resources.DoYouWantToSaveTheChanges, TorroTec_Resources.Resources.SaveChanges, MessageBoxButtons.YesNoCancel))
                {
                    case DialogResult.Yes:
                        {
                            SaveFileFromGrid();
                            break;
                        }

                    case DialogResult.Cancel:
                        {
                            e.Cancel = true;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Creates a new, empty data table that has the dictionary's column names.
        /// </summary>
        private DataTable CreateEmptyGrid()
        {
            // All columns are strings, the same type the text reader uses.
            var result = new DataTable();
            foreach (string f in DataColumnNames)
                result.Columns.Add(f, typeof(string));
            return result;
        }

        /// <summary>
        /// Writes out the data in the grid to the current dictionary
        /// file in its own format.
        /// </summary>
        private void SaveFileFromGrid()
        {
            // Deleted rows are dropped and every remaining row becomes unchanged before anything
            // is written; this also clears what the closing prompt checks, and it lets the SQLite
            // branch call SetAdded, which only works on unchanged rows.
            _codeDataTable.AcceptChanges();

            string delimiter;
            string fileFormat = _codeDictionary.DictFileFormat ?? "";
            if (fileFormat == "TEXT-COMMA" || fileFormat == "TEXT-TAB")
            {
                // The tab test here and the comma test in LoadForm pick the same delimiter for
                // both text formats.
                if (_codeDictionary.DictFileFormat == "TEXT-TAB")
                {
                    delimiter = "\t";
                }
                else
                {
                    delimiter = ",";
                }

                // The file is overwritten rather than appended to.
                using (var sw = new StreamWriter(_codeDictionary.DictFilePath + _codeDictionary.DictFileName, false, _textFileEncoding))
                {
                    // Column names
                    var values = new List<string>();
                    foreach (DataColumn c in _codeDataTable.Columns)
                    {
                        string cleanName = c.ColumnName;
                        // Removes the suffix added on load, so CODE_DUPLICATE_2 is written back as
                        // CODE and the header keeps its repeated names.
                        if (cleanName.Contains(DuplicateColumnNameIndicator))
                            cleanName = cleanName.Substring(0, cleanName.IndexOf(DuplicateColumnNameIndicator));
                        values.Add(cleanName);
                    }

                    // The header and the rows go through the same helper, delimiter and quoting
                    // argument.
                    sw.WriteLine(String_Ext.ToLine(values, delimiter, false, "\"\""));

                    // Rows
                    foreach (DataRow r in _codeDataTable.Rows)
                    {
                        var cellValues = new List<string>();
                        foreach (DataColumn c in _codeDataTable.Columns)
                            cellValues.Add(DatabaseHelper.NullSafeString(r[c.ColumnName]));
                        sw.WriteLine(String_Ext.ToLine(cellValues, delimiter, false, "\"\""));
                    }
                }
            }
            else if (fileFormat == (DataFileFormats.SQLite ?? ""))
            {
                // To avoid having to destroy and recreate indexes & filters,
                // use a SQL Command to delete the contents of the dictionary table and insert the contents of the data table
                foreach (DataRow row in _codeDataTable.Rows)
                    row.SetAdded();
                string tableName = (_codeDictionary.DictFieldName ?? "").Replace("]", "]]");
                using (var conn = new SQLiteConnection(SQLite_Database.GetSQLiteConnectionString(_codeDictionary.DictFilePath + _codeDictionary.DictFileName)))
                {
                    conn.Open();
                    using (var trans = conn.BeginTransaction())
                    {
                        // The DELETE and the inserts share one transaction, so if an insert
                        // throws, disposing the uncommitted transaction rolls back the DELETE and
                        // the old contents stay.
                        using (var sqlCommand = new SQLiteCommand(string.Format("DELETE FROM [{0}]", tableName), conn))
                        {
                            sqlCommand.ExecuteNonQuery();
                        }

                        using (var adapter = new SQLiteDataAdapter(string.Format("SELECT * FROM [{0}]", tableName), conn))
                        {
                            // With this set, each row goes back to unchanged once it is inserted.
                            adapter.AcceptChangesDuringUpdate = true;
                            // The builder derives the INSERT from the SELECT * schema, so the
                            // table's column names must match the stored table's, which holds
                            // because LoadForm filled it with the same query.
                            using (var mysqlCmdBldr = new SQLiteCommandBuilder(adapter))
                            {
                                adapter.InsertCommand = mysqlCmdBldr.GetInsertCommand();
                                adapter.Update(_codeDataTable);
                            }
                        }

                        trans.Commit();
                    }

                    // Runs after the commit because SQLite cannot vacuum inside an open
                    // transaction.
                    SQLite_Database.VacuumDatabase(conn);
                }
            }
            else if (fileFormat == (DataFileFormats.dBASE ?? ""))
            {
                // Get the field information from the current file
                ushort localRecordLen = 0;
                int localNumFields = 0;
                // The new file reuses the old file's field definitions, so names, types and
                // lengths are kept, and the table's column names must match its fields. A
                // dictionary opened before its file existed gets its columns as text of 100
                // characters, the width of the code files' local code and description.
                var dbf_fields_Old = File.Exists(_codeDictionary.DictFilePath + _codeDictionary.DictFileName)
                    ? ManipulationLibrary.ConvertDataFieldRepresentation(dBASE_Library.GetSchema(_codeDictionary.DictFilePath + _codeDictionary.DictFileName, ref localNumFields, ref localRecordLen))
                    : DataColumnNames.Select(c => new KeyValuePair<string, dBASE_Field>(c, new dBASE_Field(typeof(string), 100))).ToList();

                // We need to generate the file using a temp file name
                // Pass the result to get the output file name because if caps are not necessary, they will be removed
                string tempOutputFile = ManipulationLibrary.GetTempFileName(TempFilePath, "DBF");
                // Checks the temporary file; the field array it fills is not used.
                dBASE_Library.dBASE_FileStatus localIsValid_dBASE() { var a = Array.Empty<DataField>(); return dBASE_Library.IsValid_dBASE(tempOutputFile, ref a); }

                // Save the new dictionary file
                using (var save = new dBASE_Library.Writer(tempOutputFile, dbf_fields_Old, dBaseEncoding))
                {
                    // Add the records to the file
                    var NewRecord = new Dictionary<string, object>();
                    // One dictionary is reused for every record and cleared after each, because
                    // Add throws on a key that is already present.
                    foreach (DataRow r in _codeDataTable.Rows)
                    {
                        for (int i = 0, loopTo = _codeDataTable.Columns.Count - 1; i <= loopTo; i++)
                            NewRecord.Add(_codeDataTable.Columns[i].ColumnName, r[i]);
                        save.UpdateOrAppendRecord(true, NewRecord);
                        NewRecord.Clear();
                    }
                }

                // Output & verify all went well.
                if (File.Exists(tempOutputFile) && localIsValid_dBASE() == dBASE_Library.dBASE_FileStatus.Okay)
                {
                    // The delete and move are done while holding the shared lock for the
                    // dictionary's folder, with a timeout. The old file is deleted first because
                    // File.Move fails when the target exists.
                    using (SharedResourceLock.Acquire("folder", SharedResourceLock.NormalizePath(_codeDictionary.DictFilePath), SharedResourceLock.SharedFileTimeout))
                    {
                        File.Delete(_codeDictionary.DictFilePath + _codeDictionary.DictFileName);
                        File.Move(tempOutputFile, _codeDictionary.DictFilePath + _codeDictionary.DictFileName);
                    }
                }
            }

            // Shown after whichever format branch ran, as long as none threw.
            MessageBox.Show(TorroTec_Resources.Resources.ChangesSavedSuccessfully);
        }

        /// <summary>
        /// Lets the user edit the dictionary table directly in the grid.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditTableButton_Click(object sender, EventArgs e)
        {
            // One-way: the button stays disabled and the grid stays editable, even for the special
            // dictionaries. AllowUserToAddRows is left as LoadForm set it.
            EditTableButton.Enabled = false;
            TableDisplayGrid.ReadOnly = false;
        }
    }
}
