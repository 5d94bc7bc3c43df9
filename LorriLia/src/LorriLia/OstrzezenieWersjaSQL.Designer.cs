namespace LorriLia
{
    partial class OstrzezenieWersjaSQL
	{
        /// <summary>
        /// Wymagana zmienna projektanta.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private PELSANIA.RALSAVEL.Classes.SkinManager skinManager1;
        private System.Windows.Forms.Label label1;
        private DevExpress.XtraEditors.SimpleButton tak;
        private System.Windows.Forms.Label label9;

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

        #region Kod generowany przez Projektanta składników

        /// <summary>
        /// Metoda wymagana do obsługi projektanta — nie należy modyfikować
        /// jej zawartości w edytorze kodu.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OstrzezenieWersjaSQL));
            label1 = new System.Windows.Forms.Label();
            tak = new DevExpress.XtraEditors.SimpleButton();
            label9 = new System.Windows.Forms.Label();
            skinManager1 = new PELSANIA.RALSAVEL.Classes.SkinManager();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 238);
            label1.ForeColor = System.Drawing.Color.Red;
            label1.Location = new System.Drawing.Point(12, 19);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(58, 17);
            label1.TabIndex = 1;
            label1.Text = "Uwaga!";
            // 
            // tak
            // 
            tak.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)((byte)213)), ((int)((byte)33)), ((int)((byte)38)));
            tak.Appearance.BackColor2 = System.Drawing.Color.FromArgb(((int)((byte)213)), ((int)((byte)33)), ((int)((byte)38)));
            tak.Appearance.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 238);
            tak.Appearance.Options.UseBackColor = true;
            tak.Appearance.Options.UseFont = true;
            tak.ImageOptions.Image = global::LorriLia.Properties.Resources.Zasób_8;
            tak.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleRight;
            tak.Location = new System.Drawing.Point(550, 87);
            tak.Name = "tak";
            tak.Size = new System.Drawing.Size(75, 28);
            tak.TabIndex = 9;
            tak.Text = "Zamknij";
            tak.Click += tak_Click;
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 238);
            label9.Location = new System.Drawing.Point(12, 46);
            label9.Name = "label9";
            label9.Size = new System.Drawing.Size(599, 17);
            label9.TabIndex = 14;
            label9.Text = "Do zainstalowania aktualizacji wymagana jest minimalna wersja serwera: SQL Server 2012";
            // 
            // OstrzezenieWersjaSQL
            // 
            Appearance.ForeColor = System.Drawing.Color.Black;
            Appearance.Options.UseForeColor = true;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(637, 127);
            Controls.Add(label9);
            Controls.Add(tak);
            Controls.Add(label1);
            FormBorderEffect = DevExpress.XtraEditors.FormBorderEffect.Glow;
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            IconOptions.Image = (System.Drawing.Image)resources.GetObject("OstrzezenieWersjaSQL.IconOptions.Image");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "OstrzezenieWersjaSQL";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Uwaga";
            TopMost = true;
            FormClosed += Ostrzezenie_FormClosed;
            Load += Ostrzezenie_Load;
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
