/*
 * Sends one request to the local named pipe served by PipeServer and reports whether it went
 * through. PipeClientstart connects and expects the CONN_OK greeting. It then sends, as XML, a
 * PipeWymiana built from the arguments and the current connection settings, reads the XML reply
 * and closes the pipe before parsing it. zapis_XML and odczyt_XML do the conversions and,
 * depending on _usluga, pass their errors either to Informacja.Pokaz or to the event log.
 */
using System;
using System.IO;
using System.IO.Pipes;
using System.Xml.Serialization;
using System.Xml;
using AlmeVik;
using PELSANIA.RALSAVEL.RD.Base;
using System.Diagnostics;

namespace ZalreVan
{
    public static class PipeClient
    {
        public static bool PipeClientstart(bool _usluga, PipeWymiana.akcje _akcja, int prg_kod = 0, string nazwa_prg = "", string zest = "", int ilosc_plikow = 0, string wersjasqlmin= "")
        {
            NamedPipeClientStream pipeClient = null;
            try
            {
                // _usluga picks which of the two pipe names to use, so it must match the flag the
                // server side started with; Connect waits at most 5000 ms.
                pipeClient = new NamedPipeClientStream(".", "wapropipe" + (_usluga ? "usluga" : "aplikacja"), PipeDirection.InOut, PipeOptions.None, System.Security.Principal.TokenImpersonationLevel.Impersonation);
                pipeClient.Connect(5000);
                StreamString ss = new StreamString(pipeClient);

                // Any greeting other than CONN_OK ends the call with false and nothing sent.
                if (ss.ReadString() == "CONN_OK")
                {
                    PipeWymiana wymiana = new PipeWymiana();
                    wymiana.serwer = AlmeVik.Polaczenie.serwerWU;
                    wymiana.baza = AlmeVik.Polaczenie.bazaRALSAVEL;
                    wymiana.user = Environment.UserName;
                    wymiana.inst_prg = nazwa_prg;
                    wymiana.inst_zest = zest;
                    wymiana.ilosc_plikow = ilosc_plikow;
                    wymiana.akcja = _akcja;
                    wymiana.wersja_sql_min = wersjasqlmin;
                    wymiana.prg_kod = prg_kod;

                    // If serialisation fails, zapis_XML returns an empty string, and that is what
                    // gets sent.
                    ss.WriteString(zapis_XML(wymiana, _usluga));
                    string jestxml = ss.ReadString();
                    pipeClient.Close();
                    bool blad_weryfikacji_prg = odczyt_XML(jestxml, _usluga);

                    // Only a verification request looks at the reply; for every other action a
                    // completed exchange returns true whatever the server answered.
                    if (_akcja == PipeWymiana.akcje.weryfikacja_programu)
                    {
                        if (blad_weryfikacji_prg)
                        {
                            return false;
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    pipeClient.Close();
                    return false;
                }
            }
            catch
            {
                // Connection timeouts and pipe or stream errors all end here as false; pipeClient
                // can still be null if its constructor threw.
                pipeClient?.Dispose();
                return false;
            }

        }

        /// <summary>
        /// Returns true to mean a verification error: an unparseable reply and an explicit
        /// blad_weryfikacji_prg both count as one, while powodzenie or blad give false.
        /// </summary>
        static bool odczyt_XML(string xmlin, bool _usluga)
        {
            PipeWymiana wymiana = null;
            try
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(PipeWymiana));
                using (TextReader reader = new StringReader(xmlin))
                {
                    wymiana = (PipeWymiana)deserializer.Deserialize(reader);
                }
            }
            catch (Exception err)
            {
                if (_usluga)
                    Informacja.Pokaz("Wystąpił błąd podczas deserializacji XML!\r\n" + err.Message);
                else
                    HandleException.SaveToEventLog("Wystąpił błąd podczas deserializacji XML!\r\n" + err.Message, EventLogEntryType.Error);

            }
            // A failed deserialisation leaves wymiana null, for example when the reply is an empty
            // string, and that is reported as an error.
            if (wymiana == null)
                return true;
            if (wymiana.akcja == PipeWymiana.akcje.blad_weryfikacji_prg)
            {
                return true;
            }
            return false;
        }

        private static string zapis_XML(PipeWymiana wymiana, bool _usluga)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(PipeWymiana));

                using (StringWriter sww = new StringWriter())
                {
                    using (XmlWriter writer = XmlWriter.Create(sww))
                    {
                        serializer.Serialize(writer, wymiana);
                        return sww.ToString(); // Your XML
                    }
                }
            }
            catch (Exception err)
            {
                if (_usluga)
                    Informacja.Pokaz("Wystąpił błąd podczas serializacji XML!\r\n" + err.Message);
                else
                    HandleException.SaveToEventLog("Wystąpił błąd podczas serializacji XML!\r\n" + err.Message, EventLogEntryType.Error);
            }
            // Reached only after a logged failure; callers get an empty string rather than an
            // exception.
            return "";
        }
    }
}
