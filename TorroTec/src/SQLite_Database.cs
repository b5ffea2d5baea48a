/*
 * SQLite chores over System.Data.SQLite: connection strings, creating a database file, defining a
 * table from a field list (CALNEVIO DataField rows or dBASE_Field pairs), listing tables, reading a
 * table's columns back in either form, LIKE filters with their escape character, VACUUM,
 * and the limits that callers size their batches by.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TorroTec.DataManipulation;

namespace TorroTec
{
    public static class SQLite_Database
    {
        /// <summary>
        /// The most parameters one statement may bind (SQLite's historic SQLITE_MAX_VARIABLE_NUMBER).
        /// </summary>
        public const int MaximumVariableLimit = 999;

        /// <summary>
        /// The number of inserted rows after which a bulk insert commits its transaction.
        /// </summary>
        public const int MaximumInsertTransactionRows = 10000;

        /// <summary>
        /// The character that LIKE filters use to escape %, _ and itself.
        /// </summary>
        private const string LikeEscapeCharacter = "\\";

        /// <summary>
        /// The connection string of an SQLite database file. With waitWhenBusy, a statement that
        /// meets another connection's lock waits for it up to SharedResourceLock.SharedFileTimeout;
        /// without it, SQLite's own default applies.
        /// </summary>
        public static string GetSQLiteConnectionString(string databaseFile, bool waitWhenBusy = true)
        {
            var builder = new SQLiteConnectionStringBuilder
            {
                DataSource = FileHelper.ToLocalPath(databaseFile),
                Version = 3
            };
            if (waitWhenBusy) builder.BusyTimeout = (int)SharedResourceLock.SharedFileTimeout.TotalMilliseconds;
            return builder.ConnectionString;
        }

        /// <summary>
        /// Creates an empty database file, replacing any file at that path, and its folder if missing.
        /// </summary>
        public static void CreateDatabase(string databaseFile)
        {
            string path = Path.GetFullPath(FileHelper.ToLocalPath(databaseFile));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            SQLiteConnection.CreateFile(path);
        }

        /// <summary>
        /// Defines table tableName in databaseFile (the file is made if missing) from dBASE field
        /// descriptions: a table of that name is dropped first. Returns false when SQLite refuses.
        /// </summary>
        public static bool CreateSQLiteTableDef(string databaseFile, string tableName, List<KeyValuePair<string, dBASE_Field>> fields)
        {
            return CreateTable(databaseFile, tableName, fields.Select(f => new ColumnDefinition(f.Key, SQLiteTypeOf(f.Value), false)));
        }

        /// <summary>
        /// Defines table tableName in databaseFile (the file is made if missing) from CALNEVIO
        /// field definitions, used one-based: empty slots such as slot 0 are skipped. A table of
        /// that name is dropped first, indexed fields get an index, and the row-index column
        /// becomes the INTEGER PRIMARY KEY. Returns false when SQLite refuses.
        /// </summary>
        public static bool CreateSQLiteTableDef(string databaseFile, string tableName, DataField[] fields)
        {
            return CreateTable(databaseFile, tableName, fields.Select(f => new ColumnDefinition(f.dbName, SQLiteTypeOf(f), f.Indexed)));
        }

        /// <summary>
        /// Drops and creates the table with the given columns, and an index for each indexed one,
        /// in one transaction.
        /// </summary>
        private static bool CreateTable(string databaseFile, string tableName, IEnumerable<ColumnDefinition> columns)
        {
            List<ColumnDefinition> columnList = columns.Where(c => !string.IsNullOrEmpty(c.Name)).ToList();
            if (string.IsNullOrEmpty(tableName) || columnList.Count == 0) return false;
            var sql = new StringBuilder("CREATE TABLE ").Append(QuoteName(tableName)).Append(" (");
            sql.Append(string.Join(", ", columnList.Select(c => QuoteName(c.Name) + " " +
                (string.Equals(c.Name, DatabaseHelper.RowIndexColumnName, StringComparison.OrdinalIgnoreCase) ? "INTEGER PRIMARY KEY" : c.SQLiteType))));
            sql.Append(')');
            try
            {
                using (var connection = new SQLiteConnection(GetSQLiteConnectionString(databaseFile)))
                {
                    connection.Open();
                    using (SQLiteTransaction transaction = connection.BeginTransaction())
                    {
                        Execute(connection, "DROP TABLE IF EXISTS " + QuoteName(tableName));
                        Execute(connection, sql.ToString());
                        foreach (ColumnDefinition column in columnList.Where(c => c.Indexed))
                        {
                            Execute(connection, string.Format("CREATE INDEX {0} ON {1} ({2})",
                                QuoteName("IX_" + tableName + "_" + column.Name), QuoteName(tableName), QuoteName(column.Name)));
                        }
                        transaction.Commit();
                    }
                }
                return true;
            }
            catch (SQLiteException)
            {
                return false;
            }
        }

        /// <summary>
        /// The names of the user tables of an open connection (of an attached schema if given), in
        /// the order they were created.
        /// </summary>
        public static List<string> GetTables(SQLiteConnection connection, string schema = "main")
        {
            var tables = new List<string>();
            using (var command = new SQLiteCommand("SELECT name FROM " + schema + ".sqlite_master WHERE type = 'table' AND name NOT LIKE 'sqlite\\_%' ESCAPE '\\' ORDER BY rowid", connection))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read()) tables.Add(reader.GetString(0));
            }
            return tables;
        }

        /// <summary>
        /// The columns of a table in their order, as name and field description (type, text
        /// length, precision and scale read from the declared type, e.g. TEXT(100) or NUMERIC(8,2)).
        /// With excludeRowIndex the internal row-index column is left out. An unknown table gives
        /// an empty list.
        /// </summary>
        public static List<KeyValuePair<string, dBASE_Field>> GetTableSchema(SQLiteConnection connection, string tableName, bool excludeRowIndex = false)
        {
            return ReadColumns(connection, tableName, excludeRowIndex)
                .Select(c => new KeyValuePair<string, dBASE_Field>(c.Name, FieldOf(c.SQLiteType)))
                .ToList();
        }

        /// <summary>
        /// The columns of a table as CALNEVIO field definitions, one-based (slot 0 empty): dbName,
        /// a dbType among FieldTypes, and dbLength for text. With excludeRowIndex the internal
        /// row-index column is left out. An unknown table gives just the empty slot.
        /// </summary>
        public static DataField[] GetTableSchema_DataField(SQLiteConnection connection, string tableName, bool excludeRowIndex = false)
        {
            var fields = new List<DataField> { new DataField() };
            foreach (ColumnDefinition column in ReadColumns(connection, tableName, excludeRowIndex))
            {
                dBASE_Field field = FieldOf(column.SQLiteType);
                fields.Add(new DataField
                {
                    dbName = column.Name,
                    dbType = FieldTypeNameOf(field.FieldType),
                    dbLength = (int)field.MaxStringLength,
                    Description = column.Name
                });
            }
            return fields.ToArray();
        }

        /// <summary>
        /// Reads name, declared type and primary key flag of each column of a table (in an attached
        /// schema if given) through PRAGMA table_info.
        /// </summary>
        internal static List<ColumnDefinition> ReadColumns(SQLiteConnection connection, string tableName, bool excludeRowIndex, string schema = "main")
        {
            var columns = new List<ColumnDefinition>();
            using (var command = new SQLiteCommand("PRAGMA " + schema + ".table_info(" + QuoteName(tableName) + ")", connection))
            using (SQLiteDataReader reader = command.ExecuteReader())
            {
                int nameOrdinal = reader.GetOrdinal("name");
                int typeOrdinal = reader.GetOrdinal("type");
                int keyOrdinal = reader.GetOrdinal("pk");
                while (reader.Read())
                {
                    string name = reader.GetString(nameOrdinal);
                    if (excludeRowIndex && string.Equals(name, DatabaseHelper.RowIndexColumnName, StringComparison.OrdinalIgnoreCase)) continue;
                    columns.Add(new ColumnDefinition(name, reader.IsDBNull(typeOrdinal) ? string.Empty : reader.GetString(typeOrdinal), false, reader.GetInt64(keyOrdinal) > 0));
                }
            }
            return columns;
        }

        /// <summary>
        /// True when text holds a character that LIKE treats specially (% or _) or the escape
        /// character; escapeChar is then the escape character to pass with ESCAPE, else "".
        /// </summary>
        public static bool LikeEscapeRequired(string text, ref string escapeChar)
        {
            bool required = !string.IsNullOrEmpty(text) && text.IndexOfAny(new[] { '%', '_', LikeEscapeCharacter[0] }) >= 0;
            escapeChar = required ? LikeEscapeCharacter : string.Empty;
            return required;
        }

        /// <summary>
        /// The LIKE pattern that finds text anywhere in a value: %text%, with %, _ and the escape
        /// character escaped. escapeChar is set as by LikeEscapeRequired, so the two agree.
        /// </summary>
        public static string FormatLikeFilter(string text, ref string escapeChar)
        {
            text = text ?? string.Empty;
            if (LikeEscapeRequired(text, ref escapeChar))
            {
                var escaped = new StringBuilder(text.Length * 2);
                foreach (char c in text)
                {
                    if (c == '%' || c == '_' || c == LikeEscapeCharacter[0]) escaped.Append(LikeEscapeCharacter);
                    escaped.Append(c);
                }
                text = escaped.ToString();
            }
            return "%" + text + "%";
        }

        /// <summary>
        /// Rebuilds the database file of an open connection to free unused space; it must not be
        /// inside a transaction.
        /// </summary>
        public static void VacuumDatabase(SQLiteConnection connection)
        {
            Execute(connection, "VACUUM");
        }

        private static void Execute(SQLiteConnection connection, string sql)
        {
            using (var command = new SQLiteCommand(sql, connection))
            {
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// An SQLite identifier in double quotes, with inner quotes doubled.
        /// </summary>
        public static string QuoteName(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// The declared SQLite type for a dBASE field description.
        /// </summary>
        private static string SQLiteTypeOf(dBASE_Field field)
        {
            Type type = field?.FieldType ?? typeof(string);
            if (type == typeof(string) || type == typeof(char))
                return field != null && field.MaxStringLength > 0 ? "TEXT(" + field.MaxStringLength.ToString(CultureInfo.InvariantCulture) + ")" : "TEXT";
            if (type == typeof(bool)) return "BOOLEAN";
            if (type == typeof(DateTime)) return "DATE";
            if (type == typeof(byte) || type == typeof(sbyte) || type == typeof(short) || type == typeof(ushort) ||
                type == typeof(int) || type == typeof(uint) || type == typeof(long) || type == typeof(ulong))
                return "INTEGER";
            if (type == typeof(float) || type == typeof(double)) return "REAL";
            if (type == typeof(decimal))
                return field.DecimalPrecision > 0
                    ? string.Format(CultureInfo.InvariantCulture, "NUMERIC({0},{1})", field.DecimalPrecision, field.DecimalScale)
                    : "NUMERIC";
            if (type == typeof(byte[])) return "BLOB";
            return "TEXT";
        }

        /// <summary>
        /// The declared SQLite type for a CALNEVIO field type; text types carry their length.
        /// </summary>
        private static string SQLiteTypeOf(DataField field)
        {
            string type = (field.dbType ?? string.Empty).Trim().ToUpperInvariant();
            switch (type)
            {
                case "":
                case FieldTypes.Text:
                case FieldTypes.Antibiotic:
                case FieldTypes.Memo:
                    return field.dbLength > 0 ? "TEXT(" + field.dbLength.ToString(CultureInfo.InvariantCulture) + ")" : "TEXT";
                case FieldTypes.Byte_:
                case FieldTypes.Integer_:
                case FieldTypes.Long_:
                    return "INTEGER";
                case FieldTypes.Double_:
                case FieldTypes.Single_:
                    return "REAL";
                case FieldTypes.Currency:
                    return "NUMERIC";
                case FieldTypes.OLE:
                    return "BLOB";
                default:
                    return type;
            }
        }

        /// <summary>
        /// The CALNEVIO field type name for a column's CLR type.
        /// </summary>
        private static string FieldTypeNameOf(Type type)
        {
            if (type == typeof(DateTime)) return FieldTypes.Date_;
            if (type == typeof(bool)) return FieldTypes.Boolean_;
            if (type == typeof(long)) return FieldTypes.Integer_;
            if (type == typeof(double)) return FieldTypes.Double_;
            if (type == typeof(decimal)) return FieldTypes.Numeric;
            if (type == typeof(byte[])) return FieldTypes.OLE;
            return FieldTypes.Text;
        }

        /// <summary>
        /// The field description for a declared SQLite type, by SQLite's affinity rules, with
        /// booleans and dates told apart, and the sizes in brackets.
        /// </summary>
        private static dBASE_Field FieldOf(string declaredType)
        {
            string upper = (declaredType ?? string.Empty).ToUpperInvariant();
            long[] sizes = Array.Empty<long>();
            int open = upper.IndexOf('(');
            if (open >= 0)
            {
                int close = upper.IndexOf(')', open);
                string inside = close > open ? upper.Substring(open + 1, close - open - 1) : upper.Substring(open + 1);
                sizes = inside.Split(',').Select(s => long.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out long n) ? n : 0L).ToArray();
                upper = upper.Substring(0, open);
            }
            long first = sizes.Length > 0 ? sizes[0] : 0L;
            long second = sizes.Length > 1 ? sizes[1] : 0L;

            if (upper.Contains("BOOL") || upper.Trim() == "BIT") return new dBASE_Field(typeof(bool), 0, 0, 0);
            if (upper.Contains("DATE") || upper.Contains("TIME")) return new dBASE_Field(typeof(DateTime), 0, 0, 0);
            if (upper.Contains("INT")) return new dBASE_Field(typeof(long), 0, 0, 0);
            if (upper.Contains("CHAR") || upper.Contains("CLOB") || upper.Contains("TEXT") || upper.Contains("MEMO") || upper.Contains("STRING"))
                return new dBASE_Field(typeof(string), first, 0, 0);
            if (upper.Contains("REAL") || upper.Contains("FLOA") || upper.Contains("DOUB")) return new dBASE_Field(typeof(double), 0, 0, 0);
            if (upper.Contains("DEC") || upper.Contains("NUM") || upper.Contains("CURRENCY") || upper.Contains("MONEY"))
                return new dBASE_Field(typeof(decimal), 0, first, second);
            if (upper.Contains("BLOB")) return new dBASE_Field(typeof(byte[]), 0, 0, 0);
            return new dBASE_Field(typeof(string), first, 0, 0);
        }

        /// <summary>
        /// A column to create or one read back: name, declared SQLite type, whether to index it and
        /// whether it is (part of) the primary key.
        /// </summary>
        internal sealed class ColumnDefinition
        {
            public string Name { get; }
            public string SQLiteType { get; }
            public bool Indexed { get; }
            public bool PrimaryKey { get; }

            public ColumnDefinition(string name, string sqliteType, bool indexed, bool primaryKey = false)
            {
                Name = name;
                SQLiteType = sqliteType;
                Indexed = indexed;
                PrimaryKey = primaryKey;
            }
        }
    }
}
