/*
 * Tests of the output database viewer, driven through its own dialogs: a column filter with a
 * sort, find-and-replace writing to the file, and a reset of the sort on a converted output.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using TorroTec;
using TorroTec.DataManipulation;
using TorroTec.DatabaseVisualizerFiltering;
using Xunit;

namespace BacLink.Tests
{
    /// <summary>
    /// Drives the output database viewer as a user would, against a small SQLite file built for
    /// each test or a copy of a real conversion's output. The viewer is shown modelessly and
    /// messages are pumped until its Find and Replace button is enabled, which the tests take as
    /// the end of each load or reload. Modal dialogs block their caller, so a WinForms timer finds
    /// the shown dialog and fills it in from inside the dialog's own message loop. Results are read
    /// from the grid, or straight from the file through Sql.
    /// </summary>
    public class ViewerTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "baclink-viewer-" + Guid.NewGuid().ToString("N"));
        private readonly string file;

        public ViewerTests()
        {
            Directory.CreateDirectory(folder);
            file = Path.Combine(folder, "out.sqlite");
            SQLiteConnection.CreateFile(file);
            Sql($"CREATE TABLE [{DatabaseHelper.IsolatesTableName}] ([{DatabaseHelper.RowIndexColumnName}] INTEGER PRIMARY KEY, [{CommonFields.Origin.PatientID}] TEXT(20), [{CommonFields.Microbiology.Organism}] TEXT(3))");
            // Five rows: the patient IDs mix case and underscores so literal matching of "p_1" can
            // be told apart, and eco and kpn each appear twice.
            Sql($"INSERT INTO [{DatabaseHelper.IsolatesTableName}] VALUES (1, 'P_1', 'eco'), (2, 'P1', 'kpn'), (3, 'Q_12', 'sau'), (4, 'p_1x', 'eco'), (5, 'R7', 'kpn')");
        }

        public void Dispose() => Directory.Delete(folder, true);

        /// <summary>
        /// Opens a fresh connection for each call and returns each row as its values joined by "|",
        /// such as "1|P_1|eco"; a statement that returns no rows gives an empty list.
        /// </summary>
        private List<string> Sql(string text)
        {
            var values = new List<string>();
            using (var connection = new SQLiteConnection(SQLite_Database.GetSQLiteConnectionString(file)))
            {
                connection.Open();
                using (var command = new SQLiteCommand(text, connection))
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read()) { values.Add(string.Join("|", Enumerable.Range(0, reader.FieldCount).Select(reader.GetValue))); }
                }
            }
            return values;
        }

        /// <summary>Pumps messages until the condition holds, failing after 20 seconds.</summary>
        private static void Pump(Func<bool> condition)
        {
            DateTime limit = DateTime.Now.AddSeconds(20);
            while (!condition())
            {
                Assert.True(DateTime.Now < limit, "timed out");
                // DoEvents lets the viewer and its dialogs handle their queued messages, including
                // timer ticks, while the test thread waits.
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>Runs open, which shows a modal T, and drives the dialog once it is shown.</summary>
        private static void WithDialog<T>(Action open, Action<T> drive) where T : Form
        {
            // A WinForms timer ticks on the UI thread, so it still fires while ShowDialog inside
            // open runs its modal loop.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (_, _) =>
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                // The timer stops before drive runs, because drive may pump messages itself and a
                // second tick would drive the same dialog again.
                if (dialog != null) { timer.Stop(); drive(dialog); }
            };
            timer.Start();
            // Returns only after the dialog has closed, so the timer is disposed once it is no
            // longer needed.
            open();
            timer.Dispose();
        }

        /// <summary>
        /// Searches all nested controls by name; Single fails unless exactly one matches.
        /// </summary>
        private static TControl Find<TControl>(Control parent, string name) where TControl : Control => (TControl)parent.Controls.Find(name, true).Single();

        private static DatabaseVisualizer OpenViewer(string file, out DataGridView grid)
        {
            var viewer = new DatabaseVisualizer(file);
            viewer.Show();
            grid = Find<DataGridView>(viewer, "VisualizerDataGrid");
            Button findButton = Find<Button>(viewer, "FindAndReplaceButton");
            Pump(() => findButton.Enabled);
            return viewer;
        }

        private static void ClickHeader(DatabaseVisualizer viewer, DataGridView grid, string column)
        {
            // OnColumnHeaderMouseClick is protected, so it is called through reflection; row index
            // -1 marks the header, with one left click.
            typeof(DataGridView).GetMethod("OnColumnHeaderMouseClick", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(grid, new object[] { new DataGridViewCellMouseEventArgs(grid.Columns[column].Index, -1, 0, 0, new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0)) });
            Button findButton = Find<Button>(viewer, "FindAndReplaceButton");
            // The header click starts a reload, so the test waits for the button to be enabled
            // again.
            Pump(() => findButton.Enabled);
        }

        /// <summary>
        /// Convert.ToString turns a null cell into an empty string instead of throwing.
        /// </summary>
        private static string[] Shown(DataGridView grid, string column) => grid.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[column].Value)).ToArray();

        [Fact]
        public void ColumnFiltersAndSortSelectTheExpectedRows()
        {
            string organism = CommonFields.Microbiology.Organism, patient = CommonFields.Origin.PatientID;
            using (DatabaseVisualizer viewer = OpenViewer(file, out DataGridView grid))
            {
                // Before any filter the rows appear in row-index order.
                Assert.Equal(new[] { "P_1", "P1", "Q_12", "p_1x", "R7" }, Shown(grid, patient));

                // Organism: drop kpn from the distinct values and sort descending.
                WithDialog<EnumeratedFilterDialog>(() => ClickHeader(viewer, grid, organism), dialog =>
                {
                    var values = Find<CheckedListBox>(dialog, "ValuesCheckedListBox");
                    // The distinct values are listed once each and in ascending order.
                    Assert.Equal(new[] { "eco", "kpn", "sau" }, values.Items.Cast<string>());
                    values.SetItemChecked(values.Items.IndexOf("kpn"), false);
                    Find<RadioButton>(dialog, "DescendingRadioButton").Checked = true;
                    Find<Button>(dialog, "OKButton").PerformClick();
                });
                // Rows 2 and 5 (kpn) drop out; descending puts sau (Q_12) first, then the two eco
                // rows in their original order.
                Assert.Equal(new[] { "Q_12", "P_1", "p_1x" }, Shown(grid, patient));

                // Patient ID: "_1" is literal text, not a LIKE wildcard, and the case is ignored.
                WithDialog<ManualSearchDialog>(() => ClickHeader(viewer, grid, patient), dialog =>
                {
                    Find<TextBox>(dialog, "SearchTextBox").Text = "p_1";
                    Find<Button>(dialog, "OKButton").PerformClick();
                });
                // This filter applies on top of the organism filter, so Q_12 goes and P_1 and p_1x
                // stay, while P1, which only a wildcard could match, is gone already.
                Assert.Equal(new[] { "P_1", "p_1x" }, Shown(grid, patient));
            }
        }

        [Fact]
        public void ReplaceAllChangesExactlyTheMatchingRowsInTheFile()
        {
            using (DatabaseVisualizer viewer = OpenViewer(file, out DataGridView grid))
            {
                WithDialog<FindAndReplace>(() => Find<Button>(viewer, "FindAndReplaceButton").PerformClick(), dialog =>
                {
                    Find<RadioButton>(dialog, "ReplaceRadioButton").Checked = true;
                    Find<TextBox>(dialog, "FindWhatTextBox").Text = "p_1";
                    Find<TextBox>(dialog, "ReplaceWithTextBox").Text = "X";
                    Find<Button>(dialog, "FindAllButton").PerformClick();
                    var matches = Find<DataGridView>(dialog, "MatchesDataGrid");
                    // Waits for the search to fill the matches grid: P_1 and p_1x, but not P1.
                    Pump(() => matches.RowCount == 2);
                    Button replaceAll = Find<Button>(dialog, "ReplaceAllButton");
                    Assert.True(replaceAll.Enabled);
                    replaceAll.PerformClick();
                    // A cleared matches grid with Find All enabled again is taken as the end of
                    // the replacement.
                    Pump(() => matches.DataSource == null && Find<Button>(dialog, "FindAllButton").Enabled);
                    dialog.Close();
                });
            }
            // Read from the file, not the grid, to show the change was written; "p_1x" becomes
            // "Xx", so only the matched part, found regardless of case, is replaced.
            Assert.Equal(new[] { "1|X|eco", "2|P1|kpn", "3|Q_12|sau", "4|Xx|eco", "5|R7|kpn" },
                Sql($"SELECT * FROM [{DatabaseHelper.IsolatesTableName}] ORDER BY 1"));
        }

        /// <summary>
        /// Converts three isolates (patient, organism, one MIC) as a batch run does, with the
        /// conversion harness of ImportTests, into converted.sqlite beside the hand-made file.
        /// </summary>
        private string ConvertedOutput()
        {
            // The import harness is disposable, so the output is copied out before it is disposed.
            using (var import = new ImportTests())
            {
                File.WriteAllText(import.folder + "input.txt", "PID,ORG,AMP\r\nP1,S. aureus,8\r\nP2,ECOLI,16\r\nP3,S. aureus,4\r\n");
                import.Convert(import.NewConfiguration(BacLinkInputFileFormats.TextDelimited, singleRows: true), ImportTests.StandardFields(("PID", f => f.PatientNumber), ("ORG", f => f.Organism)),
                               ImportTests.FixedDrugs("AMP"), "input.txt");
                File.Copy(import.folder + "out.sqlite", Path.Combine(folder, "converted.sqlite"));
            }
            return Path.Combine(folder, "converted.sqlite");
        }

        [Fact]
        public void ResetTableClearsTheSortAndItsHeaderGlyph()
        {
            string organism = CommonFields.Microbiology.Organism, patient = CommonFields.Origin.PatientID;
            using (DatabaseVisualizer viewer = OpenViewer(ConvertedOutput(), out DataGridView grid))
            {
                WithDialog<EnumeratedFilterDialog>(() => ClickHeader(viewer, grid, organism), dialog =>
                {
                    Find<RadioButton>(dialog, "AscendingRadioButton").Checked = true;
                    Find<Button>(dialog, "OKButton").PerformClick();
                });
                // Ascending by organism puts P2 first; P1 and P3 share an organism and keep their
                // order.
                Assert.Equal(new[] { "P2", "P1", "P3" }, Shown(grid, patient));
                Assert.Equal(SortOrder.Ascending, grid.Columns[organism].HeaderCell.SortGlyphDirection);

                Button findButton = Find<Button>(viewer, "FindAndReplaceButton");
                Find<Button>(viewer, "ResetTableButton").PerformClick();
                Pump(() => findButton.Enabled);

                // The reset brings back row-index order and clears the glyph from every column.
                Assert.Equal(new[] { "P1", "P2", "P3" }, Shown(grid, patient));
                Assert.All(grid.Columns.Cast<DataGridViewColumn>(), c => Assert.Equal(SortOrder.None, c.HeaderCell.SortGlyphDirection));
            }
        }
    }
}
