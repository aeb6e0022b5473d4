/*
 * Implements a mail editing and viewing window that works on a source message file identified by a
 * GUID and a mail table id. One constructor opens an existing or new message; the other copies an
 * original's source file to a fresh GUID so it can be edited as a reply or forward. On load,
 * SetupMessage fills the address, subject and body fields and the attachment list from the message
 * cache, and the loaded values are snapshotted. On close, whether from a toolbar button or after a
 * Yes at the prompt, the fields and the attachment cache files are written back as a new source
 * message. The cache is then rebuilt and the MDB record is updated under the chosen node.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Drawing;
using System.ComponentModel;
using System.IO;

using Fenmedor.Com.MailStaff.Util;
using Fenmedor.Com.MailStaff.Util.Ast;

namespace Fenmedor.Com.MailStaff.Forms
{
    public partial class formMailEdit : Form
    {
        /// <summary>
        /// Used by the close-time body rewrite and by reply quoting to normalise line breaks.
        /// </summary>
        private const string CRLF = "\r\n";
        private const string LF = "\n";

        #region variable

        private AstShell mclsShell = new AstShell();
        /// <summary>
        /// Together with mailTableId this locates the source message file, its cache and its
        /// workspace; every file path in the form is derived from this pair.
        /// </summary>
        private Guid mSrcId = Guid.Empty;
        private string mailTableId = "";

        /// <summary>
        /// Guid.Empty means the message has no folder node yet. FormClosing replaces it with
        /// sendWaitNodeId before asking to save. The toolbar buttons set it just before closing,
        /// and the final value is passed to SetupMdbDataFromSrcMessage.
        /// </summary>
        private Guid mNodeId = Guid.Empty;

        /// <summary>
        /// Chosen at construction and read by SetupMessage to decide how fields are filled from the
        /// loaded message.
        /// </summary>
        private AstMessageType mMessageType;
        /// <summary>
        /// Filled only for replies in SetupMessage and written into the In-Reply-To and References
        /// headers on save; empty for Normal and Fw.
        /// </summary>
        private String mstrIn_Reply_To = "";
        private String mstrReferences = "";

        /// <summary>
        /// Supplies the sender account data (MailAddress, UserName) and the mdbHead used when the
        /// record is updated.
        /// </summary>
        private MstaMailContrl mailCtrl;

		/// <summary>
		/// Snapshot of the fields taken in formMailEdit_Load after SetupMessage runs, so
		/// IsMessageChanged treats the prepared reply or forward text as the unchanged baseline.
		/// </summary>
		string mstrOldTo = "";
		string mstrOldCc = "";
		string mstrOldBcc = "";
		string mstrOldSubject = "";
		string mstrOldDisplayText = "";

        /// <summary>
        /// When false, the form is view-only: fields become read-only, the toolbar is hidden, and
        /// the address and attachment-delete handlers return early.
        /// </summary>
        private bool isEditable = false;
        /// <summary>
        /// Node ids assigned to mNodeId by the send and temp toolbar buttons. Both must be
        /// non-empty when an editable form starts with no node, or a constructor throws.
        /// </summary>
        public Guid sendNodeId = Guid.Empty;
        public Guid sendWaitNodeId = Guid.Empty;

        /// <summary>
        /// Set only when the reply/forward constructor copied a source file. It makes closing
        /// prompt even without edits, and on No the copy is deleted.
        /// </summary>
        private bool isSourceFileCreate = false;
        /// <summary>
        /// Set by attachment add and delete; IsMessageChanged returns it when none of the text
        /// fields differ.
        /// </summary>
        private bool mblnAttachmentsChanged = false;
        /// <summary>
        /// Set by the toolbar buttons just before Close, so FormClosing skips the confirmation
        /// prompt and saves directly. It is reset there afterwards.
        /// </summary>
        private bool mblnSaveButtonPushed = false;

        #endregion variable

        #region enum

        /// <summary>
        /// Selects the SetupMessage branch: Normal loads the message as is, Re builds a quoted
        /// reply, and Fw builds a forward with attachments.
        /// </summary>
        public enum AstMessageType
        {
            Normal = 0,
            Re = 1,
            Fw = 2
        }

        #endregion enum

        #region constructor
        /// <summary>
        /// General constructor for a new, existing or view-only message. An empty srcId gets a new
        /// GUID, so the Load handler finds no file and starts blank when the form is editable.
        /// </summary>
        public formMailEdit(
            Guid srcId,
			string p_mailTableId,
            Guid nodeId,
            MstaMailContrl p_mailCtrl,
            AstMessageType messageType,
            bool p_isEditable,
            Guid p_sendNodeId,
            Guid p_sendWaitNodeId
            )
        {
            //
            // Windows フォーム デザイナ サポートに必要です。
            //
            InitializeComponent();

            if (srcId == Guid.Empty)
            {
                mSrcId = Guid.NewGuid();
            }
            else
            {
                mSrcId = srcId;
            }


            // An editable form with no node must be able to save somewhere. Both target nodes are
            // checked because the close path may use either one.
            if (p_isEditable == true && nodeId == Guid.Empty)
            {
                if (p_sendNodeId == Guid.Empty) {
                    throw new ApplicationException("メール編集後の保存先が指定されていません");
                }
                if (p_sendWaitNodeId == Guid.Empty) {
                    throw new ApplicationException("メール編集後の保存先が指定されていません");
                }
            }

            mNodeId = nodeId;
            mailTableId = p_mailTableId;
            mMessageType = messageType;
            mailCtrl = p_mailCtrl;
            isEditable = p_isEditable;

            sendNodeId = p_sendNodeId;
            sendWaitNodeId = p_sendWaitNodeId;

        }




        /// <summary>
        /// 返信・転送時のコンストラクタ
        /// </summary>
        /// <param name="org_srcId"></param>
		/// <param name="org_mailTableId"></param>
        /// <param name="new_mailTableId"></param>
        /// <param name="messageType"></param>
        public formMailEdit(
            Guid org_srcId,
			string org_mailTableId,
            string new_mailTableId,
            AstMessageType messageType
            )
        {
            //
            // Windows フォーム デザイナ サポートに必要です。
            //
            InitializeComponent();


            //
            string srcFileName = "";

            // Reply/forward constructor: the original is never edited in place. Its source file is
            // copied under a new GUID into new_mailTableId, and the target nodes come from that
            // table's mail control.
            if (org_srcId == Guid.Empty)
            {
                throw new ApplicationException("org_srcId　is Empty");
            }

			srcFileName = MailCommon.GetSrcMessagePath(org_srcId, org_mailTableId);

            if (File.Exists(srcFileName) == false)
            {
                throw new ApplicationException("sorce file is no exists. filename:" + srcFileName);
            }

            string new_srcFileName = null;

            // Retries with fresh GUIDs until the target path is unused, so File.Copy, which does
            // not overwrite by default, cannot fail on an existing file.
            do
            {
                mSrcId = Guid.NewGuid();
                new_srcFileName = MailCommon.GetSrcMessagePath(mSrcId, new_mailTableId);
            } while (File.Exists(new_srcFileName) == true);

            try
            {
                System.IO.File.Copy(srcFileName, new_srcFileName);
            }
            catch (Exception e)
            {
                // Logged before rethrowing so the copy failure is recorded even if the caller only
                // shows the wrapped message.
                MstaLog.outLog(MstaLog.LOG_LVL.ERROR, "MailEditForm initialize file copy error ", e);
                throw new ApplicationException("MailEditForm initialize file copy error ", e);
            }

            // Marks the copied file as created by this form; FormClosing uses this to delete it on
            // No and to prompt even when nothing was edited.
            this.isSourceFileCreate = true;

            // The copy has no node yet, so closing goes through the Guid.Empty path that assigns
            // sendWaitNodeId. The message type is applied later, when the Load handler calls
            // SetupMessage.
            this.mNodeId = Guid.Empty;
            this.mailTableId = new_mailTableId;
            this.mMessageType = messageType;
            this.mailCtrl = MstaConfig.mctrl_list.getMstMailControl(new_mailTableId);
            this.isEditable = true;
            this.sendNodeId = mailCtrl.sendNodeTag.NodeId;
            this.sendWaitNodeId = mailCtrl.sendWaitNodeTag.NodeId;
            if (sendNodeId == Guid.Empty)
            {
                throw new ApplicationException("メール編集後の保存先が指定されていません");
            }
            if (sendWaitNodeId == Guid.Empty)
            {
                throw new ApplicationException("メール編集後の保存先が指定されていません");
            }

        }

        #endregion method



        #region  Windows フォーム デザイナで生成されたコード
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ListView listViewAttachment;
        private System.Windows.Forms.TextBox textCc;
        private System.Windows.Forms.TextBox textBcc;
        private System.Windows.Forms.TextBox textTo;
        private System.Windows.Forms.TextBox textSubject;
        private System.Windows.Forms.RichTextBox richDisplayText;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Label labelLine;
        private System.Windows.Forms.ImageList imageListToolBar;
        private System.Windows.Forms.ImageList imageListAttachments;
        private System.Windows.Forms.Button buttonTo;
        private System.Windows.Forms.Button buttonCc;
        private System.Windows.Forms.Button buttonBcc;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStrip_Temp;
        private System.Windows.Forms.ToolStripButton toolStrip_Attach;
        private System.Windows.Forms.ToolStripButton toolStrip_Send;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.ComponentModel.IContainer components;




        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formMailEdit));
            this.imageListToolBar = new System.Windows.Forms.ImageList(this.components);
            this.textCc = new System.Windows.Forms.TextBox();
            this.textBcc = new System.Windows.Forms.TextBox();
            this.textSubject = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.richDisplayText = new System.Windows.Forms.RichTextBox();
            this.labelLine = new System.Windows.Forms.Label();
            this.textTo = new System.Windows.Forms.TextBox();
            this.listViewAttachment = new System.Windows.Forms.ListView();
            this.imageListAttachments = new System.Windows.Forms.ImageList(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.buttonTo = new System.Windows.Forms.Button();
            this.buttonCc = new System.Windows.Forms.Button();
            this.buttonBcc = new System.Windows.Forms.Button();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStrip_Send = new System.Windows.Forms.ToolStripButton();
            this.toolStrip_Temp = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStrip_Attach = new System.Windows.Forms.ToolStripButton();
            this.panel1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageListToolBar
            // 
            this.imageListToolBar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListToolBar.ImageStream")));
            this.imageListToolBar.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListToolBar.Images.SetKeyName(0, "SendFolder.png");
            this.imageListToolBar.Images.SetKeyName(1, "tempFolder.png");
            this.imageListToolBar.Images.SetKeyName(2, "AttachmentHS.png");
            this.imageListToolBar.Images.SetKeyName(3, "AttachmentHS.ico");
            // 
            // textCc
            // 
            this.textCc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textCc.Location = new System.Drawing.Point(54, 53);
            this.textCc.Name = "textCc";
            this.textCc.Size = new System.Drawing.Size(537, 19);
            this.textCc.TabIndex = 5;
            // 
            // textBcc
            // 
            this.textBcc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBcc.Location = new System.Drawing.Point(54, 76);
            this.textBcc.Name = "textBcc";
            this.textBcc.Size = new System.Drawing.Size(537, 19);
            this.textBcc.TabIndex = 7;
            // 
            // textSubject
            // 
            this.textSubject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textSubject.Location = new System.Drawing.Point(54, 99);
            this.textSubject.Name = "textSubject";
            this.textSubject.Size = new System.Drawing.Size(537, 19);
            this.textSubject.TabIndex = 9;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(1, 98);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(50, 19);
            this.label4.TabIndex = 8;
            this.label4.Text = "件名 :";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // richDisplayText
            // 
            this.richDisplayText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.richDisplayText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.richDisplayText.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.richDisplayText.Location = new System.Drawing.Point(0, 0);
            this.richDisplayText.Name = "richDisplayText";
            this.richDisplayText.Size = new System.Drawing.Size(588, 261);
            this.richDisplayText.TabIndex = 0;
            this.richDisplayText.Text = "";
            this.richDisplayText.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.richDisplayText_LinkClicked);
            // 
            // labelLine
            // 
            this.labelLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.labelLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelLine.Location = new System.Drawing.Point(0, 23);
            this.labelLine.Name = "labelLine";
            this.labelLine.Size = new System.Drawing.Size(592, 2);
            this.labelLine.TabIndex = 1;
            // 
            // textTo
            // 
            this.textTo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textTo.Location = new System.Drawing.Point(54, 30);
            this.textTo.Name = "textTo";
            this.textTo.Size = new System.Drawing.Size(537, 19);
            this.textTo.TabIndex = 3;
            // 
            // listViewAttachment
            // 
            this.listViewAttachment.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.listViewAttachment.BackColor = System.Drawing.SystemColors.Control;
            this.listViewAttachment.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listViewAttachment.Location = new System.Drawing.Point(0, 264);
            this.listViewAttachment.Name = "listViewAttachment";
            this.listViewAttachment.Size = new System.Drawing.Size(588, 34);
            this.listViewAttachment.SmallImageList = this.imageListAttachments;
            this.listViewAttachment.TabIndex = 1;
            this.listViewAttachment.UseCompatibleStateImageBehavior = false;
            this.listViewAttachment.View = System.Windows.Forms.View.List;
            this.listViewAttachment.DoubleClick += new System.EventHandler(this.listViewAttachment_DoubleClick);
            this.listViewAttachment.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listViewAttachment_KeyUp);
            // 
            // imageListAttachments
            // 
            this.imageListAttachments.ColorDepth = System.Windows.Forms.ColorDepth.Depth8Bit;
            this.imageListAttachments.ImageSize = new System.Drawing.Size(16, 16);
            this.imageListAttachments.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // panel1
            // 
            this.panel1.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom |  System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panel1.Controls.Add(this.richDisplayText);
            this.panel1.Controls.Add(this.listViewAttachment);
            this.panel1.Location = new System.Drawing.Point(0, 121);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(592, 302);
            this.panel1.TabIndex = 10;
            // 
            // buttonTo
            // 
            this.buttonTo.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonTo.Location = new System.Drawing.Point(1, 30);
            this.buttonTo.Name = "buttonTo";
            this.buttonTo.Size = new System.Drawing.Size(50, 19);
            this.buttonTo.TabIndex = 2;
            this.buttonTo.Text = "宛先 :";
            this.buttonTo.Click += new System.EventHandler(this.buttonTo_Click);
            // 
            // buttonCc
            // 
            this.buttonCc.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonCc.Location = new System.Drawing.Point(1, 53);
            this.buttonCc.Name = "buttonCc";
            this.buttonCc.Size = new System.Drawing.Size(50, 19);
            this.buttonCc.TabIndex = 4;
            this.buttonCc.Text = "Cc :";
            this.buttonCc.Click += new System.EventHandler(this.buttonCc_Click);
            // 
            // buttonBcc
            // 
            this.buttonBcc.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.buttonBcc.Location = new System.Drawing.Point(1, 76);
            this.buttonBcc.Name = "buttonBcc";
            this.buttonBcc.Size = new System.Drawing.Size(50, 19);
            this.buttonBcc.TabIndex = 6;
            this.buttonBcc.Text = "Bcc :";
            this.buttonBcc.Click += new System.EventHandler(this.buttonBcc_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStrip_Send,
            this.toolStrip_Temp,
            this.toolStripSeparator1,
            this.toolStrip_Attach
            });
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(592, 25);
            this.toolStrip1.TabIndex = 11;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // toolStrip_Send
            // 
            this.toolStrip_Send.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStrip_Send.Image = global::Fenmedor.Com.MailStaff.Properties.Resources.SendFolder;
            this.toolStrip_Send.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStrip_Send.Name = "toolStrip_Send";
            this.toolStrip_Send.Size = new System.Drawing.Size(23, 22);
            this.toolStrip_Send.Text = "toolStripButton1";
            this.toolStrip_Send.ToolTipText = "送信待ちへ保存";
            this.toolStrip_Send.Click += new System.EventHandler(this.toolStrip_Send_Click);
            // 
            // toolStrip_Temp
            // 
            this.toolStrip_Temp.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStrip_Temp.Image = global::Fenmedor.Com.MailStaff.Properties.Resources.tempFolder;
            this.toolStrip_Temp.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStrip_Temp.Name = "toolStrip_Temp";
            this.toolStrip_Temp.Size = new System.Drawing.Size(23, 22);
            this.toolStrip_Temp.Text = "toolStripButton2";
            this.toolStrip_Temp.ToolTipText = "下書きへ保存";
            this.toolStrip_Temp.Click += new System.EventHandler(this.toolStrip_Temp_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            // 
            // toolStrip_Attach
            // 
            this.toolStrip_Attach.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStrip_Attach.Image = global::Fenmedor.Com.MailStaff.Properties.Resources.AttachmentHS;
            this.toolStrip_Attach.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStrip_Attach.Name = "toolStrip_Attach";
            this.toolStrip_Attach.Size = new System.Drawing.Size(23, 22);
            this.toolStrip_Attach.Text = "toolStripButton3";
            this.toolStrip_Attach.ToolTipText = "ファイルを添付";
            this.toolStrip_Attach.Click += new System.EventHandler(this.toolStrip_Attach_Click);
            // 
            // formMailEdit
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.ClientSize = new System.Drawing.Size(592, 423);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.buttonTo);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.labelLine);
            this.Controls.Add(this.textTo);
            this.Controls.Add(this.textCc);
            this.Controls.Add(this.textBcc);
            this.Controls.Add(this.textSubject);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.buttonCc);
            this.Controls.Add(this.buttonBcc);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "formMailEdit";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "メール編集";
            this.Load += new System.EventHandler(this.formMailEdit_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.formMailEdit_FormClosing);
            this.panel1.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

		/// <summary> 送信元メール格納先を取得・設定します </summary>
		/// <remarks></remarks>
		public Guid SrcId
		{
			get
			{
				return this.mSrcId;
			}
			// Changing the id after Load does not reload the fields, but the new id is the one
			// used for the file written at close.
			set
			{
				this.mSrcId = value;
			}
		}
		/// <summary> メール宛先を取得・設定します </summary>
		public string To
		{
			get
			{
				// Reads and writes the text box directly; a value set after Load differs from the
				// snapshot and counts as a change in IsMessageChanged.
				return this.textTo.Text;
			}
			set
			{
				this.textTo.Text = value;
			}
		}
		/// <summary> Cc宛先を取得・設定します </summary>
		public string Cc
		{
			get
			{
				return this.textCc.Text;
			}
			set
			{
				this.textCc.Text = value;
			}
		}
		/// <summary> Bcc宛先を取得・設定します </summary>
		public string Bcc
		{
			get
			{
				return this.textBcc.Text;
			}
			set
			{
				this.textBcc.Text = value;
			}
		}


		/// <summary>
		/// Attached to each attachment list item as its Tag. CacheId names the cache file holding
		/// the part's still-encoded content, and TransferEncoding says how that text is encoded,
		/// with "?" meaning none was specified.
		/// </summary>
		private class AstAttachmentsListViewItemTag
		{
			public string FileName = "";
			public string CacheId = "";
			public string TransferEncoding = "";
		}

		#endregion method
		#region  Windows フォーム デザイナで生成されたイベント ハンドラ

		private void formMailEdit_Load(object sender, System.EventArgs e)
		{
            //送信メッセージを表示する
            String srcMessagePath = MailCommon.GetSrcMessagePath(mSrcId, mailTableId);

            // A missing file is normal for a new message, which just starts blank. A view-only
            // form has nothing to show, so it reports the path and closes.
            if (File.Exists(srcMessagePath) == true)
            {
                this.SetupMessage();
            }
            else
            {
                if (isEditable == false) {
                    MessageBox.Show("メールデータファイルは消去されています。\r\nファイル:" + srcMessagePath);
                    this.Close();
                    return;
                }
            }

			// Snapshot taken after SetupMessage so the generated Re/Fw subject and quoted body do
			// not count as user edits.
			mstrOldTo = this.textTo.Text;
			mstrOldCc = this.textCc.Text;
			mstrOldBcc = this.textBcc.Text;
			mstrOldSubject = this.textSubject.Text;
			mstrOldDisplayText = this.richDisplayText.Text;

            if (isEditable == false)
            {
                textTo.ReadOnly = true;
                textCc.ReadOnly = true;
                textBcc.ReadOnly = true;
                textSubject.ReadOnly = true;
                richDisplayText.ReadOnly = true;
                toolStrip1.Visible = false;
                this.Text = "メール : " + textSubject.Text;
            }

            // Paired with setForm and saveFile in FormClosing, which run on every close attempt.
            MstaFormSetting.getForm(this);

        }

        private void formMailEdit_FormClosing(object sender, FormClosingEventArgs e)
        {
			string strMsg;
			DialogResult drRet;


			// Form settings are saved before the prompt, so they are persisted even when the user
			// cancels the close.
			MstaFormSetting.setForm(this);
            MstaFormSetting.saveFile();

			if (mblnSaveButtonPushed==false)
			{
				// Nothing is written when no field or attachment changed and no source copy was
				// created by this form; the close proceeds silently.
				if (IsMessageChanged() == false &&	isSourceFileCreate == false)
				{
					return;
				}

				// A message without a node is offered as a draft. The assignment happens before
				// the prompt and persists if the user cancels, so a later close shows the plain
				// save wording.
				if (mNodeId == Guid.Empty)
				{
					mNodeId = sendWaitNodeId;
					strMsg = "下書に保存しますか?　　";
				}
				else
				{
					strMsg = "保存しますか?　　";
				}


				drRet = MessageBox.Show(strMsg,"確認",MessageBoxButtons.YesNoCancel,MessageBoxIcon.Asterisk);

				switch (drRet)
				{
					case DialogResult.Yes:
						break;
					case DialogResult.No:
						// Only a file copied by the reply/forward constructor is deleted; an
						// existing message file is left untouched when the user declines.
						if (isSourceFileCreate == true) {
							MailCommon.DeleteSrcMessage(mSrcId, mailTableId);
						}
						return;
					case DialogResult.Cancel:
						e.Cancel = true;
						return;
				}
			}
			// From here on the message is rebuilt from the current fields, whether the path came
			// from a toolbar button or a Yes at the prompt.
			mblnSaveButtonPushed=false;

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            //送信メッセージファイル書込クラスのインスタンスを作成する

            AstMailMessageWriter mailMessageWriter = new AstMailMessageWriter(
                MailCommon.CurrentEncoding,
                MailCommon.CurrentTransferEncoding);


            //ヘッダ作成
            string strFrom;
            string strAddress;
            string strUserName;
			string strMailAddress;
			int intPos;
			string strHostName;
            string strMessageId;

            // From header: both values give "\"N\" <A>", an address alone gives just A, and an
            // empty address gives an empty From even when a user name is set.
            strAddress = mailCtrl.getMailAccountData("MailAddress");
            strUserName = mailCtrl.getMailAccountData("UserName");
            if (strUserName != "" && strAddress != "")
            {
                strFrom = "\"" + strUserName + "\" <" + strAddress + ">";
            }
            else if (strAddress != "")
            {
            	strFrom = strAddress;
            }
            else
            {
            	strFrom = "";
            }
            //MessageId作成
            strMailAddress = "";
            // The Message-Id domain part is taken from the account address. For example, name@host
            // gives <guid@host>, a bare "host" with no '@' gives <guid@host>, and an empty address
            // gives <guid>.
            intPos = strAddress.IndexOf("@");
            if (intPos >= 0)
            {
                strMailAddress = strAddress.Substring(intPos).Trim();
            }
            else if (strAddress.Trim() != "")
            {
                strMailAddress = "@" + strAddress;
            }

            strMessageId = "<" + Guid.NewGuid().ToString() + strMailAddress + ">";

            //本文作成
            Encoding fromEncoding = Encoding.Unicode;
            Encoding toEncoding = MailCommon.CurrentEncoding;

            // Two passes normalise mixed line endings, so "a\r\nb\nc" becomes "a\r\nb\r\nc".
            // Replacing LF directly would turn an existing CRLF into CR CR LF.
            string textWithoutCRLF = this.richDisplayText.Text.Replace(CRLF, LF);
            string textWithCRLF = textWithoutCRLF.Replace(LF, CRLF);
            
            byte[] fromBytes = fromEncoding.GetBytes(textWithCRLF);
            // Converting from UTF-16 to the configured encoding and back leaves only characters
            // that encoding can hold. Others are replaced by the encoding's fallback before the
            // body is written.
            byte[] toBytes = Encoding.Convert(fromEncoding, toEncoding, fromBytes);
            
            string strWorkBody = toEncoding.GetString(toBytes);


            //送信メッセージファイル書込クラスのヘッダにセットする
            mailMessageWriter.Header.Date = null;
            mailMessageWriter.Header.From = strFrom;
            mailMessageWriter.Header.Subject = this.textSubject.Text;
            mailMessageWriter.Header.Sender = "";
            mailMessageWriter.Header.To = textTo.Text;
            mailMessageWriter.Header.Cc = textCc.Text;
            mailMessageWriter.Header.Bcc = textBcc.Text;
            mailMessageWriter.Header.Reply_To = "";
            mailMessageWriter.Header.Message_Id = strMessageId;
            mailMessageWriter.Header.In_Reply_To = this.mstrIn_Reply_To;
            mailMessageWriter.Header.References = this.mstrReferences;
            // Uses the product version of the running application, so the header changes with each
            // build.
            mailMessageWriter.Header.AddHeader("X-Mailer: MainStaff " + System.Windows.Forms.Application.ProductVersion);

            //送信メッセージファイル書込クラスの本文にセットする
            mailMessageWriter.Body.DisplayText = strWorkBody;
            int i;
            // Each list item becomes one part. Its body is the cached encoded text copied
            // verbatim, so the Content-Transfer-Encoding header must describe that cached form.
            for (i=0;i<this.listViewAttachment.Items.Count;i++)
            {
                AstAttachmentsListViewItemTag tagData = (AstAttachmentsListViewItemTag)this.listViewAttachment.Items[i].Tag;

                string fileName = AstMailMessageAnalyzeTool.ConvertToEncodedHeader(
                    tagData.FileName, MailCommon.CurrentEncoding);

                // The header's last line has no line break; the "\r\n\r\n" added below ends it and
                // inserts the blank line that separates part headers from the part body.
                string partHeader = "Content-Disposition: attachment;\r\n";
                partHeader += " filename=\"" + fileName + "\"\r\n";
                //キャッシュの内容は元の転送エンコードのまま（指定なしの "?" は 7bit）
                partHeader += "Content-Transfer-Encoding: " + (tagData.TransferEncoding == "?" ? AstTransferEncodingName_L._7bit : tagData.TransferEncoding);

                string strCachePath = MailCommon.GetSrcMessagePartCachePath(tagData.CacheId, mailTableId);
                string strWorkAttachBody = MailCommon.FileManager.Read(strCachePath, MailCommon.CurrentEncoding);

                mailMessageWriter.Body.AddPartMessage(partHeader + "\r\n\r\n" + strWorkAttachBody);


            }


            // The whole message is rewritten, overwriting any earlier file for this id, then its
            // encoding is detected from the written file so the cache is built with what was
            // actually stored.
            MailCommon.FileManager.Write(
                MailCommon.GetSrcMessagePath(mSrcId, mailTableId),
                mailMessageWriter.GetMessage(),
                MailCommon.CurrentEncoding);

            Encoding tmpEncoding = MailCommon.GetMessageEncoding(MailCommon.GetSrcMessagePath(mSrcId, mailTableId));
            if (tmpEncoding == null)
            {
                tmpEncoding = MailCommon.CurrentEncoding;
            }

            // The cache must be rebuilt after writing, because SetupMessage and
            // OpenSaveAttachments read the cache, not the raw source.
            MailCommon.CreateCacheMessage(mSrcId, tmpEncoding, mailTableId);


            ////送信MDBデータ更新
            MailCommon.SetupMdbDataFromSrcMessage(
                mSrcId, mNodeId, mailTableId,
                mailCtrl.mdbHead,
                md1tbl.MFLAG_none, md1tbl.MKIND_SEND, null, null);

            //Infocenterのコントロールィが更新の必要あるをセットする。
            MailCommon.NeedControlsUpdate = true;

            mailMessageWriter = null;

            GC.Collect();

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Delete removes every selected attachment from the list only. The cache files they point
        /// to are not deleted.
        /// </summary>
        private void listViewAttachment_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (isEditable == false) {
                return;
            }

            if (e.KeyCode == Keys.Delete)
            {
                int i = 0;
                // The index advances only when nothing is removed, because Remove shifts later
                // items down. For example, with items 0 and 1 selected, removing 0 moves the old
                // item 1 to index 0, which is then checked again.
                while (i < this.listViewAttachment.Items.Count)
                {
                    if (this.listViewAttachment.Items[i].Selected == true)
                    {
						this.listViewAttachment.Items[i].Remove();
						this.mblnAttachmentsChanged = true;
                    }
                    else
                    {
                        i++;
                    }
                }

            }
        }

			#region 受信者登録 ボタンイベント
		/// <summary>
		/// The flag numbers 1, 2 and 3 sent by the To, Cc and Bcc buttons are passed on to the
		/// address book as its FlagNum.
		/// </summary>
		private void buttonTo_Click(object sender, System.EventArgs e)
		{
			if (isEditable == false) {
				return;
			}

			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

			ShowAddressBook(1);

			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
		}

		private void buttonCc_Click(object sender, System.EventArgs e)
		{
			if (isEditable == false) {
				return;
			}

			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

			ShowAddressBook(2);

			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
		}

		private void buttonBcc_Click(object sender, System.EventArgs e)
		{
			if (isEditable == false) {
				return;
			}

			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

			ShowAddressBook(3);

			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
		}
			#endregion


		#endregion method

		#region private method

		#region 画面初期化

        #region メール送信元メッセージ

        /// <summary>
        /// 送信元メッセージで、画面の初期化を行う
        /// 新規送信・返信・転送が実行されるメソッド
        /// </summary>
        private void SetupMessage()
        {
            string strBuf = "";

			Encoding tmpEncoding;
			// The cache is built on demand from the raw source, using the source's detected
			// encoding or the current default when detection returns null.
			if (MailCommon.GetSrcMessageCacheExists(mSrcId, mailTableId) == false)
			{
				tmpEncoding = MailCommon.GetMessageEncoding(MailCommon.GetSrcMessagePath(mSrcId, mailTableId));
				if (tmpEncoding == null)
				{
					tmpEncoding = MailCommon.CurrentEncoding;
				}
				MailCommon.CreateCacheMessage(mSrcId, tmpEncoding, mailTableId);
			}


            string strSrcCachePath = MailCommon.GetSrcMessageCachePath(mSrcId, mailTableId);

            // The encoding is detected again on the cache file itself, since the reader below
            // parses the cache rather than the source.
            tmpEncoding = MailCommon.GetMessageEncoding (strSrcCachePath);
            if (tmpEncoding == null)
            {
                tmpEncoding = MailCommon.CurrentEncoding;
            }

            //メッセージファイル読込クラスをキャッシュメッセージで初期化する
            AstMailMessageReader msgReader =
                new AstMailMessageReader(MailCommon.FileManager.Read(strSrcCachePath,
                tmpEncoding),
                tmpEncoding);


            switch (this.mMessageType)
            {
                case AstMessageType.Normal:
                    this.textTo.Text = msgReader.Header.To;
                    this.textCc.Text = msgReader.Header.Cc;
                    this.textBcc.Text = msgReader.Header.Bcc;
                    this.textSubject.Text = msgReader.Header.Subject;
                    this.richDisplayText.Text = msgReader.Body.DisplayText;
                    mstrIn_Reply_To = "";
                    mstrReferences = "";
                    break;

                case AstMessageType.Re:
                    // Replies go to Reply-To when present, otherwise to From. Cc and Bcc are
                    // cleared.
                    if (msgReader.Header.Reply_To != "")
                    {
                        this.textTo.Text = msgReader.Header.Reply_To;
                    }
                    else
                    {
                        this.textTo.Text = msgReader.Header.From;
                    }
                    this.textCc.Text = "";
                    this.textBcc.Text = "";

                    // The prefix check is case-insensitive. For example, "RE: x" is kept
                    // unchanged, while "Hello" becomes "Re: Hello".
                    if (msgReader.Header.Subject.ToLower().StartsWith("re:") == false)
                    {
                        this.textSubject.Text = "Re: " + msgReader.Header.Subject;
                    }
                    else
                    {
                        this.textSubject.Text = msgReader.Header.Subject;
                    }

                    strBuf = "";
                    strBuf = strBuf + CRLF;
                    strBuf = strBuf + "------------------ Original Message Start ------------------" + CRLF;
                    strBuf = strBuf + "Date:    " + msgReader.Header.Date + CRLF;
                    strBuf = strBuf + "From:    " + msgReader.Header.From + CRLF;
                    strBuf = strBuf + "To:      " + msgReader.Header.To + CRLF;
                    if (msgReader.Header.Cc != "")
                    {
                        strBuf = strBuf + "Cc:      " + msgReader.Header.Cc + CRLF;
                    }
                    strBuf = strBuf + "Subject: " + msgReader.Header.Subject + CRLF;
                    strBuf = strBuf + "---------" + CRLF;

                    // CRLF is collapsed to CR and split on CR, so each CRLF-separated line gets a
                    // ">" prefix: "a\r\nb" becomes ">a\r\n>b\r\n". Lines separated by a bare LF
                    // stay inside one quoted line.
                    string[] mailLines = msgReader.Body.DisplayText.Replace(CRLF, "\r").Split('\r');
                    int i;
                    for (i = 0; i < mailLines.Length; i++)
                    {
                        strBuf = strBuf + ">" + mailLines[i] + CRLF;
                    }

                    strBuf = strBuf + "------------------- Original Message End -------------------";

                    this.richDisplayText.Text = strBuf;
                    mstrIn_Reply_To = msgReader.Header.Message_Id;
                    // References keeps only the last id of the original chain plus the original
                    // Message-Id. For example, "<a> <b>" with Message-Id "<c>" becomes "<b> <c>".
                    if (msgReader.Header.References != "")
                    {
                        string[] strReferences = msgReader.Header.References.Trim().Split(' ');
                        mstrReferences = strReferences[strReferences.Length - 1] + " " + msgReader.Header.Message_Id;
                    }
                    else
                    {
                        mstrReferences = msgReader.Header.Message_Id;
                    }
                    break;

                case AstMessageType.Fw:
                    this.textTo.Text = "";
                    this.textCc.Text = "";
                    this.textBcc.Text = "";

                    if (msgReader.Header.Subject.ToLower().StartsWith("fw:") == false)
                    {
                        this.textSubject.Text = "Fw: " + msgReader.Header.Subject;
                    }
                    else
                    {
                        this.textSubject.Text = msgReader.Header.Subject;
                    }

                    strBuf = "";
                    strBuf = strBuf + CRLF;
                    strBuf = strBuf + "------------------ Original Message Start ------------------" + CRLF;
                    strBuf = strBuf + "Date:    " + msgReader.Header.Date + CRLF;
                    strBuf = strBuf + "From:    " + msgReader.Header.From + CRLF;
                    strBuf = strBuf + "To:      " + msgReader.Header.To + CRLF;
                    if (msgReader.Header.Cc != "")
                    {
                        strBuf = strBuf + "Cc:      " + msgReader.Header.Cc + CRLF;
                    }
                    strBuf = strBuf + "Subject: " + msgReader.Header.Subject + CRLF;
                    strBuf = strBuf + "---------" + CRLF;
                    // Unlike a reply, the forwarded body is inserted unquoted.
                    strBuf = strBuf + msgReader.Body.DisplayText + CRLF;
                    strBuf = strBuf + "------------------- Original Message End -------------------";

                    this.richDisplayText.Text = strBuf;
                    mstrIn_Reply_To = "";
                    mstrReferences = "";
                    break;

            }


            //添付ファイルの設定
            if (this.mMessageType == AstMessageType.Re)
            {
                return;
            }

            if (msgReader.Body.PartMessageReaders != null)
            {
                for (int i = 0; i < msgReader.Body.PartMessageReaders.Length; i++)
                {
                    string part_fileName = msgReader.Body.PartMessageReaders[i].Header.GetHeaderValue(MailCommon.HeaderName.X_Ast_FileName);
                    string part_cacheId = msgReader.Body.PartMessageReaders[i].Header.GetHeaderValue(MailCommon.HeaderName.X_Ast_CacheId);
                    string part_transferEncoding = msgReader.Body.PartMessageReaders[i].Header.GetHeaderValue(MailCommon.HeaderName.X_Ast_Transfer_Encoding);
                    //添付ファイル名とキャッシュIDがある場合添付ファイルを設定する
                    if (part_fileName != "" && part_cacheId != "")
                    {
                        System.Windows.Forms.ListViewItem lvi = new ListViewItem();
                        AstAttachmentsListViewItemTag lvi_tag = new AstAttachmentsListViewItemTag();

                        //パートメッセージをデコードして、ダミーファイルを作成する
                        string fileExt = Path.GetExtension(part_fileName);
                        // An empty placeholder with the attachment's extension is written into the
                        // workspace, so an icon can be fetched for the file type without decoding
                        // the part.
                        string dummyFile = MailCommon.GetWorkSpaceDirPath(mailTableId) + @"\dummy" + fileExt;
                        byte[] dummyByte = null;
                        MailCommon.FileManager.Write(dummyFile, dummyByte);

                        //ダミーファイルからアイコンを取得する
                        imageListAttachments.Images.Add(AstShell.GetIcon(dummyFile));

                        //作られた添付ファイルオブジェクトをリストビューに追加する
                        lvi_tag.FileName = part_fileName;
                        lvi_tag.CacheId = part_cacheId;
                        lvi_tag.TransferEncoding = part_transferEncoding;
                        lvi.Text = part_fileName;
                        lvi.Tag = lvi_tag;
                        // Each item points at the icon just appended, so list items and image
                        // indexes stay in step as long as every added item adds exactly one image.
                        lvi.ImageIndex = imageListAttachments.Images.Count - 1;
                        this.listViewAttachment.Items.Add(lvi);
                    }
                }
            }
        }
        /// <summary>
        /// 添付ファイル欄に追加する
        /// </summary>
        /// <param name="path">添付ファイルとして指定するファイルパス</param>
        public void AddAttachment(string path, string transferEncoding)
        {
            // An empty path adds nothing. Read or icon errors are shown in a warning box, and no
            // list item is added.
            if (path != "")
            {
                System.Windows.Forms.ListViewItem lvi = new ListViewItem();
                AstAttachmentsListViewItemTag lvi_tag = new AstAttachmentsListViewItemTag();

                string fileName = Path.GetFileName(path);


                try
                {
                    string attachmentFileString =
                        AstMailMessageAnalyzeTool.ConvertToBase64String(path);

                    imageListAttachments.Images.Add(AstShell.GetIcon(path));

                    //Cacheidの作成ルール
                    {
                        // The cache id is a hash of the Base64 text, so attaching identical
                        // content twice maps to the same cache file, which is simply rewritten
                        // with the same text.
                        string cacheId = AstMailMessageAnalyzeTool.GetHashString(
                            attachmentFileString, Encoding.ASCII);
                        string cachePath = MailCommon.GetSrcMessagePartCachePath(cacheId, mailTableId);

                        MailCommon.FileManager.Write(cachePath, attachmentFileString, Encoding.ASCII);

                        //作られた添付ファイルオブジェクトをリストビューに追加する
                        lvi_tag.FileName = fileName;
                        lvi_tag.CacheId = cacheId;
                        // The caller's encoding name is stored as is. The content cached here is
                        // always Base64, so OpenSaveAttachments only decodes it correctly when
                        // base64 is passed, as the toolbar handler does.
                        lvi_tag.TransferEncoding = transferEncoding;
                        lvi.Text = lvi_tag.FileName;
                        lvi.Tag = lvi_tag;
                        lvi.ImageIndex = imageListAttachments.Images.Count - 1;
                        this.listViewAttachment.Items.Add(lvi);
                    }

                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message, "ファイル読み込みに失敗しました。",
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }


        }

        /// <summary>
        /// 複数ファイルを指定できるファイル選択画面を表示し、複数ファイルを返すメソッド
        /// </summary>
        /// <param name="title">表示するファイル画面タイトル</param>
        /// <param name="initialDirectory">最初に表示する階層</param>
        /// <returns>選択したファイルを関連付ける文字の配列</returns>
        private string[] GetOpenFileNames(string title, string initialDirectory)
        {
            // Returns null when the dialog is not confirmed. Empty title or directory arguments
            // leave the dialog defaults in place.
            OpenFileDialog fileSelectDiag = new OpenFileDialog();
            string[] fileName = null;

            if (title != "")
            {
                fileSelectDiag.Title = title;
            }

            if (initialDirectory != "")
            {
                fileSelectDiag.InitialDirectory = initialDirectory;
            }
            fileSelectDiag.Filter = "すべてのファイル (*.*)|*.*";

            fileSelectDiag.Multiselect = true;

            DialogResult diagRet = fileSelectDiag.ShowDialog();
            if (diagRet == DialogResult.OK)
            {
                fileName = fileSelectDiag.FileNames;
            }
            fileSelectDiag.Dispose();

            return fileName;
        }
        #endregion

        /// <summary>
        /// Compares each field with the snapshot taken in formMailEdit_Load and falls back to the
        /// attachment flag. Any difference, including whitespace, counts as a change.
        /// </summary>
        private bool IsMessageChanged()
        {
			if (mstrOldTo != this.textTo.Text) {
				return true;
			}
			if (mstrOldCc != this.textCc.Text) {
				return true;
			}
			if (mstrOldBcc != this.textBcc.Text) {
				return true;
			}
			if (mstrOldSubject != this.textSubject.Text) {
				return true;
			}
			if (mstrOldDisplayText != this.richDisplayText.Text) {
				return true;
			}
			return mblnAttachmentsChanged;
		}


		private void ShowAddressBook(int flagNum)
		{
			// A shared address book instance is reused when one exists; otherwise a new one is
			// created and shown here, but this method does not store it back into
			// MailCommon.frmAddressBook.
			formAddressBook addressBook = MailCommon.frmAddressBook;
			if (addressBook == null) {
				addressBook = new formAddressBook();
				addressBook.To = this.textTo.Text;
				addressBook.Cc = this.textCc.Text;
				addressBook.Bcc = this.textBcc.Text;
				// The current To, Cc and Bcc values are copied over and this form is registered as
				// the entry target before the window is shown or activated.
				addressBook.EntryTargetForm = this;
				addressBook.FlagNum = flagNum;
				addressBook.Show();
			}
			else {
				addressBook.To = this.textTo.Text;
				addressBook.Cc = this.textCc.Text;
				addressBook.Bcc = this.textBcc.Text;
				addressBook.EntryTargetForm = this;
				addressBook.FlagNum = flagNum;
				AstFormManager.ActivateAndSetState(addressBook);
			}
		}

        /// <summary>
        /// 添付ファイルを開く又は上書き保存する
        /// </summary>
        /// <param name="open">添付ファイルを開く場合、Trueを設定</param>
        private void OpenSaveAttachments(bool open)
        {
            string strMsg;
            //添付ファイルが選択されている場合
            if (this.listViewAttachment.SelectedItems.Count != 0)
            {
                string srcMessagePath = MailCommon.GetSrcMessagePath(mSrcId, mailTableId);

                // The source file is required only to detect the encoding used for attachments
                // that are neither base64 nor quoted-printable.
                if (File.Exists(srcMessagePath) == false)
                {
                    strMsg = "ソースメッセージが見つかりません。    ";
                    MessageBox.Show(strMsg, "確認", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                //ソースメッセ－ジのエンコードを取得する
                Encoding sourceMessageEncoding = MailCommon.GetMessageEncoding(
                    srcMessagePath);

                if (sourceMessageEncoding == null)
                {
                    sourceMessageEncoding = MailCommon.CurrentEncoding;
                }

                //選大きれているファイルの回数分繰り替えす
                for (int i = 0; i < this.listViewAttachment.SelectedItems.Count; i++)
                {
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                    byte[] bytes = null;


                    AstAttachmentsListViewItemTag lvi_tag =
                        (AstAttachmentsListViewItemTag)
                        this.listViewAttachment.SelectedItems[i].Tag;

                    // The cache is recreated if missing before a part cache path is used.
                    if (MailCommon.GetSrcMessageCacheExists(
                        mSrcId, mailTableId) == false)
                    {

                        MailCommon.CreateCacheMessage(
                            mSrcId, sourceMessageEncoding, mailTableId);
                    }

                    string cachePath = MailCommon.GetSrcMessagePartCachePath(lvi_tag.CacheId, mailTableId);

                    //中身を読み込む
                    switch (lvi_tag.TransferEncoding.ToLower())
                    {
                        case AstTransferEncodingName_L.base64:
                            bytes = Convert.FromBase64String(
                                MailCommon.FileManager.Read(cachePath, Encoding.ASCII));
                            break;
                        case AstTransferEncodingName_L.quoted_printable:
                            AstQuotedPrintable quotedPrintable = new AstQuotedPrintable();
                            bytes = quotedPrintable.DecodeToBytes(
                                 MailCommon.FileManager.Read(cachePath, Encoding.ASCII));
                            break;

                        default:
                            bytes = sourceMessageEncoding.GetBytes(
                                MailCommon.FileManager.Read(cachePath, sourceMessageEncoding));
                            break;
                    }
                    //書き込み先を決める
                    string targetPath = MailCommon.GetWorkSpaceDirPath(mailTableId) + @"\" + Path.GetFileName(lvi_tag.FileName);

                    //書き込む
                    MailCommon.FileManager.Write(targetPath, bytes);

                    if (open)
                    {
                        // Launch failures, for example when no program is associated with the
                        // extension, are ignored; the decoded file still remains in the workspace.
                        try
                        {
                            System.Diagnostics.Process.Start(targetPath);
                        }
                        catch
                        {
                        }
                    }
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                }
            }
            else
            {
                strMsg = "ファイルが選択されていません。    ";
                MessageBox.Show(strMsg, "確認", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }
		#endregion method

		#endregion

        #region イベント処理
        private void listViewAttachment_DoubleClick(object sender, System.EventArgs e)
        {
            // The only caller shown passes true, so double-clicking decodes each selected
            // attachment and opens it.
            this.OpenSaveAttachments(true);
        }


        private void richDisplayText_LinkClicked(object sender, System.Windows.Forms.LinkClickedEventArgs e)
        {
            // The link text is passed straight to the shell, which opens it with whatever handler
            // is registered for it.
            System.Diagnostics.Process.Start(e.LinkText);
        }

        private void toolStrip_Send_Click(object sender, EventArgs e)
        {
            String strMsg;

            //送信する場合、宛先がない場合エラーメッセージを表示する
            if (textTo.Text == "")
            {
                strMsg = "宛先が入力されていません。　　";
                MessageBox.Show(strMsg, "確認", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                textTo.Focus();
                return;
            }

            //送信する場合、件名がない場合エラーメッセージを表示する
            if (textSubject.Text == "")
            {
                strMsg = "件名が入力されていません。　　";
                MessageBox.Show(strMsg, "確認", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                textSubject.Focus();
                return;
            }

            //メールアドレス正規表現
            string regMailAddress = "[\\w.-]+@([\\w.-]+\\.)+\\w+";
            Regex mailchk = new Regex(regMailAddress);

            //送信する場合、宛先がメール形式でない場合エラーメッセージを表示する
            if (textTo.Text.Length > 0)
            {
                MatchCollection matchesTo = mailchk.Matches(textTo.Text);
                if (matchesTo.Count <= 0)
                {
                    strMsg = "Toが不正です。正しいメールアドレスを設定してください。";
                    MessageBox.Show(strMsg, "確認", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    textTo.Focus();
                    return;
                }
            }

            //送信する場合、Ccがメール形式でない場合エラーメッセージを表示する
            if (textCc.Text.Length > 0)
            {
                MatchCollection matchesCc = mailchk.Matches(textCc.Text);
                if (matchesCc.Count <= 0)
                {
                    strMsg = "Ccが不正です。正しいメールアドレスを設定してください。";
                    MessageBox.Show(strMsg, "確認", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    textCc.Focus();
                    return;
                }
            }

            //送信する場合、Bccがメール形式でない場合エラーメッセージを表示する
            if (textBcc.Text.Length > 0)
            {
                MatchCollection matchesBcc = mailchk.Matches(textBcc.Text);
                if (matchesBcc.Count <= 0)
                {
                    strMsg = "Bccが不正です。正しいメールアドレスを設定してください。";
                    MessageBox.Show(strMsg, "確認", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    textBcc.Focus();
                    return;
                }
            }


            // The node is chosen here; Close then runs FormClosing, which sees the flag, skips the
            // prompt and writes the message under this node.
            mNodeId = sendNodeId;
            mblnSaveButtonPushed = true;
            this.Close();
        }

        private void toolStrip_Temp_Click(object sender, EventArgs e)
        {
            // Saves without any address or subject validation, under sendWaitNodeId.
            mNodeId = sendWaitNodeId;
            mblnSaveButtonPushed = true;
            this.Close();
        }

        private void toolStrip_Attach_Click(object sender, EventArgs e)
        {
            String[] fileNames = GetOpenFileNames("添付するファイル", "");

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            if (fileNames != null)
            {
                // The changed flag is set for every file the dialog returned, including files that
                // AddAttachment fails to read.
                for (int i = 0; i < fileNames.Length; i++)
                {
                    AddAttachment(fileNames[i], AstTransferEncodingName_L.base64);
                    mblnAttachmentsChanged = true;
                }
            }
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        #endregion

    }
}
