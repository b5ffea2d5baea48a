/*
 * Stand-in for System.Data.OleDb.OleDbCommand, which Mono does not implement (its constructor
 * throws). It runs one Access SQL statement on the Access file of an OleDbConnection stand-in,
 * translated for SQLite by AccessSql (see OleDbConnection.cs). Global namespace, so that it takes
 * the place of the framework type (see OleDbConnectionStringBuilder.cs).
 */
using System;
using System.Data.SQLite;

/// <summary>
/// An Access SQL statement.
/// </summary>
public sealed class OleDbCommand : IDisposable
{
    /// <summary>
    /// A statement with no text and no connection yet.
    /// </summary>
    public OleDbCommand()
    {
    }

    /// <summary>
    /// A statement on a connection.
    /// </summary>
    public OleDbCommand(string commandText, OleDbConnection connection)
    {
        CommandText = commandText;
        Connection = connection;
    }

    /// <summary>
    /// The Access SQL text.
    /// </summary>
    public string CommandText { get; set; }

    /// <summary>
    /// The open connection it runs on.
    /// </summary>
    public OleDbConnection Connection { get; set; }

    /// <summary>
    /// Runs a statement that returns no rows (ALTER COLUMN included) and gives the number of rows
    /// it changed.
    /// </summary>
    public int ExecuteNonQuery()
    {
        return AccessSql.ExecuteNonQuery(Connection.Database, CommandText);
    }

    /// <summary>
    /// The first value of the first row, as ExecuteReader reads it; null when there is no row.
    /// </summary>
    public object ExecuteScalar()
    {
        using (OleDbDataReader reader = ExecuteReader())
        {
            return reader.Read() ? reader[0] : null;
        }
    }

    /// <summary>
    /// Runs a query and reads its rows.
    /// </summary>
    public OleDbDataReader ExecuteReader()
    {
        var command = new SQLiteCommand(AccessSql.Translate(CommandText), Connection.Database);
        return new OleDbDataReader(command, command.ExecuteReader());
    }

    /// <summary>
    /// Nothing is held between runs.
    /// </summary>
    public void Dispose()
    {
    }
}
