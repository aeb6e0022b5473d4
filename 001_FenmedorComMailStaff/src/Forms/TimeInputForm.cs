/*
 * Asks for a time of day with an up-down picker showing hours and minutes. OK stores the picker's
 * time as text in Value and sets returnStatus to 0. Cancel just closes, leaving returnStatus at -1
 * and Value empty.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Fenmedor.Com.MailStaff.Forms
{
    /// <summary>
    /// 時刻入力画面。OKで returnStatus が 0 になり、Value に時刻(HH:mm)が入る。
    /// </summary>
    public class TimeInputForm : Form
    {
        /// <summary>
        /// Callers check this for 0 rather than the dialog result, which neither button sets.
        /// </summary>
        public int returnStatus = -1;
        public string Value = "";

        private DateTimePicker dtpTime = new DateTimePicker();
        private Button btnOK = new Button();
        private Button btnCancel = new Button();

        public TimeInputForm()
        {
            this.Text = "時刻入力";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(200, 80);

            dtpTime.Format = DateTimePickerFormat.Custom;
            dtpTime.CustomFormat = "HH:mm";
            dtpTime.ShowUpDown = true;
            dtpTime.Location = new Point(12, 12);
            dtpTime.Width = 80;

            btnOK.Text = "OK";
            btnOK.Location = new Point(12, 45);
            btnOK.Click += new EventHandler(btnOK_Click);
            btnCancel.Text = "キャンセル";
            btnCancel.Location = new Point(100, 45);
            btnCancel.Click += delegate { Close(); };

            this.Controls.Add(dtpTime);
            this.Controls.Add(btnOK);
            this.Controls.Add(btnCancel);
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Only the time part is kept; the date in the picker's value is dropped.
            Value = dtpTime.Value.ToString("HH:mm");
            returnStatus = 0;
            Close();
        }
    }
}
