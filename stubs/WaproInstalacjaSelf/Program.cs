// Stand-in for the maker's WaproInstalacjaSelf.exe, not the real program: it installs the files that
// install_info.xml beside it lists (written by ZalreVan's pliki_do_instalacji.zapisz_do_pliku).
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using ZalreVan;

namespace WaproInstalacjaSelf
{
    static class Program
    {
        /// <summary>
        /// Copies each listed file (sciezka) to its place (sciezka_docelowa), or deletes the place when odinstaluj
        /// is set. Returns 0 when every entry succeeded, 1 otherwise; errors go to standard error.
        /// </summary>
        static int Main(string[] args)
        {
            string info = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "install_info.xml");
            List<plik_do_instalacji> pliki;
            try
            {
                using (StreamReader r = new StreamReader(info))
                    pliki = (List<plik_do_instalacji>)new XmlSerializer(typeof(List<plik_do_instalacji>), new XmlRootAttribute("ArrayOfPlik_do_instalacji")).Deserialize(r);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Nie można odczytać " + info + ": " + e.Message);
                return 1;
            }
            int wynik = 0;
            foreach (plik_do_instalacji p in pliki)
            {
                try
                {
                    if (p.odinstaluj)
                    {
                        File.Delete(p.sciezka_docelowa);
                        continue;
                    }
                    Directory.CreateDirectory(Path.GetDirectoryName(p.sciezka_docelowa));
                    File.Copy(p.sciezka, p.sciezka_docelowa, true);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(p.sciezka_docelowa + ": " + e.Message);
                    wynik = 1;
                }
            }
            return wynik;
        }
    }
}
