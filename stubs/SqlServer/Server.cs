// Stand-in SQL Server for local runs and tests (TDS over SQLite), not the real server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml;
using Mono.Data.Sqlite;

namespace SqlServerStub;

/// <summary>Listens on 127.0.0.1 and serves TDS sessions; each database is the file DataFolder/name.sqlite.</summary>
public class Server
{
    internal string DataFolder;
    internal int port;
    internal readonly Dictionary<string, string> Logins = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
    internal readonly string Name = "SQLSTUB";
    readonly List<Session> sessions = new List<Session>();
    TcpListener listener;
    int nextSpid = 51;

    public Server(string dataFolder, int port, IDictionary<string, string> logins)
    {
        DataFolder = Path.GetFullPath(dataFolder);
        this.port = port;
        foreach (var l in logins) Logins[l.Key] = l.Value;
    }

    /// <summary>Reads Port, DataFolder (relative to the settings file) and Login name/password entries.</summary>
    public Server(string settingsFile)
    {
        var x = new XmlDocument();
        x.Load(settingsFile);
        var root = x.DocumentElement;
        port = int.Parse(root.SelectSingleNode("Port")?.InnerText ?? "14330");
        DataFolder = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(settingsFile)),
            root.SelectSingleNode("DataFolder")?.InnerText ?? "data"));
        foreach (XmlElement l in root.SelectNodes("Login")) Logins[l.GetAttribute("name")] = l.GetAttribute("password");
    }

    public int Port => port;

    public void Start()
    {
        Directory.CreateDirectory(DataFolder);
        if (DbFile("master") == null) CreateDb("master");
        // Only the loopback address is listened on, so other machines cannot connect, unlike SQL
        // Server, which can listen on its configured network addresses.
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        port = ((IPEndPoint)listener.LocalEndpoint).Port;
        new Thread(Accept) { IsBackground = true, Name = "SqlServerStub accept" }.Start();
    }

    /// <summary>Closes the listener and every session.</summary>
    public void Stop()
    {
        listener?.Stop();
        foreach (var s in Sessions()) s.Kill();
        foreach (var s in Sessions()) s.Thread.Join(5000);
    }

    void Accept()
    {
        while (true)
        {
            TcpClient c;
            try { c = listener.AcceptTcpClient(); }
            catch { return; }
            c.NoDelay = true;
            var s = new Session(this, c, nextSpid++);
            s.Thread = new Thread(s.Run) { IsBackground = true, Name = "SqlServerStub spid " + s.Spid };
            lock (sessions) sessions.Add(s);
            s.Thread.Start();
        }
    }

    internal Session[] Sessions() { lock (sessions) return sessions.ToArray(); }
    internal void Remove(Session s) { lock (sessions) sessions.Remove(s); }

    /// <summary>Database names: master first, then the others by name.</summary>
    internal List<string> Databases() =>
        Directory.GetFiles(DataFolder, "*.sqlite").Select(Path.GetFileNameWithoutExtension)
            .OrderBy(n => n.Equals("master", StringComparison.OrdinalIgnoreCase) ? "" : n, StringComparer.OrdinalIgnoreCase).ToList();

    internal int DbId(string name)
    {
        int i = Databases().FindIndex(n => n.Equals(name, StringComparison.OrdinalIgnoreCase));
        // Ids follow the name order, so creating a database whose name sorts earlier shifts the
        // ids of later ones, while SQL Server keeps a database's id; ids 2 to 4, tempdb, model and
        // msdb on SQL Server, are never given.
        return i < 0 ? 0 : i == 0 ? 1 : i + 4;
    }

    /// <summary>The file of a database (names compare case-insensitively), null when there is none.</summary>
    internal string DbFile(string name)
    {
        var n = Databases().FirstOrDefault(d => d.Equals(name, StringComparison.OrdinalIgnoreCase));
        return n == null ? null : Path.Combine(DataFolder, n + ".sqlite");
    }

    internal void CreateDb(string name)
    {
        if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) throw new SqlErr(1801, "Invalid database name '" + name + "'.");
        OpenSqlite(Path.Combine(DataFolder, name + ".sqlite"), "PRAGMA journal_mode=WAL").Dispose();
    }

    /// <summary>Opens a database file; writers wait up to 30 s for each other.</summary>
    internal static SqliteConnection OpenSqlite(string file, params string[] sql)
    {
        var c = new SqliteConnection("Data Source=" + file);
        c.Open();
        foreach (var q in sql.Concat(new[] { "PRAGMA busy_timeout=30000" }))
            using (var k = c.CreateCommand()) { k.CommandText = q; k.ExecuteNonQuery(); }
        return c;
    }
}

static class Program
{
    /// <summary>mono SqlServerStub.exe [settings.xml] [--port N] [--data DIR]</summary>
    static void Main(string[] args)
    {
        string settings = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.xml"), port = null, data = null;
        for (int i = 0; i < args.Length; i++)
            if (args[i] == "--port") port = args[++i];
            else if (args[i] == "--data") data = args[++i];
            else settings = args[i];
        var s = new Server(settings);
        if (port != null) s.port = int.Parse(port);
        if (data != null) s.DataFolder = Path.GetFullPath(data);
        bool nowy = !File.Exists(Path.Combine(s.DataFolder, "master.sqlite"));
        s.Start();
        // Statements of the settings' <Init> run once, on a new master (e.g. the maker's empty database register).
        var init = new XmlDocument();
        init.Load(settings);
        var login = s.Logins.First();
        foreach (XmlElement e in init.DocumentElement.SelectNodes("Init"))
            if (nowy)
                using (var c = new System.Data.SqlClient.SqlConnection("Data Source=127.0.0.1," + s.Port + ";Initial Catalog=master;USER ID=" + login.Key + ";Password=" + login.Value))
                {
                    c.Open();
                    new System.Data.SqlClient.SqlCommand(e.InnerText, c).ExecuteNonQuery();
                }
        Console.WriteLine("listening on 127.0.0.1," + s.Port);
        Thread.Sleep(Timeout.Infinite);
    }
}
