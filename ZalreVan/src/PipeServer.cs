/*
 * Runs a single-instance named pipe server on a background thread that answers requests sent by
 * PipeClient. uruchomPipeServer builds the pipe, with an access list on Windows, and starts
 * ServerThread. That thread loops accepting one client at a time: it greets with CONN_OK, reads a
 * PipeWymiana as XML, runs its obsluga and writes back a PipeWymiana whose akcja reports the
 * outcome. All state is held in static fields. stop ends the loop by clearing dzialanie and then
 * connecting to the pipe itself so the blocked wait returns.
 */
using System;
using System.Threading;
using System.IO;
using System.IO.Pipes;
using System.Xml.Serialization;
using System.Xml;
using AlmeVik;
using PELSANIA.RALSAVEL.RD.Base;
using System.Security.Principal;
using System.Diagnostics;

namespace ZalreVan
{
    public static class PipeServer
    {
        /// <summary>
        /// Scratch holders for building the access list; each is reassigned as rules are added.
        /// </summary>
        private static SecurityIdentifier sid { get; set; }
        private static PipeAccessRule rule { get; set; }
        private static PipeSecurity sec { get; set; }


        /// <summary>
        /// Passed as the maximum number of server instances, so only one pipe with this name can
        /// exist and clients are served one after another.
        /// </summary>
        private static int numThreads = 1;
        private static Thread server = null;
        private static NamedPipeServerStream pipeServer = null;
        static bool dzialanie;
        /// <summary>
        /// Chooses the pipe name suffix and must match the _usluga flag clients pass.
        /// </summary>
        static bool usluga;

        public static void uruchomPipeServer(bool _usluga)
        {
            dzialanie = true;
            sec = new PipeSecurity();
            usluga = _usluga;
            // The first rule grants read and write to interactively logged-on users.
            sid = new SecurityIdentifier(WellKnownSidType.InteractiveSid, null);
            rule = new PipeAccessRule(sid, PipeAccessRights.ReadWrite, System.Security.AccessControl.AccessControlType.Allow);
            sec.AddAccessRule(rule);

            // Reassigning sid and rule does not remove the first rule, which sec already holds;
            // this adds a second one for LocalSystem.
            sid = new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null);
            rule = new PipeAccessRule(sid, PipeAccessRights.ReadWrite, System.Security.AccessControl.AccessControlType.Allow);
            sec.AddAccessRule(rule);

            // Access rules can be handed over on Windows only; Mono refuses a PipeSecurity.
            pipeServer = Environment.OSVersion.Platform == PlatformID.Win32NT
                ? new NamedPipeServerStream("wapropipe" + (usluga ? "usluga" : "aplikacja"), PipeDirection.InOut, numThreads
            , PipeTransmissionMode.Byte, PipeOptions.None, 0, 0, sec)
                : new NamedPipeServerStream("wapropipe" + (usluga ? "usluga" : "aplikacja"), PipeDirection.InOut, numThreads, PipeTransmissionMode.Byte, PipeOptions.None);
            server = new Thread(ServerThread);
            server.Start();
        }

        /// <summary>
        /// Connects to its own pipe and reads the greeting only to wake ServerThread out of
        /// WaitForConnection; it sends no request.
        /// </summary>
        private static void PipeClientstart()
        {
            NamedPipeClientStream pipeClient = null;
            try
            {
                pipeClient = new NamedPipeClientStream(".", "wapropipe" + (usluga ? "usluga" : "aplikacja"), PipeDirection.InOut, PipeOptions.None, TokenImpersonationLevel.Impersonation);
                pipeClient.Connect(5000);
                StreamString ss = new StreamString(pipeClient);
                ss.ReadString();
                pipeClient.Close();
            }
            catch (Exception err)
            {
                pipeClient?.Dispose();
                LogZdarzen.dodaj_log("Błąd odczytu danych z aplikacji " + err.Message, true);
            }
        }

        /// <summary>
        /// dzialanie must be cleared before the self-connection, so the server sees false after
        /// sending CONN_OK, skips reading a request, disconnects and leaves the loop. The join then
        /// waits up to 10 seconds for the thread to finish.
        /// </summary>
        public static void stop()
        {
            dzialanie = false;
            PipeClientstart();
            server?.Join(10000);
        }

        private static void ServerThread(object data)
        {
            try
            {
                while (dzialanie)
                {
                    // Blocks until a client connects; stop relies on a connection to get past this
                    // line.
                    pipeServer.WaitForConnection();
                    try
                    {
                        StreamString ss = new StreamString(pipeServer);

                        ss.WriteString("CONN_OK");
                        // Checked again after the greeting, because the wake-up connection from
                        // stop sends no request to read.
                        if (dzialanie)
                        {
                            string xmlin = ss.ReadString();

                            XmlSerializer deserializer = new XmlSerializer(typeof(PipeWymiana));
                            PipeWymiana wymiana = new PipeWymiana();

                            string xml = "";
                            PipeWymiana zwrot = new PipeWymiana();
                            zwrot.serwer = AlmeVik.Polaczenie.serwerWU;
                            zwrot.baza = AlmeVik.Polaczenie.bazaRALSAVEL;
                            zwrot.user = System.Environment.UserName;


                            using (TextReader reader = new StringReader(xmlin))
                            {
                                wymiana = (PipeWymiana)deserializer.Deserialize(reader);
                            }
                            // A request that deserialises is answered with powodzenie, except a
                            // program verification whose obsluga set blad_weryfikacji_prg; that
                            // one is answered with blad_weryfikacji_prg, so the client's
                            // odczyt_XML returns true.
                            if (wymiana != null)
                            {
                                wymiana.obsluga();


                                zwrot.akcja = PipeWymiana.akcje.powodzenie;
                                if (wymiana.akcja == PipeWymiana.akcje.weryfikacja_programu && wymiana.blad_weryfikacji_prg)
                                {
                                    zwrot.akcja = PipeWymiana.akcje.blad_weryfikacji_prg;
                                }
                            }
                            else
                            {
                                zwrot.akcja = PipeWymiana.akcje.blad;
                            }

                            // If serialisation fails this is an empty string, which the client
                            // cannot parse and so treats as a verification error.
                            xml = zapis_XML(zwrot);

                            ss.WriteString(xml);
                        }
                    }
                    catch (Exception err)
                    {
                        // A failure with one client is logged and only that connection is dropped;
                        // the loop goes on.
                        HandleException.SaveToEventLog("Błąd odczytu danych z aplikacji " + err.Message, EventLogEntryType.Error);
                    }
                    // Disconnect is required before the same server stream can accept the next
                    // client.
                    pipeServer.Disconnect();
                }
                // Under Mono a pipe left open still accepts connections; disposing it ends them as on Windows.
                pipeServer.Dispose();
            }
            catch (Exception err)
            {
                HandleException.SaveToEventLog("Błąd odczytu danych z aplikacji " + err.Message, EventLogEntryType.Error);
                // Failures outside the per-client handling, such as in WaitForConnection, are
                // logged and rethrown, which ends the thread.
                throw;
            }
        }

        private static string zapis_XML(PipeWymiana zwrot)
        {
            try
            {
                XmlSerializer serializer = new XmlSerializer(typeof(PipeWymiana));

                using (StringWriter sww = new StringWriter())
                {
                    using (XmlWriter writer = XmlWriter.Create(sww))
                    {
                        serializer.Serialize(writer, zwrot);
                        return sww.ToString(); // Your XML
                    }
                }
            }
            catch (Exception err)
            {
                HandleException.SaveToEventLog("Wystąpił błąd podczas deserializacji XML serwer!\r\n" + err.Message, EventLogEntryType.Error);
            }
            return "";

        }

    }

}
