/*
 * Reads the records of a dBASE III table one after another, as a dictionary of field name to
 * value, or all at once into a DataTable. Character fields give strings without their padding,
 * numeric fields decimals, date fields DateTime and logical fields bool; a blank value gives
 * DBNull. The first entry of Fields stands for the deletion flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace TorroTec
{
    public static partial class dBASE_Library
    {
        /// <summary>
        /// Reads a dBASE III table.
        /// </summary>
        public sealed class Reader : IDisposable
        {
            private readonly FileStream _stream;
            private readonly Encoding _encoding;
            private readonly Schema.FieldDescriptor[] _descriptors;
            private readonly uint _recordCount;
            private readonly ushort _recordLength;
            private readonly bool _keepPadding;
            private readonly bool _valuesAsText;
            private readonly Action<string> _invalidValue;
            private long _nextRecord;

            /// <summary>
            /// The fields read, the deletion flag first (dbName "_DELETE_"), then each table field
            /// with its name, type letter and width.
            /// </summary>
            public DataField[] Fields { get; }

            /// <summary>
            /// Opens the table for reading and reads its header; throws InvalidDataException when the
            /// file is not a readable dBASE table.
            /// </summary>
            /// <param name="fileName">The .dbf file.</param>
            /// <param name="encoding">Code page of the text in the file.</param>
            /// <param name="fieldNames">Fields to read, in table order; null reads all.</param>
            /// <param name="keepPadding">Keep the trailing spaces of character fields.</param>
            /// <param name="valuesAsText">Give every value as the trimmed text stored in the file.</param>
            /// <param name="invalidValue">Told of each value that cannot be read as its type, which then gives DBNull.</param>
            public Reader(string fileName, Encoding encoding, IEnumerable<string> fieldNames = null,
                bool keepPadding = false, bool valuesAsText = false, Action<string> invalidValue = null)
            {
                _encoding = encoding;
                _keepPadding = keepPadding;
                _valuesAsText = valuesAsText;
                _invalidValue = invalidValue;
                _stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                var status = ReadHeader(_stream, out var descriptors, out _recordCount, out _, out _recordLength);
                if (status != dBASE_FileStatus.Okay)
                {
                    _stream.Dispose();
                    throw new InvalidDataException($"{fileName}: {status}");
                }

                if (fieldNames != null)
                {
                    var wanted = new HashSet<string>(fieldNames, StringComparer.OrdinalIgnoreCase);
                    descriptors = descriptors.Where(d => wanted.Contains(d.Name)).ToArray();
                }
                _descriptors = descriptors;
                Fields = ToDataFields(descriptors);
            }

            /// <summary>
            /// The number of records in the header, deleted ones included.
            /// </summary>
            public long GetRecordCount()
            {
                return _recordCount;
            }

            /// <summary>
            /// Reads the next record; null after the last one.
            /// </summary>
            /// <param name="skipDeleted">Pass over records marked as deleted.</param>
            /// <param name="record">A dictionary to clear and fill instead of a new one.</param>
            /// <param name="includeDeletedFlag">Add the "_DELETE_" entry (true for a deleted record).</param>
            public Dictionary<string, object> GetNextRecord(bool skipDeleted = true, Dictionary<string, object> record = null, bool includeDeletedFlag = false)
            {
                var buffer = new byte[_recordLength];
                while (_nextRecord < _recordCount)
                {
                    _nextRecord++;
                    if (!ReadFully(_stream, buffer) || buffer[0] == Schema.EndOfFile)
                    {
                        break;
                    }

                    bool deleted = buffer[0] == Schema.DeletedRecordFlag;
                    if (deleted && skipDeleted)
                    {
                        continue;
                    }

                    record = record ?? new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    record.Clear();
                    if (includeDeletedFlag)
                    {
                        record[Schema.DeletedFlagFieldName] = deleted;
                    }
                    foreach (var field in _descriptors)
                    {
                        record[field.Name] = ReadValue(field, buffer);
                    }
                    return record;
                }

                _nextRecord = _recordCount;
                return null;
            }

            /// <summary>
            /// Reads the remaining records into a table with one column per field. Deleted records are
            /// present but marked deleted, so AcceptChanges removes them; the others are unchanged.
            /// </summary>
            public DataTable GetDataTable()
            {
                var table = new DataTable();
                foreach (var field in _descriptors)
                {
                    table.Columns.Add(field.Name, _valuesAsText ? typeof(string) : ValueType(field.Type));
                }

                var deletedRows = new List<DataRow>();
                Dictionary<string, object> record;
                while ((record = GetNextRecord(false, null, true)) != null)
                {
                    var row = table.NewRow();
                    foreach (var field in _descriptors)
                    {
                        row[field.Name] = record[field.Name];
                    }
                    table.Rows.Add(row);
                    if ((bool)record[Schema.DeletedFlagFieldName])
                    {
                        deletedRows.Add(row);
                    }
                }

                table.AcceptChanges();
                foreach (var row in deletedRows)
                {
                    row.Delete();
                }
                return table;
            }

            /// <summary>
            /// Closes the file.
            /// </summary>
            public void Dispose()
            {
                _stream.Dispose();
            }

            /// <summary>
            /// The CLR type a field's values are given as.
            /// </summary>
            private static Type ValueType(char fieldType)
            {
                switch (fieldType)
                {
                    case 'N':
                    case 'F':
                        return typeof(decimal);
                    case 'D':
                        return typeof(DateTime);
                    case 'L':
                        return typeof(bool);
                    default:
                        return typeof(string);
                }
            }

            /// <summary>
            /// Decodes one field of a record buffer.
            /// </summary>
            private object ReadValue(Schema.FieldDescriptor field, byte[] buffer)
            {
                string text = _encoding.GetString(buffer, field.Offset, field.Length);
                if (field.Type == 'C' || field.Type == 'M')
                {
                    return _keepPadding ? text : text.TrimEnd(' ', '\0');
                }

                string trimmed = text.Trim(' ', '\0');
                if (_valuesAsText)
                {
                    return trimmed;
                }
                if (trimmed.Length == 0 || (field.Type == 'L' && trimmed == "?"))
                {
                    return DBNull.Value;
                }

                switch (field.Type)
                {
                    case 'N':
                    case 'F':
                        if (decimal.TryParse(trimmed, NumberStyles.Float, CultureInfo.InvariantCulture, out decimal number))
                        {
                            return number;
                        }
                        break;
                    case 'D':
                        if (DateTime.TryParseExact(trimmed, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
                        {
                            return date;
                        }
                        break;
                    case 'L':
                        if ("TtYy".IndexOf(trimmed[0]) >= 0)
                        {
                            return true;
                        }
                        if ("FfNn".IndexOf(trimmed[0]) >= 0)
                        {
                            return false;
                        }
                        break;
                }

                _invalidValue?.Invoke($"Record {_nextRecord}, field {field.Name}: '{trimmed}' is not a valid {ValueType(field.Type).Name} value.");
                return DBNull.Value;
            }
        }
    }
}
