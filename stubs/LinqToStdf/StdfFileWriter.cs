// Stand-in for the LinqToStdf library (StdfRecord, StdfFileWriter): writes STDF V4 records,
// little-endian (FAR CPU_TYPE 2), each as REC_LEN, REC_TYP, REC_SUB and its fields in spec order.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace LinqToStdf
{
    /// <summary>
    /// One STDF record; each type writes its own header codes and fields.
    /// </summary>
    public abstract class StdfRecord
    {
        internal abstract void Write(RecordWriter w);
    }

    /// <summary>
    /// Creates or overwrites an STDF file and writes records into it.
    /// </summary>
    public sealed class StdfFileWriter : IDisposable
    {
        private readonly BinaryWriter file;

        /// <param name="path">The file to write.</param>
        /// <param name="debug">Passed as false by the program; it has no effect here.</param>
        public StdfFileWriter(string path, bool debug = false)
        {
            file = new BinaryWriter(File.Create(path));
        }

        /// <summary>
        /// Writes the records in order and returns the number of bytes written.
        /// </summary>
        public int WriteRecords(IEnumerable<StdfRecord> records)
        {
            int bytes = 0;
            foreach (StdfRecord record in records)
            {
                var w = new RecordWriter();
                record.Write(w);
                byte[] fields = w.Fields.ToArray();
                if (fields.Length > ushort.MaxValue)
                    throw new InvalidOperationException($"{record.GetType().Name} is longer than an STDF record may be.");
                file.Write((ushort)fields.Length);
                file.Write(w.Type);
                file.Write(w.SubType);
                file.Write(fields);
                bytes += 4 + fields.Length;
            }
            return bytes;
        }

        public void Dispose()
        {
            file.Dispose();
        }
    }

    /// <summary>
    /// The field encodings of STDF V4 (little-endian); each call appends one field.
    /// </summary>
    internal sealed class RecordWriter
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        internal readonly MemoryStream Fields = new MemoryStream();
        private readonly BinaryWriter w;

        internal RecordWriter()
        {
            w = new BinaryWriter(Fields);
        }

        internal byte Type { get; private set; }
        internal byte SubType { get; private set; }

        internal RecordWriter Start(byte type, byte subType)
        {
            Type = type;
            SubType = subType;
            return this;
        }

        internal RecordWriter U1(byte value) { w.Write(value); return this; }
        internal RecordWriter U2(ushort value) { w.Write(value); return this; }
        internal RecordWriter U4(uint value) { w.Write(value); return this; }
        internal RecordWriter I1(sbyte value) { w.Write(value); return this; }
        internal RecordWriter I2(short value) { w.Write(value); return this; }
        internal RecordWriter I4(int value) { w.Write(value); return this; }
        internal RecordWriter R4(float value) { w.Write(value); return this; }

        /// <summary>
        /// U4 seconds since 1970-01-01 UTC; a missing or earlier time writes 0.
        /// </summary>
        internal RecordWriter Time(DateTime? value)
        {
            double seconds = value.HasValue ? (value.Value.ToUniversalTime() - Epoch).TotalSeconds : 0;
            return U4(seconds > 0 ? (uint)seconds : 0);
        }

        /// <summary>
        /// C*n: a length byte and at most 255 ASCII characters; null writes an empty string.
        /// </summary>
        internal RecordWriter Cn(string value)
        {
            byte[] text = Encoding.ASCII.GetBytes(value ?? "");
            int length = Math.Min(text.Length, 255);
            w.Write((byte)length);
            w.Write(text, 0, length);
            return this;
        }

        /// <summary>
        /// C*length: fixed width, cut or padded with spaces (C*1 of a missing value is a space).
        /// </summary>
        internal RecordWriter C(string value, int length)
        {
            w.Write(Encoding.ASCII.GetBytes((value ?? "").PadRight(length).Substring(0, length)));
            return this;
        }
    }
}
