// Tests of the shared-resource lock, atomic report publication and the SQLite table helpers.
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
        public void SQLiteTableIsDefinedListedAndReadBack()
        {
            string database = Path.Combine(folder, "codes.sqlite");
            SQLite_Database.CreateDatabase(database);
            var fields = new List<KeyValuePair<string, dBASE_Field>>
            {
                new KeyValuePair<string, dBASE_Field>(DatabaseHelper.RowIndexColumnName, new dBASE_Field(typeof(long), 0, 0, 0)),
                new KeyValuePair<string, dBASE_Field>("CALNEVIO code", new dBASE_Field(typeof(string), 20, 0, 0)),
                new KeyValuePair<string, dBASE_Field>("Share", new dBASE_Field(typeof(decimal), 0, 8, 2)),
            };
            Assert.True(SQLite_Database.CreateSQLiteTableDef(database, "ORGANISM", fields));
            // Defining it again replaces the table rather than failing.
            Assert.True(SQLite_Database.CreateSQLiteTableDef(database, "ORGANISM", fields));

            using (var connection = new SQLiteConnection(SQLite_Database.GetSQLiteConnectionString(database)))
            {
                connection.Open();
                Assert.Equal(new[] { "ORGANISM" }, SQLite_Database.GetTables(connection));
                var schema = SQLite_Database.GetTableSchema(connection, "ORGANISM");
                Assert.Equal(new[] { DatabaseHelper.RowIndexColumnName, "CALNEVIO code", "Share" }, schema.Select(f => f.Key));
                Assert.Equal(typeof(string), schema[1].Value.FieldType);
                Assert.Equal(20, schema[1].Value.MaxStringLength);
                Assert.Equal(2, schema[2].Value.DecimalScale);
                Assert.Equal(2, SQLite_Database.GetTableSchema(connection, "ORGANISM", true).Count);

                // The row index numbers itself; a LIKE filter finds % and _ literally.
                foreach (string code in new[] { "50%", "500", "a_b", "axb" })
                {
                    using (var insert = new SQLiteCommand("INSERT INTO [ORGANISM] ([CALNEVIO code]) VALUES (@code)", connection))
                    {
                        insert.Parameters.AddWithValue("@code", code);
                        insert.ExecuteNonQuery();
                    }
                }
                foreach (var search in new[] { Tuple.Create("0%", "50%"), Tuple.Create("_", "a_b") })
                {
                    string escapeChar = "";
                    Assert.True(SQLite_Database.LikeEscapeRequired(search.Item1, ref escapeChar));
                    using (var select = new SQLiteCommand($"SELECT [{DatabaseHelper.RowIndexColumnName}], [CALNEVIO code] FROM [ORGANISM] WHERE [CALNEVIO code] LIKE @findValue ESCAPE @escapeChar", connection))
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
