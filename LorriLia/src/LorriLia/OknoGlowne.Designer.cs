namespace LorriLia
{
    partial class OknoGlowne
    {
        /// <summary>
        /// Wymagana zmienna projektanta.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Wyczyść wszystkie używane zasoby.
        /// </summary>
        /// <param name="disposing">prawda, jeżeli zarządzane zasoby powinny zostać zlikwidowane; Fałsz w przeciwnym wypadku.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Kod generowany przez Projektanta formularzy systemu Windows

        /// <summary>
        /// Metoda wymagana do obsługi projektanta — nie należy modyfikować
        /// jej zawartości w edytorze kodu.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.alertControl1 = new DevExpress.XtraBars.Alerter.AlertControl(this.components);
            this.timerGlowny = new System.Windows.Forms.Timer(this.components);
            this.timerPrzelacz = new System.Windows.Forms.Timer(this.components);
            this.timerPowiadomienia = new System.Windows.Forms.Timer(this.components);
            this.timerInstalacja = new System.Windows.Forms.Timer(this.components);
            this.xpCollectionGlowne = new DevExpress.Xpo.XPCollection(this.components);
            this.xpCollectionBlady = new DevExpress.Xpo.XPCollection(this.components);
            this.linkLabelPrgAktInstGalleryD = new DevExpress.XtraBars.RibbonGalleryBarItem();
            this.linkLabelPrgBazaGalleryD = new DevExpress.XtraBars.RibbonGalleryBarItem();
            this.linkLabelPrgWUGalleryD = new DevExpress.XtraBars.RibbonGalleryBarItem();
            this.barUaktualnij = new DevExpress.XtraBars.Bar();
            this.barBaza = new DevExpress.XtraBars.Bar();
            this.barWU = new DevExpress.XtraBars.Bar();
            this.standaloneBarDockControlUaktualnij = new DevExpress.XtraBars.StandaloneBarDockControl();
            this.standaloneBarDockControlBaza = new DevExpress.XtraBars.StandaloneBarDockControl();
            this.standaloneBarDockControlWU = new DevExpress.XtraBars.StandaloneBarDockControl();
            this.layoutControlItemProgramInst = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemBaza = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemWU = new DevExpress.XtraLayout.LayoutControlItem();
            this.panelNaglowek = new DevExpress.XtraEditors.PanelControl();
            this.labelNaglowek = new DevExpress.XtraEditors.LabelControl();
            this.labelInfoRozliczenia = new DevExpress.XtraEditors.LabelControl();
            this.simpleButton1 = new DevExpress.XtraEditors.SimpleButton();
            this.btWszystkie = new DevExpress.XtraEditors.SimpleButton();
            this.btPomoc = new DevExpress.XtraEditors.SimpleButton();
            this.menuPokaz = new System.Windows.Forms.ToolStripMenuItem();
            this.menuPobierz = new System.Windows.Forms.ToolStripMenuItem();
            this.menuZamknij = new System.Windows.Forms.ToolStripMenuItem();
            this.hideContainer_uaktualnij = new System.Windows.Forms.Panel();
            this.hideContainer_baza = new System.Windows.Forms.Panel();
            this.hideContainer_wu = new System.Windows.Forms.Panel();
            this.xtraTabGlowny = new DevExpress.XtraTab.XtraTabControl();
            this.xtraTabPageLista = new DevExpress.XtraTab.XtraTabPage();
            this.xtraTabPagePobieranie = new DevExpress.XtraTab.XtraTabPage();
            this.xtraTabPageWersja = new DevExpress.XtraTab.XtraTabPage();
            this.xtraTabPage4 = new DevExpress.XtraTab.XtraTabPage();
            this.xtraTabPageInstalacja = new DevExpress.XtraTab.XtraTabPage();
            this.xtraTabPage6 = new DevExpress.XtraTab.XtraTabPage();
            this.xtraTabPageBledy = new DevExpress.XtraTab.XtraTabPage();
            this.gridGlowny = new DevExpress.XtraGrid.GridControl();
            this.gridView1 = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colProgram = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colWersja = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colAktualizacje = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colOpcje = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colKomunikat = new DevExpress.XtraGrid.Columns.GridColumn();
            this.bOpcje = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.bKomunikat = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
            this.labelPobieranie = new DevExpress.XtraEditors.LabelControl();
            this.labelPobieranieWersji = new DevExpress.XtraEditors.LabelControl();
            this.labelAktPrg = new DevExpress.XtraEditors.LabelControl();
            this.labelZestaw = new DevExpress.XtraEditors.LabelControl();
            this.progressBarInstal = new DevExpress.XtraEditors.ProgressBarControl();
            this.btAnulujInstalacje1 = new DevExpress.XtraEditors.SimpleButton();
            this.gridBledy = new DevExpress.XtraGrid.GridControl();
            this.gridViewBledy = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colBlad = new DevExpress.XtraGrid.Columns.GridColumn();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xpCollectionGlowne)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xpCollectionBlady)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelNaglowek)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabGlowny)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridGlowny)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bOpcje)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bKomunikat)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressBarInstal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBledy)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewBledy)).BeginInit();
            this.panelNaglowek.SuspendLayout();
            this.xtraTabGlowny.SuspendLayout();
            this.xtraTabPageLista.SuspendLayout();
            this.xtraTabPagePobieranie.SuspendLayout();
            this.xtraTabPageWersja.SuspendLayout();
            this.xtraTabPageInstalacja.SuspendLayout();
            this.xtraTabPageBledy.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageList1 (obrazki pozycji menu: indeksy 0-10 z OknoGlowne.cs)
            // 
            this.imageList1.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
            this.imageList1.Images.AddRange(new System.Drawing.Image[] {
            global::LorriLia.Properties.Resources.install_all,
            global::LorriLia.Properties.Resources.globe_download,
            global::LorriLia.Properties.Resources.task_list_download,
            global::LorriLia.Properties.Resources.internet_download,
            global::LorriLia.Properties.Resources.time_refresh,
            global::LorriLia.Properties.Resources.settings_options,
            global::LorriLia.Properties.Resources.task_list_download,
            global::LorriLia.Properties.Resources.list,
            global::LorriLia.Properties.Resources.install_all,
            global::LorriLia.Properties.Resources.comment_delete2_16x16,
            global::LorriLia.Properties.Resources.comment_16x16});
            // 
            // barManager1
            // 
            this.barManager1.Form = this;
            this.barManager1.Images = this.imageList1;
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.Icon = global::LorriLia.Properties.Resources.ralsavel_update1;
            this.notifyIcon1.Text = "RALSAVEL Update";
            this.notifyIcon1.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseDoubleClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.menuPokaz, this.menuPobierz, this.menuZamknij });
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.menuPokaz.Name = "menuPokaz";
            this.menuPokaz.Text = "Otwórz RALSAVEL Update";
            this.menuPokaz.Click += new System.EventHandler(this.menuPokaz_Click);
            this.menuPobierz.Image = global::LorriLia.Properties.Resources.internet_download;
            this.menuPobierz.Name = "menuPobierz";
            this.menuPobierz.Text = "Pobierz aktualizacje";
            this.menuPobierz.Click += new System.EventHandler(this.menuPobierz_Click);
            this.menuZamknij.Image = global::LorriLia.Properties.Resources.Zasób_8;
            this.menuZamknij.Name = "menuZamknij";
            this.menuZamknij.Text = "Zamknij";
            this.menuZamknij.Click += new System.EventHandler(this.menuZamknij_Click);
            // 
            // alertControl1 (kliknięcie powiadomienia pokazuje okno)
            // 
            this.alertControl1.AlertClick += new DevExpress.XtraBars.Alerter.AlertClickEventHandler(this.alertControl1_AlertClick);
            // 
            // timerGlowny (odświeżanie listy)
            // 
            this.timerGlowny.Interval = 600000;
            this.timerGlowny.Tick += new System.EventHandler(this.timerGlowny_Tick);
            // 
            // timerPrzelacz
            // 
            this.timerPrzelacz.Interval = 1000;
            // 
            // timerPowiadomienia
            // 
            this.timerPowiadomienia.Interval = 60000;
            this.timerPowiadomienia.Tick += new System.EventHandler(this.timerPowiadomienia_Tick);
            // 
            // timerInstalacja (postęp instalacji zgłaszany przez usługę)
            // 
            this.timerInstalacja.Interval = 500;
            this.timerInstalacja.Tick += new System.EventHandler(this.timerInstalacja_Tick);
            // 
            // xpCollectionGlowne
            // 
            this.xpCollectionGlowne.ObjectType = typeof(AlmeVik.RALSAVEL_UPDATE.RALSAVEL_PROGRAMY_ZAINSTALOWANE);
            // 
            // xpCollectionBlady
            // 
            this.xpCollectionBlady.ObjectType = typeof(AlmeVik.RALSAVEL_UPDATE.RALSAVEL_UPDATE_BLEDY_INSTALACJI);
            // 
            // layoutControlItemProgramInst, layoutControlItemBaza, layoutControlItemWU
            // 
            this.layoutControlItemProgramInst.Control = this.hideContainer_uaktualnij;
            this.layoutControlItemProgramInst.Name = "layoutControlItemProgramInst";
            this.layoutControlItemProgramInst.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
            this.layoutControlItemBaza.Control = this.hideContainer_baza;
            this.layoutControlItemBaza.Name = "layoutControlItemBaza";
            this.layoutControlItemBaza.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
            this.layoutControlItemWU.Control = this.hideContainer_wu;
            this.layoutControlItemWU.Name = "layoutControlItemWU";
            this.layoutControlItemWU.Visibility = DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
            // 
            // linkLabelPrgAktInstGalleryD, linkLabelPrgBazaGalleryD, linkLabelPrgWUGalleryD
            // 
            this.linkLabelPrgAktInstGalleryD.Gallery.Groups.AddRange(new DevExpress.XtraBars.Ribbon.GalleryItemGroup[] { new DevExpress.XtraBars.Ribbon.GalleryItemGroup() });
            this.linkLabelPrgAktInstGalleryD.Manager = this.barManager1;
            this.linkLabelPrgBazaGalleryD.Gallery.Groups.AddRange(new DevExpress.XtraBars.Ribbon.GalleryItemGroup[] { new DevExpress.XtraBars.Ribbon.GalleryItemGroup() });
            this.linkLabelPrgBazaGalleryD.Manager = this.barManager1;
            this.linkLabelPrgWUGalleryD.Gallery.Groups.AddRange(new DevExpress.XtraBars.Ribbon.GalleryItemGroup[] { new DevExpress.XtraBars.Ribbon.GalleryItemGroup() });
            this.linkLabelPrgWUGalleryD.Manager = this.barManager1;
            this.linkLabelPrgAktInstGalleryD.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.linkLabelPrgAktInstGalleryD_ItemClick);
            this.linkLabelPrgBazaGalleryD.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.linkLabelPrgBazaGalleryD_ItemClick);
            this.linkLabelPrgWUGalleryD.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.linkLabelPrgWUGalleryD_ItemClick);
            // 
            // barUaktualnij, barBaza, barWU: each shortcut in its panel's standalone dock
            // 
            this.barUaktualnij.StandaloneBarDockControl = this.standaloneBarDockControlUaktualnij;
            this.barUaktualnij.AddItem(this.linkLabelPrgAktInstGalleryD);
            this.barBaza.StandaloneBarDockControl = this.standaloneBarDockControlBaza;
            this.barBaza.AddItem(this.linkLabelPrgBazaGalleryD);
            this.barWU.StandaloneBarDockControl = this.standaloneBarDockControlWU;
            this.barWU.AddItem(this.linkLabelPrgWUGalleryD);
            this.standaloneBarDockControlUaktualnij.Dock = System.Windows.Forms.DockStyle.Fill;
            this.standaloneBarDockControlUaktualnij.Name = "standaloneBarDockControlUaktualnij";
            this.standaloneBarDockControlBaza.Dock = System.Windows.Forms.DockStyle.Fill;
            this.standaloneBarDockControlBaza.Name = "standaloneBarDockControlBaza";
            this.standaloneBarDockControlWU.Dock = System.Windows.Forms.DockStyle.Fill;
            this.standaloneBarDockControlWU.Name = "standaloneBarDockControlWU";
            // 
            // panelNaglowek
            // 
            this.panelNaglowek.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelNaglowek.Controls.Add(this.labelNaglowek);
            this.panelNaglowek.Controls.Add(this.labelInfoRozliczenia);
            this.panelNaglowek.Controls.Add(this.simpleButton1);
            this.panelNaglowek.Controls.Add(this.btWszystkie);
            this.panelNaglowek.Controls.Add(this.btPomoc);
            this.panelNaglowek.Controls.Add(this.hideContainer_uaktualnij);
            this.panelNaglowek.Controls.Add(this.hideContainer_baza);
            this.panelNaglowek.Controls.Add(this.hideContainer_wu);
            this.panelNaglowek.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelNaglowek.Name = "panelNaglowek";
            this.panelNaglowek.Size = new System.Drawing.Size(884, 112);
            this.panelNaglowek.TabIndex = 0;
            // 
            // labelNaglowek
            // 
            this.labelNaglowek.Appearance.Font = new System.Drawing.Font("Arial", 14.25F);
            this.labelNaglowek.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
            this.labelNaglowek.Appearance.Options.UseFont = true;
            this.labelNaglowek.Appearance.Options.UseForeColor = true;
            this.labelNaglowek.Location = new System.Drawing.Point(12, 12);
            this.labelNaglowek.Name = "labelNaglowek";
            this.labelNaglowek.TabIndex = 0;
            // 
            // labelInfoRozliczenia
            // 
            this.labelInfoRozliczenia.Location = new System.Drawing.Point(12, 42);
            this.labelInfoRozliczenia.Name = "labelInfoRozliczenia";
            this.labelInfoRozliczenia.TabIndex = 1;
            this.labelInfoRozliczenia.Visible = false;
            // 
            // simpleButton1 (odśwież)
            // 
            this.simpleButton1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.simpleButton1.ImageOptions.Image = global::LorriLia.Properties.Resources.time_refresh;
            this.simpleButton1.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.simpleButton1.Location = new System.Drawing.Point(740, 14);
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.Size = new System.Drawing.Size(100, 28);
            this.simpleButton1.TabIndex = 2;
            this.simpleButton1.Text = "Odśwież";
            this.simpleButton1.Click += new System.EventHandler(this.simpleButton1_Click);
            // 
            // btWszystkie (menu instalacji wszystkich programów, gdy lista ma aktualizacje lub nowe wersje)
            // 
            this.btWszystkie.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btWszystkie.ImageOptions.Image = global::LorriLia.Properties.Resources.install_all;
            this.btWszystkie.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.btWszystkie.Location = new System.Drawing.Point(600, 14);
            this.btWszystkie.Name = "btWszystkie";
            this.btWszystkie.Size = new System.Drawing.Size(136, 28);
            this.btWszystkie.TabIndex = 3;
            this.btWszystkie.Text = "Zainstaluj wszystkie";
            this.btWszystkie.Visible = false;
            this.btWszystkie.Click += new System.EventHandler(this.btWszystkie_Click);
            // 
            // btPomoc
            // 
            this.btPomoc.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btPomoc.ImageOptions.Image = global::LorriLia.Properties.Resources.button_help;
            this.btPomoc.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.btPomoc.Location = new System.Drawing.Point(844, 14);
            this.btPomoc.Name = "btPomoc";
            this.btPomoc.Size = new System.Drawing.Size(28, 28);
            this.btPomoc.TabIndex = 4;
            this.btPomoc.Click += new System.EventHandler(this.btPomoc_Click);
            // 
            // hideContainer_uaktualnij, hideContainer_baza, hideContainer_wu (skróty instalacji)
            // 
            this.hideContainer_uaktualnij.Controls.Add(this.standaloneBarDockControlUaktualnij);
            this.hideContainer_uaktualnij.Location = new System.Drawing.Point(12, 60);
            this.hideContainer_uaktualnij.Name = "hideContainer_uaktualnij";
            this.hideContainer_uaktualnij.Size = new System.Drawing.Size(240, 48);
            this.hideContainer_baza.Controls.Add(this.standaloneBarDockControlBaza);
            this.hideContainer_baza.Location = new System.Drawing.Point(260, 60);
            this.hideContainer_baza.Name = "hideContainer_baza";
            this.hideContainer_baza.Size = new System.Drawing.Size(240, 48);
            this.hideContainer_wu.Controls.Add(this.standaloneBarDockControlWU);
            this.hideContainer_wu.Location = new System.Drawing.Point(508, 60);
            this.hideContainer_wu.Name = "hideContainer_wu";
            this.hideContainer_wu.Size = new System.Drawing.Size(240, 48);
            // 
            // xtraTabGlowny: 0 lista, 1 pobieranie aktualizacji, 2 pobieranie wersji, 4 instalacja, 6 błędy
            // 
            this.xtraTabGlowny.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtraTabGlowny.Name = "xtraTabGlowny";
            this.xtraTabGlowny.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;
            this.xtraTabGlowny.TabIndex = 1;
            this.xtraTabGlowny.TabPages.AddRange(new System.Windows.Forms.TabPage[] {
            this.xtraTabPageLista,
            this.xtraTabPagePobieranie,
            this.xtraTabPageWersja,
            this.xtraTabPage4,
            this.xtraTabPageInstalacja,
            this.xtraTabPage6,
            this.xtraTabPageBledy});
            // 
            // xtraTabPageLista
            // 
            this.xtraTabPageLista.Controls.Add(this.gridGlowny);
            this.xtraTabPageLista.Name = "xtraTabPageLista";
            // 
            // gridGlowny
            // 
            this.gridGlowny.DataSource = this.xpCollectionGlowne;
            this.gridGlowny.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridGlowny.MainView = this.gridView1;
            this.gridGlowny.Name = "gridGlowny";
            this.gridGlowny.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.bOpcje,
            this.bKomunikat});
            this.gridGlowny.TabIndex = 0;
            this.gridGlowny.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView1});
            // 
            // gridView1
            // 
            this.gridView1.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colProgram,
            this.colWersja,
            this.colAktualizacje,
            this.colOpcje,
            this.colKomunikat});
            this.gridView1.GridControl = this.gridGlowny;
            this.gridView1.Name = "gridView1";
            this.gridView1.OptionsBehavior.Editable = false;
            this.gridView1.OptionsView.ShowGroupPanel = false;
            this.gridView1.OptionsView.ShowIndicator = false;
            // 
            // colProgram
            // 
            this.colProgram.Caption = "Program";
            this.colProgram.FieldName = "PRG_KOD.NAZWA_WYWSWIETLANA";
            this.colProgram.Name = "colProgram";
            this.colProgram.Visible = true;
            this.colProgram.VisibleIndex = 0;
            this.colProgram.Width = 200;
            // 
            // colWersja
            // 
            this.colWersja.Caption = "Wersja";
            this.colWersja.FieldName = "WERSJA";
            this.colWersja.Name = "colWersja";
            this.colWersja.Visible = true;
            this.colWersja.VisibleIndex = 1;
            this.colWersja.Width = 90;
            // 
            // colAktualizacje
            // 
            this.colAktualizacje.Caption = "Aktualizacje";
            this.colAktualizacje.FieldName = "AKTUALIZACJE_OPIS";
            this.colAktualizacje.Name = "colAktualizacje";
            this.colAktualizacje.Visible = true;
            this.colAktualizacje.VisibleIndex = 2;
            this.colAktualizacje.Width = 330;
            // 
            // colOpcje
            // 
            this.colOpcje.Caption = "Opcje";
            this.colOpcje.ColumnEdit = this.bOpcje;
            this.colOpcje.Name = "colOpcje";
            this.colOpcje.OptionsColumn.FixedWidth = true;
            this.colOpcje.Visible = true;
            this.colOpcje.VisibleIndex = 3;
            this.colOpcje.Width = 70;
            // 
            // colKomunikat
            // 
            this.colKomunikat.Caption = "Komunikat";
            this.colKomunikat.ColumnEdit = this.bKomunikat;
            this.colKomunikat.FieldName = "KOMUNIKAT";
            this.colKomunikat.Name = "colKomunikat";
            this.colKomunikat.Visible = true;
            this.colKomunikat.VisibleIndex = 4;
            this.colKomunikat.Width = 160;
            // 
            // bOpcje
            // 
            this.bOpcje.Buttons[0].Caption = "Opcje";
            this.bOpcje.Name = "bOpcje";
            this.bOpcje.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            this.bOpcje.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.bOpcje_ButtonClick);
            // 
            // bKomunikat
            // 
            this.bKomunikat.Buttons[0].Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Delete;
            this.bKomunikat.Name = "bKomunikat";
            this.bKomunikat.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.bKomunikat_ButtonClick);
            // 
            // xtraTabPagePobieranie
            // 
            this.xtraTabPagePobieranie.Controls.Add(this.labelPobieranie);
            this.xtraTabPagePobieranie.Name = "xtraTabPagePobieranie";
            // 
            // labelPobieranie
            // 
            this.labelPobieranie.Appearance.Font = new System.Drawing.Font("Arial", 11.25F);
            this.labelPobieranie.Appearance.Options.UseFont = true;
            this.labelPobieranie.Location = new System.Drawing.Point(20, 20);
            this.labelPobieranie.Name = "labelPobieranie";
            this.labelPobieranie.Text = "Pobieranie aktualizacji...";
            // 
            // xtraTabPageWersja
            // 
            this.xtraTabPageWersja.Controls.Add(this.labelPobieranieWersji);
            this.xtraTabPageWersja.Name = "xtraTabPageWersja";
            // 
            // labelPobieranieWersji
            // 
            this.labelPobieranieWersji.Appearance.Font = new System.Drawing.Font("Arial", 11.25F);
            this.labelPobieranieWersji.Appearance.Options.UseFont = true;
            this.labelPobieranieWersji.Location = new System.Drawing.Point(20, 20);
            this.labelPobieranieWersji.Name = "labelPobieranieWersji";
            this.labelPobieranieWersji.Text = "Pobieranie nowej wersji programu...";
            // 
            // xtraTabPage4, xtraTabPage6
            // 
            this.xtraTabPage4.Name = "xtraTabPage4";
            this.xtraTabPage6.Name = "xtraTabPage6";
            // 
            // xtraTabPageInstalacja
            // 
            this.xtraTabPageInstalacja.Controls.Add(this.labelAktPrg);
            this.xtraTabPageInstalacja.Controls.Add(this.labelZestaw);
            this.xtraTabPageInstalacja.Controls.Add(this.progressBarInstal);
            this.xtraTabPageInstalacja.Controls.Add(this.btAnulujInstalacje1);
            this.xtraTabPageInstalacja.Name = "xtraTabPageInstalacja";
            // 
            // labelAktPrg
            // 
            this.labelAktPrg.Appearance.Font = new System.Drawing.Font("Arial", 11.25F);
            this.labelAktPrg.Appearance.Options.UseFont = true;
            this.labelAktPrg.Location = new System.Drawing.Point(20, 20);
            this.labelAktPrg.Name = "labelAktPrg";
            // 
            // labelZestaw
            // 
            this.labelZestaw.Location = new System.Drawing.Point(20, 50);
            this.labelZestaw.Name = "labelZestaw";
            // 
            // progressBarInstal
            // 
            this.progressBarInstal.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBarInstal.Location = new System.Drawing.Point(20, 76);
            this.progressBarInstal.Name = "progressBarInstal";
            this.progressBarInstal.Size = new System.Drawing.Size(836, 24);
            // 
            // btAnulujInstalacje1
            // 
            this.btAnulujInstalacje1.ImageOptions.Image = global::LorriLia.Properties.Resources.Zasób_8;
            this.btAnulujInstalacje1.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.btAnulujInstalacje1.Location = new System.Drawing.Point(20, 112);
            this.btAnulujInstalacje1.Name = "btAnulujInstalacje1";
            this.btAnulujInstalacje1.Size = new System.Drawing.Size(100, 28);
            this.btAnulujInstalacje1.Text = "Anuluj";
            this.btAnulujInstalacje1.Click += new System.EventHandler(this.btAnulujInstalacje1_Click);
            // 
            // xtraTabPageBledy
            // 
            this.xtraTabPageBledy.Controls.Add(this.gridBledy);
            this.xtraTabPageBledy.Name = "xtraTabPageBledy";
            // 
            // gridBledy
            // 
            this.gridBledy.DataSource = this.xpCollectionBlady;
            this.gridBledy.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridBledy.MainView = this.gridViewBledy;
            this.gridBledy.Name = "gridBledy";
            this.gridBledy.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewBledy});
            // 
            // gridViewBledy
            // 
            this.gridViewBledy.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colBlad});
            this.gridViewBledy.GridControl = this.gridBledy;
            this.gridViewBledy.Name = "gridViewBledy";
            this.gridViewBledy.OptionsView.RowAutoHeight = true;
            this.gridViewBledy.OptionsView.ShowGroupPanel = false;
            // 
            // colBlad
            // 
            this.colBlad.Caption = "Błąd instalacji";
            this.colBlad.FieldName = "BLAD";
            this.colBlad.Name = "colBlad";
            this.colBlad.Visible = true;
            this.colBlad.VisibleIndex = 0;
            // 
            // OknoGlowne
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(884, 521);
            this.Controls.Add(this.xtraTabGlowny);
            this.Controls.Add(this.panelNaglowek);
            this.IconOptions.Icon = global::LorriLia.Properties.Resources.ralsavel_update1;
            this.Name = "OknoGlowne";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "RALSAVEL Update";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OknoGlowne_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OknoGlowne_FormClosed);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.btPomoc_Click);
            this.Resize += new System.EventHandler(this.OknoGlowne_Resize);
            this.Load += new System.EventHandler(this.OknoGlowne_Load);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xpCollectionGlowne)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xpCollectionBlady)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelNaglowek)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.xtraTabGlowny)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridGlowny)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bOpcje)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bKomunikat)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.progressBarInstal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridBledy)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewBledy)).EndInit();
            this.panelNaglowek.ResumeLayout(false);
            this.panelNaglowek.PerformLayout();
            this.xtraTabPageLista.ResumeLayout(false);
            this.xtraTabPagePobieranie.ResumeLayout(false);
            this.xtraTabPagePobieranie.PerformLayout();
            this.xtraTabPageWersja.ResumeLayout(false);
            this.xtraTabPageWersja.PerformLayout();
            this.xtraTabPageInstalacja.ResumeLayout(false);
            this.xtraTabPageInstalacja.PerformLayout();
            this.xtraTabPageBledy.ResumeLayout(false);
            this.xtraTabGlowny.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ImageList imageList1;
        private DevExpress.XtraBars.BarManager barManager1;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private DevExpress.XtraBars.Alerter.AlertControl alertControl1;
        private System.Windows.Forms.Timer timerGlowny;
        private System.Windows.Forms.Timer timerPrzelacz;
        private System.Windows.Forms.Timer timerPowiadomienia;
        private System.Windows.Forms.Timer timerInstalacja;
        private DevExpress.Xpo.XPCollection xpCollectionGlowne;
        private DevExpress.Xpo.XPCollection xpCollectionBlady;
        private DevExpress.XtraBars.RibbonGalleryBarItem linkLabelPrgAktInstGalleryD;
        private DevExpress.XtraBars.RibbonGalleryBarItem linkLabelPrgBazaGalleryD;
        private DevExpress.XtraBars.RibbonGalleryBarItem linkLabelPrgWUGalleryD;
        private DevExpress.XtraBars.Bar barUaktualnij;
        private DevExpress.XtraBars.Bar barBaza;
        private DevExpress.XtraBars.Bar barWU;
        private DevExpress.XtraBars.StandaloneBarDockControl standaloneBarDockControlUaktualnij;
        private DevExpress.XtraBars.StandaloneBarDockControl standaloneBarDockControlBaza;
        private DevExpress.XtraBars.StandaloneBarDockControl standaloneBarDockControlWU;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemProgramInst;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemBaza;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemWU;
        private DevExpress.XtraEditors.PanelControl panelNaglowek;
        private DevExpress.XtraEditors.LabelControl labelNaglowek;
        private DevExpress.XtraEditors.LabelControl labelInfoRozliczenia;
        private DevExpress.XtraEditors.SimpleButton simpleButton1;
        private DevExpress.XtraEditors.SimpleButton btWszystkie;
        private DevExpress.XtraEditors.SimpleButton btPomoc;
        private System.Windows.Forms.ToolStripMenuItem menuPokaz;
        private System.Windows.Forms.ToolStripMenuItem menuPobierz;
        private System.Windows.Forms.ToolStripMenuItem menuZamknij;
        private System.Windows.Forms.Panel hideContainer_uaktualnij;
        private System.Windows.Forms.Panel hideContainer_baza;
        private System.Windows.Forms.Panel hideContainer_wu;
        private DevExpress.XtraTab.XtraTabControl xtraTabGlowny;
        private DevExpress.XtraTab.XtraTabPage xtraTabPageLista;
        private DevExpress.XtraTab.XtraTabPage xtraTabPagePobieranie;
        private DevExpress.XtraTab.XtraTabPage xtraTabPageWersja;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage4;
        private DevExpress.XtraTab.XtraTabPage xtraTabPageInstalacja;
        private DevExpress.XtraTab.XtraTabPage xtraTabPage6;
        private DevExpress.XtraTab.XtraTabPage xtraTabPageBledy;
        private DevExpress.XtraGrid.GridControl gridGlowny;
        private DevExpress.XtraGrid.Views.Grid.GridView gridView1;
        private DevExpress.XtraGrid.Columns.GridColumn colProgram;
        private DevExpress.XtraGrid.Columns.GridColumn colWersja;
        private DevExpress.XtraGrid.Columns.GridColumn colAktualizacje;
        private DevExpress.XtraGrid.Columns.GridColumn colOpcje;
        private DevExpress.XtraGrid.Columns.GridColumn colKomunikat;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit bOpcje;
        private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit bKomunikat;
        private DevExpress.XtraEditors.LabelControl labelPobieranie;
        private DevExpress.XtraEditors.LabelControl labelPobieranieWersji;
        private DevExpress.XtraEditors.LabelControl labelAktPrg;
        private DevExpress.XtraEditors.LabelControl labelZestaw;
        private DevExpress.XtraEditors.ProgressBarControl progressBarInstal;
        private DevExpress.XtraEditors.SimpleButton btAnulujInstalacje1;
        private DevExpress.XtraGrid.GridControl gridBledy;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewBledy;
        private DevExpress.XtraGrid.Columns.GridColumn colBlad;
    }
}
