/*
 * Reads, creates and changes Access table layouts through OLE DB. GetTableSchema reads column
 * metadata into name and dBASE_Field pairs in ordinal order, and CreateAccessTable turns such a
 * list back into a CREATE TABLE, dropping any table of the same name first. The Add, Remove and
 * Modify methods issue one ALTER TABLE per field over a single connection, with types taken from
 * GetAccessFieldType. Every table and column name passes through QuoteName before it is placed
 * inside square brackets.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Linq;

namespace TorroTec.DataManipulation
{
  public static class AccessManipulationLibrary
  {
    public static DataTable Get_AccessSchemaDataTable(OleDbConnection connection, string tableName)
    {
      // From: https://stackoverflow.com/a/22624649
      // RestrictionValues Array
      //TABLE_CATALOG--
      //TABLE_SCHEMA--
      //TABLE_NAME--
      //COLUMN_NAME

      using (DataTable myTable = connection.GetSchema(
        OleDbMetaDataCollectionNames.Columns,
        new String[] { null, null, tableName, null }))
      {
        // Important, they may not be in order from the source file
        myTable.DefaultView.Sort = "ORDINAL_POSITION ASC";
        // ToTable copies the rows in sorted order into a new table, so the result outlives
        // myTable, which the using block disposes.
        return myTable.DefaultView.ToTable();
      }
    }

    /// <summary>
    /// Reads the schema rows by position: 3 is the column name, 11 the type code passed to
    /// Map_dBASE_DataType, 13 the string length, and 15 and 16 the precision and scale. The casts
    /// on 11 and 13 are unboxing, so those cells must hold exactly int and long; 15 and 16 are
    /// converted to long. Any size that does not apply stays 0.
    /// </summary>
    public static List<KeyValuePair<string, dBASE_Field>> GetTableSchema(OleDbConnection connection, string tableName)
    {
      var fields = new List<KeyValuePair<string, dBASE_Field>>();

      using (DataTable schemaTable = Get_AccessSchemaDataTable(connection, tableName))
      {
        foreach (DataRow dr in schemaTable.Rows)
        {
          var fieldName = dr[3].ToString();

          var fieldTypeInfo = ManipulationLibrary.Map_dBASE_DataType((int)dr[11]);
          long maxStringLength = 0;
          long decimalPrecision = 0;
          long decimalScale = 0;

          if (fieldTypeInfo == typeof(string))
          {
            var value = dr[13];
            if (!(value is DBNull))
            {
              maxStringLength = (long)value;
            }
          }
          else if (fieldTypeInfo == typeof(Decimal))
          {
            object decimalPrecisionVal = dr[15];
            object decimalScaleVal = dr[16];

            // Precision and scale are used only when both are present; otherwise both stay 0.
            if (!(decimalPrecisionVal is DBNull) && !(decimalScaleVal is DBNull))
            {
              decimalPrecision = Convert.ToInt64(decimalPrecisionVal);
              decimalScale = Convert.ToInt64(decimalScaleVal);
            }
          }

          var fieldInfo = new dBASE_Field(fieldTypeInfo, maxStringLength, decimalPrecision, decimalScale);
          var kvp = new KeyValuePair<string, dBASE_Field>(fieldName, fieldInfo);
          fields.Add(kvp);
        }
      }

      return fields;
    }

    /// <summary>
    /// Destructive: a table with the same name is dropped together with its data before the new one
    /// is created from tableFields.
    /// </summary>
    public static void CreateAccessTable(string accessFile, string tableName, List<KeyValuePair<string, dBASE_Field>> tableFields)
    {
      using (var connection = new OleDbConnection(DatabaseHelper.GetConnectionString(accessFile, false)))
      {
        connection.Open();

        using (DataTable dt = DatabaseHelper.GetTables(connection))
        {
          // Single quotes are doubled for the DataView filter expression, so a name such as
          // O'Brien still matches its own row.
          using (var dv = new DataView(dt)
          {
            RowFilter = String.Format("[TABLE_NAME] = '{0}'", (tableName ?? "").Replace("'", "''"))
          })
          {
            if (dv.Count > 0)
            {
              const string deleteTableSql = "DROP TABLE [{0}]";
              using (OleDbCommand cmdDelete = new OleDbCommand(String.Format(deleteTableSql, QuoteName(tableName)), connection))
              {
                cmdDelete.ExecuteNonQuery();
              }
            }
          }
        }

        string columnsSql = GenerateAccessColumnSql(tableFields);

        const string createTableSql = "CREATE TABLE [{0}] ({1})";

        using (OleDbCommand createCommand = new OleDbCommand(String.Format(createTableSql, QuoteName(tableName), columnsSql), connection))
        {
          createCommand.ExecuteNonQuery();
        }
      }
    }

    /// <summary>
    /// Each new column is added as nullable, one statement at a time with no transaction, so an
    /// exception partway leaves the earlier columns already added. An unsupported dbType throws
    /// before its statement runs.
    /// </summary>
    public static void AddFieldsToTable(string accessFile, string tableName, List<DataField> newFields)
    {
      using (var connection = new OleDbConnection(DatabaseHelper.GetConnectionString(accessFile, false)))
      using (var command = new OleDbCommand())
      {
        command.Connection = connection;
        connection.Open();

        foreach (DataField thisField in newFields)
        {
          command.CommandText = $"ALTER TABLE [{QuoteName(tableName)}] ADD COLUMN [{QuoteName(thisField.dbName)}] {GetAccessFieldType(thisField)} NULL";
          command.ExecuteNonQuery();
        }
      }
    }

    public static void RemoveFieldsFromTable(string accessFile, string tableName, List<string> fieldsToRemove)
    {
      using (var connection = new OleDbConnection(DatabaseHelper.GetConnectionString(accessFile, false)))
      using (var command = new OleDbCommand())
      {
        command.Connection = connection;
        connection.Open();

        foreach (string thisFieldName in fieldsToRemove)
        {
          command.CommandText = $"ALTER TABLE [{QuoteName(tableName)}] DROP COLUMN [{QuoteName(thisFieldName)}]";
          command.ExecuteNonQuery();
        }
      }
    }

    /// <summary>
    /// Issues ALTER COLUMN with the full type from GetAccessFieldType, so a text field becomes
    /// VARCHAR(dbLength) and any other supported type is reapplied as well.
    /// </summary>
    public static void ModifyTextFieldLengths(string accessFile, string tableName, List<DataField> fieldsToModify)
    {
      using (var connection = new OleDbConnection(DatabaseHelper.GetConnectionString(accessFile, false)))
      using (var command = new OleDbCommand())
      {
        command.Connection = connection;
        connection.Open();

        foreach (DataField thisField in fieldsToModify)
        {
          command.CommandText = $"ALTER TABLE [{QuoteName(tableName)}] ALTER COLUMN [{QuoteName(thisField.dbName)}] {GetAccessFieldType(thisField)}";
          command.ExecuteNonQuery();
        }
      }
    }

    /// <summary>
    /// Doubles every closing bracket so the name stays inside the brackets the caller adds: a]b
    /// becomes a]]b and is written as [a]]b]. Null becomes an empty string.
    /// </summary>
    private static string QuoteName(string name)
    {
      return (name ?? "").Replace("]", "]]");
    }

    private static string GenerateAccessColumnSql(List<KeyValuePair<string, dBASE_Field>> additionalFields)
    {
      // Joins the per-field clauses in list order, giving for example [ID] AUTOINCREMENT PRIMARY
      // KEY, [Name] varchar(20) NULL.
      return String.Join(", ", additionalFields.Select(GenerateSingleFieldSql));
    }

    private static string GenerateSingleFieldSql(KeyValuePair<string, dBASE_Field> kvp)
    {
      // The row index column becomes the autonumber primary key no matter what type was recorded
      // for it.
      if ((kvp.Key ?? "") == (DatabaseHelper.RowIndexColumnName ?? ""))
      {
        return $"[{QuoteName(kvp.Key)}] AUTOINCREMENT PRIMARY KEY";
      }

      string typeString;

      var fType = kvp.Value.FieldType;

      // Example: a decimal with precision 10 and scale 2 gives decimal(10,2), and a string with
      // MaxStringLength 20 gives varchar(20).
      if (fType == typeof(decimal))
      {
        typeString = $"decimal({kvp.Value.DecimalPrecision},{kvp.Value.DecimalScale})";
      }
      else if (fType == typeof(string))
      {
        typeString = $"varchar({kvp.Value.MaxStringLength})";
      }
      else if (fType == typeof(int))
      {
        typeString = "integer";
      }
      else if (fType == typeof(bool))
      {
        typeString = "logical";
      }
      else if (fType == typeof(DateTime))
      {
        typeString = "date";
      }
      else if (fType == typeof(float))
      {
        typeString = "real";
      }
      else if (fType == typeof(double))
      {
        typeString = "float";
      }
      else if (fType == typeof(long))
      {
        typeString = "bigint";
      }
      else
      {
        // An unmapped type leaves only the name and NULL in the clause.
        typeString = string.Empty;
      }

      return $"[{QuoteName(kvp.Key)}] {typeString} NULL";
    }

    /// <summary>
    /// Checked in order and the first match wins; several field kinds share one type, such as
    /// Integer and Long both giving LONG. Any other dbType throws NotSupportedException carrying
    /// that dbType.
    /// </summary>
    private static string GetAccessFieldType(DataField thisField)
    {
      var dbType = thisField.dbType ?? "";

      if (dbType == (FieldTypes.Text ?? "") || dbType == (FieldTypes.Antibiotic ?? ""))
      {
        return $"VARCHAR({thisField.dbLength})";
      }

      if (dbType == (FieldTypes.Boolean_ ?? ""))
      {
        return "BOOLEAN";
      }

      if (dbType == (FieldTypes.Byte_ ?? ""))
      {
        return "UNSIGNED BYTE";
      }

      if (dbType == (FieldTypes.Currency ?? ""))
      {
        return "CURRENCY";
      }

      if (dbType == (FieldTypes.Date_ ?? ""))
      {
        return "DATETIME";
      }

      if (dbType == (FieldTypes.Double_ ?? ""))
      {
        return "DOUBLE";
      }

      if (dbType == (FieldTypes.Integer_ ?? "") || dbType == (FieldTypes.Long_ ?? ""))
      {
        return "LONG";
      }

      if (dbType == (FieldTypes.Memo ?? ""))
      {
        return "LONGTEXT";
      }

      if (dbType == (FieldTypes.Numeric ?? "") || dbType == (FieldTypes.Single_ ?? ""))
      {
        return "SINGLE";
      }

      if (dbType == (FieldTypes.OLE ?? ""))
      {
        return "LONGBINARY";
      }

      throw new NotSupportedException(thisField.dbType);
    }

  }
}
