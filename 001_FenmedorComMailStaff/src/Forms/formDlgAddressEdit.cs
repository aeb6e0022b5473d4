/*
 * Dialog for entering a contact's name and mail address. The buttons carry DialogResult values, so
 * ShowDialog closes itself and returns OK or Cancel, and Enter or Escape act as those buttons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Fenmedor.Com.MailStaff.Forms
{
	/// <summary>
	/// アドレス帳の連絡先（名前、メールアドレス）の入力ダイアログ
	/// </summary>
	public class formDlgAddressEdit : System.Windows.Forms.Form
	{
		private Label labelFn = new Label();
		private Label labelEmail = new Label();
		private TextBox textFn = new TextBox();
		private TextBox textEmail = new TextBox();
		private Button buttonOK = new Button();
		private Button buttonCancel = new Button();

		public formDlgAddressEdit()
		{
			labelFn.Text = "名前 :";
			labelFn.Location = new Point(12, 15);
			labelFn.Size = new Size(90, 19);
			textFn.Name = "textFn";
			textFn.Location = new Point(105, 12);
			textFn.Size = new Size(250, 19);
			labelEmail.Text = "メールアドレス :";
			labelEmail.Location = new Point(12, 42);
			labelEmail.Size = new Size(90, 19);
			textEmail.Name = "textEmail";
			textEmail.Location = new Point(105, 39);
			textEmail.Size = new Size(250, 19);
			buttonOK.Text = "OK";
			// Setting DialogResult on the button is what closes the modal dialog on a click.
			buttonOK.DialogResult = DialogResult.OK;
			buttonOK.Location = new Point(199, 70);
			buttonCancel.Text = "キャンセル";
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.Location = new Point(280, 70);

			this.Controls.AddRange(new Control[] { labelFn, textFn, labelEmail, textEmail, buttonOK, buttonCancel });
			this.AcceptButton = buttonOK;
			this.CancelButton = buttonCancel;
			this.ClientSize = new Size(367, 105);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Name = "formDlgAddressEdit";
			this.Text = "連絡先の編集";
		}

		/// <summary> 名前 </summary>
		public string Fn
		{
			// Fn and Email read and write the text boxes directly. Values set before ShowDialog
			// appear as defaults and are read back after it returns, with no trimming or format
			// check here.
			get { return textFn.Text; }
			set { textFn.Text = value; }
		}

		/// <summary> メールアドレス </summary>
		public string Email
		{
			get { return textEmail.Text; }
			set { textEmail.Text = value; }
		}
	}
}
