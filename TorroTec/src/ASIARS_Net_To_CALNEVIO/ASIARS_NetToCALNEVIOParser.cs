/*
 * Converts an ASIARS-Net comma-separated export, one row per isolate with one column per
 * antibiotic result, into the layout the conversion reads for that format: one row per result,
 * with the isolate's own columns repeated and the antibiotic, its test method and the result in
 * three added columns. Antibiotic columns are those named as antibiotic result fields
 * (Misc.IsAntibioticField, such as AMP_ND10 or CIP_NM): the antibiotic is the code before the
 * underscore, which the antibiotic dictionaries know, and the test method is the method letter.
 * An isolate without any result is kept as one row with the three columns empty.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.VisualBasic.FileIO;

namespace TorroTec.ASIARS_Net_To_CALNEVIO
{
    /// <summary>
    /// Turns an ASIARS-Net export into one row per antibiotic result.
    /// </summary>
    public static class ASIARS_NetToCALNEVIOParser
    {
        /// <summary>The added column holding the antibiotic code, such as AMP.</summary>
        public const string AntibioticColumn = "ANTIBIOTIC";

        /// <summary>The added column holding the test method: DISK, MIC or ETEST.</summary>
        public const string TestMethodColumn = "TEST_METHOD";

        /// <summary>The added column holding the result.</summary>
        public const string ResultColumn = "RESULT";

        /// <summary>
        /// Reads the export inputFile (UTF-8 unless it starts with another byte order mark, with a
        /// header line) and writes the converted file to outputFile in UTF-8, comma-separated,
        /// quoting values as needed. Blank lines are skipped.
        /// </summary>
        /// <param name="inputFile">Full path of the ASIARS-Net export.</param>
        /// <param name="outputFile">Full path of the file to write; an existing file is replaced.</param>
        public static void ParseFile(string inputFile, string outputFile)
        {
            using (var parser = new TextFieldParser(inputFile, Encoding.UTF8, true))
            using (var writer = new StreamWriter(outputFile, false, new UTF8Encoding(false)))
            {
                parser.TextFieldType = FieldType.Delimited;
                parser.SetDelimiters(",");
                parser.HasFieldsEnclosedInQuotes = true;
                string[] header = parser.ReadFields();
                if (header == null)
                {
                    return;
                }

                header = header.Select(name => name.Trim()).ToArray();
                List<int> resultColumns = Enumerable.Range(0, header.Length).Where(i => Misc.IsAntibioticField(header[i])).ToList();
                List<int> isolateColumns = Enumerable.Range(0, header.Length).Except(resultColumns).ToList();
                WriteRow(writer, isolateColumns.Select(i => header[i]).Concat(new[] { AntibioticColumn, TestMethodColumn, ResultColumn }));

                while (!parser.EndOfData)
                {
                    string[] values = parser.ReadFields();
                    if (values == null || values.All(string.IsNullOrWhiteSpace))
                    {
                        continue;
                    }

                    List<string> isolate = isolateColumns.Select(i => i < values.Length ? values[i] : string.Empty).ToList();
                    List<int> results = resultColumns.Where(i => i < values.Length && !string.IsNullOrWhiteSpace(values[i])).ToList();
                    if (results.Count == 0)
                    {
                        WriteRow(writer, isolate.Concat(new[] { string.Empty, string.Empty, string.Empty }));
                    }
                    foreach (int i in results)
                    {
                        WriteRow(writer, isolate.Concat(new[] { header[i].Substring(0, 3), TestMethod(header[i]), values[i].Trim() }));
                    }
                }
            }
        }

        /// <summary>
        /// The method letter after the guideline letter of an antibiotic field name: D is disk
        /// diffusion, M MIC and E the E-test.
        /// </summary>
        private static string TestMethod(string antibioticField)
        {
            switch (char.ToUpperInvariant(antibioticField[5]))
            {
                case 'D':
                    return "DISK";
                case 'M':
                    return "MIC";
                default:
                    return "ETEST";
            }
        }

        /// <summary>
        /// Writes one line, quoting a value that holds a comma, a quote, a line break or outer
        /// spaces, with its quotes doubled.
        /// </summary>
        private static void WriteRow(TextWriter writer, IEnumerable<string> values)
        {
            writer.WriteLine(string.Join(",", values.Select(value =>
                value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) >= 0 || value.Trim().Length != value.Length
                    ? "\"" + value.Replace("\"", "\"\"") + "\""
                    : value)));
        }
    }
}
