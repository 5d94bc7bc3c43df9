/*
 * Creating this form shows it modally and waits for the user's choice, which stays in odpowiedz
 * after the constructor returns.
 */
using System;
using System.Windows.Forms;

namespace ZalreVan
{
	public partial class UruchomUslugePytanie : DevExpress.XtraEditors.XtraForm
	{
		public bool odpowiedz { get; private set; }


		public UruchomUslugePytanie()
		{
			InitializeComponent();
			// Stays false unless Tak is clicked, including when the window is closed from its
			// title bar.
			odpowiedz = false;
			ShowDialog();

		}

		private void simpleButton1_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void instaluj_Click(object sender, EventArgs e)
		{
			odpowiedz = true;
			Close();
		}
	}
}
