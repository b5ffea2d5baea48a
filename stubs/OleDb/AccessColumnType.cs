/*
 * Part of the OleDb stand-in (see OleDbConnection.cs): the Access data type of a column of an Access
 * file kept as SQLite. The column's declared type, as Access SQL writes it (VARCHAR(50), LONG,
 * BOOLEAN, DATETIME, CURRENCY, decimal(10,2), ...), gives the OLE DB type code, the size and the
 * .NET type that the Access engine reports, and each stored value is read back as that type: dates
 * from ISO 8601 text (numbers as Access's own day counts), yes/no from 0 and 1.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// The Access data type of a column, from its declared type.
/// </summary>
internal sealed class AccessColumnType
{
    /// <summary>
    /// The OLE DB type and .NET type of each Access type name and synonym.
    /// </summary>
    private static readonly Dictionary<string, KeyValuePair<OleDbType, Type>> Types = new Dictionary<string, KeyValuePair<OleDbType, Type>>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// The long text (memo) type names, whose length is given as 0.
    /// </summary>
    private static readonly HashSet<string> LongText = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "LONGTEXT", "MEMO", "NOTE", "LONGCHAR", "NTEXT", "CLOB" };

    /// <summary>
    /// A declared type: its name and the one or two sizes in brackets.
    /// </summary>
    private static readonly Regex DeclaredType = new Regex(@"^\s*(?<name>[A-Za-z_][A-Za-z_0-9 ]*?)\s*(\(\s*(?<size>\d+)\s*(,\s*(?<scale>\d+)\s*)?\))?\s*$", RegexOptions.CultureInvariant);

    static AccessColumnType()
    {
        Add(OleDbType.WChar, typeof(string), "VARCHAR", "CHAR", "TEXT", "NVARCHAR", "NCHAR", "STRING", "CHARACTER", "LONGTEXT", "MEMO", "NOTE", "LONGCHAR", "NTEXT", "CLOB");
        Add(OleDbType.Boolean, typeof(bool), "BOOLEAN", "BIT", "LOGICAL", "LOGICAL1", "YESNO");
        Add(OleDbType.UnsignedTinyInt, typeof(byte), "BYTE", "UNSIGNED BYTE", "TINYINT", "INTEGER1");
        Add(OleDbType.SmallInt, typeof(short), "SMALLINT", "SHORT", "INTEGER2");
        Add(OleDbType.Integer, typeof(int), "INTEGER", "INT", "LONG", "INTEGER4", "COUNTER", "AUTOINCREMENT");
        Add(OleDbType.BigInt, typeof(long), "BIGINT");
        Add(OleDbType.Currency, typeof(decimal), "CURRENCY", "MONEY");
        Add(OleDbType.Numeric, typeof(decimal), "DECIMAL", "NUMERIC", "DEC");
        Add(OleDbType.Single, typeof(float), "SINGLE", "REAL", "FLOAT4", "IEEESINGLE");
        Add(OleDbType.Double, typeof(double), "DOUBLE", "FLOAT", "FLOAT8", "IEEEDOUBLE", "NUMBER");
        Add(OleDbType.Date, typeof(DateTime), "DATETIME", "DATE", "TIME", "TIMESTAMP");
        Add(OleDbType.Binary, typeof(byte[]), "LONGBINARY", "BINARY", "VARBINARY", "OLEOBJECT", "GENERAL", "IMAGE", "BLOB");
        Add(OleDbType.Guid, typeof(Guid), "GUID", "UNIQUEIDENTIFIER");
    }

    private AccessColumnType(OleDbType dataType, Type clrType)
    {
        DataType = dataType;
        ClrType = clrType;
    }

    /// <summary>
    /// The OLE DB type code (the DATA_TYPE of the column schema).
    /// </summary>
    public OleDbType DataType { get; }

    /// <summary>
    /// The .NET type of the column's values.
    /// </summary>
    public Type ClrType { get; }

    /// <summary>
    /// The most characters of a text column (255 when the type names none, 0 for long text);
    /// null for other types.
    /// </summary>
    public long? MaxLength { get; private set; }

    /// <summary>
    /// The digits of a decimal or currency column; null for other types.
    /// </summary>
    public long? Precision { get; private set; }

    /// <summary>
    /// The digits after the point of a decimal or currency column; null for other types.
    /// </summary>
    public long? Scale { get; private set; }

    /// <summary>
    /// The Access type of a declared column type; null when the column has none or one that Access
    /// does not know, whose values are then read as SQLite holds them.
    /// </summary>
    public static AccessColumnType FromDeclaredType(string declaredType)
    {
        Match match = DeclaredType.Match(declaredType ?? string.Empty);
        string name = Regex.Replace(match.Groups["name"].Value, @"\s+", " ");
        if (!match.Success || !Types.TryGetValue(name, out KeyValuePair<OleDbType, Type> type))
        {
            return null;
        }

        var columnType = new AccessColumnType(type.Key, type.Value);
        long? size = match.Groups["size"].Success ? long.Parse(match.Groups["size"].Value, CultureInfo.InvariantCulture) : (long?)null;
        if (type.Value == typeof(string))
        {
            columnType.MaxLength = LongText.Contains(name) ? 0 : size ?? 255;
        }
        else if (type.Key == OleDbType.Numeric)
        {
            columnType.Precision = size ?? 18;
            columnType.Scale = match.Groups["scale"].Success ? long.Parse(match.Groups["scale"].Value, CultureInfo.InvariantCulture) : 0;
        }
        else if (type.Key == OleDbType.Currency)
        {
            columnType.Precision = 19;
            columnType.Scale = 4;
        }
        return columnType;
    }

    /// <summary>
    /// A value as SQLite holds it (long, double, string, byte[] or DBNull), as this type's .NET
    /// value.
    /// </summary>
    public object ToValue(object stored)
    {
        if (stored == null || stored is DBNull)
        {
            return DBNull.Value;
        }
        if (ClrType == typeof(string))
        {
            return Convert.ToString(stored, CultureInfo.InvariantCulture);
        }
        if (ClrType == typeof(DateTime))
        {
            return stored is string text
                ? DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
                : DateTime.FromOADate(Convert.ToDouble(stored, CultureInfo.InvariantCulture));
        }
        if (ClrType == typeof(bool))
        {
            return stored is string yesNo && bool.TryParse(yesNo, out bool flag)
                ? flag
                : Convert.ToDouble(stored, CultureInfo.InvariantCulture) != 0;
        }
        if (ClrType == typeof(byte[]))
        {
            return stored as byte[] ?? Encoding.UTF8.GetBytes(Convert.ToString(stored, CultureInfo.InvariantCulture));
        }
        if (ClrType == typeof(Guid))
        {
            return stored is byte[] bytes ? new Guid(bytes) : Guid.Parse(Convert.ToString(stored, CultureInfo.InvariantCulture));
        }
        return Convert.ChangeType(stored, ClrType, CultureInfo.InvariantCulture);
    }

    private static void Add(OleDbType dataType, Type clrType, params string[] names)
    {
        foreach (string name in names)
        {
            Types.Add(name, new KeyValuePair<OleDbType, Type>(dataType, clrType));
        }
    }
}
