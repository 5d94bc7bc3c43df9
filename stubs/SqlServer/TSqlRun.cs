// Stand-in SQL Server for local runs and tests (TDS over SQLite), not the real server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;
using static SqlServerStub.TSql;

namespace SqlServerStub;

/// <summary>Runs T-SQL: statements are interpreted one by one, their expressions translated to SQLite.</summary>
partial class Session
{
    SqliteConnection conn;
    Dictionary<string, object> vars;
    readonly HashSet<string> used = new HashSet<string>();
    long rowcount, tranId;
    int tranCount;
    bool nocount, inRpc;
    string lastSql;

    const string Now = "strftime('%Y-%m-%d %H:%M:%f','now','localtime')";

    /// <summary>Per-connection catalog; sysprocesses and sys_databases are filled when a statement names them.</summary>
    static readonly string[] Meta = {
        "CREATE TEMP TABLE sysprocesses (spid smallint, dbid smallint, login_time datetime, last_batch datetime, status nvarchar, hostname nvarchar, program_name nvarchar, loginame nvarchar)",
        "CREATE TEMP TABLE sys_databases (name nvarchar COLLATE NOCASE, database_id int, create_date datetime, state_desc nvarchar, recovery_model_desc nvarchar)",
        "CREATE TEMP VIEW sysobjects AS SELECT rowid AS id, name, CASE type WHEN 'table' THEN 'U' ELSE 'V' END AS type, CASE type WHEN 'table' THEN 'U' ELSE 'V' END AS xtype FROM main.sqlite_master WHERE type IN ('table','view') AND name NOT LIKE 'sqlite%'",
        "CREATE TEMP VIEW sys_objects AS SELECT id AS object_id, name, type, 1 AS schema_id FROM sysobjects",
        "CREATE TEMP VIEW syscolumns AS SELECT o.id, c.name, c.cid + 1 AS colid FROM sysobjects o, pragma_table_info(o.name) c",
        "CREATE TEMP VIEW sys_columns AS SELECT id AS object_id, name, colid AS column_id FROM syscolumns",
    };

    void OpenDb(string name)
    {
        var file = srv.DbFile(name) ?? throw new SqlErr(911, "Database '" + name + "' does not exist. Make sure that the name is entered correctly.");
        var c = Server.OpenSqlite(file, Meta);
        // The old connection is disposed, so temp (#) tables, which SQLite keeps per connection,
        // vanish when the database changes; SQL Server keeps them for the whole session.
        conn?.Dispose();
        conn = c;
        Db = Path.GetFileNameWithoutExtension(file);
    }

    /// <summary>Runs a request; its response ends with DONE (DONEPROC for an RPC), after an ERROR token when it failed.</summary>
    void Batch(bool rpc, Dictionary<string, object> ps, Action run)
    {
        inRpc = rpc;
        vars = ps ?? new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        bool failed = false;
        // The first error ends the whole request, while SQL Server goes on with the next statement
        // after most statement-level errors.
        try { run(); }
        catch (Exception e) { Error(e); failed = true; }
        if (rpc) { o.U8(0x79); o.I32(0); } // RETURNSTATUS 0
        o.Done(rpc ? 0xFE : 0xFD, failed ? 2 : 0, 0, 0);
    }

    void Error(Exception e)
    {
        var s = e as SqlErr ?? (e is SqliteException ? FromSqlite(e.Message, lastSql) : null);
        if (s == null) Console.Error.WriteLine("SqlServerStub spid " + Spid + ": " + e);
        o.Message(true, s?.Number ?? 50000, 16, s?.Message ?? "SQL Server stand-in internal error: " + e.Message, srv.Name);
    }

    void StmtDone(int cmd, long n) => o.Done(inRpc ? 0xFF : 0xFD, nocount ? 1 : 0x11, cmd, n);

    void RunText(string text) => Exec(Parse(Tokenize(text)));

    void Exec(List<St> l) { foreach (var s in l) Exec(s); }

    void Exec(St s)
    {
        if (s.K == 'b') Exec(s.L);
        else if (s.K == 's') Simple(s.T);
        else if (Convert.ToInt64(Scalar("CASE WHEN " + Sql(s.T) + " THEN 1 ELSE 0 END")) == 1) Exec(s.A);
        else if (s.B != null) Exec(s.B);
    }

    /// <summary>A command with positional arguments @a0, @a1, ...</summary>
    SqliteCommand Raw(string sql, params object[] args)
    {
        var c = conn.CreateCommand();
        c.CommandText = lastSql = sql;
        // Values go through DbVal, so a decimal becomes a double and keeps only about 15
        // significant digits, unlike a SQL Server decimal.
        for (int i = 0; i < args.Length; i++) c.Parameters.Add(new SqliteParameter("@a" + i, DbVal(args[i])));
        return c;
    }

    void Run(string sql, params object[] args) { using (var c = Raw(sql, args)) c.ExecuteNonQuery(); }

    /// <summary>A command for translated text: the variables it names are bound, the catalog tables it names filled.</summary>
    SqliteCommand Cmd(string sql)
    {
        var l = sql.ToLowerInvariant();
        if (l.Contains("sysprocesses"))
        {
            Run("DELETE FROM temp.sysprocesses");
            foreach (var s in srv.Sessions())
                Run("INSERT INTO temp.sysprocesses VALUES (@a0, @a1, @a2, @a3, @a4, @a5, @a6, @a7)", s.Spid, srv.DbId(s.Db), s.LoginTime,
                    s.LastBatch, s.Busy ? "runnable" : "sleeping", s.Host, s.App, s.Login);
        }
        if (l.Contains("databases"))
        {
            Run("DELETE FROM temp.sys_databases");
            foreach (var d in srv.Databases())
                Run("INSERT INTO temp.sys_databases VALUES (@a0, @a1, @a2, 'ONLINE', 'SIMPLE')", d, srv.DbId(d), File.GetCreationTime(srv.DbFile(d)));
        }
        var c = Raw(sql);
        foreach (var v in used)
            c.Parameters.Add(new SqliteParameter(v, DbVal(vars.TryGetValue(v, out var val) ? val : throw Undeclared(v))));
        used.Clear();
        return c;
    }

    static SqlErr Undeclared(string v) => new SqlErr(137, "Must declare the scalar variable \"" + v + "\".");

    object Scalar(string expr)
    {
        using (var c = Cmd("SELECT " + expr))
        {
            var v = c.ExecuteScalar();
            return v is DBNull ? null : v;
        }
    }

    /// <summary>SQLite keeps datetimes and GUIDs as sortable text, bits as 0/1.</summary>
    static object DbVal(object v) =>
        v == null ? DBNull.Value : v is DateTime d ? d.ToString(Tds.DateFmt) : v is Guid g ? g.ToString().ToUpperInvariant()
        : v is bool b ? (b ? 1L : 0L) : v is decimal m ? (double)m : v is TimeSpan ts ? ts.ToString() : v;

    static object Get(SqliteDataReader r, int k)
    {
        try { return r.IsDBNull(k) ? null : r.GetValue(k); }
        catch (Exception) { return null; }
    }

    // ---- statements ----

    void Simple(List<Tok> t)
    {
        used.Clear();
        switch (t[0].K == 'w' ? t[0].U : "")
        {
            case "SELECT": Select(t); return;
            case "INSERT": case "UPDATE": case "DELETE": Dml(t); return;
            case "CREATE": Create(t); return;
            case "ALTER": Alter(t); return;
            case "DROP": Drop(t); return;
            case "USE": Use(t[1].S); return;
            case "SET":
                if (t[1].K == 'v') vars[t[1].S] = vars.ContainsKey(t[1].S) ? Scalar(Sql(t.Skip(3))) : throw Undeclared(t[1].S);
                else if (t[1].Is("NOCOUNT")) nocount = t[2].Is("ON");
                return; // other SET options change nothing here
            case "DECLARE":
                foreach (var it in Split(t, 1, t.Count))
                {
                    int eq = it.FindIndex(x => x.P("="));
                    // The declared type is not applied: DECLARE @i int = 2.7 holds 2.7 here, where
                    // SQL Server converts it to 2.
                    vars[it[0].S] = eq > 0 ? Scalar(Sql(it.Skip(eq + 1))) : null;
                }
                return;
            case "PRINT": o.Message(false, 0, 0, Convert.ToString(Scalar(Sql(t.Skip(1)))), srv.Name); return;
            case "BEGIN": BeginTran(); return;
            case "COMMIT": EndTran(true, false); return;
            case "ROLLBACK": EndTran(false, false); return;
        }
        throw new SqlErr(50000, "Statement not supported by the SQL Server stand-in: " + Emit(t.Take(6)) + (t.Count > 6 ? " ..." : ""));
    }

    void Select(List<Tok> t)
    {
        var items = Items(t, 1, out int end);
        if (t.Count > 2 && t[1].K == 'v' && !t[1].S.StartsWith("@@") && t[2].P("=")) // SELECT @v = expr, ...
        {
            var sel = new List<Tok> { t[0] };
            foreach (var it in items)
            {
                if (!vars.ContainsKey(it[0].S)) throw Undeclared(it[0].S);
                if (sel.Count > 1) sel.Add(Comma);
                sel.AddRange(it.Skip(2));
            }
            using (var c = Cmd(Sql(sel.Concat(t.Skip(end)))))
            using (var r = c.ExecuteReader())
                while (r.Read())
                    for (int k = 0; k < items.Count; k++) vars[items[k][0].S] = Get(r, k);
            return;
        }
        using (var c = Cmd(Sql(t)))
        using (var r = c.ExecuteReader())
        {
            var cols = new Col[r.FieldCount];
            for (int k = 0; k < cols.Length; k++)
            {
                string src = r.GetDataTypeName(k) ?? "", decl = (k < items.Count ? ItemType(items[k]) : null) ?? src, name = r.GetName(k);
                var ps = decl.Split('(', ',', ')');
                // unnamed expressions have no name, as on the real server
                bool unnamed = src == "" && (!char.IsLetter(name[0]) || name.Any(ch => !char.IsLetterOrDigit(ch) && ch != '_'));
                cols[k] = new Col { Name = unnamed ? "" : name, K = Tds.KindOf(decl) };
                if (cols[k].K == 'd' && ps.Length > 2 && ps[2] != "") { cols[k].Prec = byte.Parse(ps[1]); cols[k].Scale = byte.Parse(ps[2]); }
                else if (decl.Contains("money")) { cols[k].Prec = 19; cols[k].Scale = 4; }
            }
            var rows = new List<object[]>();
            while (r.Read())
            {
                var a = new object[cols.Length];
                for (int k = 0; k < a.Length; k++) a[k] = Get(r, k);
                rows.Add(a);
            }
            SendRows(cols, rows);
        }
    }

    /// <summary>The T-SQL type of a select item SQLite does not know: SCOPE_IDENTITY() is numeric(38,0), CAST and CONVERT give their type.</summary>
    static string ItemType(List<Tok> it)
    {
        int close = it.Count > 1 && it[1].P("(") ? Close(it, 1) : -1;
        if (close < 0 && !it[0].Is("@@IDENTITY") || it.Count - close > 3) return null;
        return it[0].Is("CAST") ? it[it.FindLastIndex(close, x => x.Is("AS")) + 1].S : it[0].Is("CONVERT") ? it[2].S
            : it[0].Is("SCOPE_IDENTITY") || it[0].S.Equals("@@IDENTITY", StringComparison.OrdinalIgnoreCase) ? "numeric(38,0)" : null;
    }

    /// <summary>Column kinds without a declared type come from the values; ints widen to what they hold.</summary>
    void SendRows(Col[] cols, List<object[]> rows)
    {
        const string ints = "yhil", nums = "yhilfd";
        for (int k = 0; k < cols.Length; k++)
        {
            var c = cols[k];
            if (c.K == '\0')
                foreach (var row in rows)
                {
                    char v = Tds.KindOf(row[k]);
                    if (v == '\0' || v == c.K) continue;
                    c.K = c.K == '\0' ? v : ints.IndexOf(c.K) >= 0 && ints.IndexOf(v) >= 0 ? ints[Math.Max(ints.IndexOf(c.K), ints.IndexOf(v))]
                        : nums.IndexOf(c.K) >= 0 && nums.IndexOf(v) >= 0 ? 'f' : 's';
                }
            if (c.K == '\0') c.K = 'i';
            foreach (var row in rows)
            {
                row[k] = Tds.Norm(row[k], c.K);
                if (row[k] is long l && (c.K == 'y' && (l < 0 || l > 255) || c.K == 'h' && l != (short)l || c.K == 'i' && l != (int)l)) c.K = 'l';
                c.Long |= row[k] is string s && s.Length > 4000 || row[k] is byte[] b && b.Length > 8000;
            }
        }
        o.ColMeta(cols);
        foreach (var row in rows) o.Row(cols, row);
        StmtDone(0xC1, rows.Count);
    }

    void Dml(List<Tok> t)
    {
        var a = new List<Tok>(t);
        string w = a[0].U;
        if (w != "UPDATE" && !a[1].Is(w == "INSERT" ? "INTO" : "FROM")) a.Insert(1, W(w == "INSERT" ? "INTO" : "FROM"));
        int ti = w == "UPDATE" ? 1 : 2;
        ViewToTable(a, ti, w);
        // Only INSERT, UPDATE and DELETE set rowcount, so @@ROWCOUNT after a SELECT still shows
        // the last DML count, where SQL Server gives the rows the SELECT returned.
        using (var c = Cmd(Sql(a))) rowcount = c.ExecuteNonQuery();
        StmtDone(w == "INSERT" ? 0xC3 : w == "DELETE" ? 0xC4 : 0xC5, rowcount);
    }

    /// <summary>INSERT/UPDATE/DELETE on a single-table view go to its table: view column names become table column names
    /// and, for UPDATE/DELETE, the view's WHERE is added.</summary>
    void ViewToTable(List<Tok> a, int ti, string w)
    {
        int e = ChainEnd(a, ti);
        string view = a[e - 1].S, text;
        using (var c = Raw("SELECT sql FROM sqlite_master WHERE type = 'view' AND name = @a0 COLLATE NOCASE", view)) text = c.ExecuteScalar() as string;
        if (text == null) return;
        var v = Tokenize(text);
        var items = Items(v, v.FindIndex(x => x.Is("SELECT")) + 1, out int f);
        int te = f + 1 < v.Count && v[f].Is("FROM") ? ChainEnd(v, f + 1) : -1, wi = Find(v, Math.Max(te, 0), "WHERE"), we = wi < 0 ? v.Count : wi;
        // Any join or second table in the view fails here, where SQL Server lets a statement
        // change a multi-table view as long as it touches one base table.
        if (te < 0 || we - te > 2 || v.Skip(te).Take(we - te).Any(x => !x.Name || x.Is("JOIN")))
            throw new SqlErr(4405, "View or function '" + view + "' is not updatable because the modification affects multiple base tables.");
        var map = new Dictionary<string, Tok>(StringComparer.OrdinalIgnoreCase);
        foreach (var it in items.Where(x => x[0].Name))
        {
            int ce = ChainEnd(it, 0);
            if (ce == it.Count || it.Count - ce <= 2 && it.Last().Name) map[it.Last().S] = it[ce - 1];
        }
        a.RemoveRange(ti, e - ti);
        a.Insert(ti, new Tok('q', v[te - 1].S));
        for (int j = ti + 1; j < a.Count; j++)
        {
            if (j + 2 < a.Count && a[j].Name && a[j + 1].P(".") && a[j].S.Equals(view, StringComparison.OrdinalIgnoreCase)) a.RemoveRange(j, 2);
            if (a[j].Name && !a[j - 1].P(".") && !(a[j].K == 'w' && j + 1 < a.Count && a[j + 1].P("(")) && map.TryGetValue(a[j].S, out var col)) a[j] = col;
        }
        if (wi < 0 || w == "INSERT") return;
        var cond = v.Skip(wi + 1).ToList();
        for (int j = 0; j + 2 < cond.Count; j++)
            if (cond[j].Name && cond[j + 1].P(".") && cond[j + 2].Name) cond.RemoveRange(j, 2);
        int aw = Find(a, ti, "WHERE");
        if (aw < 0) { a.Add(W("WHERE")); a.AddRange(cond); return; }
        a.Add(new Tok('p', ")"));
        a.InsertRange(aw + 1, new[] { new Tok('p', "(") }.Concat(cond).Concat(new[] { new Tok('p', ")"), W("AND"), new Tok('p', "(") }));
    }

    void Create(List<Tok> t)
    {
        int i = 1;
        for (; t[i].Is("UNIQUE") || t[i].Is("CLUSTERED") || t[i].Is("NONCLUSTERED"); i++) { } // CREATE INDEX: nothing to do
        string what = t[i].U, name = t[ChainEnd(t, i + 1) - 1].S;
        if (what == "DATABASE")
        {
            if (srv.DbFile(name) != null) throw new SqlErr(1801, "Database '" + name + "' already exists. Choose a different database name.");
            srv.CreateDb(name);
        }
        else if (what == "TABLE") CreateTable(t, i + 1);
        else if (what == "VIEW") Run("CREATE VIEW " + Q(name) + " AS " + Sql(t.Skip(Find(t, i, "AS") + 1)));
        else if (what != "INDEX") throw new SqlErr(50000, "CREATE " + what + " is not supported by the SQL Server stand-in.");
    }

    /// <summary>CREATE TABLE: an IDENTITY column becomes INTEGER PRIMARY KEY AUTOINCREMENT (another primary key then becomes
    /// UNIQUE); FOREIGN KEY and CHECK constraints are dropped.</summary>
    void CreateTable(List<Tok> t, int i)
    {
        int e = ChainEnd(t, i);
        string name = t[e - 1].S, pk = null, idCol = null;
        long seed = 1;
        List<string> defs = new List<string>(), keys = new List<string>();
        foreach (var it in Split(t, e + 1, Close(t, e)))
        {
            int k = it[0].Is("CONSTRAINT") ? 2 : 0;
            if (it[k].Is("PRIMARY")) pk = ColumnList(it, k);
            else if (it[k].Is("UNIQUE")) keys.Add("UNIQUE (" + ColumnList(it, k) + ")");
            else if (!it[k].Is("FOREIGN") && !it[k].Is("CHECK") && !it[k].Is("INDEX"))
            {
                defs.Add(Column(it, true, out bool id, out bool isPk, out _, ref seed));
                if (id) idCol = Q(it[0].S);
                if (isPk) pk = Q(it[0].S);
            }
        }
        if (pk != null && !pk.Equals(idCol, StringComparison.OrdinalIgnoreCase)) keys.Add((idCol == null ? "PRIMARY KEY (" : "UNIQUE (") + pk + ")");
        Run("CREATE " + (name.StartsWith("#") ? "TEMP " : "") + "TABLE " + Q(name) + " (" + string.Join(", ", defs.Concat(keys)) + ")");
        if (idCol != null && seed != 1) Run("INSERT INTO sqlite_sequence (name, seq) VALUES (@a0, @a1)", name, seed - 1);
    }

    static string ColumnList(List<Tok> it, int k) =>
        string.Join(", ", it.Skip(it.FindIndex(k, x => x.P("(")) + 1).TakeWhile(x => !x.P(")")).Where(x => x.Name && !x.Is("ASC") && !x.Is("DESC")).Select(x => Q(x.S)));

    /// <summary>A SQLite column from a T-SQL one. The declared type keeps the T-SQL type name (decimal with precision) so results
    /// get their T-SQL types back; text and uniqueidentifier compare case-insensitively as under a CI collation.</summary>
    string Column(List<Tok> it, bool inCreate, out bool identity, out bool isPk, out string def, ref long seed)
    {
        identity = isPk = false;
        bool notNull = false, unique = false;
        string type = it.Count > 1 && it[1].Name ? it[1].S.ToLowerInvariant() : "";
        def = null;
        int k = type == "" ? 1 : 2;
        if (k < it.Count && it[k].P("("))
        {
            int c = Close(it, k);
            if (type == "decimal" || type == "numeric") type += "(" + string.Join(",", it.Skip(k + 1).Take(c - k - 1).Where(x => x.K == 'n').Select(x => x.S)) + ")";
            k = c + 1;
        }
        for (; k < it.Count; k++)
        {
            var m = it[k];
            bool paren = k + 1 < it.Count && it[k + 1].P("(");
            // Only the seed is read; an increment such as IDENTITY(1,10) is ignored and values
            // step by 1, as AUTOINCREMENT does.
            if (m.Is("IDENTITY")) { identity = true; if (paren) { seed = long.Parse(it[k + 2].S); k = Close(it, k + 1); } }
            else if (m.Is("NOT") && it[k + 1].Is("NULL")) { notNull = true; k++; }
            else if (m.Is("DEFAULT"))
            {
                int end = paren ? Close(it, k + 1) : it[k + 1].P("-") ? k + 2 : k + 2 < it.Count && it[k + 2].P("(") ? Close(it, k + 2) : k + 1;
                def = Sql(it.GetRange(k + 1, end - k));
                k = end;
            }
            else if (m.Is("PRIMARY")) isPk = true;
            else if (m.Is("UNIQUE")) unique = true;
            else if (m.Is("CONSTRAINT") || m.Is("COLLATE")) k++;
            else if (m.Is("CHECK")) k = Close(it, k + 1); // REFERENCES ... and the rest: ignored
        }
        var d = Q(it[0].S) + " " + (identity && inCreate ? "INTEGER PRIMARY KEY AUTOINCREMENT" : type);
        if (notNull && !identity && (inCreate || def != null)) d += " NOT NULL";
        if (def != null) d += " DEFAULT (" + def + ")";
        if (unique) d += " UNIQUE";
        // SQLite's NOCASE folds only ASCII letters, so 'Ą' and 'ą' stay different, unlike a
        // case-insensitive SQL Server collation.
        return d + (Tds.KindOf(type) == 's' || type == "uniqueidentifier" ? " COLLATE NOCASE" : "");
    }

    void Alter(List<Tok> t)
    {
        string what = t[1].U;
        if (what == "DATABASE") // recovery model and other options: nothing to do
        {
            if (srv.DbFile(t[2].S) == null) throw new SqlErr(5011, "Database '" + t[2].S + "' does not exist.");
            return;
        }
        if (what != "TABLE") throw new SqlErr(50000, "ALTER " + what + " is not supported by the SQL Server stand-in.");
        int e = ChainEnd(t, 2);
        string table = "ALTER TABLE " + Q(t[e - 1].S);
        if (t[e].Is("ADD"))
            foreach (var it in Split(t, e + (t[e + 1].Is("COLUMN") ? 2 : 1), t.Count))
            {
                if (new[] { "CONSTRAINT", "PRIMARY", "FOREIGN", "UNIQUE", "CHECK", "DEFAULT", "INDEX" }.Any(it[0].Is)) continue;
                long seed = 1;
                var d = Column(it, false, out _, out _, out var def, ref seed);
                try { Run(table + " ADD COLUMN " + d); }
                catch (SqliteException) when (def != null) // SQLite adds columns with constant defaults only: fill the column instead
                {
                    Run(table + " ADD COLUMN " + d.Replace(" DEFAULT (" + def + ")", "").Replace(" NOT NULL", ""));
                    Run("UPDATE " + Q(t[e - 1].S) + " SET " + Q(it[0].S) + " = " + def);
                }
            }
        // ALTER COLUMN, DROP ..., [NO]CHECK: nothing to do (SQLite columns take any value)
    }

    void Drop(List<Tok> t)
    {
        string what = t[1].U;
        bool ifExists = t[2].Is("IF");
        if (what == "TABLE" || what == "VIEW")
            foreach (var it in Split(t, ifExists ? 4 : 2, t.Count)) Run("DROP " + what + (ifExists ? " IF EXISTS " : " ") + Q(it[ChainEnd(it, 0) - 1].S));
        else if (what != "INDEX") throw new SqlErr(50000, "DROP " + what + " is not supported by the SQL Server stand-in.");
    }

    void Use(string name)
    {
        if (tranCount > 0) throw new SqlErr(226, "USE statement not allowed within multi-statement transaction.");
        string old = Db;
        OpenDb(name);
        o.EnvChange(1, Db, old);
        o.Message(false, 5701, 0, "Changed database context to '" + Db + "'.", srv.Name);
    }

    /// <summary>BEGIN TRAN (T-SQL or transaction manager request); SQLite's write lock is taken at once.</summary>
    void BeginTran()
    {
        if (tranCount > 0) { tranCount++; return; }
        Run("BEGIN IMMEDIATE");
        tranCount = 1;
        o.EnvChange(8, BitConverter.GetBytes(++tranId), new byte[0]);
    }

    void EndTran(bool commit, bool all)
    {
        if (tranCount == 0) throw new SqlErr(commit ? 3902 : 3903, "The " + (commit ? "COMMIT" : "ROLLBACK") + " TRANSACTION request has no corresponding BEGIN TRANSACTION.");
        if (commit && !all && --tranCount > 0) return;
        tranCount = 0;
        Run(commit ? "COMMIT" : "ROLLBACK");
        o.EnvChange(commit ? 9 : 10, new byte[0], BitConverter.GetBytes(tranId));
    }

    // ---- expressions ----

    string Sql(IEnumerable<Tok> t) => Emit(X(t.ToList()));

    static readonly HashSet<string> Hints = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
        "NOLOCK", "READUNCOMMITTED", "HOLDLOCK", "UPDLOCK", "XLOCK", "ROWLOCK", "PAGLOCK", "TABLOCK", "TABLOCKX", "READPAST", "INDEX" };

    /// <summary>Translates T-SQL tokens to SQLite ones: names, table hints, TOP, variables, functions.</summary>
    List<Tok> X(List<Tok> a)
    {
        var o = new List<Tok>();
        List<Tok> limit = null;
        for (int i = 0; i < a.Count; i++)
        {
            var t = a[i];
            bool call = i + 1 < a.Count && a[i + 1].P("("), hint = i + 2 < a.Count && call && Hints.Contains(a[i + 2].S);
            if (t.P("("))
            {
                int j = Close(a, i);
                if (i > 0 && a[i - 1].Name && Hints.Contains(a[i + 1].S)) { if (a[i - 1].Is("WITH")) o.RemoveAt(o.Count - 1); }
                else { o.Add(t); o.AddRange(X(a.GetRange(i + 1, j - i - 1))); o.Add(a[j]); }
                i = j;
            }
            else if (t.Is("TOP"))
            {
                int j = call ? Close(a, i + 1) : i + 1;
                limit = X(a.GetRange(i + 1, j - i));
                i = j;
            }
            else if (t.Is("COLLATE")) i++;
            else if (t.K == 'v') o.Add(Var(t.S));
            else if (t.P("+") && (o.Count > 0 && o[o.Count - 1].K == 's' || i + 1 < a.Count && a[i + 1].K == 's')) o.Add(new Tok('p', "||"));
            else if (t.K == 'w' && call && !hint)
            {
                int j = Close(a, i + 1);
                var f = Func(t.S.ToLowerInvariant(), a.GetRange(i + 2, j - i - 2));
                if (f != null) o.Add(R(f));
                else { o.Add(t); o.AddRange(X(a.GetRange(i + 1, j - i))); }
                i = j;
            }
            else if (t.Name)
            {
                int e = ChainEnd(a, i);
                o.AddRange(Chain(a, i, e));
                i = e - 1;
            }
            else o.Add(t);
        }
        if (limit != null) { o.Add(W("LIMIT")); o.AddRange(limit); }
        return o;
    }

    Tok Var(string s)
    {
        if (!s.StartsWith("@@")) { used.Add(s.ToLowerInvariant()); return new Tok('v', s.ToLowerInvariant()); }
        switch (s.Substring(2).ToLowerInvariant())
        {
            // @@IDENTITY and SCOPE_IDENTITY() both give SQLite's last inserted rowid, which any
            // insert sets, also into a table without an identity column, and scope is not told
            // apart.
            case "identity": return R("last_insert_rowid()");
            case "rowcount": return R(rowcount.ToString());
            case "version": return new Tok('s', "Microsoft SQL Server 2019 (RTM) - 15.0.2000.5 (X64) Express Edition (64-bit) - SQL Server stand-in (TDS over SQLite)");
            case "trancount": return R(tranCount.ToString());
            case "spid": return R(Spid.ToString());
            // Any other @@ name gives NULL here, e.g. @@ERROR, which SQL Server gives as an error
            // number.
            default: return R("NULL");
        }
    }

    /// <summary>SQLite text for a T-SQL function call, null when SQLite has the function under the same name.</summary>
    string Func(string name, List<Tok> inner)
    {
        var raw = Split(inner, 0, inner.Count);
        var a = raw.Select(x => Emit(X(x))).ToArray();
        string lit = raw.Count > 0 && raw[0].Count == 1 && raw[0][0].K == 's' ? raw[0][0].S : null;
        string s(string v) => Emit(new[] { new Tok('s', v) });
        switch (name)
        {
            case "getdate": case "sysdatetime": return Now;
            case "isnull": return "ifnull(" + string.Join(", ", a) + ")";
            case "len": return "length(rtrim(" + a[0] + "))";
            case "newid": return "(hex(randomblob(4))||'-'||hex(randomblob(2))||'-4'||substr(hex(randomblob(2)),2)||'-'||substr('89AB',1+abs(random())%4,1)||substr(hex(randomblob(2)),2)||'-'||hex(randomblob(6)))";
            case "scope_identity": return "last_insert_rowid()";
            // Only tables and views are found and a schema prefix is dropped, so OBJECT_ID of a
            // procedure or constraint gives NULL here.
            case "object_id": return "(SELECT rowid FROM main.sqlite_master WHERE type IN ('table','view') AND name = " + (lit != null ? s(LastName(lit)) : a[0]) + " COLLATE NOCASE)";
            case "db_name": return s(Db);
            case "host_name": return s(Host);
            case "serverproperty":
                var p = (lit ?? "").ToLowerInvariant();
                // Only ProductVersion and Edition are answered; every other property, e.g.
                // ProductLevel, gives NULL here.
                return p == "productversion" ? s("15.0.2000.5") : p == "edition" ? s("Express Edition (64-bit)") : "NULL";
            case "dateadd":
            {
                string u = Unit(raw[0]), n = "(" + a[1] + ")";
                if (u == "week") { u = "day"; n += "*7"; }
                return "strftime('%Y-%m-%d %H:%M:%f', " + a[2] + ", " + n + "||' " + u + "s')";
            }
            case "datediff": // counts boundaries crossed, as T-SQL does
            {
                string u = Unit(raw[0]), y = "(strftime('%Y'," + a[2] + ")-strftime('%Y'," + a[1] + "))";
                if (u == "year") return y;
                if (u == "month") return "(" + y + "*12+strftime('%m'," + a[2] + ")-strftime('%m'," + a[1] + "))";
                string f = u == "hour" ? "%Y-%m-%d %H:00" : u == "minute" ? "%Y-%m-%d %H:%M" : u == "second" ? "%Y-%m-%d %H:%M:%S" : "%Y-%m-%d";
                // For week the day difference is divided by 7 and rounded, not a count of Sunday
                // boundaries: Saturday to the next Sunday gives round(1/7) = 0 here but 1 on SQL
                // Server.
                string mul = u == "hour" ? "24" : u == "minute" ? "1440" : u == "second" ? "86400" : u == "week" ? "1/7.0" : "1";
                return "CAST(round((julianday(strftime('" + f + "'," + a[2] + "))-julianday(strftime('" + f + "'," + a[1] + ")))*" + mul + ") AS INTEGER)";
            }
            case "cast":
                int at = inner.FindLastIndex(x => x.Is("AS"));
                return CastTo(Sql(inner.Take(at)), inner[at + 1].S);
            // The style argument is ignored, so a date converted with a style keeps its stored
            // text form.
            case "convert": return CastTo(a[1], raw[0][0].S);
            default: return null;
        }
    }

    static readonly Dictionary<string, string> Units = ("yy:year yyyy:year year:year mm:month m:month month:month dd:day d:day day:day wk:week ww:week "
        + "week:week hh:hour hour:hour mi:minute n:minute minute:minute ss:second s:second second:second").Split(' ')
        .ToDictionary(p => p.Split(':')[0], p => p.Split(':')[1], StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Only the units in Units are known; quarter, dayofyear, weekday or millisecond fail with 155
    /// here, though SQL Server accepts them.
    /// </summary>
    static string Unit(List<Tok> arg) =>
        Units.TryGetValue(arg[0].S, out var u) ? u : throw new SqlErr(155, "'" + arg[0].S + "' is not a recognized datepart option.");

    static string CastTo(string x, string type)
    {
        switch (Tds.KindOf(type))
        {
            // A bit cast keeps the integer, so CAST(5 AS bit) gives 5 here, where SQL Server gives
            // 1.
            case 'y': case 'h': case 'i': case 'l': case 'b': return "CAST(" + x + " AS INTEGER)";
            case 'f': return "CAST(" + x + " AS REAL)";
            // Precision and scale are not applied: CAST(1.239 AS decimal(5,2)) stays 1.239 here,
            // where SQL Server rounds to 1.24.
            case 'd': return "CAST(" + x + " AS NUMERIC)";
            case 's': return "CAST(" + x + " AS TEXT)";
            case 'x': return "CAST(" + x + " AS BLOB)";
            case 'g': return "upper(" + x + ")";
            case 't': return "strftime('%Y-%m-%d %H:%M:%f', " + x + ")";
            default: return x;
        }
    }
}
