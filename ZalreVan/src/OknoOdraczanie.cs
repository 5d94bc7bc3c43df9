/*
 * Lets the user choose a day to put off the forced installation of one program. The constructor
 * builds the controls and shows the window modally itself. When Odrocz is pressed, it writes the
 * date to the program's ODROCZENIE and commits that program's session. The caller therefore only
 * constructs the form and then reads odpowiedz.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using AlmeVik.RALSAVEL_UPDATE;

namespace ZalreVan
{
    /// <summary>
    /// Okno odroczenia wymuszonej instalacji programu do wybranego dnia.
    /// </summary>
    public class OknoOdraczanie : XtraForm
    {
        private readonly DateTimePicker data;

        /// <summary>
        /// Informacja czy użytkownik odroczył instalację.
        /// </summary>
        public bool odpowiedz { get; private set; }

        public OknoOdraczanie(RALSAVEL_PROGRAMY _program)
        {
            Text = "Odroczenie instalacji";
            ClientSize = new Size(360, 130);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(new LabelControl { Text = "Odrocz instalację programu " + _program.NAZWA_WYWSWIETLANA + " do dnia:", Location = new Point(12, 12), AutoSize = true });
            // MinDate and the starting value are both tomorrow, so the earliest deferral is the
            // next day and a past date cannot be chosen.
            data = new DateTimePicker { Location = new Point(12, 40), Width = 200, MinDate = DateTime.Today.AddDays(1), Value = DateTime.Today.AddDays(1) };
            Controls.Add(data);
            SimpleButton odrocz = new SimpleButton { Text = "Odrocz", Location = new Point(180, 90), DialogResult = DialogResult.OK };
            SimpleButton anuluj = new SimpleButton { Text = "Anuluj", Location = new Point(270, 90), DialogResult = DialogResult.Cancel };
            Controls.Add(odrocz);
            Controls.Add(anuluj);
            AcceptButton = odrocz;
            CancelButton = anuluj;
            // ShowDialog blocks here, so the constructor returns only after the window is closed.
            if (ShowDialog() == DialogResult.OK)
            {
                // Only the date part is stored. Committing the program's session also commits any
                // other changes pending in that session.
                _program.ODROCZENIE = data.Value.Date;
                _program.Save();
                _program.Session.CommitTransaction();
                odpowiedz = true;
            }
        }
    }
}
