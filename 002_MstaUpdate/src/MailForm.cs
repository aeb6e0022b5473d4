/*
 * Shows a small progress window and, once it loads, runs an update job on a background thread. The
 * job reads the settings, finds the install folder from the registry and fetches an update list
 * from a server, then compares each listed file's timestamp with the local copy. Files that are
 * missing or older are downloaded into a new working folder, running processes named for them are
 * asked to close, and each installed file is moved to a backup subfolder before its new copy is
 * placed. If placing fails, the backed-up files are moved back. The worker touches controls only
 * through the set helpers and formClose, which route the call to the UI thread through the static
 * mailForm instance; the Stop button only raises a flag that the worker checks between steps.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
namespace MstaUpdate
{
	public class MailForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Set in MailForm_Load before the worker starts; the thread helpers test InvokeRequired on
		/// it, so it must be non-null before any of them run.
		/// </summary>
		public static MailForm mailForm = null;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Label labelMessage;
		private System.Windows.Forms.Button buttonStop;
		
		/// <summary>
		/// Written by the Stop button on the UI thread and read by the worker at fixed checkpoints
		/// and by the download wait loop; it is never reset, so once it is set the run ends at the
		/// next check.
		/// </summary>
		private bool stop = false;

		/// <summary> 必要なデザイナ変数です。 </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Shared between fileDownload, which sets ACTIVE and waits, and the completion handler,
		/// which sets one of the other three values to end the wait.
		/// </summary>
		private enum DOWNLOAD_STATUS{
			ACTIVE = 0,
			CANCEL = 1,
			ERROR = 2,
			NORMALEND = 3
		};
		/// <summary>
		/// Only the value "auto" changes behaviour: it skips the confirmation dialog before
		/// downloading and replaces the final success dialog with a three-second label message.
		/// </summary>
		public string mode = "manual";

		/// <summary>
		/// Static and null until logic builds it from the settings; the outer catch blocks check
		/// for null because a failure while loading settings happens before the log exists.
		/// </summary>
		private static MstaUpdateLog log;
		private System.Windows.Forms.ProgressBar progressBar2;
		/// <summary>
		/// Held in a field only during one fileDownload call so the wait loop can cancel it; that
		/// call's finally disposes and clears it.
		/// </summary>
		private System.Net.WebClient downloadClient = null;
		private DOWNLOAD_STATUS downloadStatus;
		/// <summary>
		/// Filled by the completion handler or by fileDownload's catch, and read by logic when a
		/// download returns ERROR.
		/// </summary>
		private string downloadErrorMessage = "";

		public MailForm()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
		}

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MailForm));
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.labelMessage = new System.Windows.Forms.Label();
			this.buttonStop = new System.Windows.Forms.Button();
			this.progressBar2 = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(12, 22);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(272, 15);
			this.progressBar1.TabIndex = 0;
			// 
			// labelMessage
			// 
			this.labelMessage.AutoSize = true;
			this.labelMessage.Location = new System.Drawing.Point(12, 7);
			this.labelMessage.Name = "labelMessage";
			this.labelMessage.Size = new System.Drawing.Size(74, 12);
			this.labelMessage.TabIndex = 1;
			this.labelMessage.Text = "labelMessage";
			// 
			// buttonStop
			// 
			this.buttonStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonStop.Location = new System.Drawing.Point(233, 60);
			this.buttonStop.Name = "buttonStop";
			this.buttonStop.Size = new System.Drawing.Size(48, 23);
			this.buttonStop.TabIndex = 2;
			this.buttonStop.Text = "中止";
			this.buttonStop.UseVisualStyleBackColor = true;
			this.buttonStop.Click += new System.EventHandler(this.buttonStop_Click);
			// 
			// progressBar2
			// 
			this.progressBar2.Location = new System.Drawing.Point(12, 43);
			this.progressBar2.Name = "progressBar2";
			this.progressBar2.Size = new System.Drawing.Size(270, 12);
			this.progressBar2.TabIndex = 3;
			this.progressBar2.Visible = false;
			// 
			// MailForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(293, 85);
			this.ControlBox = false;
			this.Controls.Add(this.progressBar2);
			this.Controls.Add(this.buttonStop);
			this.Controls.Add(this.labelMessage);
			this.Controls.Add(this.progressBar1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MailForm";
			this.Text = "MailStaff　アップデータ";
			this.Load += new System.EventHandler(this.MailForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		private void MailForm_Load(object sender, System.EventArgs e)
		{
			Console.WriteLine("FormLoad");
			// Both bars use 0..100, so download percentages and the fixed step values 0, 10, 20,
			// 40, 70 and 100 can be assigned directly.
			progressBar1.Minimum = 0;
			progressBar1.Maximum = 100;
			progressBar2.Minimum = 0;
			progressBar2.Maximum = 100;
			mailForm = this;

			Console.WriteLine("Start Logic");
			LogicDelegete logicDel = new LogicDelegete(this.logic);
			// Runs logic asynchronously on a thread-pool thread, so Load returns and the window
			// paints while the update runs; from there, all control access goes through the
			// helpers below.
			logicDel.BeginInvoke(null,null);

		}

		private void buttonStop_Click(object sender, System.EventArgs e)
		{
			// Only sets the flag and interrupts nothing directly: the run stops at the next
			// checkpoint in logic or, during a download, on the wait loop's next 100 ms pass,
			// where it cancels the client.
			stop = true;
		}
		/// <summary>
		/// logicDel delegate 
		/// </summary>
		public delegate void LogicDelegete();

		public delegate void delegeteString(string str);
		public delegate void delegeteVoid();
		public delegate void delegeteInt(int a);
		public delegate void delegeteBool(bool bl);

		/// <summary>
		/// All four helpers below follow the same pattern. When called off the UI thread, the
		/// method calls itself again through Control.Invoke, which blocks the worker until the UI
		/// thread has run it; that second pass then sets the control directly.
		/// </summary>
		private void setProgresValue(int val){
			if (mailForm.InvokeRequired ){
				//スレッドセーフ地域(別スレッドからの操作)
				delegeteInt dlg = new delegeteInt(setProgresValue);
				mailForm.Invoke(dlg,new object[]{val});
				return;
			}
			//いつもの処理
			this.progressBar1.Value = val;
		}

		private void setLabelMessage( string str ){
			if (mailForm.InvokeRequired ){
				//スレッドセーフ地域(別スレッドからの操作)
				delegeteString dlg = new delegeteString(setLabelMessage);
				mailForm.Invoke(dlg,new object[]{str});
				return;
			}
			//いつもの処理
			this.labelMessage.Text = str;
		}

		private void setProgres2Visivle(bool bol){
			if (mailForm.InvokeRequired ){
				//スレッドセーフ地域(別スレッドからの操作)
				delegeteBool dlg = new delegeteBool(setProgres2Visivle);
				mailForm.Invoke(dlg,new object[]{bol});
				return;
			}
			//いつもの処理
			this.progressBar2.Visible = bol;
		}

		private void setProgres2Value(int val){
			if (mailForm.InvokeRequired ){
				//スレッドセーフ地域(別スレッドからの操作)
				delegeteInt dlg = new delegeteInt(setProgres2Value);
				mailForm.Invoke(dlg,new object[]{val});
				return;
			}
			//いつもの処理
			this.progressBar2.Value = val;
		}

		/// <summary>
		/// Close goes through the same routing; logic calls it from its finally, so the window
		/// closes at the end of every run, including cancelled and failed ones.
		/// </summary>
		private void formClose(){
			if (mailForm.InvokeRequired ){
				//スレッドセーフ地域(別スレッドからの操作)
				delegeteVoid dlg = new delegeteVoid(this.formClose);
				mailForm.Invoke(dlg);
				return;
			}
			//いつもの処理
			this.Close();
		}

		/// <summary>
		/// Runs the whole update in this order: settings and log, install folder, update list,
		/// comparison, download, process shutdown, placement with rollback, and cleanup. An
		/// ApplicationException carries a message for the user and is logged as a warning; any
		/// other exception is logged as an error; both are shown in a message box.
		/// </summary>
		private void logic(){
			try{
				Console.WriteLine("logic start");
				setLabelMessage("更新情報の取得");
				setProgresValue(0);

				// TARGET FOLDER path
				string installPath = "";

				Console.WriteLine("UpdateSettingLoad start");
				MstaUpdateSetting setting = MstaUpdateSettingFile.loadUpdateSetting();
				Console.WriteLine("UpdateSettingLoad end");
				// Working area: the per-user application data folder joined with the configured
				// relative path; the log file and the working download folders live under it.
				string mstaUpdatePath = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ),  setting.APPDATA_Path);
				Console.WriteLine("log setting start");

				log = new MstaUpdateLog( Path.Combine(mstaUpdatePath,setting.LogFileName ),setting.LogMaxSizeMB,setting.LogLevel );
				Console.WriteLine("log setting end");

				log.outLog( MstaUpdateLog.LOG_LVL.INFO,"Start MailStaff Update " );
				log.outLog( MstaUpdateLog.LOG_LVL.INFO,"Setting Data----------------------");
				log.outLog( MstaUpdateLog.LOG_LVL.INFO,"Reg_kind : "+setting.Reg_kind );
				log.outLog( MstaUpdateLog.LOG_LVL.INFO,"Reg_Path : "+setting.Reg_Path );
				log.outLog( MstaUpdateLog.LOG_LVL.INFO,"Reg_Key : "+setting.Reg_Key );
				log.outLog( MstaUpdateLog.LOG_LVL.INFO,"APPDATA_Path : "+setting.APPDATA_Path );
				log.outLog( MstaUpdateLog.LOG_LVL.INFO,"LogFileName : "+setting.LogFileName );
				log.outLog( MstaUpdateLog.LOG_LVL.INFO,"LogMaxSizeMB : "+setting.LogMaxSizeMB );
				log.outLog( MstaUpdateLog.LOG_LVL.INFO,"LogLevel : "+setting.LogLevel );
				log.outLog( MstaUpdateLog.LOG_LVL.INFO,"UpdateDataRootURI : "+setting.UpdateDataRootURI );
				log.outLog( MstaUpdateLog.LOG_LVL.INFO,"UpdateDataFileName : "+setting.UpdateDataFileName );
				log.outLog( MstaUpdateLog.LOG_LVL.INFO,"----------------------------------");

				try{
					Microsoft.Win32.RegistryKey myKey;
					log.outLog( MstaUpdateLog.LOG_LVL.DEBUG, "setting.Reg_kind=" + setting.Reg_kind);
					// If the subkey does not exist, OpenSubKey returns null and the next line
					// throws, so the catch below falls back to the updater's own folder; a missing
					// value instead leaves installPath null, which is rejected after this block.
					if( setting.Reg_kind == MstaUpdateSetting.REG_KIND_LocalMachine){
						myKey= Microsoft.Win32.Registry.LocalMachine.OpenSubKey( setting.Reg_Path );
						installPath = (string)myKey.GetValue( setting.Reg_Key );
						myKey.Close();
						log.outLog( MstaUpdateLog.LOG_LVL.DEBUG, "installPath=" + installPath);
					}
					else {
						myKey= Microsoft.Win32.Registry.CurrentUser.OpenSubKey( setting.Reg_Path );
						installPath = (string)myKey.GetValue( setting.Reg_Key );
						myKey.Close();
						log.outLog( MstaUpdateLog.LOG_LVL.DEBUG, "installPath=" + installPath);
					}
				}
				catch (System.Exception e1){
					log.outLog( MstaUpdateLog.LOG_LVL.DEBUG, "RegExeption",e1);
					// Fallback for any registry failure: the folder the updater itself was started
					// from.
					installPath = System.Windows.Forms.Application.StartupPath;
					log.outLog( MstaUpdateLog.LOG_LVL.DEBUG, "installPath=" + installPath);
				}
				log.outLog( MstaUpdateLog.LOG_LVL.DEBUG, "installPath=" + installPath);

				if( installPath == null){
					throw new System.ApplicationException("インストールフォルダの取得に失敗しました。終了します");
				}

				// A folder that cannot be found ends the run here, before anything is fetched.
				if( !Directory.Exists( installPath) ){
					throw new System.ApplicationException("インストールフォルダがありませ。PATH[ " + installPath + " ] 終了します");
				}

				setLabelMessage("更新ファイルチェック");
				setProgresValue(10);

				// CHECKING
				// READ UPDATE XML DATA
				log.outLog( MstaUpdateLog.LOG_LVL.DEBUG, "更新ファイルXML取得start" );
				// The root URI and file name are joined by plain concatenation, so the configured
				// root must already end with a separator; the same root is put in front of each
				// file's FileURI for downloads.
				MstaUpdateData serverDat = readUpdateData( setting.UpdateDataRootURI + setting.UpdateDataFileName);
				log.outLog( MstaUpdateLog.LOG_LVL.DEBUG, "更新ファイルXML取得end" );

				bool hasUpdateFile = false;
				ArrayList updateFiles = new System.Collections.ArrayList();

				for( int i=0;i<serverDat.files.Length;i++){
					string targetpath = createPath( installPath, serverDat.files[i],false );
					log.outLog( MstaUpdateLog.LOG_LVL.INFO,"--------------------------------------------------" );
					log.outLog( MstaUpdateLog.LOG_LVL.INFO,"FileName="+serverDat.files[i].FileName );
					log.outLog( MstaUpdateLog.LOG_LVL.DEBUG,"targetpath="+targetpath );
					if( File.Exists( targetpath ) ){
						// Both times are cut to whole minutes before comparing, so seconds are
						// ignored. Local 10:15:59 and server 10:15:02 both become 10:15 and count
						// as equal; server 10:16:10 against local 10:15:59 gives 10:16 > 10:15 and
						// marks an update.
						FileInfo info = new FileInfo( targetpath );
						// 比較用にファイル日付を分まで取得
						DateTime targetDT = new DateTime( info.LastWriteTime.Year,info.LastWriteTime.Month,info.LastWriteTime.Day,info.LastWriteTime.Hour,info.LastWriteTime.Minute,0 );
						// 比較用にファイル日付を分まで取得
						DateTime serverDT = new DateTime( serverDat.files[i].FileTimeStamp.Year,serverDat.files[i].FileTimeStamp.Month,serverDat.files[i].FileTimeStamp.Day,serverDat.files[i].FileTimeStamp.Hour,serverDat.files[i].FileTimeStamp.Minute,0 );
						log.outLog( MstaUpdateLog.LOG_LVL.DEBUG,"target Time =" + targetDT.ToString() );
						log.outLog( MstaUpdateLog.LOG_LVL.DEBUG,"server Time =" + serverDT.ToString() );

						// Only a strictly older local file is replaced; a local file newer than
						// the server copy is left alone.
						if( targetDT < serverDT ){
							log.outLog( MstaUpdateLog.LOG_LVL.INFO,"!! UpdateFile" );
							updateFiles.Add( serverDat.files[i] );
							hasUpdateFile = true;
						}else{
							log.outLog( MstaUpdateLog.LOG_LVL.INFO,"Same Date" );
						}
					}else{
						log.outLog( MstaUpdateLog.LOG_LVL.INFO,"!! NewFile" );
						updateFiles.Add( serverDat.files[i] );
						hasUpdateFile = true;
					}

				}

				// STOP BUTTON CLICKED
				if( this.stop == true){
				throw new System.ApplicationException("更新を中止します。");
				}

				setLabelMessage("更新ファイルダウンロード");
				setProgresValue(20);
				string tempDirName = "";
				string tempDirFullPath = "";
				if( hasUpdateFile ){
					if( this.mode != "auto" ){
						log.outLog(MstaUpdateLog.LOG_LVL.INFO, "最新バージョンがあります。最新版をダウンロードして置き換えますか。" );
						DialogResult dr =  System.Windows.Forms.MessageBox.Show("最新バージョンがあります。最新版をダウンロードして置き換えますか。","MailStaffアップデート",
							MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Asterisk);
						if( dr == DialogResult.Cancel){
							log.outLog( MstaUpdateLog.LOG_LVL.INFO, "キャンセル" );
							// Returning here still runs the finally below, so cancelling the
							// dialog just closes the window with nothing downloaded.
							return;
						}
						log.outLog( MstaUpdateLog.LOG_LVL.INFO, "OK" );
					}

					log.outLog( MstaUpdateLog.LOG_LVL.INFO,"最新版をダウンロード START" );
					int tryCount = 0;
					// Picks a working folder name not yet in use. The first name is UPDATE_ plus
					// the current time to the second; if that folder exists, the time is taken
					// again and _1, then _2 and so on, is appended. The backup subfolder is
					// created together with it and later holds the displaced installed files.
					while(true){
						tempDirName = "UPDATE_" + System.DateTime.Now.ToString("yyyyMMdd_hhmmss" );
						if( tryCount > 0){
							tempDirName = tempDirName +"_" + tryCount.ToString() ;
						}
						tempDirFullPath = System.IO.Path.Combine( mstaUpdatePath, tempDirName  );
						// 作業用のディクトリが無ければ作る
						if( ! Directory.Exists( tempDirFullPath) ){
							Directory.CreateDirectory( tempDirFullPath );
							Directory.CreateDirectory( System.IO.Path.Combine( tempDirFullPath ,"backup" ) );
							break;
						}
						tryCount ++;
					}

					log.outLog( MstaUpdateLog.LOG_LVL.INFO,"TEMP DIR = " + tempDirName );
					log.outLog( MstaUpdateLog.LOG_LVL.INFO,"TEMP DIR FULLPATH = " + tempDirFullPath );

					foreach( MstaFileInfo fi in updateFiles ){
						string downFileURI = setting.UpdateDataRootURI + fi.FileURI;
						log.outLog( MstaUpdateLog.LOG_LVL.INFO,"DOWNLOAD FILE URI = " + downFileURI );

						// Downloads mirror the server layout below the working folder; createDir
						// true makes sure the subfolders exist first.
						string localFile = createPath( tempDirFullPath, fi, true );
						log.outLog( MstaUpdateLog.LOG_LVL.DEBUG,"DOWNLOAD localFile = " + localFile );

						// Files are downloaded one at a time; the first cancel or error aborts the
						// whole run before any installed file is touched.
						DOWNLOAD_STATUS status = this.fileDownload( downFileURI , localFile );
						if( status == DOWNLOAD_STATUS.CANCEL ){
							log.outLog( MstaUpdateLog.LOG_LVL.INFO,"DOWNLOAD CANCEL " );
							throw new System.ApplicationException("ダウンロードを中断しました。");
						}else if ( status == DOWNLOAD_STATUS.ERROR ){
							log.outLog( MstaUpdateLog.LOG_LVL.ERROR,"DOWNLOAD ERROR メッセージ："+this.downloadErrorMessage );
							throw new System.ApplicationException("ダウンロード中に異常が発生しました。メッセージ："+this.downloadErrorMessage);
						}
						log.outLog( MstaUpdateLog.LOG_LVL.INFO,"DOWNLOAD OK：" +localFile );
						// Gives the downloaded copy the server's timestamp, the value the
						// comparison above reads from installed files.
						File.SetLastWriteTime( localFile, fi.FileTimeStamp );
						File.SetLastAccessTime( localFile ,fi.FileTimeStamp );
						// STOP BUTTON CLICKED
						if( this.stop == true){
							throw new System.ApplicationException("更新を中止します。");
						}
					}
				}else{
					log.outLog( MstaUpdateLog.LOG_LVL.INFO,"MstaUpdate NORMAL END. NO NEW FILE..." );
					setLabelMessage("更新ファイルはありません" );
					setProgresValue(100);
					System.Windows.Forms.MessageBox.Show("新しい更新データはありません。","更新完了",
						MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
					return;
				}
				setLabelMessage("実行プロセス確認");
				setProgresValue(40);
				log.outLog( MstaUpdateLog.LOG_LVL.DEBUG," 実行プロセス確認 ");
				// Only files that name a stopProcess are checked. Each matching process is asked
				// to close its main window and given up to 10 seconds to exit.
				foreach( MstaFileInfo fi in updateFiles ){
					if( fi.stopProcess != null && fi.stopProcess.Length > 0 ){
						log.outLog( MstaUpdateLog.LOG_LVL.DEBUG," CheckProcess : "+fi.stopProcess);
						Process[] ps  =  Process.GetProcessesByName(fi.stopProcess);
						if( ps != null &&  ps.Length >0 ){
							bool pExists = false;
							foreach( Process ip in ps){
								// If CloseMainWindow returns false, the || skips the wait and the
								// process counts as still running; any process left running brings
								// up the dialog.
								if( ip.CloseMainWindow() == false || SpinWait.SpinUntil( () => ip.HasExited, 10000 ) == false ){
									pExists =true;
								}
							}
							if( pExists == true ){
								log.outLog( MstaUpdateLog.LOG_LVL.INFO," prosess_dialog : "+fi.stopProcess);
								FormProcessDialog prosess_dialog = new FormProcessDialog();
								prosess_dialog.processName = fi.stopProcess;
								// Modal dialog shown from the worker thread; OK continues the
								// update without checking the processes again, and Cancel aborts
								// the run.
								DialogResult dr2 = prosess_dialog.ShowDialog();
								if( dr2 == DialogResult.Cancel){
									log.outLog(MstaUpdateLog.LOG_LVL.INFO,"prosess_dialog CANCEL ");
									prosess_dialog.Dispose();
									throw new System.ApplicationException("更新を中止します。");
								}
								log.outLog( MstaUpdateLog.LOG_LVL.INFO,"prosess_dialog OK ");
								prosess_dialog.Dispose();
							}
						}

						// STOP BUTTON CLICKED
						if( this.stop == true){
							throw new System.ApplicationException("更新を中止します。");
						}
					}
				}
				// Before its new copy is placed, each existing installed file is moved into
				// backup, so the catch below can restore it.
				try{
					setLabelMessage("更新ファイル反映");
					setProgresValue(70);

					log.outLog( MstaUpdateLog.LOG_LVL.INFO,"UPDATE START ");
					foreach( MstaFileInfo fi in updateFiles ){
						string destFullPath = createPath( installPath, fi, true );
						string sourceFullPath = createPath( tempDirFullPath, fi, true );
						log.outLog( MstaUpdateLog.LOG_LVL.INFO,"==============================");
						log.outLog( MstaUpdateLog.LOG_LVL.INFO,"FILE NAME:"+fi.FileName);
						log.outLog( MstaUpdateLog.LOG_LVL.INFO,"FILE PATH:"+fi.FilePath);
						log.outLog( MstaUpdateLog.LOG_LVL.INFO,"FILE URI:"+fi.FileURI);

						// The backup path mirrors the file's relative path under backup; createDir
						// true builds the subfolders so the move can succeed.
						string tmpPath = createPath( Path.Combine(tempDirFullPath,"backup") , fi ,true );
						if( File.Exists( destFullPath ) ){
							log.outLog( MstaUpdateLog.LOG_LVL.DEBUG,"File Backup " +destFullPath +" (to) " + tmpPath );
							File.Move( destFullPath ,tmpPath );
						}
						log.outLog( MstaUpdateLog.LOG_LVL.DEBUG,"File copy " + sourceFullPath + " (to) " + destFullPath );
						// File.Copy without overwrite; when a file was present, the move above has
						// already cleared the destination.
						File.Copy( sourceFullPath ,destFullPath );
						// An exec file is started right after it is placed, before the remaining
						// files are processed.
						if( fi.exec == true ){
							Process.Start( destFullPath );
							log.outLog( MstaUpdateLog.LOG_LVL.INFO,"Process Start : " + destFullPath );
						}
						// STOP BUTTON CLICKED
						if( this.stop == true){
							throw new System.ApplicationException("更新を中止します。");
						}
					}
				}catch( System.Exception e1){
					log.outLog( MstaUpdateLog.LOG_LVL.ERROR,"File UPDATE EXCEPTION END!! : "+e1.Message,e1 );
					// Restores every listed file that has a backup: the placed copy is deleted and
					// the backup moved back. Files with no earlier installed copy have no backup
					// and are not touched here. createDir is false, so rollback creates no
					// folders, and the exception is rethrown to the outer handlers afterwards.
					foreach( MstaFileInfo fi in updateFiles ){
						string destFullPath = createPath( installPath, fi, true );
						string backupFullPath = createPath( Path.Combine(tempDirFullPath,"backup") , fi ,false );
						log.outLog( MstaUpdateLog.LOG_LVL.ERROR,"File 復元 : "+fi.FileName);
						if( File.Exists( backupFullPath ) ){
							log.outLog( MstaUpdateLog.LOG_LVL.ERROR,"バックアップ済み : " + backupFullPath );
							if( File.Exists( destFullPath ) ){
								log.outLog( MstaUpdateLog.LOG_LVL.ERROR,"元ファイル削除 : " + destFullPath );
								File.Delete(destFullPath);
							}
							log.outLog( MstaUpdateLog.LOG_LVL.ERROR,"ファイル戻し : " + backupFullPath + " (to) " + destFullPath );
							File.Move( backupFullPath ,destFullPath );
						}
					}

					throw e1;
				}


				log.outLog( MstaUpdateLog.LOG_LVL.INFO,"==============================" );
				log.outLog( MstaUpdateLog.LOG_LVL.INFO,"更新完了" );
				setLabelMessage("更新完了");
				setProgresValue(100);
				if( this.mode != "auto" ){
					System.Windows.Forms.MessageBox.Show("更新が正常に完了しました。","更新完了",
						MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
				}else{
					setLabelMessage("更新が正常に完了しました。");
					// In auto mode there is no dialog, so the message stays on the label for three
					// seconds before finally closes the window.
					Thread.Sleep(3000);
				}

				// ディレクトリ削除
				log.outLog( MstaUpdateLog.LOG_LVL.DEBUG,"tempDirDelete　:　" + tempDirFullPath);
				// Reached only after a successful placement; after earlier failures the working
				// folder and its backups stay under the app data path. A failed delete is logged
				// as a warning and does not turn the run into an error.
				try{
					DeleteDirectory( tempDirFullPath );
					log.outLog( MstaUpdateLog.LOG_LVL.DEBUG,"tempDirDelete　Success :" + tempDirFullPath);
				}catch( System.Exception dirDelEx ){
					log.outLog(MstaUpdateLog.LOG_LVL.WARNING, "DeleteDirectory Error dirName:" +tempDirFullPath + " Message:" +dirDelEx.Message, dirDelEx );
				}

				log.outLog( MstaUpdateLog.LOG_LVL.INFO,"MstaUpdate NORMAL END. FILE UPDATE !! " );

			}catch (System.ApplicationException e) {
				Console.WriteLine("ApplicationException END ");
				Console.WriteLine("Message :" + e.Message );
				Console.WriteLine("Trace :" + e.StackTrace );
				if( log != null){
					log.outLog( MstaUpdateLog.LOG_LVL.WARNING, "更新エラー ApplicationException End ",e);
				}
				System.Windows.Forms.MessageBox.Show(e.Message,"更新エラー",
					MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}catch( System.Exception e) {
				Console.WriteLine("Exception END ");
				Console.WriteLine("Message :" + e.Message );
				Console.WriteLine("Trace :" + e.StackTrace );
				if( log != null){
					log.outLog( MstaUpdateLog.LOG_LVL.ERROR, "更新エラー Exception End ",e);
				}
				System.Windows.Forms.MessageBox.Show(e.Message,"更新エラー",
					MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}finally {
				// Runs after every outcome, including the early returns for a cancelled dialog and
				// for no updates.
				formClose();
			}
		}
		/// <summary>
		/// Removes a folder tree after clearing its read-only flags, so that the recursive delete
		/// is not stopped by read-only entries; a missing folder just returns.
		/// </summary>
		public static void DeleteDirectory(string dir)
		{
			//ディレクトリが存在しなければ終了
			if (!System.IO.Directory.Exists(dir))
				return;

			System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(dir);
			RemoveReadonlyAttribute(di);

			//ディレクトリを根こそぎ削除
			di.Delete(true);
		}

		/// <summary>
		/// Walks the tree depth-first; any read-only entry has its attributes replaced with Normal,
		/// which also drops its other flags, such as hidden.
		/// </summary>
		public static void RemoveReadonlyAttribute(System.IO.DirectoryInfo dirInfo)
		{
			//ディレクトリの属性を削除
			if ((dirInfo.Attributes & System.IO.FileAttributes.ReadOnly) ==
				System.IO.FileAttributes.ReadOnly)
				dirInfo.Attributes = System.IO.FileAttributes.Normal;
			//ディレクトリ内のすべてのファイル、ディレクトリに対して処理を行う
			foreach (System.IO.FileInfo fi in dirInfo.GetFiles())
			{
				//ReadOnly属性がついていたらはずす
				if ((fi.Attributes & System.IO.FileAttributes.ReadOnly) ==
					System.IO.FileAttributes.ReadOnly)
					fi.Attributes = System.IO.FileAttributes.Normal;
			}
			//再帰を使ってすべてのディレクトリに対して処理を行う
			foreach (System.IO.DirectoryInfo di in dirInfo.GetDirectories())
				RemoveReadonlyAttribute(di);
		}

		// get Full PathName From SubPath and FullPathName 
		private string createPath( string root ,MstaFileInfo fi ,bool createDir ){
			// Builds root, then FilePath when it is present, then FileName, and rejects any result
			// that resolves outside root.
			string path = root;
			if( fi.FilePath != null && fi.FilePath.Length > 0 ){
				path = Path.Combine( path ,fi.FilePath);
			}
			path = Path.Combine( path, fi.FileName);
			// The root is normalized and given exactly one trailing separator, so a sibling such
			// as C:\AppOld fails the prefix test for root C:\App; an empty root is treated as the
			// current folder.
			string rootFull = Path.GetFullPath( root.Length > 0 ? root : "." ).TrimEnd( Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar ) + Path.DirectorySeparatorChar;
			string pathFull = Path.GetFullPath( path );
			// For example, root C:\App with FilePath "..\Other" resolves to C:\Other\name, which
			// lacks the prefix C:\App\ and aborts the run with an ApplicationException. The
			// comparison ignores case.
			if( !pathFull.StartsWith( rootFull, StringComparison.OrdinalIgnoreCase ) ){
				throw new System.ApplicationException("更新ファイルのパスが不正です。FILE[ " + fi.FilePath + " / " + fi.FileName + " ] 終了します");
			}
			if( createDir ){
				if( ! Directory.Exists( Path.GetDirectoryName( path ) ) ){
					Directory.CreateDirectory( Path.GetDirectoryName( path ));
				}
			}
			return path;
		}

		// update file Data read from URI
		private MstaUpdateData readUpdateData( string URI ){
			// The finally disposes the client and the using disposes the stream, whether parsing
			// succeeds or throws; exceptions pass up to logic.
			WebClient wc = new WebClient();
			try{

					using( Stream st = wc.OpenRead(URI) ){
						return MstaUpdateDataFactory.loadData( st );
					}
			}finally{
				wc.Dispose();
			}
		}

		// file download 
		private DOWNLOAD_STATUS fileDownload( string URI ,string filePath ){
			if( ! Directory.Exists( Path.GetDirectoryName( filePath ) ) ){
				Directory.CreateDirectory( Path.GetDirectoryName( filePath ));
			}
			Uri ResourceUri = new Uri(URI);
			this.setProgres2Visivle(true);
			this.setProgres2Value(0);
			// Starts the download asynchronously, then checks every 100 ms until the completion
			// handler moves downloadStatus off ACTIVE. While stop is set, each pass requests
			// cancellation, and the handler records CANCEL when the client reports the download
			// cancelled.
			try{
				this.downloadClient = new WebClient();
				this.downloadClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(this.downloadClient_DownloadProgressChanged);
				this.downloadClient.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(downloadClient_DownloadFileCompleted);
				this.downloadStatus = DOWNLOAD_STATUS.ACTIVE;
				this.downloadClient.DownloadFileAsync(ResourceUri ,filePath);
				do{
					Thread.Sleep(100);
					Application.DoEvents();
					if( this.stop == true){
						this.downloadClient.CancelAsync();
					}
				}while( this.downloadStatus == DOWNLOAD_STATUS.ACTIVE );
				// Puts the URI in front of the error message from the completion handler, so the
				// user sees which file failed.
				if( this.downloadStatus == DOWNLOAD_STATUS.ERROR ){
					this.downloadErrorMessage="取得対象ファイル:"+URI+" ("+this.downloadErrorMessage+")";
				}
			}catch( System.Exception e1){
				downloadStatus = DOWNLOAD_STATUS.ERROR;
				this.downloadErrorMessage="取得対象ファイル:"+URI+" ("+e1.Message+")";
			}finally{
				if( this.downloadClient != null){
					this.downloadClient.Dispose();
					this.downloadClient= null;
				}

			}
			return this.downloadStatus;
		}

		// download progress
		private void downloadClient_DownloadProgressChanged (Object sender, DownloadProgressChangedEventArgs e){
			// Setting a ProgressBar value outside its 0..100 range throws, so out-of-range
			// percentages are dropped rather than assigned.
			if( e.ProgressPercentage >= 0 && e.ProgressPercentage <= 100 ){
				setProgres2Value( e.ProgressPercentage );
			}
		}

		// download complete
		private void downloadClient_DownloadFileCompleted(Object sender,AsyncCompletedEventArgs e){
			// Error takes precedence over Cancelled; only a completion with neither counts as
			// NORMALEND. The second bar is hidden whatever the outcome.
			if( e.Error != null){
				this.downloadStatus = DOWNLOAD_STATUS.ERROR;
				this.downloadErrorMessage = e.Error.Message;
			}else if( e.Cancelled ){
				this.downloadStatus = DOWNLOAD_STATUS.CANCEL;
			}else{
				this.downloadStatus = DOWNLOAD_STATUS.NORMALEND;
			}
			this.setProgres2Visivle(false);
		}
	}
}
