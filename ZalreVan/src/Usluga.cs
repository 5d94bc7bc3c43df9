/*
 * Checks and starts the Windows service RalsavelUpdateUsluga through one shared controller;
 * starting it first ends any process of that name.
 */
using System;
using AlmeVik;
using System.ServiceProcess;
using System.Diagnostics;
using System.Linq;

namespace ZalreVan
{
    public static class Usluga
    {
        private static ServiceController sc = new ServiceController("RalsavelUpdateUsluga");

        public static bool sprawdz_usluge()
        {
            // The controller caches Status, so it is reloaded before each check.
            sc.Refresh();
            // Any state other than Stopped, such as StartPending or Paused, counts as running.
            if (sc.Status == ServiceControllerStatus.Stopped)
            {
                return false;
            }
            
            return true;
        }

        public static void uruchom_usluge()
        {
            try
            {
                Process[] aktywne_procesy = Process.GetProcessesByName("RalsavelUpdateUsluga");
                aktywne_procesy.ToList().ForEach(en => en.Kill());                

                System.Threading.Thread.Sleep(3000);
                TimeSpan timeout = TimeSpan.FromMilliseconds(3000);

                sc.Start();
                // Waits at most 3 seconds; a timeout or a failed start goes to the catch and is
                // shown to the user, not thrown.
                sc.WaitForStatus(ServiceControllerStatus.Running, timeout);
            }
            catch(Exception ex)
            {
                Informacja.Pokaz(ex.Message, Informacja.Typy.OK);
            }
            
        }
    }
}
