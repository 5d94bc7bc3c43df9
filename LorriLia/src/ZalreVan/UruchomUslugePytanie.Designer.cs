namespace ZalreVan
{
	partial class UruchomUslugePytanie
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private PELSANIA.RALSAVEL.Classes.SkinManager skinManager1;
		private DevExpress.XtraEditors.SimpleButton przerwij;
		private DevExpress.XtraEditors.LabelControl labelopis;
		private DevExpress.XtraEditors.LabelControl labelAktualizacjaPodstawowa;
		private DevExpress.XtraEditors.SimpleButton instaluj;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UruchomUslugePytanie));
			this.labelopis = new DevExpress.XtraEditors.LabelControl();
			this.labelAktualizacjaPodstawowa = new DevExpress.XtraEditors.LabelControl();
			this.instaluj = new DevExpress.XtraEditors.SimpleButton();
			this.przerwij = new DevExpress.XtraEditors.SimpleButton();
			this.skinManager1 = new PELSANIA.RALSAVEL.Classes.SkinManager();
			this.SuspendLayout();
			// 
			// labelopis
			// 
			this.labelopis.Appearance.Font = new System.Drawing.Font("Roboto", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.labelopis.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
			this.labelopis.Appearance.Options.UseFont = true;
			this.labelopis.Appearance.Options.UseForeColor = true;
			this.labelopis.Appearance.Options.UseTextOptions = true;
			this.labelopis.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
			this.labelopis.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.labelopis.Location = new System.Drawing.Point(12, 12);
			this.labelopis.Name = "labelopis";
			this.labelopis.Size = new System.Drawing.Size(429, 33);
			this.labelopis.TabIndex = 9;
			this.labelopis.Text = "Usługa ValdaNia wymaga ponownego uruchomienia";
			// 
			// labelAktualizacjaPodstawowa
			// 
			this.labelAktualizacjaPodstawowa.Appearance.Font = new System.Drawing.Font("Roboto", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
			this.labelAktualizacjaPodstawowa.Appearance.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(38)))), ((int)(((byte)(38)))));
			this.labelAktualizacjaPodstawowa.Appearance.Options.UseFont = true;
			this.labelAktualizacjaPodstawowa.Appearance.Options.UseForeColor = true;
			this.labelAktualizacjaPodstawowa.Appearance.Options.UseTextOptions = true;
			this.labelAktualizacjaPodstawowa.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
			this.labelAktualizacjaPodstawowa.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.labelAktualizacjaPodstawowa.Location = new System.Drawing.Point(12, 51);
			this.labelAktualizacjaPodstawowa.Name = "labelAktualizacjaPodstawowa";
			this.labelAktualizacjaPodstawowa.Size = new System.Drawing.Size(429, 49);
			this.labelAktualizacjaPodstawowa.TabIndex = 4;
			this.labelAktualizacjaPodstawowa.Text = "Do uruchomienia usługi potrzebne są uprawnienia administratora." + "\r\n" + "Czy chcesz uruchomić usługę teraz?";
			// 
			// instaluj
			// 
			this.instaluj.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom));
			this.instaluj.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(33)))), ((int)(((byte)(38)))));
			this.instaluj.Appearance.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(33)))), ((int)(((byte)(38)))));
			this.instaluj.Appearance.Font = new System.Drawing.Font("Roboto", 8.25F);
			this.instaluj.Appearance.Options.UseBackColor = true;
			this.instaluj.Appearance.Options.UseFont = true;
			this.instaluj.ImageOptions.Image = global::LorriLia.Properties.Resources.Zasób_5;
			this.instaluj.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
			this.instaluj.Location = new System.Drawing.Point(297, 118);
			this.instaluj.Name = "instaluj";
			this.instaluj.Size = new System.Drawing.Size(69, 28);
			this.instaluj.TabIndex = 2;
			this.instaluj.Text = "Tak";
			this.instaluj.Click += new System.EventHandler(this.instaluj_Click);
			// 
			// przerwij
			// 
			this.przerwij.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom));
			this.przerwij.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(33)))), ((int)(((byte)(38)))));
			this.przerwij.Appearance.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(213)))), ((int)(((byte)(33)))), ((int)(((byte)(38)))));
			this.przerwij.Appearance.Font = new System.Drawing.Font("Roboto", 8.25F);
			this.przerwij.Appearance.Options.UseBackColor = true;
			this.przerwij.Appearance.Options.UseFont = true;
			this.przerwij.ImageOptions.Image = global::LorriLia.Properties.Resources.Zasób_8;
			this.przerwij.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
			this.przerwij.Location = new System.Drawing.Point(372, 118);
			this.przerwij.Name = "przerwij";
			this.przerwij.Size = new System.Drawing.Size(69, 28);
			this.przerwij.TabIndex = 0;
			this.przerwij.Text = "Nie";
			this.przerwij.Click += new System.EventHandler(this.simpleButton1_Click);
			// 
			// UruchomUslugePytanie
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(453, 158);
			this.Controls.Add(this.instaluj);
			this.Controls.Add(this.labelAktualizacjaPodstawowa);
			this.Controls.Add(this.przerwij);
			this.Controls.Add(this.labelopis);
			this.FormBorderEffect = DevExpress.XtraEditors.FormBorderEffect.Shadow;
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("UruchomUslugePytanie.IconOptions.Icon")));
			this.IconOptions.Image = ((System.Drawing.Image)(resources.GetObject("UruchomUslugePytanie.IconOptions.Image")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UruchomUslugePytanie";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "ValdaNia";
			this.TopMost = true;
			this.ResumeLayout(false);

		}

		#endregion

	}
}
