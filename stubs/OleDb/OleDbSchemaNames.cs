/*
 * Stand-ins for System.Data.OleDb.OleDbSchemaGuid and OleDbMetaDataCollectionNames: under Mono
 * their fields hold an empty Guid and null. They name the two schema collections that
 * OleDbConnection's stand-in serves, the tables and the columns of an Access file. Global
 * namespace, like every stand-in under stubs/OleDb (see OleDbConnectionStringBuilder.cs).
 */
using System;

/// <summary>
/// The OLE DB schema rowsets, by their OLE DB identifiers.
/// </summary>
public static class OleDbSchemaGuid
{
    /// <summary>
    /// DBSCHEMA_TABLES: the tables and views.
    /// </summary>
    public static readonly Guid Tables = new Guid("c8b52229-5cf3-11ce-ade5-00aa0044773d");

    /// <summary>
    /// DBSCHEMA_COLUMNS: the columns of the tables and views.
    /// </summary>
    public static readonly Guid Columns = new Guid("c8b52214-5cf3-11ce-ade5-00aa0044773d");
}

/// <summary>
/// The names of the schema collections that OleDbConnection.GetSchema serves.
/// </summary>
public static class OleDbMetaDataCollectionNames
{
    /// <summary>
    /// The tables and views.
    /// </summary>
    public const string Tables = "Tables";

    /// <summary>
    /// The columns of the tables and views.
    /// </summary>
    public const string Columns = "Columns";
}
