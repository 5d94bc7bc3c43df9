using System;
using System.Diagnostics;

namespace PELSANIA.RALSAVEL.RD.Base
{
    /// <summary>
    /// Zapis błędów i komunikatów do dziennika zdarzeń systemu.
    /// </summary>
    public static class HandleException
    {
        /// <summary>
        /// Źródło wpisów w dzienniku zdarzeń.
        /// </summary>
        private const string zrodlo = "RALSAVEL Update";

        /// <summary>
        /// Zapisuje komunikat w dzienniku zdarzeń aplikacji.
        /// </summary>
        /// <param name="message">Treść komunikatu.</param>
        /// <param name="type">Rodzaj wpisu.</param>
        public static void SaveToEventLog(string message, EventLogEntryType type)
        {
            try
            {
                if (!EventLog.SourceExists(zrodlo))
                    EventLog.CreateEventSource(zrodlo, "Application");
                EventLog.WriteEntry(zrodlo, message, type);
            }
            catch (Exception ex)
            {
                // Callers log from their own catch blocks, so a log that cannot be written must
                // not throw; the message goes to the trace listeners instead.
                Trace.WriteLine(type + ": " + message + " (" + ex.Message + ")");
            }
        }

        /// <summary>
        /// Kieruje nieobsłużone wyjątki do dziennika zdarzeń.
        /// </summary>
        public static void Register()
        {
            AppDomain.CurrentDomain.UnhandledException += (s, e) =>
                SaveToEventLog("Nieobsłużony wyjątek: " + e.ExceptionObject, EventLogEntryType.Error);
        }
    }
}
