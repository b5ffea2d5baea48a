/*
 * Test of publishing a Word document atomically, refused while another writer holds its destination.
 */
using System;
using System.IO;
using TorroTec;
using Xunit;

namespace BacLink.Tests
{
    public class DatabaseTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "baclink-db-" + Guid.NewGuid().ToString("N"));

        public DatabaseTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

        [Fact]
        public void WordReportPublisherPublishesAtomicallyAndRefusesABusyDestination()
        {
            string target = Path.Combine(folder, "report.docx");
            File.WriteAllText(target, "old");

            // Until publication the old document stays in place; afterwards only the new one is left.
            Assert.True(WordReportPublisher.CreateAndPublish(target, true,
                path => File.WriteAllText(path, "new"),
                path => File.AppendAllText(path, " final"),
                () => false,
                () => Assert.Equal("old", File.ReadAllText(target))));
            Assert.Equal("new final", File.ReadAllText(target));
            Assert.Equal(new[] { target }, Directory.GetFiles(folder));

            // A cancelled build publishes nothing and leaves no temporary file.
            int checks = 0;
            Assert.False(WordReportPublisher.CreateAndPublish(target, true,
                path => File.WriteAllText(path, "partial"), path => { }, () => ++checks > 1, () => { }));
            Assert.Equal("new final", File.ReadAllText(target));
            Assert.Equal(new[] { target }, Directory.GetFiles(folder));

            using (SharedResourceLock.Acquire("destination", SharedResourceLock.NormalizePath(target), TimeSpan.Zero))
            {
                Assert.Throws<OutputDestinationInUseException>(() => WordReportPublisher.CreateAndPublish(target, true,
                    path => File.WriteAllText(path, "other"), path => { }, () => false, () => { }));
            }
            Assert.Equal("new final", File.ReadAllText(target));

            // A first publication that is allowed to replace finds no document there yet.
            string first = Path.Combine(folder, "first.docx");
            Assert.True(WordReportPublisher.CreateAndPublish(first, true, path => File.WriteAllText(path, "first"), path => { }, () => false, () => { }));
            Assert.Equal("first", File.ReadAllText(first));
        }
    }
}
