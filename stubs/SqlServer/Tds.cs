// Stand-in SQL Server for local runs and tests (TDS over SQLite), not the real server.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.IO;
using System.Text;

namespace SqlServerStub;

class SqlErr : Exception
{
    public readonly int Number;
    public SqlErr(int number, string message) : base(message) { Number = number; }
}

/// <summary>The payload of one TDS message, read front to back.</summary>
class TdsIn
{
    public readonly byte[] B;
    public int P;
    public TdsIn(byte[] b) { B = b; }
    public bool More => P < B.Length;
    public byte U8() => B[P++];
    public int U16() { P += 2; return B[P - 2] | B[P - 1] << 8; }
    public int I32() { P += 4; return BitConverter.ToInt32(B, P - 4); }
    public long I64() { P += 8; return BitConverter.ToInt64(B, P - 8); }
    public byte[] Bytes(int n) { var r = new byte[n]; Buffer.BlockCopy(B, P, r, 0, n); P += n; return r; }
    public string Chars(int n) { P += 2 * n; return Encoding.Unicode.GetString(B, P - 2 * n, 2 * n); }
    public void SkipAllHeaders() => P += BitConverter.ToInt32(B, P);

    /// <summary>Reads packets up to the one marked end-of-message; null when the peer has gone.</summary>
    public static byte[] ReadMessage(Stream s, out byte type, out byte status)
    {
        var ms = new MemoryStream();
        var h = new byte[8];
        type = status = 0;
        for (bool first = true; ; first = false)
        {
            if (!Fill(s, h, 8)) return null;
            if (first) { type = h[0]; status = h[1]; }
            var d = new byte[(h[2] << 8 | h[3]) - 8];
            if (!Fill(s, d, d.Length)) return null;
            ms.Write(d, 0, d.Length);
            if ((h[1] & 1) != 0) return ms.ToArray();
        }
    }

    static bool Fill(Stream s, byte[] b, int n)
    {
        for (int o = 0, r; o < n; o += r)
            if ((r = s.Read(b, o, n - o)) <= 0) return false;
        return true;
    }

    /// <summary>Reads TYPE_INFO and value of an RPC parameter as a .NET value (null for NULL).</summary>
    public object Value()
    {
        byte t = U8();
        int scale = 0, n = t == 0x30 || t == 0x32 ? 1 : t == 0x34 ? 2 : t == 0x38 || t == 0x3B ? 4 : t == 0x7F || t == 0x3D || t == 0x3E ? 8 : -1; // fixed-length types
        if (t == 0x1F) return null;
        if (n < 0 && (t == 0xA5 || t == 0xA7 || t == 0xAD || t == 0xAF || t == 0xE7 || t == 0xEF))
        {
            int max = U16();
            // The parameter's collation bytes are skipped unread, so varchar and char values fall
            // through to Decode's fixed code page 1250 whatever collation the client sent.
            if (t != 0xA5 && t != 0xAD) P += 5; // collation
            if (max == 0xFFFF) return Decode(t, Plp(), 0);
            if ((n = U16()) == 0xFFFF) return null;
        }
        else if (n < 0 && (t == 0x22 || t == 0x23 || t == 0x63)) // image, text, ntext
        {
            P += t == 0x22 ? 4 : 9;
            if ((n = I32()) < 0) return null;
        }
        else if (n < 0)
        {
            if (t == 0x29 || t == 0x2A || t == 0x2B) scale = U8();
            else if (t != 0x28 && U8() > 0 && (t == 0x37 || t == 0x3F || t == 0x6A || t == 0x6C)) { U8(); scale = U8(); }
            if ((n = U8()) == 0) return null;
        }
        return Decode(t, Bytes(n), scale);
    }

    byte[] Plp()
    {
        if (I64() == -1) return null;
        var ms = new MemoryStream();
        for (int c; (c = I32()) != 0;) ms.Write(Bytes(c), 0, c);
        return ms.ToArray();
    }

    static long Le(byte[] d, int from, int n)
    {
        long v = 0;
        for (int i = n - 1; i >= 0; i--) v = v << 8 | d[from + i];
        return v;
    }

    static object Decode(byte t, byte[] d, int scale)
    {
        if (d == null) return null;
        int n = d.Length;
        switch (t)
        {
            case 0x30: case 0x34: case 0x38: case 0x7F: case 0x26: return n == 8 ? Le(d, 0, 8) : n == 4 ? (int)Le(d, 0, 4) : n == 2 ? (short)Le(d, 0, 2) : (object)d[0];
            case 0x32: case 0x68: return d[0] != 0;
            case 0x3B: case 0x3E: case 0x6D: return n == 4 ? BitConverter.ToSingle(d, 0) : BitConverter.ToDouble(d, 0);
            case 0x6E: return (n == 4 ? (int)Le(d, 0, 4) : Le(d, 0, 4) << 32 | Le(d, 4, 4)) / 10000m; // money
            case 0x3D: case 0x6F: // smalldatetime: days, minutes; datetime: days, 1/300 s
                return n == 4 ? Tds.Epoch.AddDays(Le(d, 0, 2)).AddMinutes(Le(d, 2, 2)) : Tds.Epoch.AddDays((int)Le(d, 0, 4)).AddMilliseconds(Math.Round(Le(d, 4, 4) / 0.3));
            case 0x24: return new Guid(d);
            case 0x37: case 0x3F: case 0x6A: case 0x6C: return new decimal((int)Le(d, 1, 4), (int)Le(d, 5, 4), (int)Le(d, 9, 4), d[0] == 0, (byte)scale);
            case 0x28: case 0x29: case 0x2A: case 0x2B: // date, time, datetime2, datetimeoffset
                int tl = t == 0x28 ? 0 : n - (t == 0x29 ? 0 : 3) - (t == 0x2B ? 2 : 0);
                var time = TimeSpan.FromTicks(Le(d, 0, tl) * (long)Math.Pow(10, 7 - scale));
                if (t == 0x29) return time;
                var dt = new DateTime(1, 1, 1).AddDays(Le(d, tl, 3)) + time;
                return t == 0x2B ? dt.AddMinutes((short)Le(d, tl + 3, 2)) : dt;
            case 0xA5: case 0xAD: case 0x22: case 0x25: case 0x2D: return d;
            case 0xE7: case 0xEF: case 0x63: return Encoding.Unicode.GetString(d);
            default: return Tds.Ansi.GetString(d);
        }
    }
}

/// <summary>A result column: K is the kind (y tinyint, h smallint, i int, l bigint, b bit, f float,
/// d decimal, t datetime, g uniqueidentifier, s nvarchar, x varbinary); Long = (max), sent as PLP.</summary>
class Col
{
    public string Name;
    public char K;
    public byte Prec = 38, Scale;
    public bool Long;
}

/// <summary>Builds response tokens and sends them as packets of type 4.</summary>
class Tds
{
    public static readonly DateTime Epoch = new DateTime(1900, 1, 1);
    /// <summary>Polish_CI_AS, code page 1250.</summary>
    public static readonly byte[] Collation = { 0x15, 0x04, 0xD0, 0x00, 0x00 };
    /// <summary>
    /// All ANSI text, read from parameters and written back, uses code page 1250 here. SQL Server
    /// picks the code page from each column's or parameter's collation instead.
    /// </summary>
    public static readonly Encoding Ansi = Encoding.GetEncoding(1250);
    readonly MemoryStream m = new MemoryStream();

    public void U8(int v) => m.WriteByte((byte)v);
    public void U16(int v) { U8(v); U8(v >> 8); }
    public void I32(int v) { U16(v); U16(v >> 16); }
    public void I64(long v) { I32((int)v); I32((int)(v >> 32)); }
    public void Raw(byte[] b) => m.Write(b, 0, b.Length);
    public void BStr(string s) { U8(s.Length); Raw(Encoding.Unicode.GetBytes(s)); }
    public void UsStr(string s) { U16(s.Length); Raw(Encoding.Unicode.GetBytes(s)); }

    public void EnvChange(int type, string now, string before)
    {
        U8(0xE3); U16(3 + 2 * (now.Length + before.Length)); U8(type); BStr(now); BStr(before);
    }

    public void EnvChange(int type, byte[] now, byte[] before)
    {
        U8(0xE3); U16(3 + now.Length + before.Length); U8(type);
        U8(now.Length); Raw(now); U8(before.Length); Raw(before);
    }

    /// <summary>ERROR (0xAA) or INFO (0xAB) token.</summary>
    public void Message(bool error, int number, int cls, string text, string server)
    {
        U8(error ? 0xAA : 0xAB); U16(14 + 2 * (text.Length + server.Length));
        // State is always 1, the procedure name empty and the line number 1. SQL Server sends the
        // error's real state and the line in the batch where it was raised.
        I32(number); U8(1); U8(cls); UsStr(text); BStr(server); BStr(""); I32(1);
    }

    public void LoginAck()
    {
        const string prog = "Microsoft SQL Server";
        U8(0xAD); U16(10 + 2 * prog.Length); U8(1);
        Raw(new byte[] { 0x74, 0, 0, 4 }); BStr(prog); Raw(new byte[] { 15, 0, 0x07, 0xD0 });
    }

    public void Done(int token, int status, int cmd, long count) { U8(token); U16(status); U16(cmd); I64(count); }

    public void ColMeta(Col[] cols)
    {
        U8(0x81); U16(cols.Length);
        foreach (var c in cols)
        {
            // Every column goes out with user type 0 and only the nullable flag set, whether or
            // not the SQLite column allows NULL. SQL Server sends each column's real flags.
            I32(0); U16(1);
            switch (c.K)
            {
                case 'b': U8(0x68); U8(1); break;
                case 'f': U8(0x6D); U8(8); break;
                case 'd': U8(0x6A); U8(17); U8(c.Prec); U8(c.Scale); break;
                case 't': U8(0x6F); U8(8); break;
                case 'g': U8(0x24); U8(16); break;
                case 's': U8(0xE7); U16(c.Long ? 0xFFFF : 8000); Raw(Collation); break;
                case 'x': U8(0xA5); U16(c.Long ? 0xFFFF : 8000); break;
                default: U8(0x26); U8(IntLen(c.K)); break;
            }
            BStr(c.Name.Length > 128 ? c.Name.Substring(0, 128) : c.Name);
        }
    }

    static int IntLen(char k) => k == 'y' ? 1 : k == 'h' ? 2 : k == 'i' ? 4 : 8;

    /// <summary>A ROW token; values are already of the column kind's .NET type.</summary>
    public void Row(Col[] cols, object[] vals)
    {
        U8(0xD1);
        for (int i = 0; i < cols.Length; i++)
        {
            var c = cols[i];
            object v = vals[i];
            if (c.K == 's' || c.K == 'x')
            {
                var b = v == null ? null : v as byte[] ?? Encoding.Unicode.GetBytes((string)v);
                if (!c.Long) { U16(b == null ? 0xFFFF : b.Length); if (b != null) Raw(b); }
                else if (b == null) I64(-1);
                else { I64(b.Length); if (b.Length > 0) { I32(b.Length); Raw(b); } I32(0); }
                continue;
            }
            if (v == null) { U8(0); continue; }
            switch (c.K)
            {
                case 'b': U8(1); U8((bool)v ? 1 : 0); break;
                case 'f': U8(8); Raw(BitConverter.GetBytes((double)v)); break;
                case 'g': U8(16); Raw(((Guid)v).ToByteArray()); break;
                case 't':
                    var dt = (DateTime)v;
                    U8(8); I32((dt.Date - Epoch).Days);
                    // Times past the last 1/300-second tick of a day are clamped to it, where
                    // 25919999 is 24·3600·300 − 1. SQL Server would instead round a value such as
                    // 23:59:59.999 up to midnight of the next day.
                    I32((int)Math.Min(25919999, Math.Round(dt.TimeOfDay.Ticks * 3 / 100000.0)));
                    break;
                case 'd':
                    // Math.Round on a decimal rounds halves to even, so 2.5 at scale 0 becomes 2.
                    // SQL Server rounds halves away from zero when it narrows a decimal, giving 3.
                    var d = Math.Round((decimal)v, c.Scale);
                    var bits = decimal.GetBits(decimal.Truncate(Math.Abs(d) * (decimal)Math.Pow(10, c.Scale)));
                    U8(17); U8(d < 0 ? 0 : 1); I32(bits[0]); I32(bits[1]); I32(bits[2]); I32(0);
                    break;
                default:
                    int n = IntLen(c.K);
                    U8(n);
                    for (int k = 0; k < n; k++) U8((int)((long)v >> 8 * k));
                    break;
            }
        }
    }

    /// <summary>Sends everything built so far as one response message.</summary>
    public void Send(Stream s, int packetSize, int spid)
    {
        if (m.Length == 0) return;
        var d = m.ToArray();
        var all = new MemoryStream();
        int max = packetSize - 8, id = 1;
        for (int off = 0; ; off += max)
        {
            int n = Math.Min(max, d.Length - off);
            bool last = off + n >= d.Length;
            all.Write(new byte[] { 4, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), (byte)(spid >> 8), (byte)spid, (byte)id++, 0 }, 0, 8);
            all.Write(d, off, n);
            if (last) break;
        }
        all.WriteTo(s);
        s.Flush();
        m.SetLength(0);
    }

    public const string DateFmt = "yyyy-MM-dd HH:mm:ss.fff";

    /// <summary>Converts a value read from SQLite (or a variable) to the .NET type of a column kind; null when it cannot.</summary>
    public static object Norm(object v, char k)
    {
        if (v == null || v is DBNull) return null;
        var inv = CultureInfo.InvariantCulture;
        try
        {
            switch (k)
            {
                case 'b': return v is bool ? v : Convert.ToInt64(v, inv) != 0;
                case 'f': return Convert.ToDouble(v, inv);
                case 'd': return Convert.ToDecimal(v, inv);
                case 't': return v is DateTime ? v : v is string s ? DateTime.Parse(s, inv) : (object)null;
                case 'g': return v is Guid ? v : v is byte[] b && b.Length == 16 ? new Guid(b) : new Guid(v.ToString());
                case 's':
                    return v is DateTime dt ? dt.ToString(DateFmt) : v is Guid g ? g.ToString().ToUpperInvariant()
                        : v is byte[] bs ? Encoding.UTF8.GetString(bs) : v is bool bo ? (bo ? "1" : "0") : Convert.ToString(v, inv);
                case 'x': return v as byte[] ?? (v is Guid g2 ? g2.ToByteArray() : Encoding.UTF8.GetBytes((string)Norm(v, 's')));
                default: return v is bool bb ? (bb ? 1L : 0L) : Convert.ToInt64(v, inv);
            }
        }
        catch (Exception) { return null; }
    }

    /// <summary>The kind of a .NET value; for columns without a declared type.</summary>
    public static char KindOf(object v) =>
        v is string s ? (s.Length == 23 && DateTime.TryParseExact(s, DateFmt, null, 0, out _) ? 't' : 's') : v is byte[] ? 'x' : v is double || v is float ? 'f'
        : v is decimal ? 'd' : v is DateTime ? 't' : v is Guid ? 'g' : v is bool ? 'b' : v is byte ? 'y' : v is short ? 'h' : v is int ? 'i'
        : v is long l ? (l == (int)l ? 'i' : 'l') : '\0';

    static readonly Dictionary<string, char> Kinds = ("tinyint:y smallint:h int:i integer:i bigint:l bit:b float:f real:f decimal:d numeric:d money:d "
        + "smallmoney:d datetime:t smalldatetime:t date:t datetime2:t uniqueidentifier:g binary:x varbinary:x image:x timestamp:x")
        .Split(' ').ToDictionary(p => p.Split(':')[0], p => p[p.Length - 1]);

    /// <summary>The kind of a declared T-SQL type ('\0' when unknown).</summary>
    public static char KindOf(string decl)
    {
        var t = decl.ToLowerInvariant().Split('(')[0].Trim();
        return Kinds.TryGetValue(t, out var k) ? k : t.Contains("char") || t.Contains("text") || t == "sysname" ? 's' : '\0';
    }
}
