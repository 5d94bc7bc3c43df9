// Stand-in SQL Server for local runs and tests (TDS over SQLite), not the real server.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStub;

/// <summary>A token: K is w word, q [quoted] name, s string, n number, x hex, v @variable, p punctuation, r raw SQLite text.</summary>
class Tok
{
    public readonly char K;
    public readonly string S;
    public Tok(char k, string s) { K = k; S = s; }
    public bool Is(string w) => K == 'w' && string.Equals(S, w, StringComparison.OrdinalIgnoreCase);
    public bool P(string p) => K == 'p' && S == p;
    public bool Name => K == 'w' || K == 'q';
    public string U => S.ToUpperInvariant();
}

/// <summary>A statement: K is s simple (T), i IF T A [ELSE B], b BEGIN L END.</summary>
class St
{
    public char K;
    public List<Tok> T;
    public St A, B;
    public List<St> L;
}

/// <summary>T-SQL text: tokens, statements, and SQLite text from tokens.</summary>
static class TSql
{
    public static Tok W(string s) => new Tok('w', s);
    public static Tok R(string s) => new Tok('r', s);
    public static readonly Tok Comma = new Tok('p', ",");

    static char At(string s, int i) => i < s.Length ? s[i] : '\0';

    public static List<Tok> Tokenize(string s)
    {
        var r = new List<Tok>();
        for (int i = 0, n = s.Length; i < n;)
        {
            char c = s[i];
            int st = i;
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && At(s, i + 1) == '-') { while (i < n && s[i] != '\n') i++; continue; }
            if (c == '/' && At(s, i + 1) == '*') { int e = s.IndexOf("*/", i + 2, StringComparison.Ordinal); i = e < 0 ? n : e + 2; continue; }
            // N'...' gives the same string token as '...', so this stub keeps no difference
            // between nvarchar and varchar literals, unlike SQL Server.
            if ((c == 'N' || c == 'n') && At(s, i + 1) == '\'') c = s[++i];
            // Double-quoted text always becomes a name, as in SQL Server with QUOTED_IDENTIFIER
            // ON. With QUOTED_IDENTIFIER OFF, SQL Server reads it as a string literal, but no such
            // setting is honoured here.
            if (c == '\'' || c == '[' || c == '"')
            {
                char end = c == '[' ? ']' : c;
                var sb = new StringBuilder();
                for (i++; ; sb.Append(s[i++]))
                {
                    if (i >= n) throw new SqlErr(105, "Unclosed quotation mark after the character string '" + sb + "'.");
                    if (s[i] != end) continue;
                    if (At(s, i + 1) != end) break;
                    i++;
                }
                i++;
                r.Add(new Tok(c == '\'' ? 's' : 'q', sb.ToString()));
            }
            else if (c == '0' && (At(s, i + 1) == 'x' || At(s, i + 1) == 'X'))
            {
                for (i += 2; i < n && Uri.IsHexDigit(s[i]);) i++;
                r.Add(new Tok('x', s.Substring(st + 2, i - st - 2)));
            }
            else if (char.IsDigit(c) || c == '.' && char.IsDigit(At(s, i + 1)))
            {
                while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                r.Add(new Tok('n', s.Substring(st, i - st)));
            }
            else if (char.IsLetter(c) || c == '_' || c == '#' || c == '@')
            {
                for (i++; i < n && (char.IsLetterOrDigit(s[i]) || "_#@$".IndexOf(s[i]) >= 0);) i++;
                r.Add(new Tok(c == '@' ? 'v' : 'w', s.Substring(st, i - st)));
            }
            else
            {
                string two = i + 1 < n ? s.Substring(i, 2) : "";
                bool op2 = two == "<>" || two == "!=" || two == ">=" || two == "<=" || two == "!<" || two == "!>" || two == "||";
                r.Add(new Tok('p', op2 ? two : c.ToString()));
                i += op2 ? 2 : 1;
            }
        }
        return r;
    }

    public static string Emit(IEnumerable<Tok> ts)
    {
        var sb = new StringBuilder();
        Tok prev = null;
        foreach (var t in ts)
        {
            if (prev != null && !t.P(".") && !prev.P(".")) sb.Append(' ');
            sb.Append(t.K == 's' ? "'" + t.S.Replace("'", "''") + "'"
                : t.K == 'q' ? "\"" + t.S.Replace("\"", "\"\"") + "\""
                : t.K == 'x' ? "X'" + (t.S.Length % 2 == 1 ? "0" : "") + t.S + "'" : t.S);
            prev = t;
        }
        return sb.ToString();
    }

    public static string Q(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";

    /// <summary>Index of the parenthesis closing the one at i.</summary>
    public static int Close(List<Tok> a, int i)
    {
        for (int d = 0; i < a.Count; i++)
            if (a[i].P("(")) d++;
            else if (a[i].P(")") && --d == 0) return i;
        throw new SqlErr(102, "Incorrect syntax: missing ')'.");
    }

    /// <summary>Splits a[from..to) at commas outside parentheses.</summary>
    public static List<List<Tok>> Split(List<Tok> a, int from, int to)
    {
        var r = new List<List<Tok>> { new List<Tok>() };
        for (int i = from, d = 0; i < to; i++)
        {
            if (a[i].P("(")) d++;
            if (a[i].P(")")) d--;
            if (d == 0 && a[i].P(",")) r.Add(new List<Tok>());
            else r[r.Count - 1].Add(a[i]);
        }
        if (r.Count == 1 && r[0].Count == 0) r.Clear();
        return r;
    }

    /// <summary>Index of the first word w outside parentheses at or after from, -1 when none.</summary>
    public static int Find(List<Tok> a, int from, params string[] w)
    {
        for (int i = from, d = 0; i < a.Count; i++)
        {
            if (a[i].P("(")) d++;
            else if (a[i].P(")")) d--;
            else if (d == 0 && w.Any(a[i].Is)) return i;
        }
        return -1;
    }

    /// <summary>Select list items from 'from' up to FROM (or the end); end = where they stop.</summary>
    public static List<List<Tok>> Items(List<Tok> a, int from, out int end)
    {
        end = Find(a, from, "FROM", "WHERE", "ORDER", "GROUP", "UNION", "INTO", "HAVING");
        if (end < 0) end = a.Count;
        return Split(a, from, end);
    }

    /// <summary>End of a dotted name starting at i: a, a.b, a.b.c, a..c, a.*</summary>
    public static int ChainEnd(List<Tok> a, int i)
    {
        int e = i + 1;
        while (e + 1 < a.Count && a[e].P("."))
            if (a[e + 1].P(".")) e++;
            else if (a[e + 1].Name || a[e + 1].P("*")) e += 2;
            else break;
        return e;
    }

    /// <summary>A dotted name without database and dbo parts; sys.x becomes the stand-in's sys_x view (sys.sysx: sysx).</summary>
    public static List<Tok> Chain(List<Tok> a, int i, int e)
    {
        var parts = new List<Tok>();
        int cut = 0;
        for (int k = i; k < e; k++)
        {
            if (a[k].P(".")) { if (a[k + 1].P(".")) cut = parts.Count; continue; }
            if (a[k].Name && a[k].S.Equals("dbo", StringComparison.OrdinalIgnoreCase)) cut = parts.Count + 1;
            if (a[k].Name && IsSys(a[k]) && k + 2 < e) cut = parts.Count;
            parts.Add(a[k]);
        }
        parts = parts.Skip(cut).ToList();
        if (parts.Count == 0) return a.GetRange(i, e - i);
        if (parts.Count > 1 && IsSys(parts[0]))
        {
            string n = parts[0].S + "_" + parts[1].S;
            if (n.StartsWith("sys_sys", StringComparison.OrdinalIgnoreCase)) n = n.Substring(4);
            parts.RemoveAt(0);
            parts[0] = W(n);
        }
        var r = new List<Tok>();
        foreach (var p in parts) { if (r.Count > 0) r.Add(new Tok('p', ".")); r.Add(p); }
        return r;
    }

    static bool IsSys(Tok t) => t.S.Equals("sys", StringComparison.OrdinalIgnoreCase);

    /// <summary>Last part of a dotted name, without brackets.</summary>
    public static string LastName(string s) => s.Split('.').Last().Trim('[', ']', '"', ' ');

    static readonly HashSet<string> Starters = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
        "SELECT", "INSERT", "UPDATE", "DELETE", "CREATE", "ALTER", "DROP", "USE", "SET", "DECLARE", "PRINT", "IF", "BEGIN",
        "EXEC", "EXECUTE", "TRUNCATE", "COMMIT", "ROLLBACK", "RETURN", "WHILE", "RAISERROR", "MERGE", "GRANT", "SAVE" };

    public static List<St> Parse(List<Tok> tokens) => new Parser { tk = tokens }.List(false);

    class Parser
    {
        public List<Tok> tk;
        int p;

        public List<St> List(bool block)
        {
            var l = new List<St>();
            while (true)
            {
                while (p < tk.Count && tk[p].P(";")) p++;
                if (p >= tk.Count)
                {
                    if (block) throw new SqlErr(102, "Incorrect syntax near the end of the batch: BEGIN without END.");
                    return l;
                }
                if (tk[p].Is("END"))
                {
                    if (!block) throw new SqlErr(156, "Incorrect syntax near the keyword 'END'.");
                    p++;
                    return l;
                }
                l.Add(One());
            }
        }

        St One()
        {
            if (p >= tk.Count) throw new SqlErr(102, "Incorrect syntax near the end of the batch.");
            var t = tk[p];
            if (t.Is("IF"))
            {
                p++;
                var s = new St { K = 'i', T = Collect() };
                s.A = One();
                int q = p;
                while (q < tk.Count && tk[q].P(";")) q++;
                if (q < tk.Count && tk[q].Is("ELSE")) { p = q + 1; s.B = One(); }
                return s;
            }
            if (t.Is("BEGIN") && !(p + 1 < tk.Count && (tk[p + 1].Is("TRAN") || tk[p + 1].Is("TRANSACTION") || tk[p + 1].Is("DISTRIBUTED"))))
            {
                p++;
                return new St { K = 'b', L = List(true) };
            }
            if (t.Is("ELSE")) throw new SqlErr(156, "Incorrect syntax near the keyword 'ELSE'.");
            return new St { K = 's', T = Collect() };
        }

        /// <summary>Tokens up to the end of a statement (or of an IF condition): ';', END/ELSE outside CASE, or the next statement's keyword.</summary>
        List<Tok> Collect()
        {
            int st = p, depth = 0, cases = 0;
            bool values = false, set = false;
            for (; p < tk.Count; p++)
            {
                var t = tk[p];
                if (t.P("(")) depth++;
                else if (t.P(")")) depth--;
                else if (depth > 0) continue;
                else if (t.P(";")) break;
                else if (t.Is("CASE")) cases++;
                else if (t.Is("END")) { if (cases-- == 0) break; }
                else if (cases > 0) continue;
                else if (t.Is("ELSE")) break;
                else if (t.Is("VALUES")) values = true;
                else if (p > st && Starts(st, values, ref set)) break;
            }
            if (p == st) throw new SqlErr(102, "Incorrect syntax near '" + (p < tk.Count ? tk[p].S : "end of batch") + "'.");
            return tk.GetRange(st, p - st);
        }

        bool Starts(int st, bool values, ref bool set)
        {
            var t = tk[p];
            if (t.K != 'w' || !Starters.Contains(t.S)) return false;
            var prev = tk[p - 1];
            string f = tk[st].U, w = t.U, second = st + 1 < tk.Count ? tk[st + 1].U : "";
            if (new[] { "ON", "UNION", "ALL", "EXCEPT", "INTERSECT", "TABLE", "VIEW", "INDEX", "FOR" }.Any(prev.Is)) return false;
            if ((f == "CREATE" || f == "ALTER") && (second == "VIEW" || second == "PROC" || second == "PROCEDURE" || second == "FUNCTION" || second == "TRIGGER")) return false;
            if ((w == "SELECT" || w == "EXEC" || w == "EXECUTE") && f == "INSERT" && !values) return false;
            if (w == "SET" && f == "UPDATE" && !set) return !(set = true);
            if (f == "ALTER" && (w == "SET" || w == "DROP")) return false;
            return true;
        }
    }

    /// <summary>A SQL Server error for a SQLite error message.</summary>
    public static SqlErr FromSqlite(string message, string sql)
    {
        string m = message.Split('\n').Last().Trim();
        Match x;
        if ((x = Regex.Match(m, @"no such table: (?:\w+\.)?(.+)")).Success) return new SqlErr(208, "Invalid object name '" + x.Groups[1] + "'.");
        if ((x = Regex.Match(m, @"no such column: (.+)")).Success) return new SqlErr(207, "Invalid column name '" + x.Groups[1] + "'.");
        // SQL Server's error 2627 names the violated constraint and gives the duplicate key value.
        // Here the message names only the table taken from the SQLite text, always prefixed with
        // dbo.
        if ((x = Regex.Match(m, @"UNIQUE constraint failed: (\w+)")).Success) return new SqlErr(2627, "Violation of PRIMARY KEY or UNIQUE KEY constraint. Cannot insert duplicate key in object 'dbo." + x.Groups[1] + "'.");
        if (m.Contains("locked") || m.Contains("busy")) return new SqlErr(1222, "Lock request time out period exceeded.");
        // SQLite errors matching none of the patterns above come out as number 50000. The message
        // carries the SQLite text and at most 300 characters of the SQL, where SQL Server would
        // raise its own specific error.
        return new SqlErr(50000, "SQLite: " + m + " (in: " + (sql.Length > 300 ? sql.Substring(0, 300) + " ..." : sql) + ")");
    }
}
