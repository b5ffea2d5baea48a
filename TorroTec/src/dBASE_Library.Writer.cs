/*
 * Writes records to a dBASE III table with a given field layout. A missing (or unreadable) file is
 * created empty; an existing table with the same layout is opened so records are added to it; an
 * existing table with another layout is first rewritten in the given layout, its active records
 * kept field by field. Records are given as field name to value; the header's record count and
 * date and the end mark are brought up to date when the writer is disposed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TorroTec.DataManipulation;

namespace TorroTec
{
    public static partial class dBASE_Library
    {
        /// <summary>
        /// Creates a dBASE III table, or opens one, and adds or updates records.
        /// </summary>
        public sealed class Writer : IDisposable
        {
            private readonly FileStream _stream;
            private readonly Encoding _encoding;
            private readonly Schema.FieldDescriptor[] _descriptors;
            private readonly ushort _headerLength;
            private readonly ushort _recordLength;
            private uint _recordCount;

            /// <summary>
            /// Opens or creates the table with the given fields: string gives a character field of
            /// MaxStringLength bytes, the numeric types a numeric field (width DecimalPrecision, or
            /// MaxStringLength, else 18; DecimalScale places), DateTime a date and bool a logical field.
            /// </summary>
            public Writer(string fileName, IEnumerable<KeyValuePair<string, dBASE_Field>> fields, Encoding encoding)
            {
                _encoding = encoding;
                _descriptors = ToDescriptors(fields);
                _recordLength = (ushort)(1 + _descriptors.Sum(d => d.Length));
                _headerLength = (ushort)(Schema.HeaderLength + Schema.FieldDescriptorLength * _descriptors.Length + 1);

                var found = Array.Empty<DataField>();
                if (IsValid_dBASE(fileName, ref found) == dBASE_FileStatus.Okay)
                {
                    int numFields = 0;
                    ushort recordLength = 0;
                    if (!SameLayout(GetSchema(fileName, ref numFields, ref recordLength), _descriptors))
                    {
                        Relayout(fileName, fields, encoding);
                    }

                    _stream = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                    ReadHeader(_stream, out _, out _recordCount, out _headerLength, out _);
                }
                else
                {
                    _stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                    WriteHeader();
                }
            }

            /// <summary>
            /// Writes one record. With append true it is added at the end; otherwise it replaces the
            /// first active record whose first field holds the same value, and is added when there is
            /// none. Fields missing from the values are left blank; names are matched ignoring case
            /// and values of other fields are ignored.
            /// </summary>
            public void UpdateOrAppendRecord(bool append, Dictionary<string, object> values)
            {
                var lookup = new Dictionary<string, object>(values, StringComparer.OrdinalIgnoreCase);
                var record = new byte[_recordLength];
                record[0] = Schema.ActiveRecordFlag;
                foreach (var field in _descriptors)
                {
                    lookup.TryGetValue(field.Name, out object value);
                    WriteValue(field, value, record);
                }

                long index = append ? -1 : FindRecord(record);
                if (index < 0)
                {
                    index = _recordCount++;
                }
                _stream.Position = _headerLength + index * _recordLength;
                _stream.Write(record, 0, record.Length);
            }

            /// <summary>
            /// Brings the header up to date, writes the end mark and closes the file.
            /// </summary>
            public void Dispose()
            {
                WriteHeader();
                _stream.Dispose();
            }

            /// <summary>
            /// Writes the date and record count into the header (for a new file the whole header and
            /// the field descriptors) and the end mark after the last record.
            /// </summary>
            private void WriteHeader()
            {
                bool newFile = _stream.Length == 0;
                var today = DateTime.Today;
                var header = new byte[Schema.HeaderLength];
                _stream.Position = 0;
                if (newFile)
                {
                    header[0] = Schema.dBASE_III_Version;
                    BitConverter.GetBytes(_headerLength).CopyTo(header, 8);
                    BitConverter.GetBytes(_recordLength).CopyTo(header, 10);
                }
                else
                {
                    ReadFully(_stream, header);
                }
                header[1] = (byte)(today.Year - 1900);
                header[2] = (byte)today.Month;
                header[3] = (byte)today.Day;
                BitConverter.GetBytes(_recordCount).CopyTo(header, 4);
                _stream.Position = 0;
                _stream.Write(header, 0, header.Length);

                if (newFile)
                {
                    foreach (var field in _descriptors)
                    {
                        var descriptor = new byte[Schema.FieldDescriptorLength];
                        Encoding.ASCII.GetBytes(field.Name, 0, field.Name.Length, descriptor, 0);
                        descriptor[11] = (byte)field.Type;
                        descriptor[16] = (byte)field.Length;
                        descriptor[17] = (byte)field.DecimalCount;
                        _stream.Write(descriptor, 0, descriptor.Length);
                    }
                    _stream.WriteByte(Schema.HeaderTerminator);
                }

                long end = _headerLength + (long)_recordCount * _recordLength;
                _stream.Position = end;
                _stream.WriteByte(Schema.EndOfFile);
                _stream.SetLength(end + 1);
            }

            /// <summary>
            /// The index of the first active record whose first field has the same bytes as the new
            /// record's, or -1.
            /// </summary>
            private long FindRecord(byte[] newRecord)
            {
                var key = _descriptors[0];
                var buffer = new byte[_recordLength];
                _stream.Position = _headerLength;
                for (long i = 0; i < _recordCount; i++)
                {
                    if (!ReadFully(_stream, buffer))
                    {
                        break;
                    }
                    if (buffer[0] == Schema.ActiveRecordFlag &&
                        buffer.Skip(key.Offset).Take(key.Length).SequenceEqual(newRecord.Skip(key.Offset).Take(key.Length)))
                    {
                        return i;
                    }
                }
                return -1;
            }

            /// <summary>
            /// Encodes one value into its field of a record buffer: text left-aligned and cut to the
            /// width, numbers right-aligned with the field's decimal places (asterisks when too wide),
            /// dates as yyyyMMdd and logicals as T or F. Null and DBNull leave the field blank.
            /// </summary>
            private void WriteValue(Schema.FieldDescriptor field, object value, byte[] record)
            {
                string text = string.Empty;
                if (value != null && !(value is DBNull) && !(value is string s && s.Trim().Length == 0 && field.Type != 'C'))
                {
                    switch (field.Type)
                    {
                        case 'N':
                        case 'F':
                            text = Convert.ToDecimal(value, CultureInfo.InvariantCulture)
                                .ToString("F" + field.DecimalCount, CultureInfo.InvariantCulture);
                            text = text.Length > field.Length ? new string('*', field.Length) : text.PadLeft(field.Length);
                            break;
                        case 'D':
                            text = Convert.ToDateTime(value, CultureInfo.InvariantCulture).ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                            break;
                        case 'L':
                            text = value is bool flag ? (flag ? "T" : "F")
                                : "TtYy".IndexOf(value.ToString().Trim().FirstOrDefault()) >= 0 ? "T"
                                : "FfNn".IndexOf(value.ToString().Trim().FirstOrDefault()) >= 0 ? "F" : "?";
                            break;
                        default:
                            text = Convert.ToString(value, CultureInfo.InvariantCulture);
                            while (_encoding.GetByteCount(text) > field.Length)
                            {
                                text = text.Substring(0, text.Length - 1);
                            }
                            break;
                    }
                }

                byte[] bytes = _encoding.GetBytes(text);
                for (int i = 0; i < field.Length; i++)
                {
                    record[field.Offset + i] = i < bytes.Length ? bytes[i] : (byte)' ';
                }
            }

            /// <summary>
            /// Turns the name and dBASE_Field pairs into field descriptors with their offsets.
            /// </summary>
            private static Schema.FieldDescriptor[] ToDescriptors(IEnumerable<KeyValuePair<string, dBASE_Field>> fields)
            {
                var descriptors = new List<Schema.FieldDescriptor>();
                int offset = 1;
                foreach (var pair in fields)
                {
                    var t = pair.Value.FieldType;
                    var field = new Schema.FieldDescriptor { Name = pair.Key, Offset = offset };
                    if (t == typeof(string))
                    {
                        field.Type = 'C';
                        field.Length = (int)pair.Value.MaxStringLength;
                    }
                    else if (t == typeof(DateTime))
                    {
                        field.Type = 'D';
                        field.Length = 8;
                    }
                    else if (t == typeof(bool))
                    {
                        field.Type = 'L';
                        field.Length = 1;
                    }
                    else if (t == typeof(decimal) || t == typeof(double) || t == typeof(float) || t == typeof(int)
                        || t == typeof(long) || t == typeof(short) || t == typeof(byte))
                    {
                        field.Type = 'N';
                        field.Length = (int)(pair.Value.DecimalPrecision > 0 ? pair.Value.DecimalPrecision
                            : pair.Value.MaxStringLength > 0 ? pair.Value.MaxStringLength : 18);
                        field.DecimalCount = (int)pair.Value.DecimalScale;
                    }
                    else
                    {
                        throw new NotSupportedException($"{pair.Key}: {t} cannot be stored in a dBASE field.");
                    }

                    if (string.IsNullOrEmpty(field.Name) || field.Name.Length > Schema.MaxFieldNameLength
                        || field.Length < 1 || field.Length > Schema.MaxCharacterLength)
                    {
                        throw new ArgumentException($"'{field.Name}' (width {field.Length}) is not a valid dBASE field.");
                    }
                    offset += field.Length;
                    descriptors.Add(field);
                }
                return descriptors.ToArray();
            }

            /// <summary>
            /// True when both lists have the same fields in the same order.
            /// </summary>
            private static bool SameLayout(Schema.FieldDescriptor[] a, Schema.FieldDescriptor[] b)
            {
                return a.Length == b.Length && a.Zip(b, (x, y) =>
                    string.Equals(x.Name, y.Name, StringComparison.OrdinalIgnoreCase) && x.Type == y.Type
                    && x.Length == y.Length && x.DecimalCount == y.DecimalCount).All(same => same);
            }

            /// <summary>
            /// Rewrites an existing table in the given layout, keeping its active records.
            /// </summary>
            private static void Relayout(string fileName, IEnumerable<KeyValuePair<string, dBASE_Field>> fields, Encoding encoding)
            {
                string tempFile = fileName + ".relayout";
                File.Delete(tempFile);
                using (var reader = new Reader(fileName, encoding))
                using (var writer = new Writer(tempFile, fields, encoding))
                {
                    Dictionary<string, object> record;
                    while ((record = reader.GetNextRecord(true)) != null)
                    {
                        writer.UpdateOrAppendRecord(true, record);
                    }
                }
                File.Delete(fileName);
                File.Move(tempFile, fileName);
            }
        }
    }
}
