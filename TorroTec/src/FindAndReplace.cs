/*
 * Find and replace over the database viewer's isolates table. "Find all" asks the viewer for
 * every row of the current filtered view whose text matches, in one column or in all text
 * columns, and lists the matches; choosing one shows that row in the viewer. In replace mode,
 * "Replace all" has the viewer rewrite the matching text in the listed rows and then reloads the
 * viewer's page. Both run on the viewer's background workers and come back through its
 * BackgroundOperationCompleted event.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TorroTec.TorroTec_Resources;

namespace TorroTec
{
    /// <summary>
    /// Find-and-replace dialog of the <see cref="DatabaseVisualizer"/>.
    /// </summary>
    public class FindAndReplace : FormTemplate
    {
        internal RadioButton FindRadioButton;
        internal RadioButton ReplaceRadioButton;
        internal Label FindWhatLabel;
        internal TextBox FindWhatTextBox;
        internal Label ReplaceWithLabel;
        internal TextBox ReplaceWithTextBox;
        internal Label LookInLabel;
        internal ComboBox LookInComboBox;
        internal CheckBox MatchCaseCheckBox;
        internal CheckBox ExactMatchCheckBox;
        internal Button FindAllButton;
        internal Button ReplaceAllButton;
        internal Button CloseButton;
        internal Label ResultLabel;
        internal DoubleBufferedDataGridView MatchesDataGrid;

        /// <summary>
        /// The viewer whose table is searched and changed.
        /// </summary>
        private DatabaseVisualizer Visualizer { get; }

        /// <summary>
        /// The searchable columns as (header text, column name); the look-in list shows "all
        /// columns" first and then these, in the same order.
        /// </summary>
        private List<Tuple<string, string>> Columns { get; }

        /// <summary>
        /// True while a search, a replacement or a page reload of the viewer runs.
        /// </summary>
        private bool Busy { get; set; }

        /// <summary>
        /// Opens in find mode or replace mode over the text columns of <paramref name="columns"/>
        /// (header text, column name, type), with <paramref name="lastSearchString"/> to search
        /// for.
        /// </summary>
        public FindAndReplace(bool findMode, DatabaseVisualizer visualizer, List<Tuple<string, string, Type>> columns, string lastSearchString)
        {
            this.InitializeComponent();
            this.Visualizer = visualizer;
            this.Columns = columns.Where(c => c.Item3 == typeof(string)).Select(c => new Tuple<string, string>(c.Item1, c.Item2)).ToList();
            this.LookInComboBox.Items.Add(Resources.AllColumns);
            this.LookInComboBox.Items.AddRange(this.Columns.Select(c => (object)c.Item1).ToArray());
            this.LookInComboBox.SelectedIndex = 0;
            this.FindWhatTextBox.Text = lastSearchString;
            this.FindRadioButton.Checked = findMode;
            this.ReplaceRadioButton.Checked = !findMode;
            this.UpdateControls();

            this.Visualizer.BackgroundOperationStarted += this.OperationStarted;
            this.Visualizer.BackgroundOperationCompleted += this.OperationCompleted;
            this.FormClosed += (_, _) =>
            {
                this.Visualizer.BackgroundOperationStarted -= this.OperationStarted;
                this.Visualizer.BackgroundOperationCompleted -= this.OperationCompleted;
            };
        }

        /// <summary>
        /// Builds the controls: mode choice, search and replacement texts, look-in list, options,
        /// buttons and the list of matches.
        /// </summary>
        private void InitializeComponent()
        {
            this.FindRadioButton = new RadioButton();
            this.ReplaceRadioButton = new RadioButton();
            this.FindWhatLabel = new Label();
            this.FindWhatTextBox = new TextBox();
            this.ReplaceWithLabel = new Label();
            this.ReplaceWithTextBox = new TextBox();
            this.LookInLabel = new Label();
            this.LookInComboBox = new ComboBox();
            this.MatchCaseCheckBox = new CheckBox();
            this.ExactMatchCheckBox = new CheckBox();
            this.FindAllButton = new Button();
            this.ReplaceAllButton = new Button();
            this.CloseButton = new Button();
            this.ResultLabel = new Label();
            this.MatchesDataGrid = new DoubleBufferedDataGridView();
            ((System.ComponentModel.ISupportInitialize)this.MatchesDataGrid).BeginInit();
            this.SuspendLayout();

            //FindRadioButton
            this.FindRadioButton.Location = new Point(12, 9);
            this.FindRadioButton.Name = "FindRadioButton";
            this.FindRadioButton.Size = new Size(120, 20);
            this.FindRadioButton.TabIndex = 0;
            this.FindRadioButton.Text = "Find";
            this.FindRadioButton.CheckedChanged += (_, _) => this.UpdateControls();

            //ReplaceRadioButton
            this.ReplaceRadioButton.Location = new Point(138, 9);
            this.ReplaceRadioButton.Name = "ReplaceRadioButton";
            this.ReplaceRadioButton.Size = new Size(120, 20);
            this.ReplaceRadioButton.TabIndex = 1;
            this.ReplaceRadioButton.Text = "Replace";

            //FindWhatLabel
            this.FindWhatLabel.Location = new Point(12, 40);
            this.FindWhatLabel.Name = "FindWhatLabel";
            this.FindWhatLabel.Size = new Size(120, 18);
            this.FindWhatLabel.Text = "Find what";

            //FindWhatTextBox
            this.FindWhatTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.FindWhatTextBox.Location = new Point(138, 37);
            this.FindWhatTextBox.Name = "FindWhatTextBox";
            this.FindWhatTextBox.Size = new Size(290, 20);
            this.FindWhatTextBox.TabIndex = 2;
            this.FindWhatTextBox.TextChanged += this.SearchChanged;

            //ReplaceWithLabel
            this.ReplaceWithLabel.Location = new Point(12, 66);
            this.ReplaceWithLabel.Name = "ReplaceWithLabel";
            this.ReplaceWithLabel.Size = new Size(120, 18);
            this.ReplaceWithLabel.Text = "Replace with";

            //ReplaceWithTextBox
            this.ReplaceWithTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.ReplaceWithTextBox.Location = new Point(138, 63);
            this.ReplaceWithTextBox.Name = "ReplaceWithTextBox";
            this.ReplaceWithTextBox.Size = new Size(290, 20);
            this.ReplaceWithTextBox.TabIndex = 3;

            //LookInLabel
            this.LookInLabel.Location = new Point(12, 92);
            this.LookInLabel.Name = "LookInLabel";
            this.LookInLabel.Size = new Size(120, 18);
            this.LookInLabel.Text = "Look in";

            //LookInComboBox
            this.LookInComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.LookInComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.LookInComboBox.Location = new Point(138, 89);
            this.LookInComboBox.Name = "LookInComboBox";
            this.LookInComboBox.Size = new Size(290, 21);
            this.LookInComboBox.TabIndex = 4;
            this.LookInComboBox.SelectedIndexChanged += this.SearchChanged;

            //MatchCaseCheckBox
            this.MatchCaseCheckBox.Location = new Point(138, 116);
            this.MatchCaseCheckBox.Name = "MatchCaseCheckBox";
            this.MatchCaseCheckBox.Size = new Size(290, 20);
            this.MatchCaseCheckBox.TabIndex = 5;
            this.MatchCaseCheckBox.Text = "Match case";
            this.MatchCaseCheckBox.CheckedChanged += this.SearchChanged;

            //ExactMatchCheckBox
            this.ExactMatchCheckBox.Location = new Point(138, 138);
            this.ExactMatchCheckBox.Name = "ExactMatchCheckBox";
            this.ExactMatchCheckBox.Size = new Size(290, 20);
            this.ExactMatchCheckBox.TabIndex = 6;
            this.ExactMatchCheckBox.Text = "Match entire cell contents";
            this.ExactMatchCheckBox.CheckedChanged += this.SearchChanged;

            //FindAllButton
            this.FindAllButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.FindAllButton.Location = new Point(434, 35);
            this.FindAllButton.Name = "FindAllButton";
            this.FindAllButton.Size = new Size(110, 23);
            this.FindAllButton.TabIndex = 7;
            this.FindAllButton.Text = "Find all";
            this.FindAllButton.UseVisualStyleBackColor = true;
            this.FindAllButton.Click += this.FindAllButton_Click;

            //ReplaceAllButton
            this.ReplaceAllButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.ReplaceAllButton.Location = new Point(434, 61);
            this.ReplaceAllButton.Name = "ReplaceAllButton";
            this.ReplaceAllButton.Size = new Size(110, 23);
            this.ReplaceAllButton.TabIndex = 8;
            this.ReplaceAllButton.Text = "Replace all";
            this.ReplaceAllButton.UseVisualStyleBackColor = true;
            this.ReplaceAllButton.Click += this.ReplaceAllButton_Click;

            //CloseButton
            this.CloseButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.CloseButton.DialogResult = DialogResult.Cancel;
            this.CloseButton.Location = new Point(434, 87);
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.Size = new Size(110, 23);
            this.CloseButton.TabIndex = 9;
            this.CloseButton.Text = "&Close";
            this.CloseButton.UseVisualStyleBackColor = true;

            //ResultLabel
            this.ResultLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.ResultLabel.Location = new Point(12, 164);
            this.ResultLabel.Name = "ResultLabel";
            this.ResultLabel.Size = new Size(532, 18);

            //MatchesDataGrid
            this.MatchesDataGrid.AllowUserToAddRows = false;
            this.MatchesDataGrid.AllowUserToDeleteRows = false;
            this.MatchesDataGrid.AllowUserToResizeRows = false;
            this.MatchesDataGrid.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.MatchesDataGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells;
            this.MatchesDataGrid.Location = new Point(12, 185);
            this.MatchesDataGrid.MultiSelect = false;
            this.MatchesDataGrid.Name = "MatchesDataGrid";
            this.MatchesDataGrid.ReadOnly = true;
            this.MatchesDataGrid.RowHeadersVisible = false;
            this.MatchesDataGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.MatchesDataGrid.Size = new Size(532, 200);
            this.MatchesDataGrid.TabIndex = 10;
            this.MatchesDataGrid.CellClick += this.MatchesDataGrid_CellClick;

            //FindAndReplace
            this.AcceptButton = this.FindAllButton;
            this.CancelButton = this.CloseButton;
            this.ClientSize = new Size(556, 397);
            this.Controls.Add(this.FindRadioButton);
            this.Controls.Add(this.ReplaceRadioButton);
            this.Controls.Add(this.FindWhatLabel);
            this.Controls.Add(this.FindWhatTextBox);
            this.Controls.Add(this.ReplaceWithLabel);
            this.Controls.Add(this.ReplaceWithTextBox);
            this.Controls.Add(this.LookInLabel);
            this.Controls.Add(this.LookInComboBox);
            this.Controls.Add(this.MatchCaseCheckBox);
            this.Controls.Add(this.ExactMatchCheckBox);
            this.Controls.Add(this.FindAllButton);
            this.Controls.Add(this.ReplaceAllButton);
            this.Controls.Add(this.CloseButton);
            this.Controls.Add(this.ResultLabel);
            this.Controls.Add(this.MatchesDataGrid);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(480, 320);
            this.Name = "FindAndReplace";
            this.ShowInTaskbar = false;
            this.Text = "Find and replace";
            ((System.ComponentModel.ISupportInitialize)this.MatchesDataGrid).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Puts the localised caption, labels and buttons on the dialog.
        /// </summary>
        protected override void ApplyTranslations()
        {
            this.Text = Resources.FindAndReplace;
            this.FindRadioButton.Text = Resources.Find;
            this.ReplaceRadioButton.Text = Resources.Replace;
            this.FindWhatLabel.Text = Resources.FindWhat;
            this.ReplaceWithLabel.Text = Resources.ReplaceWith;
            this.LookInLabel.Text = Resources.LookIn;
            this.MatchCaseCheckBox.Text = Resources.MatchCase;
            this.ExactMatchCheckBox.Text = Resources.MatchEntireCellContents;
            this.FindAllButton.Text = Resources.FindAll;
            this.ReplaceAllButton.Text = Resources.ReplaceAll;
            this.CloseButton.Text = Resources.Close1;
        }

        /// <summary>
        /// The text that was searched for, so the viewer can offer it next time.
        /// </summary>
        public string RetrieveFormOptions()
        {
            return this.FindWhatTextBox.Text;
        }

        /// <summary>
        /// The chosen column name, or null when all text columns are searched.
        /// </summary>
        private string SelectedColumnName => this.LookInComboBox.SelectedIndex > 0 ? this.Columns[this.LookInComboBox.SelectedIndex - 1].Item2 : null;

        /// <summary>
        /// Enables the controls for the mode; replacing needs a list of matches and no running
        /// operation.
        /// </summary>
        private void UpdateControls()
        {
            bool replaceMode = this.ReplaceRadioButton.Checked;
            this.ReplaceWithLabel.Enabled = replaceMode;
            this.ReplaceWithTextBox.Enabled = replaceMode;
            this.ReplaceAllButton.Enabled = replaceMode && !this.Busy && this.MatchesDataGrid.RowCount > 0;
            this.FindAllButton.Enabled = !this.Busy;
        }

        /// <summary>
        /// A change of the search text, column or options makes the listed matches stale, so they
        /// are cleared.
        /// </summary>
        private void SearchChanged(object sender, EventArgs e)
        {
            if (this.MatchesDataGrid.DataSource != null)
            {
                this.MatchesDataGrid.DataSource = null;
                this.ResultLabel.Text = string.Empty;
                this.UpdateControls();
            }
        }

        /// <summary>
        /// Asks the viewer for every matching row of its current view.
        /// </summary>
        private void FindAllButton_Click(object sender, EventArgs e)
        {
            this.Visualizer.InvokeFindAllMatches(this.FindWhatTextBox.Text, this.MatchCaseCheckBox.Checked, this.ExactMatchCheckBox.Checked, this.SelectedColumnName == null, this.SelectedColumnName);
        }

        /// <summary>
        /// Asks the viewer to replace the search text in every listed row.
        /// </summary>
        private void ReplaceAllButton_Click(object sender, EventArgs e)
        {
            List<long> rowIndexes = ((DataTable)this.MatchesDataGrid.DataSource).Rows.Cast<DataRow>()
                                                                                .Select(r => Convert.ToInt64(r[DatabaseHelper.RowIndexColumnName]))
                                                                                .ToList();
            this.Visualizer.InvokePerformReplacements(this.FindWhatTextBox.Text, this.ReplaceWithTextBox.Text, this.MatchCaseCheckBox.Checked, this.ExactMatchCheckBox.Checked, rowIndexes, this.SelectedColumnName == null, this.SelectedColumnName);
        }

        /// <summary>
        /// Shows the row of the clicked match in the viewer, loading its page when needed.
        /// </summary>
        private void MatchesDataGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex >= 0 && !this.Busy)
            {
                DataRow match = ((DataRowView)this.MatchesDataGrid.Rows[e.RowIndex].DataBoundItem).Row;
                this.Visualizer.SelectRow(Convert.ToInt32(match["PageNum"]) - 1, Convert.ToInt64(match[DatabaseHelper.RowIndexColumnName]));
            }
        }

        /// <summary>
        /// Locks the buttons while the viewer works.
        /// </summary>
        private void OperationStarted()
        {
            this.Busy = true;
            this.UpdateControls();
        }

        /// <summary>
        /// Lists the matches of a search (a DataTable), or after a replacement (a set of changed
        /// row indexes) reports the count, clears the stale matches and reloads the viewer's page;
        /// a page reload (null) only unlocks the buttons.
        /// </summary>
        private void OperationCompleted(object result)
        {
            this.Busy = false;
            if (result is DataTable matches)
            {
                this.MatchesDataGrid.DataSource = matches;
                this.MatchesDataGrid.Columns[DatabaseHelper.RowIndexColumnName].Visible = false;
                this.ResultLabel.Text = $"{Resources.MatchesFound}: {matches.Rows.Count}";
            }
            else if (result is HashSet<long> changedRows)
            {
                this.MatchesDataGrid.DataSource = null;
                this.ResultLabel.Text = $"{Resources.RowsChanged}: {changedRows.Count}";
                this.Visualizer.InvokeDisplayUpdate();
            }
            this.UpdateControls();
        }
    }
}
