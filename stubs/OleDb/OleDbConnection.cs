/*
 * Stand-in for System.Data.OleDb.OleDbConnection, which Mono does not implement (its constructor
 * throws). The stand-in keeps each Access file (.mdb, .accdb) as an SQLite database, opened
 * through System.Data.SQLite: the connection string names the file as its Data Source (the
 * provider and the share mode are not looked at), and a file that does not exist is not created.
 * GetSchema and GetOleDbSchemaTable give the tables and the columns in the OLE DB schema layout,
 * with the Access types of the columns (see AccessColumnType.cs); OleDbCommand runs Access SQL on
 * the file (see AccessSql.cs). Global namespace, so that it takes the place of the framework type
 * (see OleDbConnectionStringBuilder.cs).
 */
using System;
using System.Data;
using System.Data.SQLite;
using System.IO;

/// <summary>
/// A connection to an Access file.
/// </summary>
public sealed class OleDbConnection : IDisposable
{
    private readonly string connectionString;
    private SQLiteConnection database;

    /// <summary>
    /// A connection, not yet open, to the Access file that the connection string names.
    /// </summary>
    public OleDbConnection(string connectionString)
    {
        this.connectionString = connectionString;
    }

    /// <summary>
    /// The open SQLite database behind the connection.
    /// </summary>
    internal SQLiteConnection Database => database ?? throw new InvalidOperationException("The connection is not open.");

    /// <summary>
    /// Opens the Access file; it must exist.
    /// </summary>
    public void Open()
    {
        string file = new OleDbConnectionStringBuilder(connectionString).DataSource;
        if (Path.DirectorySeparatorChar != '\\')
        {
            file = file.Replace('\\', Path.DirectorySeparatorChar);
        }
        if (!File.Exists(file))
        {
            throw new FileNotFoundException("Could not find file '" + file + "'.", file);
        }
        database = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = file }.ConnectionString);
        database.Open();
    }

    /// <summary>
    /// Closes the file.
    /// </summary>
    public void Dispose()
    {
        database?.Dispose();
        database = null;
    }

    /// <summary>
    /// A schema collection: OleDbMetaDataCollectionNames.Tables or Columns.
    /// </summary>
    public DataTable GetSchema(string collectionName)
    {
        return GetSchema(collectionName, null);
    }

    /// <summary>
    /// A schema collection: OleDbMetaDataCollectionNames.Tables, restricted by catalog, schema,
    /// table name and table type, or Columns, restricted by catalog, schema, table name and column
    /// name. A null restriction lets every row through.
    /// </summary>
    public DataTable GetSchema(string collectionName, string[] restrictionValues)
    {
        DataTable schema;
        if (collectionName == OleDbMetaDataCollectionNames.Tables)
        {
            schema = GetTablesSchema();
        }
        else if (collectionName == OleDbMetaDataCollectionNames.Columns)
        {
            schema = GetColumnsSchema();
        }
        else
        {
            throw new ArgumentException("The requested collection (" + collectionName + ") is not defined.");
        }

        // The four restrictions apply to the first four columns in both collections.
        for (int i = 0; restrictionValues != null && i < restrictionValues.Length && i < 4; i++)
        {
            if (restrictionValues[i] == null)
            {
                continue;
            }
            foreach (DataRow row in schema.Select())
            {
                if (!string.Equals(row[i] as string, restrictionValues[i], StringComparison.OrdinalIgnoreCase))
                {
                    schema.Rows.Remove(row);
                }
            }
        }
        return schema;
    }

    /// <summary>
    /// The schema rowset OleDbSchemaGuid.Tables or Columns, with the restrictions of GetSchema.
    /// </summary>
    public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
    {
        string collectionName = schema == OleDbSchemaGuid.Tables ? OleDbMetaDataCollectionNames.Tables
            : schema == OleDbSchemaGuid.Columns ? OleDbMetaDataCollectionNames.Columns
            : throw new ArgumentException("The schema rowset " + schema + " is not served.");
        return GetSchema(collectionName, restrictions == null ? null : Array.ConvertAll(restrictions, r => r as string));
    }

    /// <summary>
    /// One row per table and view: views are VIEW, SQLite's own tables SYSTEM TABLE and the others
    /// TABLE.
    /// </summary>
    private DataTable GetTablesSchema()
    {
        var tables = new DataTable("Tables");
        tables.Columns.Add("TABLE_CATALOG", typeof(string));
        tables.Columns.Add("TABLE_SCHEMA", typeof(string));
        tables.Columns.Add("TABLE_NAME", typeof(string));
        tables.Columns.Add("TABLE_TYPE", typeof(string));
        using (var command = new SQLiteCommand("SELECT name, type FROM sqlite_master WHERE type IN ('table', 'view') ORDER BY name", Database))
        using (SQLiteDataReader reader = command.ExecuteReader())
        {
            while (reader.Read())
            {
                string name = reader.GetString(0);
                string type = reader.GetString(1) == "view" ? "VIEW"
                    : name.StartsWith("sqlite_", StringComparison.OrdinalIgnoreCase) ? "SYSTEM TABLE"
                    : "TABLE";
                tables.Rows.Add(DBNull.Value, DBNull.Value, name, type);
            }
        }
        return tables;
    }

    /// <summary>
    /// One row per column of every table and view, in the first seventeen columns of the OLE DB
    /// layout: DATA_TYPE is the OLE DB type code (int); ORDINAL_POSITION (from 1), the text length
    /// and the decimal precision and scale are longs, DBNull where they do not apply.
    /// </summary>
    private DataTable GetColumnsSchema()
    {
        var columns = new DataTable("Columns");
        columns.Columns.Add("TABLE_CATALOG", typeof(string));
        columns.Columns.Add("TABLE_SCHEMA", typeof(string));
        columns.Columns.Add("TABLE_NAME", typeof(string));
        columns.Columns.Add("COLUMN_NAME", typeof(string));
        columns.Columns.Add("COLUMN_GUID", typeof(Guid));
        columns.Columns.Add("COLUMN_PROPID", typeof(long));
        columns.Columns.Add("ORDINAL_POSITION", typeof(long));
        columns.Columns.Add("COLUMN_HASDEFAULT", typeof(bool));
        columns.Columns.Add("COLUMN_DEFAULT", typeof(string));
        columns.Columns.Add("COLUMN_FLAGS", typeof(long));
        columns.Columns.Add("IS_NULLABLE", typeof(bool));
        columns.Columns.Add("DATA_TYPE", typeof(int));
        columns.Columns.Add("TYPE_GUID", typeof(Guid));
        columns.Columns.Add("CHARACTER_MAXIMUM_LENGTH", typeof(long));
        columns.Columns.Add("CHARACTER_OCTET_LENGTH", typeof(long));
        columns.Columns.Add("NUMERIC_PRECISION", typeof(long));
        columns.Columns.Add("NUMERIC_SCALE", typeof(long));
        const string sql = "SELECT m.name, c.cid, c.name, c.type, c.\"notnull\", c.dflt_value FROM sqlite_master AS m, pragma_table_info(m.name) AS c " +
            "WHERE m.type IN ('table', 'view') ORDER BY m.name, c.cid";
        using (var command = new SQLiteCommand(sql, Database))
        using (SQLiteDataReader reader = command.ExecuteReader())
        {
            while (reader.Read())
            {
                AccessColumnType type = AccessColumnType.FromDeclaredType(reader.GetString(3));
                columns.Rows.Add(DBNull.Value, DBNull.Value, reader.GetString(0), reader.GetString(2), DBNull.Value, DBNull.Value,
                    reader.GetInt64(1) + 1, !reader.IsDBNull(5), reader.IsDBNull(5) ? (object)DBNull.Value : reader.GetString(5),
                    DBNull.Value, reader.GetInt64(4) == 0, (int)(type?.DataType ?? System.Data.OleDb.OleDbType.Variant), DBNull.Value,
                    (object)type?.MaxLength ?? DBNull.Value, type?.MaxLength * 2 ?? (object)DBNull.Value,
                    (object)type?.Precision ?? DBNull.Value, (object)type?.Scale ?? DBNull.Value);
            }
        }
        return columns;
    }
}
