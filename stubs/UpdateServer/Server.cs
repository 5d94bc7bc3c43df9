// Stand-in for the maker's update server: the ActiveServiceSoap web service (SOAP 1.1) and its file
// servers, answering from a data folder; the licence operation the app calls is refused. Not the real service.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;
using ICSharpCode.SharpZipLib.Zip;

namespace UpdateServerStub
{
    /// <summary>
    /// Listens on http://*:Port/. A POST on any path is a SOAP 1.1 call of ActiveServiceSoap (operation from the
    /// SOAPAction header, else from the body element); GET /pliki/&lt;path&gt; serves DataFolder/pliki/&lt;path&gt;.
    /// Answers, from DataFolder: PobierzKonfiguracje - konfiguracja.xml, PobierzSerwery - serwery.xml (none:
    /// this server, path "pliki"), PobierzProgramy - programy.xml, SprawdzAktualizacje - the Zestaw elements of
    /// zestawy.xml whose PRG_KOD and WERSJA match a Program of the request, with ROZMIAR and SUMA_KONTROLNA
    /// of their files filled in from the files when missing; GetStats - "OK". "{PORT}" in the files becomes the
    /// port. The licence operation PobierzParametryLicencji gets a refusing fault, anything else a fault too.
    /// </summary>
    public class Server
    {
        public const string Ns = "https://activation.example/webactivation";
        /// <summary>The password of pack&lt;ZESTAW_NR&gt;.wapro archives, the one the installer names.</summary>
        public const string HasloPaczki = "ZIP_PASSWORD_PLACEHOLDER";
        static readonly XNamespace ns = Ns, soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly HashSet<string> licencyjne = new HashSet<string> { "PobierzParametryLicencji" };
        HttpListener listener;

        public string DataFolder { get; set; }
        public int Port { get; set; }
        /// <summary>One line per request when set.</summary>
        public TextWriter Log { get; set; }

        public Server(string dataFolder, int port)
        {
            DataFolder = Path.GetFullPath(dataFolder);
            Port = port;
        }

        /// <summary>Reads Port and DataFolder (relative to the settings file).</summary>
        public Server(string settingsFile)
        {
            var root = XElement.Load(settingsFile);
            Port = int.Parse((string)root.Element("Port") ?? "8731");
            DataFolder = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(Path.GetFullPath(settingsFile)), (string)root.Element("DataFolder") ?? "dane"));
        }

        public void Start()
        {
            listener = new HttpListener();
            listener.Prefixes.Add("http://*:" + Port + "/");
            listener.Start();
            new Thread(Przyjmuj) { IsBackground = true, Name = "UpdateServerStub" }.Start();
        }

        public void Stop()
        {
            try { listener?.Close(); } catch { }
            listener = null;
        }

        void Przyjmuj()
        {
            var l = listener;
            while (l != null && l.IsListening)
            {
                HttpListenerContext c;
                try { c = l.GetContext(); }
                catch { return; }
                ThreadPool.QueueUserWorkItem(_ => Obsluz(c));
            }
        }

        void Obsluz(HttpListenerContext c)
        {
            int kod = 200;
            byte[] dane;
            string typ = "text/xml; charset=utf-8", opis = c.Request.HttpMethod + " " + c.Request.Url.AbsolutePath;
            try
            {
                if (c.Request.HttpMethod == "GET")
                {
                    typ = "application/octet-stream";
                    dane = Plik(Uri.UnescapeDataString(c.Request.Url.AbsolutePath));
                    if (dane == null) { kod = 404; dane = new byte[0]; }
                }
                else
                {
                    string cialo;
                    using (var r = new StreamReader(c.Request.InputStream, Encoding.UTF8)) cialo = r.ReadToEnd();
                    string operacja;
                    var wynik = Soap(c.Request.Headers["SOAPAction"], cialo, out operacja, out kod);
                    opis += " " + operacja;
                    dane = Encoding.UTF8.GetBytes(wynik);
                }
            }
            catch (Exception e)
            {
                kod = 500;
                dane = Encoding.UTF8.GetBytes(Koperta(Blad("Server", e.Message)));
            }
            Log?.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " " + opis + " -> " + kod);
            try
            {
                c.Response.StatusCode = kod;
                c.Response.ContentType = typ;
                c.Response.ContentLength64 = dane.Length;
                c.Response.OutputStream.Write(dane, 0, dane.Length);
                c.Response.Close();
            }
            catch { }
        }

        /// <summary>The whole SOAP answer: kod 200 with OpResponse/OpResult, or 500 with a fault.</summary>
        string Soap(string akcja, string cialo, out string operacja, out int kod)
        {
            kod = 500;
            XElement wywolanie = XDocument.Parse(cialo).Root.Element(soap + "Body")?.Elements().FirstOrDefault();
            akcja = (akcja ?? "").Trim('"');
            operacja = akcja.StartsWith(Ns + "/") ? akcja.Substring(Ns.Length + 1) : wywolanie?.Name.LocalName ?? "";
            if (licencyjne.Contains(operacja))
                return Koperta(Blad("Client", "Odmowa: operacja licencyjna " + operacja + " nie jest dostępna."));
            string wynik;
            switch (operacja)
            {
                case "PobierzKonfiguracje": wynik = Wczytaj("konfiguracja.xml")?.ToString() ?? "<Konfiguracja />"; break;
                case "PobierzProgramy": wynik = Wczytaj("programy.xml")?.ToString() ?? "<Programy />"; break;
                case "PobierzSerwery":
                    wynik = (Wczytaj("serwery.xml") ?? new XElement("Serwery", new XElement("Serwer",
                        new XAttribute("SERWER", "activation.example:" + Port), new XAttribute("SCIEZKA", "pliki")))).ToString();
                    break;
                case "SprawdzAktualizacje": wynik = Zestawy(Parametr(wywolanie, "zapytanie")).ToString(); break;
                case "GetStats": wynik = "OK"; break;
                default: return Koperta(Blad("Client", "Nieznana operacja " + operacja + "."));
            }
            kod = 200;
            return Koperta(new XElement(ns + (operacja + "Response"), new XElement(ns + (operacja + "Result"), wynik)));
        }

        static string Parametr(XElement wywolanie, string nazwa) =>
            wywolanie?.Elements().FirstOrDefault(e => e.Name.LocalName == nazwa)?.Value ?? "";

        /// <summary>Sets for the Program elements (PRG_KOD, WERSJA) of the request.</summary>
        XElement Zestawy(string zapytanie)
        {
            var pary = new HashSet<string>(XElement.Parse(zapytanie).Elements("Program").Select(p => (string)p.Attribute("PRG_KOD") + "|" + (string)p.Attribute("WERSJA")));
            var wynik = new XElement("Zestawy");
            foreach (var z in (Wczytaj("zestawy.xml") ?? new XElement("Zestawy")).Elements("Zestaw"))
            {
                if (!pary.Contains((string)z.Attribute("PRG_KOD") + "|" + (string)z.Attribute("WERSJA")))
                    continue;
                foreach (var p in z.Elements("Plik"))
                {
                    string sciezka = Path.Combine(DataFolder, "pliki", (string)z.Attribute("ZESTAW_NR") ?? "", (string)p.Attribute("SERWER_NAZWA_PLIKU") ?? "");
                    if (!File.Exists(sciezka))
                        continue;
                    byte[] b = File.ReadAllBytes(sciezka);
                    if (p.Attribute("ROZMIAR") == null) p.SetAttributeValue("ROZMIAR", b.Length);
                    if (p.Attribute("SUMA_KONTROLNA") == null)
                        using (var md5 = MD5.Create()) p.SetAttributeValue("SUMA_KONTROLNA", BitConverter.ToString(md5.ComputeHash(b)).Replace("-", "").ToLower());
                }
                wynik.Add(z);
            }
            return wynik;
        }

        /// <summary>
        /// A file under DataFolder/pliki; a missing pliki/&lt;NR&gt;/pack&lt;NR&gt;.wapro is packed on the fly from the other
        /// files of pliki/&lt;NR&gt; (zip, password HasloPaczki). Null when there is nothing.
        /// </summary>
        byte[] Plik(string sciezkaUrl)
        {
            if (!sciezkaUrl.StartsWith("/pliki/"))
                return null;
            string korzen = Path.GetFullPath(Path.Combine(DataFolder, "pliki")) + Path.DirectorySeparatorChar;
            string plik = Path.GetFullPath(Path.Combine(korzen, sciezkaUrl.Substring("/pliki/".Length)));
            if (!plik.StartsWith(korzen))
                return null;
            if (File.Exists(plik))
                return File.ReadAllBytes(plik);
            string katalog = Path.GetDirectoryName(plik);
            if (Path.GetFileName(plik) != "pack" + Path.GetFileName(katalog) + ".wapro" || !Directory.Exists(katalog))
                return null;
            using (var ms = new MemoryStream())
            {
                new FastZip { Password = HasloPaczki }.CreateZip(ms, katalog, false, @"-\.wapro$", null);
                return ms.ToArray();
            }
        }

        /// <summary>The root element of a data file with "{PORT}" replaced, null when the file is missing.</summary>
        XElement Wczytaj(string nazwa)
        {
            string plik = Path.Combine(DataFolder, nazwa);
            return File.Exists(plik) ? XElement.Parse(File.ReadAllText(plik).Replace("{PORT}", Port.ToString())) : null;
        }

        static XElement Blad(string kod, string tekst) =>
            new XElement(soap + "Fault", new XElement("faultcode", "s:" + kod), new XElement("faultstring", tekst));

        static string Koperta(XElement tresc) =>
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", soap),
                new XElement(soap + "Body", tresc)).ToString(SaveOptions.DisableFormatting);
    }

    static class Program
    {
        /// <summary>mono UpdateServerStub.exe [settings.xml] [--port N] [--data DIR]</summary>
        static void Main(string[] args)
        {
            string settings = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings.xml"), port = null, data = null;
            for (int i = 0; i < args.Length; i++)
                if (args[i] == "--port") port = args[++i];
                else if (args[i] == "--data") data = args[++i];
                else settings = args[i];
            var s = new Server(settings) { Log = Console.Out };
            if (port != null) s.Port = int.Parse(port);
            if (data != null) s.DataFolder = Path.GetFullPath(data);
            s.Start();
            Console.WriteLine("listening on http://*:" + s.Port + "/, data " + s.DataFolder);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
