/*
 * Column filter that lists the column's distinct values with check boxes: the checked values are
 * the ones the viewer keeps. All values checked means no filter. An empty cell is listed as the
 * blank marker, which the viewer turns into a test for empty cells.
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
    /// Pick-from-values filter dialog for a column of the database viewer.
    /// </summary>
    public class EnumeratedFilterDialog : FilterDialog
    {
        internal CheckBox SelectAllCheckBox;
        internal CheckedListBox ValuesCheckedListBox;

        /// <summary>
        /// Lists <paramref name="columnValues"/> (blank values shown as the blank marker), checked
        /// when they are in <paramref name="currentFilter"/>, or all checked when it is null.
        /// </summary>
        public EnumeratedFilterDialog(string columnHeader, string sortValue, List<string> columnValues, List<string> currentFilter) : base(columnHeader, sortValue)
        {
            this.InitializeComponent();
            foreach (string value in columnValues.Select(v => string.IsNullOrEmpty(v) ? BlankValue : v).Distinct())
            {
                this.ValuesCheckedListBox.Items.Add(value, currentFilter == null || currentFilter.Contains(value));
            }
            this.SelectAllCheckBox.Checked = this.ValuesCheckedListBox.CheckedItems.Count == this.ValuesCheckedListBox.Items.Count;
            this.SelectAllCheckBox.CheckedChanged += this.SelectAllCheckBox_CheckedChanged;
            this.ValuesCheckedListBox.ItemCheck += this.ValuesCheckedListBox_ItemCheck;
        }

        /// <summary>
        /// True while the select-all box checks or clears the values, so that their changes do
        /// not set the box back.
        /// </summary>
        private bool SettingAll { get; set; }

        /// <summary>
        /// Puts the select-all box above the value list in the filter area.
        /// </summary>
        private void InitializeComponent()
        {
            this.SelectAllCheckBox = new CheckBox();
            this.ValuesCheckedListBox = new CheckedListBox();
            this.FilterPanel.SuspendLayout();
            this.SuspendLayout();

            //SelectAllCheckBox
            this.SelectAllCheckBox.Location = new Point(0, 0);
            this.SelectAllCheckBox.Name = "SelectAllCheckBox";
            this.SelectAllCheckBox.Size = new Size(236, 20);
            this.SelectAllCheckBox.TabIndex = 0;
            this.SelectAllCheckBox.Text = "Select all";

            //ValuesCheckedListBox
            this.ValuesCheckedListBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.ValuesCheckedListBox.CheckOnClick = true;
            this.ValuesCheckedListBox.IntegralHeight = false;
            this.ValuesCheckedListBox.Location = new Point(0, 22);
            this.ValuesCheckedListBox.Name = "ValuesCheckedListBox";
            this.ValuesCheckedListBox.Size = new Size(236, 178);
            this.ValuesCheckedListBox.TabIndex = 1;

            //EnumeratedFilterDialog
            this.FilterPanel.Controls.Add(this.SelectAllCheckBox);
            this.FilterPanel.Controls.Add(this.ValuesCheckedListBox);
            this.Name = "EnumeratedFilterDialog";
            this.FilterPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Adds the select-all caption to the shared texts.
        /// </summary>
        protected override void ApplyTranslations()
        {
            base.ApplyTranslations();
            this.SelectAllCheckBox.Text = Resources.SelectAll;
        }

        /// <summary>
        /// Checks or clears every value.
        /// </summary>
        private void SelectAllCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (this.SettingAll) { return; }
            this.SettingAll = true;
            for (int i = 0; i < this.ValuesCheckedListBox.Items.Count; i++)
            {
                this.ValuesCheckedListBox.SetItemChecked(i, this.SelectAllCheckBox.Checked);
            }
            this.SettingAll = false;
        }

        /// <summary>
        /// Keeps the select-all box checked exactly when every value is checked, counting the
        /// value whose check is about to change.
        /// </summary>
        private void ValuesCheckedListBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (this.SettingAll) { return; }
            int checkedCount = this.ValuesCheckedListBox.CheckedItems.Count
                + (e.NewValue == CheckState.Checked ? 1 : 0) - (e.CurrentValue == CheckState.Checked ? 1 : 0);
            this.SettingAll = true;
            this.SelectAllCheckBox.Checked = checkedCount == this.ValuesCheckedListBox.Items.Count;
            this.SettingAll = false;
        }

        /// <summary>
        /// Hands back the sort direction and the checked values; the filter is null when every
        /// value is checked.
        /// </summary>
        public void RetrieveFormOptions(ref string sortValue, ref List<string> filter)
        {
            sortValue = this.SelectedSortValue;
            filter = this.ValuesCheckedListBox.CheckedItems.Count == this.ValuesCheckedListBox.Items.Count
                ? null
                : this.ValuesCheckedListBox.CheckedItems.Cast<string>().ToList();
        }
    }
}
