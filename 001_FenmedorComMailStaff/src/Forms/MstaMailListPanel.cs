/*
 * Lists the mail of one job, newest first, with one tab per folder, and opens, replies to or
 * forwards the selected mail. Rows come from the job's MstaMailContrl header table, fetched
 * through MstaConfig.mctrl_list, and are filtered by the node ID that matches the selected tab.
 * Setting JobId, changing tabs or an outside call to refreshList rebuilds the list. Opening a mail
 * marks it read and saves the header table.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Fenmedor.Com.MailStaff.Util;

namespace Fenmedor.Com.MailStaff.Forms
{
    /// <summary>
    /// メイン画面のメール一覧：選択中のジョブのメールをフォルダごとに表示する
    /// </summary>
    public class MstaMailListPanel : Panel
    {
        public TabControl tabFolder = new TabControl();
        public ListView listMail = new ListView();
        /// <summary>
        /// ID of the job shown; null means no job, and refreshList also resets it to null when the
        /// job no longer exists.
        /// </summary>
        private string jobId;

        // タブの順のフォルダ（ノードID）
        private static readonly Guid[] folderNodeIds = {
            MstaMailNodeTag.RecvNodeId, MstaMailNodeTag.SendNodeId, MstaMailNodeTag.SendFinNodeId, MstaMailNodeTag.SendWaitNodeId };

        public MstaMailListPanel()
        {
            foreach (string name in new string[] {
                MstaConst.MailRecvFolderName, MstaConst.MailSendFolderName, MstaConst.MailSendFinFolderName, MstaConst.MailSendWaitFolderName })
            {
                tabFolder.TabPages.Add(name);
            }
            tabFolder.Dock = DockStyle.Top;
            tabFolder.Height = 22;
            // A tab switch rebuilds the list for that folder.
            tabFolder.SelectedIndexChanged += delegate { refreshList(); };

            listMail.Name = "listMail";
            listMail.Dock = DockStyle.Fill;
            listMail.View = View.Details;
            listMail.FullRowSelect = true;
            listMail.HideSelection = false;
            listMail.Columns.Add("件名", 250);
            listMail.Columns.Add("差出人", 150);
            listMail.Columns.Add("宛先", 150);
            listMail.Columns.Add("日時", 120);
            listMail.Columns.Add("サイズ", 60, HorizontalAlignment.Right);
            // A double-click acts like the Open menu item.
            listMail.DoubleClick += delegate { openSelectedMail(formMailEdit.AstMessageType.Normal); };

            ContextMenuStrip menu = new ContextMenuStrip();
            menu.Items.Add("開く(&O)", null, delegate { openSelectedMail(formMailEdit.AstMessageType.Normal); });
            menu.Items.Add("返信(&R)", null, delegate { openSelectedMail(formMailEdit.AstMessageType.Re); });
            menu.Items.Add("転送(&F)", null, delegate { openSelectedMail(formMailEdit.AstMessageType.Fw); });
            listMail.ContextMenuStrip = menu;

            this.Controls.Add(listMail);
            this.Controls.Add(tabFolder);
        }

        /// <summary>
        /// 表示するジョブ（null はジョブ未選択）
        /// </summary>
        public string JobId
        {
            get { return jobId; }
            set
            {
                // Every assignment reloads the list, even when the same ID is set again.
                jobId = value;
                refreshList();
            }
        }

        /// <summary>
        /// 選択中のフォルダのメールを日時の新しい順に表示し直す
        /// </summary>
        public void refreshList()
        {
            // 削除されたジョブは表示しない
            if (jobId != null && MstaConfig.meta_receiveJob.getRow(jobId) == null && MstaConfig.meta_sendJob.getRow(jobId) == null)
            {
                // Cleared when neither job table has the ID any more, so the list is emptied and
                // later actions see no job.
                jobId = null;
            }
            // BeginUpdate and EndUpdate keep the list from redrawing for each added item.
            listMail.BeginUpdate();
            listMail.Items.Clear();
            if (jobId != null)
            {
                MstaMailContrl ctrl = MstaConfig.mctrl_list.getMstMailControl(jobId);
                // An empty filter selects all rows, and the sort string orders them by date,
                // newest first.
                foreach (DataRow r in ctrl.mdbHead.getDataTable().Select("", md1tbl.md1_date_1 + " DESC"))
                {
                    // Keeps only rows whose node ID equals the selected tab's folder; Equals
                    // compares the boxed Guid values.
                    if (!folderNodeIds[tabFolder.SelectedIndex].Equals(r[md1tbl.md1_node_id]))
                    {
                        continue;
                    }
                    ListViewItem item = new ListViewItem(new string[] {
                        r[md1tbl.md1_subject].ToString(), r[md1tbl.md1_from].ToString(), r[md1tbl.md1_to].ToString(),
                        r.IsNull(md1tbl.md1_date_1) ? "" : ((DateTime)r[md1tbl.md1_date_1]).ToString("yyyy/MM/dd HH:mm"),
                        r[md1tbl.md1_size].ToString() });
                    // 未読のメールは太字
                    if (!r.IsNull(md1tbl.md1_opened) && !(bool)r[md1tbl.md1_opened])
                    {
                        // A null opened flag is treated as read.
                        item.Font = new Font(listMail.Font, FontStyle.Bold);
                    }
                    // The mail ID, which openSelectedMail reads back as a Guid.
                    item.Tag = r[md1tbl.md1_id];
                    listMail.Items.Add(item);
                }
            }
            listMail.EndUpdate();
        }

        /// <summary>
        /// 選択中のジョブのメールボックスに新規メールを作成する
        /// </summary>
        public void newMail()
        {
            // Without a selected job there is no mailbox to create the mail in.
            if (jobId == null)
            {
                MessageBox.Show("ジョブを選択してください。", "確認", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }
            MstaMailContrl ctrl = MstaConfig.mctrl_list.getMstMailControl(jobId);
            // The new mail is editable and gets the job's send and send-wait node IDs.
            new formMailEdit(Guid.Empty, jobId, Guid.Empty, ctrl, formMailEdit.AstMessageType.Normal,
                true, ctrl.sendNodeTag.NodeId, ctrl.sendWaitNodeTag.NodeId).Show();
        }

        /// <summary>
        /// 選択中のメールを開く（編集可能なメールは編集、それ以外は参照）、または返信・転送する
        /// </summary>
        public void openSelectedMail(formMailEdit.AstMessageType messageType)
        {
            // With nothing selected, the call does nothing.
            if (listMail.SelectedItems.Count == 0)
            {
                return;
            }
            Guid srcId = (Guid)listMail.SelectedItems[0].Tag;
            MstaMailContrl ctrl = MstaConfig.mctrl_list.getMstMailControl(jobId);
            // Rows.Find looks the row up by the table's primary key, using the ID stored in the
            // item's Tag.
            DataRow r = ctrl.mdbHead.getDataTable().Rows.Find(srcId);

            // Reply and forward open a new mail from the source and do not mark the source as
            // read.
            if (messageType != formMailEdit.AstMessageType.Normal)
            {
                new formMailEdit(srcId, jobId, jobId, messageType).Show();
                return;
            }

            // Opening marks the mail read, saves the header table and removes the bold font at
            // once, without a full refresh.
            if (!(bool)r[md1tbl.md1_opened])
            {
                r[md1tbl.md1_opened] = true;
                ctrl.mdbHead.saveData();
                listMail.SelectedItems[0].Font = listMail.Font;
            }
            // Only an editable mail receives the send and send-wait node IDs; other mails get
            // Guid.Empty for both.
            bool editable = (bool)r[md1tbl.md1_editable];
            new formMailEdit(srcId, jobId, (Guid)r[md1tbl.md1_node_id], ctrl, messageType, editable,
                editable ? ctrl.sendNodeTag.NodeId : Guid.Empty, editable ? ctrl.sendWaitNodeTag.NodeId : Guid.Empty).Show();
        }
    }
}
