/*
 * Reads and writes dBASE III (.dbf) tables: a 32-byte header (version, date of last update, record
 * count, header length, record length), one 32-byte descriptor per field, the 0x0D terminator,
 * fixed-length records that each begin with a deletion flag (' ' or '*'), and the 0x1A end mark.
 * Character, numeric, float, date and logical fields are supported; text is coded in the
 * encoding the caller gives. This file holds the layout constants (Schema), the file check
 * (IsValid_dBASE) and the field list (GetSchema); Reader and Writer are in the files beside it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace TorroTec
{
    /// <summary>
    /// dBASE III file access: layout, validation, reading and writing.
    /// </summary>
    public static partial class dBASE_Library
    {
        /// <summary>
        /// The result of checking a file with IsValid_dBASE.
        /// </summary>
        public enum dBASE_FileStatus
        {
            /// <summary>The file is a readable dBASE table.</summary>
            Okay = 0,
            /// <summary>Same as Okay: the file is a readable dBASE table.</summary>
            ValidDataFile_1 = Okay,
            /// <summary>There is no file of that name.</summary>
            FileNotFound,
            /// <summary>The header is not that of a dBASE III table.</summary>
            NotA_dBASE_File,
            /// <summary>A field descriptor is damaged or of an unsupported type.</summary>
            InvalidFieldDescriptor,
            /// <summary>The file is shorter than its header and record count say.</summary>
            TruncatedFile
        }

        /// <summary>
        /// The dBASE III file layout.
        /// </summary>
        public static class Schema
        {
            /// <summary>Length of the file header and of each field descriptor.</summary>
            public const int HeaderLength = 32, FieldDescriptorLength = 32;
            /// <summary>Version byte of a dBASE III table without memo file.</summary>
            public const byte dBASE_III_Version = 0x03;
            /// <summary>Ends the field descriptors.</summary>
            public const byte HeaderTerminator = 0x0D;
            /// <summary>Follows the last record.</summary>
            public const byte EndOfFile = 0x1A;
            /// <summary>First byte of a record: active or deleted.</summary>
            public const byte ActiveRecordFlag = (byte)' ', DeletedRecordFlag = (byte)'*';
            /// <summary>Name of the deletion flag, listed as the first of a reader's fields.</summary>
            public const string DeletedFlagFieldName = "_DELETE_";
            /// <summary>Longest field name and longest character field.</summary>
            public const int MaxFieldNameLength = 10, MaxCharacterLength = 254;
            /// <summary>Field types this library reads and writes (M is read as its raw text).</summary>
            public const string SupportedFieldTypes = "CNFDLM";

            /// <summary>
            /// One field of a table: name, type letter, width in bytes, decimal places and offset
            /// of its first byte within a record (the deletion flag is byte 0).
            /// </summary>
            public sealed class FieldDescriptor
            {
                /// <summary>Field name, at most 10 characters.</summary>
                public string Name { get; set; }
                /// <summary>Type letter: C, N, F, D, L or M.</summary>
                public char Type { get; set; }
                /// <summary>Width of the field in bytes.</summary>
                public int Length { get; set; }
                /// <summary>Decimal places of a numeric field.</summary>
                public int DecimalCount { get; set; }
                /// <summary>Position of the field's first byte within a record.</summary>
                public int Offset { get; set; }
            }
        }

        /// <summary>
        /// Checks that the file is a readable dBASE table and, when it is, returns its fields with the
        /// deletion flag first (so a table with one field gives two entries).
        /// </summary>
        public static dBASE_FileStatus IsValid_dBASE(string fileName, ref DataField[] fields)
        {
            if (!File.Exists(fileName))
            {
                return dBASE_FileStatus.FileNotFound;
            }

            using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                var status = ReadHeader(stream, out var descriptors, out _, out _, out _);
                if (status == dBASE_FileStatus.Okay)
                {
                    fields = ToDataFields(descriptors);
                }
                return status;
            }
        }

        /// <summary>
        /// Returns the field descriptors of a dBASE table, with the number of fields and the record
        /// length. Throws InvalidDataException when the file is not a readable dBASE table.
        /// </summary>
        public static Schema.FieldDescriptor[] GetSchema(string fileName, ref int numFields, ref ushort recordLength)
        {
            using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                var status = ReadHeader(stream, out var descriptors, out _, out _, out ushort length);
                if (status != dBASE_FileStatus.Okay)
                {
                    throw new InvalidDataException($"{fileName}: {status}");
                }
                numFields = descriptors.Length;
                recordLength = length;
                return descriptors;
            }
        }

        /// <summary>
        /// Reads and checks the header and field descriptors, leaving the stream at the first record.
        /// </summary>
        private static dBASE_FileStatus ReadHeader(Stream stream, out Schema.FieldDescriptor[] descriptors,
            out uint recordCount, out ushort headerLength, out ushort recordLength)
        {
            descriptors = Array.Empty<Schema.FieldDescriptor>();
            recordCount = 0;
            headerLength = 0;
            recordLength = 0;

            var header = new byte[Schema.HeaderLength];
            if (!ReadFully(stream, header) || (header[0] & 0x07) != Schema.dBASE_III_Version)
            {
                return dBASE_FileStatus.NotA_dBASE_File;
            }

            recordCount = BitConverter.ToUInt32(header, 4);
            headerLength = BitConverter.ToUInt16(header, 8);
            recordLength = BitConverter.ToUInt16(header, 10);
            if (headerLength < Schema.HeaderLength + Schema.FieldDescriptorLength + 1 || recordLength < 2)
            {
                return dBASE_FileStatus.NotA_dBASE_File;
            }

            // Descriptors follow until the terminator; dBASE IV and later may pad the header after it.
            var list = new List<Schema.FieldDescriptor>();
            int offset = 1;
            var descriptor = new byte[Schema.FieldDescriptorLength];
            while (true)
            {
                int first = stream.ReadByte();
                if (first == Schema.HeaderTerminator)
                {
                    break;
                }
                descriptor[0] = (byte)first;
                if (first < 0 || !ReadFully(stream, descriptor, 1) || stream.Position >= headerLength)
                {
                    return dBASE_FileStatus.InvalidFieldDescriptor;
                }

                int nameEnd = Array.IndexOf(descriptor, (byte)0, 0, 11);
                var field = new Schema.FieldDescriptor
                {
                    Name = Encoding.ASCII.GetString(descriptor, 0, nameEnd < 0 ? 11 : nameEnd).Trim(),
                    Type = char.ToUpperInvariant((char)descriptor[11]),
                    Length = descriptor[16],
                    DecimalCount = descriptor[17],
                    Offset = offset
                };
                if (field.Name.Length == 0 || field.Length == 0 || Schema.SupportedFieldTypes.IndexOf(field.Type) < 0)
                {
                    return dBASE_FileStatus.InvalidFieldDescriptor;
                }
                offset += field.Length;
                list.Add(field);
            }

            if (list.Count == 0 || offset != recordLength || stream.Position > headerLength)
            {
                return dBASE_FileStatus.InvalidFieldDescriptor;
            }
            if (stream.Length < headerLength + (long)recordCount * recordLength)
            {
                return dBASE_FileStatus.TruncatedFile;
            }

            descriptors = list.ToArray();
            stream.Position = headerLength;
            return dBASE_FileStatus.Okay;
        }

        /// <summary>
        /// Describes the fields as DataField entries, the deletion flag first: dbName is the field
        /// name, dbType TEXT, NUMERIC, DATE or BOOLEAN and dbLength the width.
        /// </summary>
        private static DataField[] ToDataFields(IEnumerable<Schema.FieldDescriptor> descriptors)
        {
            return new[] { new DataField { dbName = Schema.DeletedFlagFieldName, dbType = "TEXT", dbLength = 1 } }
                .Concat(descriptors.Select(d => new DataField
                {
                    dbName = d.Name,
                    dbType = d.Type == 'N' || d.Type == 'F' ? "NUMERIC" : d.Type == 'D' ? "DATE" : d.Type == 'L' ? "BOOLEAN" : "TEXT",
                    dbLength = d.Length
                }))
                .ToArray();
        }

        /// <summary>
        /// Fills the buffer from the given index; false when the stream ends first.
        /// </summary>
        private static bool ReadFully(Stream stream, byte[] buffer, int start = 0)
        {
            while (start < buffer.Length)
            {
                int read = stream.Read(buffer, start, buffer.Length - start);
                if (read <= 0)
                {
                    return false;
                }
                start += read;
            }
            return true;
        }
    }
}
