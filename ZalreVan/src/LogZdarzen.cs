using System;
using System.Diagnostics;
using AlmeVik.RALSAVEL_UPDATE;
using PELSANIA.RALSAVEL.RD.Base;

namespace AlmeVik
{
    /// <summary>
    /// Dziennik zdarzeń programu w tabeli RALSAVEL_UPDATE_LOG.
    /// </summary>
    public static class LogZdarzen
    {
        private static readonly object blokada = new object();

        /// <summary>
        /// Dodaje wpis do dziennika dla tego stanowiska; gdy baza jest niedostępna, wpis trafia do dziennika zdarzeń systemu.
        /// </summary>
        /// <param name="_opis">Treść wpisu.</param>
        /// <param name="_blad">Informacja czy wpis dotyczy błędu.</param>
        public static void dodaj_log(string _opis, bool _blad)
        {
            try
            {
                lock (blokada)
                {
                    RALSAVEL_UPDATE_LOG log = new RALSAVEL_UPDATE_LOG(Polaczenie.uwork_log);
                    log.INSTALACJA = Environment.MachineName.ToUpper();
                    log.OPIS = _opis;
                    log.BLAD = _blad;
                    log.DATA_WPISU = DateTime.Now;
                    log.Save();
                    log.Session.CommitTransaction();
                }
            }
            catch (Exception ex)
            {
                HandleException.SaveToEventLog(_opis + " (" + ex.Message + ")", _blad ? EventLogEntryType.Error : EventLogEntryType.Information);
            }
        }
    }
}
