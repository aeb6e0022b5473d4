/*
 * Builds the main window: a job tree on the left and, on the right, the mail list panel for the
 * selected job, with menus for mail, job settings, output formats, tools and update checks. The
 * tree's selection drives the panel through selectedJobId. A one-second timer refreshes the panel
 * whenever the shared MailCommon.NeedControlsUpdate flag is raised. The constructor registers the
 * form in MstaConst.ApplicationForm and loads master data before the tree is filled. Load restores
 * the saved layout and starts the receive and send job timers, and FormClosing saves the layout
 * and disposes the shared control lists.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Fenmedor.Com.MailStaff.Util;

namespace Fenmedor.Com.MailStaff.Forms
{
    /// <summary>
    /// メイン画面：ジョブの一覧と各機能のメニュー
    /// </summary>
    public class MainForm : Form
    {
        public MenuStrip menuMain = new MenuStrip();
        public ToolStripMenuItem menuFile = new ToolStripMenuItem("ファイル(&F)");
        public ToolStripMenuItem menuJob = new ToolStripMenuItem("ジョブ(&J)");
        public ToolStripMenuItem menuTool = new ToolStripMenuItem("ツール(&T)");
        public ToolStripMenuItem menuHelp = new ToolStripMenuItem("ヘルプ(&H)");
        public ToolStripMenuItem menuSJobFormat = new ToolStripMenuItem("送信ジョブ出力書式(&F)");
        public SplitContainer splitMain = new SplitContainer();
        public TreeView treeJob = new TreeView();
        public MstaMailListPanel panelMail = new MstaMailListPanel();
        /// <summary>
        /// Polls MailCommon.NeedControlsUpdate once a second on the UI thread, and is disposed
        /// together with the form.
        /// </summary>
        private Timer timerMailUpdate = new Timer();
        /// <summary>
        /// Started in Load, after the saved window settings have been applied.
        /// </summary>
        private MstaRJobTimer rjobTimer = new MstaRJobTimer();
        public MstaSJobTimer sjobTimer = new MstaSJobTimer();

        public MainForm()
        {
            this.Name = "MainForm";
            this.Text = "MailStaff";
            this.Size = new System.Drawing.Size(900, 600);
            // Exit only closes the form, so the FormClosing handler still saves the settings and
            // disposes the shared lists.
            menuFile.DropDownItems.Add("終了(&X)", null, delegate { this.Close(); });
            menuTool.DropDownItems.Add("システム設定(&S)...", null, menuUserSetting_Click);
            menuHelp.DropDownItems.Add("更新の確認(&U)...", null, delegate { MstaUpdate.MstaUpdateCheck.doCheckDialog(); });
            // Both receive-job entries open the same dialog on the selected job; only the action
            // type differs.
            menuJob.DropDownItems.Add("受信ジョブ設定(&R)", null, delegate { openReceiveJob(JobRSettingForm.ActionType.UPDATE); });
            menuJob.DropDownItems.Add("受信ジョブ削除(&D)", null, delegate { openReceiveJob(JobRSettingForm.ActionType.DELETE); });
            // 項目は開くときに選択中の送信ジョブから作る（項目がないとサブメニューとして開かないので仮の項目を置く）
            menuSJobFormat.DropDownItems.Add("-");
            // The list is rebuilt on every opening, so its entries always follow the job selected
            // at that moment.
            menuSJobFormat.DropDownOpening += menuSJobFormat_DropDownOpening;
            menuJob.DropDownItems.Add(menuSJobFormat);
            menuMain.Items.AddRange(new ToolStripItem[] { menuFile, menuJob, menuTool, menuHelp });
            splitMain.Name = "splitMain";
            splitMain.Dock = DockStyle.Fill;
            treeJob.Dock = DockStyle.Fill;
            treeJob.HideSelection = false;
            splitMain.Panel1.Controls.Add(treeJob);
            // 選択中のジョブのメール一覧と、メールのコマンド
            panelMail.Dock = DockStyle.Fill;
            splitMain.Panel2.Controls.Add(panelMail);
            // Setting JobId refreshes the list; the two group nodes have no Tag, so selecting them
            // yields null and an empty list.
            treeJob.AfterSelect += delegate { panelMail.JobId = selectedJobId; };
            menuFile.DropDownItems.Insert(0, new ToolStripMenuItem("新規メール(&N)", null, delegate { panelMail.newMail(); }));
            menuTool.DropDownItems.Add("アドレス帳(&A)", null, delegate
            {
                // Only one address book window is kept: if MailCommon.frmAddressBook is set, that
                // window is activated instead of opening another.
                if (MailCommon.frmAddressBook == null) new formAddressBook().Show();
                else Util.Ast.AstFormManager.ActivateAndSetState(MailCommon.frmAddressBook);
            });
            // メールの保存や受信の後（NeedControlsUpdate）に一覧を更新する
            timerMailUpdate.Interval = 1000;
            timerMailUpdate.Tick += delegate
            {
                if (MailCommon.NeedControlsUpdate)
                {
                    // The flag is cleared before refreshing, so a raise that arrives during the
                    // refresh is handled on the next tick rather than lost.
                    MailCommon.NeedControlsUpdate = false;
                    panelMail.refreshList();
                }
            };
            timerMailUpdate.Start();
            this.Disposed += delegate { timerMailUpdate.Dispose(); };
            this.Controls.Add(splitMain);
            this.Controls.Add(menuMain);
            this.MainMenuStrip = menuMain;

            // Registered and loaded before refreshJobList, which reads the receive and send job
            // tables from MstaConfig.
            MstaConst.ApplicationForm = this;
            MstaConfig.loadMasterData();
            refreshJobList();

            this.Load += delegate
            {
                // The saved size and splitter position are applied before the timers start.
                MstaFormSetting.getForm(this);
                MstaFormSetting.getSplit(this.Name, splitMain);
                // 受信ジョブの自動受信を開始
                rjobTimer.Run();
                sjobTimer.Run();
            };
            this.FormClosing += delegate
            {
                // Settings are written to file first, and only then are the three shared control
                // lists disposed.
                MstaFormSetting.setForm(this);
                MstaFormSetting.setSplit(this.Name, splitMain);
                MstaFormSetting.saveFile();
                MstaConfig.rjobctrl_list.Dispose();
                MstaConfig.sjobctrl_list.Dispose();
                MstaConfig.mctrl_list.Dispose();
            };
        }

        /// <summary>
        /// システム設定：OK で設定を保存し、データフォルダを移動した場合は再起動する
        /// </summary>
        private void menuUserSetting_Click(object sender, EventArgs e)
        {
            using (UserSettingForm f = new UserSettingForm())
            {
                f.appSetting = MstaConst.AppSetting;
                // Cancel leaves MstaConst.AppSetting untouched; only OK copies the edited settings
                // back.
                if (f.ShowDialog(this) != DialogResult.OK) return;
                MstaConst.AppSetting = f.appSetting;
                // The restart happens after the new settings have been assigned.
                if (f.needRestart) Application.Restart();
            }
        }

        /// <summary>
        /// ジョブの一覧を作り直す（Tag はジョブID）
        /// </summary>
        public void refreshJobList()
        {
            // The tree is rebuilt from scratch, so the current selection is lost.
            treeJob.Nodes.Clear();
            TreeNode rjobs = treeJob.Nodes.Add("受信ジョブ");
            foreach (DataRow dr in MstaConfig.meta_receiveJob.getDataTable().Rows)
            {
                // Deleted rows stay in the table until their changes are accepted, and reading
                // their columns would throw, so they are skipped.
                if (dr.RowState == DataRowState.Deleted) continue;
                TreeNode n = rjobs.Nodes.Add(dr[MstaDBReceiveJOB.FLD_JobName].ToString());
                n.Tag = dr[MstaDBReceiveJOB.FLD_ID].ToString();
            }
            TreeNode sjobs = treeJob.Nodes.Add("送信ジョブ");
            foreach (DataRow dr in MstaConfig.meta_sendJob.getDataTable().Rows)
            {
                if (dr.RowState == DataRowState.Deleted) continue;
                // Send jobs get the same string job ID in Tag as receive jobs, which selectedJobId
                // reads back.
                sjobs.Nodes.Add(dr[MstaDBSendJOB.FLD_JobName].ToString()).Tag = dr[MstaDBSendJOB.FLD_ID].ToString();
            }
            treeJob.ExpandAll();
        }

        /// <summary>
        /// 選択中の受信ジョブの設定画面を開く（設定または削除）
        /// </summary>
        public void openReceiveJob(JobRSettingForm.ActionType actionType)
        {
            string jobId = selectedJobId;
            // Proceeds only when a receive job is selected; a send job ID fails the getRow lookup
            // and shows the same message.
            if (jobId == null || MstaConfig.meta_receiveJob.getRow(jobId) == null)
            {
                MessageBox.Show("受信ジョブを選択してください。");
                return;
            }
            using (JobRSettingForm frm = new JobRSettingForm())
            {
                frm.dataId = jobId;
                frm.actionType = actionType;
                frm.ShowDialog(this);
            }
            // 保存しなかった変更を捨てて読み直す
            MstaConfig.meta_receiveJob.readTableData();
            // After the reload, the job's receive control is refreshed and the tree is rebuilt,
            // whether the dialog saved, deleted or was cancelled.
            MstaConfig.rjobctrl_list.refleshMstRJobControl(jobId);
            refreshJobList();
            // 削除したジョブのメールは一覧から消す
            panelMail.refreshList();
        }

        /// <summary>
        /// 選択中の送信ジョブの、出力書式のある項目（数値・小数・日付・日時・チェック）を並べる。
        /// 選ぶと TextFormatForm を開き、OK で項目の OutputFormat に保存する。
        /// </summary>
        private void menuSJobFormat_DropDownOpening(object sender, EventArgs e)
        {
            // Clearing also removes the placeholder item added in the constructor.
            menuSJobFormat.DropDownItems.Clear();
            string jobId = selectedJobId;
            DataRow drSJob = MstaConfig.meta_sendJob.getRow(jobId);
            // When no send job is selected (nothing, a group node or a receive job), only one
            // disabled hint item is shown.
            if (drSJob == null)
            {
                menuSJobFormat.DropDownItems.Add("送信ジョブを選択してください。").Enabled = false;
                return;
            }
            // TextFormatForm.FormatType の順の項目タイプ
            string[] types = { MstaDBTableColumnDef.ColumnType_Number, MstaDBTableColumnDef.ColumnType_Float,
                MstaDBTableColumnDef.ColumnType_Date, MstaDBTableColumnDef.ColumnType_Datetime, MstaDBTableColumnDef.ColumnType_Check };
            // Column definitions of the job's table, used to find the type of each mapped data
            // column.
            MstaDBTableColumnDef dbColumn = new MstaDBTableColumnDef();
            dbColumn.readTableData(drSJob[MstaDBSendJOB.FLD_TableID].ToString());
            MstaDBSendJOBDetail dbDetail = new MstaDBSendJOBDetail();
            dbDetail.readTableData(jobId);
            foreach (DataRow dr in dbDetail.getDataTable().Rows)
            {
                string mapValue = dr[MstaDBSendJOBDetail.FLD_MapValue].ToString();
                // Only detail rows of MapType_Data point at a table column; for other map types
                // drCol is null, and the type comes from getFixedDataColumnType(mapValue).
                DataRow drCol = dr[MstaDBSendJOBDetail.FLD_MapType].ToString() == MstaDBSendJOBDetail.MapType_Data ? dbColumn.getRow(mapValue) : null;
                // The position in types becomes the FormatType value; for example, a Date column
                // gives index 2, so the dialog opens with FormatType 2, and a type not in the
                // array gives -1.
                int type = Array.IndexOf(types, drCol != null ? drCol[MstaDBTableColumnDef.FLD_ColumnType].ToString() : MstaDBSendJOBDetail.getFixedDataColumnType(mapValue));
                // Items whose type has no output format (index -1) get no menu entry.
                if (type < 0) continue;
                // The handler captures this iteration's dr, type and dbDetail, so each entry edits
                // its own detail row.
                menuSJobFormat.DropDownItems.Add(dr[MstaDBSendJOBDetail.FLD_FmtClmName].ToString(), null, delegate
                {
                    using (TextFormatForm frm = new TextFormatForm())
                    {
                        frm.formatType = (TextFormatForm.FormatType)type;
                        frm.inputData = dr[MstaDBSendJOBDetail.FLD_OutputFormat].ToString();
                        if (frm.ShowDialog(this) != DialogResult.OK) return;
                        // The new format is saved through the same dbDetail instance that read the
                        // row.
                        dr[MstaDBSendJOBDetail.FLD_OutputFormat] = frm.outputData;
                        dbDetail.saveTableData();
                    }
                });
            }
            // If no item qualified, the menu would be empty, so a disabled hint is added.
            if (menuSJobFormat.DropDownItems.Count == 0) menuSJobFormat.DropDownItems.Add("出力書式を指定できる項目がありません。").Enabled = false;
        }

        /// <summary>
        /// 選択中のジョブID（ジョブが選択されていない場合は null）
        /// </summary>
        public string selectedJobId
        {
            get
            {
                // Tag is read with as, so the group nodes, whose Tag is null, give null.
                return treeJob.SelectedNode == null ? null : treeJob.SelectedNode.Tag as string;
            }
        }
    }
}
