/*
 * Part of the OleDb stand-in (see OleDbConnection.cs): runs the Access SQL that the program sends
 * on the SQLite database that stands for the Access file. Names in square brackets ([a]]b] is
 * a]b) become SQLite's double-quoted names, date literals (#12/31/2020 23:59:59#) become ISO 8601
 * text, an AUTOINCREMENT PRIMARY KEY column becomes SQLite's INTEGER PRIMARY KEY AUTOINCREMENT,
 * and ALTER TABLE ... ALTER COLUMN, which SQLite lacks, rebuilds the table with the new column
 * definition. Quoted text is left as it is.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Access SQL on SQLite.
/// </summary>
internal static class AccessSql
{
    private static readonly Regex AutoIncrementKey = new Regex(@"\bAUTOINCREMENT\s+PRIMARY\s+KEY\b", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

    private static readonly Regex AlterColumn = new Regex(
        @"^\s*ALTER\s+TABLE\s+(?<table>""(?:[^""]|"""")*""|\w+)\s+ALTER\s+COLUMN\s+(?<column>""(?:[^""]|"""")*""|\w+)\s+(?<definition>.+?)\s*;?\s*$",
        RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);

    /// <summary>
    /// Runs one statement that returns no rows and gives the number of rows it changed.
    /// </summary>
    public static int ExecuteNonQuery(SQLiteConnection connection, string accessSql)
    {
        string sql = Translate(accessSql);
        Match alter = AlterColumn.Match(sql);
        if (alter.Success)
        {
            RedefineColumn(connection, Unquote(alter.Groups["table"].Value), Unquote(alter.Groups["column"].Value), alter.Groups["definition"].Value);
            return 0;
        }
        using (var command = new SQLiteCommand(sql, connection))
        {
            return command.ExecuteNonQuery();
        }
    }

    /// <summary>
    /// The SQLite text of an Access statement.
    /// </summary>
    public static string Translate(string accessSql)
    {
        var sql = new StringBuilder();
        int plainStart = 0;
        int i = 0;
        while (i < accessSql.Length)
        {
            char c = accessSql[i];
            if (c != '[' && c != '#' && c != '\'' && c != '"')
            {
                i++;
                continue;
            }

            sql.Append(AutoIncrementKey.Replace(accessSql.Substring(plainStart, i - plainStart), "INTEGER PRIMARY KEY AUTOINCREMENT"));
            char close = c == '[' ? ']' : c;
            var content = new StringBuilder();
            int j = i + 1;
            while (j < accessSql.Length)
            {
                if (accessSql[j] == close)
                {
                    // A doubled closing character stands for itself, except for dates.
                    if (close != '#' && j + 1 < accessSql.Length && accessSql[j + 1] == close)
                    {
                        content.Append(close);
                        j += 2;
                        continue;
                    }
                    break;
                }
                content.Append(accessSql[j++]);
            }
            if (j >= accessSql.Length)
            {
                throw new ArgumentException("Missing " + close + " in the SQL statement: " + accessSql);
            }

            if (c == '[')
            {
                sql.Append(QuoteName(content.ToString()));
            }
            else if (c == '#')
            {
                DateTime date = DateTime.Parse(content.ToString().Trim(), CultureInfo.InvariantCulture);
                sql.Append('\'').Append(date.ToString(date.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)).Append('\'');
            }
            else
            {
                sql.Append(accessSql, i, j + 1 - i);
            }
            i = plainStart = j + 1;
        }
        sql.Append(AutoIncrementKey.Replace(accessSql.Substring(plainStart), "INTEGER PRIMARY KEY AUTOINCREMENT"));
        return sql.ToString();
    }

    /// <summary>
    /// A name in SQLite's double quotes.
    /// </summary>
    public static string QuoteName(string name)
    {
        return "\"" + name.Replace("\"", "\"\"") + "\"";
    }

    private static string Unquote(string name)
    {
        return name.StartsWith("\"") ? name.Substring(1, name.Length - 2).Replace("\"\"", "\"") : name;
    }

    /// <summary>
    /// Gives a column a new definition, as Access's ALTER COLUMN does: the table is built again
    /// with its columns in the same order, its rows and its indexes, in one transaction.
    /// </summary>
    private static void RedefineColumn(SQLiteConnection connection, string table, string column, string definition)
    {
        var columns = new List<string>();
        var definitions = new List<string>();
        var keys = new SortedList<long, string>();
        bool found = false;
        using (var info = new SQLiteCommand("SELECT name, type, \"notnull\", dflt_value, pk FROM pragma_table_info(@table)", connection))
        {
            info.Parameters.AddWithValue("@table", table);
            using (SQLiteDataReader reader = info.ExecuteReader())
            {
                while (reader.Read())
                {
                    string name = reader.GetString(0);
                    columns.Add(QuoteName(name));
                    if (string.Equals(name, column, StringComparison.OrdinalIgnoreCase))
                    {
                        found = true;
                        definitions.Add(QuoteName(name) + " " + definition);
                    }
                    else
                    {
                        definitions.Add(QuoteName(name) + " " + reader.GetString(1)
                            + (reader.GetInt64(2) != 0 ? " NOT NULL" : string.Empty)
                            + (reader.IsDBNull(3) ? string.Empty : " DEFAULT " + reader.GetString(3)));
                    }
                    if (reader.GetInt64(4) > 0)
                    {
                        keys.Add(reader.GetInt64(4), name);
                    }
                }
            }
        }
        if (!found)
        {
            throw new ArgumentException("The table " + table + " has no column " + column + ".");
        }

        string tableSql;
        var indexSql = new List<string>();
        using (var schema = new SQLiteCommand("SELECT type, sql FROM sqlite_master WHERE tbl_name = @table AND sql IS NOT NULL", connection))
        {
            schema.Parameters.AddWithValue("@table", table);
            using (SQLiteDataReader reader = schema.ExecuteReader())
            {
                tableSql = string.Empty;
                while (reader.Read())
                {
                    if (reader.GetString(0) == "table") tableSql = reader.GetString(1);
                    else indexSql.Add(reader.GetString(1));
                }
            }
        }

        // A single INTEGER key that SQLite numbers by itself stays the row number.
        int keyIndex = keys.Count == 1 ? columns.IndexOf(QuoteName(keys.Values[0])) : -1;
        if (keyIndex >= 0 && Regex.IsMatch(definitions[keyIndex], "^\"(?:[^\"]|\"\")*\" INTEGER$", RegexOptions.IgnoreCase))
        {
            definitions[keyIndex] += " PRIMARY KEY" + (tableSql.IndexOf("AUTOINCREMENT", StringComparison.OrdinalIgnoreCase) >= 0 ? " AUTOINCREMENT" : string.Empty);
        }
        else if (keys.Count > 0)
        {
            definitions.Add("PRIMARY KEY (" + string.Join(", ", keys.Values.Select(QuoteName)) + ")");
        }

        string newTable = table + "_" + Guid.NewGuid().ToString("N");
        string columnList = string.Join(", ", columns);
        using (SQLiteTransaction transaction = connection.BeginTransaction())
        {
            Run(connection, "CREATE TABLE " + QuoteName(newTable) + " (" + string.Join(", ", definitions) + ")");
            Run(connection, "INSERT INTO " + QuoteName(newTable) + " (" + columnList + ") SELECT " + columnList + " FROM " + QuoteName(table));
            Run(connection, "DROP TABLE " + QuoteName(table));
            Run(connection, "ALTER TABLE " + QuoteName(newTable) + " RENAME TO " + QuoteName(table));
            foreach (string sql in indexSql)
            {
                Run(connection, sql);
            }
            transaction.Commit();
        }
    }

    private static void Run(SQLiteConnection connection, string sql)
    {
        using (var command = new SQLiteCommand(sql, connection))
        {
            command.ExecuteNonQuery();
        }
    }
}
