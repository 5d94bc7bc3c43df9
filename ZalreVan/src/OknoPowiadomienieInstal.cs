/*
 * Shows a modal prompt asking the user to close a running program so an update can be installed,
 * and records the answer in odpowiedz. The constructor fills in the text and picks which warning
 * label to show from the installation kind. It then calls ShowDialog itself, so construction does
 * not finish until the window is closed, and the caller reads odpowiedz from the finished object.
 * The install button sets odpowiedz to true. The other button either closes with it left false or,
 * for a forced update not yet deferred, first opens OknoOdraczanie.
 */
#define TRACE

namespace ZalreVan
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using DevExpress.XtraEditors;
    using PELSANIA.RALSAVEL.Classes;
    using AlmeVik;
    using PELSANIA.RALSAVEL.RD.Base;

    public class OknoPowiadomienieInstal : XtraForm
    {
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.LabelControl labelopis;
        private DevExpress.XtraEditors.LabelControl labelAktualizacjaBaza;
        private DevExpress.XtraEditors.LabelControl labelAktualizacjaWymuszona;
        private DevExpress.XtraEditors.LabelControl labelAktualizacjaPodstawowa;
        private DevExpress.XtraEditors.LabelControl labelResponse;
        private DevExpress.XtraEditors.LabelControl labelNaglowek;
        private PELSANIA.RALSAVEL.Classes.SkinManager skinManager1;
        private DevExpress.XtraEditors.SimpleButton instaluj;
        private DevExpress.XtraEditors.SimpleButton przerwij;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji rodzaj_instalacji;
        AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY program;
        /// <summary>
        /// True when the program already carries a deferral date (ODROCZENIE differs from
        /// DateTime.MinValue); it decides whether the second button offers deferral.
        /// </summary>
        bool odrocz;
        /// <summary>
        /// Starts false and only instaluj_Click sets it true, so any other way of closing the
        /// window reads as a refusal.
        /// </summary>
        public bool odpowiedz { get; private set; }
        public OknoPowiadomienieInstal(AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji _rodzaj_instalacji, AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY _program)
        {
            InitializeComponent();
            rodzaj_instalacji = _rodzaj_instalacji;
            program = _program;
            odpowiedz = false;
            // All three warnings sit at the same point (12, 160), so they are hidden first and the
            // switch below turns on at most one; an unlisted kind shows none.
            labelAktualizacjaPodstawowa.Visible = false;
            labelAktualizacjaWymuszona.Visible = false;
            labelAktualizacjaBaza.Visible = false;
            // Replaces the designer text with the program's display name.
            labelopis.Text = "Konieczne jest zamknięcie programu " + program.NAZWA_WYWSWIETLANA + ". Czy chcesz zamknąć program i kontynuować instalację?";
            odrocz = (_program.ODROCZENIE != DateTime.MinValue);
            switch (_rodzaj_instalacji)
            {
                case AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.wymuszona:

                    // Only a forced update with no deferral yet gets the deferral option; once
                    // ODROCZENIE is set, the button keeps its designer text and just closes.
                    if (!odrocz)
                    {
                        przerwij.Text = "Odrocz instalacje";
                    }
                    labelAktualizacjaPodstawowa.Visible = true;
                    break;
                case AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.reczna:
                    labelAktualizacjaPodstawowa.Visible = true;
                    break;
                case AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.zaleznosc:
                    labelAktualizacjaPodstawowa.Visible = true;
                    break;
                case AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.instalacja:
                    labelAktualizacjaWymuszona.Visible = true;
                    break;
                case AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.automatyczna_bazowa:
                    labelAktualizacjaBaza.Visible = true;
                    break;
                default:
                    break;
            }
            // Blocks here until Close runs in one of the button handlers.
            ShowDialog();
        }

        private void simpleButton1_Click(object sender, EventArgs e)
        {
            // Uses the same condition as the constructor's button renaming, so the button's label
            // and its behaviour stay in step.
            if (!odrocz && rodzaj_instalacji == AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE.rodzaje_instalacji.wymuszona)
            {
                OknoOdraczanie okno = new OknoOdraczanie(program);
                okno.Dispose();
                // The dialog closes only when the deferral window's odpowiedz is true; otherwise
                // it stays open and the user can still choose to install.
                if (okno.odpowiedz)
                {
                    Close();
                }
            }
            else
            {
                Close();
            }
        }

        private void instaluj_Click(object sender, EventArgs e)
        {
            odpowiedz = true;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OknoPowiadomienieInstal));
            this.labelopis = new DevExpress.XtraEditors.LabelControl();
            this.labelAktualizacjaBaza = new DevExpress.XtraEditors.LabelControl();
            this.labelAktualizacjaWymuszona = new DevExpress.XtraEditors.LabelControl();
            this.labelAktualizacjaPodstawowa = new DevExpress.XtraEditors.LabelControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelNaglowek = new DevExpress.XtraEditors.LabelControl();
            this.instaluj = new DevExpress.XtraEditors.SimpleButton();
            this.przerwij = new DevExpress.XtraEditors.SimpleButton();
            this.skinManager1 = new PELSANIA.RALSAVEL.Classes.SkinManager();
            this.SuspendLayout();
            // 
            // labelopis
            // 
            this.labelopis.Appearance.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.labelopis.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.labelopis.Appearance.Options.UseFont = true;
            this.labelopis.Appearance.Options.UseForeColor = true;
            this.labelopis.Appearance.Options.UseTextOptions = true;
            this.labelopis.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.labelopis.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelopis.Location = new System.Drawing.Point(12, 64);
            this.labelopis.Name = "labelopis";
            this.labelopis.Size = new System.Drawing.Size(459, 49);
            this.labelopis.TabIndex = 9;
            this.labelopis.Text = "Konieczne jest zamknięcie programu RALSAVEL Mag. \r\nCzy chcesz zamknąć program i kontynuować instalację?";
            // 
            // labelAktualizacjaBaza
            // 
            this.labelAktualizacjaBaza.Appearance.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.labelAktualizacjaBaza.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.labelAktualizacjaBaza.Appearance.Options.UseFont = true;
            this.labelAktualizacjaBaza.Appearance.Options.UseForeColor = true;
            this.labelAktualizacjaBaza.Appearance.Options.UseTextOptions = true;
            this.labelAktualizacjaBaza.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.labelAktualizacjaBaza.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelAktualizacjaBaza.Location = new System.Drawing.Point(12, 160);
            this.labelAktualizacjaBaza.Name = "labelAktualizacjaBaza";
            this.labelAktualizacjaBaza.Size = new System.Drawing.Size(459, 55);
            this.labelAktualizacjaBaza.TabIndex = 8;
            this.labelAktualizacjaBaza.Text = resources.GetString("labelAktualizacjaBaza.Text");
            // 
            // labelAktualizacjaWymuszona
            // 
            this.labelAktualizacjaWymuszona.Appearance.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.labelAktualizacjaWymuszona.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.labelAktualizacjaWymuszona.Appearance.Options.UseFont = true;
            this.labelAktualizacjaWymuszona.Appearance.Options.UseForeColor = true;
            this.labelAktualizacjaWymuszona.Appearance.Options.UseTextOptions = true;
            this.labelAktualizacjaWymuszona.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.labelAktualizacjaWymuszona.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelAktualizacjaWymuszona.Location = new System.Drawing.Point(12, 160);
            this.labelAktualizacjaWymuszona.Name = "labelAktualizacjaWymuszona";
            this.labelAktualizacjaWymuszona.Size = new System.Drawing.Size(459, 38);
            this.labelAktualizacjaWymuszona.TabIndex = 6;
            this.labelAktualizacjaWymuszona.Text = "Produkt został zaktualizowany na innym stanowisku. Przerwanie instalacji może prowadzić do niestabilnej pracy programu oraz do uszkodzenia danych.";
            // 
            // labelAktualizacjaPodstawowa
            // 
            this.labelAktualizacjaPodstawowa.Appearance.Font = new System.Drawing.Font("Arial", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.labelAktualizacjaPodstawowa.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.labelAktualizacjaPodstawowa.Appearance.Options.UseFont = true;
            this.labelAktualizacjaPodstawowa.Appearance.Options.UseForeColor = true;
            this.labelAktualizacjaPodstawowa.Appearance.Options.UseTextOptions = true;
            this.labelAktualizacjaPodstawowa.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.labelAktualizacjaPodstawowa.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelAktualizacjaPodstawowa.Location = new System.Drawing.Point(12, 160);
            this.labelAktualizacjaPodstawowa.Name = "labelAktualizacjaPodstawowa";
            this.labelAktualizacjaPodstawowa.Size = new System.Drawing.Size(459, 55);
            this.labelAktualizacjaPodstawowa.TabIndex = 4;
            this.labelAktualizacjaPodstawowa.Text = "Aktualizacja musi zostać zainstalowana na wszystkich stanowiskach, na których zainstalowany jest produkt. Brak zainstalowanej aktualizacji na jednym z nich może prowadzić do uszkodzenia danych.";
            // 
            // labelControl1
            // 
            this.labelControl1.Appearance.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.labelControl1.Appearance.ForeColor = System.Drawing.Color.Red;
            this.labelControl1.Appearance.Options.UseFont = true;
            this.labelControl1.Appearance.Options.UseForeColor = true;
            this.labelControl1.Location = new System.Drawing.Point(12, 135);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(51, 18);
            this.labelControl1.TabIndex = 3;
            this.labelControl1.Text = "Uwaga!";
            // 
            // labelNaglowek
            // 
            this.labelNaglowek.Appearance.Font = new System.Drawing.Font("Arial", 14.25F);
            this.labelNaglowek.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.labelNaglowek.Appearance.Options.UseFont = true;
            this.labelNaglowek.Appearance.Options.UseForeColor = true;
            this.labelNaglowek.Appearance.Options.UseTextOptions = true;
            this.labelNaglowek.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.labelNaglowek.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelNaglowek.Location = new System.Drawing.Point(12, 12);
            this.labelNaglowek.Name = "labelNaglowek";
            this.labelNaglowek.Size = new System.Drawing.Size(454, 46);
            this.labelNaglowek.TabIndex = 1;
            this.labelNaglowek.Text = "Instalacja aktualizacji";
            // 
            // instaluj
            // 
            this.instaluj.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.instaluj.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(33)))), ((int)(((byte)(38)))));
            this.instaluj.Appearance.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(33)))), ((int)(((byte)(38)))));
            this.instaluj.Appearance.Font = new System.Drawing.Font("Arial", 8.25F);
            this.instaluj.Appearance.Options.UseBackColor = true;
            this.instaluj.Appearance.Options.UseFont = true;
            this.instaluj.ImageOptions.Image = global::ZalreVan.Properties.Resources.Zasób_5;
            this.instaluj.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleRight;
            this.instaluj.Location = new System.Drawing.Point(122, 245);
            this.instaluj.Name = "instaluj";
            this.instaluj.Size = new System.Drawing.Size(169, 28);
            this.instaluj.TabIndex = 2;
            this.instaluj.Text = "Zamknij program i instaluj";
            this.instaluj.Click += new System.EventHandler(this.instaluj_Click);
            // 
            // przerwij
            // 
            this.przerwij.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.przerwij.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(33)))), ((int)(((byte)(38)))));
            this.przerwij.Appearance.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(33)))), ((int)(((byte)(38)))));
            this.przerwij.Appearance.Font = new System.Drawing.Font("Arial", 8.25F);
            this.przerwij.Appearance.Options.UseBackColor = true;
            this.przerwij.Appearance.Options.UseFont = true;
            this.przerwij.ImageOptions.Image = global::ZalreVan.Properties.Resources.Zasób_8;
            this.przerwij.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleRight;
            this.przerwij.Location = new System.Drawing.Point(297, 245);
            this.przerwij.Name = "przerwij";
            this.przerwij.Size = new System.Drawing.Size(169, 28);
            this.przerwij.TabIndex = 0;
            this.przerwij.Text = "Nie zamykaj programu";
            this.przerwij.Click += new System.EventHandler(this.simpleButton1_Click);
            // 
            // OknoPowiadomienieInstal
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(478, 285);
            this.Controls.Add(this.instaluj);
            this.Controls.Add(this.labelAktualizacjaPodstawowa);
            this.Controls.Add(this.labelAktualizacjaWymuszona);
            this.Controls.Add(this.przerwij);
            this.Controls.Add(this.labelAktualizacjaBaza);
            this.Controls.Add(this.labelopis);
            this.Controls.Add(this.labelNaglowek);
            this.Controls.Add(this.labelControl1);
            this.FormBorderEffect = DevExpress.XtraEditors.FormBorderEffect.Glow;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("OknoPowiadomienieInstal.IconOptions.Icon")));
            this.IconOptions.Image = ((System.Drawing.Image)(resources.GetObject("OknoPowiadomienieInstal.IconOptions.Image")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(455, 317);
            this.Name = "OknoPowiadomienieInstal";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "RALSAVEL Update";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
