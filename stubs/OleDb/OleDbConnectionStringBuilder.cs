/*
 * Stand-in for System.Data.OleDb.OleDbConnectionStringBuilder, which Mono does not implement (its
 * constructor throws). It builds and reads OLE DB connection strings: Provider, Data Source and any
 * other key through the indexer. Like every stand-in under stubs/OleDb it lives in the global
 * namespace, where C# looks before it looks at a file's using directives, so it takes the place of
 * the framework type that the callers' "using System.Data.OleDb;" also brings in.
 */
using System.Data.Common;

/// <summary>
/// Builds the connection string of an Access database.
/// </summary>
public sealed class OleDbConnectionStringBuilder : DbConnectionStringBuilder
{
    /// <summary>
    /// An empty connection string.
    /// </summary>
    public OleDbConnectionStringBuilder()
    {
    }

    /// <summary>
    /// The keys and values of an existing connection string.
    /// </summary>
    public OleDbConnectionStringBuilder(string connectionString)
    {
        ConnectionString = connectionString;
    }

    /// <summary>
    /// The OLE DB provider (the stand-in opens every database as SQLite, whatever it names).
    /// </summary>
    public string Provider
    {
        get => Read("Provider");
        set => this["Provider"] = value;
    }

    /// <summary>
    /// The database file.
    /// </summary>
    public string DataSource
    {
        get => Read("Data Source");
        set => this["Data Source"] = value;
    }

    /// <summary>
    /// The value of a key, or an empty string when the connection string does not hold it.
    /// </summary>
    private string Read(string keyword)
    {
        return TryGetValue(keyword, out object value) ? value as string ?? string.Empty : string.Empty;
    }
}
