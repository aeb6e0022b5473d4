/*
 * A topmost dialog telling the user that a named process is running; OK and Enter return
 * DialogResult.OK, while Cancel and Escape return Cancel.
 */
using System;
using System.Windows.Forms;

namespace MstaUpdate
{
	/// <summary>
	/// 更新対象を使用中のプロセスの終了をユーザーに求めるダイアログ
	/// OK：更新を続行　キャンセル：更新を中止
	/// </summary>
	public class FormProcessDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set this before showing the dialog, because the message is built from it on Load.
		/// </summary>
		public string processName = "";

		private System.Windows.Forms.Label labelMessage;
		private System.Windows.Forms.Button buttonOK;
		private System.Windows.Forms.Button buttonCancel;

		public FormProcessDialog()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.labelMessage = new System.Windows.Forms.Label();
			this.buttonOK = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelMessage
			// 
			this.labelMessage.Location = new System.Drawing.Point(12, 9);
			this.labelMessage.Name = "labelMessage";
			this.labelMessage.Size = new System.Drawing.Size(290, 48);
			this.labelMessage.TabIndex = 0;
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(146, 62);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.TabIndex = 1;
			this.buttonOK.Text = "OK";
			// 
			// buttonCancel
			// 
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(227, 62);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "キャンセル";
			// 
			// FormProcessDialog
			// 
			this.AcceptButton = this.buttonOK;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(314, 95);
			this.Controls.Add(this.labelMessage);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.buttonCancel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormProcessDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "MailStaffアップデート";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.FormProcessDialog_Load);
			this.ResumeLayout(false);
		}

		private void FormProcessDialog_Load(object sender, System.EventArgs e)
		{
			this.labelMessage.Text = processName + " が実行中です。\r\n"
				+ processName + " を終了してから OK を押してください。\r\n"
				+ "キャンセルを押すと更新を中止します。";
		}
	}
}
