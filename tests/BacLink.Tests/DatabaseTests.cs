/*
 * Tests of the shared-resource lock, atomic report publication and the SQLite table helpers.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.CSharp;
using TorroTec;
using TorroTec.DataManipulation;
using Xunit;

namespace BacLink.Tests
{
    public class DatabaseTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "baclink-db-" + Guid.NewGuid().ToString("N"));

        public DatabaseTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

        /// <summary>
        /// Runs a separate process that tries the "destination" lock once, as MainModule.Main
        /// does, and returns its exit code: 0 when it got the lock, 3 when it was refused.
        /// </summary>
        private static int TryLockInAnotherProcess(string key)
        {
            string exe = Path.Combine(Path.GetDirectoryName(typeof(SharedResourceLock).Assembly.Location), "LockProbe.exe");
            if (!File.Exists(exe))
            {
                var parameters = new CompilerParameters(new[] { "System.dll", typeof(SharedResourceLock).Assembly.Location }, exe) { GenerateExecutable = true };
                CompilerResults compiled = new CSharpCodeProvider().CompileAssemblyFromSource(parameters,
                    "class Probe { static int Main(string[] a) { System.IDisposable d = null; " +
                    "return TorroTec.SharedResourceLock.TryAcquire(\"destination\", a[0], System.TimeSpan.Zero, ref d) ? 0 : 3; } }");
                Assert.False(compiled.Errors.HasErrors);
            }
            using (Process probe = Process.Start(new ProcessStartInfo(exe, "\"" + key + "\"") { UseShellExecute = false }))
            {
                probe.WaitForExit();
                return probe.ExitCode;
            }
        }

        [Fact]
        public void DestinationLockIsRefusedToASecondHolderUntilReleased()
        {
            string key = SharedResourceLock.NormalizePath(Path.Combine(folder, "out.sqlite"));
            Assert.Equal(key, SharedResourceLock.NormalizePath(Path.Combine(folder, "sub", "..", "OUT.sqlite")));

            IDisposable first = null, second = null;
            Assert.True(SharedResourceLock.TryAcquire("destination", key, TimeSpan.Zero, ref first));
            Assert.False(SharedResourceLock.TryAcquire("destination", key, TimeSpan.Zero, ref second));
            Assert.Null(second);
            Assert.Equal(3, TryLockInAnotherProcess(key));
            Assert.Throws<SharedResourceBusyException>(() => SharedResourceLock.Acquire("destination", key, TimeSpan.FromMilliseconds(200)));
            using (SharedResourceLock.Acquire("file", key, TimeSpan.Zero))
            {
                // Another kind of resource on the same path is a lock of its own.
            }

            first.Dispose();
            Assert.Equal(0, TryLockInAnotherProcess(key));
            Assert.True(SharedResourceLock.TryAcquire("destination", key, TimeSpan.Zero, ref second));
            second.Dispose();
        }

        [Fact]
        public void WordReportPublisherPublishesAtomicallyAndRefusesABusyDestination()
        {
            string target = Path.Combine(folder, "report.docx");
            File.WriteAllText(target, "old");

            // Until publication the old document stays in place; afterwards only the new one is left.
            Assert.True(WordReportPublisher.CreateAndPublish(target, true,
                path => File.WriteAllText(path, "new"),
                path => File.AppendAllText(path, " final"),
                () => false,
                () => Assert.Equal("old", File.ReadAllText(target))));
            Assert.Equal("new final", File.ReadAllText(target));
            Assert.Equal(new[] { target }, Directory.GetFiles(folder));

            // A cancelled build publishes nothing and leaves no temporary file.
            int checks = 0;
            Assert.False(WordReportPublisher.CreateAndPublish(target, true,
                path => File.WriteAllText(path, "partial"), path => { }, () => ++checks > 1, () => { }));
            Assert.Equal("new final", File.ReadAllText(target));
            Assert.Equal(new[] { target }, Directory.GetFiles(folder));

            using (SharedResourceLock.Acquire("destination", SharedResourceLock.NormalizePath(target), TimeSpan.Zero))
            {
                Assert.Throws<OutputDestinationInUseException>(() => WordReportPublisher.CreateAndPublish(target, true,
                    path => File.WriteAllText(path, "other"), path => { }, () => false, () => { }));
            }
            Assert.Equal("new final", File.ReadAllText(target));
        }

        [Fact]
        public void SQLiteTablesAreDefinedListedAndReadBack()
        {
            string database = Path.Combine(folder, "session.sqlite");
            SQLite_Database.CreateDatabase(database);
            // As the program fills them: one-based, slot 0 left empty, the row index first.
            var exportFields = new DataField[4];
            exportFields[1] = new DataField { dbName = DatabaseHelper.RowIndexColumnName, dbType = "INTEGER" };
            exportFields[2] = new DataField { dbName = "ORGANISM", dbType = "TEXT", dbLength = 20, Indexed = true };
            exportFields[3] = new DataField { dbName = "SPEC_DATE", dbType = "DATE" };
            Assert.True(SQLite_Database.CreateSQLiteTableDef(database, "ExportFile", exportFields));
            // Defining it again, as the next conversion of a session does, replaces the table.
            Assert.True(SQLite_Database.CreateSQLiteTableDef(database, "ExportFile", exportFields));
            var dictionaryFields = new List<KeyValuePair<string, dBASE_Field>>
            {
                new KeyValuePair<string, dBASE_Field>("CALNEVIO code", new dBASE_Field(typeof(string), 6, 0, 0)),
                new KeyValuePair<string, dBASE_Field>("Share", new dBASE_Field(typeof(decimal), 0, 8, 2)),
            };
            Assert.True(SQLite_Database.CreateSQLiteTableDef(database, "ORG", dictionaryFields));

            using (var connection = new SQLiteConnection(SQLite_Database.GetSQLiteConnectionString(database)))
            {
                connection.Open();
                Assert.Equal(new[] { "ExportFile", "ORG" }, SQLite_Database.GetTables(connection));
                DataField[] readBack = SQLite_Database.GetTableSchema_DataField(connection, "ExportFile", false);
                Assert.Equal(new[] { null, DatabaseHelper.RowIndexColumnName, "ORGANISM", "SPEC_DATE" }, readBack.Select(f => f.dbName));
                Assert.Equal(new[] { null, "INTEGER", "TEXT", "DATE" }, readBack.Select(f => f.dbType));
                Assert.Equal(20, readBack[2].dbLength);
                var schema = SQLite_Database.GetTableSchema(connection, "ORG");
                Assert.Equal(new[] { typeof(string), typeof(decimal) }, schema.Select(f => f.Value.FieldType));
                Assert.Equal(6, schema[0].Value.MaxStringLength);
                Assert.Equal(2, schema[1].Value.DecimalScale);
                Assert.Equal(new[] { "ORGANISM", "SPEC_DATE" }, SQLite_Database.GetTableSchema(connection, "ExportFile", true).Select(f => f.Key));
                using (var indexes = new SQLiteCommand("SELECT COUNT(1) FROM sqlite_master WHERE type = 'index' AND tbl_name = 'ExportFile'", connection))
                {
                    Assert.Equal(1L, DatabaseHelper.NullSafeLong(indexes.ExecuteScalar()));
                }

                // The row index numbers itself; a LIKE filter finds % and _ literally.
                foreach (string code in new[] { "50%", "500", "a_b", "axb" })
                {
                    using (var insert = new SQLiteCommand("INSERT INTO [ExportFile] ([ORGANISM]) VALUES (@code)", connection))
                    {
                        insert.Parameters.AddWithValue("@code", code);
                        insert.ExecuteNonQuery();
                    }
                }
                foreach (var search in new[] { Tuple.Create("0%", "50%"), Tuple.Create("_", "a_b") })
                {
                    string escapeChar = "";
                    Assert.True(SQLite_Database.LikeEscapeRequired(search.Item1, ref escapeChar));
                    using (var select = new SQLiteCommand($"SELECT [{DatabaseHelper.RowIndexColumnName}], [ORGANISM] FROM [ExportFile] WHERE [ORGANISM] LIKE @findValue ESCAPE @escapeChar", connection))
                    {
                        select.Parameters.AddWithValue("@findValue", SQLite_Database.FormatLikeFilter(search.Item1, ref escapeChar));
                        select.Parameters.AddWithValue("@escapeChar", escapeChar);
                        using (SQLiteDataReader reader = select.ExecuteReader())
                        {
                            Assert.True(reader.Read());
                            Assert.True(DatabaseHelper.NullSafeLong(reader[0]) > 0);
                            Assert.Equal(search.Item2, reader.GetString(1));
                            Assert.False(reader.Read());
                        }
                    }
                }
            }
        }
    }
}
