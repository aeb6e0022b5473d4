namespace Fenmedor.Com.MailStaff.Forms
{
    partial class JobRSettingForm
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JobRSettingForm));
            this.tbxJobName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPageBasic = new System.Windows.Forms.TabPage();
            this.label20 = new System.Windows.Forms.Label();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.labelRecvMailDeleteDays = new System.Windows.Forms.Label();
            this.numRecvMailDeleteDays = new System.Windows.Forms.NumericUpDown();
            this.rdoRecvMailDelete = new System.Windows.Forms.RadioButton();
            this.rdoRecvMailNonDelete = new System.Windows.Forms.RadioButton();
            this.cbxAlertMode = new System.Windows.Forms.ComboBox();
            this.cbxRecvAuto = new System.Windows.Forms.CheckBox();
            this.chkbxOneTime = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnTimeDel = new System.Windows.Forms.Button();
            this.btnTimeAdd = new System.Windows.Forms.Button();
            this.rdoAutoTime = new System.Windows.Forms.RadioButton();
            this.rdoAutoInterval = new System.Windows.Forms.RadioButton();
            this.lbxTimeList = new System.Windows.Forms.ListBox();
            this.lblIntervalMin = new System.Windows.Forms.Label();
            this.tbxIntervalMin = new System.Windows.Forms.TextBox();
            this.lblMFmtName = new System.Windows.Forms.Label();
            this.cbxActionMode = new System.Windows.Forms.ComboBox();
            this.label16 = new System.Windows.Forms.Label();
            this.label14 = new System.Windows.Forms.Label();
            this.lblMailAccName = new System.Windows.Forms.Label();
            this.lblTableName = new System.Windows.Forms.Label();
            this.cbxStatus = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.tabPageFillter = new System.Windows.Forms.TabPage();
            this.label12 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.btnFillterMod = new System.Windows.Forms.Button();
            this.label11 = new System.Windows.Forms.Label();
            this.btnFillterDelete = new System.Windows.Forms.Button();
            this.btnFillterAdd = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.btnCondStrEdit = new System.Windows.Forms.Button();
            this.tbxCondString = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.cbxCondition = new System.Windows.Forms.ComboBox();
            this.cbxTargetColumn = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.lstvCondition = new System.Windows.Forms.ListView();
            this.column = new System.Windows.Forms.ColumnHeader();
            this.str = new System.Windows.Forms.ColumnHeader();
            this.condition = new System.Windows.Forms.ColumnHeader();
            this.cbxFillterType = new System.Windows.Forms.ComboBox();
            this.tabPageAct = new System.Windows.Forms.TabPage();
            this.dataGridViewKeyColumns = new System.Windows.Forms.DataGridView();
            this.KCC_Check = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.KCC_ClmName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.KCC_ClmID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.KCC_Cond = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.KCC_FixVal = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblTableName2 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.groupBoxUpdateType = new System.Windows.Forms.GroupBox();
            this.rdoUpdateTypeFirst = new System.Windows.Forms.RadioButton();
            this.rdoUpdateTypeOne = new System.Windows.Forms.RadioButton();
            this.label18 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.rdoDousaInsUpdate = new System.Windows.Forms.RadioButton();
            this.chkInserKeyCheck = new System.Windows.Forms.CheckBox();
            this.rdoDousaUpdate = new System.Windows.Forms.RadioButton();
            this.rdoDousaInsert = new System.Windows.Forms.RadioButton();
            this.labelUpdateKey = new System.Windows.Forms.Label();
            this.tabPageDataConv = new System.Windows.Forms.TabPage();
            this.btnDataValueClear = new System.Windows.Forms.Button();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.lblMFmtName2 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.lblTableName3 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.tabMailMod = new System.Windows.Forms.TabPage();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.radioMailOpenFailUpdateClose = new System.Windows.Forms.RadioButton();
            this.radioMailOpenFailUpdateOpen = new System.Windows.Forms.RadioButton();
            this.groupBox6 = new System.Windows.Forms.GroupBox();
            this.panelFlagFailValue = new System.Windows.Forms.Panel();
            this.lLabelFlagFail = new System.Windows.Forms.LinkLabel();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.radioFlagFailUpdate = new System.Windows.Forms.RadioButton();
            this.radioFlagFailNoUpdate = new System.Windows.Forms.RadioButton();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.groupBoxMailFlag = new System.Windows.Forms.GroupBox();
            this.panelFlagValue = new System.Windows.Forms.Panel();
            this.lLabelFlag = new System.Windows.Forms.LinkLabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.radioFlagUpdate = new System.Windows.Forms.RadioButton();
            this.radioFlagNoUpdate = new System.Windows.Forms.RadioButton();
            this.groupBoxMailOpenUpdate = new System.Windows.Forms.GroupBox();
            this.radioMailOpenUpdateClose = new System.Windows.Forms.RadioButton();
            this.radioMailOpenUpdateOpen = new System.Windows.Forms.RadioButton();
            this.label10 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.bindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            this.contextMenuStrip_Flag = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStrip_FlagFail = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
            this.btnDelete = new System.Windows.Forms.Button();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tabControl1.SuspendLayout();
            this.tabPageBasic.SuspendLayout();
            this.groupBox8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numRecvMailDeleteDays)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.tabPageFillter.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tabPageAct.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewKeyColumns)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.groupBoxUpdateType.SuspendLayout();
            this.tabPageDataConv.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.tabMailMod.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.groupBox6.SuspendLayout();
            this.panelFlagFailValue.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.groupBox4.SuspendLayout();
            this.groupBoxMailFlag.SuspendLayout();
            this.panelFlagValue.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.groupBoxMailOpenUpdate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
            this.contextMenuStrip_Flag.SuspendLayout();
            this.contextMenuStrip_FlagFail.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbxJobName
            // 
            this.tbxJobName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbxJobName.Location = new System.Drawing.Point(96, 8);
            this.tbxJobName.Name = "tbxJobName";
            this.tbxJobName.Size = new System.Drawing.Size(387, 19);
            this.tbxJobName.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(88, 16);
            this.label1.TabIndex = 1;
            this.label1.Text = "受信ジョブ名称";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tabControl1
            // 
            this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl1.Controls.Add(this.tabPageBasic);
            this.tabControl1.Controls.Add(this.tabPageFillter);
            this.tabControl1.Controls.Add(this.tabPageAct);
            this.tabControl1.Controls.Add(this.tabPageDataConv);
            this.tabControl1.Controls.Add(this.tabMailMod);
            this.tabControl1.Location = new System.Drawing.Point(8, 32);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(523, 458);
            this.tabControl1.TabIndex = 2;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            this.tabControl1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tabControl1_KeyDown);
            // 
            // tabPageBasic
            // 
            this.tabPageBasic.Controls.Add(this.label20);
            this.tabPageBasic.Controls.Add(this.groupBox8);
            this.tabPageBasic.Controls.Add(this.cbxAlertMode);
            this.tabPageBasic.Controls.Add(this.cbxRecvAuto);
            this.tabPageBasic.Controls.Add(this.chkbxOneTime);
            this.tabPageBasic.Controls.Add(this.groupBox1);
            this.tabPageBasic.Controls.Add(this.lblMFmtName);
            this.tabPageBasic.Controls.Add(this.cbxActionMode);
            this.tabPageBasic.Controls.Add(this.label16);
            this.tabPageBasic.Controls.Add(this.label14);
            this.tabPageBasic.Controls.Add(this.lblMailAccName);
            this.tabPageBasic.Controls.Add(this.lblTableName);
            this.tabPageBasic.Controls.Add(this.cbxStatus);
            this.tabPageBasic.Controls.Add(this.label4);
            this.tabPageBasic.Controls.Add(this.label3);
            this.tabPageBasic.Controls.Add(this.label2);
            this.tabPageBasic.Location = new System.Drawing.Point(4, 21);
            this.tabPageBasic.Name = "tabPageBasic";
            this.tabPageBasic.Size = new System.Drawing.Size(515, 433);
            this.tabPageBasic.TabIndex = 0;
            this.tabPageBasic.Text = "基本設定";
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(38, 187);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(73, 12);
            this.label20.TabIndex = 20;
            this.label20.Text = "サーバーメール";
            // 
            // groupBox8
            // 
            this.groupBox8.Controls.Add(this.labelRecvMailDeleteDays);
            this.groupBox8.Controls.Add(this.numRecvMailDeleteDays);
            this.groupBox8.Controls.Add(this.rdoRecvMailDelete);
            this.groupBox8.Controls.Add(this.rdoRecvMailNonDelete);
            this.groupBox8.Location = new System.Drawing.Point(67, 187);
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.Size = new System.Drawing.Size(373, 62);
            this.groupBox8.TabIndex = 19;
            this.groupBox8.TabStop = false;
            // 
            // labelRecvMailDeleteDays
            // 
            this.labelRecvMailDeleteDays.AutoSize = true;
            this.labelRecvMailDeleteDays.Enabled = false;
            this.labelRecvMailDeleteDays.Location = new System.Drawing.Point(268, 41);
            this.labelRecvMailDeleteDays.Name = "labelRecvMailDeleteDays";
            this.labelRecvMailDeleteDays.Size = new System.Drawing.Size(62, 12);
            this.labelRecvMailDeleteDays.TabIndex = 20;
            this.labelRecvMailDeleteDays.Text = "日後に削除";
            this.toolTip1.SetToolTip(this.labelRecvMailDeleteDays, "0の場合は受信後すぐに削除します");
            // 
            // numRecvMailDeleteDays
            // 
            this.numRecvMailDeleteDays.Enabled = false;
            this.numRecvMailDeleteDays.Location = new System.Drawing.Point(227, 37);
            this.numRecvMailDeleteDays.Name = "numRecvMailDeleteDays";
            this.numRecvMailDeleteDays.Size = new System.Drawing.Size(40, 19);
            this.numRecvMailDeleteDays.TabIndex = 19;
            this.numRecvMailDeleteDays.ThousandsSeparator = true;
            this.toolTip1.SetToolTip(this.numRecvMailDeleteDays, "0の場合は受信後すぐに削除します");
            // 
            // rdoRecvMailDelete
            // 
            this.rdoRecvMailDelete.AutoSize = true;
            this.rdoRecvMailDelete.Location = new System.Drawing.Point(17, 36);
            this.rdoRecvMailDelete.Name = "rdoRecvMailDelete";
            this.rdoRecvMailDelete.Size = new System.Drawing.Size(203, 16);
            this.rdoRecvMailDelete.TabIndex = 18;
            this.rdoRecvMailDelete.Text = "受信したメールをサーバーから削除する";
            this.rdoRecvMailDelete.UseVisualStyleBackColor = true;
            this.rdoRecvMailDelete.CheckedChanged += new System.EventHandler(this.rdoRecvMailDelete_CheckedChanged);
            // 
            // rdoRecvMailNonDelete
            // 
            this.rdoRecvMailNonDelete.AutoSize = true;
            this.rdoRecvMailNonDelete.Checked = true;
            this.rdoRecvMailNonDelete.Location = new System.Drawing.Point(17, 15);
            this.rdoRecvMailNonDelete.Name = "rdoRecvMailNonDelete";
            this.rdoRecvMailNonDelete.Size = new System.Drawing.Size(173, 16);
            this.rdoRecvMailNonDelete.TabIndex = 17;
            this.rdoRecvMailNonDelete.TabStop = true;
            this.rdoRecvMailNonDelete.Text = "受信したメールをサーバーに残す";
            this.rdoRecvMailNonDelete.UseVisualStyleBackColor = true;
            this.rdoRecvMailNonDelete.CheckedChanged += new System.EventHandler(this.rdoRecvMailNonDelete_CheckedChanged);
            // 
            // cbxAlertMode
            // 
            this.cbxAlertMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxAlertMode.Location = new System.Drawing.Point(422, 348);
            this.cbxAlertMode.Name = "cbxAlertMode";
            this.cbxAlertMode.Size = new System.Drawing.Size(32, 20);
            this.cbxAlertMode.TabIndex = 5;
            this.cbxAlertMode.Visible = false;
            // 
            // cbxRecvAuto
            // 
            this.cbxRecvAuto.AutoSize = true;
            this.cbxRecvAuto.Location = new System.Drawing.Point(44, 255);
            this.cbxRecvAuto.Name = "cbxRecvAuto";
            this.cbxRecvAuto.Size = new System.Drawing.Size(91, 16);
            this.cbxRecvAuto.TabIndex = 17;
            this.cbxRecvAuto.Text = "自動受信する";
            this.cbxRecvAuto.UseVisualStyleBackColor = true;
            this.cbxRecvAuto.CheckedChanged += new System.EventHandler(this.cbxRecvAuto_CheckedChanged);
            // 
            // chkbxOneTime
            // 
            this.chkbxOneTime.AutoSize = true;
            this.chkbxOneTime.Location = new System.Drawing.Point(216, 137);
            this.chkbxOneTime.Name = "chkbxOneTime";
            this.chkbxOneTime.Size = new System.Drawing.Size(227, 16);
            this.chkbxOneTime.TabIndex = 17;
            this.chkbxOneTime.Text = "メール指定実行時は、1メール1回のみ実行";
            this.chkbxOneTime.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnTimeDel);
            this.groupBox1.Controls.Add(this.btnTimeAdd);
            this.groupBox1.Controls.Add(this.rdoAutoTime);
            this.groupBox1.Controls.Add(this.rdoAutoInterval);
            this.groupBox1.Controls.Add(this.lbxTimeList);
            this.groupBox1.Controls.Add(this.lblIntervalMin);
            this.groupBox1.Controls.Add(this.tbxIntervalMin);
            this.groupBox1.Location = new System.Drawing.Point(67, 255);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(330, 100);
            this.groupBox1.TabIndex = 18;
            this.groupBox1.TabStop = false;
            // 
            // btnTimeDel
            // 
            this.btnTimeDel.Enabled = false;
            this.btnTimeDel.Location = new System.Drawing.Point(188, 70);
            this.btnTimeDel.Name = "btnTimeDel";
            this.btnTimeDel.Size = new System.Drawing.Size(69, 23);
            this.btnTimeDel.TabIndex = 8;
            this.btnTimeDel.Text = "時刻削除";
            this.btnTimeDel.UseVisualStyleBackColor = true;
            this.btnTimeDel.Click += new System.EventHandler(this.btnTimeDel_Click);
            // 
            // btnTimeAdd
            // 
            this.btnTimeAdd.Enabled = false;
            this.btnTimeAdd.Location = new System.Drawing.Point(188, 42);
            this.btnTimeAdd.Name = "btnTimeAdd";
            this.btnTimeAdd.Size = new System.Drawing.Size(69, 23);
            this.btnTimeAdd.TabIndex = 7;
            this.btnTimeAdd.Text = "時刻追加";
            this.btnTimeAdd.UseVisualStyleBackColor = true;
            this.btnTimeAdd.Click += new System.EventHandler(this.btnTimeAdd_Click);
            // 
            // rdoAutoTime
            // 
            this.rdoAutoTime.AutoSize = true;
            this.rdoAutoTime.Enabled = false;
            this.rdoAutoTime.Location = new System.Drawing.Point(10, 42);
            this.rdoAutoTime.Name = "rdoAutoTime";
            this.rdoAutoTime.Size = new System.Drawing.Size(71, 16);
            this.rdoAutoTime.TabIndex = 6;
            this.rdoAutoTime.TabStop = true;
            this.rdoAutoTime.Text = "定時実行";
            this.rdoAutoTime.UseVisualStyleBackColor = true;
            this.rdoAutoTime.CheckedChanged += new System.EventHandler(this.rdoAutoTime_CheckedChanged);
            // 
            // rdoAutoInterval
            // 
            this.rdoAutoInterval.AutoSize = true;
            this.rdoAutoInterval.Enabled = false;
            this.rdoAutoInterval.Location = new System.Drawing.Point(10, 20);
            this.rdoAutoInterval.Name = "rdoAutoInterval";
            this.rdoAutoInterval.Size = new System.Drawing.Size(71, 16);
            this.rdoAutoInterval.TabIndex = 5;
            this.rdoAutoInterval.TabStop = true;
            this.rdoAutoInterval.Text = "定期実行";
            this.rdoAutoInterval.UseVisualStyleBackColor = true;
            this.rdoAutoInterval.CheckedChanged += new System.EventHandler(this.rdoAutoInterval_CheckedChanged);
            // 
            // lbxTimeList
            // 
            this.lbxTimeList.Enabled = false;
            this.lbxTimeList.FormattingEnabled = true;
            this.lbxTimeList.ItemHeight = 12;
            this.lbxTimeList.Location = new System.Drawing.Point(104, 41);
            this.lbxTimeList.Name = "lbxTimeList";
            this.lbxTimeList.Size = new System.Drawing.Size(78, 52);
            this.lbxTimeList.TabIndex = 4;
            // 
            // lblIntervalMin
            // 
            this.lblIntervalMin.AutoSize = true;
            this.lblIntervalMin.Location = new System.Drawing.Point(146, 22);
            this.lblIntervalMin.Name = "lblIntervalMin";
            this.lblIntervalMin.Size = new System.Drawing.Size(29, 12);
            this.lblIntervalMin.TabIndex = 2;
            this.lblIntervalMin.Text = "分毎";
            // 
            // tbxIntervalMin
            // 
            this.tbxIntervalMin.Enabled = false;
            this.tbxIntervalMin.Location = new System.Drawing.Point(104, 18);
            this.tbxIntervalMin.Name = "tbxIntervalMin";
            this.tbxIntervalMin.Size = new System.Drawing.Size(36, 19);
            this.tbxIntervalMin.TabIndex = 1;
            this.tbxIntervalMin.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbx_KeyPress_NumOnly);
            // 
            // lblMFmtName
            // 
            this.lblMFmtName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMFmtName.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblMFmtName.Location = new System.Drawing.Point(120, 41);
            this.lblMFmtName.Name = "lblMFmtName";
            this.lblMFmtName.Size = new System.Drawing.Size(379, 23);
            this.lblMFmtName.TabIndex = 15;
            this.lblMFmtName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbxActionMode
            // 
            this.cbxActionMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxActionMode.Location = new System.Drawing.Point(120, 114);
            this.cbxActionMode.Name = "cbxActionMode";
            this.cbxActionMode.Size = new System.Drawing.Size(321, 20);
            this.cbxActionMode.TabIndex = 14;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(10, 117);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(53, 12);
            this.label16.TabIndex = 13;
            this.label16.Text = "実行方法";
            this.label16.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(10, 46);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(107, 12);
            this.label14.TabIndex = 12;
            this.label14.Text = "変換メールフォーマット";
            this.label14.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblMailAccName
            // 
            this.lblMailAccName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblMailAccName.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblMailAccName.Location = new System.Drawing.Point(120, 10);
            this.lblMailAccName.Name = "lblMailAccName";
            this.lblMailAccName.Size = new System.Drawing.Size(379, 23);
            this.lblMailAccName.TabIndex = 8;
            this.lblMailAccName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblTableName
            // 
            this.lblTableName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblTableName.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblTableName.Location = new System.Drawing.Point(120, 72);
            this.lblTableName.Name = "lblTableName";
            this.lblTableName.Size = new System.Drawing.Size(379, 23);
            this.lblTableName.TabIndex = 7;
            this.lblTableName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbxStatus
            // 
            this.cbxStatus.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxStatus.Location = new System.Drawing.Point(120, 161);
            this.cbxStatus.Name = "cbxStatus";
            this.cbxStatus.Size = new System.Drawing.Size(148, 20);
            this.cbxStatus.TabIndex = 5;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(10, 162);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(32, 16);
            this.label4.TabIndex = 6;
            this.label4.Text = "状態";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(10, 77);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(81, 12);
            this.label3.TabIndex = 4;
            this.label3.Text = "データ（更新先）";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 15);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(101, 12);
            this.label2.TabIndex = 2;
            this.label2.Text = "受信メールアカウント";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // tabPageFillter
            // 
            this.tabPageFillter.Controls.Add(this.label12);
            this.tabPageFillter.Controls.Add(this.label9);
            this.tabPageFillter.Controls.Add(this.btnFillterMod);
            this.tabPageFillter.Controls.Add(this.label11);
            this.tabPageFillter.Controls.Add(this.btnFillterDelete);
            this.tabPageFillter.Controls.Add(this.btnFillterAdd);
            this.tabPageFillter.Controls.Add(this.groupBox2);
            this.tabPageFillter.Controls.Add(this.label7);
            this.tabPageFillter.Controls.Add(this.label5);
            this.tabPageFillter.Controls.Add(this.lstvCondition);
            this.tabPageFillter.Controls.Add(this.cbxFillterType);
            this.tabPageFillter.Location = new System.Drawing.Point(4, 21);
            this.tabPageFillter.Name = "tabPageFillter";
            this.tabPageFillter.Size = new System.Drawing.Size(515, 433);
            this.tabPageFillter.TabIndex = 1;
            this.tabPageFillter.Text = "メールフィルター条件";
            this.tabPageFillter.Click += new System.EventHandler(this.tabPage2_Click);
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(70, 51);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(240, 12);
            this.label12.TabIndex = 17;
            this.label12.Text = "条件に合致したメールのみ受信の対象となります。";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(13, 13);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(48, 12);
            this.label9.TabIndex = 16;
            this.label9.Text = "フィルター";
            // 
            // btnFillterMod
            // 
            this.btnFillterMod.Location = new System.Drawing.Point(327, 152);
            this.btnFillterMod.Name = "btnFillterMod";
            this.btnFillterMod.Size = new System.Drawing.Size(56, 23);
            this.btnFillterMod.TabIndex = 14;
            this.btnFillterMod.Text = "変更";
            this.btnFillterMod.Click += new System.EventHandler(this.btnFillterMod_Click);
            // 
            // label11
            // 
            this.label11.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(16, 410);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(410, 12);
            this.label11.TabIndex = 13;
            this.label11.Text = "※複数条件を指定た場合は全ての条件が含まれるものが対象になります。(AND条件)";
            // 
            // btnFillterDelete
            // 
            this.btnFillterDelete.Location = new System.Drawing.Point(391, 152);
            this.btnFillterDelete.Name = "btnFillterDelete";
            this.btnFillterDelete.Size = new System.Drawing.Size(56, 23);
            this.btnFillterDelete.TabIndex = 12;
            this.btnFillterDelete.Text = "削除";
            this.btnFillterDelete.Click += new System.EventHandler(this.btnFillterDelete_Click);
            // 
            // btnFillterAdd
            // 
            this.btnFillterAdd.Location = new System.Drawing.Point(263, 152);
            this.btnFillterAdd.Name = "btnFillterAdd";
            this.btnFillterAdd.Size = new System.Drawing.Size(56, 23);
            this.btnFillterAdd.TabIndex = 11;
            this.btnFillterAdd.Text = "追加";
            this.btnFillterAdd.Click += new System.EventHandler(this.btnFillterAdd_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.btnCondStrEdit);
            this.groupBox2.Controls.Add(this.tbxCondString);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.cbxCondition);
            this.groupBox2.Controls.Add(this.cbxTargetColumn);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Location = new System.Drawing.Point(15, 82);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(432, 64);
            this.groupBox2.TabIndex = 10;
            this.groupBox2.TabStop = false;
            // 
            // btnCondStrEdit
            // 
            this.btnCondStrEdit.Font = new System.Drawing.Font("MS UI Gothic", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.btnCondStrEdit.Location = new System.Drawing.Point(223, 36);
            this.btnCondStrEdit.Name = "btnCondStrEdit";
            this.btnCondStrEdit.Size = new System.Drawing.Size(20, 20);
            this.btnCondStrEdit.TabIndex = 16;
            this.btnCondStrEdit.Text = "...";
            this.btnCondStrEdit.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnCondStrEdit.Click += new System.EventHandler(this.btnCondStrEdit_Click);
            // 
            // tbxCondString
            // 
            this.tbxCondString.BackColor = System.Drawing.SystemColors.Window;
            this.tbxCondString.Location = new System.Drawing.Point(48, 36);
            this.tbxCondString.Name = "tbxCondString";
            this.tbxCondString.ReadOnly = true;
            this.tbxCondString.Size = new System.Drawing.Size(175, 19);
            this.tbxCondString.TabIndex = 3;
            this.tbxCondString.DoubleClick += new System.EventHandler(this.tbxCondString_DoubleClick);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(8, 39);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(29, 12);
            this.label8.TabIndex = 7;
            this.label8.Text = "文字";
            // 
            // cbxCondition
            // 
            this.cbxCondition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxCondition.Items.AddRange(new object[] {
            "の場合",
            "以外の場合",
            "が含まれる場合",
            "が含まれない場合",
            "で始まる場合",
            "で終わる場合"});
            this.cbxCondition.Location = new System.Drawing.Point(254, 36);
            this.cbxCondition.Name = "cbxCondition";
            this.cbxCondition.Size = new System.Drawing.Size(120, 20);
            this.cbxCondition.TabIndex = 4;
            // 
            // cbxTargetColumn
            // 
            this.cbxTargetColumn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxTargetColumn.Items.AddRange(new object[] {
            "件名",
            "宛先",
            "CC",
            "宛先またはCC",
            "送信者",
            "本文",
            "全ての内容"});
            this.cbxTargetColumn.Location = new System.Drawing.Point(48, 13);
            this.cbxTargetColumn.Name = "cbxTargetColumn";
            this.cbxTargetColumn.Size = new System.Drawing.Size(121, 20);
            this.cbxTargetColumn.TabIndex = 2;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(8, 16);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(29, 12);
            this.label6.TabIndex = 5;
            this.label6.Text = "項目";
            this.label6.Click += new System.EventHandler(this.label6_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(70, 68);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(262, 12);
            this.label7.TabIndex = 6;
            this.label7.Text = "条件を指定しない場合は全てメールが対象になります。";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(70, 35);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(305, 12);
            this.label5.TabIndex = 1;
            this.label5.Text = "条件を指定することによりジョブ実行対象のメールを絞込みます。";
            this.label5.Click += new System.EventHandler(this.label5_Click_1);
            // 
            // lstvCondition
            // 
            this.lstvCondition.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lstvCondition.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.column,
            this.str,
            this.condition});
            this.lstvCondition.FullRowSelect = true;
            this.lstvCondition.HideSelection = false;
            this.lstvCondition.Location = new System.Drawing.Point(16, 181);
            this.lstvCondition.MultiSelect = false;
            this.lstvCondition.Name = "lstvCondition";
            this.lstvCondition.Size = new System.Drawing.Size(475, 221);
            this.lstvCondition.TabIndex = 0;
            this.lstvCondition.UseCompatibleStateImageBehavior = false;
            this.lstvCondition.View = System.Windows.Forms.View.Details;
            this.lstvCondition.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            // 
            // column
            // 
            this.column.Text = "項目";
            this.column.Width = 83;
            // 
            // str
            // 
            this.str.Text = "文字";
            this.str.Width = 239;
            // 
            // condition
            // 
            this.condition.Text = "条件";
            this.condition.Width = 87;
            // 
            // cbxFillterType
            // 
            this.cbxFillterType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxFillterType.Location = new System.Drawing.Point(72, 10);
            this.cbxFillterType.Name = "cbxFillterType";
            this.cbxFillterType.Size = new System.Drawing.Size(248, 20);
            this.cbxFillterType.TabIndex = 15;
            this.cbxFillterType.SelectedValueChanged += new System.EventHandler(this.cbxFillterType_SelectedValueChanged);
            // 
            // tabPageAct
            // 
            this.tabPageAct.Controls.Add(this.dataGridViewKeyColumns);
            this.tabPageAct.Controls.Add(this.lblTableName2);
            this.tabPageAct.Controls.Add(this.groupBox3);
            this.tabPageAct.Controls.Add(this.labelUpdateKey);
            this.tabPageAct.Location = new System.Drawing.Point(4, 21);
            this.tabPageAct.Name = "tabPageAct";
            this.tabPageAct.Size = new System.Drawing.Size(515, 433);
            this.tabPageAct.TabIndex = 3;
            this.tabPageAct.Text = "動作設定";
            this.tabPageAct.Click += new System.EventHandler(this.tabPageAct_Click);
            // 
            // dataGridViewKeyColumns
            // 
            this.dataGridViewKeyColumns.AllowUserToAddRows = false;
            this.dataGridViewKeyColumns.AllowUserToDeleteRows = false;
            this.dataGridViewKeyColumns.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewKeyColumns.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewKeyColumns.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.KCC_Check,
            this.KCC_ClmName,
            this.KCC_ClmID,
            this.KCC_Cond,
            this.KCC_FixVal});
            this.dataGridViewKeyColumns.Location = new System.Drawing.Point(16, 213);
            this.dataGridViewKeyColumns.MultiSelect = false;
            this.dataGridViewKeyColumns.Name = "dataGridViewKeyColumns";
            this.dataGridViewKeyColumns.RowHeadersVisible = false;
            this.dataGridViewKeyColumns.RowTemplate.Height = 21;
            this.dataGridViewKeyColumns.Size = new System.Drawing.Size(481, 205);
            this.dataGridViewKeyColumns.TabIndex = 6;
            this.dataGridViewKeyColumns.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewKeyColumns_CellValueChanged);
            this.dataGridViewKeyColumns.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridViewKeyColumns_CurrentCellDirtyStateChanged);
            // 
            // KCC_Check
            // 
            this.KCC_Check.HeaderText = "選択";
            this.KCC_Check.Name = "KCC_Check";
            this.KCC_Check.Width = 40;
            // 
            // KCC_ClmName
            // 
            this.KCC_ClmName.HeaderText = "項目名";
            this.KCC_ClmName.Name = "KCC_ClmName";
            this.KCC_ClmName.ReadOnly = true;
            // 
            // KCC_ClmID
            // 
            this.KCC_ClmID.HeaderText = "ClmID";
            this.KCC_ClmID.Name = "KCC_ClmID";
            this.KCC_ClmID.Visible = false;
            // 
            // KCC_Cond
            // 
            this.KCC_Cond.HeaderText = "条件";
            this.KCC_Cond.Items.AddRange(new object[] {
            "項目設定値と同じ",
            "固定値"});
            this.KCC_Cond.Name = "KCC_Cond";
            this.KCC_Cond.Width = 140;
            // 
            // KCC_FixVal
            // 
            this.KCC_FixVal.HeaderText = "固定値";
            this.KCC_FixVal.Name = "KCC_FixVal";
            // 
            // lblTableName2
            // 
            this.lblTableName2.AutoSize = true;
            this.lblTableName2.Location = new System.Drawing.Point(34, 198);
            this.lblTableName2.Name = "lblTableName2";
            this.lblTableName2.Size = new System.Drawing.Size(55, 12);
            this.lblTableName2.TabIndex = 5;
            this.lblTableName2.Text = "テーブル名";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.groupBoxUpdateType);
            this.groupBox3.Controls.Add(this.label18);
            this.groupBox3.Controls.Add(this.label17);
            this.groupBox3.Controls.Add(this.rdoDousaInsUpdate);
            this.groupBox3.Controls.Add(this.chkInserKeyCheck);
            this.groupBox3.Controls.Add(this.rdoDousaUpdate);
            this.groupBox3.Controls.Add(this.rdoDousaInsert);
            this.groupBox3.Location = new System.Drawing.Point(16, 3);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(421, 164);
            this.groupBox3.TabIndex = 4;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "動作方法";
            // 
            // groupBoxUpdateType
            // 
            this.groupBoxUpdateType.Controls.Add(this.rdoUpdateTypeFirst);
            this.groupBoxUpdateType.Controls.Add(this.rdoUpdateTypeOne);
            this.groupBoxUpdateType.Location = new System.Drawing.Point(57, 87);
            this.groupBoxUpdateType.Name = "groupBoxUpdateType";
            this.groupBoxUpdateType.Size = new System.Drawing.Size(355, 71);
            this.groupBoxUpdateType.TabIndex = 6;
            this.groupBoxUpdateType.TabStop = false;
            this.groupBoxUpdateType.Text = "更新タイプ";
            // 
            // rdoUpdateTypeFirst
            // 
            this.rdoUpdateTypeFirst.AutoSize = true;
            this.rdoUpdateTypeFirst.Location = new System.Drawing.Point(22, 42);
            this.rdoUpdateTypeFirst.Name = "rdoUpdateTypeFirst";
            this.rdoUpdateTypeFirst.Size = new System.Drawing.Size(258, 16);
            this.rdoUpdateTypeFirst.TabIndex = 1;
            this.rdoUpdateTypeFirst.TabStop = true;
            this.rdoUpdateTypeFirst.Text = "複数データがあれば先頭行を使用\u3000（割り当て用）";
            this.rdoUpdateTypeFirst.UseVisualStyleBackColor = true;
            this.rdoUpdateTypeFirst.CheckedChanged += new System.EventHandler(this.radioButton2_CheckedChanged);
            // 
            // rdoUpdateTypeOne
            // 
            this.rdoUpdateTypeOne.AutoSize = true;
            this.rdoUpdateTypeOne.Location = new System.Drawing.Point(22, 20);
            this.rdoUpdateTypeOne.Name = "rdoUpdateTypeOne";
            this.rdoUpdateTypeOne.Size = new System.Drawing.Size(232, 16);
            this.rdoUpdateTypeOne.TabIndex = 0;
            this.rdoUpdateTypeOne.TabStop = true;
            this.rdoUpdateTypeOne.Text = "常に１件\u3000（複数データがあればエラーにする）";
            this.rdoUpdateTypeOne.UseVisualStyleBackColor = true;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(88, 43);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(230, 12);
            this.label18.TabIndex = 5;
            this.label18.Text = "（更新対象データがない場合はエラーになります）";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(88, 67);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(261, 12);
            this.label17.TabIndex = 3;
            this.label17.Text = "（更新対象データがあれば変更、無ければ追加します）";
            // 
            // rdoDousaInsUpdate
            // 
            this.rdoDousaInsUpdate.Location = new System.Drawing.Point(16, 65);
            this.rdoDousaInsUpdate.Name = "rdoDousaInsUpdate";
            this.rdoDousaInsUpdate.Size = new System.Drawing.Size(104, 16);
            this.rdoDousaInsUpdate.TabIndex = 4;
            this.rdoDousaInsUpdate.Text = "追加更新";
            this.rdoDousaInsUpdate.CheckedChanged += new System.EventHandler(this.rdoDousa_CheckedChanged);
            // 
            // chkInserKeyCheck
            // 
            this.chkInserKeyCheck.Location = new System.Drawing.Point(92, 14);
            this.chkInserKeyCheck.Name = "chkInserKeyCheck";
            this.chkInserKeyCheck.Size = new System.Drawing.Size(332, 24);
            this.chkInserKeyCheck.TabIndex = 3;
            this.chkInserKeyCheck.Text = "同一の更新キーデータが既にあれば追加せずにエラーにする";
            this.chkInserKeyCheck.CheckedChanged += new System.EventHandler(this.rdoDousa_CheckedChanged);
            // 
            // rdoDousaUpdate
            // 
            this.rdoDousaUpdate.Location = new System.Drawing.Point(16, 41);
            this.rdoDousaUpdate.Name = "rdoDousaUpdate";
            this.rdoDousaUpdate.Size = new System.Drawing.Size(104, 16);
            this.rdoDousaUpdate.TabIndex = 1;
            this.rdoDousaUpdate.Text = "常に更新";
            this.rdoDousaUpdate.CheckedChanged += new System.EventHandler(this.rdoDousa_CheckedChanged);
            // 
            // rdoDousaInsert
            // 
            this.rdoDousaInsert.Location = new System.Drawing.Point(16, 16);
            this.rdoDousaInsert.Name = "rdoDousaInsert";
            this.rdoDousaInsert.Size = new System.Drawing.Size(104, 16);
            this.rdoDousaInsert.TabIndex = 0;
            this.rdoDousaInsert.Text = "常に追加";
            this.rdoDousaInsert.CheckedChanged += new System.EventHandler(this.rdoDousa_CheckedChanged);
            // 
            // labelUpdateKey
            // 
            this.labelUpdateKey.AutoSize = true;
            this.labelUpdateKey.Location = new System.Drawing.Point(14, 177);
            this.labelUpdateKey.Name = "labelUpdateKey";
            this.labelUpdateKey.Size = new System.Drawing.Size(73, 12);
            this.labelUpdateKey.TabIndex = 3;
            this.labelUpdateKey.Text = "更新キー項目";
            // 
            // tabPageDataConv
            // 
            this.tabPageDataConv.Controls.Add(this.btnDataValueClear);
            this.tabPageDataConv.Controls.Add(this.dataGridView1);
            this.tabPageDataConv.Controls.Add(this.lblMFmtName2);
            this.tabPageDataConv.Controls.Add(this.label19);
            this.tabPageDataConv.Controls.Add(this.lblTableName3);
            this.tabPageDataConv.Controls.Add(this.label13);
            this.tabPageDataConv.Location = new System.Drawing.Point(4, 21);
            this.tabPageDataConv.Name = "tabPageDataConv";
            this.tabPageDataConv.Size = new System.Drawing.Size(515, 433);
            this.tabPageDataConv.TabIndex = 2;
            this.tabPageDataConv.Text = "データ変換";
            // 
            // btnDataValueClear
            // 
            this.btnDataValueClear.Enabled = false;
            this.btnDataValueClear.Location = new System.Drawing.Point(362, 14);
            this.btnDataValueClear.Name = "btnDataValueClear";
            this.btnDataValueClear.Size = new System.Drawing.Size(75, 23);
            this.btnDataValueClear.TabIndex = 7;
            this.btnDataValueClear.Text = "設定クリア";
            this.btnDataValueClear.UseVisualStyleBackColor = true;
            this.btnDataValueClear.Click += new System.EventHandler(this.btnDataValueClear_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Location = new System.Drawing.Point(9, 47);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersWidth = 25;
            this.dataGridView1.RowTemplate.Height = 20;
            this.dataGridView1.Size = new System.Drawing.Size(497, 367);
            this.dataGridView1.TabIndex = 6;
            this.dataGridView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dataGridView1_KeyDown);
            this.dataGridView1.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellEnter);
            // 
            // lblMFmtName2
            // 
            this.lblMFmtName2.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblMFmtName2.Location = new System.Drawing.Point(128, 25);
            this.lblMFmtName2.Name = "lblMFmtName2";
            this.lblMFmtName2.Size = new System.Drawing.Size(328, 15);
            this.lblMFmtName2.TabIndex = 5;
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(10, 25);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(113, 12);
            this.label19.TabIndex = 4;
            this.label19.Text = "変換メールフォーマット：";
            // 
            // lblTableName3
            // 
            this.lblTableName3.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblTableName3.Location = new System.Drawing.Point(128, 8);
            this.lblTableName3.Name = "lblTableName3";
            this.lblTableName3.Size = new System.Drawing.Size(328, 15);
            this.lblTableName3.TabIndex = 3;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(48, 8);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(75, 12);
            this.label13.TabIndex = 1;
            this.label13.Text = "更新先データ：";
            // 
            // tabMailMod
            // 
            this.tabMailMod.BackColor = System.Drawing.SystemColors.Control;
            this.tabMailMod.Controls.Add(this.groupBox5);
            this.tabMailMod.Controls.Add(this.groupBox4);
            this.tabMailMod.Controls.Add(this.label10);
            this.tabMailMod.Location = new System.Drawing.Point(4, 21);
            this.tabMailMod.Name = "tabMailMod";
            this.tabMailMod.Padding = new System.Windows.Forms.Padding(3);
            this.tabMailMod.Size = new System.Drawing.Size(515, 433);
            this.tabMailMod.TabIndex = 4;
            this.tabMailMod.Text = "メール設定";
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.groupBox7);
            this.groupBox5.Controls.Add(this.groupBox6);
            this.groupBox5.Location = new System.Drawing.Point(25, 198);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(411, 132);
            this.groupBox5.TabIndex = 6;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = "失敗時";
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.radioMailOpenFailUpdateClose);
            this.groupBox7.Controls.Add(this.radioMailOpenFailUpdateOpen);
            this.groupBox7.Location = new System.Drawing.Point(26, 72);
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.Size = new System.Drawing.Size(361, 44);
            this.groupBox7.TabIndex = 3;
            this.groupBox7.TabStop = false;
            this.groupBox7.Text = "開封状態";
            // 
            // radioMailOpenFailUpdateClose
            // 
            this.radioMailOpenFailUpdateClose.AutoSize = true;
            this.radioMailOpenFailUpdateClose.Location = new System.Drawing.Point(110, 18);
            this.radioMailOpenFailUpdateClose.Name = "radioMailOpenFailUpdateClose";
            this.radioMailOpenFailUpdateClose.Size = new System.Drawing.Size(87, 16);
            this.radioMailOpenFailUpdateClose.TabIndex = 2;
            this.radioMailOpenFailUpdateClose.Tag = "MailClose";
            this.radioMailOpenFailUpdateClose.Text = "未開封にする";
            this.radioMailOpenFailUpdateClose.UseVisualStyleBackColor = true;
            this.radioMailOpenFailUpdateClose.CheckedChanged += new System.EventHandler(this.radioMailOpenFail_CheckedChanged);
            // 
            // radioMailOpenFailUpdateOpen
            // 
            this.radioMailOpenFailUpdateOpen.AutoSize = true;
            this.radioMailOpenFailUpdateOpen.Checked = true;
            this.radioMailOpenFailUpdateOpen.Location = new System.Drawing.Point(6, 18);
            this.radioMailOpenFailUpdateOpen.Name = "radioMailOpenFailUpdateOpen";
            this.radioMailOpenFailUpdateOpen.Size = new System.Drawing.Size(98, 16);
            this.radioMailOpenFailUpdateOpen.TabIndex = 1;
            this.radioMailOpenFailUpdateOpen.TabStop = true;
            this.radioMailOpenFailUpdateOpen.Tag = "MailOpen";
            this.radioMailOpenFailUpdateOpen.Text = "開封済みにする";
            this.radioMailOpenFailUpdateOpen.UseVisualStyleBackColor = true;
            this.radioMailOpenFailUpdateOpen.CheckedChanged += new System.EventHandler(this.radioMailOpenFail_CheckedChanged);
            // 
            // groupBox6
            // 
            this.groupBox6.Controls.Add(this.panelFlagFailValue);
            this.groupBox6.Controls.Add(this.radioFlagFailUpdate);
            this.groupBox6.Controls.Add(this.radioFlagFailNoUpdate);
            this.groupBox6.Location = new System.Drawing.Point(27, 18);
            this.groupBox6.Name = "groupBox6";
            this.groupBox6.Size = new System.Drawing.Size(361, 48);
            this.groupBox6.TabIndex = 6;
            this.groupBox6.TabStop = false;
            this.groupBox6.Text = "フラグの設定";
            // 
            // panelFlagFailValue
            // 
            this.panelFlagFailValue.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelFlagFailValue.Controls.Add(this.lLabelFlagFail);
            this.panelFlagFailValue.Controls.Add(this.pictureBox2);
            this.panelFlagFailValue.Location = new System.Drawing.Point(169, 13);
            this.panelFlagFailValue.Name = "panelFlagFailValue";
            this.panelFlagFailValue.Size = new System.Drawing.Size(186, 23);
            this.panelFlagFailValue.TabIndex = 5;
            this.panelFlagFailValue.Click += new System.EventHandler(this.panelFlagFailValue_Click);
            // 
            // lLabelFlagFail
            // 
            this.lLabelFlagFail.AutoSize = true;
            this.lLabelFlagFail.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.lLabelFlagFail.Location = new System.Drawing.Point(21, 4);
            this.lLabelFlagFail.Name = "lLabelFlagFail";
            this.lLabelFlagFail.Size = new System.Drawing.Size(146, 12);
            this.lLabelFlagFail.TabIndex = 3;
            this.lLabelFlagFail.TabStop = true;
            this.lLabelFlagFail.Text = "未設定(ここをクリックして設定)";
            this.lLabelFlagFail.Visible = false;
            this.lLabelFlagFail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lLabelFlagFail_LinkClicked);
            // 
            // pictureBox2
            // 
            this.pictureBox2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox2.Location = new System.Drawing.Point(2, 2);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(15, 16);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox2.TabIndex = 4;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.Visible = false;
            this.pictureBox2.Click += new System.EventHandler(this.pictureBox2_Click);
            // 
            // radioFlagFailUpdate
            // 
            this.radioFlagFailUpdate.AutoSize = true;
            this.radioFlagFailUpdate.Location = new System.Drawing.Point(97, 18);
            this.radioFlagFailUpdate.Name = "radioFlagFailUpdate";
            this.radioFlagFailUpdate.Size = new System.Drawing.Size(66, 16);
            this.radioFlagFailUpdate.TabIndex = 1;
            this.radioFlagFailUpdate.Tag = "Update";
            this.radioFlagFailUpdate.Text = "変更する";
            this.radioFlagFailUpdate.UseVisualStyleBackColor = true;
            this.radioFlagFailUpdate.CheckedChanged += new System.EventHandler(this.radioFlagFail_CheckedChanged);
            // 
            // radioFlagFailNoUpdate
            // 
            this.radioFlagFailNoUpdate.AutoSize = true;
            this.radioFlagFailNoUpdate.Checked = true;
            this.radioFlagFailNoUpdate.Location = new System.Drawing.Point(6, 18);
            this.radioFlagFailNoUpdate.Name = "radioFlagFailNoUpdate";
            this.radioFlagFailNoUpdate.Size = new System.Drawing.Size(76, 16);
            this.radioFlagFailNoUpdate.TabIndex = 0;
            this.radioFlagFailNoUpdate.TabStop = true;
            this.radioFlagFailNoUpdate.Tag = "NoUpdate";
            this.radioFlagFailNoUpdate.Text = "変更しない";
            this.radioFlagFailNoUpdate.UseVisualStyleBackColor = true;
            this.radioFlagFailNoUpdate.CheckedChanged += new System.EventHandler(this.radioFlagFail_CheckedChanged);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.groupBoxMailFlag);
            this.groupBox4.Controls.Add(this.groupBoxMailOpenUpdate);
            this.groupBox4.Location = new System.Drawing.Point(25, 46);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(411, 135);
            this.groupBox4.TabIndex = 5;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "成功時";
            // 
            // groupBoxMailFlag
            // 
            this.groupBoxMailFlag.Controls.Add(this.panelFlagValue);
            this.groupBoxMailFlag.Controls.Add(this.radioFlagUpdate);
            this.groupBoxMailFlag.Controls.Add(this.radioFlagNoUpdate);
            this.groupBoxMailFlag.Location = new System.Drawing.Point(26, 18);
            this.groupBoxMailFlag.Name = "groupBoxMailFlag";
            this.groupBoxMailFlag.Size = new System.Drawing.Size(361, 48);
            this.groupBoxMailFlag.TabIndex = 3;
            this.groupBoxMailFlag.TabStop = false;
            this.groupBoxMailFlag.Text = "フラグの設定";
            // 
            // panelFlagValue
            // 
            this.panelFlagValue.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.panelFlagValue.Controls.Add(this.lLabelFlag);
            this.panelFlagValue.Controls.Add(this.pictureBox1);
            this.panelFlagValue.Location = new System.Drawing.Point(169, 13);
            this.panelFlagValue.Name = "panelFlagValue";
            this.panelFlagValue.Size = new System.Drawing.Size(186, 23);
            this.panelFlagValue.TabIndex = 5;
            this.panelFlagValue.Click += new System.EventHandler(this.panelFlagValue_Click);
            // 
            // lLabelFlag
            // 
            this.lLabelFlag.AutoSize = true;
            this.lLabelFlag.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.lLabelFlag.Location = new System.Drawing.Point(21, 4);
            this.lLabelFlag.Name = "lLabelFlag";
            this.lLabelFlag.Size = new System.Drawing.Size(146, 12);
            this.lLabelFlag.TabIndex = 3;
            this.lLabelFlag.TabStop = true;
            this.lLabelFlag.Text = "未設定(ここをクリックして設定)";
            this.lLabelFlag.Visible = false;
            this.lLabelFlag.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lLabelFlag_LinkClicked);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox1.Location = new System.Drawing.Point(2, 2);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(15, 16);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 4;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Visible = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // radioFlagUpdate
            // 
            this.radioFlagUpdate.AutoSize = true;
            this.radioFlagUpdate.Location = new System.Drawing.Point(97, 18);
            this.radioFlagUpdate.Name = "radioFlagUpdate";
            this.radioFlagUpdate.Size = new System.Drawing.Size(66, 16);
            this.radioFlagUpdate.TabIndex = 1;
            this.radioFlagUpdate.Tag = "Update";
            this.radioFlagUpdate.Text = "変更する";
            this.radioFlagUpdate.UseVisualStyleBackColor = true;
            this.radioFlagUpdate.CheckedChanged += new System.EventHandler(this.radioFlag_CheckedChanged);
            // 
            // radioFlagNoUpdate
            // 
            this.radioFlagNoUpdate.AutoSize = true;
            this.radioFlagNoUpdate.Checked = true;
            this.radioFlagNoUpdate.Location = new System.Drawing.Point(6, 18);
            this.radioFlagNoUpdate.Name = "radioFlagNoUpdate";
            this.radioFlagNoUpdate.Size = new System.Drawing.Size(76, 16);
            this.radioFlagNoUpdate.TabIndex = 0;
            this.radioFlagNoUpdate.TabStop = true;
            this.radioFlagNoUpdate.Tag = "NoUpdate";
            this.radioFlagNoUpdate.Text = "変更しない";
            this.radioFlagNoUpdate.UseVisualStyleBackColor = true;
            this.radioFlagNoUpdate.CheckedChanged += new System.EventHandler(this.radioFlag_CheckedChanged);
            // 
            // groupBoxMailOpenUpdate
            // 
            this.groupBoxMailOpenUpdate.Controls.Add(this.radioMailOpenUpdateClose);
            this.groupBoxMailOpenUpdate.Controls.Add(this.radioMailOpenUpdateOpen);
            this.groupBoxMailOpenUpdate.Location = new System.Drawing.Point(26, 74);
            this.groupBoxMailOpenUpdate.Name = "groupBoxMailOpenUpdate";
            this.groupBoxMailOpenUpdate.Size = new System.Drawing.Size(361, 44);
            this.groupBoxMailOpenUpdate.TabIndex = 2;
            this.groupBoxMailOpenUpdate.TabStop = false;
            this.groupBoxMailOpenUpdate.Text = "開封状態";
            // 
            // radioMailOpenUpdateClose
            // 
            this.radioMailOpenUpdateClose.AutoSize = true;
            this.radioMailOpenUpdateClose.Location = new System.Drawing.Point(110, 18);
            this.radioMailOpenUpdateClose.Name = "radioMailOpenUpdateClose";
            this.radioMailOpenUpdateClose.Size = new System.Drawing.Size(87, 16);
            this.radioMailOpenUpdateClose.TabIndex = 2;
            this.radioMailOpenUpdateClose.Tag = "MailClose";
            this.radioMailOpenUpdateClose.Text = "未開封にする";
            this.radioMailOpenUpdateClose.UseVisualStyleBackColor = true;
            this.radioMailOpenUpdateClose.CheckedChanged += new System.EventHandler(this.radioMailOpen_CheckedChanged);
            // 
            // radioMailOpenUpdateOpen
            // 
            this.radioMailOpenUpdateOpen.AutoSize = true;
            this.radioMailOpenUpdateOpen.Checked = true;
            this.radioMailOpenUpdateOpen.Location = new System.Drawing.Point(6, 18);
            this.radioMailOpenUpdateOpen.Name = "radioMailOpenUpdateOpen";
            this.radioMailOpenUpdateOpen.Size = new System.Drawing.Size(98, 16);
            this.radioMailOpenUpdateOpen.TabIndex = 1;
            this.radioMailOpenUpdateOpen.TabStop = true;
            this.radioMailOpenUpdateOpen.Tag = "MailOpen";
            this.radioMailOpenUpdateOpen.Text = "開封済みにする";
            this.radioMailOpenUpdateOpen.UseVisualStyleBackColor = true;
            this.radioMailOpenUpdateOpen.CheckedChanged += new System.EventHandler(this.radioMailOpen_CheckedChanged);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(12, 17);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(266, 12);
            this.label10.TabIndex = 4;
            this.label10.Text = "受信ジョブを実行したメールに対する設定を指定します。";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(355, 496);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(452, 496);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "キャンセル";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // contextMenuStrip_Flag
            // 
            this.contextMenuStrip_Flag.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1});
            this.contextMenuStrip_Flag.Name = "contextMenuStrip_Flag";
            this.contextMenuStrip_Flag.Size = new System.Drawing.Size(107, 26);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(106, 22);
            this.toolStripMenuItem1.Text = "未指定";
            // 
            // contextMenuStrip_FlagFail
            // 
            this.contextMenuStrip_FlagFail.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem2});
            this.contextMenuStrip_FlagFail.Name = "contextMenuStrip_Flag";
            this.contextMenuStrip_FlagFail.Size = new System.Drawing.Size(107, 26);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(106, 22);
            this.toolStripMenuItem2.Text = "未指定";
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDelete.Image = ((System.Drawing.Image)(resources.GetObject("btnDelete.Image")));
            this.btnDelete.Location = new System.Drawing.Point(355, 496);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(75, 23);
            this.btnDelete.TabIndex = 5;
            this.btnDelete.Text = "削除";
            this.btnDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnDelete.Visible = false;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "delete.ico");
            // 
            // JobRSettingForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.ClientSize = new System.Drawing.Size(539, 527);
            this.Controls.Add(this.tbxJobName);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnDelete);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "JobRSettingForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "受信ジョブ設定";
            this.Load += new System.EventHandler(this.JobSettingForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.JobRSettingForm_FormClosing);
            this.tabControl1.ResumeLayout(false);
            this.tabPageBasic.ResumeLayout(false);
            this.tabPageBasic.PerformLayout();
            this.groupBox8.ResumeLayout(false);
            this.groupBox8.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numRecvMailDeleteDays)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.tabPageFillter.ResumeLayout(false);
            this.tabPageFillter.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.tabPageAct.ResumeLayout(false);
            this.tabPageAct.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewKeyColumns)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBoxUpdateType.ResumeLayout(false);
            this.groupBoxUpdateType.PerformLayout();
            this.tabPageDataConv.ResumeLayout(false);
            this.tabPageDataConv.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.tabMailMod.ResumeLayout(false);
            this.tabMailMod.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.groupBox6.ResumeLayout(false);
            this.groupBox6.PerformLayout();
            this.panelFlagFailValue.ResumeLayout(false);
            this.panelFlagFailValue.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.groupBox4.ResumeLayout(false);
            this.groupBoxMailFlag.ResumeLayout(false);
            this.groupBoxMailFlag.PerformLayout();
            this.panelFlagValue.ResumeLayout(false);
            this.panelFlagValue.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.groupBoxMailOpenUpdate.ResumeLayout(false);
            this.groupBoxMailOpenUpdate.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
            this.contextMenuStrip_Flag.ResumeLayout(false);
            this.contextMenuStrip_FlagFail.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ComboBox cbxStatus;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ColumnHeader column;
        private System.Windows.Forms.ColumnHeader str;
        private System.Windows.Forms.ColumnHeader condition;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.ComboBox cbxCondition;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.TabPage tabPageBasic;
        private System.Windows.Forms.TabPage tabPageFillter;
        private System.Windows.Forms.TextBox tbxCondString;
        private System.Windows.Forms.ComboBox cbxFillterType;
        private System.Windows.Forms.TextBox tbxJobName;
        private System.Windows.Forms.TabPage tabPageDataConv;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TabPage tabPageAct;
        private System.Windows.Forms.Label labelUpdateKey;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label lblMailAccName;
        private System.Windows.Forms.Label lblTableName;
        private System.Windows.Forms.RadioButton rdoDousaInsert;
        private System.Windows.Forms.RadioButton rdoDousaUpdate;
        private System.Windows.Forms.RadioButton rdoDousaInsUpdate;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.ComboBox cbxActionMode;
        private System.Windows.Forms.ComboBox cbxAlertMode;
        private System.Windows.Forms.ComboBox cbxTargetColumn;
        private System.Windows.Forms.CheckBox chkInserKeyCheck;
        private System.Windows.Forms.ListView lstvCondition;
        private System.Windows.Forms.Label lblTableName2;
        private System.Windows.Forms.Label lblMFmtName;
        private System.Windows.Forms.Button btnFillterMod;
        private System.Windows.Forms.Button btnFillterDelete;
        private System.Windows.Forms.Button btnFillterAdd;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label lblTableName3;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label lblMFmtName2;
        private System.Windows.Forms.Button btnCondStrEdit;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.BindingSource bindingSource1;
        private System.Windows.Forms.CheckBox chkbxOneTime;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TabPage tabMailMod;
        private System.Windows.Forms.GroupBox groupBoxMailOpenUpdate;
        private System.Windows.Forms.RadioButton radioMailOpenUpdateClose;
        private System.Windows.Forms.RadioButton radioMailOpenUpdateOpen;
        private System.Windows.Forms.GroupBox groupBoxMailFlag;
        private System.Windows.Forms.RadioButton radioFlagUpdate;
        private System.Windows.Forms.RadioButton radioFlagNoUpdate;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip_Flag;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
        private System.Windows.Forms.LinkLabel lLabelFlag;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Panel panelFlagValue;
        private System.Windows.Forms.CheckBox cbxRecvAuto;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox tbxIntervalMin;
        private System.Windows.Forms.Label lblIntervalMin;
        private System.Windows.Forms.ListBox lbxTimeList;
        private System.Windows.Forms.Button btnTimeAdd;
        private System.Windows.Forms.RadioButton rdoAutoTime;
        private System.Windows.Forms.RadioButton rdoAutoInterval;
        private System.Windows.Forms.Button btnTimeDel;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.GroupBox groupBox7;
        private System.Windows.Forms.RadioButton radioMailOpenFailUpdateClose;
        private System.Windows.Forms.RadioButton radioMailOpenFailUpdateOpen;
        private System.Windows.Forms.GroupBox groupBox6;
        private System.Windows.Forms.Panel panelFlagFailValue;
        private System.Windows.Forms.LinkLabel lLabelFlagFail;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.RadioButton radioFlagFailUpdate;
        private System.Windows.Forms.RadioButton radioFlagFailNoUpdate;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip_FlagFail;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.GroupBox groupBox8;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.NumericUpDown numRecvMailDeleteDays;
        private System.Windows.Forms.RadioButton rdoRecvMailDelete;
        private System.Windows.Forms.RadioButton rdoRecvMailNonDelete;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.Label labelRecvMailDeleteDays;
        private System.Windows.Forms.Button btnDataValueClear;
        private System.Windows.Forms.GroupBox groupBoxUpdateType;
        private System.Windows.Forms.RadioButton rdoUpdateTypeOne;
        private System.Windows.Forms.RadioButton rdoUpdateTypeFirst;
        private System.Windows.Forms.DataGridView dataGridViewKeyColumns;
        private System.Windows.Forms.DataGridViewCheckBoxColumn KCC_Check;
        private System.Windows.Forms.DataGridViewTextBoxColumn KCC_ClmName;
        private System.Windows.Forms.DataGridViewTextBoxColumn KCC_ClmID;
        private System.Windows.Forms.DataGridViewComboBoxColumn KCC_Cond;
        private System.Windows.Forms.DataGridViewTextBoxColumn KCC_FixVal;
    }
}
