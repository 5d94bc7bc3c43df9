using System;
using System.Diagnostics;
using System.Management;
using System.Runtime.InteropServices;

namespace LorriLia
{
    /// <summary>
    /// Funkcje pomocnicze procesów i okien systemu.
    /// </summary>
    internal static class Funkcje
    {
        /// <summary>
        /// Przenosi okno na pierwszy plan.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Użytkownik, do którego należy proces (WMI); pusty tekst, gdy nie można go ustalić.
        /// </summary>
        public static string GetProcessOwner(int processId)
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * From Win32_Process Where ProcessID = " + processId.ToString()))
                {
                    foreach (ManagementObject mo in searcher.Get())
                    {
                        string[] args = new string[] { string.Empty, string.Empty };
                        if (Convert.ToInt32(mo.InvokeMethod("GetOwner", args)) == 0)
                            return args[0];
                    }
                }
            }
            catch
            { }
            return "";
        }

        /// <summary>
        /// Czy działa proces o podanej nazwie.
        /// </summary>
        public static bool applicationProcessExists(string nazwa)
        {
            return Process.GetProcessesByName(nazwa).Length > 0;
        }
    }
}
