/*
 * One column of an output table or data file: its database name, type, length and description,
 * whether it is indexed, and the code list and code dictionary that check or translate its values.
 * It is a value type, as callers fill fresh array elements and copy fields by assignment.
 */
namespace TorroTec
{
    /// <summary>
    /// Describes one database column. Arrays of it are used one-based by the callers, slot 0 left
    /// empty.
    /// </summary>
    public struct DataField
    {
        /// <summary>The column name in the output database.</summary>
        public string dbName;

        /// <summary>The column type: TEXT, DATE, INTEGER, BOOLEAN and the like.</summary>
        public string dbType;

        /// <summary>The maximum length of a text value.</summary>
        public int dbLength;

        /// <summary>The English description of the column, shown and translated in the forms.</summary>
        public string Description;

        /// <summary>True when an index is to be created on the column.</summary>
        public bool Indexed;

        /// <summary>The code list that holds the values allowed in the column.</summary>
        public DictionaryInfo CodeList;

        /// <summary>The code dictionary that translates local codes into the column's codes.</summary>
        public DictionaryInfo CodeDictionary;
    }
}
