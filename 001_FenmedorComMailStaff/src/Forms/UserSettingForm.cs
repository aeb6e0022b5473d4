/*
 * Shows the application's log, auto-update and data-folder settings from the
 * MstaApplicationSetting object the caller puts in appSetting, and writes edits back into that
 * same object. Choosing a new data folder only stages the path in the read-only text box. Pressing
 * OK copies the old folder into the new one on a thread-pool worker while a modal ProgressDialog2
 * shows progress. The worker reports through job_success, and OK sets needRestart only after a
 * successful copy, so the caller reads both fields once the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.ComponentModel;

using Fenmedor.Com.MailStaff.Util;

namespace Fenmedor.Com.MailStaff.Forms {
	/// <summary>
	/// UserSettingForm の概要の説明です。
	/// </summary>
	public class UserSettingForm : System.Windows.Forms.Form {
		/// <summary>
		/// Set to true only after a confirmed data-folder copy finishes; it is never reset to false
		/// here.
		/// </summary>
		public bool needRestart;
		/// <summary>
		/// Written by doJobWork on a pool thread and read in btnOK_Click after the progress dialog
		/// returns; false means the copy failed or was stopped.
		/// </summary>
		public bool job_success;
		/// <summary>
		/// Must be assigned before the form loads, or the Load handler throws; edits are made to
		/// this instance in place.
		/// </summary>
		public MstaApplicationSetting appSetting;

		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPageLog;
		private System.Windows.Forms.CheckBox cbxOutputLog;
		private System.Windows.Forms.GroupBox groupBoxLogSetting;
		private System.Windows.Forms.CheckBox cbxLogLevelMAIL;
		private System.Windows.Forms.CheckBox cbxLogLevelDB;
		private System.Windows.Forms.CheckBox cbxLogLevelDEBUG;
		private System.Windows.Forms.CheckBox cbxLogLevelINFO;
		private System.Windows.Forms.CheckBox cbxLogLevelWARN;
		private System.Windows.Forms.CheckBox cbxLogLevelERROR;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox tbxLogFileName;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Button btnLogFolderOpen;
		private System.Windows.Forms.TextBox tbxDataPath;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Button btnDataMove;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.CheckBox cbxWakeupAutoUpdate;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox tbxAppData;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components;

		public UserSettingForm() {
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.label1 = new System.Windows.Forms.Label();
			this.cbxWakeupAutoUpdate = new System.Windows.Forms.CheckBox();
			this.btnDataMove = new System.Windows.Forms.Button();
			this.tbxDataPath = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.tabPageLog = new System.Windows.Forms.TabPage();
			this.cbxOutputLog = new System.Windows.Forms.CheckBox();
			this.groupBoxLogSetting = new System.Windows.Forms.GroupBox();
			this.btnLogFolderOpen = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.tbxLogFileName = new System.Windows.Forms.TextBox();
			this.cbxLogLevelMAIL = new System.Windows.Forms.CheckBox();
			this.cbxLogLevelDB = new System.Windows.Forms.CheckBox();
			this.cbxLogLevelDEBUG = new System.Windows.Forms.CheckBox();
			this.cbxLogLevelINFO = new System.Windows.Forms.CheckBox();
			this.cbxLogLevelWARN = new System.Windows.Forms.CheckBox();
			this.cbxLogLevelERROR = new System.Windows.Forms.CheckBox();
			this.label2 = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.tbxAppData = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.tabControl1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.tabPageLog.SuspendLayout();
			this.groupBoxLogSetting.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(345, 164);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 0;
			this.btnCancel.Text = "キャンセル";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.Location = new System.Drawing.Point(254, 164);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 1;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Controls.Add(this.tabPageLog);
			this.tabControl1.Location = new System.Drawing.Point(8, 2);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(415, 161);
			this.tabControl1.TabIndex = 2;
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.tbxAppData);
			this.tabPage2.Controls.Add(this.label5);
			this.tabPage2.Controls.Add(this.label1);
			this.tabPage2.Controls.Add(this.cbxWakeupAutoUpdate);
			this.tabPage2.Controls.Add(this.btnDataMove);
			this.tabPage2.Controls.Add(this.tbxDataPath);
			this.tabPage2.Controls.Add(this.label4);
			this.tabPage2.Location = new System.Drawing.Point(4, 21);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(407, 136);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "全般";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(6, 57);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(53, 12);
			this.label1.TabIndex = 4;
			this.label1.Text = "自動更新";
			// 
			// cbxWakeupAutoUpdate
			// 
			this.cbxWakeupAutoUpdate.AutoSize = true;
			this.cbxWakeupAutoUpdate.Location = new System.Drawing.Point(26, 72);
			this.cbxWakeupAutoUpdate.Name = "cbxWakeupAutoUpdate";
			this.cbxWakeupAutoUpdate.Size = new System.Drawing.Size(304, 16);
			this.cbxWakeupAutoUpdate.TabIndex = 3;
			this.cbxWakeupAutoUpdate.Text = "アプリケーション起動時に更新バージョンを自動的に確認する";
			this.cbxWakeupAutoUpdate.UseVisualStyleBackColor = true;
			this.cbxWakeupAutoUpdate.CheckedChanged += new System.EventHandler(this.cbxWakeupAutoUpdate_CheckedChanged);
			// 
			// btnDataMove
			// 
			this.btnDataMove.Location = new System.Drawing.Point(288, 34);
			this.btnDataMove.Name = "btnDataMove";
			this.btnDataMove.Size = new System.Drawing.Size(105, 23);
			this.btnDataMove.TabIndex = 2;
			this.btnDataMove.Text = "データフォルダ変更";
			this.toolTip1.SetToolTip(this.btnDataMove, "データフォルダーを変更しデータを移動します");
			this.btnDataMove.UseVisualStyleBackColor = true;
			this.btnDataMove.Click += new System.EventHandler(this.btnDataMove_Click);
			// 
			// tbxDataPath
			// 
			this.tbxDataPath.Location = new System.Drawing.Point(80, 9);
			this.tbxDataPath.Name = "tbxDataPath";
			this.tbxDataPath.ReadOnly = true;
			this.tbxDataPath.Size = new System.Drawing.Size(313, 19);
			this.tbxDataPath.TabIndex = 1;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(6, 12);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(68, 12);
			this.label4.TabIndex = 0;
			this.label4.Text = "データフォルダ";
			// 
			// tabPageLog
			// 
			this.tabPageLog.Controls.Add(this.cbxOutputLog);
			this.tabPageLog.Controls.Add(this.groupBoxLogSetting);
			this.tabPageLog.Location = new System.Drawing.Point(4, 21);
			this.tabPageLog.Name = "tabPageLog";
			this.tabPageLog.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageLog.Size = new System.Drawing.Size(407, 136);
			this.tabPageLog.TabIndex = 0;
			this.tabPageLog.Text = "ログ出力";
			this.tabPageLog.UseVisualStyleBackColor = true;
			// 
			// cbxOutputLog
			// 
			this.cbxOutputLog.AutoSize = true;
			this.cbxOutputLog.Checked = true;
			this.cbxOutputLog.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbxOutputLog.Location = new System.Drawing.Point(8, 10);
			this.cbxOutputLog.Name = "cbxOutputLog";
			this.cbxOutputLog.Size = new System.Drawing.Size(132, 16);
			this.cbxOutputLog.TabIndex = 1;
			this.cbxOutputLog.Text = "システムログを出力する";
			this.cbxOutputLog.UseVisualStyleBackColor = true;
			this.cbxOutputLog.CheckedChanged += new System.EventHandler(this.cbxOutputLog_CheckedChanged);
			// 
			// groupBoxLogSetting
			// 
			this.groupBoxLogSetting.Controls.Add(this.btnLogFolderOpen);
			this.groupBoxLogSetting.Controls.Add(this.label3);
			this.groupBoxLogSetting.Controls.Add(this.tbxLogFileName);
			this.groupBoxLogSetting.Controls.Add(this.cbxLogLevelMAIL);
			this.groupBoxLogSetting.Controls.Add(this.cbxLogLevelDB);
			this.groupBoxLogSetting.Controls.Add(this.cbxLogLevelDEBUG);
			this.groupBoxLogSetting.Controls.Add(this.cbxLogLevelINFO);
			this.groupBoxLogSetting.Controls.Add(this.cbxLogLevelWARN);
			this.groupBoxLogSetting.Controls.Add(this.cbxLogLevelERROR);
			this.groupBoxLogSetting.Controls.Add(this.label2);
			this.groupBoxLogSetting.Location = new System.Drawing.Point(8, 26);
			this.groupBoxLogSetting.Name = "groupBoxLogSetting";
			this.groupBoxLogSetting.Size = new System.Drawing.Size(393, 69);
			this.groupBoxLogSetting.TabIndex = 2;
			this.groupBoxLogSetting.TabStop = false;
			// 
			// btnLogFolderOpen
			// 
			this.btnLogFolderOpen.Location = new System.Drawing.Point(302, 33);
			this.btnLogFolderOpen.Name = "btnLogFolderOpen";
			this.btnLogFolderOpen.Size = new System.Drawing.Size(85, 23);
			this.btnLogFolderOpen.TabIndex = 12;
			this.btnLogFolderOpen.Text = "フォルダを開く";
			this.btnLogFolderOpen.UseVisualStyleBackColor = true;
			this.btnLogFolderOpen.Click += new System.EventHandler(this.btnLogFolderOpen_Click);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 14);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(51, 12);
			this.label3.TabIndex = 11;
			this.label3.Text = "ファイル名";
			// 
			// tbxLogFileName
			// 
			this.tbxLogFileName.Location = new System.Drawing.Point(75, 11);
			this.tbxLogFileName.Name = "tbxLogFileName";
			this.tbxLogFileName.Size = new System.Drawing.Size(312, 19);
			this.tbxLogFileName.TabIndex = 10;
			this.tbxLogFileName.Text = "log\\MailStaff.log";
			// 
			// cbxLogLevelMAIL
			// 
			this.cbxLogLevelMAIL.AutoSize = true;
			this.cbxLogLevelMAIL.Location = new System.Drawing.Point(148, 51);
			this.cbxLogLevelMAIL.Name = "cbxLogLevelMAIL";
			this.cbxLogLevelMAIL.Size = new System.Drawing.Size(50, 16);
			this.cbxLogLevelMAIL.TabIndex = 9;
			this.cbxLogLevelMAIL.Text = "MAIL";
			this.cbxLogLevelMAIL.UseVisualStyleBackColor = true;
			// 
			// cbxLogLevelDB
			// 
			this.cbxLogLevelDB.AutoSize = true;
			this.cbxLogLevelDB.Location = new System.Drawing.Point(75, 51);
			this.cbxLogLevelDB.Name = "cbxLogLevelDB";
			this.cbxLogLevelDB.Size = new System.Drawing.Size(40, 16);
			this.cbxLogLevelDB.TabIndex = 8;
			this.cbxLogLevelDB.Text = "DB";
			this.cbxLogLevelDB.UseVisualStyleBackColor = true;
			// 
			// cbxLogLevelDEBUG
			// 
			this.cbxLogLevelDEBUG.AutoSize = true;
			this.cbxLogLevelDEBUG.Location = new System.Drawing.Point(221, 51);
			this.cbxLogLevelDEBUG.Name = "cbxLogLevelDEBUG";
			this.cbxLogLevelDEBUG.Size = new System.Drawing.Size(63, 16);
			this.cbxLogLevelDEBUG.TabIndex = 7;
			this.cbxLogLevelDEBUG.Text = "DEBUG";
			this.cbxLogLevelDEBUG.UseVisualStyleBackColor = true;
			// 
			// cbxLogLevelINFO
			// 
			this.cbxLogLevelINFO.AutoSize = true;
			this.cbxLogLevelINFO.Checked = true;
			this.cbxLogLevelINFO.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbxLogLevelINFO.Location = new System.Drawing.Point(221, 34);
			this.cbxLogLevelINFO.Name = "cbxLogLevelINFO";
			this.cbxLogLevelINFO.Size = new System.Drawing.Size(50, 16);
			this.cbxLogLevelINFO.TabIndex = 6;
			this.cbxLogLevelINFO.Text = "INFO";
			this.cbxLogLevelINFO.UseVisualStyleBackColor = true;
			// 
			// cbxLogLevelWARN
			// 
			this.cbxLogLevelWARN.AutoSize = true;
			this.cbxLogLevelWARN.Checked = true;
			this.cbxLogLevelWARN.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbxLogLevelWARN.Location = new System.Drawing.Point(148, 34);
			this.cbxLogLevelWARN.Name = "cbxLogLevelWARN";
			this.cbxLogLevelWARN.Size = new System.Drawing.Size(57, 16);
			this.cbxLogLevelWARN.TabIndex = 5;
			this.cbxLogLevelWARN.Text = "WARN";
			this.cbxLogLevelWARN.UseVisualStyleBackColor = true;
			// 
			// cbxLogLevelERROR
			// 
			this.cbxLogLevelERROR.AutoSize = true;
			this.cbxLogLevelERROR.Checked = true;
			this.cbxLogLevelERROR.CheckState = System.Windows.Forms.CheckState.Checked;
			this.cbxLogLevelERROR.Location = new System.Drawing.Point(75, 34);
			this.cbxLogLevelERROR.Name = "cbxLogLevelERROR";
			this.cbxLogLevelERROR.Size = new System.Drawing.Size(63, 16);
			this.cbxLogLevelERROR.TabIndex = 4;
			this.cbxLogLevelERROR.Text = "ERROR";
			this.cbxLogLevelERROR.UseVisualStyleBackColor = true;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(6, 35);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(58, 12);
			this.label2.TabIndex = 3;
			this.label2.Text = "出力レベル";
			// 
			// folderBrowserDialog1
			// 
			this.folderBrowserDialog1.Description = "データフォルダの移動先を指定してください。";
			// 
			// tbxAppData
			// 
			this.tbxAppData.Location = new System.Drawing.Point(94, 114);
			this.tbxAppData.Name = "tbxAppData";
			this.tbxAppData.ReadOnly = true;
			this.tbxAppData.Size = new System.Drawing.Size(299, 19);
			this.tbxAppData.TabIndex = 5;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(6, 117);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(82, 12);
			this.label5.TabIndex = 6;
			this.label5.Text = "設定ファイルパス";
			// 
			// UserSettingForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(429, 193);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "UserSettingForm";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "システム設定";
			this.Load += new System.EventHandler(this.UserSettingForm_Load);
			this.tabControl1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.tabPage2.PerformLayout();
			this.tabPageLog.ResumeLayout(false);
			this.tabPageLog.PerformLayout();
			this.groupBoxLogSetting.ResumeLayout(false);
			this.groupBoxLogSetting.PerformLayout();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				// components owns the tooltip, so disposing it releases that too.
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #endregion

        /// <summary>
        /// フォームオブジェクト ロード・イベントハンドラ
        /// </summary>
        private void UserSettingForm_Load(object sender, System.EventArgs e) {
			// An unset appSetting would otherwise fail later with a null reference, so the form
			// refuses to load.
			if ( appSetting == null ) {
				throw new ApplicationException("MstaApplicationSetting が未設定");
			}
			tbxDataPath.Text = appSetting.DataPath;
			cbxWakeupAutoUpdate.Checked = appSetting.WakeUpdateExec;
			// The settings-file path comes from a constant, not from appSetting, and is only
			// displayed.
			tbxAppData.Text = MstaConst.MstaAppDataRoot;
			this.cbxOutputLog.Checked = appSetting.logOutput;
			this.tbxLogFileName.Text = appSetting.logFileName;
			this.cbxLogLevelERROR.Checked = appSetting.logLevel_ERROR;
			this.cbxLogLevelWARN.Checked = appSetting.logLevel_WARN;
			this.cbxLogLevelINFO.Checked = appSetting.logLevel_INFO;
			this.cbxLogLevelDB.Checked = appSetting.logLevel_DB;
			this.cbxLogLevelMAIL.Checked = appSetting.logLevel_MAIL;
			this.cbxLogLevelDEBUG.Checked = appSetting.logLevel_DEBUG;

			// Called directly because setting Checked raises CheckedChanged only when the value
			// differs from the designer default (checked), so a loaded false would otherwise not
			// sync the group box.
			cbxOutputLog_CheckedChanged(null,null);
		}

		private void cbxOutputLog_CheckedChanged(object sender, System.EventArgs e) {
			// Disabling the group box disables every log-level checkbox, the file name box and the
			// folder button at once.
			this.groupBoxLogSetting.Enabled = cbxOutputLog.Checked;
		}

		/// <summary>出力ファイルにフォルダが含まれているかチェック＆それをとりだす</summary>
		private bool checkLogFilePath(out string dirPath) {
			// Assigned before the try so the out parameter is set even when GetDirectoryName
			// throws on bad characters. A bare name such as "MailStaff.log" yields an empty
			// directory, which Directory.Exists rejects. "log\MailStaff.log" yields "log",
			// resolved against the current directory.
			dirPath = "";
			try {
				dirPath = System.IO.Path.GetDirectoryName(this.tbxLogFileName.Text);
			} catch {
				return false;
			}
			if (! System.IO.Directory.Exists(dirPath)) {
				return false;
			}
			return true;
		}

		private void btnLogFolderOpen_Click(object sender, System.EventArgs e) {
			string dirPath;
			if (! checkLogFilePath(out dirPath)) {
				MessageBox.Show("ファイル出力先の指定が不正です。");
				return;
			}
			// Opens Explorer on the folder part of the log file name.
			System.Diagnostics.Process.Start("EXPLORER.EXE" , "/e, " + dirPath);
		}

		/// <summary>キャンセルボタン クリックイベントハンドラ</summary>
		private void btnCancel_Click(object sender, System.EventArgs e) {
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>OKボタン クリックイベントハンドラ</summary>
		private void btnOK_Click(object sender, System.EventArgs e) {
			string dirPath;
			// The path is checked only while logging is on, so a bad name is still saved when
			// logging is off.
			if ( cbxOutputLog.Checked ) {
				if (! checkLogFilePath(out dirPath)) {
					MessageBox.Show("ファイル出力先の指定が不正です。");
					return;
				}
			}

			// These writes happen before the data-folder step, so if the user then declines or the
			// copy fails, the dialog stays open but appSetting already holds the new log and
			// update values.
			appSetting.logOutput = cbxOutputLog.Checked;
			appSetting.logFileName = this.tbxLogFileName.Text;
			appSetting.logLevel_ERROR = this.cbxLogLevelERROR.Checked;
			appSetting.logLevel_WARN = this.cbxLogLevelWARN.Checked;
			appSetting.logLevel_INFO = this.cbxLogLevelINFO.Checked;
			appSetting.logLevel_DB = this.cbxLogLevelDB.Checked;
			appSetting.logLevel_MAIL = this.cbxLogLevelMAIL.Checked;
			appSetting.logLevel_DEBUG = this.cbxLogLevelDEBUG.Checked;

			// 自動起動のアプリケーション更新実行
			appSetting.WakeUpdateExec = cbxWakeupAutoUpdate.Checked;

			// The text differs only when btnDataMove_Click has staged another folder.
			if (tbxDataPath.Text != appSetting.DataPath) {
				// データフォルダが変更されている場合は、データフォルダ下のデータを移動する

				DialogResult res;
				res = MessageBox.Show(
					"データフォルダを移動します。\r\n"
					+"現在のデータを新しいフォルダにコピーして、アプリケーションを再起動します。\r\n"
					+"現在のデータフォルダのデータは手動で削除してください。\r\n"
					+"現在のフォルダ：" + appSetting.DataPath + "\r\n"
					+"新しいフォルダ：" + tbxDataPath.Text + "\r\n"
					+"よろしいですか？",
					"データフォルダ移動の確認",
					MessageBoxButtons.OKCancel,
					MessageBoxIcon.Warning);
				if ( res == DialogResult.OK ) {
					try {
						Cursor.Current = Cursors.WaitCursor;
						ProgressDialog2 pd2 = new ProgressDialog2();
						pd2.titleRoot = "データコピー実行中";
						pd2.titleStatus = true;
						pd2.CancelEnabe = true;
						// pd2 is passed to the worker as its state. ShowDialog blocks here until
						// the worker's finally block ends the dialog.
						ThreadPool.QueueUserWorkItem(new WaitCallback(doJobWork), pd2);
						pd2.ShowDialog();
						pd2.Dispose();
						// Returning keeps the dialog open with DataPath unchanged.
						if (! job_success) {
							return;	//中断
						}
						// DataPath switches only after a full copy. The old folder's data is left
						// in place.
						appSetting.DataPath = tbxDataPath.Text;
						this.needRestart = true;
					} catch (System.Exception ex) {
						MstaLog.outLog(MstaLog.LOG_LVL.ERROR , "ディレクトリコピーに失敗しました。" 
							+ ex.Message , ex);
						MessageBox.Show("ディレクトリコピーに失敗しました。" 
							+ ex.Message , "ディレクトリコピー失敗",
							MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					} finally {
						Cursor.Current = Cursors.Default;
					}
				} else {
					return;
				}
			}

			DialogResult = DialogResult.OK;
			Close();

		}

		/// <summary>データフォルダ移行の実体</summary>
		private void doJobWork(object status) {
			// Cleared first so a success from an earlier run is not reused.
			job_success = false;
			// If the state is not an IProgressCallback, the as-cast yields null and End is
			// skipped.
			IProgressCallback pcb = status as IProgressCallback;
			try {
				// The text box is read on the UI thread; this runs on a pool thread.
				MstaFileUtil.CopyDirectory(appSetting.DataPath, (string)Invoke(new Func<string>(delegate { return tbxDataPath.Text; })), pcb);
				job_success = true;
			} catch (Exception ex) {
				// A stop raised through the progress callback is logged at INFO, not ERROR, but
				// job_success stays false as with any failure.
				if ( ex is ProgressStopException ) {
					MstaLog.outLog(MstaLog.LOG_LVL.INFO , "データフォルダ移動を中止します");
					MessageBox.Show("データフォルダ移動を中止します"  
						, "ディレクトリコピー中断",
						MessageBoxButtons.OK, MessageBoxIcon.Information);
				} else {
					MstaLog.outLog(MstaLog.LOG_LVL.ERROR , "ディレクトリコピーに失敗しました。" 
						+ ex.Message , ex);
					MessageBox.Show("ディレクトリコピーに失敗しました。" 
						+ ex.Message , "ディレクトリコピー失敗",
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			} finally {
				// 進捗ダイアログを終了させる
				if ( pcb != null ) {
					// Runs on every path, so the blocked ShowDialog in btnOK_Click always returns.
					pcb.End();
				}
			}

		}

		/// <summary>データフォルダー変更ボタンクリックイベントハンドラ</summary>
		private void btnDataMove_Click(object sender, System.EventArgs e) {
			// The browser opens at the currently staged folder.
			folderBrowserDialog1.SelectedPath = tbxDataPath.Text;
			DialogResult res = folderBrowserDialog1.ShowDialog();
			// Paths are compared with '/' because the dialog may return '/' where the setting holds '\'.
			Func<string, string> slash = p => p.Replace('\\', '/').TrimEnd('/');
			if(res==DialogResult.OK && slash(tbxDataPath.Text) != slash(folderBrowserDialog1.SelectedPath)) {
				// Choosing the original folder restores the stored string exactly, so btnOK_Click
				// sees no change and copies nothing.
				if (slash(folderBrowserDialog1.SelectedPath) == slash(appSetting.DataPath)) {
					// データフォルダに戻す場合
					tbxDataPath.Text = appSetting.DataPath;
					return;
				}
				// The trailing separator keeps sibling folders apart. With DataPath "D:\Data", the
				// root becomes "D:/Data/", so "D:\Data2" is allowed and "D:\Data\sub" is refused.
				string dataRoot = slash(appSetting.DataPath) + "/";
				if (slash(folderBrowserDialog1.SelectedPath).StartsWith(dataRoot)) {
					MessageBox.Show("現在のデータフォルダの下には移動できません。");
					return;
				}
				if (System.IO.Directory.Exists(folderBrowserDialog1.SelectedPath)) {
					// Starting at -1 means a folder whose listing throws counts as not empty and
					// is refused.
					int entryCount = -1;
					try {
						entryCount = System.IO.Directory.GetFiles(folderBrowserDialog1.SelectedPath).Length 
							+ System.IO.Directory.GetDirectories(folderBrowserDialog1.SelectedPath).Length;
					} catch (System.Exception) {
					}
					if ( entryCount != 0 ) {
						MessageBox.Show("移動先は空のディレクトリである必要があります。指定したフォルダは指定できません。");
						return;
					}
					// Staged only; nothing is copied until OK.
					tbxDataPath.Text = folderBrowserDialog1.SelectedPath;
				} else {
					// The folder is not staged and the previous choice stays.
					MessageBox.Show("指定のフォルダは存在しません。" + folderBrowserDialog1.SelectedPath);
				}
			}
		}

		/// <summary>起動時のバージョンチェック 有無設定</summary>
		private void cbxWakeupAutoUpdate_CheckedChanged(object sender, System.EventArgs e) {
		}
	}
}
