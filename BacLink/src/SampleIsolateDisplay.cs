/*
 * Shows one isolate record in two read-only grids: the upper grid binds a field table (field name,
 * local value, converted value) and the lower grid binds an antibiotic table, both built by the
 * static factory methods here. The caller fills the tables, passes them to the constructor, shows
 * the form and reads DialogResult, which is OK from Next and Cancel from Cancel. Every grid resize
 * splits the columns into thirds, but only once the constructor has bound the tables and set
 * Initialized.
 */
using System;
using System.Data;
using System.Windows.Forms;
using TorroTec;
using static AMRIE.Library.Extensions;
using TorroTec.TorroTec_Resources;

namespace BacLink
{
    public partial class SampleIsolateDisplay : FormTemplate
    {
        #region Methods
        /// <summary>
        /// Both tables must have at least three columns, because the header and alignment steps
        /// index columns 0 to 2; the factory methods below give exactly three.
        /// </summary>
        public SampleIsolateDisplay(long recordNumber, DataTable sampleDataTable, DataTable antibioticDataTable)
        {
            InitializeComponent();
            // Initialize headers.
            Text = $"{TorroTec.Properties.Resources.NonTranslatedResources.BacLink_SoftwareTitle} - {Resources.Isolate} {recordNumber}";
            var sampleData = SampleDataGrid;
            sampleData.DataSource = sampleDataTable;
            sampleData.Columns[0].HeaderText = Resources.FieldName;
            sampleData.Columns[1].HeaderText = Resources.LocalValue;
            sampleData.Columns[2].HeaderText = Resources.CALNEVIOValue;
            // Initialize antibiotics.
            var antibioticData = AntibioticDataGrid;
            antibioticData.DataSource = antibioticDataTable;
            antibioticData.Columns[0].CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            antibioticData.Columns[1].CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            antibioticData.Columns[2].CellTemplate.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

            // Set last so that resize events raised while the grids are created and bound are
            // ignored until their columns exist.
            Initialized = true;
        }

        private bool Initialized { get; set; }

        /// <summary>
        /// On load, activate hinged data grid.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        private void LoadForm(object s, EventArgs e)
        {
            // Resizes raised before Initialized was set did nothing, so each grid is sized here
            // once explicitly.
            DataGridResizeHandler(SampleDataGrid, new EventArgs());
            DataGridResizeHandler(AntibioticDataGrid, new EventArgs());
            Activate();
        }

        private void NextButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }
        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Splits the usable width into thirds and gives the rounding remainder to the last column
        /// so the three fill it exactly; for a width of 659, colWidth is 219 and the widths are
        /// 219, 219 and 221.
        /// </summary>
        private void DataGridResizeHandler(object s, EventArgs e)
        {
            if (Initialized)
            {
                var grid = (DoubleBufferedDataGridView)s;
                int gridWidth = grid.GetUsableGridWidth();
                int colWidth = gridWidth / 3;
                grid.Columns[0].Width = colWidth;
                grid.Columns[1].Width = colWidth;
                grid.Columns[2].Width = gridWidth - 2 * colWidth;
            }
        }

        #endregion

        #region Initialization

        protected override void ApplyTranslations()
        {
            Cancel_Button.Text = Resources.Cancel1;
            NextButton.Text = Resources.Next1;
        }

        /// <summary>
        /// Column names come from SampleDataTableColumns, so callers adding rows can refer to them
        /// by name.
        /// </summary>
        public static DataTable CreateSampleDataTable()
        {
            var table = new DataTable();
            table.Columns.Add(new DataColumn(SampleDataTableColumns.FieldName, typeof(string)) { MaxLength = 256 });
            table.Columns.Add(new DataColumn(SampleDataTableColumns.LocalVal, typeof(string)) { MaxLength = 256 });
            table.Columns.Add(new DataColumn(SampleDataTableColumns.CALNEVIOVal, typeof(string)) { MaxLength = 256 });
            return table;
        }

        public static DataTable CreateSampleAntibioticDataTable()
        {
            var table = new DataTable();
            // These names are never shown, because the antibiotic grid hides its column headers.
            table.Columns.Add(new DataColumn("Col1", typeof(string)) { MaxLength = 256 });
            table.Columns.Add(new DataColumn("Col2", typeof(string)) { MaxLength = 256 });
            table.Columns.Add(new DataColumn("Col3", typeof(string)) { MaxLength = 256 });
            return table;
        }

        public class SampleDataTableColumns
        {
            public static string FieldName { get; private set; } = "FieldName";
            public static string LocalVal { get; private set; } = "LocalVal";
            public static string CALNEVIOVal { get; private set; } = "CalnevioVal";
        }

        #endregion
    }
}
