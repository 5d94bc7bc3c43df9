/*
 * Shows the update sets of one installed program version: the constructor titles the window with
 * the program's display name and version and binds the grid to zwroc_zestawy(true), whose items
 * supply the five fields the columns name; Escape closes the window like the button.
 */
using System;
using System.Windows.Forms;
using AlmeVik.RALSAVEL_UPDATE;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

namespace LorriLia
{
    /// <summary>
    /// Szczegóły aktualizacji programu: zestawy jego zainstalowanej wersji.
    /// </summary>
    public class Okno_szczegoly : XtraForm
    {
        private GridControl gridZestawy;
        private GridView gridViewZestawy;
        private SimpleButton zamknij;

        public Okno_szczegoly(RALSAVEL_PROGRAMY_ZAINSTALOWANE program)
        {
            // Must run first, because the grid is null until it is created here.
            InitializeComponent();
            Text = "Szczegóły aktualizacji - " + program.PRG_KOD.NAZWA_WYWSWIETLANA + " " + program.WERSJA;
            gridZestawy.DataSource = program.zwroc_zestawy(true);
        }

        private void zamknij_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The column name is "col" plus the field, e.g. colRODZAJ; indeks sets the display order.
        /// </summary>
        private static GridColumn kolumna(string pole, string naglowek, int szerokosc, int indeks)
        {
            return new GridColumn { FieldName = pole, Caption = naglowek, Name = "col" + pole, Width = szerokosc, VisibleIndex = indeks };
        }

        private void InitializeComponent()
        {
            this.gridZestawy = new GridControl();
            this.gridViewZestawy = new GridView();
            this.zamknij = new SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.gridZestawy)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewZestawy)).BeginInit();
            this.SuspendLayout();
            this.gridZestawy.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gridZestawy.Location = new System.Drawing.Point(12, 12);
            this.gridZestawy.MainView = this.gridViewZestawy;
            this.gridZestawy.Name = "gridZestawy";
            this.gridZestawy.Size = new System.Drawing.Size(760, 360);
            this.gridViewZestawy.Columns.AddRange(new GridColumn[] {
                kolumna("LPOPIS", "Zestaw", 300, 0),
                kolumna("RODZAJ", "Rodzaj", 140, 1),
                kolumna("DATA_DODANIA", "Data dodania", 110, 2),
                kolumna("zainstalowany", "Zainstalowany", 90, 3),
                kolumna("data_instalacji", "Data instalacji", 110, 4) });
            this.gridViewZestawy.GridControl = this.gridZestawy;
            this.gridViewZestawy.Name = "gridViewZestawy";
            this.gridViewZestawy.OptionsView.ShowGroupPanel = false;
            this.zamknij.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.zamknij.ImageOptions.Image = global::LorriLia.Properties.Resources.Zasób_8;
            this.zamknij.ImageOptions.Location = ImageLocation.MiddleLeft;
            this.zamknij.Location = new System.Drawing.Point(684, 382);
            this.zamknij.Name = "zamknij";
            this.zamknij.Size = new System.Drawing.Size(88, 28);
            this.zamknij.Text = "Zamknij";
            this.zamknij.Click += new EventHandler(this.zamknij_Click);
            this.CancelButton = this.zamknij;
            this.ClientSize = new System.Drawing.Size(784, 422);
            this.Controls.Add(this.gridZestawy);
            this.Controls.Add(this.zamknij);
            this.IconOptions.Icon = global::LorriLia.Properties.Resources.ralsavel_update1;
            this.Name = "Okno_szczegoly";
            this.StartPosition = FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)(this.gridZestawy)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewZestawy)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
