/*
 * Table layout helpers shared by the concatenator, the Access library and the code dictionary
 * editor: converting dBASE field descriptors and OLE DB type codes to dBASE_Field descriptions, a
 * fresh temporary file name, and merging one database file into another. The merge works on two
 * SQLite files (through the connection the caller opened on the input, with the output attached)
 * or on two dBASE tables: MakeTableModifications first gives the output every table, field and
 * field width of the input, archiving the output before it changes it; CopyTableData then appends
 * the input's rows.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace TorroTec.DataManipulation
{
  /// <summary>
  /// Layout conversions and database merging.
  /// </summary>
  public static class ManipulationLibrary
  {
    private const string TargetSchema = "target";

    /// <summary>
    /// Describes dBASE fields as name and dBASE_Field pairs, in table order: character (and memo)
    /// fields as strings of their width, numeric fields as decimals of their width and decimal
    /// places, date fields as DateTime and logical fields as bool.
    /// </summary>
    public static List<KeyValuePair<string, dBASE_Field>> ConvertDataFieldRepresentation(IEnumerable<dBASE_Library.Schema.FieldDescriptor> fields)
    {
      return fields.Select(f => new KeyValuePair<string, dBASE_Field>(f.Name,
        f.Type == 'N' || f.Type == 'F' ? new dBASE_Field(typeof(decimal), 0, f.Length, f.DecimalCount)
        : f.Type == 'D' ? new dBASE_Field(typeof(DateTime), 0)
        : f.Type == 'L' ? new dBASE_Field(typeof(bool), 0)
        : new dBASE_Field(typeof(string), f.Length))).ToList();
    }

    /// <summary>
    /// The CLR type for an OLE DB column type code (the DATA_TYPE of the schema rows); typeof(object)
    /// for codes with no plain counterpart.
    /// </summary>
    public static Type Map_dBASE_DataType(int dataType)
    {
      switch ((OleDbType)dataType)
      {
        case OleDbType.BSTR:
        case OleDbType.Char:
        case OleDbType.WChar:
        case OleDbType.VarChar:
        case OleDbType.VarWChar:
        case OleDbType.LongVarChar:
        case OleDbType.LongVarWChar:
        case OleDbType.Guid:
          return typeof(string);
        case OleDbType.SmallInt:
        case OleDbType.Integer:
        case OleDbType.TinyInt:
        case OleDbType.UnsignedTinyInt:
        case OleDbType.UnsignedSmallInt:
          return typeof(int);
        case OleDbType.BigInt:
        case OleDbType.UnsignedInt:
        case OleDbType.UnsignedBigInt:
          return typeof(long);
        case OleDbType.Single:
          return typeof(float);
        case OleDbType.Double:
          return typeof(double);
        case OleDbType.Currency:
        case OleDbType.Decimal:
        case OleDbType.Numeric:
        case OleDbType.VarNumeric:
          return typeof(decimal);
        case OleDbType.Date:
        case OleDbType.DBDate:
        case OleDbType.DBTimeStamp:
        case OleDbType.Filetime:
          return typeof(DateTime);
        case OleDbType.Boolean:
          return typeof(bool);
        case OleDbType.Binary:
        case OleDbType.VarBinary:
        case OleDbType.LongVarBinary:
          return typeof(byte[]);
        default:
          return typeof(object);
      }
    }

    /// <summary>
    /// A full path in the folder, with the given extension, that no file has yet. The file is not
    /// created.
    /// </summary>
    public static string GetTempFileName(string folder, string extension)
    {
      string path;
      do
      {
        path = Path.Combine(folder, $"~{Guid.NewGuid().ToString("N").Substring(0, 7)}.{extension}");
      } while (File.Exists(path));
      return path;
    }

    /// <summary>
    /// Gives the output file every table and field of the input that it lacks and, for dBASE,
    /// widens fields the input has wider. Before the first change, the output file is archived
    /// through createArchive (folder to archive, output folder, archive name), unless it is null.
    /// With a connection (open on the input), both files are SQLite; without one, both are dBASE
    /// tables in the given encoding.
    /// </summary>
    public static void MakeTableModifications(SQLiteConnection connection, string inputFile, string outputFile,
      Encoding dBaseEncoding, Action<string, string, string> createArchive, string outputFolder, string outputFileName)
    {
      bool archived = false;
      void BeforeChange()
      {
        if (!archived && createArchive != null)
        {
          ArchiveFile(outputFile, createArchive, outputFolder, outputFileName);
        }
        archived = true;
      }

      if (connection == null)
      {
        int numFields = 0;
        ushort recordLength = 0;
        var inputFields = dBASE_Library.GetSchema(inputFile, ref numFields, ref recordLength);
        var outputFields = dBASE_Library.GetSchema(outputFile, ref numFields, ref recordLength);
        var merged = outputFields.Select(o => new dBASE_Library.Schema.FieldDescriptor
        {
          Name = o.Name,
          Type = o.Type,
          DecimalCount = o.DecimalCount,
          Length = Math.Max(o.Length, inputFields.Where(i => Same(i.Name, o.Name) && i.Type == o.Type).Select(i => i.Length).DefaultIfEmpty(0).Max())
        }).Concat(inputFields.Where(i => !outputFields.Any(o => Same(i.Name, o.Name)))).ToList();

        if (merged.Count != outputFields.Length || merged.Zip(outputFields, (m, o) => m.Length != o.Length).Any(changed => changed))
        {
          BeforeChange();
          using (new dBASE_Library.Writer(outputFile, ConvertDataFieldRepresentation(merged), dBaseEncoding))
          {
          }
        }
        return;
      }

      using (new AttachedOutput(connection, outputFile))
      {
        var outputTables = SQLite_Database.GetTables(connection, TargetSchema);
        foreach (string table in SQLite_Database.GetTables(connection))
        {
          if (!outputTables.Contains(table, StringComparer.OrdinalIgnoreCase))
          {
            BeforeChange();
            // The input's own CREATE statements are reused, placed in the attached output.
            foreach (string sql in GetCreateStatements(connection, table))
            {
              Execute(connection, Regex.Replace(sql, @"^(\s*CREATE\s+(?:UNIQUE\s+)?(?:TABLE|INDEX)\s+(?:IF\s+NOT\s+EXISTS\s+)?)",
                "$1" + TargetSchema + ".", RegexOptions.IgnoreCase));
            }
            continue;
          }

          var outputColumns = SQLite_Database.ReadColumns(connection, table, false, TargetSchema);
          foreach (var column in SQLite_Database.ReadColumns(connection, table, false))
          {
            if (!outputColumns.Any(c => Same(c.Name, column.Name)))
            {
              BeforeChange();
              Execute(connection, $"ALTER TABLE {TargetSchema}.{SQLite_Database.QuoteName(table)} ADD COLUMN {SQLite_Database.QuoteName(column.Name)} {column.SQLiteType}");
            }
          }
        }
      }
    }

    /// <summary>
    /// Appends the input's rows to the output's tables of the same names, field by field; fields the
    /// output lacks are dropped. For SQLite an integer primary key is left for the output to number,
    /// and all tables are copied in one transaction; for dBASE, deleted records are not copied.
    /// </summary>
    public static void CopyTableData(SQLiteConnection connection, string inputFile, string outputFile, Encoding dBaseEncoding)
    {
      if (connection == null)
      {
        int numFields = 0;
        ushort recordLength = 0;
        var outputFields = ConvertDataFieldRepresentation(dBASE_Library.GetSchema(outputFile, ref numFields, ref recordLength));
        using (var reader = new dBASE_Library.Reader(inputFile, dBaseEncoding))
        using (var writer = new dBASE_Library.Writer(outputFile, outputFields, dBaseEncoding))
        {
          Dictionary<string, object> record;
          while ((record = reader.GetNextRecord(true)) != null)
          {
            writer.UpdateOrAppendRecord(true, record);
          }
        }
        return;
      }

      using (new AttachedOutput(connection, outputFile))
      using (var transaction = connection.BeginTransaction())
      {
        var outputTables = SQLite_Database.GetTables(connection, TargetSchema);
        foreach (string table in SQLite_Database.GetTables(connection).Where(t => outputTables.Contains(t, StringComparer.OrdinalIgnoreCase)))
        {
          var outputColumns = SQLite_Database.ReadColumns(connection, table, false, TargetSchema);
          var inputColumns = SQLite_Database.ReadColumns(connection, table, false);
          var rowKey = inputColumns.Count(c => c.PrimaryKey) == 1 ? inputColumns.FirstOrDefault(c => c.PrimaryKey && Same(c.SQLiteType, "INTEGER")) : null;
          string columns = string.Join(", ", inputColumns
            .Where(c => c != rowKey && outputColumns.Any(o => Same(o.Name, c.Name)))
            .Select(c => SQLite_Database.QuoteName(c.Name)));
          if (columns.Length > 0)
          {
            Execute(connection, $"INSERT INTO {TargetSchema}.{SQLite_Database.QuoteName(table)} ({columns}) SELECT {columns} FROM main.{SQLite_Database.QuoteName(table)}");
          }
        }
        transaction.Commit();
      }
    }

    /// <summary>
    /// Copies the file alone into a new temporary folder and has createArchive store that folder as
    /// name_yyyyMMdd_HHmmss.zip in the output folder.
    /// </summary>
    private static void ArchiveFile(string file, Action<string, string, string> createArchive, string outputFolder, string outputFileName)
    {
      string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
      Directory.CreateDirectory(folder);
      try
      {
        File.Copy(file, Path.Combine(folder, outputFileName));
        createArchive(folder, outputFolder, $"{Path.GetFileNameWithoutExtension(outputFileName)}_{DateTime.Now:yyyyMMdd_HHmmss}.zip");
      }
      finally
      {
        Directory.Delete(folder, true);
      }
    }

    /// <summary>
    /// Attaches the output file to the connection as schema "target" for the life of the object.
    /// </summary>
    private sealed class AttachedOutput : IDisposable
    {
      private readonly SQLiteConnection _connection;

      public AttachedOutput(SQLiteConnection connection, string outputFile)
      {
        _connection = connection;
        using (var command = new SQLiteCommand($"ATTACH DATABASE @file AS {TargetSchema}", connection))
        {
          command.Parameters.AddWithValue("@file", outputFile);
          command.ExecuteNonQuery();
        }
      }

      public void Dispose()
      {
        Execute(_connection, $"DETACH DATABASE {TargetSchema}");
      }
    }

    /// <summary>
    /// The CREATE statements of a main-schema table and of its indexes, the table first.
    /// </summary>
    private static List<string> GetCreateStatements(SQLiteConnection connection, string table)
    {
      var statements = new List<string>();
      using (var command = new SQLiteCommand("SELECT sql FROM main.sqlite_master WHERE tbl_name = @table AND sql IS NOT NULL ORDER BY type = 'index'", connection))
      {
        command.Parameters.AddWithValue("@table", table);
        using (var reader = command.ExecuteReader())
        {
          while (reader.Read())
          {
            statements.Add(reader.GetString(0));
          }
        }
      }
      return statements;
    }

    private static void Execute(SQLiteConnection connection, string sql)
    {
      using (var command = new SQLiteCommand(sql, connection))
      {
        command.ExecuteNonQuery();
      }
    }

    private static bool Same(string a, string b)
    {
      return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }
  }
}
