/*
 * The built-in code lists offered for a coded field (sex, patient type, location type, specimen
 * reason and the like) are arrays of code and display text, with slot 0 left empty as in the
 * rest of the field tables. AddCodesToListBox shows such a list the way the value lists show every
 * code: the code, a tab, then the text. A default list can be replaced by a file in the code
 * folder, CodeList_<NAME>.txt, in the tab-delimited code-list layout (a header line, then a code
 * and a description per line); the built-in entries are used when there is no such file or it
 * holds no code.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace TorroTec
{
    /// <summary>
    /// One entry of a code list: the code stored in the data and the text shown for it.
    /// </summary>
    public struct CodeListEntry
    {
        /// <summary>
        /// Creates an entry.
        /// </summary>
        public CodeListEntry(string code, string textDisplay)
        {
            Code = code;
            TextDisplay = textDisplay;
        }

        /// <summary>The code stored in the data.</summary>
        public string Code;

        /// <summary>The text shown for the code.</summary>
        public string TextDisplay;
    }

    /// <summary>
    /// Shows and loads code lists.
    /// </summary>
    public static class CodeListLibrary
    {
        /// <summary>
        /// Adds the entries of a code list to a list box, from slot 1 on, each as code, tab and
        /// text. The box is not cleared first, so callers can add their own entries after.
        /// </summary>
        public static void AddCodesToListBox(CodeListEntry[] codes, ListBox listBox)
        {
            if (codes == null)
            {
                return;
            }

            for (int i = 1; i < codes.Length; i++)
            {
                listBox.Items.Add(codes[i].Code + "\t" + codes[i].TextDisplay);
            }
        }

        /// <summary>
        /// Returns the code list named <paramref name="listName"/>: the rows of
        /// CodeList_<paramref name="listName"/>.txt in <paramref name="codePath"/> when that file
        /// holds any code, otherwise <paramref name="builtIn"/>. Either way slot 0 is empty.
        /// </summary>
        public static CodeListEntry[] LoadDefaultList(string codePath, string listName, params CodeListEntry[] builtIn)
        {
            var entries = new List<CodeListEntry> { default(CodeListEntry) };
            string fileName = string.IsNullOrEmpty(codePath) ? string.Empty : Path.Combine(codePath, "CodeList_" + listName + FileExtensions.Text);
            if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
            {
                // The first line is the header; blank lines and lines with no code are skipped.
                foreach (string line in File.ReadAllLines(fileName).Skip(1))
                {
                    string[] parts = line.Split('\t');
                    string code = parts[0].Trim();
                    if (code.Length > 0)
                    {
                        entries.Add(new CodeListEntry(code, parts.Length > 1 ? parts[1].Trim() : string.Empty));
                    }
                }
            }

            if (entries.Count == 1)
            {
                entries.AddRange(builtIn);
            }

            return entries.ToArray();
        }

        /// <summary>
        /// Builds a list with an empty slot 0 from built-in entries.
        /// </summary>
        internal static CodeListEntry[] BuiltInList(params CodeListEntry[] entries)
        {
            return new[] { default(CodeListEntry) }.Concat(entries).ToArray();
        }
    }
}
