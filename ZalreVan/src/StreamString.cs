using System;
using System.IO;
using System.Text;

namespace ZalreVan
{
    /// <summary>
    /// Wymiana tekstów przez strumień potoku: długość (4 bajty) i treść w UTF-8.
    /// </summary>
    public class StreamString
    {
        private readonly Stream strumien;

        public StreamString(Stream _strumien)
        {
            strumien = _strumien;
        }

        /// <summary>
        /// Odczytuje jeden tekst ze strumienia.
        /// </summary>
        public string ReadString()
        {
            int dlugosc = BitConverter.ToInt32(czytaj(4), 0);
            return Encoding.UTF8.GetString(czytaj(dlugosc));
        }

        /// <summary>
        /// Zapisuje jeden tekst do strumienia.
        /// </summary>
        /// <returns>Liczba zapisanych bajtów treści.</returns>
        public int WriteString(string _tekst)
        {
            byte[] tresc = Encoding.UTF8.GetBytes(_tekst ?? "");
            strumien.Write(BitConverter.GetBytes(tresc.Length), 0, 4);
            strumien.Write(tresc, 0, tresc.Length);
            strumien.Flush();
            return tresc.Length;
        }

        private byte[] czytaj(int _ile)
        {
            byte[] bufor = new byte[_ile];
            int odczytano = 0;
            while (odczytano < _ile)
            {
                int n = strumien.Read(bufor, odczytano, _ile - odczytano);
                if (n == 0)
                    throw new EndOfStreamException("Potok został zamknięty.");
                odczytano += n;
            }
            return bufor;
        }
    }
}
