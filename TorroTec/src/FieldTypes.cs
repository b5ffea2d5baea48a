/*
 * The data type names a field definition carries in its dbType. The field table, the code
 * dictionaries and the criteria dialog write these words as they stand ("TEXT", "DATE",
 * "BOOLEAN", "ANTIBIOTIC", "INTEGER"), and the Access and DHIS2 exports map each of them to their
 * own column or value type.
 */

namespace TorroTec
{
    /// <summary>
    /// Field data type names, as stored in a field definition's dbType.
    /// </summary>
    public static class FieldTypes
    {
        /// <summary>Text of a given length.</summary>
        public const string Text = "TEXT";

        /// <summary>An antibiotic result, stored as text.</summary>
        public const string Antibiotic = "ANTIBIOTIC";

        /// <summary>A date.</summary>
        public const string Date_ = "DATE";

        /// <summary>True or false.</summary>
        public const string Boolean_ = "BOOLEAN";

        /// <summary>An unsigned byte.</summary>
        public const string Byte_ = "BYTE";

        /// <summary>A currency amount.</summary>
        public const string Currency = "CURRENCY";

        /// <summary>A double-precision number.</summary>
        public const string Double_ = "DOUBLE";

        /// <summary>A whole number.</summary>
        public const string Integer_ = "INTEGER";

        /// <summary>A long whole number.</summary>
        public const string Long_ = "LONG";

        /// <summary>Long text.</summary>
        public const string Memo = "MEMO";

        /// <summary>A number.</summary>
        public const string Numeric = "NUMERIC";

        /// <summary>Binary object data.</summary>
        public const string OLE = "OLE";

        /// <summary>A single-precision number.</summary>
        public const string Single_ = "SINGLE";
    }
}
