/*
 * The part shared by the database viewer's three column filter dialogs: the column's name, a
 * choice of sort direction and the OK and Cancel buttons. Each dialog puts its own filter controls
 * in FilterPanel. The viewer places the dialog at the mouse and reads the choices back after OK.
 */
using System.Drawing;
using System.Windows.Forms;
using TorroTec.TorroTec_Resources;

namespace TorroTec.DatabaseVisualizerFiltering
{
    /// <summary>
    /// Base of the column filter dialogs: column caption, sort choice, filter area and buttons.
    /// </summary>
    public class FilterDialog : FormTemplate
    {
        internal Label ColumnLabel;
        internal GroupBox SortGroupBox;
        internal RadioButton NotSortedRadioButton;
        internal RadioButton AscendingRadioButton;
        internal RadioButton DescendingRadioButton;
        internal Panel FilterPanel;
        internal Button OKButton;
        internal Button Cancel_Button;

        /// <summary>
        /// The list entry that stands for an empty cell, the same text as the viewer's BlankValue.
        /// </summary>
        protected static string BlankValue => $"({Resources.Blank})";

        /// <summary>
        /// Shows <paramref name="columnHeader"/> and checks the sort direction
        /// <paramref name="sortValue"/> (one of DatabaseVisualizer.SortOptions).
        /// </summary>
        protected FilterDialog(string columnHeader, string sortValue)
        {
            this.InitializeComponent();
            this.ColumnLabel.Text = columnHeader;
            this.AscendingRadioButton.Checked = sortValue == DatabaseVisualizer.SortOptions.Ascending;
            this.DescendingRadioButton.Checked = sortValue == DatabaseVisualizer.SortOptions.Descending;
            this.NotSortedRadioButton.Checked = !this.AscendingRadioButton.Checked && !this.DescendingRadioButton.Checked;
        }

        /// <summary>
        /// The chosen sort direction, as a DatabaseVisualizer.SortOptions value.
        /// </summary>
        protected string SelectedSortValue
        {
            get
            {
                if (this.AscendingRadioButton.Checked) { return DatabaseVisualizer.SortOptions.Ascending; }
                if (this.DescendingRadioButton.Checked) { return DatabaseVisualizer.SortOptions.Descending; }
                return DatabaseVisualizer.SortOptions.NotSorted;
            }
        }

        /// <summary>
        /// Builds the shared controls; the filter area takes the room left between the sort box
        /// and the buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.ColumnLabel = new Label();
            this.SortGroupBox = new GroupBox();
            this.NotSortedRadioButton = new RadioButton();
            this.AscendingRadioButton = new RadioButton();
            this.DescendingRadioButton = new RadioButton();
            this.FilterPanel = new Panel();
            this.OKButton = new Button();
            this.Cancel_Button = new Button();
            this.SortGroupBox.SuspendLayout();
            this.SuspendLayout();

            //ColumnLabel
            this.ColumnLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.ColumnLabel.AutoEllipsis = true;
            this.ColumnLabel.Font = new Font(this.Font, FontStyle.Bold);
            this.ColumnLabel.Location = new Point(12, 9);
            this.ColumnLabel.Name = "ColumnLabel";
            this.ColumnLabel.Size = new Size(236, 18);

            //NotSortedRadioButton
            this.NotSortedRadioButton.Location = new Point(10, 18);
            this.NotSortedRadioButton.Name = "NotSortedRadioButton";
            this.NotSortedRadioButton.Size = new Size(210, 20);
            this.NotSortedRadioButton.TabIndex = 0;
            this.NotSortedRadioButton.Text = "Not sorted";

            //AscendingRadioButton
            this.AscendingRadioButton.Location = new Point(10, 40);
            this.AscendingRadioButton.Name = "AscendingRadioButton";
            this.AscendingRadioButton.Size = new Size(210, 20);
            this.AscendingRadioButton.TabIndex = 1;
            this.AscendingRadioButton.Text = "Ascending";

            //DescendingRadioButton
            this.DescendingRadioButton.Location = new Point(10, 62);
            this.DescendingRadioButton.Name = "DescendingRadioButton";
            this.DescendingRadioButton.Size = new Size(210, 20);
            this.DescendingRadioButton.TabIndex = 2;
            this.DescendingRadioButton.Text = "Descending";

            //SortGroupBox
            this.SortGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.SortGroupBox.Controls.Add(this.NotSortedRadioButton);
            this.SortGroupBox.Controls.Add(this.AscendingRadioButton);
            this.SortGroupBox.Controls.Add(this.DescendingRadioButton);
            this.SortGroupBox.Location = new Point(12, 30);
            this.SortGroupBox.Name = "SortGroupBox";
            this.SortGroupBox.Size = new Size(236, 90);
            this.SortGroupBox.TabIndex = 0;
            this.SortGroupBox.TabStop = false;
            this.SortGroupBox.Text = "Sort";

            //FilterPanel
            this.FilterPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.FilterPanel.Location = new Point(12, 126);
            this.FilterPanel.Name = "FilterPanel";
            this.FilterPanel.Size = new Size(236, 200);
            this.FilterPanel.TabIndex = 1;

            //OKButton
            this.OKButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.OKButton.DialogResult = DialogResult.OK;
            this.OKButton.Location = new Point(76, 332);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new Size(83, 23);
            this.OKButton.TabIndex = 2;
            this.OKButton.Text = "&OK";
            this.OKButton.UseVisualStyleBackColor = true;

            //Cancel_Button
            this.Cancel_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.Cancel_Button.DialogResult = DialogResult.Cancel;
            this.Cancel_Button.Location = new Point(165, 332);
            this.Cancel_Button.Name = "Cancel_Button";
            this.Cancel_Button.Size = new Size(83, 23);
            this.Cancel_Button.TabIndex = 3;
            this.Cancel_Button.Text = "&Cancel";
            this.Cancel_Button.UseVisualStyleBackColor = true;

            //FilterDialog
            this.AcceptButton = this.OKButton;
            this.CancelButton = this.Cancel_Button;
            this.ClientSize = new Size(260, 367);
            this.Controls.Add(this.ColumnLabel);
            this.Controls.Add(this.SortGroupBox);
            this.Controls.Add(this.FilterPanel);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.Cancel_Button);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.MinimumSize = new Size(240, 300);
            this.Name = "FilterDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.SortGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Relabels the sort choices and the buttons; the dialogs add their own texts.
        /// </summary>
        protected override void ApplyTranslations()
        {
            this.Text = Resources.Search;
            this.SortGroupBox.Text = Resources.Sort;
            this.NotSortedRadioButton.Text = Resources.NotSorted;
            this.AscendingRadioButton.Text = Resources.SortAscending;
            this.DescendingRadioButton.Text = Resources.SortDescending;
            this.OKButton.Text = Resources.OK1;
            this.Cancel_Button.Text = Resources.Cancel1;
        }
    }
}
