/*
 * Lets the user map one or more local codes to a single standard code picked from a list, such as
 * a specimen type. The constructor builds two DataTables: a local-code table whose rows all receive
 * the chosen code and description, and a table of the standard codes bound, through a DataView, to
 * a searchable grid. Typing in the search box keeps only the codes whose code or description holds
 * every word typed; selecting a row copies its code and description into every local-code row. The
 * caller reads the local-code table back through RetrieveResults after DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TorroTec.TorroTec_Resources;

namespace TorroTec
{
    /// <summary>
    /// Dialog that matches local codes to one standard code from a list; the caller constructs it,
    /// shows it and, after DialogResult.OK, reads the match through RetrieveResults.
    /// </summary>
    public class BacLinkDefineGenericCode : FormTemplate
    {
        /// <summary>
        /// Expects at least one local code and no duplicates, since the local table keys on the
        /// code. Each standard code is a tuple of code and description; codeType is the caption.
        /// </summary>
        public BacLinkDefineGenericCode(List<string> localCodes, List<Tuple<string, string>> standardCodes, string codeType)
        {
            InitializeComponent();
            _codeType = codeType;

            // Set up the grid used to show the local codes and their matching code
            DataColumnCollection localColumns = LocalCodesTable.Columns;
            localColumns.Add(ColumnNames.LocalCodeColumnHeader, typeof(string));
            localColumns.Add(ColumnNames.CodeColumnHeader, typeof(string));
            localColumns.Add(ColumnNames.DescriptionColumnHeader, typeof(string));
            LocalCodesTable.PrimaryKey = new[] { localColumns[ColumnNames.LocalCodeColumnHeader] };
            foreach (string localCode in localCodes)
            {
                LocalCodesTable.Rows.Add(localCode, string.Empty, string.Empty);
            }
            LocalCodesDataGrid.DataSource = LocalCodesTable;

            // The standard codes, in the order given; the grid's sort is left to the user
            CodesTable.Columns.Add(ColumnNames.CodeColumnHeader, typeof(string));
            CodesTable.Columns.Add(ColumnNames.DescriptionColumnHeader, typeof(string));
            foreach (Tuple<string, string> code in standardCodes)
            {
                CodesTable.Rows.Add(code.Item1, code.Item2);
            }
            CodesView = new DataView(CodesTable);
            CodesDataGrid.DataSource = CodesView;
        }

        /// <summary>
        /// Puts the localised texts on the caption, the buttons and the column headers.
        /// </summary>
        protected override void ApplyTranslations()
        {
            Text = _codeType;
            OkButton.Text = Resources.OK1;
            Cancel_Button.Text = Resources.Cancel1;
            SearchLabel.Text = Resources.Search;
            LocalCodesDataGrid.Columns[ColumnNames.LocalCodeColumnHeader].HeaderText = Resources.LocalCode;
            foreach (DataGridView grid in new[] { LocalCodesDataGrid, CodesDataGrid })
            {
                grid.Columns[ColumnNames.CodeColumnHeader].HeaderText = Resources.CALNEVIOCode1.Replace("&", string.Empty);
                grid.Columns[ColumnNames.DescriptionColumnHeader].HeaderText = Resources.Description;
            }
        }

        #region Column Names

        /// <summary>
        /// Names of the columns of the local-code table that RetrieveResults returns; the code and
        /// description columns of the list grid have the same names.
        /// </summary>
        public class ColumnNames
        {
            /// <summary>The local code column.</summary>
            public static string LocalCodeColumnHeader { get; private set; } = "LocalCode";

            /// <summary>The standard code column.</summary>
            public static string CodeColumnHeader { get; private set; } = "Code";

            /// <summary>The description column.</summary>
            public static string DescriptionColumnHeader { get; private set; } = "Description";
        }

        #endregion Column Names

        #region Variables

        private readonly string _codeType;

        /// <summary>
        /// One row per local code; every row takes the selected code and description.
        /// </summary>
        private DataTable LocalCodesTable { get; } = new DataTable();

        /// <summary>
        /// The standard codes offered, filtered through CodesView.
        /// </summary>
        private DataTable CodesTable { get; } = new DataTable();

        private DataView CodesView { get; }

        /// <summary>
        /// Position in the list given to the constructor of the code now selected; -1 when none is.
        /// </summary>
        protected int SelectedCodeIndex { get; private set; } = -1;

        #endregion Variables

        #region Controls

        internal Button Cancel_Button;
        internal Button OkButton;
        internal DoubleBufferedDataGridView LocalCodesDataGrid;
        internal Label SearchLabel;
        internal TextBox SearchTextBox;
        internal DoubleBufferedDataGridView CodesDataGrid;

        /// <summary>
        /// Designer layout: the local codes above, the search box and the list of codes below, and
        /// OK and Cancel at the bottom right; Cancel_Button is also the form's CancelButton.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        private void InitializeComponent()
        {
            Cancel_Button = new Button();
            OkButton = new Button();
            LocalCodesDataGrid = new DoubleBufferedDataGridView();
            SearchLabel = new Label();
            SearchTextBox = new TextBox();
            CodesDataGrid = new DoubleBufferedDataGridView();
            ((ISupportInitialize)LocalCodesDataGrid).BeginInit();
            ((ISupportInitialize)CodesDataGrid).BeginInit();
            SuspendLayout();

            // Cancel_Button
            Cancel_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            Cancel_Button.DialogResult = DialogResult.Cancel;
            Cancel_Button.Location = new Point(497, 426);
            Cancel_Button.Name = "Cancel_Button";
            Cancel_Button.Size = new Size(115, 23);
            Cancel_Button.TabIndex = 4;
            Cancel_Button.Text = "&Cancel";
            Cancel_Button.UseVisualStyleBackColor = true;

            // OkButton
            OkButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            OkButton.Location = new Point(376, 426);
            OkButton.Name = "OkButton";
            OkButton.Size = new Size(115, 23);
            OkButton.TabIndex = 3;
            OkButton.Text = "&OK";
            OkButton.UseVisualStyleBackColor = true;
            OkButton.Click += OkButton_Click;

            // LocalCodesDataGrid
            LocalCodesDataGrid.AllowUserToAddRows = false;
            LocalCodesDataGrid.AllowUserToDeleteRows = false;
            LocalCodesDataGrid.AllowUserToResizeRows = false;
            LocalCodesDataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            LocalCodesDataGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            LocalCodesDataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            LocalCodesDataGrid.Location = new Point(12, 12);
            LocalCodesDataGrid.MultiSelect = false;
            LocalCodesDataGrid.Name = "LocalCodesDataGrid";
            LocalCodesDataGrid.ReadOnly = true;
            LocalCodesDataGrid.RowHeadersVisible = false;
            LocalCodesDataGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            LocalCodesDataGrid.Size = new Size(600, 90);
            LocalCodesDataGrid.TabIndex = 0;
            LocalCodesDataGrid.TabStop = false;

            // SearchLabel
            SearchLabel.AutoSize = true;
            SearchLabel.Location = new Point(12, 113);
            SearchLabel.Name = "SearchLabel";
            SearchLabel.TabIndex = 5;
            SearchLabel.Text = "Search";

            // SearchTextBox
            SearchTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            SearchTextBox.Location = new Point(98, 110);
            SearchTextBox.Name = "SearchTextBox";
            SearchTextBox.Size = new Size(514, 20);
            SearchTextBox.TabIndex = 1;
            SearchTextBox.TextChanged += SearchTextBox_TextChanged;

            // CodesDataGrid
            CodesDataGrid.AllowUserToAddRows = false;
            CodesDataGrid.AllowUserToDeleteRows = false;
            CodesDataGrid.AllowUserToResizeRows = false;
            CodesDataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            CodesDataGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            CodesDataGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            CodesDataGrid.Location = new Point(12, 136);
            CodesDataGrid.MultiSelect = false;
            CodesDataGrid.Name = "CodesDataGrid";
            CodesDataGrid.ReadOnly = true;
            CodesDataGrid.RowHeadersVisible = false;
            CodesDataGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            CodesDataGrid.Size = new Size(600, 282);
            CodesDataGrid.TabIndex = 2;
            CodesDataGrid.SelectionChanged += CodesDataGrid_SelectionChanged;

            // BacLinkDefineGenericCode
            CancelButton = Cancel_Button;
            ClientSize = new Size(624, 461);
            Controls.Add(LocalCodesDataGrid);
            Controls.Add(SearchLabel);
            Controls.Add(SearchTextBox);
            Controls.Add(CodesDataGrid);
            Controls.Add(OkButton);
            Controls.Add(Cancel_Button);
            MinimumSize = new Size(480, 360);
            Name = "BacLinkDefineGenericCode";
            Text = "Code";
            Load += (s, e) => CodesDataGrid.ClearSelection();
            ((ISupportInitialize)LocalCodesDataGrid).EndInit();
            ((ISupportInitialize)CodesDataGrid).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion Controls

        #region Handlers

        /// <summary>
        /// Copies the selected code and description into every local-code row, or blanks them when
        /// no row is selected.
        /// </summary>
        private void CodesDataGrid_SelectionChanged(object s, EventArgs e)
        {
            DataRowView selected = CodesDataGrid.SelectedRows.Count == 1 ? CodesDataGrid.SelectedRows[0].DataBoundItem as DataRowView : null;
            SelectedCodeIndex = selected == null ? -1 : CodesTable.Rows.IndexOf(selected.Row);
            foreach (DataRow r in LocalCodesTable.Rows)
            {
                r[ColumnNames.CodeColumnHeader] = selected == null ? string.Empty : selected[ColumnNames.CodeColumnHeader];
                r[ColumnNames.DescriptionColumnHeader] = selected == null ? string.Empty : selected[ColumnNames.DescriptionColumnHeader];
            }
            LocalCodesTable.AcceptChanges();
        }

        /// <summary>
        /// Keeps only the codes whose code or description contains every word of the search text,
        /// ignoring case; blank text shows every code. With one code left, it is selected.
        /// </summary>
        private void SearchTextBox_TextChanged(object s, EventArgs e)
        {
            // Quotes are doubled and the LIKE wildcards and brackets are put in brackets, so each
            // word is matched as typed.
            IEnumerable<string> terms = SearchTextBox.Text.Split(' ').Where(t => t.Length > 0)
                .Select(t => Regex.Replace(t, @"[\[\]\*%]", "[$0]").Replace("'", "''"));
            CodesView.RowFilter = string.Join(" AND ", terms.Select(t =>
                string.Format("([{0}] LIKE '%{2}%' OR [{1}] LIKE '%{2}%')", ColumnNames.CodeColumnHeader, ColumnNames.DescriptionColumnHeader, t)));
            CodesDataGrid.ClearSelection();
            if (CodesView.Count == 1)
            {
                CodesDataGrid.Rows[0].Selected = true;
            }
        }

        /// <summary>
        /// Closes with OK once a code is chosen; otherwise says so and stays open.
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e)
        {
            if (SelectedCodeIndex < 0)
            {
                MessageBox.Show(Resources.YouHaveNotYetSelectedACode, Resources.InvalidEntry, MessageBoxButtons.OK);
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        #endregion Handlers

        /// <summary>
        /// Hands back a copy of the local-code table: one row per local code, each holding the
        /// chosen code and description under ColumnNames.
        /// </summary>
        public DataTable RetrieveResults()
        {
            return LocalCodesTable.Copy();
        }
    }
}
