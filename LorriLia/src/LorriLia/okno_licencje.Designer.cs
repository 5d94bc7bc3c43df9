using System;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using AlmeVik.RALSAVEL_UPDATE;

namespace LorriLia
{
	public partial class okno_licencje : XtraForm
	{
		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(okno_licencje));
			this.repositoryItemMemoEdit2 = new DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();
			this.gridControl1 = new DevExpress.XtraGrid.GridControl();
			this.gridViewzestaw = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.colwariant_opis = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colnumer = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colDataWaznosciOpis = new DevExpress.XtraGrid.Columns.GridColumn();
			this.repOK = new DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();
			this.colsortowanie = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colbaza = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colsortowanie2 = new DevExpress.XtraGrid.Columns.GridColumn();
			this.colkliencka = new DevExpress.XtraGrid.Columns.GridColumn();
			this.repositoryItemMemoEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();
			this.repositoryItemMemoEdit3 = new DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();
			this.repositoryItemMemoEdit4 = new DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();
			this.repositoryItemMemoEdit5 = new DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();
			this.repOst = new DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit();
			this.xpCollection2 = new DevExpress.Xpo.XPCollection(this.components);
			this.zestawrekordBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
			this.listazestawowBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.zamknij = new DevExpress.XtraEditors.SimpleButton();
			this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
			this.skinManager1 = new PELSANIA.RALSAVEL.Classes.SkinManager();
			this.panel1 = new System.Windows.Forms.Panel();
			this.labelWersjaSQL = new DevExpress.XtraEditors.LabelControl();
			this.pictureBox4 = new System.Windows.Forms.PictureBox();
			this.label1 = new System.Windows.Forms.Label();
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemMemoEdit2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewzestaw)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repOK)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemMemoEdit1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemMemoEdit3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemMemoEdit4)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemMemoEdit5)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repOst)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.xpCollection2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.zestawrekordBindingSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.listazestawowBindingSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
			this.panelControl2.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
			this.SuspendLayout();
			// 
			// repositoryItemMemoEdit2
			// 
			this.repositoryItemMemoEdit2.Name = "repositoryItemMemoEdit2";
			// 
			// gridControl1
			// 
			this.gridControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.gridControl1.DataSource = typeof(ZalreVan.ListaLicencjiPrzedluz.Licencja);
			this.gridControl1.Location = new System.Drawing.Point(13, 5);
			this.gridControl1.MainView = this.gridViewzestaw;
			this.gridControl1.Name = "gridControl1";
			this.gridControl1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
			this.repositoryItemMemoEdit1,
			this.repositoryItemMemoEdit2,
			this.repositoryItemMemoEdit3,
			this.repositoryItemMemoEdit4,
			this.repositoryItemMemoEdit5,
			this.repOst,
			this.repOK});
			this.gridControl1.ShowOnlyPredefinedDetails = true;
			this.gridControl1.Size = new System.Drawing.Size(754, 353);
			this.gridControl1.TabIndex = 0;
			this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
			this.gridViewzestaw});
			// 
			// gridViewzestaw
			// 
			this.gridViewzestaw.Appearance.HorzLine.BackColor = System.Drawing.Color.FromArgb(247, 247, 247);
			this.gridViewzestaw.Appearance.HorzLine.Options.UseBackColor = true;
			this.gridViewzestaw.ColumnPanelRowHeight = 40;
			this.gridViewzestaw.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
			this.colwariant_opis,
			this.colnumer,
			this.colDataWaznosciOpis,
			this.colsortowanie,
			this.colbaza,
			this.colsortowanie2,
			this.colkliencka});
			this.gridViewzestaw.DetailHeight = 3500;
			this.gridViewzestaw.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
			this.gridViewzestaw.GridControl = this.gridControl1;
			this.gridViewzestaw.Name = "gridViewzestaw";
			this.gridViewzestaw.OptionsBehavior.Editable = false;
			this.gridViewzestaw.OptionsCustomization.AllowFilter = false;
			this.gridViewzestaw.OptionsCustomization.AllowGroup = false;
			this.gridViewzestaw.OptionsCustomization.AllowSort = false;
			this.gridViewzestaw.OptionsDetail.AllowOnlyOneMasterRowExpanded = true;
			this.gridViewzestaw.OptionsDetail.ShowDetailTabs = false;
			this.gridViewzestaw.OptionsMenu.EnableColumnMenu = false;
			this.gridViewzestaw.OptionsMenu.EnableFooterMenu = false;
			this.gridViewzestaw.OptionsMenu.EnableGroupPanelMenu = false;
			this.gridViewzestaw.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.gridViewzestaw.OptionsSelection.EnableAppearanceHideSelection = false;
			this.gridViewzestaw.OptionsView.RowAutoHeight = true;
			this.gridViewzestaw.OptionsView.ShowErrorPanel = DevExpress.Utils.DefaultBoolean.False;
			this.gridViewzestaw.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
			this.gridViewzestaw.OptionsView.ShowGroupPanel = false;
			this.gridViewzestaw.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.True;
			this.gridViewzestaw.OptionsView.ShowIndicator = false;
			this.gridViewzestaw.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
			this.gridViewzestaw.RowSeparatorHeight = 1;
			this.gridViewzestaw.SortInfo.AddRange(new DevExpress.XtraGrid.Columns.GridColumnSortInfo[] {
			new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.colsortowanie, DevExpress.Data.ColumnSortOrder.Ascending),
			new DevExpress.XtraGrid.Columns.GridColumnSortInfo(this.colsortowanie2, DevExpress.Data.ColumnSortOrder.Ascending)});
			this.gridViewzestaw.CustomDrawColumnHeader += new DevExpress.XtraGrid.Views.Grid.ColumnHeaderCustomDrawEventHandler(this.gridViewzestaw_CustomDrawColumnHeader);
			this.gridViewzestaw.CustomRowCellEdit += new DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventHandler(this.gridViewzestaw_CustomRowCellEdit);
			// 
			// colwariant_opis
			// 
			this.colwariant_opis.AppearanceCell.Font = new System.Drawing.Font("Arial", 9F);
			this.colwariant_opis.AppearanceCell.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
			this.colwariant_opis.AppearanceCell.Options.UseFont = true;
			this.colwariant_opis.AppearanceCell.Options.UseForeColor = true;
			this.colwariant_opis.AppearanceHeader.Font = new System.Drawing.Font("Arial", 9F);
			this.colwariant_opis.AppearanceHeader.Options.UseFont = true;
			this.colwariant_opis.Caption = "Wariant";
			this.colwariant_opis.FieldName = "wariant_opis";
			this.colwariant_opis.MinWidth = 200;
			this.colwariant_opis.Name = "colwariant_opis";
			this.colwariant_opis.Visible = true;
			this.colwariant_opis.VisibleIndex = 2;
			this.colwariant_opis.Width = 324;
			// 
			// colnumer
			// 
			this.colnumer.AppearanceCell.Font = new System.Drawing.Font("Arial", 9F);
			this.colnumer.AppearanceCell.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
			this.colnumer.AppearanceCell.Options.UseFont = true;
			this.colnumer.AppearanceCell.Options.UseForeColor = true;
			this.colnumer.AppearanceHeader.Font = new System.Drawing.Font("Arial", 9F);
			this.colnumer.AppearanceHeader.Options.UseFont = true;
			this.colnumer.Caption = "Numer";
			this.colnumer.FieldName = "numer";
			this.colnumer.MaxWidth = 100;
			this.colnumer.MinWidth = 100;
			this.colnumer.Name = "colnumer";
			this.colnumer.Visible = true;
			this.colnumer.VisibleIndex = 1;
			this.colnumer.Width = 100;
			// 
			// colDataWaznosciOpis
			// 
			this.colDataWaznosciOpis.AppearanceCell.Font = new System.Drawing.Font("Arial", 9F);
			this.colDataWaznosciOpis.AppearanceCell.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
			this.colDataWaznosciOpis.AppearanceCell.Options.UseFont = true;
			this.colDataWaznosciOpis.AppearanceCell.Options.UseForeColor = true;
			this.colDataWaznosciOpis.AppearanceCell.Options.UseTextOptions = true;
			this.colDataWaznosciOpis.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			this.colDataWaznosciOpis.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			this.colDataWaznosciOpis.AppearanceCell.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
			this.colDataWaznosciOpis.AppearanceHeader.Font = new System.Drawing.Font("Arial", 9F);
			this.colDataWaznosciOpis.AppearanceHeader.Options.UseFont = true;
			this.colDataWaznosciOpis.Caption = "Data ważności";
			this.colDataWaznosciOpis.ColumnEdit = this.repOK;
			this.colDataWaznosciOpis.FieldName = "data_waznosci";
			this.colDataWaznosciOpis.MaxWidth = 130;
			this.colDataWaznosciOpis.MinWidth = 130;
			this.colDataWaznosciOpis.Name = "colDataWaznosciOpis";
			this.colDataWaznosciOpis.Visible = true;
			this.colDataWaznosciOpis.VisibleIndex = 4;
			this.colDataWaznosciOpis.Width = 130;
			// 
			// repOK
			// 
			this.repOK.Appearance.Font = new System.Drawing.Font("Arial", 9F);
			this.repOK.Appearance.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
			this.repOK.Appearance.Options.UseFont = true;
			this.repOK.Appearance.Options.UseForeColor = true;
			this.repOK.ContextImageOptions.Image = global::LorriLia.Properties.Resources.ok_button16;
			this.repOK.Name = "repOK";
			// 
			// colsortowanie
			// 
			this.colsortowanie.AppearanceCell.Font = new System.Drawing.Font("Arial", 10F);
			this.colsortowanie.AppearanceCell.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
			this.colsortowanie.AppearanceCell.Options.UseFont = true;
			this.colsortowanie.AppearanceCell.Options.UseForeColor = true;
			this.colsortowanie.AppearanceHeader.Font = new System.Drawing.Font("Arial", 9F);
			this.colsortowanie.AppearanceHeader.Options.UseFont = true;
			this.colsortowanie.FieldName = "baza";
			this.colsortowanie.MinWidth = 30;
			this.colsortowanie.Name = "colsortowanie";
			this.colsortowanie.SortMode = DevExpress.XtraGrid.ColumnSortMode.Value;
			this.colsortowanie.Width = 112;
			// 
			// colbaza
			// 
			this.colbaza.AppearanceCell.Font = new System.Drawing.Font("Arial", 9F);
			this.colbaza.AppearanceCell.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
			this.colbaza.AppearanceCell.Options.UseFont = true;
			this.colbaza.AppearanceCell.Options.UseForeColor = true;
			this.colbaza.AppearanceHeader.Font = new System.Drawing.Font("Arial", 9F);
			this.colbaza.AppearanceHeader.Options.UseFont = true;
			this.colbaza.Caption = "Baza danych";
			this.colbaza.FieldName = "baza";
			this.colbaza.MinWidth = 150;
			this.colbaza.Name = "colbaza";
			this.colbaza.Visible = true;
			this.colbaza.VisibleIndex = 0;
			this.colbaza.Width = 150;
			// 
			// colsortowanie2
			// 
			this.colsortowanie2.AppearanceCell.Font = new System.Drawing.Font("Arial", 9F);
			this.colsortowanie2.AppearanceCell.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
			this.colsortowanie2.AppearanceCell.Options.UseFont = true;
			this.colsortowanie2.AppearanceCell.Options.UseForeColor = true;
			this.colsortowanie2.AppearanceHeader.Font = new System.Drawing.Font("Arial", 9F);
			this.colsortowanie2.AppearanceHeader.Options.UseFont = true;
			this.colsortowanie2.FieldName = "data_waznosci";
			this.colsortowanie2.Name = "colsortowanie2";
			this.colsortowanie2.SortMode = DevExpress.XtraGrid.ColumnSortMode.Value;
			// 
			// colkliencka
			// 
			this.colkliencka.AppearanceCell.Font = new System.Drawing.Font("Arial", 9F);
			this.colkliencka.AppearanceCell.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
			this.colkliencka.AppearanceCell.Options.UseFont = true;
			this.colkliencka.AppearanceCell.Options.UseForeColor = true;
			this.colkliencka.AppearanceHeader.Font = new System.Drawing.Font("Arial", 9F);
			this.colkliencka.AppearanceHeader.Options.UseFont = true;
			this.colkliencka.Caption = "Typ";
			this.colkliencka.FieldName = "typ";
			this.colkliencka.MaxWidth = 100;
			this.colkliencka.MinWidth = 100;
			this.colkliencka.Name = "colkliencka";
			this.colkliencka.Visible = true;
			this.colkliencka.VisibleIndex = 3;
			this.colkliencka.Width = 100;
			// 
			// repositoryItemMemoEdit1
			// 
			this.repositoryItemMemoEdit1.Name = "repositoryItemMemoEdit1";
			// 
			// repositoryItemMemoEdit3
			// 
			this.repositoryItemMemoEdit3.Name = "repositoryItemMemoEdit3";
			// 
			// repositoryItemMemoEdit4
			// 
			this.repositoryItemMemoEdit4.Name = "repositoryItemMemoEdit4";
			// 
			// repositoryItemMemoEdit5
			// 
			this.repositoryItemMemoEdit5.Name = "repositoryItemMemoEdit5";
			// 
			// repOst
			// 
			this.repOst.Appearance.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.repOst.Appearance.ForeColor = System.Drawing.Color.FromArgb(32, 32, 32);
			this.repOst.Appearance.Options.UseFont = true;
			this.repOst.Appearance.Options.UseForeColor = true;
			this.repOst.ContextImageOptions.Image = global::LorriLia.Properties.Resources.ostrzezenie2;
			this.repOst.Name = "repOst";
			// 
			// xpCollection2
			// 
			this.xpCollection2.DisplayableProperties = resources.GetString("xpCollection2.DisplayableProperties");
			this.xpCollection2.ObjectType = typeof(AlmeVik.RALSAVEL_UPDATE.RALSAVEL_ZESTAWY);
			// 
			// zamknij
			// 
			this.zamknij.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.zamknij.Appearance.BackColor = System.Drawing.Color.FromArgb(213, 33, 38);
			this.zamknij.Appearance.BackColor2 = System.Drawing.Color.FromArgb(213, 33, 38);
			this.zamknij.Appearance.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.zamknij.Appearance.Options.UseBackColor = true;
			this.zamknij.Appearance.Options.UseFont = true;
			this.zamknij.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.zamknij.ImageOptions.Image = global::LorriLia.Properties.Resources.Zasób_8;
			this.zamknij.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleRight;
			this.zamknij.Location = new System.Drawing.Point(948, 511);
			this.zamknij.Name = "zamknij";
			this.zamknij.Size = new System.Drawing.Size(71, 28);
			this.zamknij.TabIndex = 3;
			this.zamknij.Text = "Zamknij";
			this.zamknij.Click += new System.EventHandler(this.zamknij_Click);
			// 
			// panelControl2
			// 
			this.panelControl2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.panelControl2.Controls.Add(this.labelControl1);
			this.panelControl2.Controls.Add(this.gridControl1);
			this.panelControl2.Location = new System.Drawing.Point(237, 43);
			this.panelControl2.Name = "panelControl2";
			this.panelControl2.Size = new System.Drawing.Size(782, 446);
			this.panelControl2.TabIndex = 9;
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.Color.FromArgb(39, 48, 55);
			this.panel1.Controls.Add(this.labelWersjaSQL);
			this.panel1.Controls.Add(this.pictureBox4);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(204, 568);
			this.panel1.TabIndex = 9;
			// 
			// labelWersjaSQL
			// 
			this.labelWersjaSQL.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.labelWersjaSQL.Appearance.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.labelWersjaSQL.Appearance.ForeColor = System.Drawing.Color.FromArgb(166, 167, 168);
			this.labelWersjaSQL.Appearance.Options.UseFont = true;
			this.labelWersjaSQL.Appearance.Options.UseForeColor = true;
			this.labelWersjaSQL.Appearance.Options.UseTextOptions = true;
			this.labelWersjaSQL.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Bottom;
			this.labelWersjaSQL.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
			this.labelWersjaSQL.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.labelWersjaSQL.Location = new System.Drawing.Point(33, 505);
			this.labelWersjaSQL.Name = "labelWersjaSQL";
			this.labelWersjaSQL.Size = new System.Drawing.Size(158, 56);
			this.labelWersjaSQL.TabIndex = 4;
			// 
			// pictureBox4
			// 
			this.pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
			this.pictureBox4.Location = new System.Drawing.Point(33, 33);
			this.pictureBox4.Name = "pictureBox4";
			this.pictureBox4.Size = new System.Drawing.Size(127, 31);
			this.pictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pictureBox4.TabIndex = 0;
			this.pictureBox4.TabStop = false;
			// 
			// label1
			// 
			this.label1.Font = new System.Drawing.Font("Arial", 9.75F);
			this.label1.ForeColor = System.Drawing.Color.White;
			this.label1.Location = new System.Drawing.Point(30, 85);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(163, 87);
			this.label1.TabIndex = 0;
			this.label1.Text = "Lista licencji";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// labelControl1
			// 
			this.labelControl1.AllowHtmlString = true;
			this.labelControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.labelControl1.Appearance.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.labelControl1.Appearance.Options.UseFont = true;
			this.labelControl1.Appearance.Options.UseTextOptions = true;
			this.labelControl1.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
			this.labelControl1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.labelControl1.Location = new System.Drawing.Point(13, 364);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Size = new System.Drawing.Size(754, 77);
			this.labelControl1.TabIndex = 2;
			this.labelControl1.Text = resources.GetString("labelControl1.Text");
			this.labelControl1.HyperlinkClick += new DevExpress.Utils.HyperlinkClickEventHandler(this.labelControl1_HyperlinkClick);
			// 
			// okno_licencje
			// 
			this.Appearance.Options.UseFont = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 19F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.zamknij;
			this.ClientSize = new System.Drawing.Size(1048, 568);
			this.Controls.Add(this.zamknij);
			this.Controls.Add(this.panelControl2);
			this.Controls.Add(this.panel1);
			this.Font = new System.Drawing.Font("Arial", 8.25F);
			this.FormBorderEffect = DevExpress.XtraEditors.FormBorderEffect.Glow;
			this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("okno_licencje.IconOptions.Icon")));
			this.IconOptions.Image = ((System.Drawing.Image)(resources.GetObject("okno_licencje.IconOptions.Image")));
			this.KeyPreview = true;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(1050, 600);
			this.Name = "okno_licencje";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Lista licencji";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Okno_szczegoly_FormClosing);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Okno_szczegoly_FormClosed);
			this.Load += new System.EventHandler(this.Okno_szczegoly_Load);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Okno_szczegoly_KeyUp);
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemMemoEdit2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridViewzestaw)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repOK)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemMemoEdit1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemMemoEdit3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemMemoEdit4)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemMemoEdit5)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repOst)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.xpCollection2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.zestawrekordBindingSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.listazestawowBindingSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
			this.panelControl2.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.BindingSource zestawrekordBindingSource;
		private System.Windows.Forms.BindingSource listazestawowBindingSource;
		private DevExpress.XtraEditors.SimpleButton zamknij;
		private DevExpress.Utils.ToolTipController toolTipController1;
		private PELSANIA.RALSAVEL.Classes.SkinManager skinManager1;
		private DevExpress.XtraGrid.GridControl gridControl1;
		private DevExpress.XtraGrid.Views.Grid.GridView gridViewzestaw;
		private DevExpress.Xpo.XPCollection xpCollection2;
		private DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit repositoryItemMemoEdit1;
		private DevExpress.XtraEditors.PanelControl panelControl2;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.PictureBox pictureBox4;
		private System.Windows.Forms.Label label1;
		private DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit repositoryItemMemoEdit2;
		private DevExpress.XtraEditors.LabelControl labelWersjaSQL;
		private DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit repositoryItemMemoEdit3;
		private DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit repositoryItemMemoEdit4;
		private DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit repositoryItemMemoEdit5;
		private DevExpress.XtraGrid.Columns.GridColumn colwariant_opis;
		private DevExpress.XtraGrid.Columns.GridColumn colnumer;
		private DevExpress.XtraGrid.Columns.GridColumn colDataWaznosciOpis;
		private DevExpress.XtraGrid.Columns.GridColumn colsortowanie;
		private DevExpress.XtraGrid.Columns.GridColumn colbaza;
		private DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit repOst;
		private DevExpress.XtraGrid.Columns.GridColumn colsortowanie2;
		private DevExpress.XtraGrid.Columns.GridColumn colkliencka;
		private DevExpress.XtraEditors.Repository.RepositoryItemMemoEdit repOK;
		private DevExpress.XtraEditors.LabelControl labelControl1;
	}
}
