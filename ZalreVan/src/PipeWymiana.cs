/*
 * Carries one request or status message and applies it to the process through obsluga. Instance
 * properties hold the payload (server, database, program or set name, file count, minimum SQL
 * version, program code), and akcja selects what obsluga does with it. Connection and install
 * actions open a connection through Polaczenie, and install actions then start Instalacja.uruchom
 * on a background task. Status actions write the static stat_ fields, which act as state shared by
 * the whole process and outlast the message object.
 */
using System;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Xml.Serialization;
using AlmeVik;
using System.ServiceProcess;
using static ZalreVan.Instalacja;

namespace ZalreVan
{
    public class PipeWymiana
    {
        /// <summary>
        /// Static status values are shared by every instance, and XmlIgnore keeps them out of XML
        /// serialization of a message.
        /// </summary>
        [XmlIgnore]
        public static string stat_inst_prg { get; set; }
        [XmlIgnore]
        public static string stat_inst_zest { get; set; }
        /// <summary>
        /// Set from ilosc_plikow by instalacja_program. Example: a program message with
        /// ilosc_plikow 10 followed by three progress messages leaves stat_ilosc_plikow at 10 and
        /// stat_stan_progr at 3.
        /// </summary>
        [XmlIgnore]
        public static int stat_ilosc_plikow { get; set; }
        [XmlIgnore]
        public static int stat_stan_progr { get; set; }
        [XmlIgnore]
        public static bool stat_koniec_instal { get; set; }
        [XmlIgnore]
        public static bool stat_blady { get; set; }
        /// <summary>
        /// True only after blad_wersja_sql, and then stat_wersja_sql_min holds the version carried
        /// by that message. powodzenie and blad reset both fields.
        /// </summary>
        [XmlIgnore]
        public static bool stat_czy_wersja_sql_min { get; set; }
        [XmlIgnore]
        public static string stat_wersja_sql_min { get; set; }
        [XmlIgnore]
        public static bool stat_weryfikacja { get; set; }
        /// <summary>
        /// Only inicjacja_klienta writes these two fields, and it opens no connection.
        /// </summary>
        [XmlIgnore]
        public static string nowy_serwer { get; set; }
        [XmlIgnore]
        public static string nowa_baza { get; set; }

        /// <summary>
        /// Members after inicjajcja take implicit sequential values, so inserting or reordering
        /// members changes the numbers of all later ones. A message whose akcja is never set
        /// defaults to 0, which is inicjajcja.
        /// </summary>
        public enum akcje
        {
            inicjajcja = 0,
            inicjacja_klienta,
            instalowanie,
            instalowanie_wymuszone_bazowe,
            instalowanie_bazowe,
            instalacja_program,
            instalacja_zestaw,
            progress,
            wylacz,
            blad,
            blad_wersja_sql,
            powodzenie,
            weryfikacja,
            instalowanie_wymuszone,
            weryfikacja_programu,
            blad_weryfikacji_prg
        }

        /// <summary>
        /// Which of these fields obsluga reads depends on akcja; the others are ignored.
        /// </summary>
        public string serwer { get; set; }
        public string baza { get; set; }
        public string user { get; set; }
        public akcje akcja { get; set; }
        public string inst_prg { get; set; }
        public string inst_zest { get; set; }
        public int ilosc_plikow { get; set; }
        public string wersja_sql_min { get; set; }
        /// <summary>
        /// A value of 0 makes weryfikacja_programu do nothing.
        /// </summary>
        public int prg_kod { get; set; }
        /// <summary>
        /// An output field: weryfikacja_programu writes the check result here on this instance.
        /// </summary>
        public bool blad_weryfikacji_prg { get; set; }

        /// <summary>
        /// Each branch tests akcja separately, and akcja holds a single value, so at most one
        /// branch runs. If a branch's required fields are null or empty, the message changes
        /// nothing. wylacz and blad_weryfikacji_prg have no branch.
        /// </summary>
        public void obsluga()
        {
            if(akcja == akcje.inicjajcja)
            {
                if (!String.IsNullOrEmpty(serwer) && !String.IsNullOrEmpty(baza))
                {
                    // Every branch that acts clears stat_weryfikacja except weryfikacja, so the
                    // flag stays true only until the next acted-on message.
                    stat_weryfikacja = false;
                    // The flag is set before inicjuj_polaczenie runs, so that call already sees
                    // it.
                    Polaczenie.nowe_logowanie = true;
                    Polaczenie.inicjuj_polaczenie(this.serwer, this.baza, true);
                }
            }

            if(akcja == akcje.weryfikacja_programu)
            {
                if (!String.IsNullOrEmpty(serwer) && !String.IsNullOrEmpty(baza) && prg_kod != 0)
                {
                    stat_weryfikacja = false;
                    Polaczenie.nowe_logowanie = true;
                    Polaczenie.inicjuj_polaczenie(serwer, baza, true);

                    // The result goes to this object rather than to static state, so the caller
                    // must read it from the same instance after obsluga returns.
                    blad_weryfikacji_prg = SynchronizacjaProgramow.sprawdz_poprawnosc_programu(prg_kod);
                }
            }

            if (akcja == akcje.inicjacja_klienta)
            {
                if (!String.IsNullOrEmpty(serwer) && !String.IsNullOrEmpty(baza))
                {
                    stat_weryfikacja = false;
                    // Only stores the target server and database for later use.
                    nowy_serwer = serwer;
                    nowa_baza = baza;
                    Polaczenie.nowe_logowanie = true;
                }
            }

            if(akcja == akcje.instalowanie)
            {
                if (!String.IsNullOrEmpty(serwer) && !String.IsNullOrEmpty(baza))
                {
                    stat_weryfikacja = false;
                    Polaczenie.nowe_logowanie = true;
                    Polaczenie.inicjuj_polaczenie(this.serwer, this.baza, true);
                    // The task is not awaited, so obsluga returns before the installation ends.
                    Task.Factory.StartNew(() => {
                        Instalacja.uruchom(typy_instalacji.normalna);
                    });
                    
                }
            }

            if (akcja == akcje.instalowanie_wymuszone)
            {
                if (!String.IsNullOrEmpty(serwer) && !String.IsNullOrEmpty(baza))
                {
                    stat_weryfikacja = false;
                    Polaczenie.nowe_logowanie = true;
                    Polaczenie.inicjuj_polaczenie(this.serwer, this.baza, true);
                    // Same steps as instalowanie; only the typy_instalacji value differs.
                    Task.Factory.StartNew(() => {
                        Instalacja.uruchom(typy_instalacji.normalna_wymuszona);
                    });
                    
                }
            }

            if (akcja == akcje.instalowanie_wymuszone_bazowe)
            {
                if (!String.IsNullOrEmpty(serwer) && !String.IsNullOrEmpty(baza))
                {
                    stat_weryfikacja = false;
                    Polaczenie.nowe_logowanie = true;
                    Polaczenie.inicjuj_polaczenie(this.serwer, this.baza, true);
                    // Same steps again, with bazowa_awaryjna.
                    Task.Factory.StartNew(() => {
                        Instalacja.uruchom(typy_instalacji.bazowa_awaryjna);
                    });
                    
                }
            }

            if (akcja == akcje.instalowanie_bazowe)
            {
                if (!String.IsNullOrEmpty(serwer) && !String.IsNullOrEmpty(baza))
                {
                    stat_weryfikacja = false;
                    Polaczenie.nowe_logowanie = true;
                    Polaczenie.inicjuj_polaczenie(this.serwer, this.baza, true);
                    Task.Factory.StartNew(() => {
                        Instalacja.uruchom(typy_instalacji.bazowa);
                    });
                    
                }
            }

            // Starting a new program resets stat_stan_progr to 0, so the progress count is per
            // program.
            if(akcja == akcje.instalacja_program)
            { 
                if (!String.IsNullOrEmpty(this.inst_prg))
                {
                    stat_weryfikacja = false;
                    stat_inst_prg = this.inst_prg;
                    stat_ilosc_plikow = this.ilosc_plikow;
                    stat_stan_progr = 0;
                }
            }

            if (akcja == akcje.instalacja_zestaw)
            {
                // Unlike instalacja_program, this neither resets the progress count nor sets a
                // file count.
                if (!String.IsNullOrEmpty(this.inst_zest))
                {
                    stat_weryfikacja = false;
                    stat_inst_zest = this.inst_zest;
                }
            }

            if(akcja == akcje.progress)
            {
                stat_weryfikacja = false;
                // The counter is not capped at stat_ilosc_plikow.
                stat_stan_progr++;
            }

            if(akcja == akcje.weryfikacja)
            {
                stat_weryfikacja = true;
            }

            // powodzenie and blad differ only in stat_blady. Both clear the SQL-version pair, so a
            // requirement recorded by an earlier blad_wersja_sql does not carry over.
            if(akcja == akcje.powodzenie)
            {
                stat_weryfikacja = false;
                stat_koniec_instal = true;
                stat_blady = false;
                stat_czy_wersja_sql_min = false;
                stat_wersja_sql_min = "";
            }

            if(akcja == akcje.blad)
            {
                stat_weryfikacja = false;
                stat_koniec_instal = true;
                stat_blady = true;
                stat_czy_wersja_sql_min = false;
                stat_wersja_sql_min = "";
            }

            if(akcja == akcje.blad_wersja_sql)
            {
                stat_weryfikacja = false;
                stat_koniec_instal = true;
                stat_blady = true;
                stat_czy_wersja_sql_min = true;
                // Copied as is; it is null if the message carried no version.
                stat_wersja_sql_min = this.wersja_sql_min;
            }


        }
    }
}
