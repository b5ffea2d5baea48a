/*
 * Tests of the program's start: the shipped reference tables loaded as Main loads them, and a
 * user's own field list.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using TorroTec;
using TorroTec.DataManipulation;
using Xunit;

namespace BacLink.Tests
{
    /// <summary>
    /// Loads the reference tables shipped in the Codes folder beside the test binaries through the
    /// same CodeLookup calls the program's start uses, then checks sample lookups in each table. A
    /// second test reads a user's own field list from a temporary folder. xUnit builds a new
    /// instance for each test, so each test gets its own folder, created in the constructor and
    /// deleted with its contents in Dispose.
    /// </summary>
    public class StartupTests : IDisposable
    {
        private static readonly string s_app = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Ends with the separator, as the supplemental test also passes its folder with one.
        /// </summary>
        private static readonly string s_codePath = Path.Combine(s_app, "Codes") + Path.DirectorySeparatorChar;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "baclink-start-" + Guid.NewGuid().ToString("N"));

        public StartupTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

        [Fact]
        public void ReferenceTablesLoadAsMainLoadsThem()
        {
            // All tables start null and are passed by ref, so each loader creates the table it
            // fills.
            DataTable antibiotics = null, countries = null, fields = null, modules = null, organisms = null;
            CodeLookup.LoadAntibiotics(s_codePath, ref antibiotics);
            CodeLookup.LoadCountryTable(s_codePath, ref countries);
            Assert.True(CodeLookup.LoadDataFields(s_codePath, "FIELDLST.txt", ref fields));
            Assert.True(CodeLookup.LoadDistinctModules(fields, ref modules));
            // "xyz" is new, while "eco" repeats a shipped code; the later lookup of "eco" still
            // gives the shipped name, so the custom duplicate does not replace it.
            Organism[] custom = { new Organism { Code = "xyz", Name = "Custom organism" }, new Organism { Code = "eco", Name = "Duplicate" } };
            CodeLookup.LoadOrganismLists(ref custom, ref organisms);

            // The filter names the guideline as well as the code, and view[0] is read without a
            // count check.
            using (var view = new DataView(antibiotics) { RowFilter = "[CALNEVIO_ABX_CODE] = 'AMP' AND [GUIDELINES] = 'CLSI'" })
            {
                Assert.Equal("Ampicillin", view[0]["ANTIBIOTIC"]);
                Assert.Equal("10", view[0]["POTENCY"]);
            }

            // " jpn" has a leading space and lower case yet finds Japan's row; an unknown code
            // gives 0 rather than an error.
            Assert.Equal(932, CodeLookup.LookupDefaultOEMCodePage(countries, " jpn"));
            Assert.Equal(1251, CodeLookup.LookupDefaultANSICodePage(countries, "RUS"));
            Assert.Equal(0, CodeLookup.LookupDefaultANSICodePage(countries, "XXX"));

            var moduleNames = modules.Rows.Cast<DataRow>().Select(r => (string)r["Module"]).ToList();
            // Comparing the list with its Distinct form fails on any repeated module name.
            Assert.Equal(moduleNames.Distinct(), moduleNames);
            Assert.Contains("Standard", moduleNames);
            // Single fails unless exactly one field row has the organism field's name; its length
            // is stored as the text "3".
            DataRow organismField = fields.Select($"[{CodeLookup.DataFieldColumns.FieldName.ColumnName}] = '{CommonFields.Microbiology.Organism}'").Single();
            Assert.Equal("Standard", organismField[CodeLookup.DataFieldColumns.Module_.ColumnName]);
            Assert.Equal("3", organismField[CodeLookup.DataFieldColumns.FieldLength.ColumnName]);

            string Name(string code) => organisms.Select($"[{CodeLookup.OrganismColumns.OrgCode.ColumnName}] = '{code}'").Single()[CodeLookup.OrganismColumns.Organism.ColumnName].ToString();
            Assert.Equal("Escherichia coli", Name("eco"));
            Assert.Equal("Custom organism", Name("xyz"));
            // A replaced code stays in the table and names its successor in ReplacedBy.
            Assert.Equal("kae", organisms.Select("[OrgCode] = 'eae'").Single()[CodeLookup.OrganismColumns.ReplacedBy.ColumnName]);
        }

        [Fact]
        public void SupplementalFieldListGetsEveryColumnAndAMissingOneIsRefused()
        {
            // ModifyFieldListForm loads a user's own field list, which may be comma-separated and
            // leave columns out; ReadModuleFields still reads every column by name.
            File.WriteAllLines(Path.Combine(folder, "extra.csv"), new[] { "Module,FieldName", "Local,\"WARD_NAME\"" });
            DataTable fields = null, modules = null;
            Assert.True(CodeLookup.LoadDataFields(folder + Path.DirectorySeparatorChar, "extra.csv", ref fields));
            Assert.True(CodeLookup.LoadDistinctModules(fields, ref modules));
            // The surrounding quotes are removed from the field name.
            Assert.Equal("WARD_NAME", fields.Rows[0][CodeLookup.DataFieldColumns.FieldName.ColumnName]);
            // FieldLength is absent from the file, yet the column exists and holds an empty
            // string.
            Assert.Equal(string.Empty, fields.Rows[0][CodeLookup.DataFieldColumns.FieldLength.ColumnName]);
            Assert.Equal("Local", modules.Rows[0]["Module"]);
            // A file that does not exist makes the loader return false rather than throw.
            Assert.False(CodeLookup.LoadDataFields(folder, "none.txt", ref fields));
        }
    }
}
