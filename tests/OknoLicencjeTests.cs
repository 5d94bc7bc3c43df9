using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlmeVik;
using AlmeVik.RALSAVEL_UPDATE;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using LorriLia;
using Xunit;
using ZalreVan;

namespace Tests
{
    /// <summary>
    /// The licence window, opened as a caller would, for an active program whose database (registered in
    /// master.WAPRODBREG) holds no licence: the WaproAdmin stand-in finds none, the update server stand-in refuses.
    /// </summary>
    [Collection("Polaczenie")]
    public class OknoLicencjeTests : IDisposable
    {
        readonly SerwerTestowy srv = new SerwerTestowy();
        readonly UpdateServerStub.Server ws;

        public OknoLicencjeTests()
        {
            ws = new UpdateServerStub.Server(srv.Folder, 18731);
            ws.Start();
            Assert.True(Polaczenie.inicjuj_polaczenie(srv.Adres, "", false));
            srv.Sql("master", "IF NOT EXISTS (SELECT * FROM sysobjects WHERE name = 'WAPRODBREG') BEGIN CREATE TABLE WAPRODBREG (PRGKOD int NULL, DBNAZWA nvarchar(128) NULL) END");
            srv.Sql("master", "INSERT INTO WAPRODBREG (PRGKOD, DBNAZWA) VALUES (7, 'WAPRO_MOBILE')");
            srv.Sql("master", "CREATE DATABASE WAPRO_MOBILE");
            srv.Sql("WAPRO_MOBILE", "CREATE TABLE WAPRODBSTATE (PRGKOD int, PRGWER varchar(20))");
            srv.Sql("WAPRO_MOBILE", "INSERT INTO WAPRODBSTATE (PRGKOD, PRGWER) VALUES (7, '8.41.0')");
            srv.Sql("RALSAVEL_UPDATE", "insert into RALSAVEL_PROGRAMY (PRG_KOD, NAZWA_WYWSWIETLANA, NAZWA_W_REJESTRZE) values (7, 'RALSAVEL Mobile', 'WU Lic Mobile')");
            srv.Sql("RALSAVEL_UPDATE", "insert into RALSAVEL_PROGRAMY_ZAINSTALOWANE (PRG_KOD, INSTALACJA, WERSJA, AKTYWNY) values (7, '" + Environment.MachineName.ToUpper() + "', '8.41.0', 1)");
            ListaBazWapro.przeladuj(); // as the app's synchronisation does after a login
        }

        static T Pole<T>(object o, string nazwa) => (T)o.GetType().GetField(nazwa, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);

        string Log(string tekst) => (string)srv.Sql("RALSAVEL_UPDATE", "select OPIS from RALSAVEL_UPDATE_LOG where OPIS like '%" + tekst + "%'");

        [Fact]
        public void OknoNiePokazujeLicencjiAPrzedluzanieNicNieZmienia()
        {
            try
            {
                RALSAVEL_PROGRAMY_ZAINSTALOWANE program = new XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE>(Polaczenie.uwork).Single();
                okno_licencje okno = new okno_licencje(program);
                okno.Show();
                Application.DoEvents();

                // The database was read (the list holds it), yet the grid has no row and the trial notice is hidden.
                Assert.Equal("WAPRO_MOBILE", ListaBazWapro.bazy.Single().baza);
                GridView widok = Pole<GridView>(okno, "gridViewzestaw");
                Assert.Equal(0, widok.RowCount);
                Assert.False(Pole<LabelControl>(okno, "labelControl1").Visible);
                Assert.All(widok.Columns.Cast<GridColumn>(), c => Assert.NotNull(typeof(ListaLicencjiPrzedluz.Licencja).GetProperty(c.FieldName)));
                // The window's extension attempt had no licence to send: nothing asked, nothing renewed, nothing stamped.
                Assert.Empty(ListaLicencjiPrzedluz.Licencje);
                Assert.Null(Log("przedłużania"));
                Assert.Equal(new object[] { true, DateTime.MinValue }, new object[] { program.AKTYWNY, program.OST_SPR_LIC });

                // Closing saves the window's place, the next window opens there.
                okno.Location = new Point(40, 30);
                okno.Close();
                Assert.True(okno.IsDisposed);
                okno = new okno_licencje(program);
                okno.Show();
                Application.DoEvents();
                Assert.Equal(new Point(40, 30), okno.Location);
                okno.Close();

                // Asked to extend a preliminary licence expiring in 5 days (as a check would record one), the update
                // server refuses: nothing is renewed and the log says why.
                var lic = new ListaLicencjiPrzedluz.Licencja { prgkod = 7, baza = "WAPRO_MOBILE", bazaprgkod = 7, wersja = "8.41.0", numer = "L-1", data_waznosci = DateTime.Today.AddDays(5) };
                ListaLicencjiPrzedluz.Licencje.Add(lic);
                Assert.Equal("", ListaLicencjiPrzedluz.przedluzLicencje(new XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE>(Polaczenie.uwork)));
                Assert.Contains("Odmowa: operacja licencyjna PobierzParametryLicencji nie jest dostępna.", Log("przedłużania"));
                Assert.Equal(DateTime.Today.AddDays(5), lic.data_waznosci);
                Assert.True(program.AKTYWNY);
            }
            finally
            {
                foreach (Form f in Application.OpenForms.OfType<okno_licencje>().ToList()) f.Close();
            }
        }

        public void Dispose()
        {
            ListaLicencjiPrzedluz.wyczysc();
            File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RALSAVEL Update", "ZalreVanLic.txt"));
            ws.Stop();
            srv.Dispose();
        }
    }
}
