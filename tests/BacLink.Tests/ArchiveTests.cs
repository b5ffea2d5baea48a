/*
 * Tests of unpacking archives with 7-Zip (the 7za.exe stand-in beside the tests hands on to Debian's 7za).
 */
using System;
using System.IO;
using TorroTec;
using Xunit;

namespace BacLink.Tests
{
    /// <summary>
    /// Each test gets its own temporary folder, created in the constructor and deleted recursively
    /// by Dispose, so the archives and extracted files of one run never meet another's.
    /// </summary>
    public class ArchiveTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "baclink-test-" + Guid.NewGuid().ToString("N"));

        public ArchiveTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

        [Fact]
        public void SevenZipExtractsAFolderArchiveAndReportsFailure()
        {
            // The spaces in "in put" and "ex tracted" make both the source and the extraction
            // paths contain spaces.
            string input = Path.Combine(folder, "in put");
            Directory.CreateDirectory(Path.Combine(input, "sub"));
            File.WriteAllText(Path.Combine(input, "sub", "a.txt"), "alpha");
            Assert.True(NetZipCompression.CreateFolderArchive(input, folder, "out.zip"));

            // Trimming before appending leaves exactly one trailing '/', whether or not
            // BaseDirectory already ends in one.
            string applicationRoot = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "/";
            string output = Path.Combine(folder, "ex tracted");
            Assert.True(SevenZipCompression.Extract(applicationRoot, Path.Combine(folder, "out.zip"), output));
            Assert.Equal("alpha", File.ReadAllText(Path.Combine(output, "sub", "a.txt")));

            // An archive that does not exist must make Extract return false, not throw.
            Assert.False(SevenZipCompression.Extract(applicationRoot, Path.Combine(folder, "missing.zip"), output));
        }
    }
}
