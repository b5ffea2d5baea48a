/*
 * Tests of the codes a conversion learns from the master dictionaries and saves back into a
 * laboratory's own dictionary file, in the dBASE and SQLite formats.
 */
using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using TorroTec;
using Xunit;

namespace BacLink.Tests
{
    /// <summary>
    /// Checks that codes passed to ImportRoutines.SaveCodeToDictionary end up as rows in a
    /// laboratory dictionary file, once in dBASE and once in SQLite. Each test gets its own
    /// temporary folder, which is created in the constructor and deleted with its contents in
    /// Dispose. The constructor also fills Globals.BacLinkFields, because each descriptor from
    /// Dictionary names field 1 of that array. Save feeds entries one at a time into the same
    /// descriptor, and then the test opens the file with the format's own reader to see which rows
    /// were written.
    /// </summary>
    public class LearnedCodeTests : IDisposable
    {
        /// <summary>
        /// File paths below are formed by plain concatenation of this folder and a file name, so
        /// they rely on the form MainModule.FixPath gives it.
        /// </summary>
        private readonly string folder = MainModule.FixPath(Path.Combine(Path.GetTempPath(), "baclink-learned-" + Guid.NewGuid().ToString("N")));

        public LearnedCodeTests()
        {
            Directory.CreateDirectory(folder);
            // Slot 1 is the one DictFieldNumber = 1 points at; slot 0 stays at its defaults.
            Globals.BacLinkFields = new Type_ImportExportFields[2];
            Globals.BacLinkFields[1].ExportField.dbLength = 10;
        }

        public void Dispose() => Directory.Delete(folder, true);

        private DictionaryInfo Dictionary(string format, string fileName) => new DictionaryInfo
        {
            DictFileFormat = format, DictFilePath = folder, DictFileName = fileName, DictFieldNumber = 1, DictFieldName = "ORGANISM",
            DictFieldNameCalnevioCode = "WHONETCODE", DictFieldNameLocalCode = "LOCALCODE", DictFieldNameDescription = "DESCRPTION",
            DictFieldNameCalnevioCodeMaxLength = 6,
        };

        /// <summary>
        /// The same descriptor goes by ref to each call, so any change SaveCodeToDictionary makes
        /// to it is seen by the next entry.
        /// </summary>
        private static void Save(DictionaryInfo dictionary, params (string Local, string Code, string Text)[] entries)
        {
            foreach (var (local, code, text) in entries)
            {
                var entry = new DictionaryInfoEntry { DictLocalCode = local, DictCalnevioCode = code, DictFullText = text };
                ImportRoutines.SaveCodeToDictionary(ref dictionary, ref entry);
            }
        }

        [Fact]
        public void LearnedCodesAreAppendedToADbaseDictionary()
        {
            // The middle entry has an empty local code, so the file must hold only the other two
            // rows.
            Save(Dictionary(DictionaryFileFormats.DBASE, "CodeDict_Organism.dbf"), ("ECOLI", "eco", "Escherichia coli"), ("", "sau", "skipped: no local code"), ("STAU", "sau", "Staphylococcus aureus"));

            // dBASE fields are fixed width, so the values read back are trimmed before they are
            // compared.
            using (var reader = new dBASE_Library.Reader(folder + "CodeDict_Organism.dbf", Encoding.GetEncoding(437)))
            {
                Assert.Equal(2, reader.GetRecordCount());
                var first = reader.GetNextRecord();
                var second = reader.GetNextRecord();
                // The fields are checked by name in the order WHONETCODE, LOCALCODE, DESCRPTION,
                // against the code, the local code and the text of the first saved entry.
                Assert.Equal(new object[] { "eco", "ECOLI", "Escherichia coli" }, new[] { "WHONETCODE", "LOCALCODE", "DESCRPTION" }.Select(k => first[k].ToString().Trim()));
                Assert.Equal("STAU", second["LOCALCODE"].ToString().Trim());
            }
        }

        [Fact]
        public void LearnedCodesGoIntoAnSqliteDictionaryOnce()
        {
            string file = folder + "CodeDict_Organism.sqlite";
            SQLite_Database.CreateDatabase(file);
            using (var connection = new SQLiteConnection(SQLite_Database.GetSQLiteConnectionString(file)))
            {
                connection.Open();
                // LOCALCODE is UNIQUE, so a second row with the same local code could not be
                // stored beside the first.
                new SQLiteCommand("CREATE TABLE ORGANISM (WHONETCODE TEXT, LOCALCODE TEXT UNIQUE, DESCRPTION TEXT)", connection).ExecuteNonQuery();
            }

            // Both entries share the local code ECOLI, and only the first, with code eco, may
            // survive.
            Save(Dictionary(DictionaryFileFormats.SQLite, "CodeDict_Organism.sqlite"), ("ECOLI", "eco", "Escherichia coli"), ("ECOLI", "xxx", "a repeat is ignored"));

            using (var connection = new SQLiteConnection(SQLite_Database.GetSQLiteConnectionString(file)))
            {
                connection.Open();
                using (var reader = new SQLiteCommand("SELECT WHONETCODE, LOCALCODE, DESCRPTION FROM ORGANISM", connection).ExecuteReader())
                {
                    Assert.True(reader.Read());
                    Assert.Equal(new[] { "eco", "ECOLI", "Escherichia coli" }, new[] { reader.GetString(0), reader.GetString(1), reader.GetString(2) });
                    // A second row here would mean the repeated local code was stored twice.
                    Assert.False(reader.Read());
                }
            }
        }
    }
}
