/*
 * Turns a DataTable into a gzipped blob and back. Encode writes the magic, the column count, a
 * name and type per column, the row count, then every cell row by row as a tag byte plus its
 * value. Decode gunzips the blob and hands it to ResultSetReader, which parses the header at once.
 * The reader decodes rows only when ReadRows is walked, each cell through ReadValue. WriteValue
 * and ReadValue must agree on tag numbers and value layouts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace TalnoTo.History;

/// <summary>
/// A result set as one blob: gzipped, with one tag byte per value, so every value
/// keeps its type and DBNull is told apart from an empty string.
/// </summary>
public static class ResultBlob
{
    /// <summary>
    /// Three ASCII bytes at the very start of the unpacked blob; ResultSetReader rejects anything
    /// else before reading further.
    /// </summary>
    internal const string Magic = "RS1";

    public static byte[] Encode(DataTable table)
    {
        using (var buffer = new MemoryStream())
        {
            // leaveOpen keeps buffer usable after the writer is disposed, and that disposal
            // flushes everything into it before it is compressed.
            using (var w = new BinaryWriter(buffer, Encoding.UTF8, leaveOpen: true))
            {
                w.Write(Encoding.ASCII.GetBytes(Magic));
                w.Write(table.Columns.Count);
                foreach (DataColumn c in table.Columns) { w.Write(c.ColumnName); w.Write(c.DataType.FullName ?? c.DataType.Name); }
                w.Write(table.Rows.Count);
                foreach (DataRow row in table.Rows)
                    foreach (var value in row.ItemArray) WriteValue(w, value);
            }
            using (var packed = new MemoryStream())
            {
                // The gzip stream is disposed before ToArray so its final block is in packed;
                // GetBuffer avoids a copy, and buffer.Length limits it to the bytes written, not
                // the spare capacity.
                using (var gz = new GZipStream(packed, CompressionLevel.Fastest, leaveOpen: true))
                    gz.Write(buffer.GetBuffer(), 0, (int)buffer.Length);
                return packed.ToArray();
            }
        }
    }

    /// <summary>
    /// Tags 0 to 16 here are the same numbers as the Tag enum in ReadValue. Strings go through
    /// BinaryWriter, which prefixes their UTF-8 bytes with a length.
    /// </summary>
    private static void WriteValue(BinaryWriter w, object? v)
    {
        // Null and DBNull share tag 0 and both come back as DBNull.Value.
        if (v is null || v is DBNull) { w.Write((byte)0); return; }
        switch (v)
        {
            case bool b: w.Write((byte)1); w.Write(b); break;
            case byte b: w.Write((byte)2); w.Write(b); break;
            case short s: w.Write((byte)3); w.Write(s); break;
            case int i: w.Write((byte)4); w.Write(i); break;
            case long l: w.Write((byte)5); w.Write(l); break;
            case float f: w.Write((byte)6); w.Write(f); break;
            case double d: w.Write((byte)7); w.Write(d); break;
            case decimal m: w.Write((byte)8); w.Write(m); break;
            case string s: w.Write((byte)9); w.Write(s); break;
            // The Kind byte is stored with the ticks, so a Utc value reads back as Utc and not as
            // Unspecified.
            case DateTime t: w.Write((byte)10); w.Write(t.Ticks); w.Write((byte)t.Kind); break;
            // Stores clock ticks plus the offset in whole minutes, so +05:30 is written as 330.
            case DateTimeOffset o: w.Write((byte)11); w.Write(o.Ticks); w.Write((short)o.Offset.TotalMinutes); break;
            case TimeSpan ts: w.Write((byte)12); w.Write(ts.Ticks); break;
            case Guid g: w.Write((byte)13); w.Write(g.ToByteArray()); break;
            // A raw byte array carries no length of its own, so the count goes first for ReadValue
            // to read back.
            case byte[] bytes: w.Write((byte)14); w.Write(bytes.Length); w.Write(bytes); break;
            case char c: w.Write((byte)15); w.Write(c); break;
            // Anything else keeps its type name and invariant-culture text; ReadValue converts it
            // back when it can.
            default:
                w.Write((byte)16);
                w.Write(v.GetType().FullName ?? v.GetType().Name);
                w.Write(Convert.ToString(v, CultureInfo.InvariantCulture) ?? string.Empty);
                break;
        }
    }

    /// <summary>
    /// The saved result set is opened lazily: the open itself only unpacks the
    /// blob and reads the columns; rows are decoded when they are walked.
    /// </summary>
    public static ResultSetReader Decode(byte[] packed) => new(Unpack(packed));

    /// <summary>
    /// Gunzips into memory, starting with four times the packed size (at least 1024 bytes) as
    /// capacity; a 10,000-byte blob starts at 40,000, and the stream grows beyond that if needed.
    /// </summary>
    private static byte[] Unpack(byte[] packed)
    {
        using (var compressed = new MemoryStream(packed))
        using (var gz = new GZipStream(compressed, CompressionMode.Decompress))
        using (var expanded = new MemoryStream(System.Math.Max(1024, packed.Length * 4)))
        {
            gz.CopyTo(expanded);
            return expanded.ToArray();
        }
    }

    /// <summary>
    /// The underlying byte of each member is the tag WriteValue writes, counted from Null = 0 to
    /// Other = 16, so reordering members would misread existing blobs.
    /// </summary>
    private enum Tag : byte
    {
        Null, Bool, Byte, Int16, Int32, Int64, Single, Double, Decimal, String,
        DateTime, DateTimeOffset, TimeSpan, Guid, Bytes, Char, Other,
    }

    /// <summary>
    /// Reads one tag and its value and leaves the reader at the next cell; an unknown tag falls to
    /// the Other branch.
    /// </summary>
    internal static object? ReadValue(BinaryReader r)
    {
        switch ((Tag)r.ReadByte())
        {
            case Tag.Null: return DBNull.Value;
            case Tag.Bool: return r.ReadBoolean();
            case Tag.Byte: return r.ReadByte();
            case Tag.Int16: return r.ReadInt16();
            case Tag.Int32: return r.ReadInt32();
            case Tag.Int64: return r.ReadInt64();
            case Tag.Single: return r.ReadSingle();
            case Tag.Double: return r.ReadDouble();
            case Tag.Decimal: return r.ReadDecimal();
            case Tag.String: return r.ReadString();
            case Tag.DateTime: { var ticks = r.ReadInt64(); var kind = (DateTimeKind)r.ReadByte(); return new DateTime(ticks, kind); }
            case Tag.DateTimeOffset: { var ticks = r.ReadInt64(); return new DateTimeOffset(ticks, TimeSpan.FromMinutes(r.ReadInt16())); }
            case Tag.TimeSpan: return new System.TimeSpan(r.ReadInt64());
            case Tag.Guid: return new Guid(r.ReadBytes(16));
            case Tag.Bytes: { var n = r.ReadInt32(); return r.ReadBytes(n); }
            case Tag.Char: return r.ReadChar();
            default:
            {
                // If the type name does not resolve, or its converter cannot read strings, the
                // stored text is returned as a plain string.
                var type = Type.GetType(r.ReadString(), throwOnError: false);
                var text = r.ReadString();
                var converter = type is null ? null : TypeDescriptor.GetConverter(type);
                return converter != null && converter.CanConvertFrom(typeof(string)) ? converter.ConvertFromInvariantString(text) : text;
            }
        }
    }
}

/// <summary>
/// Reads one saved result set from its unpacked blob; the rows are decoded only
/// when they are walked.
/// </summary>
public sealed class ResultSetReader
{
    /// <summary>
    /// The whole unpacked blob, header included; _rowsAt is where the first row's first tag byte
    /// sits.
    /// </summary>
    private readonly byte[] _bytes;
    private readonly int _rowsAt;

    /// <summary>
    /// Parses the header at once, so a wrong magic fails here with HistoryAccessException rather
    /// than during a later row walk.
    /// </summary>
    internal ResultSetReader(byte[] bytes)
    {
        _bytes = bytes;
        using (var r = new BinaryReader(new MemoryStream(bytes), Encoding.UTF8))
        {
            if (Encoding.ASCII.GetString(r.ReadBytes(3)) != ResultBlob.Magic)
                throw new HistoryAccessException("The saved result set is not in a format this build knows.");
            var count = r.ReadInt32();
            ColumnNames = new List<string>(count);
            ColumnTypes = new List<Type>(count);
            for (var i = 0; i < count; i++)
            {
                ColumnNames.Add(r.ReadString());
                var type = Type.GetType(r.ReadString(), throwOnError: false);
                // A column keeps its named type only if it resolves and is byte[] or convertible
                // from string; otherwise it becomes object, so values from ReadValue still fit the
                // column.
                ColumnTypes.Add(type != null && (type == typeof(byte[]) || TypeDescriptor.GetConverter(type).CanConvertFrom(typeof(string))) ? type : typeof(object));
            }
            RowCount = r.ReadInt32();
            // Saved so every ReadRows call can skip the header and start at row 0.
            _rowsAt = (int)r.BaseStream.Position;
        }
    }

    public List<string> ColumnNames { get; private set; }
    public List<Type> ColumnTypes { get; private set; }
    public int RowCount { get; private set; }

    /// <summary>A fresh cursor over the rows on each call.</summary>
    public IEnumerable<object?[]> ReadRows()
    {
        // A fresh stream over the row bytes per enumeration; the iterator body runs only when
        // walked, and the using disposes the reader when the walk ends or is abandoned.
        using (var r = new BinaryReader(new MemoryStream(_bytes, _rowsAt, _bytes.Length - _rowsAt), Encoding.UTF8))
        {
            for (var row = 0; row < RowCount; row++)
            {
                // A new array per row, so rows already yielded are not overwritten by the next
                // one.
                var values = new object?[ColumnNames.Count];
                for (var c = 0; c < values.Length; c++) values[c] = ResultBlob.ReadValue(r);
                yield return values;
            }
        }
    }

    public DataTable ToDataTable()
    {
        var table = new DataTable();
        for (var i = 0; i < ColumnNames.Count; i++) table.Columns.Add(ColumnNames[i], ColumnTypes[i]);
        // BeginLoadData and EndLoadData turn off notifications, index upkeep and constraints while
        // rows are added, then turn them back on.
        table.BeginLoadData();
        foreach (var values in ReadRows()) table.Rows.Add(values);
        table.EndLoadData();
        return table;
    }
}
