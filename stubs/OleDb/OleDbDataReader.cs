/*
 * Stand-in for System.Data.OleDb.OleDbDataReader (Mono has no OLE DB; see OleDbConnection.cs). It
 * reads the rows of a query on an Access file kept as SQLite, forward only, and gives each column's
 * value as the .NET type of its Access type (a LONG column as int, DATETIME as DateTime, BOOLEAN as
 * bool; see AccessColumnType.cs). Columns with no Access type, such as COUNT(1), give the value as
 * SQLite holds it. Global namespace, so that it takes the place of the framework type (see
 * OleDbConnectionStringBuilder.cs).
 */
using System;
using System.Data.SQLite;

/// <summary>
/// The rows of a query on an Access file.
/// </summary>
public sealed class OleDbDataReader : IDisposable
{
    private readonly SQLiteCommand command;
    private readonly SQLiteDataReader reader;
    private readonly AccessColumnType[] types;

    internal OleDbDataReader(SQLiteCommand command, SQLiteDataReader reader)
    {
        this.command = command;
        this.reader = reader;
        types = new AccessColumnType[reader.FieldCount];
        for (int i = 0; i < types.Length; i++)
        {
            types[i] = AccessColumnType.FromDeclaredType(reader.GetDataTypeName(i));
        }
    }

    /// <summary>
    /// The number of columns.
    /// </summary>
    public int FieldCount => types.Length;

    /// <summary>
    /// The value of a column in the current row; DBNull when it is empty.
    /// </summary>
    public object this[int ordinal]
    {
        get
        {
            object stored = ReadStored(ordinal);
            return types[ordinal] == null ? stored : types[ordinal].ToValue(stored);
        }
    }

    /// <summary>
    /// A value as SQLite stores it: long, double, string, byte[] or DBNull.
    /// </summary>
    private object ReadStored(int ordinal)
    {
        switch (reader.GetFieldAffinity(ordinal))
        {
            case TypeAffinity.Int64:
                return reader.GetInt64(ordinal);
            case TypeAffinity.Double:
                return reader.GetDouble(ordinal);
            case TypeAffinity.Text:
                return reader.GetString(ordinal);
            case TypeAffinity.Blob:
                var bytes = new byte[reader.GetBytes(ordinal, 0, null, 0, 0)];
                reader.GetBytes(ordinal, 0, bytes, 0, bytes.Length);
                return bytes;
            default:
                return DBNull.Value;
        }
    }

    /// <summary>
    /// The name of a column.
    /// </summary>
    public string GetName(int ordinal)
    {
        return reader.GetName(ordinal);
    }

    /// <summary>
    /// The .NET type of a column's values.
    /// </summary>
    public Type GetFieldType(int ordinal)
    {
        return types[ordinal]?.ClrType ?? reader.GetFieldType(ordinal);
    }

    /// <summary>
    /// Moves to the next row; false when there is none.
    /// </summary>
    public bool Read()
    {
        return reader.Read();
    }

    /// <summary>
    /// Ends the query.
    /// </summary>
    public void Dispose()
    {
        reader.Dispose();
        command.Dispose();
    }
}
