/*
 * Keeps one process-wide list of install file entries and writes it as XML to install_info.xml in
 * the directory of the running executable.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;

namespace ZalreVan
{
    public static class pliki_do_instalacji
    {
        public static List<plik_do_instalacji> pliki { get; set; }

        static pliki_do_instalacji()
        {
            // The static constructor makes the list non-null before any use.
            pliki = new List<plik_do_instalacji>();
        }

        public static void zapisz_do_pliku()
        {
            try
            {
                XmlSerializer writer = new XmlSerializer(typeof(List<plik_do_instalacji>));
                // StreamWriter replaces any existing install_info.xml, so each call writes the
                // whole current list.
                StreamWriter file = new StreamWriter(Path.Combine(Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName), @"install_info.xml"));
                writer.Serialize(file, pliki);
                file.Close();
            }
            catch { throw; }
        }
    }

    /// <summary>
    /// One list entry: the set and file Guids, the source and target paths, and the uninstall and
    /// new flags.
    /// </summary>
    public class plik_do_instalacji
    {
        public int id_zestawu { get; set; }
        public Guid nr_zest { get; set; }
        public Guid nr_pliku { get; set; }
        public string sciezka { get; set; }
        public string sciezka_docelowa { get; set; }
        public bool odinstaluj { get; set; }
        public bool nowy { get; set; }
    }
}
