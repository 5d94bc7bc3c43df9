/*
 * Picks which stored notifications apply to the current machine and Windows user, shows them as
 * Windows toasts and handles clicks on them. zaladuj rebuilds the shared static collections and
 * writes a display row for each notification, so each one counts as new only once. Before it
 * filters, it calls aktualizacjaID, which stamps the Windows user name on login rows of running
 * programs owned by this user. pokaz turns a record into a toast whose arguments carry the record
 * ID and an action. Toast_Activated parses them back and opens a link, the details dialog, the
 * program through obslugaProgramu, or the notification window. obslugaProgramu reads programy, so
 * zaladuj has to run before it, and all database work goes through the shared unit of work
 * AlmeVik.Polaczenie.uwork_powiadomienia.
 */
using DevExpress.Xpo;
using Microsoft.Toolkit.Uwp.Notifications;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading;
using Windows.UI.Notifications;
using AlmeVik.RALSAVEL_UPDATE;

namespace WaproUpdatePowiadomienia
{
    public static class ObslugaPowiadomien
    {
        /// <summary>
        /// Serializes zaladuj so that two loads never rebuild the shared lists at the same time; no
        /// other method takes this lock.
        /// </summary>
        private static readonly object m_oPadlock = new object();


        /// <summary>
        /// Notifications that received their first display row in the latest zaladuj run; the list
        /// is replaced, not appended, on every run.
        /// </summary>
        public static List<RALSAVEL_UPDATE_POWIADOMIENIA> nowePowiadomienia { get; set; }

        /// <summary>
        /// Notifications this user has seen before and not removed (DATA_USUNIECIA still
        /// DateTime.MinValue); a notification lands in at most one of the two lists.
        /// </summary>
        public static List<RALSAVEL_UPDATE_POWIADOMIENIA> wszystkiePowiadomienia { get; set; }

        /// <summary>
        /// All program rows, unfiltered; obslugaProgramu looks up the process name here by program
        /// code.
        /// </summary>
        public static XPCollection<RALSAVEL_PROGRAMY> programy { get; set; }

        /// <summary>
        /// Active program rows whose INSTALACJA matches this machine; a notification tied to a
        /// program is dropped unless that program is here.
        /// </summary>
        public static XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE> programy_zainstalowane { get; set; }

        public static void wyczysc()
        {
            // Clears this application's toasts from the Windows notification history; database
            // rows are not touched.
            ToastNotificationManagerCompat.History.Clear();
        }

        public static void zaladuj()
        {
            try
            {
                // The finally below releases the lock after the error dialog, if any, has been
                // closed.
                Monitor.Enter(m_oPadlock);

                DevExpress.Data.CurrencyDataController.DisableThreadingProblemsDetection = true;


                programy = new XPCollection<RALSAVEL_PROGRAMY>(AlmeVik.Polaczenie.uwork_powiadomienia);
                // Reload before Load forces a fresh read instead of reusing objects already cached
                // in the shared session.
                programy.Reload();
                programy.Load();

                programy_zainstalowane = new XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE>(AlmeVik.Polaczenie.uwork_powiadomienia);
                // Criteria goes into the database query; both sides are upper-cased, so "pc01"
                // matches "PC01".
                programy_zainstalowane.Criteria = DevExpress.Data.Filtering.CriteriaOperator.Parse("upper(INSTALACJA) = ? and AKTYWNY = 1", Environment.MachineName.ToUpper());
                programy_zainstalowane.Reload();
                programy_zainstalowane.Load();

                // Runs before the login history below is read, so rows it just claimed for this
                // Windows user pass the UZYTKOWNIK_WIN filter.
                aktualizacjaID();


                XPCollection<RALSAVEL_UPDATE_HISTORIA_LOGOWAN_USR> historia_logowan = new XPCollection<RALSAVEL_UPDATE_HISTORIA_LOGOWAN_USR>(AlmeVik.Polaczenie.uwork_powiadomienia);
                // Logins of this machine and Windows user only; they decide below whether a
                // user-targeted notification reaches this user.
                historia_logowan.Criteria = DevExpress.Data.Filtering.CriteriaOperator.Parse("upper(STANOWISKO) = ? and upper(UZYTKOWNIK_WIN) = ?", Environment.MachineName.ToUpper(), Environment.UserName.ToUpper());
                historia_logowan.Reload();
                historia_logowan.Load();

                nowePowiadomienia = new List<RALSAVEL_UPDATE_POWIADOMIENIA>();

                wszystkiePowiadomienia = new List<RALSAVEL_UPDATE_POWIADOMIENIA>();

                XPCollection<RALSAVEL_UPDATE_POWIADOMIENIA> powiadomienia = new XPCollection<RALSAVEL_UPDATE_POWIADOMIENIA>(AlmeVik.Polaczenie.uwork_powiadomienia);
                // Notifications whose validity date has passed are left out; newest-first sorting
                // carries over into both result lists.
                powiadomienia.Filter = DevExpress.Data.Filtering.CriteriaOperator.Parse("[DATA_WAZNOSCI] >= ?", DateTime.Now);//dodane ograniczenie powiadomien do daty obowiazywania
                SortingCollection srt = new SortingCollection();
                srt.Add(new SortProperty("DATA_DODANIA", DevExpress.Xpo.DB.SortingDirection.Descending));
                powiadomienia.Sorting = srt;

                powiadomienia.Reload();
                powiadomienia.Load();

                // Each notification passes up to three filters, and any failing one returns early
                // and skips it; for example PRG_KOD 0, empty HOST and no target users reaches
                // every user on every machine.
                powiadomienia.ToList().ForEach(en =>
                {
                    // Program code 0 means no program; any other code requires an active
                    // installation of that program on this machine.
                    if (en.PRG_KOD != 0)
                    {
                        if (programy_zainstalowane.ToList().Find(p => p.PRG_KOD.PRG_KOD == en.PRG_KOD) == null)
                        {
                            return;
                        }
                    }

                    // A non-empty HOST limits the notification to one machine, compared trimmed
                    // and case-insensitively.
                    if (!string.IsNullOrEmpty(en.HOST))
                    {
                        if (en.HOST.Trim().ToUpper() != Environment.MachineName.Trim().ToUpper())
                        {
                            return;
                        }
                    }

                    en.RALSAVEL_UPDATE_POWIADOMIENIA_Us.Reload();
                    en.RALSAVEL_UPDATE_POWIADOMIENIA_Us.Load();

                    // A non-empty user list limits it to users who logged into that program and
                    // database from here; such a notification lacking a program code or database
                    // is never shown.
                    if (en.RALSAVEL_UPDATE_POWIADOMIENIA_Us.Count > 0)
                    {
                        if (en.PRG_KOD == 0 || string.IsNullOrEmpty(en.BAZA))
                        {
                            return;
                        }

                        // Passes when some login row of this user has an ID_UZYTKOWNIKA from the
                        // notification's user list, the same BAZA_DANYCH and the same program
                        // code.
                        if (historia_logowan.ToList().Find(h => en.RALSAVEL_UPDATE_POWIADOMIENIA_Us.ToList().Find(u => u.ID_UZYTKOWNIA == h.ID_UZYTKOWNIKA) != null && h.BAZA_DANYCH == en.BAZA && h.PRG_KOD.PRG_KOD == en.PRG_KOD) == null)
                        {
                            return;
                        }
                    }

                    en.RALSAVEL_UPDATE_POWIADOMIENIA_USR_HISTs.Reload();
                    en.RALSAVEL_UPDATE_POWIADOMIENIA_USR_HISTs.Load();


                    // Display rows are kept per machine and Windows user, matched
                    // case-insensitively; the first match is used.
                    var h = en.RALSAVEL_UPDATE_POWIADOMIENIA_USR_HISTs.ToList().Find(u => u.STANOWISKO.ToUpper() == Environment.MachineName.ToUpper() && u.UZYTKOWNIK.ToUpper() == Environment.UserName.ToUpper());

                    // First sight: with the display row saved now, the next zaladuj puts this
                    // notification in wszystkiePowiadomienia instead of nowePowiadomienia.
                    if (h == null)
                    {
                        h = new RALSAVEL_UPDATE_POWIADOMIENIA_USR_HIST(AlmeVik.Polaczenie.uwork_powiadomienia);

                        h.DATA_WYSWIETLENIA = DateTime.Now;
                        h.IDREF = en;
                        h.STANOWISKO = Environment.MachineName;
                        h.UZYTKOWNIK = Environment.UserName;
                        h.Save();

                        nowePowiadomienia.Add(en);
                        en.pobierz_firme();
                    }
                    else
                    {
                        // A set DATA_USUNIECIA means the user removed the notification, so it goes
                        // into neither list.
                        if (h.DATA_USUNIECIA == DateTime.MinValue)
                        {
                            wszystkiePowiadomienia.Add(en);
                            en.pobierz_firme();
                        }
                    }



                });

                // Commits the display rows saved in the loop as one transaction.
                powiadomienia.Session.CommitTransaction();

            }
            catch (Exception ex)
            {
                // Only the exception message is shown; the lists keep whatever was added before
                // the failure.
                PowiadomienieMessage pm = new PowiadomienieMessage(ex.Message, false);
                pm.ShowDialog();
            }
            finally
            {
                Monitor.Exit(m_oPadlock);
            }

        }


        /// <summary>
        /// Assigns login rows on this machine that have no UZYTKOWNIK_WIN to the current Windows
        /// user when their stored process ID belongs to a running process with the same owner as
        /// this application. obslugaProgramu also calls it before searching running programs, so
        /// instances started since the last load are already claimed.
        /// </summary>
        public static void aktualizacjaID()
        {
            try
            {

                // User name, without domain, that owns this application's process; it is compared
                // with the owners of program processes, and it is "NO OWNER" if WMI fails.
                string userbz = GetProcessOwner(System.Diagnostics.Process.GetCurrentProcess().Id);

                XPCollection<RALSAVEL_UPDATE_HISTORIA_LOGOWAN_USR> historia_logowan = new XPCollection<RALSAVEL_UPDATE_HISTORIA_LOGOWAN_USR>(AlmeVik.Polaczenie.uwork_powiadomienia);
                historia_logowan.Criteria = DevExpress.Data.Filtering.CriteriaOperator.Parse("upper(STANOWISKO) = ?", Environment.MachineName.ToUpper());
                historia_logowan.Reload();
                historia_logowan.Load();
                // Each row is reloaded so the empty UZYTKOWNIK_WIN test sees current database
                // values, not ones cached in the session.
                historia_logowan.ToList().ForEach(en => en.Reload());

                // Only unclaimed rows are processed; rows that already carry a Windows user stay
                // as they are.
                historia_logowan.ToList().FindAll(en => string.IsNullOrEmpty(en.UZYTKOWNIK_WIN)).ForEach(en =>
                {
                    // An older row of this user for the same database and program is deleted when
                    // this row is claimed. This keeps one login row per user, database and program.
                    var h = historia_logowan.ToList().Find(ed => !string.IsNullOrEmpty(ed.UZYTKOWNIK_WIN) ? (ed.UZYTKOWNIK_WIN.ToUpper() == Environment.UserName.ToUpper() && ed.BAZA_DANYCH == en.BAZA_DANYCH && ed.PRG_KOD == en.PRG_KOD) : false);

                    // Processes with the program's process name for every user; the loop keeps the
                    // one whose ID equals ID_PROCESU compared as text, e.g. stored "4312" matches
                    // process 4312.
                    System.Diagnostics.Process[] processList = System.Diagnostics.Process.GetProcessesByName(en.PRG_KOD.NAZWA_PROCESU);

                    if (processList != null)
                    {
                        processList.ToList().ForEach(p =>
                        {
                            if (en.ID_PROCESU != p.Id.ToString())
                            {
                                return;
                            }

                            // The process must have the same owner as this application, so a row
                            // belonging to another user's session on this machine stays unclaimed.
                            if (GetProcessOwner(p.Id) == userbz)
                            {
                                if (h != null)
                                {
                                    h.Delete();
                                }
                                en.UZYTKOWNIK_WIN = Environment.UserName;
                                en.Save();
                            }
                        });
                    }

                });

                // Commits the deletions and claims together in the shared unit of work.
                AlmeVik.Polaczenie.uwork_powiadomienia.CommitTransaction();
            }
            catch (Exception ex)
            {
                PowiadomienieMessage pm = new PowiadomienieMessage(ex.Message, false);
                pm.ShowDialog();
            }

        }

        //zrobienie powiadomienia
        public static void pokaz(RALSAVEL_UPDATE_POWIADOMIENIA _powiadomienie)
        {

            // The ID argument comes back with every activation, body click or button, and
            // Toast_Activated turns it into a criteria for this record.
            ToastContentBuilder builder = new ToastContentBuilder();
            builder.AddArgument("ID", _powiadomienie.ID);
            builder.AddText(_powiadomienie.NAGLOWEK);
            builder.AddText(_powiadomienie.TRESC);

            // Counts the optional buttons already added; with both link and details present (btnc
            // 2) the open button gets the shorter label.
            int btnc = 0;

            //nowy przycisk URL "Strona www"
            if (!string.IsNullOrEmpty(_powiadomienie.LINK))
            {
                // The link travels in the button's arguments under "adres" and is read back from
                // there on click.
                builder.AddButton(new ToastButton()
                    .SetContent("Strona www")
                    .AddArgument("action", "stronawww")
                    .AddArgument("adres", _powiadomienie.LINK));
                btnc++;
            }

            //nowy przycisk "Szczegóły"
            if (!string.IsNullOrEmpty(_powiadomienie.SZCZEGOLY))
            {
                // Only the action is sent; the record is loaded again by its ID when clicked.
                builder.AddButton(new ToastButton()
                    .SetContent("Szczegóły")
                    .AddArgument("action", "szczegoly"));
                btnc++;
            }


            //nowy przycisk "Otwórz w programie" lub "Otwórz" jeśli jest URL i szczegóły
            if (_powiadomienie.URUCHOM_PRG)
            {
                var btn = new ToastButton().AddArgument("action", "otworz");
                if (btnc < 2)
                {
                    btn.SetContent("Otwórz w programie");
                }
                else
                {
                    btn.SetContent("Otwórz");
                }

                builder.AddButton(btn);
            }

            builder.Show(toast =>
            {
                // The toast leaves the notification history four hours after showing or at
                // restart, whichever comes first.
                toast.ExpirationTime = DateTime.Now.AddHours(4);
                toast.ExpiresOnReboot = true;

                // Any positive PRIORYTET gives high priority; zero or negative gives the default.
                if (_powiadomienie.PRIORYTET > 0)
                {
                    toast.Priority = Windows.UI.Notifications.ToastNotificationPriority.High;
                }
                else
                {
                    toast.Priority = Windows.UI.Notifications.ToastNotificationPriority.Default;
                }

                toast.Activated += Toast_Activated;
            });
        }

        /// <summary>
        /// Only the callback passed last is kept. Activating an older toast from
        /// utworzPowiadomienie runs the newest callback.
        /// </summary>
        static Action functionToPass = null;

        /// <summary>
        /// Shows a plain toast, apart from the database notifications, that runs the given callback
        /// when clicked; the callback is stored before the toast is shown.
        /// </summary>
        public static void utworzPowiadomienie(string _naglowek, string _tresc, Action _functionToPass)
        {
            functionToPass = _functionToPass;

            ToastContentBuilder builder = new ToastContentBuilder();
            builder.AddText(_naglowek);
            builder.AddText(_tresc);

            builder.Show(toast =>
            {
                // Two-minute lifetime and always high priority, unlike the four hours used by
                // pokaz.
                toast.ExpirationTime = DateTime.Now.AddMinutes(2);
                toast.ExpiresOnReboot = true;
                toast.Priority = Windows.UI.Notifications.ToastNotificationPriority.High;

                toast.Activated += Toast_Activated1;
            });
        }

        private static void Toast_Activated1(ToastNotification sender, object args)
        {
            functionToPass();
        }

        //zdarzenie kliknięcia powiadomienia lub przycisku
        private static void Toast_Activated(ToastNotification sender, object args)
        {
            try
            {
                var e = ((ToastActivatedEventArgs)args);

                string IDs = "";

                // Arguments is a ';'-separated list of key=value pairs. IDs keeps the key with its
                // value, so "action=szczegoly;ID=42" gives "ID=42", which later serves directly as
                // the criteria string for that record; an empty IDs blocks all three actions.
                int ind = e.Arguments.IndexOf("ID=");

                if (ind > -1)
                {
                    IDs = e.Arguments.Substring(ind);

                    ind = IDs.IndexOf(";");

                    if (ind > 0)
                    {
                        IDs = IDs.Substring(0, ind);
                    }
                }

                // The branches look for action names anywhere in the string, in the order link,
                // details, open; a body click carries no action and ends in the last branch.
                if (e.Arguments.Contains("stronawww") && !string.IsNullOrEmpty(IDs))
                {
                    string URL = "";

                    ind = e.Arguments.IndexOf("adres=");

                    if (ind > -1)
                    {
                        // 6 is the length of "adres=", so the value starts right after the key,
                        // and the cut at ';' drops any pairs that follow.
                        URL = e.Arguments.Substring(ind + 6);
                    }

                    if (!string.IsNullOrEmpty(URL))
                    {
                        ind = URL.IndexOf(";");

                        if (ind > 0)
                        {
                            URL = URL.Substring(0, ind);
                        }
                        // The toast escapes '%', ';' and '=' in argument values.
                        URL = Uri.UnescapeDataString(URL);
                    }

                    Uri adresUri;
                    // Only absolute http or https addresses are opened with the default handler;
                    // anything else is ignored without a message.
                    if (!string.IsNullOrEmpty(URL)
                        && Uri.TryCreate(URL.Trim(), UriKind.Absolute, out adresUri)
                        && (adresUri.Scheme == Uri.UriSchemeHttp || adresUri.Scheme == Uri.UriSchemeHttps))
                    {
                        System.Diagnostics.Process.Start(adresUri.AbsoluteUri);
                    }

                }
                else if (e.Arguments.Contains("szczegoly") && !string.IsNullOrEmpty(IDs))
                {
                    // WPF windows need an STA thread with its own dispatcher; Join keeps the
                    // handler waiting until the dialog is closed.
                    System.Threading.Thread thrd = new Thread(new ThreadStart(() =>
                    {
                        System.Threading.SynchronizationContext.SetSynchronizationContext(new System.Windows.Threading.DispatcherSynchronizationContext(System.Windows.Threading.Dispatcher.CurrentDispatcher));

                        XPCollection<RALSAVEL_UPDATE_POWIADOMIENIA> powiadomienia = new XPCollection<RALSAVEL_UPDATE_POWIADOMIENIA>(AlmeVik.Polaczenie.uwork_powiadomienia);
                        // An IDs value such as "ID=42" is a valid criteria, so this loads just
                        // that notification.
                        powiadomienia.CriteriaString = IDs;
                        powiadomienia.Reload();
                        powiadomienia.Load();

                        if (powiadomienia.Count > 0)
                        {
                            Szczegoly sp = new Szczegoly(powiadomienia.ToList().FirstOrDefault<RALSAVEL_UPDATE_POWIADOMIENIA>());

                            sp.ShowDialog();
                        }

                        // The dialog has closed: the dispatcher runs only to shut down, which ends the
                        // thread and the Join above.
                        System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvokeShutdown(System.Windows.Threading.DispatcherPriority.Background);
                        System.Windows.Threading.Dispatcher.Run();

                    }));
                    thrd.IsBackground = true;
                    thrd.SetApartmentState(ApartmentState.STA);
                    thrd.Start();
                    thrd.Join();
                }
                else if (e.Arguments.Contains("otworz") && !string.IsNullOrEmpty(IDs))
                {
                    System.Threading.Thread thrd = new Thread(new ThreadStart(() =>
                    {
                        System.Threading.SynchronizationContext.SetSynchronizationContext(new System.Windows.Threading.DispatcherSynchronizationContext(System.Windows.Threading.Dispatcher.CurrentDispatcher));

                        XPCollection<RALSAVEL_UPDATE_POWIADOMIENIA> powiadomienia = new XPCollection<RALSAVEL_UPDATE_POWIADOMIENIA>(AlmeVik.Polaczenie.uwork_powiadomienia);
                        powiadomienia.CriteriaString = IDs;
                        powiadomienia.Reload();
                        powiadomienia.Load();


                        if (powiadomienia.Count > 0)
                        {
                            // Brings the notification's program to the front, or starts it.
                            obslugaProgramu(powiadomienia[0]);
                        }

                        System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvokeShutdown(System.Windows.Threading.DispatcherPriority.Background);
                        System.Windows.Threading.Dispatcher.Run();

                    }));
                    thrd.IsBackground = true;
                    thrd.SetApartmentState(ApartmentState.STA);
                    thrd.Start();
                    thrd.Join();
                }
                else if (!OknoPowiadomien.otwarte)
                {
                    // Also reached by a body click or by any action without an ID; nothing opens
                    // while a notification window is already open.
                    System.Threading.Thread thrd = new Thread(new ThreadStart(() =>
                    {
                        System.Threading.SynchronizationContext.SetSynchronizationContext(new System.Windows.Threading.DispatcherSynchronizationContext(System.Windows.Threading.Dispatcher.CurrentDispatcher));

                        OknoPowiadomien oknoPowiadomien = new OknoPowiadomien();

                        oknoPowiadomien.ShowDialog();

                        // ShowDialog returns once the window has closed.
                        System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvokeShutdown(System.Windows.Threading.DispatcherPriority.Background);

                        System.Windows.Threading.Dispatcher.Run();

                    }));
                    thrd.IsBackground = true;
                    thrd.SetApartmentState(ApartmentState.STA);
                    thrd.Start();
                    thrd.Join();
                }
            }
            catch (Exception ex)
            {
                // The error dialog uses the same STA thread and dispatcher pattern as the windows
                // above.
                System.Threading.Thread thrd = new Thread(new ThreadStart(() =>
                {
                    System.Threading.SynchronizationContext.SetSynchronizationContext(new System.Windows.Threading.DispatcherSynchronizationContext(System.Windows.Threading.Dispatcher.CurrentDispatcher));

                    PowiadomienieMessage pm = new PowiadomienieMessage(ex.Message, false);
                    pm.ShowDialog();

                    System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvokeShutdown(System.Windows.Threading.DispatcherPriority.Background);

                    System.Windows.Threading.Dispatcher.Run();

                }));
                thrd.IsBackground = true;
                thrd.SetApartmentState(ApartmentState.STA);
                thrd.Start();
                thrd.Join();
            }
        }



        /// <summary>
        /// GetOwner returns 0 on success and fills Args[0] with the user and Args[1] with the
        /// domain; only the user is returned. "NO OWNER" covers no matching process, a non-zero
        /// result and any exception.
        /// </summary>
        private static string GetProcessOwner(int processId)
        {
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * From Win32_Process Where ProcessID = " + processId.ToString());
                foreach (ManagementObject mo in searcher.Get())
                {
                    string[] Args = new string[] { string.Empty, string.Empty };
                    if (Convert.ToInt32(mo.InvokeMethod("GetOwner", Args)) == 0) return Args[0];
                }
                return "NO OWNER";
            }
            catch
            {
                return "NO OWNER";
            }
        }


        /// <summary>
        /// Both are posted to a running program's main window: WM_SETFOCUS first, then this message
        /// with the database ID as wParam and the launch parameters as lParam.
        /// </summary>
        public const uint WM_COMMAND = 0x8001;
        public const uint WM_SETFOCUS = 0x0007;

        /// <summary>
        /// PostMessage queues the message and returns without waiting for the target window to
        /// handle it.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern bool PostMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);

        /// <summary>
        /// Sends the notification's database ID and parameters to a matching running instance of
        /// its program, or starts a new instance with them when none matches; errors appear as a
        /// message dialog.
        /// </summary>
        public static void obslugaProgramu(RALSAVEL_UPDATE_POWIADOMIENIA powiadomienie_rekord)
        {
            try
            {

                // A notification without a program has nothing to open.
                if (powiadomienie_rekord.PRG_KOD == 0)
                {
                    return;
                }


                string userbz = GetProcessOwner(System.Diagnostics.Process.GetCurrentProcess().Id);

                // Claims freshly started instances first, so the login history read next includes
                // them.
                aktualizacjaID();

                XPCollection<RALSAVEL_UPDATE_HISTORIA_LOGOWAN_USR> historia_logowan = new XPCollection<RALSAVEL_UPDATE_HISTORIA_LOGOWAN_USR>(AlmeVik.Polaczenie.uwork_powiadomienia);
                historia_logowan.Criteria = DevExpress.Data.Filtering.CriteriaOperator.Parse("upper(STANOWISKO) = ? and upper(UZYTKOWNIK_WIN) = ?", Environment.MachineName.ToUpper(), Environment.UserName.ToUpper());
                historia_logowan.Reload();
                historia_logowan.Load();
                historia_logowan.ToList().ForEach(en => en.Reload());

                RALSAVEL_UPDATE_HISTORIA_LOGOWAN_USR his = null;


                bool bylo = false;

                // programy is filled by zaladuj; the process name of the notification's program
                // comes from it.
                var prg = programy.ToList().Find(en => en.PRG_KOD == powiadomienie_rekord.PRG_KOD);

                var process = System.Diagnostics.Process.GetProcessesByName(prg.NAZWA_PROCESU).ToList();


                // For user-targeted notifications a listed user must have logged into this
                // database and program from here; otherwise the outer catch shows the exception
                // message.
                if (powiadomienie_rekord.RALSAVEL_UPDATE_POWIADOMIENIA_Us.Count > 0)
                {
                    his = historia_logowan.ToList().Find(h => powiadomienie_rekord.RALSAVEL_UPDATE_POWIADOMIENIA_Us.ToList().Find(u => u.ID_UZYTKOWNIA == h.ID_UZYTKOWNIKA) != null && h.BAZA_DANYCH == powiadomienie_rekord.BAZA && h.PRG_KOD.PRG_KOD == powiadomienie_rekord.PRG_KOD);
                    if (his == null)
                    {
                        throw new Exception("Ostatnio zalogowany użytkownik na stanowisku " + Environment.MachineName + " nie posiada dostępu do wybranego powiadomienia.");
                    }
                }


                // Without a user list every instance owned by this application's owner gets the
                // messages; with one, only the process whose ID is stored in the matched login
                // row.
                process.ForEach(p =>
                {
                    if (powiadomienie_rekord.RALSAVEL_UPDATE_POWIADOMIENIA_Us.Count > 0)
                    {
                        if (his.ID_PROCESU != p.Id.ToString())
                        {
                            return;
                        }
                    }

                    if (GetProcessOwner(p.Id) == userbz)
                    {
                        //ustawianie okna programu na pierwszym planie za pomocą API

                        PostMessage(p.MainWindowHandle, WM_SETFOCUS, 0, 0);
                        PostMessage(p.MainWindowHandle, WM_COMMAND, powiadomienie_rekord.ID_BAZY, powiadomienie_rekord.PARAMETRY_URUCHOMIENIA);

                        bylo = true;
                    }
                });

                // No instance received the messages, so a new one is started.
                if (!bylo)
                {
                    try
                    {

                        // Refreshes the installed product list before searching it.
                        PELSANIA.RALSAVEL.WAPROProduct.RescanInstalled();

                        var product = PELSANIA.RALSAVEL.WAPROProduct.Installed.ToList().Find(en => ((int)en.Id) == prg.PRG_KOD && en.IsInstalled);

                        if (product == null)
                        {
                            throw new Exception("Nie znaleziono produktu.");
                        }

                        if (!product.IsInstalled)
                        {
                            throw new Exception("Nie znaleziono produktu.");
                        }

                        // e.g. ID_BAZY 3 and PARAMETRY_URUCHOMIENIA 17 give "3 17", the same two
                        // values a running instance receives via PostMessage.
                        string argumenty = powiadomienie_rekord.ID_BAZY.ToString() + " " + powiadomienie_rekord.PARAMETRY_URUCHOMIENIA.ToString();

                        var instancja = product.Instances.ToList().Find(en => !string.IsNullOrEmpty(en.InstallLocation));

                        var proces = new System.Diagnostics.Process();

                        proces.StartInfo.WorkingDirectory = instancja.InstallLocation;
                        // The executable sits in the first instance location that is set and is
                        // named after product.Id.
                        proces.StartInfo.FileName = System.IO.Path.Combine(instancja.InstallLocation, product.Id.ToString() + ".exe");
                        proces.StartInfo.Arguments = argumenty;
                        
                        proces.Start();

                    }
                    catch (Exception ex)
                    {
                        // Launch failures are shown here and do not reach the outer catch.
                        PowiadomienieMessage pm = new PowiadomienieMessage(ex.Message, false);
                        pm.ShowDialog();
                    }
                }


            }
            catch (Exception ex)
            {
                PowiadomienieMessage pm = new PowiadomienieMessage(ex.Message, false);
                pm.ShowDialog();
            }
        }
    }
}
