/*
 * Test of merging one database file into another.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using TorroTec;
using TorroTec.DataManipulation;
using Xunit;

namespace BacLink.Tests
{
    public class FileFormatTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "baclink-files-" + Guid.NewGuid().ToString("N"));

        public FileFormatTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

        private static object Sql(string database, string sql)
        {
            using (var connection = new SQLiteConnection(SQLite_Database.GetSQLiteConnectionString(database)))
            using (var command = new SQLiteCommand(sql, connection))
            {
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        [Fact]
        public void ConcatenatorMergesOneSQLiteFileIntoAnother()
        {
            string input = Path.Combine(folder, "in.sqlite"), output = Path.Combine(folder, "out.sqlite");
            Sql(input, "CREATE TABLE Isolates (ROW_IDX INTEGER PRIMARY KEY AUTOINCREMENT, ORGANISM TEXT, AMP_ND10 TEXT);"
                + "INSERT INTO Isolates (ORGANISM, AMP_ND10) VALUES ('eco', '6'), ('sau', '25');"
                + "CREATE TABLE Notes (NOTE TEXT); CREATE INDEX NoteIndex ON Notes (NOTE); INSERT INTO Notes VALUES ('new');");
            Sql(output, "CREATE TABLE Isolates (ROW_IDX INTEGER PRIMARY KEY AUTOINCREMENT, ORGANISM TEXT); INSERT INTO Isolates (ORGANISM) VALUES ('kpn');");
            var archives = new List<string>();

            new Concatenator("\"" + input + "\"", output, Encoding.ASCII,
                (source, target, name) => archives.Add(name + ":" + string.Join(",", Directory.GetFiles(source).Select(Path.GetFileName)))).RunInThread();

            Assert.Equal(3L, Sql(output, "SELECT COUNT(*) FROM Isolates"));
            Assert.Equal("25", Sql(output, "SELECT AMP_ND10 FROM Isolates WHERE ORGANISM = 'sau' AND ROW_IDX = 3"));
            Assert.Equal("new", Sql(output, "SELECT NOTE FROM Notes"));
            Assert.Equal(1L, Sql(output, "SELECT COUNT(*) FROM sqlite_master WHERE name = 'NoteIndex'"));
            // The output is archived once, alone, before its tables change.
            Assert.Matches(@"^out_\d{8}_\d{6}\.zip:out\.sqlite$", Assert.Single(archives));
        }
    }
}
