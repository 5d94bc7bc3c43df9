/*
 * A login dialog collects login and password, plus a server unless hidden, and checks them through
 * the virtual sprawdz. Each accept click stores the result in polaczano; only on success does it
 * record the trimmed server and close with DialogResult.OK, while a failure shows a message and
 * keeps the dialog open. The public constructor shows itself modally, so callers read polaczano
 * and serwer once construction returns. LogowanieAdministrator hides the server field, checks
 * credentials with Polaczenie.zaloguj_test instead, and must be shown by its caller.
 */
using System;
using System.Windows.Forms;
using AlmeVik;
using DevExpress.XtraEditors;
using ZalreVan;

namespace LorriLia
{
    /// <summary>
    /// Logowanie do bazy RALSAVEL Update: serwer, login i hasło SQL.
    /// </summary>
    public class Logowanie : XtraForm
    {
        private LabelControl labelSerwer;
        private LabelControl labelLogin;
        private LabelControl labelHaslo;
        protected TextEdit textSerwer;
        protected TextEdit textLogin;
        protected TextEdit textHaslo;
        private SimpleButton zaloguj;
        private SimpleButton anuluj;

        /// <summary>
        /// Informacja czy udało się zalogować.
        /// </summary>
        public bool polaczano { get; private set; }

        /// <summary>
        /// Serwer, do którego udało się zalogować.
        /// </summary>
        public string serwer { get; private set; }

        /// <summary>
        /// Okno logowania z serwerem; konstruktor czeka na zamknięcie okna.
        /// </summary>
        public Logowanie() : this(true)
        {
            // Blocks until the dialog closes; the protected constructor skips this, so derived
            // forms are not shown automatically.
            ShowDialog();
        }

        /// <summary>
        /// Okno logowania z polem serwera albo bez niego.
        /// </summary>
        protected Logowanie(bool z_serwerem)
        {
            InitializeComponent();
            labelSerwer.Visible = z_serwerem;
            textSerwer.Visible = z_serwerem;
        }

        /// <summary>
        /// Logowanie do bazy RALSAVEL Update na wpisanym serwerze.
        /// </summary>
        protected virtual bool sprawdz(string login, string haslo)
        {
            return Polaczenie.zaloguj(textSerwer.Text.Trim(), "", false, login, haslo);
        }

        private void zaloguj_Click(object sender, EventArgs e)
        {
            // Overwritten on every attempt, so it always reflects the latest try.
            polaczano = sprawdz(textLogin.Text, textHaslo.Text);
            if (!polaczano)
            {
                Informacja.Pokaz("Nie udało się zalogować do bazy danych RALSAVEL Update. Sprawdź serwer, login i hasło.", Informacja.Typy.OK);
                return;
            }
            // Set only after a successful check, so it stays null if the user cancels or never
            // succeeds.
            serwer = textSerwer.Text.Trim();
            DialogResult = DialogResult.OK;
            Close();
        }

        private void anuluj_Click(object sender, EventArgs e)
        {
            // polaczano is false here, because a successful attempt would already have closed the
            // dialog.
            Close();
        }

        private void InitializeComponent()
        {
            this.labelSerwer = new LabelControl();
            this.labelLogin = new LabelControl();
            this.labelHaslo = new LabelControl();
            this.textSerwer = new TextEdit();
            this.textLogin = new TextEdit();
            this.textHaslo = new TextEdit();
            this.zaloguj = new SimpleButton();
            this.anuluj = new SimpleButton();
            this.SuspendLayout();
            this.labelSerwer.Location = new System.Drawing.Point(12, 15);
            this.labelSerwer.Name = "labelSerwer";
            this.labelSerwer.Text = "Serwer:";
            this.textSerwer.Location = new System.Drawing.Point(90, 12);
            this.textSerwer.Name = "textSerwer";
            this.textSerwer.Size = new System.Drawing.Size(250, 20);
            this.textSerwer.TabIndex = 0;
            this.labelLogin.Location = new System.Drawing.Point(12, 45);
            this.labelLogin.Name = "labelLogin";
            this.labelLogin.Text = "Login:";
            this.textLogin.Location = new System.Drawing.Point(90, 42);
            this.textLogin.Name = "textLogin";
            this.textLogin.Size = new System.Drawing.Size(250, 20);
            this.textLogin.TabIndex = 1;
            this.labelHaslo.Location = new System.Drawing.Point(12, 75);
            this.labelHaslo.Name = "labelHaslo";
            this.labelHaslo.Text = "Hasło:";
            this.textHaslo.Location = new System.Drawing.Point(90, 72);
            this.textHaslo.Name = "textHaslo";
            this.textHaslo.Properties.PasswordChar = '*';
            this.textHaslo.Size = new System.Drawing.Size(250, 20);
            this.textHaslo.TabIndex = 2;
            this.zaloguj.ImageOptions.Image = global::LorriLia.Properties.Resources.Zasób_5;
            this.zaloguj.ImageOptions.Location = ImageLocation.MiddleLeft;
            this.zaloguj.Location = new System.Drawing.Point(160, 108);
            this.zaloguj.Name = "zaloguj";
            this.zaloguj.Size = new System.Drawing.Size(88, 28);
            this.zaloguj.TabIndex = 3;
            this.zaloguj.Text = "Zaloguj";
            this.zaloguj.Click += new EventHandler(this.zaloguj_Click);
            this.anuluj.ImageOptions.Image = global::LorriLia.Properties.Resources.Zasób_8;
            this.anuluj.ImageOptions.Location = ImageLocation.MiddleLeft;
            this.anuluj.Location = new System.Drawing.Point(252, 108);
            this.anuluj.Name = "anuluj";
            this.anuluj.Size = new System.Drawing.Size(88, 28);
            this.anuluj.TabIndex = 4;
            this.anuluj.Text = "Anuluj";
            this.anuluj.Click += new EventHandler(this.anuluj_Click);
            this.AcceptButton = this.zaloguj;
            this.CancelButton = this.anuluj;
            this.ClientSize = new System.Drawing.Size(352, 148);
            this.Controls.AddRange(new Control[] { this.labelSerwer, this.textSerwer, this.labelLogin, this.textLogin, this.labelHaslo, this.textHaslo, this.zaloguj, this.anuluj });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.IconOptions.Icon = global::LorriLia.Properties.Resources.ralsavel_update1;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Logowanie";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "RALSAVEL Update - logowanie";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }

    /// <summary>
    /// Logowanie administratora przed instalacją, gdy konfiguracja zezwala na nią tylko administratorowi:
    /// login i hasło SQL sprawdzane na serwerze bieżącego połączenia.
    /// </summary>
    public class LogowanieAdministrator : Logowanie
    {
        public LogowanieAdministrator() : base(false)
        {
            Text = "RALSAVEL Update - logowanie administratora";
        }

        protected override bool sprawdz(string login, string haslo)
        {
            // Ignores the server box and tests against the existing connection.
            return Polaczenie.zaloguj_test(login, haslo);
        }

        /// <summary>
        /// Informacja czy administrator zalogował się.
        /// </summary>
        public bool ZwrocStatusLogowania()
        {
            return polaczano;
        }
    }
}
