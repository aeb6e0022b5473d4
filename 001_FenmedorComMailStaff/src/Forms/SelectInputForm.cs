/*
 * Edits a delimited list in a dialog, one value per line. Load splits selText into lines. OK trims
 * the lines, drops blank ones and joins the rest back into selText with MstaCsvUtil, and Cancel
 * closes without touching it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Fenmedor.Com.MailStaff.Util;

namespace Fenmedor.Com.MailStaff.Forms
{
    /// <summary>
    /// 文字の複数入力画面(1行に1つ)。OKで selText が "文字"(delimiter)"文字" の形になる(空なら null)。
    /// キャンセルでは selText は元の文字のまま。
    /// </summary>
    public class SelectInputForm : Form
    {
        /// <summary>
        /// Used both to split the incoming text and to join the result, so set it before the form
        /// loads.
        /// </summary>
        public char delimiter = ',';
        public string selText;

        private Label lblMessage = new Label();
        private TextBox tbxList = new TextBox();
        private Button btnOK = new Button();
        private Button btnCancel = new Button();

        public SelectInputForm(string text)
        {
            // Kept as given, so a cancelled dialog returns the original text.
            selText = text;

            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.ClientSize = new Size(300, 230);

            lblMessage.Text = "1行に1つ入力してください。";
            lblMessage.Location = new Point(12, 9);
            lblMessage.AutoSize = true;
            tbxList.Multiline = true;
            tbxList.AcceptsReturn = true;
            tbxList.ScrollBars = ScrollBars.Vertical;
            tbxList.Location = new Point(12, 30);
            tbxList.Size = new Size(276, 155);

            btnOK.Text = "OK";
            btnOK.Location = new Point(132, 195);
            btnOK.Click += new EventHandler(btnOK_Click);
            btnCancel.Text = "キャンセル";
            btnCancel.Location = new Point(213, 195);
            btnCancel.Click += delegate { Close(); };

            this.Controls.Add(lblMessage);
            this.Controls.Add(tbxList);
            this.Controls.Add(btnOK);
            this.Controls.Add(btnCancel);
            this.CancelButton = btnCancel;
            this.Load += new EventHandler(SelectInputForm_Load);
        }

        private void SelectInputForm_Load(object sender, EventArgs e)
        {
            // A null selText leaves the box empty, and text not starting with a quote becomes a
            // single line even if it contains the delimiter.
            if (selText != null)
            {
                // 引用符で始まる場合は区切り文字で分ける
                tbxList.Lines = selText.StartsWith("\"") ? MstaCsvUtil.SplitCSVString(selText, delimiter) : new string[] { selText };
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            ArrayList values = new ArrayList();
            foreach (string line in tbxList.Lines)
            {
                // Whitespace-only lines are dropped and the others are trimmed; for example, the
                // lines " a ", "" and "b" leave a and b.
                if (line.Trim().Length > 0)
                {
                    values.Add(line.Trim());
                }
            }
            // With no values left, selText becomes null, not an empty string.
            selText = values.Count == 0 ? null : MstaCsvUtil.CreateCSVString((string[])values.ToArray(typeof(string)), delimiter.ToString());
            // Neither button sets DialogResult, so callers read the outcome from selText.
            Close();
        }
    }
}
