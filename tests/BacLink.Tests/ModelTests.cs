/*
 * Tests of the rules the configuration data model carries for the conversion code that uses it.
 */
using TorroTec;
using Xunit;

namespace BacLink.Tests
{
    public class ModelTests
    {
        private static Type_BacLinkConfiguration s_config;

        [Fact]
        public void FileStructureInitializeCreatesClearedMethodsAndKeepsTheRest()
        {
            // SourceFileStructure.DisplayAntibioticInformation calls Initialize on the stored
            // configuration when its method array is missing; the rest must survive.
            var file = new Type_ImportFileStructure { FileFormat = "WHONET", TestGuidelines = "CLSI", HasAntibioticResults = true };
            Assert.Null(file.MethodTested);
            file.Initialize();
            Assert.Equal(new[] { false, false, false }, file.MethodTested);
            Assert.Equal("WHONET", file.FileFormat);
            Assert.Equal("CLSI", file.TestGuidelines);
            Assert.True(file.HasAntibioticResults);
        }

        [Fact]
        public void ImportDateInitializeForgetsTheEarlierLayout()
        {
            // DefineDateFormat reuses a field's date layout and sets only some members per pattern.
            var date = new Type_ImportDate { DateFormat = "YYYYMMDD", DateDelimiter = "", YearPosition = 1, MonthPosition = 5, DayPosition = 7, HasCentury = true, RecentYears = true, ValidFormat = true };
            date.Initialize();
            Assert.Equal(default(Type_ImportDate), date);
        }

        [Fact]
        public void GuidelineCodeSetsPersistInTheStoredConfiguration()
        {
            // GuidelineConfigurationForm edits the sets it reads from the stored configuration in
            // place, and the code lookup reads them back from there.
            s_config = default;
            s_config.EUCAST_GuidelineCodes.Add("E");
            Assert.Contains("E", s_config.EUCAST_GuidelineCodes);
            Assert.Empty(s_config.CLSI_GuidelineCodes);
        }
    }
}
