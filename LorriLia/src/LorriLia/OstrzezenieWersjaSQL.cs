/*
 * Shows a topmost warning window with the minimum SQL Server version the update needs. Its button
 * closes the window, and closing disposes the form and forces a garbage collection.
 */
using System;
using System.Windows.Forms;
using ZalreVan;

namespace LorriLia
{
    public partial class OstrzezenieWersjaSQL : DevExpress.XtraEditors.XtraForm
    {
        public OstrzezenieWersjaSQL()
        {
            InitializeComponent();
            // Replaces the designer's fixed version text with the value held in PipeWymiana.
            label9.Text = "Do zainstalowania aktualizacji wymagana jest minimalna wersja serwera: " + PipeWymiana.stat_wersja_sql_min;
        }

        private void Ostrzezenie_Load(object sender, EventArgs e)
        {
        }

        private void tak_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void Ostrzezenie_FormClosed(object sender, FormClosedEventArgs e)
        {
            Dispose();
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

    }
}
