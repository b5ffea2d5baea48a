/*
 * Lets the user map one or more local organism codes to a single standard organism, picked from a
 * filterable grid, and set resistance flags that fit that organism. The constructor builds two
 * DataTables: a local-code table whose rows all receive the chosen code and name, and an organism
 * table bound to a searchable grid. Typing in the search box hides rows that don't match.
 * Selecting a row copies its code and name into every local-code row, briefly highlights them with
 * a timer, and enables only the flag combo boxes that fit that organism. Picking a positive or
 * negative flag adds a field to the import field array and saves the configuration at once; the
 * caller reads everything back through RetrieveResults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TorroTec.TorroTec_Resources;
using static TorroTec.BacLinkConfigurationLibrary;

namespace TorroTec
{
    /// <summary>
    /// The caller is expected to construct the dialog, show it and, after DialogResult.OK, read the
    /// match through RetrieveResults.
    /// </summary>
    public class BacLinkDefineOrganismCode : FormTemplate
    {
        /// <summary>
        /// Locked around the filter loop in SearchTextBox_TextChanged while _blockRowUpdates is
        /// raised.
        /// </summary>
        private readonly object _syncObject = new object();

        /// <summary>
        /// Expects localOrganismCodes to hold at least one code and no duplicates, since the local
        /// table keys on the code and OnLoadSetup reads row 0; the field array may later be
        /// replaced by AddFieldToConfiguration.
        /// </summary>
        public BacLinkDefineOrganismCode(List<string> localOrganismCodes, Type_BacLinkConfiguration bacLinkConfig_,
            Type_StandardFields fieldNumbers_, Type_Organism[] calnevioOrganisms_, Type_ImportExportFields[] baclinkFields_, Criteria[] bacLinkCriteria_,
            Type_ImportAntibioticFields[] importFileDrugs_)
        {
            // Created before InitializeComponent with a 100 ms interval; its Tick handler is
            // attached in OnLoadSetup, so a new match stays highlighted for about one tick before
            // ResetMatchedCodeStyle stops the timer.
            _backgroundColorTimer = new Timer { Interval = 100 };
            InitializeComponent();

            _bacLinkConfig = bacLinkConfig_;
            ValidEntriesFile = _bacLinkConfig.ConfigurationFilePath + _bacLinkConfig.ConfigurationFileName;
            _fieldNumbers = fieldNumbers_;
            // Appends the ignore entry after the given organisms. LoadOrganismGrid and
            // EnableAssociatedOrganismFlags both skip element 0 of this combined array, so the
            // ignore entry is listed whenever at least one organism was passed in.
            _calnevioOrganisms = [.. calnevioOrganisms_, s_ignoredOrganism];
            BacLinkFields = baclinkFields_;
            _bacLinkCriteria = bacLinkCriteria_;
            _importFileDrugs = importFileDrugs_;

            LoadLocalCodesGrid(localOrganismCodes);
            LoadOrganismGrid();

            // Each flag combo gets the same blank, positive and negative items but no selection
            // yet, so FlagChanged does not run before OnLoadSetup sets the Tag it casts.
            SetupComboBox(MrsaComboBox);
            SetupComboBox(VreComboBox);
            SetupComboBox(BetaLactamaseComboBox);
            SetupComboBox(EsblComboBox);
            SetupComboBox(IcrComboBox);
            SetupComboBox(CarbapenemResistantComboBox);
            SetupComboBox(BlnarComboBox);
            SetupComboBox(AmpCComboBox);
        }

        /// <summary>
        /// Replaces the designer's English captions with resource strings; the combo items need
        /// none here because SetupComboBox already takes their text from Resources.
        /// </summary>
        protected override void ApplyTranslations()
        {
            Text = Resources.Organism;

            OkButton.Text = Resources.OK1;
            Cancel_Button.Text = Resources.Cancel1;
            SearchLabel.Text = Resources.Search;
            MrsaLabel.Text = Resources.MRSA;
            VreLabel.Text = Resources.VRE;
            BetaLactamaseLabel.Text = Resources.BetaLactamase;
            EsblLabel.Text = Resources.ESBL;
            IcrLabel.Text = Resources.InducibleClindamycinResistance;
            CarbapenemResistantLabel.Text = Resources.CarbapenemResistance;
            BlnarHInfluenzaeLabel.Text = Resources.BLNARHInfluenzae;
            AmpCLabel.Text = Resources.AmpCProduction;
        }

        /// <summary>
        /// Runs on Load and finishes setup in the order the handlers rely on. Tags and the combo
        /// list come first, because FlagChanged casts Tag and EnableAssociatedOrganismFlags walks
        /// _allSubOptions. Column sizing and clearing of the organism selection happen while
        /// Initialized is still false, so the SelectionChanged events they cause are ignored.
        /// </summary>
        private void OnLoadSetup(object s, EventArgs e)
        {
            // Item1 is the caption used as a new field's description and Item2 the field name;
            // FlagChanged picks the configuration slot from Item2, and RetrieveResults prefixes
            // each flag with it.
            MrsaComboBox.Tag = new Tuple<string, string>(Resources.MRSA, CommonFields.Microbiology.MRSA);
            VreComboBox.Tag = new Tuple<string, string>(Resources.VRE, CommonFields.Microbiology.VRE);
            BetaLactamaseComboBox.Tag = new Tuple<string, string>(Resources.BetaLactamase, CommonFields.Microbiology.BetaLactamase);
            EsblComboBox.Tag = new Tuple<string, string>(Resources.ESBL, CommonFields.Microbiology.ESBL);
            IcrComboBox.Tag = new Tuple<string, string>(Resources.InducibleClindamycinResistance, CommonFields.Microbiology.InducibleClindamycinResistance);
            CarbapenemResistantComboBox.Tag = new Tuple<string, string>(Resources.CarbapenemResistance, CommonFields.Microbiology.CarbapenemResistance);
            BlnarComboBox.Tag = new Tuple<string, string>(Resources.BLNARHInfluenzae, CommonFields.Microbiology.BLNAR);
            AmpCComboBox.Tag = new Tuple<string, string>(Resources.AmpCProduction, CommonFields.Microbiology.AmpC);
            
            _allSubOptions = new List<ComboBox>
            {
                MrsaComboBox,
                VreComboBox,
                BetaLactamaseComboBox,
                EsblComboBox,
                IcrComboBox,
                CarbapenemResistantComboBox,
                BlnarComboBox,
                AmpCComboBox
            };
            
            // Sizes the bound columns once for the current grid widths; later sizing comes from
            // the Resize events and from the search filter.
            LocalCodesDataGrid_Resize(LocalCodesDataGrid, new EventArgs());
            OrganismsDataGrid_Resize(OrganismsDataGrid, new EventArgs());

            // Clears any row left selected by binding, so no organism is matched until the user
            // picks one or the search narrows the list to a single row.
            foreach (DataGridViewRow selected in OrganismsDataGrid.SelectedRows)
            {
                selected.Selected = false;
            }

            // Use a background timer to change the color of the matched
            // local code back after the matched code is selected
            _backgroundColorTimer.Tick += delegate { ResetMatchedCodeStyle(); };

            // Runs the flag check with an empty code, so the combos start as they are when nothing
            // is matched. Initialized is raised only after this and the selection clearing above,
            // so row selection is acted on from here on.
            EnableAssociatedOrganismFlags(string.Empty);
            Initialized = true;

            // Seeds the search from the first local code, with commas, periods and slashes turned
            // into spaces because the search splits on spaces; this needs at least one local-code
            // row.
            string initialString = DatabaseHelper.NullSafeString(LocalCodesDataGrid.Rows[0].Cells[ColumnNames.LocalCodeColumnHeader].Value).Replace(",", " ").Replace(".", " ").Replace("/", " ");
            // Setting Text raises TextChanged when the text changes; that filters the grid and, if
            // exactly one organism remains, selects it and matches it to the local codes.
            SearchTextBox.Text = CodeLookup.DetermineInitialSearchString(initialString, OrganismsDataTable, ColumnNames.OrgCodeColumnHeader, ColumnNames.OrgNameColumnHeader);
        }

        /// <summary>
        /// False until OnLoadSetup ends; OrganismsDataGrid_RowSelected does nothing while it is
        /// false.
        /// </summary>
        private bool Initialized { get; set; }

        /// <summary>
        /// The configuration file that AddFieldToConfiguration saves to; the conversion reads its
        /// fields from that file.
        /// </summary>
        private string ValidEntriesFile { get; set; }

        #region Column Names

        /// <summary>
        /// Used both as the DataTable column names and, through binding, as the grid column names
        /// that every cell and column lookup goes through.
        /// </summary>
        public class ColumnNames
        {
            public static string LocalCodeColumnHeader { get; private set; } = "LocalCode";

            public static string OrgCodeColumnHeader { get; private set; } = "OrgCode";

            public static string OrgNameColumnHeader { get; private set; } = "OrgName";
        }

        #endregion Column Names

        #region Variables

        private Type_BacLinkConfiguration _bacLinkConfig;
        /// <summary>
        /// Holds the configuration index for each flag field; FlagChanged treats zero as "not yet
        /// added".
        /// </summary>
        private Type_StandardFields _fieldNumbers;
        private readonly Type_Organism[] _calnevioOrganisms;
        /// <summary>
        /// May be replaced by a larger array in AddFieldToConfiguration; RetrieveResults hands back
        /// whichever array it ends up holding.
        /// </summary>
        private Type_ImportExportFields[] BacLinkFields;
        private readonly Criteria[] _bacLinkCriteria;
        private readonly Type_ImportAntibioticFields[] _importFileDrugs;
        private readonly Timer _backgroundColorTimer;
        /// <summary>
        /// Raised while the search loop changes row visibility, so any SelectionChanged during that
        /// pass leaves the local codes alone.
        /// </summary>
        private bool _blockRowUpdates;
        /// <summary>
        /// The eight flag combos; null until OnLoadSetup fills it.
        /// </summary>
        private List<ComboBox> _allSubOptions;

        /// <summary>
        /// Extra entry that lets the user ignore the local code. Status "C" makes it matchable in
        /// EnableAssociatedOrganismFlags, and with no genus or groups it unlocks no genus-based or
        /// group-based flag.
        /// </summary>
        private static readonly Type_Organism s_ignoredOrganism = new Type_Organism
        {
            CalnevioOrganismCode = CodeListConstants.IgnoredCode,
            CalnevioOrganismName = Resources.IgnoreThisCode,
            CalnevioOrganismStatus = "C",
            CalnevioOrganismCommon = true,
            CalnevioOrganismGenus = string.Empty,
            CalnevioOrganismGroups = [],
            CalnevioOrganismType = string.Empty
        };

        // Local codes table
        private DataTable LocalCodesTable { get; set; } = new DataTable();

        // Organisms table
        private DataTable OrganismsDataTable { get; set; }

        // Use the current system highlight color to highlight the code that
        // was matched until the background timer resets it
        private Color AlertColor { get; set; } = SystemColors.Highlight;

        // Use the default system colors to reset a recently highlighted code
        private Color ResetColor { get; set; } = SystemColors.Window;
        #endregion Variables

        #region Controls

        internal Button Cancel_Button;
        internal Button OkButton;
        internal Panel MainPanel;
        internal DoubleBufferedDataGridView LocalCodesDataGrid;
        internal TextBox SearchTextBox;
        internal Label SearchLabel;
        internal DoubleBufferedDataGridView OrganismsDataGrid;
        internal Panel AdditionalOptionsPanel;
        internal ComboBox EsblComboBox;
        internal Label EsblLabel;
        internal ComboBox BetaLactamaseComboBox;
        internal Label BetaLactamaseLabel;
        internal ComboBox VreComboBox;
        internal Label VreLabel;
        internal ComboBox MrsaComboBox;
        internal Label MrsaLabel;
        internal ComboBox BlnarComboBox;
        internal Label BlnarHInfluenzaeLabel;
        internal ComboBox CarbapenemResistantComboBox;
        internal Label CarbapenemResistantLabel;
        internal ComboBox IcrComboBox;
        internal Label IcrLabel;
        internal ComboBox AmpCComboBox;
        internal Label AmpCLabel;

        /// <summary>
        /// Designer layout. Every flag combo is a drop-down list wired to FlagChanged, and key
        /// presses on OK go through OkButton_KeyPress. Selection in the organism grid drives
        /// matching, and Cancel_Button is also the form's CancelButton, so Escape closes the
        /// dialog.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            DataGridViewCellStyle localCodesCellStyle = new DataGridViewCellStyle();
            Cancel_Button = new Button();
            OkButton = new Button();
            MainPanel = new Panel();
            AdditionalOptionsPanel = new Panel();
            AmpCComboBox = new ComboBox();
            AmpCLabel = new Label();
            BlnarComboBox = new ComboBox();
            BlnarHInfluenzaeLabel = new Label();
            CarbapenemResistantComboBox = new ComboBox();
            CarbapenemResistantLabel = new Label();
            IcrComboBox = new ComboBox();
            IcrLabel = new Label();
            EsblComboBox = new ComboBox();
            EsblLabel = new Label();
            BetaLactamaseComboBox = new ComboBox();
            BetaLactamaseLabel = new Label();
            VreComboBox = new ComboBox();
            VreLabel = new Label();
            MrsaComboBox = new ComboBox();
            MrsaLabel = new Label();
            OrganismsDataGrid = new DoubleBufferedDataGridView();
            SearchTextBox = new TextBox();
            SearchLabel = new Label();
            LocalCodesDataGrid = new DoubleBufferedDataGridView();
            MainPanel.SuspendLayout();
            AdditionalOptionsPanel.SuspendLayout();
            ((ISupportInitialize)OrganismsDataGrid).BeginInit();
            ((ISupportInitialize)LocalCodesDataGrid).BeginInit();
            SuspendLayout();

            // Cancel_Button
            Cancel_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Cancel_Button.DialogResult = DialogResult.Cancel;
            Cancel_Button.Location = new Point(669, 502);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new Size(134, 23);
            Cancel_Button.TabIndex = 2;
            Cancel_Button.Text = "&Cancel";
            Cancel_Button.UseVisualStyleBackColor = true;
            Cancel_Button.Click += Cancel_Button_Click;

            // OkButton
            OkButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            OkButton.Location = new Point(529, 502);
            OkButton.Name = "OkButton";
            OkButton.Size = new Size(134, 23);
            OkButton.TabIndex = 1;
            OkButton.Text = "&OK";
            OkButton.UseVisualStyleBackColor = true;
            OkButton.KeyDown += OkButton_KeyPress;
            OkButton.Click += OkButton_Click;

            // MainPanel
            MainPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            MainPanel.Controls.Add(AdditionalOptionsPanel);
            MainPanel.Controls.Add(OrganismsDataGrid);
            MainPanel.Controls.Add(SearchTextBox);
            MainPanel.Controls.Add(SearchLabel);
            MainPanel.Controls.Add(LocalCodesDataGrid);
            MainPanel.Location = new Point(12, 12);
            MainPanel.Name = "MainPanel";
            MainPanel.Size = new Size(791, 484);
            MainPanel.TabIndex = 0;

            // AdditionalOptionsPanel
            AdditionalOptionsPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            AdditionalOptionsPanel.BorderStyle = BorderStyle.FixedSingle;
            AdditionalOptionsPanel.Controls.Add(AmpCComboBox);
            AdditionalOptionsPanel.Controls.Add(AmpCLabel);
            AdditionalOptionsPanel.Controls.Add(BlnarComboBox);
            AdditionalOptionsPanel.Controls.Add(BlnarHInfluenzaeLabel);
            AdditionalOptionsPanel.Controls.Add(CarbapenemResistantComboBox);
            AdditionalOptionsPanel.Controls.Add(CarbapenemResistantLabel);
            AdditionalOptionsPanel.Controls.Add(IcrComboBox);
            AdditionalOptionsPanel.Controls.Add(IcrLabel);
            AdditionalOptionsPanel.Controls.Add(EsblComboBox);
            AdditionalOptionsPanel.Controls.Add(EsblLabel);
            AdditionalOptionsPanel.Controls.Add(BetaLactamaseComboBox);
            AdditionalOptionsPanel.Controls.Add(BetaLactamaseLabel);
            AdditionalOptionsPanel.Controls.Add(VreComboBox);
            AdditionalOptionsPanel.Controls.Add(VreLabel);
            AdditionalOptionsPanel.Controls.Add(MrsaComboBox);
            AdditionalOptionsPanel.Controls.Add(MrsaLabel);
            AdditionalOptionsPanel.Location = new Point(3, 370);
            AdditionalOptionsPanel.Name = "AdditionalOptionsPanel";
            AdditionalOptionsPanel.Size = new Size(785, 111);
            AdditionalOptionsPanel.TabIndex = 2;

            // AmpCComboBox
            AmpCComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            AmpCComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            AmpCComboBox.FormattingEnabled = true;
            AmpCComboBox.Location = new Point(659, 84);
            AmpCComboBox.Name = "AmpCComboBox";
            AmpCComboBox.Size = new Size(121, 21);
            AmpCComboBox.TabIndex = 13;
            AmpCComboBox.Tag = "";
            AmpCComboBox.SelectedIndexChanged += FlagChanged;

            // AmpCLabel
            AmpCLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            AmpCLabel.Location = new Point(457, 87);
            AmpCLabel.Name = "AmpCLabel";
            AmpCLabel.Size = new Size(196, 17);
            AmpCLabel.TabIndex = 14;
            AmpCLabel.Text = "AmpC production";

            // BlnarComboBox
            BlnarComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            BlnarComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            BlnarComboBox.FormattingEnabled = true;
            BlnarComboBox.Location = new Point(659, 57);
            BlnarComboBox.Name = "BlnarComboBox";
            BlnarComboBox.Size = new Size(121, 21);
            BlnarComboBox.TabIndex = 6;
            BlnarComboBox.Tag = "";
            BlnarComboBox.SelectedIndexChanged += FlagChanged;

            // BlnarHInfluenzaeLabel
            BlnarHInfluenzaeLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            BlnarHInfluenzaeLabel.Location = new Point(457, 60);
            BlnarHInfluenzaeLabel.Name = "BlnarHInfluenzaeLabel";
            BlnarHInfluenzaeLabel.Size = new Size(196, 17);
            BlnarHInfluenzaeLabel.TabIndex = 12;
            BlnarHInfluenzaeLabel.Text = "BLNAR H. influenzae";

            // CarbapenemResistantComboBox
            CarbapenemResistantComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            CarbapenemResistantComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            CarbapenemResistantComboBox.FormattingEnabled = true;
            CarbapenemResistantComboBox.Location = new Point(659, 30);
            CarbapenemResistantComboBox.Name = "CarbapenemaseComboBox";
            CarbapenemResistantComboBox.Size = new Size(121, 21);
            CarbapenemResistantComboBox.TabIndex = 5;
            CarbapenemResistantComboBox.Tag = "";
            CarbapenemResistantComboBox.SelectedIndexChanged += FlagChanged;

            // CarbapenemResistantLabel
            CarbapenemResistantLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            CarbapenemResistantLabel.Location = new Point(457, 33);
            CarbapenemResistantLabel.Name = "CarbapenemaseLabel";
            CarbapenemResistantLabel.Size = new Size(196, 17);
            CarbapenemResistantLabel.TabIndex = 10;
            CarbapenemResistantLabel.Text = "Carbapenemase";

            // IcrComboBox
            IcrComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            IcrComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            IcrComboBox.FormattingEnabled = true;
            IcrComboBox.Location = new Point(659, 3);
            IcrComboBox.Name = "IcrComboBox";
            IcrComboBox.Size = new Size(121, 21);
            IcrComboBox.TabIndex = 4;
            IcrComboBox.Tag = "";
            IcrComboBox.SelectedIndexChanged += FlagChanged;

            // IcrLabel
            IcrLabel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            IcrLabel.Location = new Point(457, 6);
            IcrLabel.Name = "IcrLabel";
            IcrLabel.Size = new Size(196, 17);
            IcrLabel.TabIndex = 8;
            IcrLabel.Text = "Inducible clindamycin resistance";

            // EsblComboBox
            EsblComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            EsblComboBox.FormattingEnabled = true;
            EsblComboBox.Location = new Point(137, 84);
            EsblComboBox.Name = "EsblComboBox";
            EsblComboBox.Size = new Size(121, 21);
            EsblComboBox.TabIndex = 3;
            EsblComboBox.Tag = "";
            EsblComboBox.SelectedIndexChanged += FlagChanged;

            // EsblLabel
            EsblLabel.Location = new Point(3, 87);
            EsblLabel.Name = "EsblLabel";
            EsblLabel.Size = new Size(128, 17);
            EsblLabel.TabIndex = 6;
            EsblLabel.Text = "ESBL";

            // BetaLactamaseComboBox
            BetaLactamaseComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            BetaLactamaseComboBox.FormattingEnabled = true;
            BetaLactamaseComboBox.Location = new Point(137, 57);
            BetaLactamaseComboBox.Name = "BetaLactamaseComboBox";
            BetaLactamaseComboBox.Size = new Size(121, 21);
            BetaLactamaseComboBox.TabIndex = 2;
            BetaLactamaseComboBox.Tag = "";
            BetaLactamaseComboBox.SelectedIndexChanged += FlagChanged;

            // BetaLactamaseLabel
            BetaLactamaseLabel.Location = new Point(3, 60);
            BetaLactamaseLabel.Name = "BetaLactamaseLabel";
            BetaLactamaseLabel.Size = new Size(128, 17);
            BetaLactamaseLabel.TabIndex = 4;
            BetaLactamaseLabel.Text = "Beta-lactamase";

            // VreComboBox
            VreComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            VreComboBox.FormattingEnabled = true;
            VreComboBox.Location = new Point(137, 30);
            VreComboBox.Name = "VreComboBox";
            VreComboBox.Size = new Size(121, 21);
            VreComboBox.TabIndex = 1;
            VreComboBox.Tag = "";
            VreComboBox.SelectedIndexChanged += FlagChanged;

            // VreLabel
            VreLabel.Location = new Point(3, 33);
            VreLabel.Name = "VreLabel";
            VreLabel.Size = new Size(128, 17);
            VreLabel.TabIndex = 2;
            VreLabel.Text = "VRE";

            // MrsaComboBox
            MrsaComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            MrsaComboBox.FormattingEnabled = true;
            MrsaComboBox.Location = new Point(137, 3);
            MrsaComboBox.Name = "MrsaComboBox";
            MrsaComboBox.Size = new Size(121, 21);
            MrsaComboBox.TabIndex = 0;
            MrsaComboBox.Tag = "";
            MrsaComboBox.SelectedIndexChanged += FlagChanged;

            // MrsaLabel
            MrsaLabel.Location = new Point(3, 6);
            MrsaLabel.Name = "MrsaLabel";
            MrsaLabel.Size = new Size(128, 17);
            MrsaLabel.TabIndex = 0;
            MrsaLabel.Text = "MRSA";

            // OrganismsDataGrid
            OrganismsDataGrid.AllowUserToAddRows = false;
            OrganismsDataGrid.AllowUserToDeleteRows = false;
            OrganismsDataGrid.AllowUserToResizeColumns = false;
            OrganismsDataGrid.AllowUserToResizeRows = false;
            OrganismsDataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            OrganismsDataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            OrganismsDataGrid.EditMode = DataGridViewEditMode.EditOnEnter;
            OrganismsDataGrid.Location = new Point(3, 156);
            OrganismsDataGrid.MultiSelect = false;
            OrganismsDataGrid.Name = "OrganismsDataGrid";
            OrganismsDataGrid.ReadOnly = true;
            OrganismsDataGrid.RowHeadersVisible = false;
            OrganismsDataGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            OrganismsDataGrid.Size = new Size(785, 208);
            OrganismsDataGrid.TabIndex = 1;
            OrganismsDataGrid.Resize += OrganismsDataGrid_Resize;
            OrganismsDataGrid.SelectionChanged += OrganismsDataGrid_RowSelected;
            OrganismsDataGrid.Sorted += OrganismsDataGrid_Sorted;

            // SearchTextBox
            SearchTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            SearchTextBox.Location = new Point(91, 130);
            SearchTextBox.Name = "SearchTextBox";
            SearchTextBox.Size = new Size(697, 20);
            SearchTextBox.TabIndex = 0;
            SearchTextBox.TextChanged += SearchTextBox_TextChanged;

            // SearchLabel
            SearchLabel.Location = new Point(3, 133);
            SearchLabel.Name = "SearchLabel";
            SearchLabel.Size = new Size(82, 13);
            SearchLabel.TabIndex = 4;
            SearchLabel.Text = "Search";

            // LocalCodesDataGrid
            LocalCodesDataGrid.AllowUserToAddRows = false;
            LocalCodesDataGrid.AllowUserToDeleteRows = false;
            LocalCodesDataGrid.AllowUserToResizeRows = false;
            LocalCodesDataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            LocalCodesDataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            localCodesCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            localCodesCellStyle.BackColor = SystemColors.Window;
            localCodesCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            localCodesCellStyle.ForeColor = SystemColors.ControlText;
            localCodesCellStyle.SelectionBackColor = SystemColors.Window;
            localCodesCellStyle.SelectionForeColor = SystemColors.ControlText;
            localCodesCellStyle.WrapMode = DataGridViewTriState.False;
            LocalCodesDataGrid.DefaultCellStyle = localCodesCellStyle;
            LocalCodesDataGrid.EditMode = DataGridViewEditMode.EditProgrammatically;
            LocalCodesDataGrid.Location = new Point(3, 3);
            LocalCodesDataGrid.MultiSelect = false;
            LocalCodesDataGrid.Name = "LocalCodesDataGrid";
            LocalCodesDataGrid.ReadOnly = true;
            LocalCodesDataGrid.RowHeadersVisible = false;
            LocalCodesDataGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            LocalCodesDataGrid.Size = new Size(785, 121);
            LocalCodesDataGrid.TabIndex = 0;
            LocalCodesDataGrid.TabStop = false;
            LocalCodesDataGrid.Resize += LocalCodesDataGrid_Resize;

            // BacLinkDefineOrganismCode
            CancelButton = Cancel_Button;
            ClientSize = new Size(815, 537);
            Controls.Add(MainPanel);
            Controls.Add(OkButton);
            Controls.Add(Cancel_Button);
            MinimumSize = new Size(638, 495);
            Name = "BacLinkDefineOrganismCode";
            Text = "Organism";
            Load += OnLoadSetup;
            MainPanel.ResumeLayout(false);
            MainPanel.PerformLayout();
            AdditionalOptionsPanel.ResumeLayout(false);
            ((ISupportInitialize)OrganismsDataGrid).EndInit();
            ((ISupportInitialize)LocalCodesDataGrid).EndInit();
            ResumeLayout(false);
        }

        #endregion Controls

        #region Button Clicks

        /// <summary>
        /// Wired to KeyDown. Focus moves to OK when a search leaves one match, so any further key,
        /// including continued typing, is swallowed instead of reaching the button; Enter, Tab,
        /// Escape and Alt+O still pass.
        /// </summary>
        private void OkButton_KeyPress(object s, KeyEventArgs e)
        {
            // Only let the Enter key, the Tab key, the Escape key
            // or Alt+O through to the button
            if (e.KeyCode != Keys.Return
                && e.KeyCode != Keys.Tab
                && e.KeyCode != Keys.Escape
                && (!e.Alt || e.KeyCode != Keys.O))
            {
                e.SuppressKeyPress = true;
                e.Handled = true;
            }
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // Every local row carries the same match, so checking row 0 is enough; with no
            // organism chosen, the dialog stays open and shows a message.
            if (string.IsNullOrEmpty(DatabaseHelper.NullSafeString(LocalCodesTable.Rows[0][ColumnNames.OrgCodeColumnHeader])))
            {
                MessageBox.Show(Resources.YouHaveNotYetSelectedACode, Resources.InvalidEntry, MessageBoxButtons.OK);
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        #endregion Button Clicks

        #region DataGridView Management

        /// <summary>
        /// Splits the usable width into sixths: the matched code takes one, its name two, and the
        /// local code the rest, which also absorbs rounding. For a usable width of 785, 785 / 6 =
        /// 130, so the name gets 260 and the local code 785 - 130 - 260 = 395. Nothing happens
        /// before the columns exist, and only widths that differ are written back.
        /// </summary>
        private void LocalCodesDataGrid_Resize(object s, EventArgs e)
        {
            DoubleBufferedDataGridView dgv = (DoubleBufferedDataGridView)s;

            if (dgv.Columns.Count > 0)
            {
                int usableWidth = dgv.GetUsableGridWidth();
                int dataColumnWidth = usableWidth / 6;
                int codeWidth = dataColumnWidth;
                int organismWidth = 2 * dataColumnWidth;
                int localWidth = usableWidth - codeWidth - organismWidth;

                if (dgv.Columns[ColumnNames.LocalCodeColumnHeader].Width != localWidth)
                {
                    dgv.Columns[ColumnNames.LocalCodeColumnHeader].Width = localWidth;
                }
                if (dgv.Columns[ColumnNames.OrgCodeColumnHeader].Width != codeWidth)
                {
                    dgv.Columns[ColumnNames.OrgCodeColumnHeader].Width = codeWidth;
                }
                if (dgv.Columns[ColumnNames.OrgNameColumnHeader].Width != organismWidth)
                {
                    dgv.Columns[ColumnNames.OrgNameColumnHeader].Width = organismWidth;
                }
            }
        }

        /// <summary>
        /// Gives the code one sixth of the usable width and the name the rest, so a width of 785
        /// gives 130 and 655; also called after each filter pass.
        /// </summary>
        private void OrganismsDataGrid_Resize(object s, EventArgs e)
        {
            DoubleBufferedDataGridView dgv = (DoubleBufferedDataGridView)s;

            if (dgv.Columns.Count > 0)
            {
                int usableWidth = dgv.GetUsableGridWidth();
                int dataColumnWidth = usableWidth / 6;
                int organismsWidth = usableWidth - dataColumnWidth;

                if (dgv.Columns[ColumnNames.OrgCodeColumnHeader].Width != dataColumnWidth)
                {
                    dgv.Columns[ColumnNames.OrgCodeColumnHeader].Width = dataColumnWidth;
                }
                if (dgv.Columns[ColumnNames.OrgNameColumnHeader].Width != organismsWidth)
                {
                    dgv.Columns[ColumnNames.OrgNameColumnHeader].Width = organismsWidth;
                }
            }
        }

        /// <summary>
        /// Copies the selected organism's code and name into every local-code row, or blanks them
        /// when zero or several rows are selected. It then commits the table and updates the flag
        /// combos for that code. It is ignored before OnLoadSetup ends and while the search loop is
        /// running.
        /// </summary>
        private void OrganismsDataGrid_RowSelected(object s, EventArgs e)
        {
            if (Initialized && !_blockRowUpdates)
            {
                DoubleBufferedDataGridView dgv = (DoubleBufferedDataGridView)s;

                string matchedLocalCode;
                string matchedLocalOrganism;
                if (dgv.SelectedRows.Count == 1)
                {
                    DataGridViewRow selectedRow = dgv.SelectedRows[0];
                    matchedLocalCode = DatabaseHelper.NullSafeString(selectedRow.Cells[ColumnNames.OrgCodeColumnHeader].Value);
                    matchedLocalOrganism = DatabaseHelper.NullSafeString(selectedRow.Cells[ColumnNames.OrgNameColumnHeader].Value);
                }
                else
                {
                    matchedLocalCode = string.Empty;
                    matchedLocalOrganism = string.Empty;
                }

                // Highlights only when no highlight is already running and there is a code to
                // show; the next timer tick restores the style, so quick successive matches share
                // one highlight.
                if (!_backgroundColorTimer.Enabled && !string.IsNullOrEmpty(matchedLocalCode))
                {
                    // Use the alert colors and bold text for the matched code to indicate
                    // that the update matched an organism
                    _backgroundColorTimer.Enabled = true;
                    // These are the column default styles of the local grid, so the whole match
                    // columns change colour, not single cells.
                    DataGridViewCellStyle codeStyle = LocalCodesDataGrid.Columns[ColumnNames.OrgCodeColumnHeader].DefaultCellStyle;
                    codeStyle.BackColor = AlertColor;
                    codeStyle.SelectionBackColor = AlertColor;
                    codeStyle.Font = new Font(Font, FontStyle.Bold);

                    DataGridViewCellStyle organismStyle = LocalCodesDataGrid.Columns[ColumnNames.OrgNameColumnHeader].DefaultCellStyle;
                    organismStyle.BackColor = AlertColor;
                    organismStyle.SelectionBackColor = AlertColor;
                    organismStyle.Font = new Font(Font, FontStyle.Bold);
                }

                foreach (DataGridViewRow r in LocalCodesDataGrid.Rows)
                {
                    r.Cells[ColumnNames.OrgCodeColumnHeader].Value = matchedLocalCode;
                    r.Cells[ColumnNames.OrgNameColumnHeader].Value = matchedLocalOrganism;
                }
                // Commits the edits so the table copied in RetrieveResults has no pending row
                // changes.
                LocalCodesTable.AcceptChanges();

                // Runs on every selection change, including a cleared one, so flags that don't fit
                // the new organism are disabled and reset to blank.
                EnableAssociatedOrganismFlags(matchedLocalCode);
            }
        }

        /// <summary>
        /// Keeps visible only rows where every search word is the start of some word in the code or
        /// name, ignoring case and accents. For "sta aur", a row named "Staphylococcus aureus"
        /// stays because "sta" starts "Staphylococcus" and "aur" starts "aureus"; empty search text
        /// shows every row.
        /// </summary>
        private void SearchTextBox_TextChanged(object s, EventArgs e)
        {
            // Splits on single spaces, drops the empty words left by repeated spaces, and removes
            // duplicate words.
            List<string> searchStrings = ((TextBox)s).Text.Split(' ').Where(str => !string.IsNullOrWhiteSpace(str)).Distinct().ToList();

            // Clearing here, outside the blocked section, raises RowSelected when a row was
            // selected; that blanks the local match and disables the flags until a new row is
            // selected.
            OrganismsDataGrid.ClearSelection();
            OrganismsDataGrid.CurrentCell = null;

            int firstMatch = -1;
            int matches = 0;
            // A bound grid refuses to hide the row at its currency manager's position unless binding is suspended
            BindingManagerBase organisms = OrganismsDataGrid.BindingContext[OrganismsDataGrid.DataSource];
            organisms.SuspendBinding();
            // Any SelectionChanged raised while rows are hidden or shown is ignored by RowSelected
            // while this flag is set.
            lock (_syncObject)
            {
                _blockRowUpdates = true;
                foreach (DataGridViewRow r in OrganismsDataGrid.Rows)
                {
                    // Parse the organism code and organism name into individual strings that
                    // can be compared to the search strings to build a list of matching search codes
                    // that is basically "names starting with any characters typed anywhere in the name"
                    List<string> listItemComponents = string.Join(" ", new[]
                    {
                        DatabaseHelper.NullSafeString(r.Cells[ColumnNames.OrgCodeColumnHeader].Value),
                        DatabaseHelper.NullSafeString(r.Cells[ColumnNames.OrgNameColumnHeader].Value)
                    })
                        .Replace("(", string.Empty)
                        .Replace(")", string.Empty)
                        .Replace("-", " ")
                        .Replace("/", " ")
                        .Split(' ')
                        .Distinct()
                        .ToList();

                    // A component shorter than the search word cannot match, which also keeps
                    // Substring within range.
                    r.Visible = !searchStrings.Any() ||
                        searchStrings.All(searchTerm => listItemComponents.Any(
                            listComponent => searchTerm.Length <= listComponent.Length &&
                            string.Compare(listComponent.Substring(0, searchTerm.Length),
                                searchTerm,
                                CultureInfo.CurrentCulture,
                                CompareOptions.IgnoreCase | CompareOptions.IgnoreNonSpace) == 0));

                    if (firstMatch == -1 && r.Visible)
                    {
                        firstMatch = r.Index;
                    }

                    if (r.Visible)
                    {
                        matches++;
                    }
                }
                _blockRowUpdates = false;
            }
            organisms.ResumeBinding();

            // Scrolls so the first remaining row is at the top; with no match, the scroll position
            // is left alone.
            if (firstMatch != -1)
            {
                OrganismsDataGrid.FirstDisplayedScrollingRowIndex = firstMatch;
            }

            // With one row left, it is the first visible row. Selecting it raises
            // SelectionChanged after the block is lifted, so it is matched to the local codes, and
            // focus moves to OK so Enter accepts it.
            if (matches == 1)
            {
                OrganismsDataGrid.Rows[OrganismsDataGrid.Rows.GetFirstRow(DataGridViewElementStates.Visible)].Selected = true;
                OkButton.Focus();
            }
            OrganismsDataGrid_Resize(OrganismsDataGrid, new EventArgs());
        }

        /// <summary>
        /// Re-applies the current search to the re-ordered rows, so a sole remaining match is
        /// selected again; the cleared selection also blanks the local match first.
        /// </summary>
        private void OrganismsDataGrid_Sorted(object s, EventArgs e)
        {
            OrganismsDataGrid.ClearSelection();
            SearchTextBox_TextChanged(SearchTextBox, null);
        }

        /// <summary>
        /// Adds the configuration field for a flag the first time a positive or negative value is
        /// picked in its combo. Index 0 is the blank item and -1 is no selection, so the reset done
        /// by DisableComboBox does nothing here. A field once added stays in the configuration,
        /// even if the combo is later blanked or disabled.
        /// </summary>
        private void FlagChanged(object s, EventArgs e)
        {
            ComboBox cb = (ComboBox)s;
            if (cb.SelectedIndex < 1) return;

            // Relies on Tag holding the tuple set in OnLoadSetup; Item2 decides which
            // _fieldNumbers slot is filled.
            Tuple<string, string> optionDetails = (Tuple<string, string>)cb.Tag;
            switch (optionDetails.Item2 ?? "")
            {
                case var _ when optionDetails.Item2 == (CommonFields.Microbiology.MRSA ?? ""):
                    // A non-zero slot means the field is already in the configuration, so later
                    // picks in this combo add nothing more.
                    if (_fieldNumbers.MRSA == 0)
                    {
                        _fieldNumbers.MRSA = AddFieldToConfiguration(optionDetails.Item1, optionDetails.Item2);
                    }
                    break;
                case var _ when optionDetails.Item2 == (CommonFields.Microbiology.VRE ?? ""):
                    if (_fieldNumbers.VRE == 0)
                    {
                        _fieldNumbers.VRE = AddFieldToConfiguration(optionDetails.Item1, optionDetails.Item2);
                    }
                    break;
                case var _ when optionDetails.Item2 == (CommonFields.Microbiology.BetaLactamase ?? ""):
                    if (_fieldNumbers.BetaLactamase == 0)
                    {
                        _fieldNumbers.BetaLactamase = AddFieldToConfiguration(optionDetails.Item1, optionDetails.Item2);
                    }
                    break;
                case var _ when optionDetails.Item2 == (CommonFields.Microbiology.ESBL ?? ""):
                    if (_fieldNumbers.ESBL == 0)
                    {
                        _fieldNumbers.ESBL = AddFieldToConfiguration(optionDetails.Item1, optionDetails.Item2);
                    }
                    break;
                case var _ when optionDetails.Item2 == (CommonFields.Microbiology.InducibleClindamycinResistance ?? ""):
                    if (_fieldNumbers.InducibleClindamycin == 0)
                    {
                        _fieldNumbers.InducibleClindamycin = AddFieldToConfiguration(optionDetails.Item1, optionDetails.Item2);
                    }
                    break;
                case var _ when optionDetails.Item2 == (CommonFields.Microbiology.CarbapenemResistance ?? ""):
                    if (_fieldNumbers.Carbapenemase == 0)
                    {
                        _fieldNumbers.Carbapenemase = AddFieldToConfiguration(optionDetails.Item1, optionDetails.Item2);
                    }
                    break;
                case var _ when optionDetails.Item2 == (CommonFields.Microbiology.BLNAR ?? ""):
                    if (_fieldNumbers.BLNAR == 0)
                    {
                        _fieldNumbers.BLNAR = AddFieldToConfiguration(optionDetails.Item1, optionDetails.Item2);
                    }
                    break;
                case var _ when optionDetails.Item2 == (CommonFields.Microbiology.AmpC ?? ""):
                    if (_fieldNumbers.AmpC == 0)
                    {
                        _fieldNumbers.AmpC = AddFieldToConfiguration(optionDetails.Item1, optionDetails.Item2);
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion DataGridView Management

        /// <summary>
        /// Hands the results back to the caller: a copy of the local-code table, the chosen
        /// organism's code, name and flags in orgEntryTemplate, and the field array. It needs a
        /// selected row in the organism grid.
        /// </summary>
        public void RetrieveResults(ref DataTable localCodesDataTable_, ref DictionaryInfoEntry orgEntryTemplate, ref Type_ImportExportFields[] bacLinkFields_)
        {
            localCodesDataTable_ = LocalCodesTable.Copy();
            // Flags come only from enabled combos with a positive or negative choice, in
            // _allSubOptions order. Each is the field name from Tag followed by "(+)" or "(-)",
            // joined by commas: field F set to Positive and G set to Negative give "F(+),G(-)",
            // and no choices give an empty string.
            string orgFlags = string.Join(",", _allSubOptions
                .Where(o => o.Enabled && o.SelectedIndex > 0)
                .Select(o =>
                {
                    Tuple<string, string> item1 = (Tuple<string, string>)o.Tag;
                    Tuple<string, string> item2 = (Tuple<string, string>)o.SelectedItem;
                    return string.Format("{0}{1}", item1.Item2, item2.Item2);
                })
                .ToArray());
            // The selected row and the local table hold the same code, because RowSelected writes
            // one into the other.
            orgEntryTemplate.DictCalnevioCode = DatabaseHelper.NullSafeString(OrganismsDataGrid.SelectedRows[0].Cells[ColumnNames.OrgCodeColumnHeader].Value);
            orgEntryTemplate.DictFullText = DatabaseHelper.NullSafeString(OrganismsDataGrid.SelectedRows[0].Cells[ColumnNames.OrgNameColumnHeader].Value);
            orgEntryTemplate.DictCalnevioOrganismType = string.Empty;
            orgEntryTemplate.DictCalnevioOrganismFlags = orgFlags;

            bacLinkFields_ = BacLinkFields;
        }

        #region Setup Methods

        /// <summary>
        /// Builds the three-column table behind the local grid, with one row per local code and
        /// empty match columns. The local code is the primary key, so a duplicate code in the input
        /// makes Rows.Add throw.
        /// </summary>
        private void LoadLocalCodesGrid(List<string> localOrganismCodes)
        {
            // Set up the grid used to show the selected local code and its matching code
            // from CALNEVIO organism list
            DataColumnCollection localCodesColumns = LocalCodesTable.Columns;
            localCodesColumns.Add(ColumnNames.LocalCodeColumnHeader, typeof(string));
            localCodesColumns.Add(ColumnNames.OrgCodeColumnHeader, typeof(string));
            localCodesColumns.Add(ColumnNames.OrgNameColumnHeader, typeof(string));
            LocalCodesTable.PrimaryKey = new[] { LocalCodesTable.Columns[ColumnNames.LocalCodeColumnHeader] };

            foreach (string localCode in localOrganismCodes)
            {
                DataRow row = LocalCodesTable.NewRow();
                row[ColumnNames.LocalCodeColumnHeader] = localCode;
                LocalCodesTable.Rows.Add(row);
            }

            LocalCodesDataGrid.DataSource = LocalCodesTable;
            LocalCodesDataGrid.Columns[ColumnNames.LocalCodeColumnHeader].HeaderText = Resources.LocalOrganismCode;
            // Strips "&", which WinForms captions use to mark a mnemonic key, so it does not show
            // in the column header.
            LocalCodesDataGrid.Columns[ColumnNames.OrgCodeColumnHeader].HeaderText = Resources.CALNEVIOCode1.Replace("&", string.Empty);
            LocalCodesDataGrid.Columns[ColumnNames.OrgNameColumnHeader].HeaderText = Resources.Name;
        }

        /// <summary>
        /// Fills the organism table from the combined array minus element 0, ordered by name,
        /// commits the rows, binds the grid and sorts it by name. The Sort call raises
        /// OrganismsDataGrid_Sorted, which runs the filter with the still-empty search text and
        /// leaves every row visible.
        /// </summary>
        private void LoadOrganismGrid()
        {
            // Load the organism list into a data table
            // so we can search and sort the data
            OrganismsDataTable = new DataTable();
            DataColumnCollection orgColumns = OrganismsDataTable.Columns;
            orgColumns.Add(ColumnNames.OrgCodeColumnHeader, typeof(string));
            orgColumns.Add(ColumnNames.OrgNameColumnHeader, typeof(string));

            foreach (Type_Organism orgOption in _calnevioOrganisms.Skip(1).OrderBy(o => o.CalnevioOrganismName))
            {
                DataRow row = OrganismsDataTable.NewRow();
                row[ColumnNames.OrgCodeColumnHeader] = orgOption.CalnevioOrganismCode;
                row[ColumnNames.OrgNameColumnHeader] = orgOption.CalnevioOrganismName;
                OrganismsDataTable.Rows.Add(row);
            }
            OrganismsDataTable.AcceptChanges();
            OrganismsDataGrid.DataSource = OrganismsDataTable;

            var organismsGrid = OrganismsDataGrid;
            organismsGrid.Columns[ColumnNames.OrgCodeColumnHeader].HeaderText = Resources.CALNEVIOCode1.Replace("&", string.Empty);
            organismsGrid.Columns[ColumnNames.OrgNameColumnHeader].HeaderText = Resources.Name;
            organismsGrid.Sort(organismsGrid.Columns[ColumnNames.OrgNameColumnHeader], ListSortDirection.Ascending);
        }

        #endregion Setup Methods

        #region ComboBox Methods
        /// <summary>
        /// Each item is a tuple whose Item1 is shown and whose Item2 is the suffix RetrieveResults
        /// appends. The blank item at index 0 is what FlagChanged and RetrieveResults treat as no
        /// choice, and what DisableComboBox resets to.
        /// </summary>
        private void SetupComboBox(ComboBox c)
        {
            Tuple<string, string> blankItem = new Tuple<string, string>(string.Empty, string.Empty);
            Tuple<string, string> positiveItem = new Tuple<string, string>(Resources.Positive, "(+)");
            Tuple<string, string> negativeItem = new Tuple<string, string>(Resources.Negative, "(-)");

            c.Items.AddRange([blankItem, positiveItem, negativeItem]);
            c.DisplayMember = "Item1";
            c.ValueMember = "Item2";
        }

        /// <summary>
        /// Enables only the flag combos that fit the common organism whose code equals orgCode,
        /// ignoring case, and disables and blanks the rest. The listed H. influenzae codes unlock
        /// BLNAR alone; otherwise the genus decides, or the groups when the genus is not listed.
        /// Genus "STA" enables MRSA, beta-lactamase and inducible clindamycin resistance and
        /// disables the other five; with no matching organism, all eight are disabled.
        /// </summary>
        private void EnableAssociatedOrganismFlags(string orgCode)
        {
            List<ComboBox> missingOptions = _allSubOptions.ToList();
            // Entries whose status is not "C" are never matched, and element 0 of the combined
            // array is skipped, as in LoadOrganismGrid.
            List<Type_Organism> matchedCodes = _calnevioOrganisms.Skip(1).Where(o => o.CalnevioOrganismStatus.ToUpperInvariant() == "C" &&
                (o.CalnevioOrganismCode.ToLowerInvariant() ?? "") == (orgCode.ToLowerInvariant() ?? "")
            ).ToList();

            // Since there should only be unique codes, there should only be zero or one matched rows
            if (matchedCodes.Count > 0)
            {
                // Remove the options that apply to the matching organism from the list of disabled options
                // based on its code, genus or groups
                Type_Organism match = matchedCodes.First();
                switch (match.CalnevioOrganismCode ?? "")
                {
                    case var _ when match.CalnevioOrganismCode == "hin":
                    case var _ when match.CalnevioOrganismCode == "hxt":
                    case var _ when match.CalnevioOrganismCode == "hxb":
                    case var _ when match.CalnevioOrganismCode == "hib":
                        missingOptions.Remove(BlnarComboBox);
                        // Breaking because H. influenzae is not going to have any of the organism flags matching anything past this point
                        break;
                    default:
                        // Each case removes its combos from missingOptions, which is what keeps
                        // them enabled.
                        switch (match.CalnevioOrganismGenus ?? "")
                        {
                            case "ENT":
                                missingOptions.Remove(VreComboBox);
                                break;
                            case "STA":
                                missingOptions.Remove(MrsaComboBox);
                                missingOptions.Remove(BetaLactamaseComboBox);
                                missingOptions.Remove(IcrComboBox);
                                break;
                            case "MO-":
                            case "NEI":
                            case "HAE":
                            case "BAC":
                                missingOptions.Remove(BetaLactamaseComboBox);
                                break;
                            case "STR":
                                missingOptions.Remove(IcrComboBox);
                                break;
                            default:
                                // Because the Beta Lactamase options are organism groups vs an organism genus,
                                // we need to do a group specific check
                                if (match.CalnevioOrganismGroups.Contains("EBC") || match.CalnevioOrganismGroups.Contains("NFR"))
                                {
                                missingOptions.Remove(EsblComboBox);
                                missingOptions.Remove(CarbapenemResistantComboBox);
                                missingOptions.Remove(AmpCComboBox);
                                }
                                break;
                        }
                        break;
                }
            }

            // Disabling runs before enabling. The two lists never overlap, so each combo ends
            // either disabled and blank or enabled with its choice kept.
            missingOptions.ForEach(DisableComboBox);
            // and finally, if something was disabled before this event, enable it
            _allSubOptions.Except(missingOptions).ToList().ForEach(disabledOption =>
            {
                if (!disabledOption.Enabled)
                {
                    disabledOption.Enabled = true;
                }
            });
        }

        /// <summary>
        /// Acts only on an enabled combo. Setting index 0 raises FlagChanged, which ignores the
        /// blank item, and RetrieveResults skips disabled combos anyway.
        /// </summary>
        private static void DisableComboBox(ComboBox cb)
        {
            if (cb.Enabled)
            {
                cb.Enabled = false;

                if (cb.SelectedIndex != 0)
                {
                    cb.SelectedIndex = 0;
                }
            }
        }
        #endregion ComboBox Methods

        #region Cosmetic Methods

        /// <summary>
        /// Tick handler: stops the timer first so the reset runs once per highlight, then restores
        /// the window colour and a regular form font in both match columns of the local grid.
        /// </summary>
        private void ResetMatchedCodeStyle()
        {
            try
            {
                _backgroundColorTimer.Stop();

                foreach (DataGridViewCellStyle style in new[]
                {
                    LocalCodesDataGrid.Columns[ColumnNames.OrgCodeColumnHeader].DefaultCellStyle,
                    LocalCodesDataGrid.Columns[ColumnNames.OrgNameColumnHeader].DefaultCellStyle
                })
                {
                    style.BackColor = ResetColor;
                    style.SelectionBackColor = ResetColor;
                    style.Font = new Font(Font, FontStyle.Regular);
                }
            }
            catch (NullReferenceException)
            { }
        }

        #endregion Cosmetic Methods

        /// <summary>
        /// Inserts a new one-character TEXT field just before the last entry of BacLinkFields,
        /// saves the configuration and returns the new field's index. With 10 entries, the array
        /// grows to 11, entry 9 moves to 10, the new field takes 9, and 9 is returned. It needs at
        /// least one existing entry, since the last one is moved.
        /// </summary>
        private int AddFieldToConfiguration(string fieldDescription, string columnName)
        {
            // Modify the BacLink Configuration to include the selected additional organism and its
            // options so it will be written to the File configuration file and saved.
            Array.Resize(ref BacLinkFields, BacLinkFields.Length + 1);
            BacLinkFields[BacLinkFields.Length - 1] = BacLinkFields[BacLinkFields.Length - 2];
            BacLinkFields[BacLinkFields.Length - 2] = new Type_ImportExportFields();
            // Taken by ref, so the settings below are written into the array element itself.
            ref Type_ImportExportFields newBacLinkField = ref BacLinkFields[BacLinkFields.Length - 2];
            newBacLinkField.ImportField.IncludeInDisplay = true;
            newBacLinkField.ImportField.IncludeInExport = true;
            newBacLinkField.ImportField.CalnevioDescription = fieldDescription;
            newBacLinkField.ExportField.dbLength = 1;
            newBacLinkField.ExportField.dbName = columnName;
            newBacLinkField.ExportField.dbType = "TEXT";
            newBacLinkField.ExportField.Description = fieldDescription;
            // Called as soon as each new flag field is added, not on OK, so whatever it stores is
            // not undone by Cancel.
            SaveConfigurationFile(_bacLinkConfig, BacLinkFields, _bacLinkCriteria, _importFileDrugs, ValidEntriesFile);
            return BacLinkFields.Length - 2;
        }
    }
}
