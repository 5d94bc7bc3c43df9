/*
 * Sets up visual styles and skins, takes a server and database from the command line or else from
 * a login dialog, and then runs the main window with them.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.UserSkins;
using AlmeVik;

namespace LorriLia
{
    internal static class Program
    {
        /// <summary>
        /// Główny punkt wejścia dla aplikacji.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            BonusSkins.Register();
            SkinManager.EnableFormSkins();
            UserLookAndFeel.Default.SetSkinStyle("DevExpress Style");

            string serwer = "";
            string baza = "";
            string baza_zmien = "";

            // ------------------------------------------------------
            try
            {
                // With fewer than two arguments the indexing throws and the catch empties both
                // values, so the login path runs.
                serwer = args[0];
                baza = args[1];
            }
            catch
            {
                serwer = "";
                baza = "";
            }
            // A third argument is optional and goes to the main window unchanged.
            if (args.Length > 2)
            {
                baza_zmien = args[2];
            }

            if (string.IsNullOrEmpty(serwer))
            {
                // If the login does not connect, the process is killed and the main window never
                // opens; on success the database stays empty.
                Logowanie logowanie = new Logowanie();
                if (logowanie.polaczano)
                {
                    serwer = logowanie.serwer;
                    baza = "";
                }
                else
                {
                    Process.GetCurrentProcess().Kill();
                    return;
                }
            }
            // ------------------------------------------------------

            if (!string.IsNullOrEmpty(serwer))
            {
                Application.Run(new OknoGlowne(serwer, baza, baza_zmien));
            }
        }
    }
}
