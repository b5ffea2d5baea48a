/*
 * Tests of reading and changing Access table layouts (the OleDb stand-in keeps each Access file as SQLite).
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using TorroTec;
using TorroTec.DataManipulation;
using Xunit;

namespace BacLink.Tests
{
    public class AccessTests : IDisposable
    {
        /// <summary>
        /// Each test gets a new instance, so every test works in its own GUID-named temp folder,
        /// and Dispose deletes that folder and all its files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "baclink-access-" + Guid.NewGuid().ToString("N"));

        public AccessTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

        private static List<KeyValuePair<string, dBASE_Field>> Schema(string file, string table)
        {
            using (var connection = new OleDbConnection(DatabaseHelper.GetConnectionString(file, false)))
            {
                connection.Open();
                return AccessManipulationLibrary.GetTableSchema(connection, table);
            }
        }

        /// <summary>
        /// Runs SQL on the SQLite database that stands for the Access file; gives the first value.
        /// </summary>
        private static object Query(string file, string sql)
        {
            using (var connection = new SQLiteConnection("Data Source=" + file))
            using (var command = new SQLiteCommand(sql, connection))
            {
                connection.Open();
                // Gives the value as SQLite stores it: a long for integers or COUNT, a string for
                // text.
                return command.ExecuteScalar();
            }
        }

        private static string Describe(List<KeyValuePair<string, dBASE_Field>> schema)
        {
            // Writes each field as name:type:length:precision:scale, so one string comparison
            // checks the whole layout in column order.
            return string.Join(" ", schema.Select(f => $"{f.Key}:{f.Value.FieldType.Name}:{f.Value.MaxStringLength}:{f.Value.DecimalPrecision}:{f.Value.DecimalScale}"));
        }

        [Fact]
        public void AccessTableIsCreatedAlteredAndListed()
        {
            string file = Path.Combine(folder, "lab.mdb");
            // OleDbConnection.Open throws when the file is missing and never creates it, so an
            // empty file is written first; SQLite opens a zero-length file as an empty database.
            File.WriteAllBytes(file, new byte[0]);
            // The ']' in the name checks that brackets are escaped as ']]' in Access SQL and that
            // the name comes back whole.
            const string table = "Iso]lates";
            var fields = new List<KeyValuePair<string, dBASE_Field>>
            {
                new KeyValuePair<string, dBASE_Field>(DatabaseHelper.RowIndexColumnName, new dBASE_Field(typeof(long), 0)),
                new KeyValuePair<string, dBASE_Field>("ORGANISM", new dBASE_Field(typeof(string), 3)),
                new KeyValuePair<string, dBASE_Field>("MIC", new dBASE_Field(typeof(decimal), 0, 10, 2)),
                new KeyValuePair<string, dBASE_Field>("SPEC_DATE", new dBASE_Field(typeof(DateTime), 0)),
                new KeyValuePair<string, dBASE_Field>("FLAG", new dBASE_Field(typeof(bool), 0)),
            };
            AccessManipulationLibrary.CreateAccessTable(file, table, fields);
            // The row index is declared as long, but the schema is expected to give it back as
            // Int32.
            Assert.Equal("ROW_INDEX:Int32:0:0:0 ORGANISM:String:3:0:0 MIC:Decimal:0:10:2 SPEC_DATE:DateTime:0:0:0 FLAG:Boolean:0:0:0",
                Describe(Schema(file, table)));

            // Only ORGANISM and MIC get values, so the later layout changes must keep this row.
            Query(file, "INSERT INTO \"Iso]lates\" (ORGANISM, MIC) VALUES ('eco', 0.5)");

            AccessManipulationLibrary.AddFieldsToTable(file, table, new List<DataField>
            {
                new DataField { dbName = "WARD", dbType = FieldTypes.Text, dbLength = 10 },
                new DataField { dbName = "AGE", dbType = FieldTypes.Integer_ },
            });
            AccessManipulationLibrary.ModifyTextFieldLengths(file, table, new List<DataField>
            {
                new DataField { dbName = "ORGANISM", dbType = FieldTypes.Text, dbLength = 50 },
            });
            AccessManipulationLibrary.RemoveFieldsFromTable(file, table, new List<string> { "FLAG" });
            Assert.Equal("ROW_INDEX:Int32:0:0:0 ORGANISM:String:50:0:0 MIC:Decimal:0:10:2 SPEC_DATE:DateTime:0:0:0 WARD:String:10:0:0 AGE:Int32:0:0:0",
                Describe(Schema(file, table)));
            // The row is still found after ORGANISM went from 3 to 50 characters and FLAG was
            // dropped.
            Assert.Equal("eco", Query(file, "SELECT ORGANISM FROM \"Iso]lates\" WHERE MIC = 0.5"));
            // An unknown field type such as "LIST" must throw rather than add a column.
            Assert.Throws<NotSupportedException>(() => AccessManipulationLibrary.AddFieldsToTable(file, table,
                new List<DataField> { new DataField { dbName = "X", dbType = "LIST" } }));

            using (var connection = new OleDbConnection(DatabaseHelper.GetConnectionString(file, false)))
            {
                connection.Open();
                // Expects exactly this one name, so no SQLite SYSTEM TABLE rows may appear in the
                // list.
                Assert.Equal(new[] { table }, DatabaseHelper.GetTables(connection).Rows.Cast<DataRow>().Select(r => (string)r["TABLE_NAME"]));
            }

            // Creating it again drops the old table with its rows.
            AccessManipulationLibrary.CreateAccessTable(file, table, fields.Take(2).ToList());
            Assert.Equal(2, Schema(file, table).Count);
            // 0L, not 0, because SQLite's COUNT comes back as a boxed long, and Assert.Equal would
            // not treat it as equal to an int.
            Assert.Equal(0L, Query(file, "SELECT COUNT(1) FROM \"Iso]lates\""));
        }
    }
}
