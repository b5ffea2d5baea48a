/*
 * Tests of the library's stand-alone jobs: report plans, archives, statistics and timing logs.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using TorroTec;
using Xunit;

namespace BacLink.Tests
{
    /// <summary>
    /// Runs stand-alone library jobs against files in a temporary folder that is made per test and
    /// removed afterwards. MacroReportPlan is given macro files written by Macro and must turn
    /// their Depends upon lines into prerequisite indexes and refuse a cycle. NetZipCompression,
    /// Statistics.LinearRegression and ReportPerformance are each called directly, and their
    /// results are checked. The timing test sets an environment variable and clears it again in a
    /// finally block, so a failed assertion does not leave timing switched on.
    /// </summary>
    public class LibraryJobTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "baclink-test-" + Guid.NewGuid().ToString("N"));

        public LibraryJobTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

        /// <summary>
        /// Writing to an existing name replaces its lines, which lets the plan test rewrite b.mac
        /// between cases.
        /// </summary>
        private string Macro(string name, params string[] lines)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllLines(path, lines);
            return path;
        }

        [Fact]
        public void MacroReportPlanOrdersDependenciesAndRefusesACycle()
        {
            // The file name is quoted here, while b.mac's line begins with // and so must give no
            // prerequisite.
            string a = Macro("a.mac", "Depends upon = \"b.mac\"", "BEGIN ANALYSIS");
            string b = Macro("b.mac", "// Depends upon = a.mac");
            var plan = new MacroReportPlan(new[] { a, b }, new[] { 1, 0 });
            // Prerequisites hold list indexes: a, at index 0, depends on b, at index 1.
            Assert.Equal(new[] { 1 }, plan.Entries[0].Prerequisites);
            Assert.Empty(plan.Entries[1].Prerequisites);

            // The key is matched whatever its case, and a and b now depend on each other.
            Macro("b.mac", "depends UPON = a.mac");
            Assert.Throws<InvalidDataException>(() => new MacroReportPlan(new[] { a, b }));
            // Placed after BEGIN ANALYSIS, the dependency line must still make construction throw.
            Macro("b.mac", "BEGIN ANALYSIS", "Depends upon = a.mac");
            Assert.Throws<InvalidDataException>(() => new MacroReportPlan(new[] { a, b }));
        }

        [Fact]
        public void NetZipCompressionArchivesAFolder()
        {
            string input = Path.Combine(folder, "in");
            Directory.CreateDirectory(Path.Combine(input, "sub"));
            File.WriteAllText(Path.Combine(input, "sub", "a.txt"), "alpha");
            Assert.True(NetZipCompression.CreateFolderArchive(input, folder, "out.zip"));
            using (var zip = ZipFile.OpenRead(Path.Combine(folder, "out.zip")))
            {
                // Only the file becomes an entry, and its name may carry the sub folder in front.
                var entry = Assert.Single(zip.Entries);
                Assert.EndsWith("a.txt", entry.FullName);
                using (var reader = new StreamReader(entry.Open()))
                {
                    Assert.Equal("alpha", reader.ReadToEnd());
                }
            }
            Directory.CreateDirectory(Path.Combine(folder, "empty"));
            // A folder with no files gives false.
            Assert.False(NetZipCompression.CreateFolderArchive(Path.Combine(folder, "empty"), folder, "none.zip"));
        }

        [Fact]
        public void LinearRegressionFindsTrendsAndRefusesUnequalInputs()
        {
            // Least squares gives a slope of 9.7 / 5 = 1.94, from x mean 2.5 and y mean 5.0.
            var up = Statistics.LinearRegression(new double[] { 1, 2, 3, 4 }, new double[] { 2.1, 3.9, 6.2, 7.8 });
            Assert.True(up.TrendingUp);
            Assert.False(up.TrendingDown);
            Assert.InRange(up.Slope, 1.8, 2.1);

            // The fitted slope here is -4 / 5 = -0.8, yet neither flag may be set, so the flags
            // rest on more than the sign of the slope.
            var flat = Statistics.LinearRegression(new double[] { 1, 2, 3, 4 }, new double[] { 5, 1, 5, 1 });
            Assert.False(flat.TrendingUp);
            Assert.False(flat.TrendingDown);

            Assert.Throws<ArgumentException>(() => Statistics.LinearRegression(new double[] { 1, 2 }, new double[] { 1 }));
            // Inputs of unequal length and empty inputs both raise ArgumentException.
            Assert.Throws<ArgumentException>(() => Statistics.LinearRegression(new double[0], new double[0]));
        }

        [Fact]
        public void ReportPerformanceWritesALineOnlyWhenAFolderIsNamed()
        {
            Environment.SetEnvironmentVariable(ReportPerformance.DirectoryVariable, null);
            // With no folder named, Measure returns null, and a using block accepts a null.
            Assert.Null(ReportPerformance.Measure("off"));

            string logs = Path.Combine(folder, "timings");
            Environment.SetEnvironmentVariable(ReportPerformance.DirectoryVariable, logs);
            try
            {
                // The tab in the name is written as a space, so it does not add a field to the
                // five on the line.
                using (ReportPerformance.Measure("phase\tone")) { }
                ReportPerformance.RecordCounters("count", 3, 4);
            }
            finally
            {
                Environment.SetEnvironmentVariable(ReportPerformance.DirectoryVariable, null);
            }
            // Both records go into the one file the logs folder must hold.
            string[] lines = File.ReadAllLines(Directory.GetFiles(logs).Single());
            Assert.Equal(2, lines.Length);
            Assert.Equal("phase one", lines[0].Split('\t')[1]);
            Assert.Equal(5, lines[0].Split('\t').Length);
            Assert.EndsWith("count\t3\t4", lines[1]);
        }
    }
}
