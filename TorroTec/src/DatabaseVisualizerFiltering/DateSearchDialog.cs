/*
 * Column filter for date columns: an optional first and last day. An unticked bound is open and
 * handed back as DateTime.MinValue, which the viewer reads as no bound; the last day is included.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TorroTec.TorroTec_Resources;

namespace TorroTec.DatabaseVisualizerFiltering
{
    /// <summary>
    /// Date range filter dialog for a column of the database viewer.
    /// </summary>
    public class DateSearchDialog : FilterDialog
    {
        internal Label StartDateLabel;
        internal DateTimePicker StartDatePicker;
        internal Label EndDateLabel;
        internal DateTimePicker EndDatePicker;

        /// <summary>
        /// Shows the current bounds; a bound of DateTime.MinValue is shown unticked.
        /// </summary>
        public DateSearchDialog(string columnHeader, string sortValue, DateTime startDate, DateTime endDate) : base(columnHeader, sortValue)
        {
            this.InitializeComponent();
            SetBound(this.StartDatePicker, startDate);
            SetBound(this.EndDatePicker, endDate);
        }

        /// <summary>
        /// Ticks the picker and shows the date, or leaves it unticked on today for an open bound.
        /// </summary>
        private static void SetBound(DateTimePicker picker, DateTime value)
        {
            picker.Value = value == DateTime.MinValue ? DateTime.Today : value;
            picker.Checked = value != DateTime.MinValue;
        }

        /// <summary>
        /// Puts the two labelled date pickers in the filter area.
        /// </summary>
        private void InitializeComponent()
        {
            this.StartDateLabel = new Label();
            this.StartDatePicker = new DateTimePicker();
            this.EndDateLabel = new Label();
            this.EndDatePicker = new DateTimePicker();
            this.FilterPanel.SuspendLayout();
            this.SuspendLayout();

            //StartDateLabel
            this.StartDateLabel.Location = new Point(0, 0);
            this.StartDateLabel.Name = "StartDateLabel";
            this.StartDateLabel.Size = new Size(236, 18);
            this.StartDateLabel.Text = "Start date";

            //StartDatePicker
            this.StartDatePicker.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.StartDatePicker.Format = DateTimePickerFormat.Short;
            this.StartDatePicker.Location = new Point(0, 20);
            this.StartDatePicker.Name = "StartDatePicker";
            this.StartDatePicker.ShowCheckBox = true;
            this.StartDatePicker.Size = new Size(236, 20);
            this.StartDatePicker.TabIndex = 0;

            //EndDateLabel
            this.EndDateLabel.Location = new Point(0, 50);
            this.EndDateLabel.Name = "EndDateLabel";
            this.EndDateLabel.Size = new Size(236, 18);
            this.EndDateLabel.Text = "End date";

            //EndDatePicker
            this.EndDatePicker.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.EndDatePicker.Format = DateTimePickerFormat.Short;
            this.EndDatePicker.Location = new Point(0, 70);
            this.EndDatePicker.Name = "EndDatePicker";
            this.EndDatePicker.ShowCheckBox = true;
            this.EndDatePicker.Size = new Size(236, 20);
            this.EndDatePicker.TabIndex = 1;

            //DateSearchDialog
            this.FilterPanel.Controls.Add(this.StartDateLabel);
            this.FilterPanel.Controls.Add(this.StartDatePicker);
            this.FilterPanel.Controls.Add(this.EndDateLabel);
            this.FilterPanel.Controls.Add(this.EndDatePicker);
            this.Name = "DateSearchDialog";
            this.FilterPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.MinimumSize = new Size(240, 260);
            this.ClientSize = new Size(260, 267);
        }

        /// <summary>
        /// Adds the two date captions to the shared texts.
        /// </summary>
        protected override void ApplyTranslations()
        {
            base.ApplyTranslations();
            this.StartDateLabel.Text = Resources.StartDate;
            this.EndDateLabel.Text = Resources.EndDate;
        }

        /// <summary>
        /// Hands back the sort direction and the ticked bounds as dates; an unticked bound is
        /// DateTime.MinValue.
        /// </summary>
        public void RetrieveFormOptions(ref string sortValue, ref DateTime startDate, ref DateTime endDate)
        {
            sortValue = this.SelectedSortValue;
            startDate = this.StartDatePicker.Checked ? this.StartDatePicker.Value.Date : DateTime.MinValue;
            endDate = this.EndDatePicker.Checked ? this.EndDatePicker.Value.Date : DateTime.MinValue;
        }
    }
}
