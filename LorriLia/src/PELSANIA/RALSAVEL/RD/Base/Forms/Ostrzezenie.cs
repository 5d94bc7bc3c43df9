/*
 * Modal warning that the new version of a program is paid. The caller shows it and reads czytak
 * after it closes.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace PELSANIA.RALSAVEL.RD.Base.Forms
{
    /// <summary>
    /// Ostrzeżenie przed instalacją płatnej wersji programu; czytak mówi, czy użytkownik chce kontynuować.
    /// </summary>
    public class Ostrzezenie : XtraForm
    {
        private LabelControl labelUwaga;
        private LabelControl labelOpis;
        private SimpleButton tak;
        private SimpleButton nie;

        /// <summary>
        /// Informacja czy wybrano kontynuację instalacji.
        /// </summary>
        public bool czytak { get; private set; }

        /// <param name="nazwa">Nazwa programu.</param>
        /// <param name="wersja">Zainstalowana wersja programu.</param>
        public Ostrzezenie(string nazwa, string wersja)
        {
            InitializeComponent();
            // The text is set after InitializeComponent because that call creates labelOpis.
            labelOpis.Text = "Nowa wersja programu " + nazwa + " jest wersją płatną (zainstalowana wersja: " + wersja
                + "). Jej używanie wymaga zakupu licencji. Czy chcesz kontynuować instalację?";
        }

        private void tak_Click(object sender, EventArgs e)
        {
            // Only Tak sets czytak. Nie, Escape through CancelButton or closing the window leave
            // it false.
            czytak = true;
            Close();
        }

        private void nie_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            this.labelUwaga = new LabelControl();
            this.labelOpis = new LabelControl();
            this.tak = new SimpleButton();
            this.nie = new SimpleButton();
            this.SuspendLayout();
            this.labelUwaga.Appearance.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold);
            this.labelUwaga.Appearance.ForeColor = System.Drawing.Color.Red;
            this.labelUwaga.Location = new System.Drawing.Point(12, 12);
            this.labelUwaga.Name = "labelUwaga";
            this.labelUwaga.Text = "Uwaga!";
            this.labelOpis.Appearance.Font = new System.Drawing.Font("Arial", 9.75F);
            this.labelOpis.AutoSizeMode = LabelAutoSizeMode.Vertical;
            this.labelOpis.Location = new System.Drawing.Point(12, 40);
            this.labelOpis.Name = "labelOpis";
            this.labelOpis.Size = new System.Drawing.Size(430, 50);
            this.tak.ImageOptions.Image = global::LorriLia.Properties.Resources.Zasób_5;
            this.tak.ImageOptions.Location = ImageLocation.MiddleLeft;
            this.tak.Location = new System.Drawing.Point(297, 110);
            this.tak.Name = "tak";
            this.tak.Size = new System.Drawing.Size(69, 28);
            this.tak.Text = "Tak";
            this.tak.Click += new EventHandler(this.tak_Click);
            this.nie.ImageOptions.Image = global::LorriLia.Properties.Resources.Zasób_8;
            this.nie.ImageOptions.Location = ImageLocation.MiddleLeft;
            this.nie.Location = new System.Drawing.Point(372, 110);
            this.nie.Name = "nie";
            this.nie.Size = new System.Drawing.Size(69, 28);
            this.nie.Text = "Nie";
            this.nie.Click += new EventHandler(this.nie_Click);
            this.CancelButton = this.nie;
            this.ClientSize = new System.Drawing.Size(453, 150);
            this.Controls.AddRange(new Control[] { this.labelUwaga, this.labelOpis, this.tak, this.nie });
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Ostrzezenie";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Uwaga";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
