/*
 * The loaders of CodeLookup: they read the reference tables the program loads at start-up (the
 * antibiotics, the countries with their default code pages, the field list and the standard
 * organism list) from delimited text files with a header line into DataTables whose columns are
 * named by the header. Every value is kept as trimmed text. The column names the callers read are
 * held in OrganismColumns and DataFieldColumns; a column they name that a file leaves out is added
 * empty, so rows read by name give an empty string instead of an error. The country table also
 * answers the default ANSI and OEM code page of a country.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.VisualBasic.FileIO;

namespace TorroTec
{
    public partial class CodeLookup
    {
        /// <summary>
        /// File of the antibiotics table in the code folder.
        /// </summary>
        private const string AntibioticsFileName = "Antibiotics.txt";

        /// <summary>
        /// File of the country table in the code folder.
        /// </summary>
        private const string CountriesFileName = "Countries.txt";

        /// <summary>
        /// File of the standard organism list in the Codes folder beside the application.
        /// </summary>
        private const string OrganismsFileName = "Organisms.txt";

        /// <summary>
        /// Column names of the country table.
        /// </summary>
        private const string CountryCodeColumn = "COUNTRY_CODE";
        private const string AnsiCodePageColumn = "ANSI_CODE_PAGE";
        private const string OemCodePageColumn = "OEM_CODE_PAGE";

        /// <summary>
        /// The name of one column of a reference table, as written in the file's header line.
        /// </summary>
        public sealed class TableColumn
        {
            /// <summary>
            /// Names the column.
            /// </summary>
            public TableColumn(string columnName)
            {
                ColumnName = columnName;
            }

            /// <summary>
            /// The column's name in the DataTable and in the file header.
            /// </summary>
            public string ColumnName { get; }
        }

        /// <summary>
        /// Columns of the organism table filled by LoadOrganismLists.
        /// </summary>
        public static class OrganismColumns
        {
            /// <summary>The organism code.</summary>
            public static readonly TableColumn OrgCode = new TableColumn("OrgCode");
            /// <summary>The code that replaces a retired code; empty for a current organism.</summary>
            public static readonly TableColumn ReplacedBy = new TableColumn("ReplacedBy");
            /// <summary>The organism's name in English.</summary>
            public static readonly TableColumn Organism = new TableColumn("Organism");
            /// <summary>The organism type code (Gram reaction or kind of organism).</summary>
            public static readonly TableColumn Gram = new TableColumn("Gram");
            /// <summary>The genus code.</summary>
            public static readonly TableColumn GenusCode = new TableColumn("GenusCode");
            /// <summary>The organism groups, separated by '|'.</summary>
            public static readonly TableColumn OrganismGroup = new TableColumn("OrganismGroup");
            /// <summary>The status; "C" marks a current organism.</summary>
            public static readonly TableColumn Status = new TableColumn("Status");
            /// <summary>"X" for a common organism.</summary>
            public static readonly TableColumn Common = new TableColumn("Common");
            /// <summary>"X" for a common commensal.</summary>
            public static readonly TableColumn CommonCommensal = new TableColumn("CommonCommensal");

            /// <summary>
            /// All organism columns in file order.
            /// </summary>
            internal static TableColumn[] All => new[] { OrgCode, ReplacedBy, Organism, Gram, GenusCode, OrganismGroup, Status, Common, CommonCommensal };
        }

        /// <summary>
        /// Columns of the field list filled by LoadDataFields.
        /// </summary>
        public static class DataFieldColumns
        {
            /// <summary>The module (category) the field belongs to.</summary>
            public static readonly TableColumn Module_ = new TableColumn("Module");
            /// <summary>The output field name.</summary>
            public static readonly TableColumn FieldName = new TableColumn("FieldName");
            /// <summary>The field's description in English.</summary>
            public static readonly TableColumn FieldDescription = new TableColumn("FieldDescription");
            /// <summary>The field type; DATE or text.</summary>
            public static readonly TableColumn FieldType = new TableColumn("FieldType");
            /// <summary>The field length.</summary>
            public static readonly TableColumn FieldLength = new TableColumn("FieldLength");
            /// <summary>The code file that validates the field, if any.</summary>
            public static readonly TableColumn CodeFile = new TableColumn("CodeFile");
            /// <summary>The code column in the code file.</summary>
            public static readonly TableColumn CodeField = new TableColumn("CodeField");
            /// <summary>The description column in the code file.</summary>
            public static readonly TableColumn DescriptionField = new TableColumn("DescriptionField");

            /// <summary>
            /// All field-list columns in file order.
            /// </summary>
            internal static TableColumn[] All => new[] { Module_, FieldName, FieldDescription, FieldType, FieldLength, CodeFile, CodeField, DescriptionField };
        }

        /// <summary>
        /// Loads the antibiotics table (CALNEVIO_ABX_CODE, ANTIBIOTIC, GUIDELINES, POTENCY; one row
        /// per antibiotic and guideline) from the code folder.
        /// </summary>
        public static void LoadAntibiotics(string codePath, ref DataTable antibioticsTable)
        {
            antibioticsTable = ReadDelimitedTable(Path.Combine(codePath, AntibioticsFileName), "Antibiotics");
        }

        /// <summary>
        /// Loads the country table (COUNTRY_CODE, COUNTRY, ANSI_CODE_PAGE, OEM_CODE_PAGE) from the
        /// code folder.
        /// </summary>
        public static void LoadCountryTable(string codePath, ref DataTable countriesTable)
        {
            countriesTable = ReadDelimitedTable(Path.Combine(codePath, CountriesFileName), "Countries");
        }

        /// <summary>
        /// Loads a field list (tab- or comma-delimited, with a header) into a table holding every
        /// DataFieldColumns column. Returns false, leaving the table unchanged, when the file is
        /// missing, empty or cannot be read.
        /// </summary>
        public static bool LoadDataFields(string filePath, string fileName, ref DataTable dataFieldsTable)
        {
            try
            {
                string path = Path.Combine(filePath ?? string.Empty, fileName ?? string.Empty);
                if (!File.Exists(path))
                {
                    return false;
                }
                DataTable table = ReadDelimitedTable(path, "DataFields", DataFieldColumns.All);
                if (table.Columns.Count == 0)
                {
                    return false;
                }
                dataFieldsTable = table;
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (MalformedLineException)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds a one-column table (Module) with each module of the field list once, in the order
        /// of first appearance. Returns false when there is no field list.
        /// </summary>
        public static bool LoadDistinctModules(DataTable dataFieldsTable, ref DataTable distinctModulesTable)
        {
            if (dataFieldsTable is null || !dataFieldsTable.Columns.Contains(DataFieldColumns.Module_.ColumnName))
            {
                return false;
            }
            using (DataView view = new DataView(dataFieldsTable))
            {
                distinctModulesTable = view.ToTable(true, DataFieldColumns.Module_.ColumnName);
            }
            return true;
        }

        /// <summary>
        /// Loads the standard organism list from the Codes folder beside the application and adds
        /// each custom organism whose code is not in it yet, as a current organism.
        /// </summary>
        public static void LoadOrganismLists(ref DataManipulation.Organism[] customOrganisms, ref DataTable organismsTable)
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Codes", OrganismsFileName);
            DataTable table = ReadDelimitedTable(path, "Organisms", OrganismColumns.All);
            foreach (DataManipulation.Organism organism in customOrganisms ?? Array.Empty<DataManipulation.Organism>())
            {
                if (organism is null || string.IsNullOrWhiteSpace(organism.Code) || table.Rows.Cast<DataRow>().Any(r => string.Equals(r[OrganismColumns.OrgCode.ColumnName].ToString(), organism.Code.Trim(), StringComparison.OrdinalIgnoreCase)))
                {
                    continue;
                }
                DataRow row = table.NewRow();
                foreach (TableColumn column in OrganismColumns.All)
                {
                    row[column.ColumnName] = string.Empty;
                }
                row[OrganismColumns.OrgCode.ColumnName] = organism.Code.Trim();
                row[OrganismColumns.Organism.ColumnName] = organism.Name ?? string.Empty;
                row[OrganismColumns.Status.ColumnName] = "C";
                table.Rows.Add(row);
            }
            organismsTable = table;
        }

        /// <summary>
        /// The country's default ANSI code page from the country table, or 0 when the country or
        /// its code page is not there.
        /// </summary>
        public static int LookupDefaultANSICodePage(DataTable countriesTable, string countryCode)
        {
            return LookupCountryNumber(countriesTable, countryCode, AnsiCodePageColumn);
        }

        /// <summary>
        /// The country's default OEM code page from the country table, or 0 when the country or its
        /// code page is not there.
        /// </summary>
        public static int LookupDefaultOEMCodePage(DataTable countriesTable, string countryCode)
        {
            return LookupCountryNumber(countriesTable, countryCode, OemCodePageColumn);
        }

        /// <summary>
        /// Reads one whole number from the row of the given country (matched without regard to
        /// case or surrounding spaces).
        /// </summary>
        private static int LookupCountryNumber(DataTable countriesTable, string countryCode, string columnName)
        {
            if (countriesTable is null || string.IsNullOrWhiteSpace(countryCode) || !countriesTable.Columns.Contains(columnName))
            {
                return 0;
            }
            string code = countryCode.Trim();
            foreach (DataRow row in countriesTable.Rows)
            {
                if (string.Equals(row[CountryCodeColumn].ToString(), code, StringComparison.OrdinalIgnoreCase))
                {
                    return int.TryParse(row[columnName].ToString(), out int value) ? value : 0;
                }
            }
            return 0;
        }

        /// <summary>
        /// Reads a delimited text file whose first line names the columns into a table of trimmed
        /// text values. The delimiter is a tab when the header holds one and a comma otherwise;
        /// quoted fields are allowed and blank lines are skipped. Any of the required columns the
        /// header lacks is added empty.
        /// </summary>
        private static DataTable ReadDelimitedTable(string path, string tableName, TableColumn[] requiredColumns = null)
        {
            DataTable table = new DataTable(tableName) { Locale = System.Globalization.CultureInfo.InvariantCulture };
            string header = File.ReadLines(path, Encoding.UTF8).FirstOrDefault() ?? string.Empty;
            using (TextFieldParser parser = new TextFieldParser(path, Encoding.UTF8))
            {
                parser.TextFieldType = FieldType.Delimited;
                parser.SetDelimiters(header.IndexOf('\t') >= 0 ? "\t" : ",");
                parser.HasFieldsEnclosedInQuotes = true;
                parser.TrimWhiteSpace = true;
                string[] names = parser.EndOfData ? Array.Empty<string>() : parser.ReadFields();
                foreach (string name in names)
                {
                    table.Columns.Add(name, typeof(string));
                }
                while (!parser.EndOfData)
                {
                    string[] fields = parser.ReadFields();
                    if (fields is null || fields.All(string.IsNullOrEmpty))
                    {
                        continue;
                    }
                    DataRow row = table.NewRow();
                    for (int i = 0; i < names.Length; i++)
                    {
                        row[i] = i < fields.Length ? fields[i] : string.Empty;
                    }
                    table.Rows.Add(row);
                }
            }
            if (table.Columns.Count > 0)
            {
                foreach (TableColumn column in requiredColumns ?? Array.Empty<TableColumn>())
                {
                    if (!table.Columns.Contains(column.ColumnName))
                    {
                        table.Columns.Add(new DataColumn(column.ColumnName, typeof(string)) { DefaultValue = string.Empty });
                    }
                }
            }
            table.AcceptChanges();
            return table;
        }
    }
}
