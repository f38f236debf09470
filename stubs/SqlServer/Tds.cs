// Stands in for SQL Server: the TDS 7.4 wire format (packets, tokens and typed values) as far as
// System.Data.SqlClient uses it.
using System.Text;

namespace SqlServer;

/// <summary>Reads the fields of one client message.</summary>
public sealed class TdsReader
{
    readonly byte[] data;
    int position;

    public TdsReader(byte[] data) { this.data = data; }

    public bool End => position >= data.Length;
    public byte Peek() => data[position];
    public int Position { get => position; set => position = value; }

    public byte[] Bytes(int n)
    {
        if (n < 0 || position + n > data.Length) throw new SqlError(4002, "The incoming tabular data stream (TDS) protocol stream is incorrect.", 20);
        var b = new byte[n];
        Array.Copy(data, position, b, 0, n);
        position += n;
        return b;
    }

    public byte U8() => Bytes(1)[0];
    public ushort U16() => BitConverter.ToUInt16(Bytes(2));
    public uint U32() => BitConverter.ToUInt32(Bytes(4));
    public int I32() => BitConverter.ToInt32(Bytes(4));
    public ulong U64() => BitConverter.ToUInt64(Bytes(8));
    public string Unicode(int chars) => Encoding.Unicode.GetString(Bytes(chars * 2));
    public string BVarChar() => Unicode(U8());

    /// <summary>ALL_HEADERS, which leads SQL batches, RPCs and transaction requests.</summary>
    public void SkipHeaders()
    {
        // The headers are skipped by their total length without being read, so a transaction
        // descriptor a client sends in them is ignored, unlike SQL Server.
        uint total = BitConverter.ToUInt32(data, position);
        position += (int)total;
    }

    /// <summary>A value in the form TYPE_INFO gave it (RPC parameters).</summary>
    public object Value()
    {
        byte type = U8();
        switch (type)
        {
            case 0x1F: return null;
            case 0x30: return (int)U8();
            case 0x32: return U8() != 0;
            case 0x34: return (int)BitConverter.ToInt16(Bytes(2));
            case 0x38: return I32();
            case 0x7F: return (long)U64();
            case 0x3E: return BitConverter.ToDouble(Bytes(8));
            case 0x3B: return (double)BitConverter.ToSingle(Bytes(4));
            case 0x3D: return DateTimeValue(8);
            case 0x26 or 0x68 or 0x6D or 0x6F or 0x24 or 0x6E:
            {
                U8();
                int len = U8();
                if (len == 0) return null;
                return type switch
                {
                    0x26 => len switch { 1 => (int)U8(), 2 => (int)BitConverter.ToInt16(Bytes(2)), 4 => I32(), _ => (long)U64() },
                    0x68 => U8() != 0,
                    0x6D => len == 4 ? BitConverter.ToSingle(Bytes(4)) : BitConverter.ToDouble(Bytes(8)),
                    0x6F => DateTimeValue(len),
                    0x24 => new Guid(Bytes(16)),
                    _ => Money(len),
                };
            }
            case 0x6A or 0x6C:
            {
                U8();
                U8();
                byte scale = U8();
                int len = U8();
                if (len == 0) return null;
                bool positive = U8() == 1;
                var magnitude = new System.Numerics.BigInteger(Bytes(len - 1), isUnsigned: true);
                decimal d = (decimal)magnitude / (decimal)Math.Pow(10, scale);
                return positive ? d : -d;
            }
            case 0x28:
            {
                int len = U8();
                return len == 0 ? null : Date(Bytes(3));
            }
            case 0x2A:
            {
                byte scale = U8();
                int len = U8();
                if (len == 0) return null;
                var time = Bytes(len - 3);
                ulong units = 0;
                for (int i = time.Length - 1; i >= 0; i--) units = units << 8 | time[i];
                return Date(Bytes(3)).AddTicks((long)(units * Math.Pow(10, 7 - scale)));
            }
            case 0xA5 or 0xA7 or 0xAD or 0xAF or 0xE7 or 0xEF:
            {
                ushort max = U16();
                bool text = type is 0xA7 or 0xAF or 0xE7 or 0xEF;
                if (text) Bytes(5);
                byte[] bytes;
                if (max == 0xFFFF) bytes = Plp();
                else
                {
                    ushort len = U16();
                    bytes = len == 0xFFFF ? null : Bytes(len);
                }
                if (bytes == null) return null;
                if (!text) return bytes;
                return type is 0xE7 or 0xEF ? Encoding.Unicode.GetString(bytes) : Encoding.Latin1.GetString(bytes);
            }
            case 0x22 or 0x23 or 0x63:
            {
                U32();
                if (type != 0x22) Bytes(5);
                int len = I32();
                if (len == -1) return null;
                var bytes = Bytes(len);
                return type == 0x22 ? bytes : type == 0x63 ? Encoding.Unicode.GetString(bytes) : Encoding.Latin1.GetString(bytes);
            }
            default:
                throw new SqlError(8016, "The incoming tabular data stream (TDS) remote procedure call (RPC) protocol stream is incorrect. Data type 0x" + type.ToString("X2") + " is unknown here.");
        }
    }

    byte[] Plp()
    {
        ulong total = U64();
        if (total == ulong.MaxValue) return null;
        var ms = new MemoryStream();
        for (uint chunk = U32(); chunk != 0; chunk = U32()) ms.Write(Bytes((int)chunk));
        return ms.ToArray();
    }

    DateTime DateTimeValue(int len)
    {
        if (len == 4) return new DateTime(1900, 1, 1).AddDays(U16()).AddMinutes(U16());
        int days = I32();
        uint ticks = U32();
        return new DateTime(1900, 1, 1).AddDays(days).AddMilliseconds(Math.Round(ticks * 10 / 3.0));
    }

    decimal Money(int len)
    {
        long v = len == 4 ? I32() : ((long)I32() << 32) | U32();
        return v / 10000m;
    }

    static DateTime Date(byte[] b) => new DateTime(1, 1, 1).AddDays(b[0] | b[1] << 8 | b[2] << 16);
}

/// <summary>Builds one server message (tokens) and sends it in packets.</summary>
public sealed class TdsWriter
{
    /// <summary>
    /// Every nvarchar column and the collation change carry this one collation, unlike SQL Server,
    /// which sends each column's own.
    /// </summary>
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    readonly MemoryStream buffer = new();

    public void U8(byte b) => buffer.WriteByte(b);
    public void U16(int v) => buffer.Write(BitConverter.GetBytes((ushort)v));
    public void U32(uint v) => buffer.Write(BitConverter.GetBytes(v));
    public void I32(int v) => buffer.Write(BitConverter.GetBytes(v));
    public void U64(ulong v) => buffer.Write(BitConverter.GetBytes(v));
    public void Bytes(byte[] b) => buffer.Write(b);
    public void BVarChar(string s) { U8((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void UsVarChar(string s) { U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    /// <summary>A token whose body starts with its USHORT length.</summary>
    public void Token(byte token, Action<TdsWriter> body)
    {
        var inner = new TdsWriter();
        body(inner);
        U8(token);
        U16((int)inner.buffer.Length);
        Bytes(inner.buffer.ToArray());
    }

    public void EnvChange(byte type, string value, string old) => Token(0xE3, w => { w.U8(type); w.BVarChar(value); w.BVarChar(old); });

    public void EnvChange(byte type, byte[] value, byte[] old) => Token(0xE3, w =>
    {
        w.U8(type);
        w.U8((byte)value.Length);
        w.Bytes(value);
        w.U8((byte)old.Length);
        w.Bytes(old);
    });

    public void CollationChange() => EnvChange(7, Collation, Array.Empty<byte>());

    public void Done(byte token, ushort status, ushort command, long count)
    {
        U8(token);
        U16(status);
        U16(command);
        U64((ulong)Math.Max(count, 0));
    }

    public void Error(int number, byte @class, string message) => Token(0xAA, w =>
    {
        w.I32(number);
        w.U8(1);
        w.U8(@class);
        w.UsVarChar(message);
        w.BVarChar("SqlServer");
        w.BVarChar("");
        // The line number is always 1 and the server name is fixed, unlike SQL Server, which
        // reports the line of the failing statement within the batch and its own name.
        w.I32(1);
    });

    public void Rows(Result result)
    {
        int n = result.Names.Length;
        var max = new bool[n];
        U8(0x81);
        U16(n);
        for (int i = 0; i < n; i++)
        {
            U32(0);
            U16(0x0001 | 0x0008);
            ColType type = result.Types[i];
            switch (type)
            {
                case ColType.Int: U8(0x26); U8(4); break;
                case ColType.BigInt: U8(0x26); U8(8); break;
                case ColType.Bit: U8(0x68); U8(1); break;
                case ColType.Float: U8(0x6D); U8(8); break;
                case ColType.DateTime: U8(0x6F); U8(8); break;
                case ColType.Guid: U8(0x24); U8(16); break;
                case ColType.NVarChar:
                    // The column is announced as nvarchar(4000) or nvarchar(max) depending on
                    // whether any row holds more than 4000 characters, unlike SQL Server, which
                    // reports the column's declared type.
                    max[i] = result.Rows.Any(r => r[i] is string s && s.Length > 4000);
                    U8(0xE7); U16(max[i] ? 0xFFFF : 8000); Bytes(Collation);
                    break;
                // Any other column type is announced as varbinary(max), whatever its declared
                // type.
                default: max[i] = true; U8(0xA5); U16(0xFFFF); break;
            }
            BVarChar(result.Names[i]);
        }
        foreach (var row in result.Rows)
        {
            U8(0xD1);
            for (int i = 0; i < n; i++) Value(result.Types[i], row[i], max[i]);
        }
    }

    void Value(ColType type, object v, bool max)
    {
        switch (type)
        {
            case ColType.Int or ColType.Bit or ColType.BigInt or ColType.Float or ColType.DateTime or ColType.Guid:
                if (v == null) { U8(0); return; }
                byte[] b = v switch
                {
                    int i => BitConverter.GetBytes(i),
                    long l => BitConverter.GetBytes(l),
                    bool x => new[] { (byte)(x ? 1 : 0) },
                    double d => BitConverter.GetBytes(d),
                    Guid g => g.ToByteArray(),
                    _ => DateTimeBytes((DateTime)v),
                };
                U8((byte)b.Length);
                Bytes(b);
                return;
            default:
                byte[] bytes = v == null ? null : v is string s ? Encoding.Unicode.GetBytes(s) : (byte[])v;
                if (!max)
                {
                    U16(bytes == null ? 0xFFFF : bytes.Length);
                    if (bytes != null) Bytes(bytes);
                    return;
                }
                if (bytes == null) { U64(ulong.MaxValue); return; }
                U64((ulong)bytes.Length);
                if (bytes.Length > 0) { U32((uint)bytes.Length); Bytes(bytes); }
                U32(0);
                return;
        }
    }

    static byte[] DateTimeBytes(DateTime d)
    {
        int days = (d.Date - new DateTime(1900, 1, 1)).Days;
        long ticks = (long)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3);
        if (ticks >= 25920000) { days++; ticks = 0; }
        return BitConverter.GetBytes(days).Concat(BitConverter.GetBytes((uint)ticks)).ToArray();
    }

    /// <summary>Sends the message as packets of at most packetSize bytes.</summary>
    public void Send(Stream stream, byte type, int packetSize)
    {
        byte[] data = buffer.ToArray();
        int offset = 0;
        byte id = 1;
        do
        {
            int len = Math.Min(packetSize - 8, data.Length - offset);
            bool last = offset + len >= data.Length;
            var packet = new byte[len + 8];
            packet[0] = type;
            packet[1] = (byte)(last ? 1 : 0);
            packet[2] = (byte)((len + 8) >> 8);
            packet[3] = (byte)(len + 8);
            // The SPID field holds the same value for every connection, unlike SQL Server, which
            // sends the session's own id.
            packet[5] = 0x34;
            packet[6] = id++;
            Array.Copy(data, offset, packet, 8, len);
            stream.Write(packet);
            offset += len;
        } while (offset < data.Length);
        stream.Flush();
        buffer.SetLength(0);
    }
}
