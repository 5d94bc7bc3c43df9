/*
 * A Windows service which, on start, writes an event log entry, starts a pipe server and sets a
 * timer whose handler calls SynchronizacjaProgramow.obsluga_uslugi. The first tick comes after 15
 * seconds. Each tick stops the timer, raises the interval to ten minutes and starts the timer
 * again only after the call returns, so runs do not overlap. Stop, pause and continue each log an
 * event and stop or restart that same timer, so OnStart must have run first.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceProcess;
using System.Threading;
using System.Timers;
using PELSANIA.RALSAVEL.RD.Base;
using ZalreVan;

namespace WaproUpdateService 
{
    public class WaproService : ServiceBase
    {
        private System.Timers.Timer timer;
        private IContainer components;

        public WaproService()
        {
            InitializeComponent();
        }

        protected override void OnStart(string[] args)
        {
            HandleException.Register();
            HandleException.SaveToEventLog("Uruchomienie usługi RalsavelUpdateUsluga", EventLogEntryType.Information);
            PipeServer.uruchomPipeServer(true);
            timer = new System.Timers.Timer();
            // Short first delay; the first OnTimer call lifts it to 600000 ms, which is ten
            // minutes.
            timer.Interval = 15000;
            timer.Elapsed += new System.Timers.ElapsedEventHandler(this.OnTimer);
            timer.Start();
        }

        public void OnTimer(object sender, ElapsedEventArgs args)
        {
            // Stopping first keeps the next Elapsed event from starting a second run while this
            // one is still working.
            timer.Stop();
            if (timer.Interval < 600000)
            {
                timer.Interval = 600000;
            }
            try
            {
                SynchronizacjaProgramow.obsluga_uslugi();
            }
            finally
            {
                // Restarting in finally keeps the ten-minute cycle going even when the call
                // throws.
                timer.Start();
            }
        }

        protected override void OnStop()
        {
            PipeServer.stop();
            HandleException.SaveToEventLog("Zakończenie działania usługi RalsavelUpdateUsluga", EventLogEntryType.Information);
            timer.Stop();
        }

        protected override void OnPause()
        {
            HandleException.SaveToEventLog("Zatrzymanie działania usługi RalsavelUpdateUsluga", EventLogEntryType.Information);
            timer.Stop();
        }

        protected override void OnContinue()
        {
            HandleException.SaveToEventLog("Wznowienie działania usługi RalsavelUpdateUsluga", EventLogEntryType.Information);
            timer.Start();
        }

        protected override void Dispose(bool disposing) 
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The ServiceName set here has to match the name the service was installed under.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.ServiceName = "RalsavelUpdateUsluga";
        }
    }
}
