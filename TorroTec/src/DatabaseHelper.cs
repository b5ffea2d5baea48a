/*
 * Database chores shared by every format: the names of the isolates table and its row-index column
 * in a CALNEVIO database, the OleDb connection string and table list of an Access file, the choice
 * of tables by a name pattern, and conversions of database values that treat null and DBNull as
 * missing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace TorroTec
{
    public static class DatabaseHelper
    {
        /// <summary>
        /// The table that holds the isolates in a CALNEVIO (SQLite) database.
        /// </summary>
        public const string IsolatesTableName = "Isolates";

        /// <summary>
        /// The internal row-index column: the first column of an isolates table, an INTEGER
        /// PRIMARY KEY that SQLite numbers by itself. It fits a dBASE field name.
        /// </summary>
        public const string RowIndexColumnName = "ROW_INDEX";

        /// <summary>
        /// The OleDb connection string of an Access database (.mdb or .accdb) through the ACE
        /// engine; exclusive opens it for this connection alone.
        /// </summary>
        public static string GetConnectionString(string databaseFile, bool exclusive)
        {
            var builder = new OleDbConnectionStringBuilder
            {
                Provider = "Microsoft.ACE.OLEDB.12.0",
                DataSource = databaseFile
            };
            builder["Mode"] = exclusive ? "Share Exclusive" : "Share Deny None";
            return builder.ConnectionString;
        }

        /// <summary>
        /// The schema rows (TABLE_NAME among them) of the user tables of an open OleDb
        /// connection: views and system tables are left out.
        /// </summary>
        public static DataTable GetTables(OleDbConnection connection)
        {
            return connection.GetSchema(OleDbMetaDataCollectionNames.Tables, new string[] { null, null, null, "TABLE" });
        }

        /// <summary>
        /// The names among tables that match pattern as a whole, ignoring case. In the pattern
        /// % (also written [%]) stands for any run of characters and [_] for one character; every
        /// other character stands for itself. "[%]RIS" gives the tables whose names end in RIS.
        /// </summary>
        public static List<string> GetTablesMatchingPattern(List<string> tables, string pattern)
        {
            var expression = new StringBuilder("^");
            for (int i = 0; i < pattern.Length; i++)
            {
                if (pattern[i] == '%')
                {
                    expression.Append(".*");
                }
                else if (pattern[i] == '[' && i + 2 < pattern.Length && pattern[i + 2] == ']' && (pattern[i + 1] == '%' || pattern[i + 1] == '_'))
                {
                    expression.Append(pattern[i + 1] == '%' ? ".*" : ".");
                    i += 2;
                }
                else
                {
                    expression.Append(Regex.Escape(pattern[i].ToString()));
                }
            }
            var regex = new Regex(expression.Append('$').ToString(), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.Singleline);
            return tables.Where(t => t != null && regex.IsMatch(t)).ToList();
        }

        /// <summary>
        /// True when value is null or DBNull.
        /// </summary>
        private static bool IsMissing(object value) => value == null || value is DBNull;

        /// <summary>
        /// The value as text; "" when it is missing.
        /// </summary>
        public static string NullSafeString(object value)
        {
            return IsMissing(value) ? string.Empty : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The value as an int; defaultValue when it is missing.
        /// </summary>
        public static int NullSafeInt(object value, int defaultValue)
        {
            return IsMissing(value) ? defaultValue : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The value as a long; defaultValue when it is missing.
        /// </summary>
        public static long NullSafeLong(object value, long defaultValue = 0L)
        {
            return IsMissing(value) ? defaultValue : Convert.ToInt64(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The value as a double; defaultValue when it is missing.
        /// </summary>
        public static double NullSafeDouble(object value, double defaultValue = 0d)
        {
            return IsMissing(value) ? defaultValue : Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The value as a date; DateTime.MinValue when it is missing or blank text.
        /// </summary>
        public static DateTime NullSafeDate(object value)
        {
            if (IsMissing(value) || (value is string text && string.IsNullOrWhiteSpace(text))) return DateTime.MinValue;
            return Convert.ToDateTime(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The value as a flag; false when it is missing. Numbers are true when not 0, and text
        /// when it reads True, Yes, Y or a non-zero number.
        /// </summary>
        public static bool NullSafeBool(object value)
        {
            if (IsMissing(value)) return false;
            if (value is string text)
            {
                text = text.Trim();
                if (bool.TryParse(text, out bool flag)) return flag;
                if (double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double number)) return number != 0d;
                return text.Equals("Y", StringComparison.OrdinalIgnoreCase) || text.Equals("YES", StringComparison.OrdinalIgnoreCase);
            }
            return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }
    }
}
