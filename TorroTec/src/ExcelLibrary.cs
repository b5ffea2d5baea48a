/*
 * Reads the layout of Excel workbooks (.xls, .xlsx, .xlsb) through ExcelDataReader: the names of
 * the worksheets and the header names of a sheet from a given start cell, and converts Excel
 * column letters to column numbers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ExcelDataReader;

namespace TorroTec
{
    /// <summary>
    /// Worksheet and column helpers for Excel workbooks.
    /// </summary>
    public static class ExcelLibrary
    {
        /// <summary>
        /// The sheet name offered when no workbook can be read.
        /// </summary>
        public static string DefaultSheetName { get; } = "Sheet1";

        /// <summary>
        /// The column letters A to Z offered as start columns.
        /// </summary>
        public static object[] ExcelColumnAlphabet { get; } =
            Enumerable.Range('A', 26).Select(c => (object)((char)c).ToString()).ToArray();

        /// <summary>
        /// The names of the workbook's worksheets, in workbook order.
        /// </summary>
        public static List<string> GetTableNames(string filePath, string fileName)
        {
            var names = new List<string>();
            using (var stream = File.Open(Path.Combine(filePath, fileName), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    names.Add(reader.Name);
                } while (reader.NextResult());
            }
            return names;
        }

        /// <summary>
        /// The texts of the header row of a sheet (found ignoring case): row startRow (1-based, 0 is
        /// taken as 1), from column startColumn (letters; empty is column A) to the last non-empty
        /// cell. Empty when the sheet or the row is missing.
        /// </summary>
        public static List<string> GetFieldNames(string filePath, string fileName, string sheetName, string startColumn, int startRow)
        {
            var names = new List<string>();
            using (var stream = File.Open(Path.Combine(filePath, fileName), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = ExcelReaderFactory.CreateReader(stream))
            {
                while (!string.Equals(reader.Name, sheetName, StringComparison.OrdinalIgnoreCase))
                {
                    if (!reader.NextResult())
                    {
                        return names;
                    }
                }

                for (int row = 0; row < Math.Max(1, startRow); row++)
                {
                    if (!reader.Read())
                    {
                        return names;
                    }
                }

                for (int column = Math.Max(0, GetExcelColumnNumber(startColumn) - 1); column < reader.FieldCount; column++)
                {
                    names.Add(Convert.ToString(reader.GetValue(column), CultureInfo.InvariantCulture) ?? string.Empty);
                }
            }

            while (names.Count > 0 && string.IsNullOrWhiteSpace(names[names.Count - 1]))
            {
                names.RemoveAt(names.Count - 1);
            }
            return names;
        }

        /// <summary>
        /// The 1-based number of a column given in letters: A is 1, Z 26, AA 27. Characters other
        /// than letters are ignored, so an empty column gives 0.
        /// </summary>
        public static int GetExcelColumnNumber(string column)
        {
            int number = 0;
            foreach (char c in (column ?? string.Empty).ToUpperInvariant().Where(c => c >= 'A' && c <= 'Z'))
            {
                number = number * 26 + (c - 'A' + 1);
            }
            return number;
        }
    }
}
