/*
 * Tests of the text rules the conversions rest on: splitting delimited lines, and the identifiers
 * the DHIS2 exports derive from codes.
 */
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
            // A line ending in the first half of the delimiter keeps the whole last field
            Assert.Equal(new[] { "a", "bc", "" }, Parse("a||bc|", "||", oneBased: false));
            Assert.Equal(new[] { null, "1", "2", "3" }, Parse("1,2,3,4,5", ",", 3));
            Assert.Equal(new[] { "1 2", "3" }, Parse("1 2\t3", "\t", oneBased: false));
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
