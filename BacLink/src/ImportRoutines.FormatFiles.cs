/*
 * Prepares the input of three laboratory-system formats before ImportReadFile reads it. A Vitek
 * Observa export lists the results of an isolate, and the replicate tests of an isolate, wherever
 * they were produced; it is copied to "CR_" + its name in the application folder with the isolates
 * in order and each isolate's rows together, because the multi-row reader starts a new isolate
 * whenever the identifying columns change. A Croatian MIKRA export is told to be the Access
 * database or the pipe-delimited text variant, the column names of that variant are loaded, and
 * for the database the table and the queries are found. A MicroScan LabPro header gets the
 * interpretation column of each antibiotic named after its MIC column.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TorroTec;

namespace BacLink
{
    internal static partial class ImportRoutines
    {
        /// <summary>
        /// Writes the Observa file sorted by patient, specimen and isolate number (the columns the
        /// configuration maps to them) to the application folder under "CR_" + its name, and points
        /// the path and name at that copy. Lines before the header are kept at the top, and the
        /// rows of one isolate keep their order. Returns false, with the error reported, when the
        /// file cannot be read or written.
        /// </summary>
        private static bool ProcessVitekObservaReplicatesFile(ref string theInputFilePath, ref string theInputFileName)
        {
            try
            {
                Encoding encoding = Encoding.GetEncoding(Globals.BaclinkConfig.ImportFile.CodePage);
                string delimiter = Globals.BaclinkConfig.ImportFile.FieldDelimiter;
                string[] lines = File.ReadAllLines(theInputFilePath + theInputFileName, encoding);

                // The header is found as ImportReadFile finds it: the first line holding the
                // delimiter more than once.
                int headerIndex = Array.FindIndex(lines, line => line.Split(new[] { delimiter }, StringSplitOptions.None).Length > 2);
                List<string> output = new List<string>();
                if (headerIndex < 0)
                {
                    output.AddRange(lines);
                }
                else
                {
                    int fieldCount = 0;
                    string[] header = Array.Empty<string>();
                    Misc.ParseDelimitedLine(lines[headerIndex], delimiter, true, ref fieldCount, ref header, 0, true);
                    // Positions of the identifying columns in the header; a column the file lacks
                    // is left out of the key.
                    int[] keyColumns = new[] { Globals.FieldNumber.PatientNumber, Globals.FieldNumber.SpecimenNumber, Globals.FieldNumber.IsolateNumber }
                        .Where(field => field > 0 && field < Globals.BacLinkFields.Length && !string.IsNullOrWhiteSpace(Globals.BacLinkFields[field].ImportField.LocalFieldName))
                        .Select(field => Array.FindIndex(header, name => name != null && string.Equals(name, Globals.BacLinkFields[field].ImportField.LocalFieldName.Trim(), StringComparison.InvariantCultureIgnoreCase)))
                        .Where(column => column > 0)
                        .ToArray();

                    var rows = lines.Skip(headerIndex + 1).Where(line => !string.IsNullOrWhiteSpace(line)).Select(line =>
                    {
                        int count = 0;
                        string[] values = Array.Empty<string>();
                        Misc.ParseDelimitedLine(line, delimiter, true, ref count, ref values, 0, true);
                        return new { Line = line, Key = keyColumns.Select(column => column < values.Length ? values[column] ?? "" : "").ToArray() };
                    });

                    output.AddRange(lines.Take(headerIndex + 1));
                    // OrderBy is stable, so the replicates of an isolate stay in file order.
                    output.AddRange(rows.OrderBy(row => row.Key, Comparer<string[]>.Create(CompareObservaKeys)).Select(row => row.Line));
                }

                string convertedFileName = "CR_" + theInputFileName;
                File.WriteAllLines(Globals.ApplicationPath + convertedFileName, output, encoding);
                theInputFilePath = Globals.ApplicationPath;
                theInputFileName = convertedFileName;
                return true;
            }
            catch (Exception ex)
            {
                bool handled = false;
                MainModule.SystemErrorHandler(ex, "ProcessVitekObservaReplicatesFile", ModuleName, false, ref handled);
                return false;
            }
        }

        /// <summary>
        /// Compares two isolate keys part by part: as numbers when both parts are whole numbers,
        /// otherwise as text, so isolate 2 comes before isolate 10.
        /// </summary>
        private static int CompareObservaKeys(string[] first, string[] second)
        {
            for (int i = 0; i < first.Length; i++)
            {
                int result = long.TryParse(first[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out long firstNumber)
                    && long.TryParse(second[i], NumberStyles.Integer, CultureInfo.InvariantCulture, out long secondNumber)
                    ? firstNumber.CompareTo(secondNumber)
                    : string.CompareOrdinal(first[i], second[i]);
                if (result != 0)
                {
                    return result;
                }
            }
            return 0;
        }

        /// <summary>
        /// Tells which variant of the MIKRA export the input is, returns it in theFormatString
        /// ("CROATIA-MIKRA-MDB" or "CROATIA-MIKRA-TXT") and loads that variant's column names.
        /// For the database it finds the table holding the specimen number, specimen date and
        /// antibiotic name columns, and builds the count and select queries (ImportReadFile keeps
        /// the rows of specimens taken from theInputStartDate to theInputEndDate unless the start
        /// date is DateTime.MinValue, when dates come from the file). Returns false, with the reason
        /// reported, when the database cannot be read or holds no such table.
        /// </summary>
        private static bool OpenCroatiaMikraFile(string theInputFilePath, string theInputFileName, ref DateTime theInputStartDate, ref DateTime theInputEndDate, ref string theFormatString, ref string theCountQuery, ref string theSelectQuery)
        {
            try
            {
                theFormatString = CroatiaMikraSubFormat(theInputFileName);
                FileFormatDefaultConfigurations.CroatiaMikra(theFormatString);
                FindStandardExportFields();
                if (theFormatString != DataFileFormats.BacLinkOnly.CroatiaMikraMDB)
                {
                    return true;
                }

                string specimenNumberColumn = Globals.BacLinkFields[Globals.FieldNumber.SpecimenNumber].ImportField.LocalFieldName;
                string specimenDateColumn = Globals.BacLinkFields[Globals.FieldNumber.SpecimenDate].ImportField.LocalFieldName;
                string[] neededColumns = { specimenNumberColumn, specimenDateColumn, Globals.ImportFileDrugs[1].DrugNameField };
                string tableName = null;
                using (var connection = new OleDbConnection(DatabaseHelper.GetConnectionString(theInputFilePath + theInputFileName, false)))
                {
                    connection.Open();
                    DataTable columns = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, null);
                    tableName = columns.Rows.Cast<DataRow>()
                        .GroupBy(row => Convert.ToString(row["TABLE_NAME"]))
                        .Where(table => !table.Key.StartsWith("MSys", StringComparison.OrdinalIgnoreCase))
                        .FirstOrDefault(table => neededColumns.All(needed => table.Any(row => string.Equals(Convert.ToString(row["COLUMN_NAME"]), needed, StringComparison.InvariantCultureIgnoreCase))))
                        ?.Key;
                }
                if (tableName == null)
                {
                    ConversionMessage?.Invoke(TorroTec.TorroTec_Resources.Resources.ThereWasAProblemReadingTheInputDataFile + " " + string.Join(", ", neededColumns));
                    return false;
                }

                string from = "[" + tableName.Replace("]", "]]") + "]";
                theCountQuery = "SELECT COUNT(1) FROM " + from;
                // Ordered by specimen, so the rows of one isolate, one per antibiotic, follow each
                // other.
                theSelectQuery = "SELECT * FROM " + from + " ORDER BY [" + specimenNumberColumn.Replace("]", "]]") + "]";
                return true;
            }
            catch (Exception ex)
            {
                bool handled = false;
                MainModule.SystemErrorHandler(ex, "OpenCroatiaMikraFile", ModuleName, false, ref handled);
                return false;
            }
        }

        /// <summary>
        /// Names the interpretation column of each antibiotic in a MicroScan LabPro header. LabPro
        /// writes each antibiotic as a "&lt;code&gt; MIC" column followed by its interpretation, which
        /// may be headed with nothing, with the code alone, or with the MIC column's name again;
        /// that column becomes "&lt;code&gt; Interpretation", the name AddMatchedDrug pairs with the
        /// MIC column. Names are trimmed; other columns are kept as they are.
        /// </summary>
        private static void FixMicroscanLabProHeader(ref string theHeaderLine)
        {
            string delimiter = Globals.BaclinkConfig.ImportFile.FieldDelimiter;
            string[] names = (theHeaderLine ?? "").Split(new[] { delimiter }, StringSplitOptions.None).Select(name => name.Trim()).ToArray();
            for (int i = 0; i < names.Length - 1; i++)
            {
                if (names[i].EndsWith(" MIC", StringComparison.OrdinalIgnoreCase))
                {
                    string drugCode = names[i].Substring(0, names[i].Length - 4).TrimEnd();
                    string next = names[i + 1];
                    if (next.Length == 0 || string.Equals(next, drugCode, StringComparison.OrdinalIgnoreCase) || string.Equals(next, names[i], StringComparison.OrdinalIgnoreCase))
                    {
                        names[i + 1] = drugCode + " Interpretation";
                        i++;
                    }
                }
            }
            theHeaderLine = string.Join(delimiter, names);
        }
    }
}
