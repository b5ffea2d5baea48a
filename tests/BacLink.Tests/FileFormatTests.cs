/*
 * Tests of the file formats the library reads and writes: dBASE tables, Excel workbooks and the
 * merging of one database file into another.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.IO.Compression;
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

        private static List<KeyValuePair<string, dBASE_Field>> Layout(params (string Name, dBASE_Field Field)[] fields) =>
            fields.Select(f => new KeyValuePair<string, dBASE_Field>(f.Name, f.Field)).ToList();

        [Fact]
        public void DbaseWriterAndReaderRoundTripEachFieldTypeInACodePage()
        {
            string file = Path.Combine(folder, "codes.dbf");
            var cp850 = Encoding.GetEncoding(850);
            var layout = Layout(("NAME", new dBASE_Field(typeof(string), 12)), ("AMOUNT", new dBASE_Field(typeof(decimal), 0, 8, 2)),
                ("SEEN", new dBASE_Field(typeof(DateTime), 0)), ("OK", new dBASE_Field(typeof(bool), 0)));
            using (var writer = new dBASE_Library.Writer(file, layout, cp850))
            {
                writer.UpdateOrAppendRecord(true, new Dictionary<string, object> { { "NAME", "Zürich São" }, { "AMOUNT", 12.5m }, { "SEEN", new DateTime(2024, 2, 29) }, { "OK", true } });
                writer.UpdateOrAppendRecord(true, new Dictionary<string, object> { { "name", "second" }, { "AMOUNT", DBNull.Value } });
            }
            // Reopened with the same layout, as each dictionary write does: records are added, and
            // append false replaces the record with the same first field.
            using (var writer = new dBASE_Library.Writer(file, layout, cp850))
            {
                writer.UpdateOrAppendRecord(true, new Dictionary<string, object> { { "NAME", "third" }, { "OK", "N" } });
                writer.UpdateOrAppendRecord(false, new Dictionary<string, object> { { "NAME", "second" }, { "AMOUNT", "-3" } });
            }

            byte[] bytes = File.ReadAllBytes(file);
            Assert.Equal(0x03, bytes[0]);
            Assert.Equal(3, BitConverter.ToInt32(bytes, 4));
            Assert.Equal(0x0D, bytes[32 + 4 * 32]);
            Assert.Equal(0x1A, bytes.Last());
            Assert.Equal(32 + 4 * 32 + 1 + 3 * (1 + 12 + 8 + 8 + 1) + 1, bytes.Length);
            Assert.Contains((byte)0x81, bytes); // ü in code page 850

            var fields = Array.Empty<DataField>();
            Assert.Equal(dBASE_Library.dBASE_FileStatus.ValidDataFile_1, dBASE_Library.IsValid_dBASE(file, ref fields));
            Assert.Equal(new[] { "_DELETE_", "NAME", "AMOUNT", "SEEN", "OK" }, fields.Select(f => f.dbName));

            using (var reader = new dBASE_Library.Reader(file, cp850, null, false, false, null))
            {
                Assert.Equal(3, reader.GetRecordCount());
                var first = reader.GetNextRecord(true, null, false);
                Assert.Equal(new object[] { "Zürich São", 12.5m, new DateTime(2024, 2, 29), true }, fields.Skip(1).Select(f => first[f.dbName]));
                var second = reader.GetNextRecord(true, null, false);
                Assert.Equal(new object[] { "second", -3m, DBNull.Value, DBNull.Value }, fields.Skip(1).Select(f => second[f.dbName]));
                Assert.Equal(false, reader.GetNextRecord(true, null, false)["OK"]);
                Assert.Null(reader.GetNextRecord(true, null, false));
            }
        }

        [Fact]
        public void DbaseDeletedRecordsAndDamagedFiles()
        {
            string file = Path.Combine(folder, "dict.dbf");
            var layout = Layout(("CODE", new dBASE_Field(typeof(string), 4)));
            using (var writer = new dBASE_Library.Writer(file, layout, Encoding.ASCII))
            {
                foreach (string code in new[] { "A", "B", "C" })
                {
                    writer.UpdateOrAppendRecord(true, new Dictionary<string, object> { { "CODE", code } });
                }
            }
            byte[] bytes = File.ReadAllBytes(file);
            bytes[32 + 32 + 1 + 5] = (byte)'*'; // delete record B
            File.WriteAllBytes(file, bytes);

            // The editor's table keeps deleted records until AcceptChanges drops them.
            using (var reader = new dBASE_Library.Reader(file, Encoding.ASCII, null, false))
            {
                var table = reader.GetDataTable();
                Assert.Equal(3, table.Rows.Count);
                table.AcceptChanges();
                Assert.Equal(new[] { "A", "C" }, table.Rows.Cast<System.Data.DataRow>().Select(r => (string)r["CODE"]));
            }

            // A new layout rewrites the table keeping its active records.
            using (new dBASE_Library.Writer(file, Layout(("CODE", new dBASE_Field(typeof(string), 4)), ("TEXT", new dBASE_Field(typeof(string), 9))), Encoding.ASCII))
            {
            }
            int numFields = 0;
            ushort recordLength = 0;
            Assert.Equal(new[] { "CODE", "TEXT" }, dBASE_Library.GetSchema(file, ref numFields, ref recordLength).Select(f => f.Name));
            Assert.Equal(14, recordLength);
            using (var reader = new dBASE_Library.Reader(file, Encoding.ASCII))
            {
                Assert.Equal(2, reader.GetRecordCount());
            }

            var fields = Array.Empty<DataField>();
            File.WriteAllBytes(file, File.ReadAllBytes(file).Take(32 + 64 + 1 + 14).ToArray());
            Assert.Equal(dBASE_Library.dBASE_FileStatus.TruncatedFile, dBASE_Library.IsValid_dBASE(file, ref fields));
            File.WriteAllText(file, "not a table");
            Assert.Equal(dBASE_Library.dBASE_FileStatus.NotA_dBASE_File, dBASE_Library.IsValid_dBASE(file, ref fields));
            Assert.Equal(dBASE_Library.dBASE_FileStatus.FileNotFound, dBASE_Library.IsValid_dBASE(file + "x", ref fields));
        }

        [Fact]
        public void ExcelSheetAndHeaderNamesFromAWorkbook()
        {
            WriteWorkbook(Path.Combine(folder, "book.xlsx"),
                ("Isolates", new[] { new[] { "title", "", "" }, new[] { "x", "Organism", "Date", "" } }),
                ("Codes", new[] { new[] { "Code" } }));

            Assert.Equal(new[] { "Isolates", "Codes" }, ExcelLibrary.GetTableNames(folder, "book.xlsx"));
            Assert.Equal(new[] { "Organism", "Date" }, ExcelLibrary.GetFieldNames(folder, "book.xlsx", "isolates", "B", 2));
            Assert.Empty(ExcelLibrary.GetFieldNames(folder, "book.xlsx", "Other", "A", 1));
            Assert.Equal(27, ExcelLibrary.GetExcelColumnNumber("aa"));
        }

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

        /// <summary>
        /// Writes the smallest .xlsx that Excel readers accept: sheets of inline strings.
        /// </summary>
        private static void WriteWorkbook(string path, params (string Name, string[][] Rows)[] sheets)
        {
            const string ns = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
            const string rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                void Part(string name, string xml)
                {
                    using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
                    {
                        writer.Write("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" + xml);
                    }
                }

                var indexes = Enumerable.Range(1, sheets.Length).ToArray();
                Part("[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\">"
                    + "<Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/>"
                    + "<Default Extension=\"xml\" ContentType=\"application/xml\"/>"
                    + "<Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/>"
                    + string.Concat(indexes.Select(i => $"<Override PartName=\"/xl/worksheets/sheet{i}.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/>"))
                    + "</Types>");
                Part("_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">"
                    + $"<Relationship Id=\"rId1\" Type=\"{rel}/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
                Part("xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">"
                    + string.Concat(indexes.Select(i => $"<Relationship Id=\"rId{i}\" Type=\"{rel}/worksheet\" Target=\"worksheets/sheet{i}.xml\"/>"))
                    + "</Relationships>");
                Part("xl/workbook.xml", $"<workbook xmlns=\"{ns}\" xmlns:r=\"{rel}\"><sheets>"
                    + string.Concat(indexes.Select(i => $"<sheet name=\"{sheets[i - 1].Name}\" sheetId=\"{i}\" r:id=\"rId{i}\"/>"))
                    + "</sheets></workbook>");
                foreach (int i in indexes)
                {
                    Part($"xl/worksheets/sheet{i}.xml", $"<worksheet xmlns=\"{ns}\"><sheetData>"
                        + string.Concat(sheets[i - 1].Rows.Select((cells, r) => $"<row r=\"{r + 1}\">"
                            + string.Concat(cells.Select((text, c) => $"<c r=\"{(char)('A' + c)}{r + 1}\" t=\"inlineStr\"><is><t>{text}</t></is></c>"))
                            + "</row>"))
                        + "</sheetData></worksheet>");
                }
            }
        }
    }
}
