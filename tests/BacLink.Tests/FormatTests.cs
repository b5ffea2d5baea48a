/*
 * Tests of the format-specific conversion steps that live in the library.
 */
using System;
using System.IO;
using TorroTec.ASIARS_Net_To_CALNEVIO;
using Xunit;

namespace BacLink.Tests
{
    public class FormatTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "baclink-test-" + Guid.NewGuid().ToString("N"));

        public FormatTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

        [Fact]
        public void AsiarsNetExportBecomesOneRowPerResult()
        {
            string input = Path.Combine(folder, "asiars.csv");
            string output = Path.Combine(folder, "converted.csv");
            File.WriteAllLines(input, new[]
            {
                "PATIENT_ID,SPEC_DATE,ORGANISM,AMP_ND10,CIP_NM,COMMENT",
                "P1,2024-01-02,eco,6,0.5,\"a, b\"",
                "",
                "P2,2024-01-03,sau,,,"
            });

            ASIARS_NetToCALNEVIOParser.ParseFile(input, output);

            Assert.Equal(new[]
            {
                "PATIENT_ID,SPEC_DATE,ORGANISM,COMMENT,ANTIBIOTIC,TEST_METHOD,RESULT",
                "P1,2024-01-02,eco,\"a, b\",AMP,DISK,6",
                "P1,2024-01-02,eco,\"a, b\",CIP,MIC,0.5",
                "P2,2024-01-03,sau,,,,"
            }, File.ReadAllLines(output));
        }
    }
}
