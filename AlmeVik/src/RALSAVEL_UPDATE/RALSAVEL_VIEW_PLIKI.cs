/*
 * Checks a file on disk against the size, file version and MD5 hash stored in its persisted row,
 * in two modes. The first sprawdz overload records the outcome as statuses. It sets this row's
 * STATUS, and when the file is missing or does not match it also sets the passed package's STATUS,
 * which it never raises back to pobrany. The second overload checks an installed file and throws
 * on the first mismatch. Both run their checks in the same order: existence, size, version when
 * one is recorded, then hash.
 */
using System;
using DevExpress.Xpo;
using System.Security.Cryptography;
using System.IO;

namespace AlmeVik.RALSAVEL_UPDATE
{
    /// <summary>
    /// View row for one file of a package; ID_ZEST holds the owning RALSAVEL_ZESTAWY.ID, which
    /// pliki_v filters on. It carries the expected size, version and MD5 that a downloaded or
    /// installed copy is checked against.
    /// </summary>
    public class RALSAVEL_VIEW_PLIKI : XPLiteObject
    {
        int fID;
        int fID_ZEST;
        Guid fPLIK_NR;
        string fNAZWA_DOCELOWA;
        string fKATALOG_DOCELOWY;
        string fROZSZERZENIE;
        string fKATEGORIA;
        RALSAVEL_UPDATE_PLIKI.statusy fSTATUS;
        string fOPIS;
        string fSERWER_NAZWA_PLIKU;
        int fROZMIAR;
        string fSUMA_KONTROLNA;
        bool fNOWY;
        bool fINSTALUJ_BAZA;
        bool fSTRUKT_WPSOLNA;
        string fNUMER_WERSJI;
        public RALSAVEL_VIEW_PLIKI(Session session) : base(session) { }
        public override void AfterConstruction() { base.AfterConstruction(); }

        /// <summary>
        /// pathString is a directory that is joined with SERWER_NAZWA_PLIKU, or, when pelnanazwa is
        /// true, the full path of the file itself. When kompresja is true, the hash is never
        /// computed and a file that passes the size and version checks is marked pobrany. A passing
        /// file leaves the package status as it was, so a package already marked uszkodzony or
        /// do_pobrania by an earlier file stays marked.
        /// </summary>
        public void sprawdz(string pathString, RALSAVEL_ZESTAWY zestaw, bool kompresja, bool pelnanazwa)
        {
            // For example, pathString "upd" and SERWER_NAZWA_PLIKU "x.dll" give "upd\x.dll" on
            // Windows. This result is overwritten on the next line when pelnanazwa is set.
            string nazwapliku = System.IO.Path.Combine(pathString, this.SERWER_NAZWA_PLIKU);
            if (pelnanazwa)
            { nazwapliku = pathString; }
            if (System.IO.File.Exists(nazwapliku))
            {            
                System.IO.FileInfo info = new System.IO.FileInfo(nazwapliku);
                long length = info.Length;

                // The int ROZMIAR is widened and compared with the long byte length. A mismatch
                // ends the check here without reading the version or the hash.
                if (this.ROZMIAR != length)
                {
                    this.STATUS = RALSAVEL_UPDATE_PLIKI.statusy.uszkodzony;
                    zestaw.STATUS = RALSAVEL_ZESTAWY.statusy.uszkodzony;
                }
                else
                {
                    if (!string.IsNullOrEmpty(this.NUMER_WERSJI))
                    {
                        System.Diagnostics.FileVersionInfo fileInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(info.FullName);
                        if (fileInfo.FileVersion != this.NUMER_WERSJI)
                        {
                            this.STATUS = RALSAVEL_UPDATE_PLIKI.statusy.uszkodzony;
                            zestaw.STATUS = RALSAVEL_ZESTAWY.statusy.uszkodzony;
                        }
                        else
                        {
                            if (kompresja)
                                this.STATUS = RALSAVEL_UPDATE_PLIKI.statusy.pobrany;
                            else
                            {
                                string md5Hash;
                                FileStream file = new System.IO.FileStream(nazwapliku, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                                byte[] bytes = new byte[info.Length];
                                file.Read(bytes, 0, bytes.Length);
                                // BitConverter gives "0A-1B-…". Removing the dashes and
                                // lowercasing gives 32 lowercase hex characters, so SUMA_KONTROLNA
                                // matches only if it is stored in that exact form.
                                md5Hash = BitConverter.ToString(new MD5CryptoServiceProvider().ComputeHash(bytes)).Replace("-", string.Empty).ToLower();
                                file.Close();

                                if (this.SUMA_KONTROLNA != md5Hash)
                                {
                                    this.STATUS = RALSAVEL_UPDATE_PLIKI.statusy.uszkodzony;
                                    zestaw.STATUS = RALSAVEL_ZESTAWY.statusy.uszkodzony;
                                }
                                else
                                    this.STATUS = RALSAVEL_UPDATE_PLIKI.statusy.pobrany;
                            }
                        }
                    }
                    else
                    {
                        // This is the same kompresja/hash logic as the versioned branch, reached
                        // when no version number is recorded.
                        if (kompresja)
                            this.STATUS = RALSAVEL_UPDATE_PLIKI.statusy.pobrany;
                        else
                        {
                            string md5Hash;
                            FileStream file = new System.IO.FileStream(nazwapliku, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                            byte[] bytes = new byte[info.Length];
                            file.Read(bytes, 0, bytes.Length);
                            md5Hash = BitConverter.ToString(new MD5CryptoServiceProvider().ComputeHash(bytes)).Replace("-", string.Empty).ToLower();
                            file.Close();

                            if (this.SUMA_KONTROLNA != md5Hash)
                            {
                                this.STATUS = RALSAVEL_UPDATE_PLIKI.statusy.uszkodzony;
                                zestaw.STATUS = RALSAVEL_ZESTAWY.statusy.uszkodzony;
                            }
                            else
                                this.STATUS = RALSAVEL_UPDATE_PLIKI.statusy.pobrany;
                        }
                    }
                }
            }
            else
            {
                // A missing file marks both this row and the whole package for download.
                this.STATUS = RALSAVEL_UPDATE_PLIKI.statusy.do_pobrania;
                zestaw.STATUS = RALSAVEL_ZESTAWY.statusy.do_pobrania;
            }
        }

        /// <summary>
        /// Verifies an already installed file given by its full path. It changes no status and
        /// returns normally only if every check passes. Unlike the first overload, it always
        /// compares the hash.
        /// </summary>
        public void sprawdz(string nazwapliku)
        {
            if (System.IO.File.Exists(nazwapliku))
            {
                System.IO.FileInfo info = new System.IO.FileInfo(nazwapliku);
                long length = info.Length;

                // The message quotes both the actual and the expected size, in that order.
                if (this.ROZMIAR != length)
                    throw new Exception(nazwapliku + " - błędny rozmiar (rozmiar pliku zainstalowanego - " + length.ToString() + ", prawidłowy rozmiar pliku - " + this.ROZMIAR.ToString() + ")");
                else
                {
                    if (!string.IsNullOrEmpty(this.NUMER_WERSJI))
                    {
                        // This uses the same exact-string rule as the first overload, and the
                        // message shows both version strings.
                        System.Diagnostics.FileVersionInfo fileInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(info.FullName);
                        if (fileInfo.FileVersion != this.NUMER_WERSJI)
                            throw new Exception(nazwapliku + " - błędny numer wersji (wersja pliku zainstalowanego - " + fileInfo.FileVersion + ", prawidłowa wersja pliku - " + this.NUMER_WERSJI + ")");
                    }

                    string md5Hash;
                    FileStream file = new System.IO.FileStream(nazwapliku, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                    byte[] bytes = new byte[info.Length];
                    file.Read(bytes, 0, bytes.Length);
                    // The hash has the same lowercase, dash-free format as in the first overload.
                    md5Hash = BitConverter.ToString(new MD5CryptoServiceProvider().ComputeHash(bytes)).Replace("-", string.Empty).ToLower();
                    file.Close();

                    if (this.SUMA_KONTROLNA != md5Hash)
                        throw new Exception(nazwapliku + " - błędna suma kontrolna");
                }
            }
            else
                throw new Exception(nazwapliku + " - nie znaleziono pliku");
        }

        [Key]
        public int ID
        {
            get { return fID; }
            set { SetPropertyValue<int>("ID", ref fID, value); }
        }
        public int ID_ZEST
        {
            get { return fID_ZEST; }
            set { SetPropertyValue<int>("ID_ZEST", ref fID_ZEST, value); }
        }
        public Guid PLIK_NR
        {
            get { return fPLIK_NR; }
            set { SetPropertyValue<Guid>("PLIK_NR", ref fPLIK_NR, value); }
        }
        [Size(255)]
        public string NAZWA_DOCELOWA
        {
            get { return fNAZWA_DOCELOWA; }
            set { SetPropertyValue<string>("NAZWA_DOCELOWA", ref fNAZWA_DOCELOWA, value); }
        }
        [Size(255)]
        public string KATALOG_DOCELOWY
        {
            get { return fKATALOG_DOCELOWY; }
            set { SetPropertyValue<string>("KATALOG_DOCELOWY", ref fKATALOG_DOCELOWY, value); }
        }
        /// <summary>
        /// RALSAVEL_ZESTAWY.zainstalowany_w_sieci compares this value case-insensitively with
        /// dotted extensions such as ".SQL", ".WF2" and ".WFS".
        /// </summary>
        [Size(10)]
        public string ROZSZERZENIE
        {
            get { return fROZSZERZENIE; }
            set { SetPropertyValue<string>("ROZSZERZENIE", ref fROZSZERZENIE, value); }
        }
        [Size(50)]
        public string KATEGORIA
        {
            get { return fKATEGORIA; }
            set { SetPropertyValue<string>("KATEGORIA", ref fKATEGORIA, value); }
        }
        /// <summary>
        /// This status uses the RALSAVEL_UPDATE_PLIKI.statusy enum, and both sprawdz overloads read
        /// or write it.
        /// </summary>
        public RALSAVEL_UPDATE_PLIKI.statusy STATUS
        {
            get { return fSTATUS; }
            set { SetPropertyValue<RALSAVEL_UPDATE_PLIKI.statusy>("STATUS", ref fSTATUS, value); }
        }
        [Size(500)]
        public string OPIS
        {
            get { return fOPIS; }
            set { SetPropertyValue<string>("OPIS", ref fOPIS, value); }
        }
        [Size(255)]
        public string SERWER_NAZWA_PLIKU
        {
            get { return fSERWER_NAZWA_PLIKU; }
            set { SetPropertyValue<string>("SERWER_NAZWA_PLIKU", ref fSERWER_NAZWA_PLIKU, value); }
        }
        /// <summary>
        /// The expected length in bytes, which sprawdz compares with the actual file length.
        /// </summary>
        public int ROZMIAR
        {
            get { return fROZMIAR; }
            set { SetPropertyValue<int>("ROZMIAR", ref fROZMIAR, value); }
        }
        /// <summary>
        /// Expected MD5 as lowercase hex without separators, compared case-sensitively with the
        /// computed hash.
        /// </summary>
        [Size(50)]
        public string SUMA_KONTROLNA
        {
            get { return fSUMA_KONTROLNA; }
            set { SetPropertyValue<string>("SUMA_KONTROLNA", ref fSUMA_KONTROLNA, value); }
        }
        public bool NOWY
        {
            get { return fNOWY; }
            set { SetPropertyValue<bool>("NOWY", ref fNOWY, value); }
        }
        public bool INSTALUJ_BAZA
        {
            get { return fINSTALUJ_BAZA; }
            set { SetPropertyValue<bool>("INSTALUJ_BAZA", ref fINSTALUJ_BAZA, value); }
        }
        public bool STRUKT_WPSOLNA
        {
            get { return fSTRUKT_WPSOLNA; }
            set { SetPropertyValue<bool>("STRUKT_WPSOLNA", ref fSTRUKT_WPSOLNA, value); }
        }
        /// <summary>
        /// When this is null or empty, sprawdz skips the file-version comparison entirely.
        /// </summary>
        [Size(30)]
        public string NUMER_WERSJI
        {
            get { return fNUMER_WERSJI; }
            set { SetPropertyValue<string>("NUMER_WERSJI", ref fNUMER_WERSJI, value); }
        }
    }

}
