/*
 * Shows the isolates table of an SQLite file in a grid one page at a time, building every SELECT
 * from the current sort list and the per-column text and date filters kept on the form. The
 * initial connection and schema load, each grid refresh, find-all searches and replacements each
 * run on their own BackgroundWorker, and all of them use the one connection opened during setup. A
 * column header click opens a filter dialog whose choices are written back into the filter
 * dictionaries and Sorting, after which InvokeDisplayUpdate rebuilds the page; the paging links
 * only move PageIndex before doing the same. Find-all returns matching row indexes with their row
 * and page positions, and replacements return the set of changed row indexes, both through
 * BackgroundOperationCompleted. InitialSetup must finish before any query can run, which is why
 * the controls start locked.
 */
using AdvancedAMR_Operations;
using AMRIE.Library;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using TorroTec.DataManipulation;
using TorroTec.TorroTec_Resources;
using static AMRIE.Library.AMRIE_Application;

namespace TorroTec
{
    /// <summary>
    /// Form holding the paging state, the filter state and the SQLite objects that every query
    /// method below reads; its public members let a caller start searches and replacements, reload
    /// the grid and move the selection.
    /// </summary>
    public class DatabaseVisualizer : FormTemplate
    {
        #region Delegates/events
        /// <summary>
        /// Raised just before a display update, find-all or replacement worker is started, from the
        /// thread that asked for it, so listeners can show that work is under way.
        /// </summary>
        public delegate void BackgroundOperationStartedEventHandler();
        public event BackgroundOperationStartedEventHandler BackgroundOperationStarted;

        /// <summary>
        /// Carries the worker's result: a DataTable of matches after find-all, a
        /// HashSet&lt;long&gt; of changed row indexes after replacements, and null after a grid
        /// refresh, so a listener can tell the cases apart by the result's type.
        /// </summary>
        public delegate void BackgroundOperationCompletedEventHandler(object result);
        public event BackgroundOperationCompletedEventHandler BackgroundOperationCompleted;

        /// <summary>
        /// Private event raised from UpdateDisplay on the DisplayWorker thread with the finished
        /// page caption; the handler wired in InitializeComponent moves the text onto the UI
        /// thread.
        /// </summary>
        private delegate void PageNumberUpdatedEventHandler(string pageNumberDisplayText);
        private event PageNumberUpdatedEventHandler PageNumberUpdated;
        #endregion

        #region Constants
        /// <summary>
        /// Name of the computed row-number column added to every page query; it is neither in the
        /// schema nor in FieldTypeMap, so code that walks grid columns must skip it, as ColumnClick
        /// and LoadFindAndReplace do.
        /// </summary>
        private const string TableDisplayIndexColumnName = "TableDisplayIndex";

        /// <summary>
        /// Decides which filter dialog ColumnClick opens and which part of GenerateFilterString
        /// handles a column; InitialSetup assigns exactly one value to each schema field except the
        /// row index column.
        /// </summary>
        public enum FilterFieldTypes : UInt32
        {
            EnumeratedList,
            ManualSearchOnly,
            DateField
        }

        /// <summary>
        /// Ascending and Descending are inserted verbatim into ORDER BY clauses; NotSorted is only
        /// a marker passed to and from the dialogs and is filtered out in GenerateSortString.
        /// </summary>
        public class SortOptions
        {
            public const string NotSorted = "NotSorted";
            public const string Ascending = "ASC";
            public const string Descending = "DESC";
        }

        /// <summary>
        /// Extra columns returned with each find-all match; LoadAllMatches keeps only those present
        /// in the file's schema and orders them by their position in this list.
        /// </summary>
        public static readonly List<string> AdditionalInfoColumns = new List<string>(8)
        {
            CALNEVIO.CommonFields.Hidden.Laboratory,
            CALNEVIO.CommonFields.Origin.PatientID,
            CALNEVIO.CommonFields.Specimen.SpecimenNumber,
            CALNEVIO.CommonFields.Microbiology.Organism,
            CALNEVIO.CommonFields.Specimen.SpecimenDate,
            CALNEVIO.CommonFields.Origin.LastName,
            CALNEVIO.CommonFields.Origin.FirstName,
            CALNEVIO.CommonFields.Origin.FullName
        };
        #endregion

        #region Form controls
        internal DoubleBufferedDataGridView VisualizerDataGrid;
        internal LinkLabel PreviousPageLinkLabel;
        internal LinkLabel NextPageLinkLabel;
        internal Label PageNumberLabel;
        internal Button ResetTableButton;
        internal ComboBox RowsPerPageComboBox;
        internal Label RowsPerPageLabel;
        internal LinkLabel FirstPageLinkLabel;
        internal LinkLabel LastPageLinkLabel;
        internal Button CloseButton;
        internal Button FindAndReplaceButton;
        #endregion

        #region Properties
        /// <summary>
        /// Optional map from column name to description; when present, DisplayUpdateCompleted
        /// replaces matching column headers with the translated description. Null is allowed and
        /// leaves headers as column names.
        /// </summary>
        private Dictionary<string, string> DataFieldDescriptions { get; set; }

        //Specifies the attached file to display
        private string DataFile { get; set; }

        //Specifies the field names of the associated database table
        private List<KeyValuePair<string, dBASE_Field>> FileSchema { get; set; }

        //String to search the database for
        private string LastSearchString { get; set; } = string.Empty;

        /// <summary>
        /// Entry in a text filter list that stands for an empty cell. GenerateFilterString and
        /// AddFilterParameters compare each filter entry with it and turn a match into a
        /// COALESCE(...) = '' test instead of a parameter.
        /// </summary>
        private string BlankValue { get; set; } = $"({Resources.Blank})";

        //The number of rows to display per page
        private int RowsPerPage { get; set; } = 50;

        //Specifies the page number of the DataGrid that is being viewed
        private int PageIndex { get; set; }

        //Defines the available fields to set filters on, and specifies if the field filters one from a enumerated list or if the field is for custom-search only.  Fields for custom-search only are better suited for fields that have a large number of values (e.g. patient ID, organism)
        private Dictionary<string, FilterFieldTypes> FieldTypeMap { get; set; } = new Dictionary<string, FilterFieldTypes>();

        //List of filters for text-type fields
        private Dictionary<string, List<string>> TextFieldFilters { get; set; } = new Dictionary<string, List<string>>();

        //List of filters for date-type fields
        private Dictionary<string, Tuple<DateTime, DateTime>> DateFieldFilters { get; set; } = new Dictionary<string, Tuple<DateTime, DateTime>>();

        //List of column sorts
        private List<Tuple<string, string>> Sorting { get; set; } = new List<Tuple<string, string>>();

        //Defines if the visualizer has initialized the database connection and has loaded datagrid rows
        private bool Initialized { get; set; }

        //Specifies the number of available pages to view
        private int AvailablePages { get; set; }

        //Defines the WinForm controls that should be disabled (locked) when the DatabaseVisualizer is busy processing
        private Control[] LockableControls { get; set; }

        //Defines if the DatabaseVisualizer is busy processing a task
        private bool UI_Locked { get; set; }

        //Defines if the Database visualizer is currently handling any page change events
        private bool SuppressPageChangeEvent { get; set; } = true;

        //Defines the fields that should be retrieved when the manual-search dialog is invoked for "Find and replace/Select all" operations
        private HashSet<string> ManualSearchFields { get; set; } = new HashSet<string>
        {
            CALNEVIO.CommonFields.Origin.FirstName,
            CALNEVIO.CommonFields.Origin.LastName,
            CALNEVIO.CommonFields.Origin.MiddleName,
            CALNEVIO.CommonFields.Origin.FullName,
            CALNEVIO.CommonFields.Origin.PatientID,
            CALNEVIO.CommonFields.Specimen.SpecimenNumber,
            CALNEVIO.CommonFields.Specimen.LocalSpecimenCode,
            CALNEVIO.CommonFields.Specimen.SpecimenTime,
            CALNEVIO.CommonFields.Microbiology.LocalOrganismCode,
            CALNEVIO.CommonFields.Other.Comment
        };
        #endregion

        #region Private class members
        /// <summary>
        /// Set after the first Dispose so later calls skip both the disposal and the base call.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Opened once in InitialSetup and used by every command in the class, including those run
        /// on the find-all and replacement workers; it stays open until Dispose.
        /// </summary>
        private SQLiteConnection Connection;

        /// <summary>
        /// Runs InitialSetup off the UI thread; its completion starts the first display update.
        /// </summary>
        private readonly BackgroundWorker InitialSetupWorker = new BackgroundWorker();

        /// <summary>
        /// Runs UpdateDisplay; InvokeDisplayUpdate checks IsBusy, so at most one page load runs at
        /// a time and a request made while one is running is not queued.
        /// </summary>
        private readonly BackgroundWorker DisplayWorker = new BackgroundWorker
        {
            WorkerSupportsCancellation = true,
            WorkerReportsProgress = true
        };

        /// <summary>
        /// Runs LoadAllMatches; its DataTable result is forwarded unchanged through
        /// BackgroundOperationCompleted.
        /// </summary>
        private readonly BackgroundWorker FindMatchesWorker = new BackgroundWorker();

        /// <summary>
        /// Runs PerformReplacements, which writes to the isolates table in transactions on the
        /// shared connection.
        /// </summary>
        private readonly BackgroundWorker ReplacementWorker = new BackgroundWorker
        {
            WorkerSupportsCancellation = true,
            WorkerReportsProgress = true
        };

        //Command object used to retrieve the number of rows of the current view (i.e. filter results)
        private SQLiteCommand RowCountCmd;

        //Command object used to retrieve and display the rows to be viewed
        private SQLiteCommand TableSelectCmd;

        /// <summary>
        /// Fills a fresh DataTable from TableSelectCmd on each update; the command text and
        /// parameters are replaced before every Fill.
        /// </summary>
        private SQLiteDataAdapter TableSelectDataAdapter;
        #endregion

        #region Constructors
        /// <summary>
        /// Only stores the inputs and wires the workers; the connection, schema and filter maps are
        /// built on InitialSetupWorker, so the form becomes usable only after the first display
        /// update unlocks the controls. dataFieldDescriptions_ may be left null.
        /// </summary>
        public DatabaseVisualizer(string dataFile_, Dictionary<string, string> dataFieldDescriptions_ = default)
        {
            //Initialize components/WinForm controls as specified by the InitializeComponent function
            this.InitializeComponent();

            //Save the necessary values created as part of function invocation
            DataFile = dataFile_;
            DataFieldDescriptions = dataFieldDescriptions_;

            //Specify the list of controls to be locked when the database visualizer is busy processing a request
            LockableControls = new Control[]
            {
                ResetTableButton,
                FindAndReplaceButton,
                RowsPerPageComboBox,
                VisualizerDataGrid,
                FirstPageLinkLabel,
                PreviousPageLinkLabel,
                NextPageLinkLabel,
                LastPageLinkLabel
            };
            // LockableControls must already be assigned here because LockUI loops over it.
            LockUI(true); //Specify that the user interface controls should be locked to prevent the user from using the component before initial setup is completed

            // Setup and its completion are wired with lambdas that ignore the worker arguments;
            // InitialSetupCompleted runs back on the UI thread and chains into
            // InvokeDisplayUpdate.
            this.InitialSetupWorker.DoWork += (_, _) => this.InitialSetup();
            this.InitialSetupWorker.RunWorkerCompleted += (_, _) => this.InitialSetupCompleted();
            this.DisplayWorker.DoWork += this.UpdateDisplay;
            this.DisplayWorker.RunWorkerCompleted += this.DisplayUpdateCompleted;
            this.FindMatchesWorker.DoWork += this.LoadAllMatches;
            this.FindMatchesWorker.RunWorkerCompleted += this.FindAllMatchesCompleted;
            this.ReplacementWorker.DoWork += this.PerformReplacements;
            this.ReplacementWorker.RunWorkerCompleted += this.ReplacementsCompleted;

            //Perform the initial database connection and schema retrieval operations
            this.InitialSetupWorker.RunWorkerAsync();
        }
        #endregion

        #region Form designer
        /// <summary>
        /// Releases the commands, adapter, connection and workers on the first call with disposing
        /// true; the disposedValue flag keeps a second call from disposing them again or calling
        /// base.Dispose twice.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    this.RowCountCmd.Dispose();
                    this.TableSelectDataAdapter.Dispose();
                    this.TableSelectCmd.Dispose();
                    this.Connection.Dispose();
                    this.InitialSetupWorker.Dispose();
                    this.DisplayWorker.Dispose();
                    this.FindMatchesWorker.Dispose();
                    this.ReplacementWorker.Dispose();
                }
                base.Dispose(disposing);
                this.disposedValue = true;
            }
        }

        /// <summary>
        /// Builds the controls in code: a read-only grid with full-row selection whose header
        /// clicks open the filter dialogs, the paging links, the rows-per-page list and the
        /// buttons. It also wires the form-level Load, KeyDown and PageNumberUpdated handlers; the
        /// grid starts hidden until the first page is bound.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle alternatingRowsCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle columnHeadersCellStyle = new DataGridViewCellStyle();
            this.VisualizerDataGrid = new DoubleBufferedDataGridView();
            this.PreviousPageLinkLabel = new LinkLabel();
            this.NextPageLinkLabel = new LinkLabel();
            this.PageNumberLabel = new Label();
            this.ResetTableButton = new Button();
            this.RowsPerPageComboBox = new ComboBox();
            this.RowsPerPageLabel = new Label();
            this.FirstPageLinkLabel = new LinkLabel();
            this.LastPageLinkLabel = new LinkLabel();
            this.CloseButton = new Button();
            this.FindAndReplaceButton = new Button();
            ((ISupportInitialize)this.VisualizerDataGrid).BeginInit();
            this.SuspendLayout();

            //VisualizerDataGrid
            this.VisualizerDataGrid.AllowUserToAddRows = false;
            this.VisualizerDataGrid.AllowUserToDeleteRows = false;
            this.VisualizerDataGrid.AllowUserToResizeRows = false;
            alternatingRowsCellStyle.BackColor = Color.White;
            this.VisualizerDataGrid.AlternatingRowsDefaultCellStyle = alternatingRowsCellStyle;
            this.VisualizerDataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.VisualizerDataGrid.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableAlwaysIncludeHeaderText;
            columnHeadersCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            columnHeadersCellStyle.BackColor = SystemColors.ControlLight;
            columnHeadersCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            columnHeadersCellStyle.ForeColor = SystemColors.WindowText;
            columnHeadersCellStyle.Padding = new Padding(2);
            columnHeadersCellStyle.SelectionBackColor = SystemColors.Highlight;
            columnHeadersCellStyle.SelectionForeColor = SystemColors.HighlightText;
            columnHeadersCellStyle.WrapMode = DataGridViewTriState.True;
            this.VisualizerDataGrid.ColumnHeadersDefaultCellStyle = columnHeadersCellStyle;
            this.VisualizerDataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.VisualizerDataGrid.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.VisualizerDataGrid.EnableHeadersVisualStyles = false;
            this.VisualizerDataGrid.Location = new Point(12, 33);
            this.VisualizerDataGrid.Name = "VisualizerDataGrid";
            this.VisualizerDataGrid.ReadOnly = true;
            this.VisualizerDataGrid.RowHeadersVisible = false;
            this.VisualizerDataGrid.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.VisualizerDataGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.VisualizerDataGrid.Size = new Size(892, 365);
            this.VisualizerDataGrid.TabIndex = 4;
            this.VisualizerDataGrid.Visible = false;
            this.VisualizerDataGrid.ColumnHeaderMouseClick += this.ColumnClick;

            //PreviousPageLinkLabel
            this.PreviousPageLinkLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.PreviousPageLinkLabel.Location = new Point(133, 401);
            this.PreviousPageLinkLabel.Name = "PreviousPageLinkLabel";
            this.PreviousPageLinkLabel.Size = new Size(115, 20);
            this.PreviousPageLinkLabel.TabIndex = 6;
            this.PreviousPageLinkLabel.TabStop = true;
            this.PreviousPageLinkLabel.Text = "Previous page";
            this.PreviousPageLinkLabel.VisitedLinkColor = Color.Blue;
            this.PreviousPageLinkLabel.LinkClicked += this.PreviousPageLinkLabel_LinkClicked;

            //NextPageLinkLabel
            this.NextPageLinkLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.NextPageLinkLabel.Location = new Point(668, 401);
            this.NextPageLinkLabel.Name = "NextPageLinkLabel";
            this.NextPageLinkLabel.Size = new Size(115, 20);
            this.NextPageLinkLabel.TabIndex = 7;
            this.NextPageLinkLabel.TabStop = true;
            this.NextPageLinkLabel.Text = "Next page";
            //Left-aligned text: Mono draws right-aligned LinkLabel text outside the control
            this.NextPageLinkLabel.VisitedLinkColor = Color.Blue;
            this.NextPageLinkLabel.LinkClicked += this.NextPageLinkLabel_LinkClicked;

            //PageNumberLabel
            this.PageNumberLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.PageNumberLabel.Location = new Point(254, 401);
            this.PageNumberLabel.Name = "PageNumberLabel";
            this.PageNumberLabel.Size = new Size(408, 18);
            this.PageNumberLabel.TabIndex = 3;
            this.PageNumberLabel.Text = "Rows 0 - 0 of 0     Page 0/0";
            this.PageNumberLabel.TextAlign = ContentAlignment.TopCenter;

            //ResetTableButton
            this.ResetTableButton.Enabled = false;
            this.ResetTableButton.Location = new Point(12, 4);
            this.ResetTableButton.Name = "ResetTableButton";
            this.ResetTableButton.Size = new Size(184, 23);
            this.ResetTableButton.TabIndex = 0;
            this.ResetTableButton.Text = "Reset table";
            this.ResetTableButton.UseVisualStyleBackColor = true;
            this.ResetTableButton.Click += this.ResetTableButton_Click;

            //RowsPerPageComboBox
            this.RowsPerPageComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.RowsPerPageComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.RowsPerPageComboBox.FormattingEnabled = true;
            this.RowsPerPageComboBox.Items.AddRange(new object[] { "25", "50", "100", "250", "500", "1000" });
            this.RowsPerPageComboBox.Location = new Point(823, 6);
            this.RowsPerPageComboBox.Name = "RowsPerPageComboBox";
            this.RowsPerPageComboBox.Size = new Size(81, 21);
            this.RowsPerPageComboBox.TabIndex = 3;
            this.RowsPerPageComboBox.SelectedIndexChanged += this.RowsPerPageComboBox_SelectedIndexChanged;

            //RowsPerPageLabel
            this.RowsPerPageLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.RowsPerPageLabel.Location = new Point(506, 9);
            this.RowsPerPageLabel.Name = "RowsPerPageLabel";
            this.RowsPerPageLabel.Size = new Size(311, 18);
            this.RowsPerPageLabel.TabIndex = 6;
            this.RowsPerPageLabel.Text = "Rows per page";
            this.RowsPerPageLabel.TextAlign = ContentAlignment.TopRight;

            //FirstPageLinkLabel
            this.FirstPageLinkLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.FirstPageLinkLabel.Location = new Point(12, 401);
            this.FirstPageLinkLabel.Name = "FirstPageLinkLabel";
            this.FirstPageLinkLabel.Size = new Size(115, 20);
            this.FirstPageLinkLabel.TabIndex = 5;
            this.FirstPageLinkLabel.TabStop = true;
            this.FirstPageLinkLabel.Text = "First page";
            this.FirstPageLinkLabel.VisitedLinkColor = Color.Blue;
            this.FirstPageLinkLabel.LinkClicked += this.FirstPageLinkLabel_LinkClicked;

            //LastPageLinkLabel
            this.LastPageLinkLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.LastPageLinkLabel.Location = new Point(789, 401);
            this.LastPageLinkLabel.Name = "LastPageLinkLabel";
            this.LastPageLinkLabel.Size = new Size(115, 20);
            this.LastPageLinkLabel.TabIndex = 8;
            this.LastPageLinkLabel.TabStop = true;
            this.LastPageLinkLabel.Text = "Last page";
            //Left-aligned text: Mono draws right-aligned LinkLabel text outside the control
            this.LastPageLinkLabel.VisitedLinkColor = Color.Blue;
            this.LastPageLinkLabel.LinkClicked += this.LastPageLinkLabel_LinkClicked;

            //CloseButton
            this.CloseButton.DialogResult = DialogResult.Cancel;
            this.CloseButton.Location = new Point(202, 4);
            this.CloseButton.Name = "Cancel_Button";
            this.CloseButton.Size = new Size(146, 23);
            this.CloseButton.TabIndex = 1;
            this.CloseButton.Text = "&Close";
            this.CloseButton.UseVisualStyleBackColor = true;

            //FindAndReplaceButton
            this.FindAndReplaceButton.Location = new Point(354, 4);
            this.FindAndReplaceButton.Name = "FindAndReplaceButton";
            this.FindAndReplaceButton.Size = new Size(146, 23);
            this.FindAndReplaceButton.TabIndex = 2;
            this.FindAndReplaceButton.Text = "Find and replace";
            this.FindAndReplaceButton.UseVisualStyleBackColor = true;
            this.FindAndReplaceButton.Click += this.FindAndReplaceButton_Click;

            //DatabaseVisualizer
            this.CancelButton = this.CloseButton;
            this.ClientSize = new Size(916, 430);
            this.Controls.Add(this.FindAndReplaceButton);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.LastPageLinkLabel);
            this.Controls.Add(this.FirstPageLinkLabel);
            this.Controls.Add(this.RowsPerPageLabel);
            this.Controls.Add(this.RowsPerPageComboBox);
            this.Controls.Add(this.ResetTableButton);
            this.Controls.Add(this.PageNumberLabel);
            this.Controls.Add(this.NextPageLinkLabel);
            this.Controls.Add(this.PreviousPageLinkLabel);
            this.Controls.Add(this.VisualizerDataGrid);
            this.KeyPreview = true;
            this.MinimumSize = new Size(708, 173);
            this.Name = "DatabaseVisualizer";
            this.Text = "View database";
            this.WindowState = FormWindowState.Maximized;
            ((ISupportInitialize)this.VisualizerDataGrid).EndInit();
            this.Load += this.LoadHandler;
            this.KeyDown += this.ShortcutHandler;
            this.PageNumberUpdated += this.PageNumberUpdateHandler;
            this.ResumeLayout(false);
        }
        #endregion

        #region Initial form setup
        /// <summary>
        /// Runs on InitialSetupWorker. Opens the connection, reads the isolates table schema and
        /// gives every column except the row index column a filter type and an empty filter slot:
        /// null in TextFieldFilters, or a (MinValue, MinValue) pair in DateFieldFilters, both
        /// meaning no filter is set. Every later lookup in these maps by column name relies on this
        /// one-entry-per-column layout.
        /// </summary>
        private void InitialSetup()
        {
            //Initialize objects
            this.Connection = new SQLiteConnection(SQLite_Database.GetSQLiteConnectionString(this.DataFile));
            // Both commands are bound to the connection now but get their text in UpdateDisplay;
            // the adapter keeps TableSelectCmd as its select command, so rewriting that command's
            // text and parameters is enough to change what Fill loads.
            this.RowCountCmd = new SQLiteCommand(this.Connection);
            this.TableSelectCmd = new SQLiteCommand(this.Connection);
            this.TableSelectDataAdapter = new SQLiteDataAdapter(this.TableSelectCmd)
            {
                AcceptChangesDuringFill = true //For newly created DataTables, the RowState of all added DataRows will be set to unchanged
            };

            //Open database connection
            this.Connection.Open();

            //Retrieve database table schema
            this.FileSchema = SQLite_Database.GetTableSchema(this.Connection, DatabaseHelper.IsolatesTableName);

            //Set the visible fields that can be used to filter the results on
            foreach (KeyValuePair<string, dBASE_Field> field in this.FileSchema.Where(f => (f.Key ?? "") != (DatabaseHelper.RowIndexColumnName ?? "")))
            {
                // Date columns are checked first, so a date column listed in ManualSearchFields
                // still gets the date dialog.
                if (field.Value.FieldType == typeof(DateTime))
                {
                    this.FieldTypeMap.Add(field.Key, FilterFieldTypes.DateField);
                    this.DateFieldFilters.Add(field.Key, new Tuple<DateTime, DateTime>(DateTime.MinValue, DateTime.MinValue));
                }
                else if (this.ManualSearchFields.Contains(field.Key) || Misc.IsAntibioticField(field.Key))
                {
                    // These columns never reach GetDistinctValues, because ColumnClick opens the
                    // manual search dialog for them instead of a value list.
                    this.FieldTypeMap.Add(field.Key, FilterFieldTypes.ManualSearchOnly);
                    this.TextFieldFilters.Add(field.Key, null);
                }
                else
                {
                    // Every remaining column lists its distinct values for checking in the
                    // enumerated dialog.
                    this.FieldTypeMap.Add(field.Key, FilterFieldTypes.EnumeratedList);
                    this.TextFieldFilters.Add(field.Key, null);
                }
            }
        }
        /// <summary>
        /// Runs on the UI thread once InitialSetup returns and chains straight into the first page
        /// load, which unlocks the controls when it finishes.
        /// </summary>
        private void InitialSetupCompleted()
        {
            //Retrieve and display rows matching filter/sort criteria (in this case, simply display all rows since no filters/sorts have been set)
            this.InvokeDisplayUpdate();
        }
        /// <summary>
        /// Sets the title to the translated caption with its '&amp;' access-key markers removed,
        /// followed by the file path, then relabels the buttons and paging links.
        /// </summary>
        protected override void ApplyTranslations()
        {
            //Descriptive header
            this.Text = $"{Resources.ViewDatabase1.Replace("&", string.Empty)} - {this.DataFile}";

            //Buttons (main)
            this.ResetTableButton.Text = Resources.ResetTable1;
            this.CloseButton.Text = Resources.Close1;
            this.FindAndReplaceButton.Text = Resources.FindAndReplace;

            //Visualizer controls
            this.RowsPerPageLabel.Text = Resources.RowsPerPage;
            this.FirstPageLinkLabel.Text = Resources.FirstPage;
            this.PreviousPageLinkLabel.Text = Resources.PreviousPage;
            this.NextPageLinkLabel.Text = Resources.NextPage;
            this.LastPageLinkLabel.Text = Resources.LastPage;
        }
        #endregion

        #region Control events
        //Form-related events
        private void LoadHandler(object s, EventArgs e)
        {
            // Selects the second entry, 50, which matches RowsPerPage's default;
            // SuppressPageChangeEvent is still true here, so the resulting SelectedIndexChanged
            // returns without starting a second update.
            this.RowsPerPageComboBox.SelectedIndex = 1;
            // From now on a change in the list resets to page 0 and reloads.
            this.SuppressPageChangeEvent = false;
        }
        /// <summary>
        /// KeyPreview is set in InitializeComponent, so the form sees these keys before the focused
        /// control. Ctrl+F opens the dialog in find mode and Ctrl+R in replace mode; Handled keeps
        /// the key from reaching the grid.
        /// </summary>
        private void ShortcutHandler(object s, KeyEventArgs e)
        {
            if (e.Control && (e.KeyCode == Keys.F))
            {
                e.Handled = true;
                this.LoadFindAndReplace(true);
            }
            else if (e.Control && (e.KeyCode == Keys.R))
            {
                e.Handled = true;
                this.LoadFindAndReplace(false);
            }
        }

        //Datagridview paging functions
        private void FirstPageLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The paging handlers only move PageIndex and ask for a reload; UpdateDisplay turns
            // the index into an OFFSET. The guard avoids a reload when already on the first page.
            if (this.PageIndex != 0)
            {
                this.PageIndex = 0;
                this.InvokeDisplayUpdate();
            }
        }
        private void PreviousPageLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (this.PageIndex > 0)
            {
                this.PageIndex--;
                this.InvokeDisplayUpdate();
            }
        }
        /// <summary>
        /// AvailablePages comes from the last UpdateDisplay, so the last valid index is
        /// AvailablePages - 1; with 3 pages, Next from index 2 does nothing.
        /// </summary>
        private void NextPageLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (this.PageIndex < (this.AvailablePages - 1))
            {
                this.PageIndex++;
                this.InvokeDisplayUpdate();
            }
        }
        private void LastPageLinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // With 230 rows at 50 per page there are 5 pages, so this jumps to index 4, which
            // UpdateDisplay loads with OFFSET 200 as rows 201 to 230.
            if (this.PageIndex != (this.AvailablePages - 1))
            {
                this.PageIndex = (this.AvailablePages - 1);
                this.InvokeDisplayUpdate();
            }
        }

        //Datagridview events/functions
        private void ColumnClick(object s, DataGridViewCellMouseEventArgs e)
        {
            // Opens the filter dialog for the clicked column at the mouse position, passes it the
            // column's current sort and filter, and on OK writes the new filter back and updates
            // Sorting before reloading from page 0. Cancel leaves all state as it was.
            Point dialogStartPoint = Cursor.Position;

            //Obtain column click source details
            string columnName = this.VisualizerDataGrid.Columns[e.ColumnIndex].Name;

            //Determine if clicked column was actually the row numbers column
            if ((columnName ?? "") == (DatabaseVisualizer.TableDisplayIndexColumnName ?? "")) { return; }

            // The display number column has no FieldTypeMap entry, so the early return above keeps
            // the switch lookup from throwing for it. The column's current direction is looked up
            // in Sorting, defaulting to NotSorted, and given to the dialog as its starting choice.
            string columnHeader = this.VisualizerDataGrid.Columns[e.ColumnIndex].HeaderText;
            string sortValue = DatabaseVisualizer.SortOptions.NotSorted;
            if (this.Sorting.Exists(sortOption => (sortOption.Item1 ?? "") == (columnName ?? "")))
            { sortValue = this.Sorting.First(sortOption => (sortOption.Item1 ?? "") == (columnName ?? "")).Item2; }

            //Historical filter options
            bool obtainedOptions = false;
            // The dialog writes its chosen direction here; after the dialog closes it is compared
            // with sortValue to decide how Sorting changes.
            string currentSortValue = string.Empty;

            //Create popup dialog depending on the type of field
            switch (this.FieldTypeMap[columnName])
            {
                case FilterFieldTypes.EnumeratedList:

                    this.Cursor = Cursors.WaitCursor;
                    // The column's own filter is left out of this query, so the list also holds
                    // values the user unchecked earlier, limited only by the other columns'
                    // filters.
                    List<string> columnValues = this.GetDistinctValues(columnName); //Retrieve the distinct values of a column of the current view
                    this.Cursor = Cursors.Arrow;

                    using (DatabaseVisualizerFiltering.EnumeratedFilterDialog filterForm = new DatabaseVisualizerFiltering.EnumeratedFilterDialog(columnHeader, sortValue, columnValues, this.TextFieldFilters[columnName]))
                    {
                        //Set the position of the filter dialog
                        if ((dialogStartPoint.X + filterForm.Width) > Screen.GetWorkingArea(this.VisualizerDataGrid).Width)
                        { //Safeguard against dialog going past right-end of the screen
                            // Shifts the dialog left so its right edge lines up with the working
                            // area's right edge; e.g. a 300-pixel dialog opened at X = 1800 on a
                            // 1920-wide area moves to X = 1620. Only X is adjusted.
                            dialogStartPoint = new Point((Screen.GetWorkingArea(this.VisualizerDataGrid).Width - filterForm.Width), dialogStartPoint.Y);
                        }
                        filterForm.Location = dialogStartPoint;

                        obtainedOptions = filterForm.ShowDialog() == DialogResult.OK;

                        if (obtainedOptions)
                        {
                            List<string> textFilter = this.TextFieldFilters[columnName];
                            // The list is read out, passed by ref and stored back, so whatever
                            // list the dialog hands back, including a new instance, becomes the
                            // column's filter.
                            filterForm.RetrieveFormOptions(ref currentSortValue, ref textFilter);
                            this.TextFieldFilters[columnName] = textFilter;
                        }
                    }
                    break;
                case FilterFieldTypes.ManualSearchOnly:

                    // Same flow as the enumerated case, but no distinct values are loaded; the
                    // dialog works only from the column's existing filter list.
                    using (DatabaseVisualizerFiltering.ManualSearchDialog filterForm = new DatabaseVisualizerFiltering.ManualSearchDialog(columnHeader, sortValue, this.TextFieldFilters[columnName]))
                    {
                        //Set the position of the filter dialog
                        if ((dialogStartPoint.X + filterForm.Width) > Screen.GetWorkingArea(this.VisualizerDataGrid).Width)
                        { //Safeguard against dialog going past right-end of the screen
                            dialogStartPoint = new Point((Screen.GetWorkingArea(this.VisualizerDataGrid).Width - filterForm.Width), dialogStartPoint.Y);
                        }
                        filterForm.Location = dialogStartPoint;

                        obtainedOptions = filterForm.ShowDialog() == DialogResult.OK;

                        if (obtainedOptions)
                        {
                            List<string> textFilter = this.TextFieldFilters[columnName];
                            filterForm.RetrieveFormOptions(ref currentSortValue, ref textFilter);
                            this.TextFieldFilters[columnName] = textFilter;
                        }
                    }
                    break;
                case FilterFieldTypes.DateField:

                    // Date columns keep a (start, end) pair, where DateTime.MinValue in either
                    // slot means that side of the range is open.
                    using (DatabaseVisualizerFiltering.DateSearchDialog filterForm = new DatabaseVisualizerFiltering.DateSearchDialog(columnHeader, sortValue, this.DateFieldFilters[columnName].Item1, this.DateFieldFilters[columnName].Item2))
                    {
                        //Set the position of the filter dialog
                        if ((dialogStartPoint.X + filterForm.Width) > Screen.GetWorkingArea(this.VisualizerDataGrid).Width)
                        { //Safeguard against dialog going past right-end of the screen
                            dialogStartPoint = new Point((Screen.GetWorkingArea(this.VisualizerDataGrid).Width - filterForm.Width), dialogStartPoint.Y);
                        }
                        filterForm.Location = dialogStartPoint;

                        obtainedOptions = filterForm.ShowDialog() == DialogResult.OK;

                        //Retrieve form options if an update was requested, and save the user-defined filter
                        if (obtainedOptions)
                        {
                            // Both bounds start at MinValue, so a bound the dialog does not set
                            // stays open.
                            DateTime startDateFilter = DateTime.MinValue, endDateFilter = DateTime.MinValue;
                            filterForm.RetrieveFormOptions(ref currentSortValue, ref startDateFilter, ref endDateFilter);

                            this.DateFieldFilters[columnName] = new Tuple<DateTime, DateTime>(startDateFilter, endDateFilter);
                        }
                    }
                    break;
            }

            //Update the DataGridView and DatabaseVisualizer if the filter was successfully updated
            if (obtainedOptions)
            {
                // Any filter change can shrink the result, so the view returns to the first page.
                this.PageIndex = 0; //Reset page index

                //Update sorting options
                if (sortValue != currentSortValue)
                {
                    // The three cases keep at most one Sorting entry per column, in the order
                    // sorts were first applied: a new sort is appended, a change back to NotSorted
                    // removes the entry, and a switch between ASC and DESC replaces it in place.
                    // E.g. sorting A then B gives ORDER BY [A], [B] and then the row index;
                    // switching A to DESC keeps A first.
                    if (sortValue == DatabaseVisualizer.SortOptions.NotSorted)
                    {this.Sorting.Add(new Tuple<string, string>(columnName, currentSortValue));}
                    else if (currentSortValue == DatabaseVisualizer.SortOptions.NotSorted)
                    {this.Sorting.RemoveAt(this.Sorting.FindIndex(sv => (sv.Item1 ?? "") == (columnName ?? "")));}
                    else
                    {this.Sorting[this.Sorting.FindIndex(sv => (sv.Item1 ?? "") == (columnName ?? ""))] = new Tuple<string, string>(columnName, currentSortValue);}
                }

                //Retrieve and display rows matching filter/sort criteria
                this.InvokeDisplayUpdate();
            }
        }
        private void ResetTableButton_Click(object sender, EventArgs e)
        {
            // Sorts are cleared and every filter slot goes back to its no-filter value without
            // removing keys, so FieldTypeMap and both filter maps keep the same set of columns.
            this.PageIndex = 0;
            this.Sorting.Clear();

            //Remove all filters
            foreach (string columnName in this.TextFieldFilters.Keys.ToList()) //Use ToList to copy set of keys to eliminate chance of enumeration modification during enumeration operation
            {
                this.TextFieldFilters[columnName] = null;
            }
            foreach (string columnName in this.DateFieldFilters.Keys.ToList())//Use ToList to copy set of keys to eliminate chance of enumeration modification during enumeration operation
            {
                this.DateFieldFilters[columnName] = new Tuple<DateTime, DateTime>(DateTime.MinValue, DateTime.MinValue);
            }

            //Retrieve and display rows matching filter/sort criteria (in this case, simply display all rows since no filters/sorts have been set)
            this.InvokeDisplayUpdate();
        }
        private void RowsPerPageComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A page-size change resets to page 0 because the old index may be past the new last
            // page; e.g. 500 rows at 25 per page allow index 15, but at 100 per page there are
            // only 5 pages.
            if (!this.SuppressPageChangeEvent)
            {
                this.PageIndex = 0;
                // Items are the fixed numeric strings added in InitializeComponent and the list is
                // a DropDownList, so the parse only ever sees those values.
                this.RowsPerPage = int.Parse(this.RowsPerPageComboBox.SelectedItem.ToString());

                this.InvokeDisplayUpdate();
            }
        }
        private void FindAndReplaceButton_Click(object sender, EventArgs e)
        {
            // The button always opens find mode; replace mode is reached through Ctrl+R.
            this.LoadFindAndReplace(true);
        }
        private void PageNumberUpdateHandler(string pageNumberDisplayText)
        {
            // Invoke blocks the DisplayWorker thread until the label is set on the UI thread, so
            // the caption is updated before the page's rows are fetched.
            this.PageNumberLabel.Invoke((Action)(() =>
            { //Use invoke call targeted on textbox to update user interface while on a separate thread
                this.PageNumberLabel.Text = pageNumberDisplayText;
            }));
        }
        #endregion

        #region FINDALL operations
        /// <summary>
        /// Starts a find-all on FindMatchesWorker; the arguments are packed in the order
        /// LoadAllMatches unpacks them, and columnName is only read when searchInAllColumns is
        /// false. As with any BackgroundWorker, RunWorkerAsync throws if a previous find is still
        /// running.
        /// </summary>
        public void InvokeFindAllMatches(string searchString, bool matchCase, bool exactMatch, bool searchInAllColumns, string columnName = null)
        {
            this.BackgroundOperationStarted?.Invoke();

            object[] args = new object[] { searchString, matchCase, exactMatch, searchInAllColumns, columnName };
            this.FindMatchesWorker.RunWorkerAsync(args);
        }
        /// <summary>
        /// Forwards the DataTable built by LoadAllMatches to BackgroundOperationCompleted
        /// listeners.
        /// </summary>
        private void FindAllMatchesCompleted(object s, RunWorkerCompletedEventArgs e)
        {
            //Invoke class event
            this.BackgroundOperationCompleted?.Invoke(e.Result);
        }
        /// <summary>
        /// Runs on FindMatchesWorker. Builds one query that numbers every row of the current
        /// filtered, sorted view and keeps only rows matching the search, so each match comes back
        /// with its row index, its position in the view (RowNum), its 1-based page (PageNum) at the
        /// current page size, a running MatchNum and the additional info columns.
        /// </summary>
        private void LoadAllMatches(object s, DoWorkEventArgs e)
        {
            //Sender object is not used to interact with user interface components

            //Obtain arguments
            object[] args = (object[])e.Argument;
            string searchString = (string)args[0];
            bool matchCase = (bool)args[1];
            bool exactMatch = (bool)args[2];
            bool searchInAllColumns = (bool)args[3];
            string columnName = (string)args[4];

            //Set case_sensitive_like value if required
            if (matchCase && !exactMatch)
            {
                using (SQLiteCommand cmd = new SQLiteCommand("PRAGMA case_sensitive_like = true;", this.Connection)) { cmd.ExecuteNonQuery(); }
            }

            //Create components of query built
            string filterString = DatabaseVisualizer.GenerateFilterString(this.FieldTypeMap, this.TextFieldFilters, this.DateFieldFilters, this.BlankValue);
            string sortString = this.GenerateSortString("I");
            IEnumerable<string> searchedFields;
            // A whole-table search covers only string-typed columns, each bracketed; a
            // single-column search uses columnName as passed.
            if (searchInAllColumns) { searchedFields = this.FileSchema.Where(f => f.Value.FieldType == typeof(string)).Select(f => $"[{f.Key}]"); }
            else { searchedFields = new string[] { columnName }.AsEnumerable(); }
            string searchFilter = string.Join(" OR ", searchedFields.Select(f =>
            {
                // An empty search looks for blank cells, NULL or '', and uses no parameters, which
                // is why the parameter block below is skipped for it.
                if (string.IsNullOrEmpty(searchString)) { return $"{f} IS NULL OR {f} = ''"; } //Search value is empty or blank

                string escapeChar = "";
                if (exactMatch)
                {
                    // Exact matches compare whole values, either as stored or after UPPER on both
                    // sides.
                    return matchCase ? $"{f} = @findValue" : $"UPPER({f}) = UPPER(@findValue)";
                }
                else if (SQLite_Database.LikeEscapeRequired(searchString, ref escapeChar))
                {
                    // The query text here follows LikeEscapeRequired while the bound values below
                    // come from FormatLikeFilter, so the two calls must agree on whether an escape
                    // character is used for this search text.
                    return $"{f} LIKE @findValue ESCAPE @escapeChar";
                }
                return $"{f} LIKE @findValue"; //UPPER not needed because case_sensitive_like pragma can be enabled to force case-sensitive LIKE queries
            }));
            // Keeps only the info columns this file has, in AdditionalInfoColumns order; when none
            // are present the string stays empty and no leading comma is added.
            string originalAdditionalColumns = string.Join(", ", this.FileSchema.Where(f => DatabaseVisualizer.AdditionalInfoColumns.Contains(f.Key))
                                                                                               .Select(f => f.Key)
                                                                                               .OrderBy(c => DatabaseVisualizer.AdditionalInfoColumns.IndexOf(c.Trim(new char[] { '[', ']' }))));
            if (!string.IsNullOrEmpty(originalAdditionalColumns)) { originalAdditionalColumns = $", {originalAdditionalColumns}"; }
            // RowNum and PageNum are computed in the inner query over all filtered rows before the
            // outer WHERE drops non-matches, so they give the row's place in the grid view; they
            // line up with UpdateDisplay's pages because both use the same sort string and
            // RowsPerPage. PageNum = ((RowNum - 1) / RowsPerPage) + 1 with integer division: at 50
            // per page, RowNum 50 is page 1 and RowNum 51 is page 2. MatchNum counts only the rows
            // kept.
            string sqlCmd = $"SELECT [{DatabaseHelper.RowIndexColumnName}], [RowNum], row_number() OVER () AS [MatchNum], [PageNum]{originalAdditionalColumns} " +
                $"FROM (SELECT I.[{DatabaseHelper.RowIndexColumnName}], F.[Has search value], row_number() OVER (ORDER BY {sortString}) AS [RowNum], ((row_number() OVER (ORDER BY {sortString}) - 1) / {this.RowsPerPage}) + 1 AS [PageNum]{originalAdditionalColumns} " +
                $"FROM [{DatabaseHelper.IsolatesTableName}] I " +
                $"LEFT JOIN (SELECT [{DatabaseHelper.RowIndexColumnName}], True AS [Has search value] FROM [{DatabaseHelper.IsolatesTableName}] WHERE {searchFilter}) F ON I.[{DatabaseHelper.RowIndexColumnName}] = F.[{DatabaseHelper.RowIndexColumnName}]" +
                $"{filterString} ORDER BY {sortString}" +
                $") WHERE [Has search value] = True";

            //Retrieve rows from database
            DataTable rows = new DataTable();
            using (SQLiteCommand cmd = new SQLiteCommand(sqlCmd, this.Connection))
            {
                //Add filter parameters
                DatabaseVisualizer.AddFilterParameters(new SQLiteCommand[] { cmd }, this.FieldTypeMap, this.TextFieldFilters, this.DateFieldFilters, this.BlankValue);

                string escapeChar = string.Empty;
                if (!string.IsNullOrEmpty(searchString))
                {
                    // Only LIKE searches are reformatted by FormatLikeFilter; an exact match binds
                    // the text as typed.
                    if (!exactMatch) { searchString = SQLite_Database.FormatLikeFilter(searchString, ref escapeChar); }
                    cmd.Parameters.AddWithValue("@findValue", searchString);
                    if (!string.IsNullOrEmpty(escapeChar)) { cmd.Parameters.AddWithValue("@escapeChar", escapeChar); }
                }
                
                using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(cmd)) { adapter.Fill(rows); }
            }

            //Revert case_sensitive_like pragma to default value
            if (matchCase && !exactMatch)
            {
                using (SQLiteCommand cmd = new SQLiteCommand("PRAGMA case_sensitive_like = false;", this.Connection)) { cmd.ExecuteNonQuery(); }
            }

            //Return resultant rowset
            e.Result = rows;
        }
        #endregion

        #region FINDALL-based replacements
        /// <summary>
        /// Starts replacements on ReplacementWorker for the given row indexes; the argument order
        /// must match the unpacking in PerformReplacements, and columnName is only read when
        /// updateInAllColumns is false.
        /// </summary>
        public void InvokePerformReplacements(string searchString, string replacement, bool matchCase, bool exactMatch, List<long> rowIndexes, bool updateInAllColumns, string columnName = null)
        {
            this.BackgroundOperationStarted?.Invoke();

            object[] args = new object[]
            {
                searchString,
                replacement,
                matchCase,
                exactMatch,
                rowIndexes,
                updateInAllColumns,
                columnName
            };

            this.ReplacementWorker.RunWorkerAsync(args);
        }

        /// <summary>
        /// Runs on ReplacementWorker. Reads the chosen rows in work units, computes each new value
        /// in C# with ReplaceValue, writes only the cells whose value changes, and returns the row
        /// indexes whose UPDATE touched exactly one row. Each work unit is committed in its own
        /// transaction, so units already committed stay written if a later one fails.
        /// </summary>
        private void PerformReplacements(object s, DoWorkEventArgs e)
        {
            //Sender object is not used to interact with user interface components

            //Obtain arguments
            HashSet<long> resultRows = new HashSet<long>(); //List of row indexes where a replacement operation was successfully performed
            object[] args = (object[])e.Argument;
            string searchString = (string)args[0];
            string replacement = (string)args[1];
            bool matchCase = (bool)args[2];
            bool exactMatch = (bool)args[3];
            List<long> rowIndexes = (List<long>)args[4];
            bool updateInAllColumns = (bool)args[5];
            string columnName = (string)args[6];

            //Since row indexes might result in a number of parameters larger than what SQLite allows per command, respective work units are broken up
            for (int i = 0, i_2 = (rowIndexes.Count / SQLite_Database.MaximumVariableLimit); i <= i_2; i++)
            {
                //Break up row indexes into work units matching SQLite's allowable parameter limit
                int workUnitSize = (i < (rowIndexes.Count / SQLite_Database.MaximumVariableLimit)) ? SQLite_Database.MaximumVariableLimit : (rowIndexes.Count % SQLite_Database.MaximumVariableLimit);
                // Units are full blocks of MaximumVariableLimit indexes followed by the remainder,
                // taken with Skip(i * limit). For example, with a limit of 1000 and 2500 indexes,
                // i runs from 0 to 2 and the units hold 1000, 1000 and 500 indexes.
                List<long> rowIndexGroup = rowIndexes.Skip(i * SQLite_Database.MaximumVariableLimit).Take(workUnitSize).ToList();
                // Each row index gets a placeholder named after its value, e.g. 42 becomes
                // @RowIndex42, and the loops below bind each one to its own value.
                string commaSepParameterNames = string.Join(", ", rowIndexGroup.Select(q => $"@RowIndex{q}"));

                //Each replacement operation is performed within a single transaction, with data processing occuring in the work unit.  This design was chosen to balance memory usage with performance
                using (SQLiteTransaction transaction = this.Connection.BeginTransaction())
                {
                    // All-columns mode checks every string column of each row and builds a per-row
                    // UPDATE listing only the columns that changed.
                    if (updateInAllColumns)
                    { //Replace/update values in all fields
                        IEnumerable<string> stringColumns = this.FileSchema.Where(c => c.Value.FieldType == typeof(string)).Select(c => c.Key);
                        string commaSepColumnNames = string.Join(", ", stringColumns.Select(q => $"[{q}]"));

                        using (SQLiteCommand dataSelectionCmd = new SQLiteCommand($"SELECT [{DatabaseHelper.RowIndexColumnName}], {commaSepColumnNames} FROM [{DatabaseHelper.IsolatesTableName}] WHERE [{DatabaseHelper.RowIndexColumnName}] IN ({commaSepParameterNames})", this.Connection))
                        {
                            //Add rowIndex dataSelectionParameters to parameter list
                            rowIndexGroup.ForEach(q => dataSelectionCmd.Parameters.AddWithValue($"@RowIndex{q}", q));

                            //Create update command
                            using (SQLiteCommand updateCmd = new SQLiteCommand())
                            {
                                updateCmd.Connection = this.Connection;
                                // The reader and the updates run on the same connection inside the
                                // same transaction; updateCmd is reused for every row with fresh
                                // text and parameters.
                                using (SQLiteDataReader rdr = dataSelectionCmd.ExecuteReader())
                                {
                                    while (rdr.Read())
                                    {
                                        long rowIndex = DatabaseHelper.NullSafeLong(rdr[DatabaseHelper.RowIndexColumnName]);

                                        //Add all replacement values and their column mapping to list for updating
                                        List<Tuple<string, string>> fieldsToUpdateValuePair = new List<Tuple<string, string>>();
                                        foreach (string fieldName in stringColumns)
                                        {
                                            //Check if any replacements value need to be made
                                            string originalValue = DatabaseHelper.NullSafeString(rdr[fieldName]);
                                            string result = string.Empty;
                                            if (DatabaseVisualizer.ReplaceValue(originalValue, searchString, replacement, matchCase, exactMatch, ref result))
                                            { //Record found a match for the given string.  Create update command if changes need to be committed
                                                // Rows where the replacement leaves the text
                                                // unchanged produce no UPDATE and are not reported,
                                                // e.g. a case-sensitive search for 'X' in 'abc'.
                                                if ((originalValue ?? "") != (result ?? ""))
                                                { fieldsToUpdateValuePair.Add(new Tuple<string, string>(fieldName, result)); }
                                            }
                                        }

                                        //If any updates were made, commit changes to table
                                        if (fieldsToUpdateValuePair.Count > 0)
                                        {
                                            // Each changed column is bound to a parameter named
                                            // after the column, e.g. [ColA] = @ColA.
                                            string updateStatement = string.Join(", ", fieldsToUpdateValuePair.Select(v => $"[{v.Item1}] = @{v.Item1}"));
                                            string updateCommand = $"UPDATE [{DatabaseHelper.IsolatesTableName}] SET {updateStatement} WHERE [{DatabaseHelper.RowIndexColumnName}] = @rowIndex";
                                            updateCmd.CommandText = updateCommand;
                                            updateCmd.Parameters.Clear();
                                            foreach (Tuple<string, string> pairObject in fieldsToUpdateValuePair)
                                            {updateCmd.Parameters.AddWithValue($"@{pairObject.Item1}", pairObject.Item2); }
                                            updateCmd.Parameters.AddWithValue("@rowIndex", rowIndex);
                                            // A row is counted only when the UPDATE affected
                                            // exactly one row; the HashSet keeps each index once
                                            // however many columns changed.
                                            if (updateCmd.ExecuteNonQuery() == 1) { resultRows.Add(rowIndex); }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    { //Replace/update values in only one field
                        // Single-column mode prepares one UPDATE with two typed parameters and
                        // only changes their values for each row.
                        using (SQLiteCommand dataSelectionCmd = new SQLiteCommand($"SELECT [{DatabaseHelper.RowIndexColumnName}], [{columnName}] FROM [{DatabaseHelper.IsolatesTableName}] WHERE [{DatabaseHelper.RowIndexColumnName}] IN ({commaSepParameterNames})", this.Connection))
                        {
                            //Add rowIndex dataSelectionParameters to parameter list
                            rowIndexGroup.ForEach(q => dataSelectionCmd.Parameters.AddWithValue($"@RowIndex{q}", q));

                            using (SQLiteCommand updateCmd = new SQLiteCommand($"UPDATE [{DatabaseHelper.IsolatesTableName}] SET [{columnName}] = @newValue WHERE [{DatabaseHelper.RowIndexColumnName}] = @rowIndex", this.Connection))
                            {
                                //Add update dataSelectionParameters to parameter list
                                updateCmd.Parameters.Add(new SQLiteParameter("@newValue", DbType.String));
                                updateCmd.Parameters.Add(new SQLiteParameter("@rowIndex", DbType.Int64));

                                using (SQLiteDataReader rdr = dataSelectionCmd.ExecuteReader())
                                {
                                    while (rdr.Read())
                                    {
                                        long rowIndex = DatabaseHelper.NullSafeLong(rdr[DatabaseHelper.RowIndexColumnName]);
                                        string originalValue = DatabaseHelper.NullSafeString(rdr[columnName]);
                                        string result = string.Empty;

                                        //Check if any replacements value need to be made
                                        if (DatabaseVisualizer.ReplaceValue(originalValue, searchString, replacement, matchCase, exactMatch, ref result))
                                        { //Record found a match for the given string.  Create update command if changes need to be committed
                                            if ((originalValue ?? "") != (result ?? ""))
                                            {
                                                updateCmd.Parameters[0].Value = result;
                                                updateCmd.Parameters[1].Value = rowIndex;
                                                if (updateCmd.ExecuteNonQuery() == 1) { resultRows.Add(rowIndex); }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //Commit changes
                    transaction.Commit();
                }
            }

            //Return result set to caller
            e.Result = resultRows;
        }
        /// <summary>
        /// Determines if a value needs to be replaced/updated as part of an update operation (e.g. for any given value, exact match is specified, however, the value does not fulfill the criteria)
        /// </summary>
        private static bool ReplaceValue(string originalValue, string searchString, string replacement, bool matchCase, bool exactMatch, ref string result)
        {
            // Returns false only when an exact match is asked for and the whole value differs;
            // otherwise it returns true with result set, which may equal the original when nothing
            // changes. Callers compare result with the original before writing.
            originalValue = DatabaseHelper.NullSafeString(originalValue);

            //Evaluate if value fulfills criteria of an exact match (if necessary)
            if (exactMatch)
            {
                // Case-sensitive exact matching uses plain string equality; otherwise
                // string.Compare with ignoreCase is used, so 'ESC' matches 'esc' only in the
                // second form.
                if (matchCase)
                {
                    if ((originalValue ?? "") != (searchString ?? "")) {return false; }
                }
                else
                {
                    if (string.Compare(originalValue, searchString, true) != 0) { return false; }
                }
            }

            // A blank search on a blank cell is the only case where a blank cell gets the
            // replacement; the method then reaches the final return true.
            if (string.IsNullOrEmpty(originalValue) && string.IsNullOrEmpty(searchString))
            { //A blank cell was to be updated with another blank cell (i.e. effectively removing this cell from any matched selection)
                result = replacement;
            }
            else if (string.IsNullOrEmpty(searchString))
            { //Find parameter is an empty string "" that would match any non-null string.  These types of searches will not result in any replacements
                // With a blank search and a non-blank cell, result stays the original, so the
                // caller writes nothing.
                result = originalValue;
                return true;
            }
            else if (matchCase)
            { //Find/replace operation is occuring in a case-sensitive manner.  Replace all instances of the search string with the replacement value
                // In exact-match mode the whole value equals the search text here, so the full
                // value is swapped; in contains mode every occurrence is replaced, e.g. 'ab-ab'
                // with 'ab' to 'x' gives 'x-x'.
                result = originalValue.Replace(searchString, replacement);
                return true;
            }
            else
            { //Obtain case-insensitive replacement.  Method used here as replacing directly is not culture-sensitive.  Use Regex.Escape to escape special characters in search string
                // Regex.Escape makes the search text literal, so characters such as '.' or '('
                // match only themselves, and IgnoreCase finds every casing: 'abcABC' with 'b' to
                // 'x' gives 'axcAxC'. Doubling '$' keeps the replacement literal, because '$'
                // starts a substitution in .NET replacement patterns.
                result = Regex.Replace(originalValue, Regex.Escape(searchString), replacement.Replace("$", "$$"), RegexOptions.IgnoreCase); //.Replace > $ > $$ avoids issue where $# (100), for cefazolin for example, causes .NET to crash
                return true;
            }
            return true;
        }
        /// <summary>
        /// Forwards the HashSet&lt;long&gt; of changed row indexes from PerformReplacements;
        /// nothing in this handler reloads the grid.
        /// </summary>
        private void ReplacementsCompleted(object s, RunWorkerCompletedEventArgs e)
        {
            //Invoke class event
            this.BackgroundOperationCompleted?.Invoke(e.Result);
        }
        #endregion

        #region Datagridview displaying functionality
        /// <summary>
        /// newPageIndex is compared with the 0-based PageIndex. When the row is on another page,
        /// that page is loaded and DisplayUpdateCompleted selects the row once the new rows are
        /// bound.
        /// </summary>
        internal void SelectRow(int newPageIndex, long rowIndex)
        {
            if (newPageIndex != this.PageIndex)
            { //Row being selected is on a different page
                this.PageIndex = newPageIndex;
                this.InvokeDisplayUpdate(rowIndex);
            }
            else
            { //Row being selected is on the same page
                this.VisualizerDataGrid.ClearSelection();
                // The row must be on the page currently bound: Rows.Find looks it up through the
                // primary key set in UpdateDisplay, and IndexOf gives its grid position because
                // the grid shows the table rows in their stored order.
                int itemIndex = ((DataTable)this.VisualizerDataGrid.DataSource).Rows.IndexOf(((DataTable)this.VisualizerDataGrid.DataSource).Rows.Find(rowIndex));
                this.VisualizerDataGrid.Rows[itemIndex].Selected = true;
            }
        }
        /// <summary>
        /// Builds the ORDER BY list from Sorting in insertion order and always ends with the row
        /// index column ascending. E.g. Sorting [(A, DESC)] gives '[A] DESC' followed by the row
        /// index column ASC, each prefixed with 'I.' when an alias is passed. The final key makes
        /// the order total, so LIMIT/OFFSET pages and the find-all page numbers agree on where
        /// every row falls.
        /// </summary>
        private string GenerateSortString(string tableAlias = "")
        {
            return string.Join(", ", Sorting.Where(s => (s.Item2 ?? "") != SortOptions.NotSorted)                //Create sort statements for each sorted column
                                          .Concat(new[] { new Tuple<string, string>(DatabaseHelper.RowIndexColumnName, "ASC")}) //Add insurance sort causing result set to be sorted the same across different page transitions
                                          .Select(s => string.IsNullOrEmpty(tableAlias) ? $"[{s.Item1}] {s.Item2}" : $"{tableAlias}.[{s.Item1}] {s.Item2}"));
        }
        /// <summary>
        /// Builds the WHERE clause text, with a leading space, from all active filters: enumerated
        /// lists become IN tests, manual lists become OR-joined UPPER LIKE tests, and date pairs
        /// become range tests, all ANDed across columns. Only placeholders are written;
        /// AddFilterParameters must be called with the same maps and excludedColumnName so every
        /// placeholder gets a value.
        /// </summary>
        private static string GenerateFilterString(Dictionary<string, FilterFieldTypes> fieldTypeMap, Dictionary<string, List<string>> textFieldFilters, Dictionary<string, Tuple<DateTime, DateTime>> dateFieldFilters, string blankValue, string excludedColumnName = null)
        {
            string enumeratedFilters = string.Join(" AND ", textFieldFilters.Where(f => (fieldTypeMap[f.Key] == FilterFieldTypes.EnumeratedList) && //Create filter statement for all text fields using filter type of EnumeratedList
                                                                                         (f.Value != null) &&
                                                                                         (string.IsNullOrEmpty(excludedColumnName) || ((f.Key ?? "") != (excludedColumnName ?? "")))) //Remove any column from processing that is to be excluded from query results (if defined)
                                                                                       .Select(f =>
                                                                                       { //INFO: Filter uses parameterized IN queries.  SQLite 'IN' doesn't support array syntax, but rather uses a comma separated list surrounded by parentheses.  As a result, a parameter is created for each element of the set
                                                                                           // Placeholders use each entry's index in the
                                                                                           // original list and skip the blank marker, so column
                                                                                           // X with ['a', blank, 'b'] gives (COALESCE([X], '')
                                                                                           // = '' OR [X] IN (@X_0, @X_2)); AddFilterParameters
                                                                                           // skips the same index, keeping the names in step.
                                                                                           List<string> filterParameters = new List<string>();
                                                                                           bool containsBlankValue = false;
                                                                                           for (int i = 0; i <= (f.Value.Count - 1); i++)
                                                                                           {
                                                                                               if ((f.Value[i] ?? "") == (blankValue ?? ""))
                                                                                               { //Enumerated filter option specifies that blank cells should be included in the results.  Add 'Is null' filter to filter cells with null value
                                                                                                   containsBlankValue = true;
                                                                                                   continue; //Skip item, no need to add parameter
                                                                                               }
                                                                                               filterParameters.Add($"@{f.Key}_{i}");
                                                                                           }

                                                                                           if (containsBlankValue) { return $"(COALESCE([{f.Key}], '') = '' OR [{f.Key}] IN ({string.Join(", ", filterParameters)}))"; }
                                                                                           return $"[{f.Key}] IN ({string.Join(", ", filterParameters)})";
                                                                                       }));

            string manualFilters = string.Join(" AND ", textFieldFilters.Where(f => (fieldTypeMap[f.Key] == FilterFieldTypes.ManualSearchOnly) && //Create filter statement for all text fields using filter type of ManualSearchOnly
                                                                                    (f.Value != null) &&
                                                                                    (string.IsNullOrEmpty(excludedColumnName) || ((f.Key ?? "") != (excludedColumnName ?? "")))) //Remove any column from processing that is to be excluded from query results (if defined)
                                                                                   .Select(f =>
                                                                                   { //'UPPER' uses a parameterized LIKE filter.  '%' is added as prefix and suffix to create a 'contains' filter to allow any string matching the filter
                                                                                       // Manual entries become @X_M_i, plus an @X_M_i_ESC
                                                                                       // placeholder when LikeEscapeRequired reports an
                                                                                       // escape character. A column's alternatives are ORed
                                                                                       // and wrapped in parentheses by the final Select so
                                                                                       // they bind tighter than the AND between columns,
                                                                                       // e.g. ['ab', blank] gives (UPPER([X]) LIKE @X_M_0
                                                                                       // OR COALESCE([X], '') = '').
                                                                                       List<Tuple<string, string>> nonBlankFilters = new List<Tuple<string, string>>();
                                                                                       bool containsBlankFilter = false;
                                                                                       for (int i = 0; i <= (f.Value.Count - 1); i++)
                                                                                       {
                                                                                           if ((f.Value[i] ?? "") == (blankValue ?? ""))
                                                                                           { //Manual search specifies if field is to be filtered for cells with index value.  Add 'Is null' filter to filter cells with null value
                                                                                               containsBlankFilter = true;
                                                                                               continue; //Skip item, no need to add parameter
                                                                                           }

                                                                                           string escapeCharParameterName = string.Empty;
                                                                                           string escapeChar = "";
                                                                                           if (SQLite_Database.LikeEscapeRequired(f.Value[i], ref escapeChar))
                                                                                           {
                                                                                               escapeCharParameterName = $"@{f.Key}_M_{i}_ESC";
                                                                                           }
                                                                                           
                                                                                           nonBlankFilters.Add(new Tuple<string, string>($"@{f.Key}_M_{i}", escapeCharParameterName));
                                                                                       }

                                                                                       if (containsBlankFilter)
                                                                                       {
                                                                                           return string.Join(" OR ", nonBlankFilters.Select(p =>
                                                                                           { //Filter column for values containing the search parameters or that are blank
                                                                                               if (string.IsNullOrEmpty(p.Item2))
                                                                                               { return $"UPPER([{f.Key}]) LIKE {p.Item1}"; } //No LIKE escape character required (either evaluated to false due to no required characters or case_sensitive_like was set to true to allow case-insensitive filtering)
                                                                                               else
                                                                                               { return $"UPPER([{f.Key}]) LIKE {p.Item1} ESCAPE {p.Item2}"; }
                                                                                           }).Concat(new[] { $"COALESCE([{f.Key}], '') = ''" }));
                                                                                       }

                                                                                       return string.Join(" OR ", nonBlankFilters.Select(p =>
                                                                                       { //Filter column for values containing the search parameters
                                                                                           if (string.IsNullOrEmpty(p.Item2))
                                                                                           { return $"UPPER([{f.Key}]) LIKE {p.Item1}"; } //No LIKE escape character required (either evaluated to false due to no required characters or case_sensitive_like was set to true to allow case-insensitive filtering)
                                                                                           else
                                                                                           { return $"UPPER([{f.Key}]) LIKE {p.Item1} ESCAPE {p.Item2}"; }
                                                                                       }));
                                                                                   }).Select(searchString => $"({searchString})"));

            // A date filter is active when either bound is set. The end test is strict because
            // AddFilterParameters binds the end date plus one day, so rows on the end date itself
            // are kept: start S and end E give [X] >= S AND [X] < E + 1 day.
            string dateFilters = string.Join(" AND ", dateFieldFilters.Where(f => (f.Value.Item1 != DateTime.MinValue) || (f.Value.Item2 != DateTime.MinValue)) //Create filter statement for all date fields with a non-default filter value
                                                                      .Select(f =>
                                                                      {
                                                                          string result = string.Empty;
                                                                          if (f.Value.Item1 != DateTime.MinValue) { result = $"[{f.Key}] >= @{f.Key}_Start"; }
                                                                          if (f.Value.Item2 != DateTime.MinValue)
                                                                          {
                                                                              if (!string.IsNullOrEmpty(result)) { result += " AND "; }
                                                                              result += $"[{f.Key}] < @{f.Key}_End";
                                                                          }

                                                                          return result;
                                                                      }));

            // Empty parts are dropped before joining, so e.g. only a start date gives ' WHERE [X]
            // >= @X_Start' with no stray AND.
            string combinedFilters = string.Join(" AND ", new[] { enumeratedFilters, manualFilters, dateFilters }.Where(s => !string.IsNullOrEmpty(s))); //Combine all eligible filters into a single WHERE clause
            if (string.IsNullOrEmpty(combinedFilters)) { return string.Empty; } //No filters to employ

            return $" WHERE {combinedFilters}";
        }
        /// <summary>
        /// Adds values for the placeholders GenerateFilterString wrote, to every command in the
        /// array, so the count and page queries in UpdateDisplay share one filter. It walks the
        /// same filters, skips blank-marker entries at the same indexes, and must receive the same
        /// excludedColumnName.
        /// </summary>
        private static void AddFilterParameters(SQLiteCommand[] commands, Dictionary<string, FilterFieldTypes> fieldTypeMap, Dictionary<string, List<string>> textFieldFilters, Dictionary<string, Tuple<DateTime, DateTime>> dateFieldFilters, string blankValue, string excludedColumnName = default)
        {
            foreach (KeyValuePair<string, List<string>> filterField in textFieldFilters.Where(f => (fieldTypeMap[f.Key] == FilterFieldTypes.EnumeratedList) && //Create filter statement for all text fields using filter type of EnumeratedList
                                                                                                   (f.Value != null) &&
                                                                                                   (string.IsNullOrEmpty(excludedColumnName) || ((f.Key ?? "") != (excludedColumnName ?? ""))))) //Remove any column from processing that is to be excluded from query results (if defined))
            {
                for (int i = 0; i <= (filterField.Value.Count - 1); i++)
                {
                    if ((filterField.Value[i] ?? "") != (blankValue ?? ""))
                    {
                        foreach (SQLiteCommand cmd in commands) { cmd.Parameters.AddWithValue($"@{filterField.Key}_{i}", filterField.Value[i]); }
                    }
                }
            }
            foreach (KeyValuePair<string, List<string>> filterField in textFieldFilters.Where(f => (fieldTypeMap[f.Key] == FilterFieldTypes.ManualSearchOnly) && //Create filter statement for all manual-only filter (text-field) fields
                                                                                                   (f.Value != null) &&
                                                                                                   (string.IsNullOrEmpty(excludedColumnName) || ((f.Key ?? "") != (excludedColumnName ?? "")))))               //Remove any column from processing that is to be excluded from query results (if defined))
            {
                for (int i = 0; i <= (filterField.Value.Count - 1); i++)
                {
                    if ((filterField.Value[i] ?? "") != (blankValue ?? ""))
                    {
                        foreach (SQLiteCommand cmd in commands)
                        { //UPPER statement applied since LIKE queries for some reason still prompt a case-insensitive search even with COLLATE BINARY applied
                            string escapeChar = string.Empty;
                            // The search text is upper-cased before formatting so it matches the
                            // UPPER([X]) side of the LIKE; the escape parameter is only added when
                            // FormatLikeFilter returns one, which must agree with the ESC
                            // placeholder decision in GenerateFilterString.
                            string escapedFilterString = SQLite_Database.FormatLikeFilter(filterField.Value[i].ToUpper(), ref escapeChar);
                            cmd.Parameters.AddWithValue($"@{filterField.Key}_M_{i}", escapedFilterString);
                            if (!string.IsNullOrEmpty(escapeChar)) { cmd.Parameters.AddWithValue($"@{filterField.Key}_M_{i}_ESC", escapeChar); }
                        }
                    }
                }
            }
            foreach (KeyValuePair<string, Tuple<DateTime, DateTime>> filterField in dateFieldFilters.Where(f => (f.Value.Item1 != DateTime.MinValue) || (f.Value.Item2 != DateTime.MinValue))) //Create filter statement for all date fields with a non-default filter value
            {
                if (filterField.Value.Item1 != DateTime.MinValue)
                {
                    foreach (SQLiteCommand cmd in commands) { cmd.Parameters.AddWithValue($"@{filterField.Key}_Start", filterField.Value.Item1); }
                }

                if (filterField.Value.Item2 != DateTime.MinValue)
                {
                    foreach (SQLiteCommand cmd in commands) { cmd.Parameters.AddWithValue($"@{filterField.Key}_End", (filterField.Value.Item2).AddDays(1)); } //Add a day to end range as part of query
                }
            }
        }
        /// <summary>
        /// Lists the column's distinct values under every other active filter but not its own, so
        /// unchecked values can be checked again. E.g. with column A filtered to one value and
        /// column B to one value, opening A lists every A value found among rows matching the B
        /// filter.
        /// </summary>
        private List<string> GetDistinctValues(string columnName)
        {
            List<string> result = new List<string>();
            string filterString = DatabaseVisualizer.GenerateFilterString(this.FieldTypeMap, this.TextFieldFilters, this.DateFieldFilters, this.BlankValue, columnName);

            using (SQLiteCommand cmd = new SQLiteCommand($"SELECT DISTINCT [{columnName}] FROM [{DatabaseHelper.IsolatesTableName}]{filterString} ORDER BY [{columnName}] ASC", this.Connection))
            {
                //Add filter parameters
                DatabaseVisualizer.AddFilterParameters(new[] { cmd }, this.FieldTypeMap, this.TextFieldFilters, this.DateFieldFilters, this.BlankValue, columnName);

                //Retrieve distinct values from filtered view
                using (SQLiteDataReader rdr = cmd.ExecuteReader())
                {
                    while (rdr.Read()) { result.Add(DatabaseHelper.NullSafeString(rdr[columnName])); }
                }
            }

            return result;
        }
        /// <summary>
        /// Describes each shown data column to the find-and-replace dialog as (header text, column
        /// name, schema type), skipping the hidden row index and the display number column, and
        /// passes this visualizer in. Before the grid is first bound the list is empty. After the
        /// modal dialog closes, its search text is kept in LastSearchString and offered the next
        /// time it opens.
        /// </summary>
        private void LoadFindAndReplace(bool findMode)
        {
            //Create field map (used to create <column value/column name> pairs)
            List<Tuple<string, string, Type>> columnHeaderNameTypePair = new List<Tuple<string, string, Type>>();
            for (int i = 0; i <= (this.VisualizerDataGrid.ColumnCount - 1); i++)
            {
                string columnName = this.VisualizerDataGrid.Columns[i].Name;
                if ((columnName ?? "") == (DatabaseHelper.RowIndexColumnName ?? "")) { continue; } //Do nothing - skip row index (ID) column
                if ((columnName ?? "") == (DatabaseVisualizer.TableDisplayIndexColumnName ?? "")) { continue; } //Do nothing - skip row number display column
                columnHeaderNameTypePair.Add(new Tuple<string, string, Type>(this.VisualizerDataGrid.Columns[i].HeaderText, this.VisualizerDataGrid.Columns[i].Name, this.FileSchema.Find(f =>(f.Key ?? "") == (columnName ?? "")).Value.FieldType));
            }

            //Create find and replace dialog box
            using (FindAndReplace form = new FindAndReplace(findMode, this, columnHeaderNameTypePair, this.LastSearchString))
            {
                FormHelper.ShowModalChild(this, form);
                //Retrieve search string that the user was seeking
                this.LastSearchString = form.RetrieveFormOptions();
            }
        }
        #endregion

        #region Background UI updating operations
        /// <summary>
        /// Entry point for every grid reload. Locks the controls, raises BackgroundOperationStarted
        /// and hands the UI culture and the row to select (-1 for none) to DisplayWorker; a call
        /// while DisplayWorker is busy returns without doing anything.
        /// </summary>
        public void InvokeDisplayUpdate(long selectRowIndex = -1)
        {
            if (!this.DisplayWorker.IsBusy)
            {
                this.LockUI(true); //Lock UI so that the user cannot interact with the UI while the worker is processing
                this.BackgroundOperationStarted?.Invoke(); //Invoke class event

                //Commence grid update on background thread
                object[] args = new object[2] { Application.CurrentCulture, selectRowIndex };
                this.DisplayWorker.RunWorkerAsync(args);
            }
        }
        /// <summary>
        /// Runs on DisplayWorker. Reads the filter, sort and paging state, counts the filtered
        /// rows, sets AvailablePages, raises PageNumberUpdated and fills a new DataTable with one
        /// page; binding is left to DisplayUpdateCompleted on the UI thread.
        /// </summary>
        private void UpdateDisplay(object s, DoWorkEventArgs e)
        {
            //Sender object is not used to interact with user interface components

            //Cast argument values
            object[] arguments = (object[])e.Argument;

            //Specify thread culture and UI culture
            Thread.CurrentThread.CurrentCulture = (CultureInfo)arguments[0];
            // The UI culture is copied so resource captions and formatting done on this thread
            // match the rest of the form.
            Thread.CurrentThread.CurrentUICulture = (CultureInfo)arguments[0];

            //Create portions of query
            string commaSepFieldNames = string.Join(", ", this.FileSchema.Select(f => $"[{f.Key}]"));
            string sortString = this.GenerateSortString();
            string filterString = DatabaseVisualizer.GenerateFilterString(this.FieldTypeMap, this.TextFieldFilters, this.DateFieldFilters, this.BlankValue);

            //Assemble command to retrieve rows matching conditions and command to count the number of rows resulting from the filter
            string cmdTableSelect = $"SELECT row_number() OVER (ORDER BY {sortString}) AS [{DatabaseVisualizer.TableDisplayIndexColumnName}], {commaSepFieldNames} FROM [{DatabaseHelper.IsolatesTableName}]{filterString} ORDER BY {sortString} LIMIT {this.RowsPerPage} OFFSET {this.PageIndex * this.RowsPerPage}";
            // The page query numbers rows with the same ORDER BY before LIMIT/OFFSET, so the
            // number column keeps counting across pages: at 50 rows per page, page index 2 uses
            // OFFSET 100 and its first row shows 101. The count query uses the same WHERE text and
            // parameters so the total matches.
            string cmdRowCount = $"SELECT COUNT(1) FROM [{DatabaseHelper.IsolatesTableName}]{filterString}";
            
            //Obtain preliminary database values
            this.RowCountCmd.CommandText = cmdRowCount;
            // Both commands are reused, so old parameters are cleared before the current filter's
            // values are added.
            this.RowCountCmd.Parameters.Clear();
            this.TableSelectCmd.CommandText = cmdTableSelect;
            this.TableSelectCmd.Parameters.Clear();

            DatabaseVisualizer.AddFilterParameters(new[] { this.RowCountCmd, this.TableSelectCmd }, this.FieldTypeMap, this.TextFieldFilters, this.DateFieldFilters, this.BlankValue);

            long totalRows = DatabaseHelper.NullSafeLong(this.RowCountCmd.ExecuteScalar());
            // Pages are the whole quotient plus one when rows are left over: 230 rows at 50 per
            // page give 4 + 1 = 5 pages, while 200 rows give exactly 4.
            this.AvailablePages = Convert.ToInt32((totalRows / this.RowsPerPage) + DatabaseHelper.NullSafeInt((totalRows % this.RowsPerPage) != 0 ? 1 : 0, -1));

            //Invoke label update
            this.PageNumberUpdated?.Invoke($"{Resources.Rows} {(this.PageIndex * this.RowsPerPage) + 1}-{Math.Min(((this.PageIndex + 1) * this.RowsPerPage), totalRows)} / {totalRows}     {Resources.Page} {this.PageIndex + 1} / {this.AvailablePages}"); //DataGridView events are invoked on below thread

            //Update main datagridview data source
            DataTable result = new DataTable();
            // Fill runs TableSelectCmd through the adapter created in InitialSetup, with the text
            // and parameters just set.
            this.TableSelectDataAdapter.Fill(result);
            // The row index column becomes the primary key so Rows.Find can locate a row for
            // selection and Merge in DisplayUpdateCompleted matches rows by it.
            result.PrimaryKey = new[] { result.Columns[DatabaseHelper.RowIndexColumnName] };

            //Send required information to other thread to process
            e.Result = new object[2] { arguments[1], result };
        }
        /// <summary>
        /// Runs on the UI thread. The first non-empty result is bound directly and the columns are
        /// set up once; later results are copied into the already-bound table so the grid keeps its
        /// columns, widths and header styles. Then sort glyphs and filter header colours are
        /// refreshed, the requested row is selected and the controls are unlocked.
        /// </summary>
        private void DisplayUpdateCompleted(object s, RunWorkerCompletedEventArgs e)
        {
            //Sender object is not used to interact with user interface components

            //Cast return values
            object[] args = (object[])e.Result;
            DataTable result = (DataTable)args[1];

            if (this.VisualizerDataGrid.DataSource == null)
            { //Datagridview has not yet been bound
                // An empty first result leaves the grid unbound and Initialized false, so the next
                // non-empty update still takes this path.
                if (result.Rows.Count > 0)
                { //Only bind results to datagridview if there are results to bind
                    this.VisualizerDataGrid.DataSource = result;

                    //Hide row index column
                    this.VisualizerDataGrid.Columns[DatabaseHelper.RowIndexColumnName].Visible = false;

                    //Mark visualizer as initalized
                    this.Initialized = true;

                    //Size the dynamic columns automatically (insurance)
                    int paddingAmount = Convert.ToInt32(this.CreateGraphics().MeasureString(new string('W', 1), this.Font).Width * 2.3);  //Width of a character for marginal-spacing between columns
                    // Widths are measured in the form's font from runs of 'W': padding is 2.3
                    // times one W, and a column is at least three W wide and at most thirty-six.
                    int minColumnWidth = Convert.ToInt32(this.CreateGraphics().MeasureString(new string('W', 3), this.Font).Width);         //Minimum size for a column
                    int maxColumnWidth = Convert.ToInt32(this.CreateGraphics().MeasureString(new string('W', 36), this.Font).Width);        //Arbitrary maximum size for a column

                    foreach (DataGridViewColumn column in this.VisualizerDataGrid.Columns)
                    {
                        //Translate column text
                        if ((this.DataFieldDescriptions != null) && this.DataFieldDescriptions.ContainsKey(column.Name)) { column.HeaderText = DynamicTranslator.DataField(this.DataFieldDescriptions[column.Name]); }

                        if ((column.Name ?? "") == (DatabaseVisualizer.TableDisplayIndexColumnName ?? ""))
                        { //Add-in column for displaying sequential row indexes
                            column.SortMode = DataGridViewColumnSortMode.NotSortable;
                            column.HeaderText = Resources.RowNumber;
                            column.Width = Convert.ToInt32(this.CreateGraphics().MeasureString(column.HeaderText, this.Font).Width) + paddingAmount; //Field/column name width
                        }
                        else
                        { //Remaining columns
                            // Programmatic sort mode stops the grid from sorting rows itself on a
                            // header click, leaving the click to open the filter dialog; the
                            // glyphs are set by hand after each update.
                            column.SortMode = DataGridViewColumnSortMode.Programmatic;
                            int finalWidth = Convert.ToInt32(this.CreateGraphics().MeasureString(column.HeaderText, this.Font).Width); //Column header text length

                            Type columnType = this.FileSchema.Find(f => (f.Key ?? "") == (column.Name ?? "")).Value.FieldType;
                            int columnWidth;
                            // Dates, booleans and antibiotic columns get a fixed width; other
                            // columns take the widest cell text on the first loaded page.
                            if (columnType == typeof(DateTime))
                            { columnWidth = Convert.ToInt32(this.CreateGraphics().MeasureString("0000/00/00", this.Font).Width); }
                            else if (columnType == typeof(bool))
                            { columnWidth = Convert.ToInt32(this.CreateGraphics().MeasureString(new string('W', 8), this.Font).Width); }
                            else if (Misc.IsAntibioticField(column.Name))
                            { columnWidth = Convert.ToInt32(this.CreateGraphics().MeasureString(new string('W', 4), this.Font).Width); }
                            else
                            { //Evaluate all filled row values and their size, use longest value found
                                int maxRowValue = 0;
                                for (int i = 0, loopTo = this.VisualizerDataGrid.RowCount - 1; i <= loopTo; i++)
                                { maxRowValue = Math.Max(maxRowValue, Convert.ToInt32(this.CreateGraphics().MeasureString(DatabaseHelper.NullSafeString(this.VisualizerDataGrid.Rows[i].Cells[column.Name].Value), this.Font).Width)); }
                                columnWidth = Convert.ToInt32(maxRowValue);
                            }

                            //Set precision of decimal values (if necessary)
                            if (this.FileSchema.Find(f => (f.Key ?? "") == (column.Name ?? "")).Value.DecimalScale > 0) { column.DefaultCellStyle.Format = $"0.{new string('#', Convert.ToInt32(this.FileSchema.Find(f => (f.Key ?? "") == (column.Name ?? "")).Value.DecimalScale))}"; }

                            //Calculate column width
                            columnWidth = Math.Max(finalWidth, columnWidth);
                            // The final width is the larger of header and content, plus padding,
                            // clamped to the limits; e.g. a 40 px header, 120 px content and 20 px
                            // padding give 140 px, kept if it lies between the minimum and
                            // maximum.
                            columnWidth += paddingAmount;
                            columnWidth = Math.Max(minColumnWidth, columnWidth);
                            columnWidth = Math.Min(maxColumnWidth, columnWidth);
                            column.Width = columnWidth;
                        }
                    }

                    //Bold column headers
                    this.VisualizerDataGrid.ColumnHeadersDefaultCellStyle.Font = new Font(this.VisualizerDataGrid.ColumnHeadersDefaultCellStyle.Font, FontStyle.Bold);
                }
            }
            else
            { //Datagridview has already been bound to a datatable, append-and-clear new result set
                ((DataTable)this.VisualizerDataGrid.DataSource).Rows.Clear();
                // Rows.Clear followed by Merge refills the bound table in place; with the old rows
                // gone, Merge only adds the new page's rows, and AcceptChanges then marks them
                // unchanged.
                if (result.Rows.Count > 0) { ((DataTable)this.VisualizerDataGrid.DataSource).Merge(result); }
                ((DataTable)this.VisualizerDataGrid.DataSource).AcceptChanges();
            }

            //Post-processing - post-UpdateModified values only if visualizer has been initialized
            if (this.Initialized)
            {
                //Set sort/filter satus of columns
                foreach (DataGridViewColumn column in this.VisualizerDataGrid.Columns) { column.HeaderCell.SortGlyphDirection = SortOrder.None; } //Clear glyphs of columns no longer sorted (e.g. after a reset)
                foreach (Tuple<string, string> entry in this.Sorting.Where(v => (v.Item2 ?? "") != (DatabaseVisualizer.SortOptions.NotSorted ?? "")))
                {
                    // Columns in Sorting with ASC or DESC get the matching header glyph.
                    switch (entry.Item2 ?? "")
                    {
                        case DatabaseVisualizer.SortOptions.Ascending:
                            this.VisualizerDataGrid.Columns[entry.Item1].HeaderCell.SortGlyphDirection = SortOrder.Ascending;
                            break;
                        case DatabaseVisualizer.SortOptions.Descending:
                            this.VisualizerDataGrid.Columns[entry.Item1].HeaderCell.SortGlyphDirection = SortOrder.Descending;
                            break;
                    }
                }
                foreach (KeyValuePair<string, List<string>> filter in this.TextFieldFilters)
                {
                    // A column counts as filtered when its text list is non-null; its header turns
                    // ControlDark, and unfiltered headers go back to ControlLight. The colour is
                    // only assigned when it differs.
                    if (((this.FieldTypeMap[filter.Key] == FilterFieldTypes.EnumeratedList) && (filter.Value != null)) ||
                        ((this.FieldTypeMap[filter.Key] == FilterFieldTypes.ManualSearchOnly) && (filter.Value != null)))
                    {
                        if (this.VisualizerDataGrid.Columns[filter.Key].HeaderCell.Style.BackColor != SystemColors.ControlDark)
                        {
                            this.VisualizerDataGrid.Columns[filter.Key].HeaderCell.Style.BackColor = SystemColors.ControlDark;
                        }
                    }
                    else
                    {
                        if (this.VisualizerDataGrid.Columns[filter.Key].HeaderCell.Style.BackColor != SystemColors.ControlLight)
                        {
                            this.VisualizerDataGrid.Columns[filter.Key].HeaderCell.Style.BackColor = SystemColors.ControlLight;
                        }
                    }
                }
                foreach (KeyValuePair<string, Tuple<DateTime, DateTime>> item in this.DateFieldFilters)
                {
                    // Date columns use the same colours, with a set start or end bound meaning the
                    // column is filtered.
                    if ((item.Value.Item1 != DateTime.MinValue) || (item.Value.Item2 != DateTime.MinValue))
                    {
                        if (this.VisualizerDataGrid.Columns[item.Key].HeaderCell.Style.BackColor != SystemColors.ControlDark)
                        {
                            this.VisualizerDataGrid.Columns[item.Key].HeaderCell.Style.BackColor = SystemColors.ControlDark;
                        }
                    }
                    else
                    {
                        if (this.VisualizerDataGrid.Columns[item.Key].HeaderCell.Style.BackColor != SystemColors.ControlLight)
                        {
                            this.VisualizerDataGrid.Columns[item.Key].HeaderCell.Style.BackColor = SystemColors.ControlLight;
                        }
                    }
                }

                //Select previously-focused row (if required)
                long selectRowIndex = (long)args[0];
                // -1 means no row was requested. IndexOf returns -1 when the row is not on the
                // loaded page, and then nothing is selected.
                if (selectRowIndex != -1)
                {
                    this.VisualizerDataGrid.ClearSelection();
                    int itemIndex = ((DataTable)this.VisualizerDataGrid.DataSource).Rows.IndexOf(((DataTable)this.VisualizerDataGrid.DataSource).Rows.Find(selectRowIndex));
                    if (itemIndex != -1) { this.VisualizerDataGrid.Rows[itemIndex].Selected = true; }
                }
            }

            //Unlock user interface, invoke class event
            this.LockUI(false);
            // The null result tells listeners this completion came from a grid refresh, not from a
            // search or a replacement.
            this.BackgroundOperationCompleted?.Invoke(null);
        }
        #endregion

        #region General support functions
        /// <summary>
        /// Locks/unlocks all user interface controls while a background operation is being performed
        /// </summary>
        private void LockUI(bool @lock)
        {
            //Change cursor
            this.UI_Locked = @lock;
            // UI_Locked is set before the controls change because EnableDisableResetTableButton,
            // called from the loop below, reads it.
            if (@lock) { this.Cursor = Cursors.WaitCursor; }
            else { this.Cursor = Cursors.Arrow; }

            //Lock/unlock child controls
            bool lockDatagridView = !this.Initialized && @lock;
            // Before the first bind, locking hides the grid and unlocking shows it; once
            // Initialized, the grid stays visible and is only disabled along with the other
            // controls.
            if (this.VisualizerDataGrid.Visible == lockDatagridView) { this.VisualizerDataGrid.Visible = !lockDatagridView; } //Hide datagridview grid (shows background UI) if the datagrid should be locked, but has not completed initialization.  Cannot simply disable datagridview because the grid will still cover the Find-on-page results

            foreach (Control control in this.LockableControls)
            {
                // When unlocking, the Reset button is enabled only if a sort or filter is active,
                // while every other control is enabled.
                if (@lock) { control.Enabled = false; }
                else if (control == ResetTableButton) { this.EnableDisableResetTableButton(); } //Enable/disable Reset table button depending on filter status
                else { control.Enabled = !@lock; }
            }
        }
        private void EnableDisableResetTableButton()
        {
            // The button is usable only while unlocked and when Sorting has any entry, a text
            // filter list is non-null, or a date bound is set.
            this.ResetTableButton.Enabled = !this.UI_Locked && (
                (this.Sorting.Count > 0) || //Check if sorting filters have been applied
                this.TextFieldFilters.Any(f => f.Value != null) || //Check if text-field filters have been applied
                this.DateFieldFilters.Any(f => (f.Value.Item1 != DateTime.MinValue) || (f.Value.Item2 != DateTime.MinValue)) //Check if date-field filters have been applied
                );
        }
        #endregion
    }
}
