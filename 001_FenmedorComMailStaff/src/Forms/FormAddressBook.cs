/*
 * Shows the address table as a list view sorted by name then mail. The user can add, edit and
 * delete entries through a dialog, and the table is saved after each change. The user can also
 * copy selected entries into To, Cc and Bcc list boxes. Callers can set EntryTargetForm, FlagNum
 * and the To/Cc/Bcc strings, and the mail-input button writes the three lists back to that target
 * form as comma-separated text and closes. When no live target form is set, activation hides the
 * recipient controls and disables the toolbar, leaving a plain address list. The shared
 * MailCommon.frmAddressBook points at this form from Load until closing or disposal.
 */
using System;
using System.Windows.Forms;
using System.Net.Mail;
using Fenmedor.Com.MailStaff.Util;
using Fenmedor.Com.MailStaff.Util.Ast;

namespace Fenmedor.Com.MailStaff.Forms
{
	/// <summary>
	/// formAddressBook の概要の説明です。
	/// </summary>
	public class formAddressBook : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ImageList imageListToolBar;
		private System.Windows.Forms.Label labelLine;
		private System.Windows.Forms.ListView listViewAddress;
		private System.Windows.Forms.ListBox listBoxTo;
		private System.Windows.Forms.ListBox listBoxCc;
		private System.Windows.Forms.ListBox listBoxBcc;
		private System.Windows.Forms.Button buttonTo;
		private System.Windows.Forms.Button buttonCc;
		private System.Windows.Forms.Button buttonBcc;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton radioStyle1;
		private System.Windows.Forms.RadioButton radioStyle2;
		private System.Windows.Forms.RadioButton radioTo;
		private System.Windows.Forms.RadioButton radioCc;
		private System.Windows.Forms.RadioButton radioBcc;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton toolStripButtonMod;
		private System.Windows.Forms.ToolStripButton toolStripButtonDelete;
		private System.Windows.Forms.ToolStripButton toolStripButtonNew;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Created in Load; its table (_dtAddress) and the view mDV over it receive every add, edit
		/// and delete, and saveTableData is called after each change.
		/// </summary>
		private Fenmedor.Com.MailStaff.Util.MstaDBAddress _dbAddress;
		private System.Data.DataTable _dtAddress;

		public formAddressBook()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Cleared here as well as in FormClosing, so the shared reference is also dropped on
			// the mail-input path, which calls Close and then Dispose.
			MailCommon.frmAddressBook = null;
			if( disposing )
			{
				if(components != null)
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(formAddressBook));
			this.listViewAddress = new System.Windows.Forms.ListView();
			this.listBoxTo = new System.Windows.Forms.ListBox();
			this.listBoxCc = new System.Windows.Forms.ListBox();
			this.listBoxBcc = new System.Windows.Forms.ListBox();
			this.buttonTo = new System.Windows.Forms.Button();
			this.buttonCc = new System.Windows.Forms.Button();
			this.buttonBcc = new System.Windows.Forms.Button();
			this.imageListToolBar = new System.Windows.Forms.ImageList(this.components);
			this.labelLine = new System.Windows.Forms.Label();
			this.radioStyle1 = new System.Windows.Forms.RadioButton();
			this.radioStyle2 = new System.Windows.Forms.RadioButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.radioTo = new System.Windows.Forms.RadioButton();
			this.radioCc = new System.Windows.Forms.RadioButton();
			this.radioBcc = new System.Windows.Forms.RadioButton();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			System.Windows.Forms.ToolStripButton toolStripButtonMailInput = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonNew = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonMod = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonDelete = new System.Windows.Forms.ToolStripButton();
			this.groupBox1.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStripButtonMailInput
			// 
			toolStripButtonMailInput.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonMailInput.Image")));
			toolStripButtonMailInput.ImageTransparentColor = System.Drawing.Color.Magenta;
			toolStripButtonMailInput.Name = "toolStripButtonMailInput";
			toolStripButtonMailInput.Size = new System.Drawing.Size(86, 22);
			toolStripButtonMailInput.Text = "メールに入力";
			toolStripButtonMailInput.Click += new System.EventHandler(this.toolStripButtonMailInput_Click);
			// 
			// listViewAddress
			// 
			this.listViewAddress.Font = new System.Drawing.Font("MS UI Gothic", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.listViewAddress.FullRowSelect = true;
			this.listViewAddress.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this.listViewAddress.HideSelection = false;
			this.listViewAddress.Location = new System.Drawing.Point(12, 38);
			this.listViewAddress.Name = "listViewAddress";
			this.listViewAddress.Size = new System.Drawing.Size(231, 372);
			this.listViewAddress.TabIndex = 2;
			this.listViewAddress.UseCompatibleStateImageBehavior = false;
			this.listViewAddress.View = System.Windows.Forms.View.Details;
			this.listViewAddress.DoubleClick += new System.EventHandler(this.listViewAddress_DoubleClick);
			this.listViewAddress.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listViewAddress_KeyDown);
			// 
			// listBoxTo
			// 
			this.listBoxTo.ItemHeight = 12;
			this.listBoxTo.Location = new System.Drawing.Point(350, 88);
			this.listBoxTo.Name = "listBoxTo";
			this.listBoxTo.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.listBoxTo.Size = new System.Drawing.Size(259, 100);
			this.listBoxTo.TabIndex = 10;
			this.listBoxTo.Leave += new System.EventHandler(this.listBoxTo_Leave);
			this.listBoxTo.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBoxTo_KeyDown);
			// 
			// listBoxCc
			// 
			this.listBoxCc.ItemHeight = 12;
			this.listBoxCc.Location = new System.Drawing.Point(350, 194);
			this.listBoxCc.Name = "listBoxCc";
			this.listBoxCc.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.listBoxCc.Size = new System.Drawing.Size(259, 100);
			this.listBoxCc.TabIndex = 11;
			this.listBoxCc.Leave += new System.EventHandler(this.listBoxCc_Leave);
			this.listBoxCc.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBoxCc_KeyDown);
			// 
			// listBoxBcc
			// 
			this.listBoxBcc.ItemHeight = 12;
			this.listBoxBcc.Location = new System.Drawing.Point(350, 300);
			this.listBoxBcc.Name = "listBoxBcc";
			this.listBoxBcc.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.listBoxBcc.Size = new System.Drawing.Size(259, 100);
			this.listBoxBcc.TabIndex = 12;
			this.listBoxBcc.SelectedIndexChanged += new System.EventHandler(this.listBoxBcc_SelectedIndexChanged);
			this.listBoxBcc.Leave += new System.EventHandler(this.listBoxBcc_Leave);
			this.listBoxBcc.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listBoxBcc_KeyDown);
			// 
			// buttonTo
			// 
			this.buttonTo.Location = new System.Drawing.Point(274, 116);
			this.buttonTo.Name = "buttonTo";
			this.buttonTo.Size = new System.Drawing.Size(70, 23);
			this.buttonTo.TabIndex = 6;
			this.buttonTo.Text = "宛先 >>";
			this.buttonTo.Click += new System.EventHandler(this.buttonTo_Click);
			// 
			// buttonCc
			// 
			this.buttonCc.Location = new System.Drawing.Point(274, 214);
			this.buttonCc.Name = "buttonCc";
			this.buttonCc.Size = new System.Drawing.Size(70, 23);
			this.buttonCc.TabIndex = 7;
			this.buttonCc.Text = "Cc >>";
			this.buttonCc.Click += new System.EventHandler(this.buttonCc_Click);
			// 
			// buttonBcc
			// 
			this.buttonBcc.Location = new System.Drawing.Point(274, 319);
			this.buttonBcc.Name = "buttonBcc";
			this.buttonBcc.Size = new System.Drawing.Size(70, 23);
			this.buttonBcc.TabIndex = 8;
			this.buttonBcc.Text = "Bcc >>";
			this.buttonBcc.Click += new System.EventHandler(this.buttonBcc_Click);
			// 
			// imageListToolBar
			// 
			this.imageListToolBar.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListToolBar.ImageStream")));
			this.imageListToolBar.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListToolBar.Images.SetKeyName(0, "EnvelopeHS.ico");
			this.imageListToolBar.Images.SetKeyName(1, "空白.ico");
			this.imageListToolBar.Images.SetKeyName(2, "NewReportHS.ico");
			this.imageListToolBar.Images.SetKeyName(3, "DeleteHS.ico");
			// 
			// labelLine
			// 
			this.labelLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelLine.Location = new System.Drawing.Point(0, 23);
			this.labelLine.Name = "labelLine";
			this.labelLine.Size = new System.Drawing.Size(629, 2);
			this.labelLine.TabIndex = 1;
			// 
			// radioStyle1
			// 
			this.radioStyle1.Checked = true;
			this.radioStyle1.Location = new System.Drawing.Point(15, 17);
			this.radioStyle1.Name = "radioStyle1";
			this.radioStyle1.Size = new System.Drawing.Size(160, 19);
			this.radioStyle1.TabIndex = 0;
			this.radioStyle1.TabStop = true;
			this.radioStyle1.Text = "Name <user@host.domain>";
			// 
			// radioStyle2
			// 
			this.radioStyle2.Location = new System.Drawing.Point(180, 17);
			this.radioStyle2.Name = "radioStyle2";
			this.radioStyle2.Size = new System.Drawing.Size(115, 19);
			this.radioStyle2.TabIndex = 1;
			this.radioStyle2.Text = "user@host.domain";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					this.radioStyle2,
																					this.radioStyle1});
			this.groupBox1.Location = new System.Drawing.Point(299, 37);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(310, 45);
			this.groupBox1.TabIndex = 9;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "入力形式";
			// 
			// radioTo
			// 
			this.radioTo.Checked = true;
			this.radioTo.Location = new System.Drawing.Point(255, 116);
			this.radioTo.Name = "radioTo";
			this.radioTo.Size = new System.Drawing.Size(38, 23);
			this.radioTo.TabIndex = 3;
			this.radioTo.TabStop = true;
			// 
			// radioCc
			// 
			this.radioCc.Location = new System.Drawing.Point(255, 214);
			this.radioCc.Name = "radioCc";
			this.radioCc.Size = new System.Drawing.Size(38, 23);
			this.radioCc.TabIndex = 4;
			// 
			// radioBcc
			// 
			this.radioBcc.Location = new System.Drawing.Point(255, 319);
			this.radioBcc.Name = "radioBcc";
			this.radioBcc.Size = new System.Drawing.Size(38, 23);
			this.radioBcc.TabIndex = 5;
			// 
			// toolStrip1
			// 
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
																						toolStripButtonMailInput,
																						this.toolStripSeparator1,
																						this.toolStripButtonNew,
																						this.toolStripButtonMod,
																						this.toolStripButtonDelete});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(621, 25);
			this.toolStrip1.TabIndex = 13;
			this.toolStrip1.Text = "toolStrip1";
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
			// 
			// toolStripButtonNew
			// 
			this.toolStripButtonNew.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonNew.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonNew.Image")));
			this.toolStripButtonNew.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonNew.Name = "toolStripButtonNew";
			this.toolStripButtonNew.Size = new System.Drawing.Size(23, 22);
			this.toolStripButtonNew.Text = "追加";
			this.toolStripButtonNew.Click += new System.EventHandler(this.toolStripButtonNew_Click);
			// 
			// toolStripButtonMod
			// 
			this.toolStripButtonMod.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonMod.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonMod.Image")));
			this.toolStripButtonMod.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonMod.Name = "toolStripButtonMod";
			this.toolStripButtonMod.Size = new System.Drawing.Size(23, 22);
			this.toolStripButtonMod.Text = "編集";
			this.toolStripButtonMod.Click += new System.EventHandler(this.toolStripButtonMod_Click);
			// 
			// toolStripButtonDelete
			// 
			this.toolStripButtonDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.toolStripButtonDelete.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonDelete.Image")));
			this.toolStripButtonDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonDelete.Name = "toolStripButtonDelete";
			this.toolStripButtonDelete.Size = new System.Drawing.Size(23, 22);
			this.toolStripButtonDelete.Text = "削除";
			this.toolStripButtonDelete.Click += new System.EventHandler(this.toolStripButtonDelete_Click);
			// 
			// formAddressBook
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(621, 422);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.buttonTo,
																		  this.toolStrip1,
																		  this.radioTo,
																		  this.groupBox1,
																		  this.labelLine,
																		  this.listBoxBcc,
																		  this.listBoxCc,
																		  this.listBoxTo,
																		  this.listViewAddress,
																		  this.buttonCc,
																		  this.buttonBcc,
																		  this.radioCc,
																		  this.radioBcc});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.Name = "formAddressBook";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "アドレス帳";
			this.Load += new System.EventHandler(this.formDlgAddress_Load);
			this.Activated += new System.EventHandler(this.formAddressBook_Enter);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.formAddressBook_FormClosing);
			this.groupBox1.ResumeLayout(false);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		// =============================================
		// プロパティ
		// =============================================
		private formMailEdit mfrmEntryTarget;
		/// <summary>
		/// Write-only. The target receives the recipient text in mode 0, and whether it is set and
		/// not disposed decides if activation collapses the form.
		/// </summary>
		public formMailEdit EntryTargetForm
		{
			set
			{
				this.mfrmEntryTarget = value;
			}
		}

		/// <summary>
		/// 1 checks To, 2 Cc, 3 Bcc, and any other value falls back to To; the checked radio
		/// decides which list a double-click in the address list fills.
		/// </summary>
		public int FlagNum
		{
			set
			{
				switch (value)
				{
					case 1:
						this.radioTo.Checked = true;
						break;
					case 2:
						this.radioCc.Checked = true;
						break;
					case 3:
						this.radioBcc.Checked = true;
						break;
					default:
						this.radioTo.Checked = true;
						break;
				}
			}
		}

		/// <summary>
		/// The getter joins the list items with ", ", and the setter clears the list before parsing
		/// the text, so assigning replaces the entries rather than appending to them.
		/// </summary>
		public string To
		{
			get	{ return (this.GetAddressesText(this.listBoxTo)); }
			set
			{
				this.listBoxTo.Items.Clear();
				this.AddListBoxItemsFromSrcText(value, this.listBoxTo);
			}
		}

		public string Cc
		{
			get	{ return (this.GetAddressesText(this.listBoxCc)); }
			set
			{
				this.listBoxCc.Items.Clear();
				this.AddListBoxItemsFromSrcText(value, this.listBoxCc);
			}
		}

		public string Bcc
		{
			get	{ return (this.GetAddressesText(this.listBoxBcc)); }
			set
			{
				this.listBoxBcc.Items.Clear();
				this.AddListBoxItemsFromSrcText(value, this.listBoxBcc);
			}
		}

		/// <summary>
		/// Default view of the address table, sorted in Load; SetupListViewValue lists rows in this
		/// order and toolBar_Click reaches the underlying table through it.
		/// </summary>
		System.Data.DataView mDV;

		// =============================================
		// フォーム処理
		// =============================================
		private void formDlgAddress_Load(object sender, System.EventArgs e)
		{
			// アドレス帳情報の読込み
			_dbAddress = new MstaDBAddress();
			_dbAddress.readTableData();
			_dtAddress = _dbAddress.getDataTable();

			MailCommon.frmAddressBook = this;

			// New rows get empty strings rather than DBNull for name and mail when those columns
			// are not set.
			_dtAddress.Columns["adr_name"].DefaultValue = "";
			_dtAddress.Columns["adr_mail"].DefaultValue = "";
			this.mDV = _dtAddress.DefaultView;
			mDV.Sort = "adr_name, adr_mail";

			// ListViewのカラムセット
			listViewAddress.Columns.Add("ID", 0, HorizontalAlignment.Left);
			// The zero-width ID column added just before keeps the row's adr_id text out of sight;
			// edit and delete parse it back into a Guid to find the row.
			listViewAddress.Columns.Add("名前", 100, HorizontalAlignment.Left);
			listViewAddress.Columns.Add("メールアドレス", 100, HorizontalAlignment.Left);

			// ListViewにデータを設定
			SetupListViewValue();

			// フォームの状態を復元する
			MstaFormSetting.getForm(this);
			MstaFormSetting.getListView(this.Name, "", listViewAddress);
		}

		private void formAddressBook_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			// フォーム画面情報を退避
			MstaFormSetting.setForm(this);
			MstaFormSetting.setListView(this.Name, "", listViewAddress);
			// Writes the form and list view state that setForm and setListView just stored.
			MstaFormSetting.saveFile();

			MailCommon.frmAddressBook = null;
		}

		private void formAddressBook_Enter(object sender, System.EventArgs e)
		{
			// Runs on every Activated event. With a live target edit form it returns at once and
			// the full layout stays; otherwise the toolbar is disabled and the recipient side is
			// hidden.
			if ((this.mfrmEntryTarget != null) && (!this.mfrmEntryTarget.IsDisposed))
				return;
			toolStrip1.Enabled = false;

			this.buttonBcc.Visible = false;
			this.buttonCc.Visible = false;
			this.buttonTo.Visible = false;
			this.listBoxTo.Visible = false;
			this.listBoxBcc.Visible = false;
			this.listBoxCc.Visible = false;
			this.radioBcc.Visible = this.radioCc.Visible = this.radioTo.Visible = false;
			// Width 345 keeps only the address list, which ends at x 243, while the radios and
			// buttons start at x 255.
			this.ClientSize = new System.Drawing.Size(345, 500);
		}

		private void toolStripButtonMailInput_Click(object sender, System.EventArgs e)
		{
			toolBar_Click(0);
		}
	  
		private void toolStripButtonNew_Click(object sender, System.EventArgs e)
		{
			toolBar_Click(2);
		}

		private void toolStripButtonMod_Click(object sender, System.EventArgs e)
		{
			toolBar_Click(4);
		}

		private void toolStripButtonDelete_Click(object sender, System.EventArgs e)
		{
			toolBar_Click(3);
		}

		/// <summary>
		/// Mode 0 is mail input, 2 new, 4 edit and 3 delete, matching the toolbar handlers and the
		/// Delete key. An edit dialog is created on every call and disposed at the end, even in
		/// modes that do not show it.
		/// </summary>
		private void toolBar_Click(int mode)
		{
			formDlgAddressEdit frmDlgAdrEdit = new formDlgAddressEdit();
			DialogResult result;
			System.Data.DataRow dr;
			Guid selecedID;

			switch (mode)
			{
				case 0:
				{
					// If the target is gone, nothing is written back, but the form still closes
					// below.
					if (mfrmEntryTarget != null && !mfrmEntryTarget.IsDisposed)
					{
						AstFormManager.ActivateAndSetState(mfrmEntryTarget);
						mfrmEntryTarget.To   = this.GetAddressesText(this.listBoxTo);
						mfrmEntryTarget.Cc   = this.GetAddressesText(this.listBoxCc);
						mfrmEntryTarget.Bcc = this.GetAddressesText(this.listBoxBcc);
					}
					mfrmEntryTarget = null;
					
					this.Close(); this.Dispose();

					break;
				}
				
				// 新規追加
				case 2:
				{
					result = frmDlgAdrEdit.ShowDialog();
					if (result == DialogResult.OK)
					{
						// The new Guid becomes adr_id; it is later shown in the hidden ID column
						// and used with Rows.Find, which searches the table's primary key.
						Guid guid = Guid.NewGuid();

						dr = mDV.Table.NewRow();
						dr["adr_id"] = guid;
						dr["adr_name"] = frmDlgAdrEdit.Fn;
						dr["adr_mail"] = frmDlgAdrEdit.Email;

						dr.EndEdit();

						mDV.Table.Rows.Add(dr);

						// テーブルデータを保存
						_dbAddress.saveTableData();

						SetupListViewValue();
					}
					break;
				}
					
				// 編集
				case 4:
				{
					if (listViewAddress.SelectedItems.Count > 0)
					{
						// Only the first selected item is edited when several are selected.
						selecedID = new Guid(listViewAddress.SelectedItems[0].SubItems[0].Text);

						dr = mDV.Table.Rows.Find(selecedID);
						frmDlgAdrEdit.Fn = dr["adr_name"].ToString();
						frmDlgAdrEdit.Email = dr["adr_mail"].ToString();

						result = frmDlgAdrEdit.ShowDialog();
						if (result == DialogResult.OK)
						{
							dr["adr_name"] = frmDlgAdrEdit.Fn;
							dr["adr_mail"] = frmDlgAdrEdit.Email;
							dr.EndEdit();

							// テーブルデータを保存
							_dbAddress.saveTableData();

							SetupListViewValue();
						}
					}
					break;
				}
					
				// 削除
				case 3:
				{
					string delQuestion;

					if (listViewAddress.SelectedItems.Count > 0)
					{
						delQuestion = "削除してもいいですか?    ";
						if (MessageBox.Show(delQuestion, "確認", MessageBoxButtons.YesNo,
											MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button2)
							== DialogResult.Yes)
						{
							// Rows are only marked deleted inside the loop, and the list view is
							// not rebuilt until after saving, so SelectedItems stays the same
							// while the loop indexes it.
							for (int i = 0; i < listViewAddress.SelectedItems.Count; i++)
							{
								selecedID = new Guid(listViewAddress.SelectedItems[i].SubItems[0].Text);

							    dr = mDV.Table.Rows.Find(selecedID);
								dr.Delete();
							}

							// テーブルデータを保存
							_dbAddress.saveTableData();

							// The rebuilt list leaves out deleted rows, because a DataView shows
							// current rows by default.
							SetupListViewValue();
						}
					}
					break;
				}
			}
			frmDlgAdrEdit.Dispose();
		}

		/// <summary>
		/// Copies the selection into the list whose radio is checked; null arguments are passed
		/// because the button handlers ignore them.
		/// </summary>
		private void listViewAddress_DoubleClick(object sender, System.EventArgs e)
		{
			if (radioTo.Checked)
			{
				this.buttonTo_Click(null, null);
			}
			else if (this.radioCc.Checked)
			{
				this.buttonCc_Click(null, null);
			}
			else
			{
				this.buttonBcc_Click(null, null);
			}
		}

		private void listViewAddress_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Same path as the toolbar delete button, including the confirmation prompt.
			if (e.KeyCode == Keys.Delete)
			{
				toolBar_Click(3);
			}
		}

		private void buttonTo_Click(object sender, System.EventArgs e)
		{ this.AddListBoxItems(this.listBoxTo); }

		private void buttonCc_Click(object sender, System.EventArgs e)
		{ this.AddListBoxItems(this.listBoxCc); }

		private void buttonBcc_Click(object sender, System.EventArgs e)
		{ this.AddListBoxItems(this.listBoxBcc); }

		private void listBoxTo_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				this.DeleteListBoxSelectedItems(this.listBoxTo);
			}			
		}

		private void listBoxCc_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				this.DeleteListBoxSelectedItems(this.listBoxCc);
			}			
		}

		private void listBoxBcc_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				this.DeleteListBoxSelectedItems(this.listBoxBcc);
			}			
		}

		/// <summary>
		/// Clearing the selection on leave means a later Delete press in this list only removes
		/// items chosen after focus returns.
		/// </summary>
		private void listBoxTo_Leave(object sender, System.EventArgs e)
		{ this.listBoxTo.SelectedItem = null; }

		private void listBoxCc_Leave(object sender, System.EventArgs e)
		{ this.listBoxCc.SelectedItem = null; }

		private void listBoxBcc_Leave(object sender, System.EventArgs e)
		{ this.listBoxBcc.SelectedItem = null; }

		// ----- ここから下は内部関数 -----

		/// <summary>
		/// ListViewにデータを表示する
		/// </summary>
		private void SetupListViewValue()
		{
			// BeginUpdate and EndUpdate hold off redrawing while the list is cleared and refilled
			// from mDV.
			listViewAddress.BeginUpdate();
			listViewAddress.Items.Clear();


			for (int i = 0; i < mDV.Count; i++)
			{
				string[] item = new string[3];
				item[0] = mDV[i]["adr_id"].ToString();
				item[1] = mDV[i]["adr_name"].ToString();
				item[2] = mDV[i]["adr_mail"].ToString();

				ListViewItem li = new ListViewItem(item);

				listViewAddress.Items.Add(li);
			}

			listViewAddress.EndUpdate();
		}

		private void AddListBoxItemsFromSrcText(string srcText, System.Windows.Forms.ListBox target)
		{
			// A null result adds nothing. Items are appended, so the property setters clear the
			// list before calling this.
			string[] addresses = AstMailMessageAnalyzeTool.ConvertToAddressCommentArray(srcText);

			if (addresses != null)
			{
				for (int i = 0; i < addresses.Length; i++)
				{
					target.Items.Add(addresses[i]);
				}
			}
		}

		private void AddListBoxItems(System.Windows.Forms.ListBox target)
		{
			// 選択された数だけデータ追加処理
			for (int i = 0; i < listViewAddress.SelectedItems.Count; i++)
			{
				// リストにアドレスを入れるフォーマット
				string name = listViewAddress.SelectedItems[i].SubItems[1].Text;
				string mail = listViewAddress.SelectedItems[i].SubItems[2].Text;
				string item;

				// radioの値で入れるアドレスを決定 -> 先にStyle1, 2で外側を調整
				if (radioStyle1.Checked)
				{
					if (name != "")
					{
						name = "\"" + name + "\"";
						mail = "<" + mail + ">";

						item = name + " " + mail;
					}
					else
					{
						item = mail;
					}
				}
				else
				{
					item = mail;
				}

				// 同じ値チェック
				bool bFound = false;
				// Exact string match only, so the same address can appear once in each style.
				// Entries added earlier in this loop are already in target.Items, so repeats
				// within one selection are skipped too.
				foreach (string nameTmp in target.Items)
				{
					if (nameTmp == item)
						bFound = true;
				}

				// データ追加
				if (!bFound)
					target.Items.Add(item);
			}
		}

		private void DeleteListBoxSelectedItems(ListBox target)
		{
			// The count is taken once, and each pass removes whatever is currently the first
			// selected item. For items A,B,C,D with B and C selected, index 1 is kept, A and D
			// remain, and D is selected. For A,B,C with C selected, index 2 is past the end, so B
			// is selected. If every item is removed, Count-1 is -1, which leaves no selection.
			int nSelectedIndexCount = target.SelectedItems.Count;

			if (nSelectedIndexCount <= 0)
			{
				return;
			}

			int nSelectedIndex = target.SelectedIndices[0];

			for (int i = 0; i < nSelectedIndexCount; i++)
			{
				target.Items.Remove(target.SelectedItems[0]);
			}

			if (nSelectedIndex < target.Items.Count)
			{
				target.SelectedIndex = nSelectedIndex;
			}
			else
			{
				target.SelectedIndex = target.Items.Count - 1;
			}
		}

		/// <summary>
		/// Items "a@x" and "b@y" build "a@x, b@y, ", and the trim gives "a@x, b@y"; an empty list
		/// gives "". The trim also strips any spaces or commas at the very start of the first item
		/// or the end of the last.
		/// </summary>
		private string GetAddressesText(ListBox srcListBox)
		{
			string tmp = "";
			for (int i = 0; i < srcListBox.Items.Count; i++)
			{
				tmp += srcListBox.Items[i].ToString() + ", ";
			}

			char[] trimChars = { ' ', ',' };
			tmp = tmp.Trim(trimChars);

			return tmp;
		}

		private void listBoxBcc_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		
		}
	}
}
