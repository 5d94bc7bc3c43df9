// Stand-in SQL Server for local runs and tests (TDS over SQLite), not the real server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStub;

/// <summary>One client connection: the TDS conversation (this file) and the T-SQL it runs (TSqlRun.cs).</summary>
partial class Session
{
    readonly Server srv;
    readonly TcpClient tcp;
    readonly Tds o = new Tds();
    internal Thread Thread;
    internal readonly int Spid;
    internal int ClientPid;
    internal string Host = "", App = "", Login = "", Db = "master";
    internal DateTime LoginTime = DateTime.Now, LastBatch = DateTime.Now;
    internal volatile bool Busy;
    string loginDb = "master";
    int packetSize = 4096;

    public Session(Server srv, TcpClient tcp, int spid) { this.srv = srv; this.tcp = tcp; Spid = spid; }

    internal void Kill() { try { tcp.Close(); } catch (Exception) { } }

    public void Run()
    {
        try
        {
            var ns = tcp.GetStream();
            for (byte[] m; (m = TdsIn.ReadMessage(ns, out byte type, out byte status)) != null;)
            {
                var r = new TdsIn(m);
                bool keep = true;
                if (type == 0x12) PreLogin();
                else if (type == 0x10) keep = Login7(m);
                else if (type == 6) o.Done(0xFD, 0x20, 0, 0); // attention: acknowledge
                else
                {
                    Busy = true;
                    LastBatch = DateTime.Now;
                    if ((status & 0x08) != 0) Reset((status & 0x10) != 0);
                    if (type == 1) { r.SkipAllHeaders(); Batch(false, null, () => RunText(r.Chars((m.Length - r.P) / 2))); }
                    else if (type == 3) Rpc(r);
                    else if (type == 0x0E) TransactionRequest(r);
                    else Batch(false, null, () => throw new SqlErr(50000, "TDS message type " + type + " is not supported by the SQL Server stand-in."));
                    Busy = false;
                }
                o.Send(ns, packetSize, Spid);
                if (!keep) break;
            }
        }
        catch (Exception e) when (e is IOException || e is SocketException || e is ObjectDisposedException) { }
        catch (Exception e) { Console.Error.WriteLine("SqlServerStub spid " + Spid + ": " + e); }
        finally
        {
            try { conn?.Dispose(); } catch (Exception) { }
            Kill();
            srv.Remove(this);
        }
    }

    void PreLogin()
    {
        // VERSION 15.0.2000, ENCRYPTION = NOT_SUP, INSTOPT = ok, MARS = off; offsets and lengths big-endian
        byte[] ids = { 0, 1, 2, 4 }, lens = { 6, 1, 1, 1 };
        int off = 5 * ids.Length + 1;
        for (int i = 0; i < ids.Length; i++) { o.U8(ids[i]); o.U8(off >> 8); o.U8(off); o.U8(0); o.U8(lens[i]); off += lens[i]; }
        o.U8(0xFF);
        o.Raw(new byte[] { 15, 0, 0x07, 0xD0, 0, 0, 2, 0, 0 });
    }

    bool Login7(byte[] b)
    {
        int U16(int at) => b[at] | b[at + 1] << 8;
        string Str(int at) => Encoding.Unicode.GetString(b, U16(at), 2 * U16(at + 2));
        int requested = BitConverter.ToInt32(b, 8);
        ClientPid = BitConverter.ToInt32(b, 16);
        Host = Str(36); Login = Str(40); App = Str(48);
        string db = Str(68);
        var pw = new byte[2 * U16(46)];
        for (int i = 0; i < pw.Length; i++)
        {
            int x = b[U16(44) + i] ^ 0xA5;
            pw[i] = (byte)(x << 4 | x >> 4);
        }
        string error = null;
        // Integrated (Windows) authentication is always refused here with error 18452, where SQL
        // Server can accept it.
        if ((b[25] & 0x80) != 0 || U16(80) > 0)
            error = "Login failed. The login is from an untrusted domain and cannot be used with Integrated authentication.";
        else if (!srv.Logins.TryGetValue(Login, out var good) || good != Encoding.Unicode.GetString(pw))
            error = "Login failed for user '" + Login + "'.";
        else if (db != "" && srv.DbFile(db) == null)
        {
            o.Message(true, 4060, 11, "Cannot open database \"" + db + "\" requested by the login. The login failed.", srv.Name);
            error = "Login failed for user '" + Login + "'.";
        }
        if (error != null)
        {
            o.Message(true, error.StartsWith("Login failed for") ? 18456 : 18452, 14, error, srv.Name);
            o.Done(0xFD, 2, 0, 0);
            return false;
        }
        OpenDb(db == "" ? "master" : db);
        loginDb = Db;
        o.EnvChange(1, Db, "master");
        o.Message(false, 5701, 0, "Changed database context to '" + Db + "'.", srv.Name);
        o.EnvChange(7, Tds.Collation, new byte[0]);
        o.EnvChange(2, "us_english", "");
        o.LoginAck();
        int size = Math.Max(512, Math.Min(32767, requested == 0 ? 4096 : requested));
        o.EnvChange(4, size.ToString(), "4096");
        o.Done(0xFD, 0, 0, 0);
        o.Send(tcp.GetStream(), packetSize, Spid);
        packetSize = size;
        LoginTime = LastBatch = DateTime.Now;
        return true;
    }

    /// <summary>sp_reset_connection: back to the login database, default options, no transaction.</summary>
    void Reset(bool keepTransaction)
    {
        if (!keepTransaction && tranCount > 0) { tranCount = 0; Run("ROLLBACK"); }
        if (!Db.Equals(loginDb, StringComparison.OrdinalIgnoreCase) && tranCount == 0) OpenDb(loginDb);
        // Only the database, the transaction and NOCOUNT are reset; temp tables and other SET
        // options stay, whereas sp_reset_connection on SQL Server also drops the session's temp
        // tables.
        nocount = false;
    }

    void Rpc(TdsIn r)
    {
        r.SkipAllHeaders();
        int len = r.U16();
        string name = len == 0xFFFF ? "#" + r.U16() : r.Chars(len);
        r.U16();
        object stmt = null;
        var vars = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        for (int n = 0; r.More && r.B[r.P] < 0x80; n++) // parameters: @stmt, @params, then the values
        {
            string pn = r.Chars(r.U8());
            // The status byte is dropped, so OUTPUT parameters are never sent back, and @params is
            // skipped, so values keep the types they arrived with rather than the declared ones.
            r.U8();
            var v = r.Value();
            if (n == 0) stmt = v;
            else if (n > 1) vars[pn] = v;
        }
        if ((name == "#10" || name.EndsWith("sp_executesql", StringComparison.OrdinalIgnoreCase)) && stmt is string text)
            Batch(true, vars, () => RunText(text));
        else Batch(true, vars, () => throw new SqlErr(2812, "Could not find stored procedure '" + name + "'. (The SQL Server stand-in runs sp_executesql only.)"));
    }

    /// <summary>Transaction manager requests of SqlTransaction and TransactionScope.</summary>
    void TransactionRequest(TdsIn r)
    {
        r.SkipAllHeaders();
        int req = r.U16();
        Batch(false, null, () =>
        {
            if (req == 5) BeginTran();
            else if (req == 7 || req == 8)
            {
                r.Chars(r.U8()); // name
                EndTran(req == 7, true);
                if (r.More && (r.U8() & 1) != 0) BeginTran(); // and begin a new one
            }
            else throw new SqlErr(8509, "Transaction manager request " + req + " (distributed transactions, savepoints) is not supported by the SQL Server stand-in.");
        });
    }
}
