/*
 * Tests of the text rules the conversions rest on: splitting delimited lines, writing them back,
 * invariant numbers and dates, RowFilter escaping and organism lookups.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using TorroTec;
using Xunit;

namespace BacLink.Tests
{
    public class TextTests
    {
        private static string[] Parse(string line, string delimiter, int maxFields = 0, bool oneBased = true)
        {
            int count = 0;
            string[] fields = null;
            Misc.ParseDelimitedLine(line, delimiter, true, ref count, ref fields, maxFields, oneBased);
            Assert.Equal(oneBased ? fields.Length - 1 : fields.Length, count);
            return fields;
        }

        [Fact]
        public void ParseDelimitedLineHonoursQuotesLongDelimitersAndTheFieldLimit()
        {
            Assert.Equal(new[] { null, "x", "a,b", "say \"hi\"", "y" }, Parse("x,\"a,b\",\"say \"\"hi\"\"\",  y  ", ","));
            Assert.Equal(new[] { "a", "b", "c||d", "" }, Parse("a||b||\"c||d\"||", "||", oneBased: false));
            Assert.Equal(new[] { null, "1", "2", "3" }, Parse("1,2,3,4,5", ",", 3));
            Assert.Equal(new[] { "1 2", "3" }, Parse("1 2\t3", "\t", oneBased: false));
        }

        [Fact]
        public void ToLineQuotesOnlyWhatWouldSplitAndReadsBack()
        {
            var values = new[] { "CLSI", "a,b", "say \"hi\"", "", null };
            string line = values.ToList().ToLine(",");
            Assert.Equal("CLSI,\"a,b\",\"say \"\"hi\"\"\",,", line);
            Assert.Equal(new[] { "CLSI", "a,b", "say \"hi\"", "", "" }, Parse(line, ",", oneBased: false));

            Assert.Equal("a,b\tc", String_Ext.ToLine(new[] { "a,b", "c" }, "\t", false));
            Assert.Equal("\"a\"\t\"b\"", new[] { "a", "b" }.ToLine("\t", true, "\"\""));
            Assert.Equal("\"it\\\"s\"", "it\"s".Quote(",", false, "\\\""));
        }

        [Fact]
        public void EscapedRowFilterTermsFindValuesWithQuotes()
        {
            var table = new DataTable();
            table.Columns.Add("CODE", typeof(string));
            table.Rows.Add("O'BRIEN");
            table.Rows.Add("OBRIEN");
            var view = new DataView(table) { RowFilter = $"[CODE] = '{"O'BRIEN".EscapeRowFilterTerm()}'" };
            Assert.Equal("O'BRIEN", Assert.Single(view.Cast<DataRowView>())["CODE"]);
        }

        [Fact]
        public void NumbersAndDatesIgnoreTheMachineCulture()
        {
            CultureInfo saved = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // MakeShortPotency reads and writes potencies through NumericExtensions.
                string potency = "9.17";
                Assert.Equal("9.1", Misc.MakeShortPotency(ref potency));
                potency = "1500";
                Assert.Equal("1.5g", Misc.MakeShortPotency(ref potency));
                potency = "n/a";
                Assert.Equal("", Misc.MakeShortPotency(ref potency));

                Assert.True("07".TryToInvariantInt(out int day));
                Assert.Equal(7, day);
                Assert.False("AP".TryToInvariantInt(out int month));
                Assert.Equal(0, month);

                var date = new DateTime(2024, 3, 5);
                Assert.Equal("Mar 05", date.ToInvarientString("MMM dd"));
                // An Excel date cell is written in the fullest form of the field's date format.
                string[] formats = String_Ext.ExpandDateFormat("D.M/Y");
                Assert.Equal(8, formats.Length);
                Assert.Equal("05.03/2024", date.ToString(formats.Last()));
                Assert.Equal("5.3/24", date.ToString(formats.First()));
                Assert.Equal(new[] { "yyyyMMdd" }, String_Ext.ExpandDateFormat("yyyymmdd"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        [Fact]
        public void OrganismCodesFindTheirNamesAndSeedTheSearch()
        {
            var organisms = new DataTable();
            organisms.Columns.Add(CodeLookup.OrganismColumns.OrgCode.ColumnName, typeof(string));
            organisms.Columns.Add(CodeLookup.OrganismColumns.Organism.ColumnName, typeof(string));
            organisms.Rows.Add("sau", "Staphylococcus aureus");
            organisms.Rows.Add("eco", "Escherichia coli");

            Assert.Equal("Escherichia coli", Misc.LookupOrganismDescription(" ECO ", organisms));
            Assert.Equal("Klebsiella", Misc.LookupOrganismDescription("Klebsiella", organisms));

            Assert.Equal("STAPH AUREUS", CodeLookup.DetermineInitialSearchString("STAPH AUREUS MRSA", organisms,
                CodeLookup.OrganismColumns.OrgCode.ColumnName, CodeLookup.OrganismColumns.Organism.ColumnName));
            Assert.Equal("", CodeLookup.DetermineInitialSearchString("XYZ", organisms,
                CodeLookup.OrganismColumns.OrgCode.ColumnName, CodeLookup.OrganismColumns.Organism.ColumnName));
        }

        [Fact]
        public void CodeDerivedUidsAreStableAndKeptApartByKind()
        {
            // The DHIS2 exports hash each code to its UID, so metadata and data rows must agree.
            string uid = TorroTec.DHIS2.Library.GenerateUIDFromCode("sau", TorroTec.DHIS2.Library.CodeTypes.CategoryOption);
            Assert.Matches(TorroTec.DHIS2.Library.ValidUidRegex, uid);
            Assert.Equal(uid, TorroTec.DHIS2.Library.GenerateUIDFromCode("sau", TorroTec.DHIS2.Library.CodeTypes.CategoryOption));
            Assert.NotEqual(uid, TorroTec.DHIS2.Library.GenerateUIDFromCode("sau", TorroTec.DHIS2.Library.CodeTypes.DataElement));
            Assert.NotEqual(uid, TorroTec.DHIS2.Library.GenerateUIDFromCode("eco", TorroTec.DHIS2.Library.CodeTypes.CategoryOption));
        }
    }
}
