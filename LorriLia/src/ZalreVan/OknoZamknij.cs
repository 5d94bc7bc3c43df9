/*
 * Modal yes/no prompt that shows itself and blocks as soon as it is constructed; once it closes,
 * the caller reads odpowiedz.
 */
using System;
using System.Windows.Forms;

namespace ZalreVan
{
	public partial class OknoZamknij : DevExpress.XtraEditors.XtraForm
	{
		public bool odpowiedz { get; private set; }


		public OknoZamknij()
		{
			InitializeComponent();
			odpowiedz = false;
			ShowDialog();

		}

		private void simpleButton1_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void instaluj_Click(object sender, EventArgs e)
		{
			// Only the Tak button sets true; closing any other way leaves false.
			odpowiedz = true;
			Close();
		}
	}
}
