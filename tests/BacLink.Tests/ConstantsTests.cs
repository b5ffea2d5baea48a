/*
 * Tests of the default code lists and their override from the code folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TorroTec;
using Xunit;

namespace BacLink.Tests
{
    public class ConstantsTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "baclink-test-" + Guid.NewGuid().ToString("N"));

        public ConstantsTests() => Directory.CreateDirectory(folder);

        public void Dispose() => Directory.Delete(folder, true);

        [Fact]
        public void DefaultListsComeFromTheCodeFolderWhenAFileIsThere()
        {
            var listBox = new ListBox();
            CodeListLibrary.AddCodesToListBox(SexCategories.DefaultList(folder), listBox);
            Assert.Equal(new object[] { "m\tMale", "f\tFemale", "o\tOther", "u\tUnknown" }, listBox.Items.Cast<object>().ToArray());

            File.WriteAllLines(Path.Combine(folder, "CodeList_SEX.txt"), new[] { "Code\tDescription", "1\tMan", "", "2\tWoman" });
            var list = SexCategories.DefaultList(folder);
            Assert.Null(list[0].Code);
            Assert.Equal(new[] { "1", "2" }, list.Skip(1).Select(e => e.Code));
            Assert.Equal("Woman", list[2].TextDisplay);

            // A file with a header only falls back to the built-in list.
            File.WriteAllLines(Path.Combine(folder, "CodeList_SEX.txt"), new[] { "Code\tDescription" });
            Assert.Equal(5, SexCategories.DefaultList(folder).Length);
        }
    }
}
