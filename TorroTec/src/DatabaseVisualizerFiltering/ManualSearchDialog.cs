/*
 * Column filter for columns with too many values to list (names, identifiers, antibiotic
 * results): the user types one search text per line, and the viewer keeps rows whose cell
 * contains any of them; a check box adds empty cells. Nothing typed and no blanks means no filter.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TorroTec.TorroTec_Resources;

namespace TorroTec.DatabaseVisualizerFiltering
{
    /// <summary>
    /// Text search filter dialog for a column of the database viewer.
    /// </summary>
    public class ManualSearchDialog : FilterDialog
    {
        internal Label SearchLabel;
        internal TextBox SearchTextBox;
        internal CheckBox BlankCheckBox;

        /// <summary>
        /// Shows the texts of <paramref name="currentFilter"/> (which may be null), one per line,
        /// and checks the blank box when it holds the blank marker.
        /// </summary>
        public ManualSearchDialog(string columnHeader, string sortValue, List<string> currentFilter) : base(columnHeader, sortValue)
        {
            this.InitializeComponent();
            if (currentFilter != null)
            {
                this.SearchTextBox.Lines = currentFilter.Where(v => v != BlankValue).ToArray();
                this.BlankCheckBox.Checked = currentFilter.Contains(BlankValue);
            }
            this.ActiveControl = this.SearchTextBox;
        }

        /// <summary>
        /// Puts the caption, the text box and the blank box in the filter area.
        /// </summary>
        private void InitializeComponent()
        {
            this.SearchLabel = new Label();
            this.SearchTextBox = new TextBox();
            this.BlankCheckBox = new CheckBox();
            this.FilterPanel.SuspendLayout();
            this.SuspendLayout();

            //SearchLabel
            this.SearchLabel.Location = new Point(0, 0);
            this.SearchLabel.Name = "SearchLabel";
            this.SearchLabel.Size = new Size(236, 18);
            this.SearchLabel.Text = "Contains (one entry per line)";

            //SearchTextBox
            this.SearchTextBox.AcceptsReturn = true;
            this.SearchTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.SearchTextBox.Location = new Point(0, 20);
            this.SearchTextBox.Multiline = true;
            this.SearchTextBox.Name = "SearchTextBox";
            this.SearchTextBox.ScrollBars = ScrollBars.Vertical;
            this.SearchTextBox.Size = new Size(236, 154);
            this.SearchTextBox.TabIndex = 0;

            //BlankCheckBox
            this.BlankCheckBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.BlankCheckBox.Location = new Point(0, 180);
            this.BlankCheckBox.Name = "BlankCheckBox";
            this.BlankCheckBox.Size = new Size(236, 20);
            this.BlankCheckBox.TabIndex = 1;
            this.BlankCheckBox.Text = "(Blank)";

            //ManualSearchDialog
            this.FilterPanel.Controls.Add(this.SearchLabel);
            this.FilterPanel.Controls.Add(this.SearchTextBox);
            this.FilterPanel.Controls.Add(this.BlankCheckBox);
            this.Name = "ManualSearchDialog";
            this.FilterPanel.ResumeLayout(false);
            this.FilterPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Adds the search caption and the blank marker to the shared texts.
        /// </summary>
        protected override void ApplyTranslations()
        {
            base.ApplyTranslations();
            this.SearchLabel.Text = Resources.ContainsOneEntryPerLine;
            this.BlankCheckBox.Text = BlankValue;
        }

        /// <summary>
        /// Hands back the sort direction and the non-empty lines, plus the blank marker when the
        /// blank box is checked; the filter is null when there is neither.
        /// </summary>
        public void RetrieveFormOptions(ref string sortValue, ref List<string> filter)
        {
            sortValue = this.SelectedSortValue;
            List<string> entries = this.SearchTextBox.Lines.Where(l => !string.IsNullOrWhiteSpace(l)).Distinct().ToList();
            if (this.BlankCheckBox.Checked) { entries.Add(BlankValue); }
            filter = entries.Count > 0 ? entries : null;
        }
    }
}
