/*
 * Shows the licences of one installed program in a grid. The constructor runs two static helpers
 * for that program, then filters the shared ListaLicencjiPrzedluz.Licencje list by program code,
 * version and expiry year, binds the result to the grid, and shows the notice label only if a
 * matching licence is in state Wstepna. Grid events paint the column headers from the current skin
 * and pick a valid or expired editor for each expiry cell. Load and FormClosing restore and save
 * window settings under the same "ZalreVanLic" key, and F1 opens help.
 */
using DevExpress.Xpo;
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using LorriLia.Properties;
using AlmeVik;
using AlmeVik.RALSAVEL_UPDATE;
using ZalreVan;

namespace LorriLia
{
	public partial class okno_licencje : XtraForm
	{
		private RALSAVEL_PROGRAMY_ZAINSTALOWANE _program;

		public okno_licencje(RALSAVEL_PROGRAMY_ZAINSTALOWANE program)
		{
			InitializeComponent();
			_program = program;
			ListaBazWapro.licencja_aktywna(new PELSANIA.RALSAVEL.WAPROProductInstalled((PELSANIA.RALSAVEL.ProductCodeId)_program.PRG_KOD.PRG_KOD), _program);
			// The criteria string limits the collection to the one row whose ID equals this
			// program's ID, so only this program is passed to the helper.
			ListaLicencjiPrzedluz.przedluzLicencje(new XPCollection<RALSAVEL_PROGRAMY_ZAINSTALOWANE>(_program.Session) { CriteriaString = "ID = " + _program.ID });
			labelWersjaSQL.Text = Polaczenie.GetWindowsVersion();
			// Rows dated before 2015 are dropped. A licence expiring 2014-12-31 is hidden, while
			// one expiring 2015-01-01 is kept.
			gridControl1.DataSource = ListaLicencjiPrzedluz.Licencje.FindAll((ListaLicencjiPrzedluz.Licencja en) => en.prgkod == program.PRG_KOD.PRG_KOD && en.wersja == program.WERSJA && en.data_waznosci.Year >= 2015);
			// Find returns null when no licence for this code and version is in state Wstepna, and
			// the label then stays hidden.
			if (ListaLicencjiPrzedluz.Licencje.Find((ListaLicencjiPrzedluz.Licencja en) => en.prgkod == program.PRG_KOD.PRG_KOD && en.wersja == program.WERSJA && en.stan == PELSANIA.RALSAVEL.Administrator.WaproAdmin.LicenseState.Wstepna) != null)
			{
				labelControl1.Visible = true;
			}
			else
			{
				labelControl1.Visible = false;
			}
		}

		private void BtnhlpUruchom()
		{
			Pomoc.Show(this, Pomoc.Kontekst.brak);
		}

		private void btnhlp_Click(object sender, EventArgs e)
		{
			BtnhlpUruchom();
		}

		private void Okno_szczegoly_KeyUp(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F1)
			{
				BtnhlpUruchom();
				// Marking the key handled stops it from being processed any further.
				e.Handled = true;
			}
		}

		private void Okno_szczegoly_Load(object sender, EventArgs e)
		{
			UstawieniaAplikacji.WczytajUstawienia("ZalreVanLic", this);
		}

		private void Okno_szczegoly_FormClosing(object sender, FormClosingEventArgs e)
		{
			UstawieniaAplikacji.ZapiszWszystko("ZalreVanLic", this);
		}

		private void Okno_szczegoly_FormClosed(object sender, FormClosedEventArgs e)
		{
			Dispose();
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		/// <summary>
		/// The button closes the form through the Cancel DialogResult set on it when the form is
		/// shown as a dialog, so this handler has nothing to do.
		/// </summary>
		private void zamknij_Click(object sender, EventArgs e)
		{
		}

		private void gridViewzestaw_CustomDrawColumnHeader(object sender, DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventArgs e)
		{
			// The skin header is drawn 2 px larger on every side than the cell. A header at (10,5)
			// sized 100x20 is painted at (8,3) sized 104x24.
			SkinElementInfo skinElementInfo = new SkinElementInfo(GridSkins.GetSkin(UserLookAndFeel.Default)[GridSkins.SkinHeader], new Rectangle(e.Bounds.X - 2, e.Bounds.Y - 2, e.Bounds.Width + 4, e.Bounds.Height + 4));
			skinElementInfo.State = e.Info.State;
			skinElementInfo.ImageIndex = -1;
			ObjectPainter.DrawObject(e.Cache, SkinElementPainter.Default, skinElementInfo);
			foreach (DrawElementInfo innerElement in e.Info.InnerElements)
			{
				if (innerElement.Visible)
				{
					ObjectPainter.DrawObject(e.Cache, innerElement.ElementPainter, innerElement.ElementInfo);
				}
			}
			e.Painter.DrawCaption(e.Info, e.Info.Caption, e.Appearance.Font, e.Appearance.GetForeBrush(e.Cache), e.Bounds, e.Appearance.GetStringFormat());
			// Without this flag the grid would also draw its default header over this one.
			e.Handled = true;
		}

		private void gridViewzestaw_CustomRowCellEdit(object sender, DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventArgs e)
		{
			if (e.Column.Name == "colDataWaznosciOpis")
			{
				ListaLicencjiPrzedluz.Licencja obj = ((sender as DevExpress.XtraGrid.Views.Grid.GridView).GetRow(e.RowHandle) as ListaLicencjiPrzedluz.Licencja);
				if (obj != null)
				{
					// The comparison includes the time of day. A date equal to today at midnight
					// counts as valid, and any earlier date gets the warning editor.
					if (obj.data_waznosci >= DateTime.Today)
					{
						e.RepositoryItem = repOK;
					}
					else
					{
						e.RepositoryItem = repOst;
					}
				}
			}
		}

		private void labelControl1_HyperlinkClick(object sender, DevExpress.Utils.HyperlinkClickEventArgs e)
		{
			// The environment flag decides which web page the hyperlink opens.
			if (Polaczenie.srodowiskoTestowe)
			{
				System.Diagnostics.Process.Start("https://panel-test.example");
			}
			else
			{
				System.Diagnostics.Process.Start("https://store.example");
			}
		}
	}
}
