/*
 * Edits one receive job's settings from five tabs: basic, filter, action (update keys), data
 * conversion and mail handling. Load takes the job, mail account, table and mail format rows and
 * the detail table from the job control entry for dataId, fills the controls and reconciles the
 * detail rows with the table's columns. OK validates tab by tab, writes into the job row and
 * detail table, then saves both. Key-column choices are held in keyArry, which saveKeyArray and
 * loadKeyArray sync with the key grid when the action tab is left or entered. The caller sets
 * actionType and dataId before showing the form and reads finishType after it closes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Collections;
using System.Drawing.Drawing2D;
using System.Threading;
using Fenmedor.Com.MailStaff.Util;

namespace Fenmedor.Com.MailStaff.Forms
{
    public partial class JobRSettingForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// actionType must be set before the form loads: DELETE disables editing, hides OK and
        /// shows the Delete button, and each button handler returns at once in the other mode.
        /// </summary>
        public enum ActionType { UPDATE, DELETE };
        public ActionType actionType;
        public enum FinishType { OK, CANCEL };
        /// <summary>
        /// finishType becomes OK only at the end of a successful save or delete, so a load failure,
        /// Cancel or closing the window all report CANCEL.
        /// </summary>
        public FinishType finishType = FinishType.CANCEL;

        /// <summary>
        /// JobName is set from the stored name at load and again after a successful save.
        /// </summary>
        public string JobName;

        /// <summary>
        /// dataId is the job key and must be set by the caller; with null or empty the form shows
        /// only designer defaults. tableId, mailAccId and mailFmtId are overwritten from the job
        /// control entry during Load.
        /// </summary>
        public string dataId;
        public string tableId;
        public string mailAccId;
        public string mailFmtId;

        /// <summary>
        /// These rows come from the job control entry; OK writes into drRJob directly instead of
        /// into a copy made here.
        /// </summary>
        private DataRow drRJob = null;
        private DataRow drMacc = null;
        private DataRow drTable = null;
        private DataRow drMfmt = null;

        /// <summary>
        /// Column definitions of the target table; dtColumnDef, its DataTable, is both the key
        /// grid's data source and the reference list used to reconcile detail rows.
        /// </summary>
        private MstaDBTableColumnDef columnObj;

        private DataTable dtColumnDef = null;
        private DataTable dtMailFmtDetail = null;

        /// <summary>
        /// dtJobDetail holds one mapping row per target column (shown in dataGridView1), and
        /// JobDetail is the object whose saveTableData persists it on OK.
        /// </summary>
        private MstaDBReceiveJOBDetail JobDetail = null;
        private DataTable dtJobDetail = null;

        /// <summary>
        /// keyArry holds one ArrayList per selected key column: [column ID, condition type, fixed
        /// value]. KeyColumns is the raw CSV it was parsed from.
        /// </summary>
        ArrayList keyArry = new ArrayList();
        string KeyColumns = "";
        /// <summary>
        /// Index of the tab shown last, so that leaving the action tab (index 2) can copy the key
        /// grid into keyArry.
        /// </summary>
        private int nowTabPage = 0;

        /// <summary>
        /// Backing fields for the mail flag and open-state settings; -1 for a flag value means no
        /// flag chosen, which OK rejects when the matching mode is Update.
        /// </summary>
        private string _mailFlagMode = null;
        private string _mailOpenMode = null;
        private int _mailFlagValue = -1;
        private string _mailFlagFailMode = null;
        private string _mailOpenFailMode = null;
        private int _mailFlagFailValue = -1;

        //メールのフラグ値
        private int mailFlagValue
        {
            // Only indexes inside MFLAG_LIST are stored. With five flags, 2 is stored and the icon
            // and message at index 2 are shown; -1 or 5 leaves the stored value as it was and only
            // shows the unset text with no picture.
            get { return _mailFlagValue; }
            set
            {
                // The icon and message lists are indexed with the same value, so they must be at
                // least as long as MFLAG_LIST.
                if (value >= 0 && value < md1tbl.MFLAG_LIST.Length)
                {
                    _mailFlagValue = value;
                    pictureBox1.Image = md1tbl.MFLAG_ICON_LIST[value].ToBitmap();
                    lLabelFlag.Text = md1tbl.MFLAG_LIST_MSG[value];
                }
                else
                {
                    pictureBox1.Image = null;
                    lLabelFlag.Text = "未設定(ここをクリックして設定)";
                }
            }
        }
        /// <summary>
        /// Filter type and condition CSV as loaded; OK compares the new values with these to decide
        /// whether the job's filtered-mail records are cleared.
        /// </summary>
        private string before_Fillter_Type;
        private string before_Fillter_Condition;

        //メールのフラグ値
        private string mailFlagMode
        {
            get { return _mailFlagMode; }
            set
            {
                // The flag picker (label and picture) is visible for any mode other than NoUpdate,
                // including null.
                _mailFlagMode = value;
                if (value == MstaDBReceiveJOB.MailFlagMode_NoUpdate)
                {
                    lLabelFlag.Visible = false;
                    pictureBox1.Visible = false;
                }
                else
                {
                    lLabelFlag.Visible = true;
                    pictureBox1.Visible = true;
                }
            }
        }

        //メールフラグ変更設定
        private string mailOpenMode    
        {
            get { return _mailOpenMode; }
            set
            {
                // Plain storage, written by Load and by the open-state radios, and copied to
                // MailOpenMode on OK.
                _mailOpenMode = value;
            }
        }

        //メールのフラグ値
        private int mailFlagFailValue
        {
            get { return _mailFlagFailValue; }
            set
            {
                // Failure-case twin of mailFlagValue: out-of-range values only clear the picture
                // and show the unset text.
                if (value >= 0 && value < md1tbl.MFLAG_LIST.Length)
                {
                    _mailFlagFailValue = value;
                    pictureBox2.Image = md1tbl.MFLAG_ICON_LIST[value].ToBitmap();
                    lLabelFlagFail.Text = md1tbl.MFLAG_LIST_MSG[value];
                }
                else
                {
                    pictureBox2.Image = null;
                    lLabelFlagFail.Text = "未設定(ここをクリックして設定)";
                }
            }
        }

        //メールのフラグ値
        private string mailFlagFailMode
        {
            get { return _mailFlagFailMode; }
            set
            {
                _mailFlagFailMode = value;
                // Failure-case twin of mailFlagMode, toggling the failure flag picker.
                if (value == MstaDBReceiveJOB.MailFlagFailMode_NoUpdate)
                {
                    lLabelFlagFail.Visible = false;
                    pictureBox2.Visible = false;
                }
                else
                {
                    lLabelFlagFail.Visible = true;
                    pictureBox2.Visible = true;
                }
            }
        }

        //メールフラグ変更設定
        private string mailOpenFailMode
        {
            get { return _mailOpenFailMode; }
            set
            {
                // Failure-case twin of mailOpenMode, written to MailOpenFailMode on OK.
                _mailOpenFailMode = value;
            }
        }

        /// <summary>
        /// These must match the KCC_Cond combo items exactly: saveKeyArray compares cell text with
        /// KCC_cond_fix, and loadKeyArray writes these strings back into the cells.
        /// </summary>
        private const string KCC_cond_default = "項目設定値と同じ";
        private const string KCC_cond_fix = "固定値";

        public JobRSettingForm()
        {
            InitializeComponent();
        }

        //-------------------------------
        // 画面表示時
        //-------------------------------
        private void JobSettingForm_Load(object sender, EventArgs e)
        {
            // The first tab is selected before any early return, so even a form with no job opens
            // on the basic tab.
            tabControl1.SelectedIndex = 0;
            if ((dataId == null) || (dataId.Length == 0)) return;

            // All related rows and tables come from one job control entry; the null checks below
            // close the form before any control is filled when one of them is missing.
            MstaRJobContrl mRJobCtrl = MstaConfig.rjobctrl_list.getMstRJobControl(dataId);
            //受信ジョブテーブル
            drRJob = mRJobCtrl.drRJob;
            drMacc = mRJobCtrl.drMacc;
            drTable = mRJobCtrl.dataCtrl.drTable;
            drMfmt = mRJobCtrl.drMfmt;
            // On a missing row the form closes unfilled, so OK never writes to a null row.
            if ((drRJob == null) || (drMacc == null) || (drTable == null) || (drMfmt == null))
            {
                MessageBox.Show("データ取得に失敗しました。");
                Close();
                return;
            }

            tableId = mRJobCtrl.tableID;
            mailAccId = mRJobCtrl.mailAccountID;
            mailFmtId = mRJobCtrl.mFmtID;
            columnObj = mRJobCtrl.dataCtrl.dbTabColumn;
            dtColumnDef = columnObj.getDataTable();
            dtMailFmtDetail = mRJobCtrl.dbMailFmtDetail.getDataTable();
            JobDetail = mRJobCtrl.dbRJobDetail;
            dtJobDetail = mRJobCtrl.dtRJobDetail;
            // A missing column definition, mail format detail or job detail table also closes the
            // form, before Load changes the job row or the detail table.
            if ((dtColumnDef == null) || (dtMailFmtDetail == null) || (dtJobDetail == null))
            {
                MessageBox.Show("データ取得に失敗しました。");
                Close();
                return;
            }

            //受信ジョブ名称
            tbxJobName.Text = drRJob["JobName"].ToString();
            // The shown name is copied to JobName so the caller sees the stored name even when the
            // dialog is cancelled.
            JobName = tbxJobName.Text;

            //受信メールアカウント
            lblMailAccName.Text = "[" + drMacc["MailAccName"].ToString() + "]";
            // Table and format names are repeated in brackets on the basic, action and data
            // conversion tabs.
            lblTableName.Text = "[" + drTable["TableName"].ToString() + "]";
            lblTableName2.Text = "テーブル名：[" + drTable["TableName"].ToString() + "]";
            lblTableName3.Text = "[" + drTable["TableName"].ToString() + "]";
            lblMFmtName.Text = "[" + drMfmt["FormatName"].ToString() + "]";
            lblMFmtName2.Text = "[" + drMfmt["FormatName"].ToString() + "]";

            //実行方法
            cbxActionMode.DataSource = MstaDBReceiveJOB.ActionModeSelectValues;
            // DataSource is assigned before the member names and the selected value, so
            // SelectedValue is matched against the bound list; OK refuses to save while any of
            // these combos has no SelectedValue.
            cbxActionMode.DisplayMember = MstaConfig.SelMessage;
            cbxActionMode.ValueMember = MstaConfig.SelValue;
            cbxActionMode.SelectedValue = drRJob["ActionMode"].ToString();


            //状態
            cbxStatus.DataSource = MstaDBReceiveJOB.StatusSelectValues;
            cbxStatus.DisplayMember = MstaConfig.SelMessage;
            cbxStatus.ValueMember = MstaConfig.SelValue;
            cbxStatus.SelectedValue = drRJob["Status"].ToString();

            //警告方法
            cbxAlertMode.DataSource = MstaDBReceiveJOB.AlertModeSelectValues;
            cbxAlertMode.DisplayMember = MstaConfig.SelMessage;
            cbxAlertMode.ValueMember = MstaConfig.SelValue;
            cbxAlertMode.SelectedValue = drRJob["AlertMode"].ToString();

            // bool.Parse needs "True" or "False" text; OK stores these columns with
            // bool.ToString(), which produces exactly that.
            rdoRecvMailNonDelete.Checked = bool.Parse(drRJob["RecvMailNonDelete"].ToString());
            rdoRecvMailDelete.Checked = !rdoRecvMailNonDelete.Checked;
            // NumericUpDown throws when Value is outside Minimum..Maximum, and the designer leaves
            // those at their defaults, so the stored day count must fit that range.
            numRecvMailDeleteDays.Value = int.Parse(drRJob["RecvMailDeleteDays"].ToString());


            //受信モード（初期表示）
            cbxRecvAuto.Checked = bool.Parse(drRJob["RecvAuto"].ToString());
            rdoAutoInterval.Checked = bool.Parse(drRJob["RecvAutoInterval"].ToString());
            rdoAutoTime.Checked = bool.Parse(drRJob["RecvAutoTime"].ToString());

            //受信モード：定期実行時の設定
            tbxIntervalMin.Text = drRJob["IntervalMin"].ToString();

            //受信モード：定時実行時の設定
            string rTime = drRJob["TimeList"].ToString();
            // Empty text or a bare pair of quotes means no times.
            if (rTime == "" || rTime == "\"\"")
            {
                lbxTimeList.Items.Clear();
            }
            else
            {
                // Replace the list contents with the parsed time strings in their stored order.
                string[] strTime = MstaCsvUtil.SplitCSVString(rTime);
                lbxTimeList.Items.Clear();
                lbxTimeList.Items.AddRange(strTime);
            }

            //動作モード
            switch (drRJob["DousaMode"].ToString())
            {
                case MstaDBReceiveJOB.DousaMode_Insert:
                    rdoDousaInsert.Checked = true;
                    break;
                case MstaDBReceiveJOB.DousaMode_Update:
                    rdoDousaUpdate.Checked = true;
                    break;
                case MstaDBReceiveJOB.DousaMode_InsUpdate:
                    rdoDousaInsUpdate.Checked = true;
                    break;
                default:
                    rdoDousaInsert.Checked = true;
                    break;
            }

            //動作モード
            if (drRJob["InserKeyCheck"].ToString().Length > 0)
            {
                chkInserKeyCheck.Checked = bool.Parse(drRJob["InserKeyCheck"].ToString());
            }
            else
            {
                chkInserKeyCheck.Checked = false;
            }
            //更新タイプ
            if (drRJob["UpdateType"].ToString() == MstaDBReceiveJOB.UpdateType_First)
            {
                rdoUpdateTypeFirst.Checked = true;
                rdoUpdateTypeOne.Checked = false;
            }
            else
            {
                rdoUpdateTypeFirst.Checked = false;
                rdoUpdateTypeOne.Checked = true;
            }

            // The handler is called directly because the radio and check-box assignments above
            // raise it only when a value actually changes.
            rdoDousa_CheckedChanged(null, null);

            //更新キー項目
            KeyColumns = drRJob["KeyColumns"].ToString();
            // Parsed entries are read later as ArrayLists, one per key column.
            if ((KeyColumns != null) && (KeyColumns.Length > 0))
            {
                keyArry = MstaCsvUtil.CsvToArrayList2(KeyColumns, ',');
            }
            else
            {
                keyArry = new ArrayList();
            }

            // Only the ID and name columns are bound to dtColumnDef. The check, condition and
            // fixed-value cells are unbound, so their state lives in the grid and reaches the job
            // row only through keyArry.
            dataGridViewKeyColumns.AutoGenerateColumns = false;
            KCC_ClmID.DataPropertyName = "ID";
            KCC_ClmID.Visible = false;
            KCC_ClmName.DataPropertyName = "ColumnName";
            // Mono binds columns by DataPropertyName only when DataSource is set
            dataGridViewKeyColumns.DataSource = dtColumnDef;

            // Delete mode still loads everything so the job is shown read-only before deletion.
            if (actionType == ActionType.DELETE)
            {
                tbxJobName.Enabled = false;
                btnDelete.Visible = true;
                btnOK.Visible = false;
                tabControl1.Enabled = false;
            }

            // The key grid is filled now; entering the action tab later reloads it from keyArry.
            loadKeyArray();

            //フィルター条件：1回のみ
            if (drRJob["FillterOneTime"].ToString().Length > 0)
            {
                // An empty value defaults to checked here, unlike the insert key check, which
                // defaults to unchecked.
                chkbxOneTime.Checked = bool.Parse(drRJob["FillterOneTime"].ToString());
            }
            else
            {
                chkbxOneTime.Checked = true;
            }


            //フィルター条件：種類
            cbxFillterType.DataSource = MstaDBReceiveJOB.FillterTypeSelectValues;
            cbxFillterType.DisplayMember = MstaConfig.SelMessage;
            cbxFillterType.ValueMember = MstaConfig.SelValue;
            cbxFillterType.SelectedValue = drRJob["FillterType"].ToString();
            //条件の変更チェック用
            before_Fillter_Type = drRJob["FillterType"].ToString();
            before_Fillter_Condition = drRJob["Condition"].ToString();


            // Called directly so the condition editors get their enabled state even when assigning
            // SelectedValue raised no event.
            cbxFillterType_SelectedValueChanged(null, null);
            //フィルター条件：条件リスト
            string cnd = drRJob["Condition"].ToString();
            // Conditions are stored flat as triples (field, text, condition). The loop takes whole
            // triples only: with 7 fields, rows come from fields 0-2 and 3-5, and field 6 is
            // skipped.
            if ((cnd != null) && (cnd.Length > 0))
            {
                string[] cnds = MstaCsvUtil.SplitCSVString(cnd);
                for (int cu = 0; ((cu + 2) < cnds.Length); cu += 3)
                {
                    lstvCondition.Items.Add(new ListViewItem(new string[]{cnds[cu],cnds[cu+1],cnds[cu+2]}));
                }
            }

            bindingSource1.DataSource = dtJobDetail;
            // Detail rows are shown in the order of TableClmOrder, which the reconciliation below
            // copies from each column's DisplayOrder.
            bindingSource1.Sort = "TableClmOrder ASC";
            dataGridView1.AutoGenerateColumns = false;
            dataGridView1.DataSource = bindingSource1;

            // Columns are added as TableClmName (0), MapValue (1), FixedValue (2) and CalcString
            // (3); setCurrentData selects error cells by these indexes, so the order must stay as
            // it is.
            DataGridViewTextBoxColumn cl_text = new DataGridViewTextBoxColumn();
            cl_text.Name = "TableClmName";
            cl_text.DataPropertyName = "TableClmName";
            cl_text.HeaderText = "データ項目名(設定先)";
            cl_text.Width = 157;
            cl_text.ReadOnly = true;
            dataGridView1.Columns.Add(cl_text);

            // COLUMN_MAPP lists the MapValue choices: one row per mail format field (name shown,
            // ID stored), then one per fixed data entry (name shown, code stored).
            DataTable dt = new DataTable("COLUMN_MAPP");
            DataColumn cl0 = new DataColumn();
            cl0.ColumnName = "DISPLAY_NAME";
            cl0.DataType = typeof(string);
            dt.Columns.Add(cl0);
            DataColumn cl1 = new DataColumn();
            cl1.ColumnName = "VALUE_STR";
            cl1.DataType = typeof(string);
            dt.Columns.Add(cl1);

            foreach (DataRow md_row in dtMailFmtDetail.Rows)
            {
                DataRow tmpDr = dt.NewRow();
                tmpDr["DISPLAY_NAME"] = md_row["ClmName"];
                tmpDr["VALUE_STR"] = md_row["ID"];
                dt.Rows.Add(tmpDr);
            }

            // Fixed data codes begin with FixedData_prefix, which OK uses to tell them from mail
            // format field IDs.
            foreach (string[] arry in MstaDBReceiveJOBDetail.FixedDataList)
            {
                DataRow tmpDr = dt.NewRow();
                tmpDr["VALUE_STR"] = arry[0];
                tmpDr["DISPLAY_NAME"] = arry[1];
                dt.Rows.Add(tmpDr);
            }

            DataGridViewComboBoxColumn cl2 = new DataGridViewComboBoxColumn();
            cl2.MaxDropDownItems = 15;
            cl2.DataSource = dt;
            cl2.FlatStyle = FlatStyle.Standard;
            cl2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            cl2.Name = "MapValue";
            cl2.DataPropertyName = "MapValue";
            cl2.ValueMember = "VALUE_STR";
            cl2.DisplayMember = "DISPLAY_NAME";
            cl2.HeaderText = "メール項目..etc";
            cl2.Width = 129;

            dataGridView1.Columns.Add(cl2);
            // Mono: a combo cell shows its value and stores the shown name (DisplayMember/ValueMember unused), so swap them here
            dataGridView1.CellFormatting += delegate(object s, DataGridViewCellFormattingEventArgs ce)
            {
                // Cells in the MapValue column hold VALUE_STR; at display time the matching
                // DISPLAY_NAME is shown. A value with no match, such as an empty cell, leaves
                // FormattingApplied false and default formatting applies.
                if (ce.ColumnIndex == cl2.Index) ce.FormattingApplied = swapMapValue(dt, "VALUE_STR", "DISPLAY_NAME", ce);
            };
            dataGridView1.CellValueChanged += delegate(object s, DataGridViewCellEventArgs ce)
            {
                // After an edit the cell holds a display name, which is swapped for its VALUE_STR.
                // Writing the cell raises this handler again, and that call changes nothing unless
                // the stored value also equals some display name.
                if (ce.ColumnIndex != cl2.Index || ce.RowIndex < 0) return;
                DataGridViewCell cell = dataGridView1.Rows[ce.RowIndex].Cells[ce.ColumnIndex];
                ConvertEventArgs cv = new ConvertEventArgs(cell.Value, typeof(string));
                if (swapMapValue(dt, "DISPLAY_NAME", "VALUE_STR", cv)) cell.Value = cv.Value;
            };

            // Fixed value text is checked on OK against the target column type and is allowed only
            // when the mapping is the fixed-value entry.
            cl_text = new DataGridViewTextBoxColumn();
            cl_text.Name = "FixedValue";
            cl_text.DataPropertyName = "FixedValue";
            cl_text.HeaderText = KCC_cond_fix;
            cl_text.Width = 83;
            cl_text.ReadOnly = false;
            dataGridView1.Columns.Add(cl_text);

            // Calculation text is checked on OK with calcStringCheck for the target column type.
            cl_text = new DataGridViewTextBoxColumn();
            cl_text.Name = "CalcString";
            cl_text.DataPropertyName = "CalcString";
            cl_text.HeaderText = "計算式";
            cl_text.Width = 79;
            cl_text.ReadOnly = false;
            dataGridView1.Columns.Add(cl_text);

            //データはあったが一致しているものがなかったので削除する。
            foreach (DataRow row in dtJobDetail.Rows)
            {
                // Detail rows whose TableClmID no longer matches any column definition are marked
                // deleted; the loops here and in OK skip rows already in the Deleted state.
                if (row.RowState != DataRowState.Deleted)
                {
                    string target_id = row["TableClmID"].ToString();
                    bool found_f = false;
                    foreach (DataRow row2 in dtColumnDef.Rows)
                    {
                        string tmp_id = row2["ID"].ToString();
                        if (tmp_id == target_id)
                        {
                            found_f = true;
                            break;
                        }
                    }

                    if (!found_f)
                    {
                        row.BeginEdit();
                        row.Delete();
                        row.EndEdit();
                    }
                }
            }

            //ReceiveMailConvertDetailの内容をJobDetailへ反映
            //   （更新対象の項目には受信ジョブ詳細ににチェック）
            foreach (DataRow dr_column in dtColumnDef.Rows)
            {
                // Each column definition ends with a detail row: a new one with a fresh Guid and
                // timestamps when missing, or the existing one with its name and order refreshed.
                // These changes reach storage only through JobDetail.saveTableData on OK.
                if (dr_column.RowState != DataRowState.Deleted)
                {
                    string target_id = dr_column["ID"].ToString();
                    string target_name = dr_column["ColumnName"].ToString();
                    string target_order = dr_column["DisplayOrder"].ToString();

                    DataRow dr_exist = null;
                    foreach (DataRow dr_job_d in dtJobDetail.Rows)
                    {
                        // The first live detail row with the column's ID is used.
                        if ((dr_job_d.RowState != DataRowState.Deleted) && (target_id == dr_job_d["TableClmID"].ToString()))
                        {
                            dr_exist = dr_job_d;
                            break;
                        }
                    }
                    if (dr_exist == null)
                    {
                        DataRow dr_new = dtJobDetail.NewRow();
                        dr_new["ID"] = Guid.NewGuid();
                        dr_new["JobID"] = dataId;
                        dr_new["TableID"] = tableId;

                        dr_new["TableClmID"] = target_id;
                        dr_new["TableClmName"] = target_name;
                        dr_new["TableClmOrder"] = target_order;

                        dr_new["CreateDate"] = DateTime.Now;
                        dr_new["LastUpdateDate"] = DateTime.Now;

                        dtJobDetail.Rows.Add(dr_new);
                    }
                    else
                    {
                        if (target_name != dr_exist["TableClmName"].ToString())
                        {
                            dr_exist["TableClmName"] = target_name;
                        }

                        if (target_order != dr_exist["TableClmOrder"].ToString())
                        {
                            dr_exist["TableClmOrder"] = target_order;
                        }
                    }
                }
            }


            //メールフラグ設定:成功時
            if (drRJob["MailOpenMode"].ToString().Length > 0)
            {
                // An empty mode defaults to MailOpen. Checking a radio raises its handler, which
                // replaces mailOpenMode with the radio's Tag; checking the radio that the designer
                // already checked raises nothing, so the stored text stays.
                mailOpenMode = drRJob["MailOpenMode"].ToString();
            }
            else
            {
                mailOpenMode = MstaDBReceiveJOB.MailOpenMode_MailOpen;
            }

            // Any mode other than MailOpen selects the not-opened radio.
            if (mailOpenMode == MstaDBReceiveJOB.MailOpenMode_MailOpen)
            {
                radioMailOpenUpdateOpen.Checked = true;
            }
            else
            {
                radioMailOpenUpdateClose.Checked = true;
            }

            if (drRJob["MailFlagMode"].ToString().Length > 0)
            {
                // An empty flag mode defaults to NoUpdate, which hides the flag picker through the
                // property setter.
                mailFlagMode = drRJob["MailFlagMode"].ToString();
            }
            else
            {
                mailFlagMode = MstaDBReceiveJOB.MailFlagMode_NoUpdate;
            }

            // Update mode starts at flag 0, then takes the stored value when it parses. A stored
            // "abc" keeps 0. A stored out-of-range number keeps 0 as the value but shows the unset
            // text.
            if (mailFlagMode == MstaDBReceiveJOB.MailFlagMode_Update)
            {
                radioFlagUpdate.Checked = true;
                int tmp_mailFlagValue = 0;
                mailFlagValue = 0;
                if (int.TryParse(drRJob["MailFlagValue"].ToString(), out tmp_mailFlagValue))
                {
                    mailFlagValue = tmp_mailFlagValue;
                }
            }
            else
            {
                // Checking the no-update radio raises radioFlag_CheckedChanged, which sets
                // mailFlagMode from the radio's Tag.
                radioFlagNoUpdate.Checked = true;
             }

            //メールフラグ設定:失敗時
            if (drRJob["MailOpenFailMode"].ToString().Length > 0)
            {
                // Failure settings follow the same defaults and radio logic as the success
                // settings above.
                mailOpenFailMode = drRJob["MailOpenFailMode"].ToString();
            }
            else
            {
                mailOpenFailMode = MstaDBReceiveJOB.MailOpenFailMode_MailOpen;
            }

            if (mailOpenFailMode == MstaDBReceiveJOB.MailOpenFailMode_MailOpen)
            {
                radioMailOpenFailUpdateOpen.Checked = true;
            }
            else
            {
                radioMailOpenFailUpdateClose.Checked = true;
            }

            if (drRJob["MailFlagFailMode"].ToString().Length > 0)
            {
                mailFlagFailMode = drRJob["MailFlagFailMode"].ToString();
            }
            else
            {
                mailFlagFailMode = MstaDBReceiveJOB.MailFlagFailMode_NoUpdate;
            }
            if (mailFlagFailMode == MstaDBReceiveJOB.MailFlagFailMode_Update)
            {
                radioFlagFailUpdate.Checked = true;
                // As on success: start at flag 0 and take the stored failure value when it parses.
                mailFlagFailValue = 0;
                int tmp_mailFlagFailValue;
                if (int.TryParse(drRJob["MailFlagFailValue"].ToString(), out tmp_mailFlagFailValue))
                {
                    mailFlagFailValue = tmp_mailFlagFailValue;
                }
            }
            else
            {
                radioFlagFailNoUpdate.Checked = true;
              }


            // Menus are built after the values are set; the menu items are what later change
            // mailFlagValue and mailFlagFailValue.
            flagMenuBuild();

            // Restores the saved form and grid layout; JobRSettingForm_FormClosing stores them
            // again.
            MstaFormSetting.getForm(this);
            MstaFormSetting.getGridView(this.Name, "", dataGridView1);
        }

        //OKボタンが押された
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Each check below selects the failing tab (0 basic, 1 filter, 2 action, 3 data
            // conversion), focuses the control, shows a message and returns with the form still
            // open. Fields written into drRJob before a failing check stay written, but neither
            // table is saved.
            if (actionType != ActionType.UPDATE) return;

            //ジョブ名称
            if ((tbxJobName.Text == null) || (tbxJobName.Text.Length == 0))
            {
                tabControl1.SelectedIndex = 0;
                tbxJobName.Focus();
                MessageBox.Show("ジョブ名称を入力してください。");
                return;
            }
            // An empty name is refused before it is stored.
            drRJob["JobName"] = tbxJobName.Text;

            //動作モード
            if (cbxActionMode.SelectedValue == null)
            {
                tabControl1.SelectedIndex = 0;
                cbxActionMode.Focus();
                MessageBox.Show("動作モードを指定してください。");
                return;
            }
            // The basic tab's combos are checked and stored in order: action mode, status, then
            // alert mode.
            drRJob["ActionMode"] = cbxActionMode.SelectedValue;

            //状態
            if (cbxStatus.SelectedValue == null)
            {
                tabControl1.SelectedIndex = 0;
                cbxStatus.Focus();
                MessageBox.Show("状態を指定してください。");
                return;
            }
            drRJob["Status"] = cbxStatus.SelectedValue;

            //警告方法
            if (cbxAlertMode.SelectedValue == null)
            {
                tabControl1.SelectedIndex = 0;
                cbxAlertMode.Focus();
                MessageBox.Show("エラー時の警告方法を指定してください。");
                return;
            }
            // cbxAlertMode is hidden in the designer but still has to hold a value before the job
            // can be saved.
            drRJob["AlertMode"] = cbxAlertMode.SelectedValue;

            //受信モード
            int tmp_int;
            // The interval is checked only for automatic interval receipt: "" and "0" are refused,
            // and text such as "99999999999" fails TryParse because it overflows int. In any other
            // mode the text is cleared, so IntervalMin is stored empty.
            if (cbxRecvAuto.Checked == true && rdoAutoInterval.Checked == true)
            {
                if (tbxIntervalMin.Text.Length <= 0)
                {
                    tabControl1.SelectedIndex = 0;
                    tbxIntervalMin.Focus();
                    MessageBox.Show("実行間隔（分）を指定してください。");
                    return;
                }
                else if (int.TryParse(tbxIntervalMin.Text, out tmp_int) == false)
                {
                    tabControl1.SelectedIndex = 0;
                    tbxIntervalMin.Focus();
                    MessageBox.Show("実行間隔（分）は数値を指定してください。");
                    return;
                }
                else if (tmp_int < 1)
                {
                    tabControl1.SelectedIndex = 0;
                    tbxIntervalMin.Focus();
                    MessageBox.Show("実行間隔（分）は１分以上を指定してください。");
                    return;
                }
            }
            else
            {
                tbxIntervalMin.Text = "";
            }
            // At least one time is needed only for automatic timed receipt.
            if (cbxRecvAuto.Checked == true && rdoAutoTime.Checked == true && lbxTimeList.Items.Count == 0)
            {
                tabControl1.SelectedIndex = 0;
                lbxTimeList.Focus();
                MessageBox.Show("実行時刻を指定してください。");
                return;
            }
            drRJob["RecvMailNonDelete"] = rdoRecvMailNonDelete.Checked.ToString();
            // The decimal Value is written as its text and parsed back to int, so a whole value
            // such as 3 is stored as 3.
            drRJob["RecvMailDeleteDays"] = int.Parse(numRecvMailDeleteDays.Value.ToString());
            drRJob["RecvAuto"] = cbxRecvAuto.Checked.ToString();
            drRJob["RecvAutoInterval"] = rdoAutoInterval.Checked.ToString();
            drRJob["RecvAutoTime"] = rdoAutoTime.Checked.ToString();
            drRJob["IntervalMin"] = tbxIntervalMin.Text;

            //受信モード
            sortTimeList();
            string[] times = new string[lbxTimeList.Items.Count];
            int i = 0;
            foreach (string time in lbxTimeList.Items)
            {
                times[i] = time;
                i++;
            }
            drRJob["TimeList"] = MstaCsvUtil.CreateCSVString(times);

            //フィルター設定
            if (cbxFillterType.SelectedValue == null)
            {
                tabControl1.SelectedIndex = 1;
                cbxFillterType.Focus();
                MessageBox.Show("フィルター条件を指定してください。");
                return;
            }
            drRJob["FillterType"] = cbxFillterType.SelectedValue;
            // The selected type is kept as a string for the change comparison at the end.
            string wk_fil_type = (string)cbxFillterType.SelectedValue;
            //フィルター条件：1回のみ
            if (chkbxOneTime.Checked)
            {
                drRJob["FillterOneTime"] = true;
            }
            else
            {
                drRJob["FillterOneTime"] = false;
            }

            //フィルター条件リスト
            ArrayList arry = new ArrayList();
            // Each list row becomes three flat fields in the order (field, text, condition) that
            // Load reads back in triples.
            foreach (ListViewItem lvi in lstvCondition.Items)
            {
                arry.Add(lvi.SubItems[0].Text);
                arry.Add(lvi.SubItems[1].Text);
                arry.Add(lvi.SubItems[2].Text);
            }
            string[] tmpstr = (string[])arry.ToArray(typeof(string));
            drRJob["Condition"] = MstaCsvUtil.CreateCSVString(tmpstr);
            // The same CSV text is kept for comparison with the value loaded, so even reordering
            // the conditions counts as a change.
            string wk_fil_condition = MstaCsvUtil.CreateCSVString(tmpstr);

            //動作設定
            bool ReqIsKeyCheck = true;
            if (rdoDousaInsert.Checked)
            {
                drRJob["DousaMode"] = MstaDBReceiveJOB.DousaMode_Insert;
                // InserKeyCheck is written only in insert mode; other modes leave the loaded value
                // in the row.
                if (chkInserKeyCheck.Checked)
                {
                    drRJob["InserKeyCheck"] = true;
                }
                else
                {
                    drRJob["InserKeyCheck"] = false;
                    ReqIsKeyCheck = false;
                }
            }
            else if (rdoDousaUpdate.Checked)
            {
                drRJob["DousaMode"] = MstaDBReceiveJOB.DousaMode_Update;
            }
            else
            {
                drRJob["DousaMode"] = MstaDBReceiveJOB.DousaMode_InsUpdate;
            }

            //更新タイプ
            if (rdoUpdateTypeFirst.Checked)
            {
                drRJob["UpdateType"] = MstaDBReceiveJOB.UpdateType_First;
            }
            else
            {
                drRJob["UpdateType"] = MstaDBReceiveJOB.UpdateType_One;
            }

            if (ReqIsKeyCheck)
            {
                // The grid is read again so edits made without leaving the action tab are
                // included.
                saveKeyArray();
                if (keyArry.Count <= 0)
                {
                    tabControl1.SelectedIndex = 2;
                    dataGridViewKeyColumns.Focus();
                    MessageBox.Show("更新キー項目の設定をして下さい。");
                    return;
                }
                else
                {
                    foreach (ArrayList arry2 in keyArry)
                    {
                        // A key with the fixed condition needs a value; its fixed-value cell is
                        // found by column ID and selected before the message is shown.
                        if (arry2[1].ToString() == MstaDBReceiveJOB.KeyColumns_type_fix)
                        {
                            if ((arry2[2] == null) || (arry2[2].ToString().Length == 0))
                            {
                                tabControl1.SelectedIndex = 2;
                                dataGridViewKeyColumns.ClearSelection();
                                foreach (DataGridViewRow dgvrow in dataGridViewKeyColumns.Rows)
                                {
                                    if (dgvrow.Cells[KCC_ClmID.Name].Value.ToString() == arry2[0].ToString())
                                    {
                                        dgvrow.Cells[KCC_FixVal.Name].Selected = true;
                                        break;
                                    }
                                }
                                MessageBox.Show("更新キー項目の固定値が未入力です。入力して下さい");
                                return;
                            }

                        }
                    }
                }
                // Keys are stored in the same list-of-lists CSV form that Load parses with
                // CsvToArrayList2.
                drRJob["KeyColumns"] = MstaCsvUtil.ArrayList2ToCsv(keyArry, ',');
            }
            else
            {
                // When keys are not required, any selections in the grid are dropped and
                // KeyColumns is cleared to DBNull.
                drRJob["KeyColumns"] = System.DBNull.Value;
            }

            // Each live detail row is checked in order; the first problem stops the save and
            // selects the cell at fault.
            foreach (DataRow dr_job_d in dtJobDetail.Rows)
            {
                if (dr_job_d.RowState != DataRowState.Deleted)
                {
                    bool found_f = false;
                    string target_id = dr_job_d["TableClmID"].ToString();
                    string target_type = null;
                    string target_name = null;
                    string map_type = null;
                    string map_type_name = null;
                    //このデータ項目のタイプを取得する
                    foreach (DataRow column_dr in dtColumnDef.Rows)
                    {
                        string tmp_id = column_dr["ID"].ToString();
                        if (target_id == tmp_id)
                        {
                            target_type = column_dr["ColumnType"].ToString();
                            target_name = column_dr["ColumnName"].ToString();
                            break;
                        }
                    }

                    string tgt_type_name = MstaDBTableColumnDef.getTypeName(target_type);

                    //変換方法が選択されていなければ空にしておく。
                    string tmp_mapvalue = dr_job_d["MapValue"].ToString();
                    // No mapping clears MapType, MapStr and MapValue; the fixed value and
                    // calculation checks below still run for the row.
                    if (tmp_mapvalue.Length == 0)
                    {
                        dr_job_d["MapType"] = System.DBNull.Value;
                        dr_job_d["MapStr"] = System.DBNull.Value;
                        dr_job_d["MapValue"] = System.DBNull.Value;
                    }
                    //変換方法が指定されている場合はチェックする
                    else
                    {
                        // A read-only column may be mapped only when it is a key with the
                        // same-as-field condition and the mode is always-update; mapping it in
                        // insert mode is refused even if it is a key.
                        bool isKeyC = false;
                        foreach (ArrayList arry2 in keyArry)
                        {
                            if ((arry2[0].ToString() == target_id) && (arry2[1].ToString() == MstaDBReceiveJOB.KeyColumns_type_default))
                            {
                                isKeyC = true;
                                break;
                            }
                        }
                        if ((MstaDBTableColumnDef.isReadOnlyColumn(target_type)) && ((isKeyC == false) || (!rdoDousaUpdate.Checked)))
                        {
                            tabControl1.SelectedIndex = 3;
                            dataGridView1.Focus();
                            setCurrentData(dr_job_d, 1);
                            MessageBox.Show("項目タイプ「" + tgt_type_name + "」項目「" + target_name + "」は読み取り専用です。指定できるの動作モードが「常に更新」の場合のキー項目としてのみです。");
                            return;

                        }
                        //指定された変換元が固定値でなければ、メールフォーマットの項目が指定されている
                        if (!tmp_mapvalue.StartsWith(MstaDBReceiveJOBDetail.FixedData_prefix)) //MapValueやFixedValueなどが入る時は[○○]になっている仕様のため、そうじゃなければ値が入っている
                        {
                            // A mail format field is chosen: MapStr takes the field's name and
                            // map_type its type. When no format row has that ID, MapStr stays
                            // DBNull and map_type stays null, which the check below refuses.
                            dr_job_d["MapType"] = MstaDBReceiveJOBDetail.MapType_Mfmt;
                            dr_job_d["MapStr"] = System.DBNull.Value;
                            foreach (DataRow md_row in dtMailFmtDetail.Rows)
                            {
                                string tmp_id = md_row["ID"].ToString();
                                string tmp_name = md_row["ClmName"].ToString();
                                if (tmp_mapvalue == tmp_id)
                                {
                                    map_type = md_row["ClmType"].ToString();
                                    map_type_name = tmp_name;
                                    dr_job_d["MapStr"] = tmp_name;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // A fixed data code is chosen: MapStr holds the code itself, and only
                            // the fixed-value code sets found_f, which skips the type
                            // compatibility test and requires FixedValue text instead.
                            dr_job_d["MapType"] = MstaDBReceiveJOBDetail.MapType_FixedData;
                            dr_job_d["MapStr"] = tmp_mapvalue;
                            map_type = MstaDBReceiveJOBDetail.getFixedDataType(tmp_mapvalue);
                            map_type_name = MstaDBReceiveJOBDetail.getFixedDataName(tmp_mapvalue);
                            if (tmp_mapvalue == MstaDBReceiveJOBDetail.FixedData_FixedValue)
                            {
                                found_f = true;
                            }
                        }

                        //指定されたタイプが適するかを検査(固定値の時以外)
                        if ((map_type == null) || (target_type == null))
                        {
                            tabControl1.SelectedIndex = 3;
                            dataGridView1.Focus();
                            setCurrentData(dr_job_d, 1);
                            MessageBox.Show("更新項目のチェックに失敗しました。別の項目を指定してください。");
                            return;
                        }

                        if (found_f == false)
                        {
                            // canDataConvType decides whether the source type can convert to the
                            // target type; the message names both types.
                            bool typechk_tmp = MfmtColumnData.canDataConvType(map_type, target_type);

                            if (typechk_tmp == false)
                            {
                                tabControl1.SelectedIndex = 3;
                                dataGridView1.Focus();
                                setCurrentData(dr_job_d, 1);
                                MessageBox.Show(
                                    "データ変換で指定した項目が不正です。" +
                                    "\nデータ項目「" + target_name + "」は、" +
                                    tgt_type_name + "タイプですが、" +
                                    "\n指定した「" + map_type_name + "」は、" +
                                    MstaConfig.getMessageSelectValues(MfmtColumnData.ColumnTypeSelectValues, map_type) + "タイプですので、データを変換することができません。" +
                                    "\n設定内容を変更してください。");
                                return;
                            }
                        }
                    }
                    //変換方法が固定値の場合、FixedValueの値のチェック
                    if (found_f == true)
                    {
                        // With the fixed-value mapping, FixedValue must be non-empty and pass
                        // typeValueCheck for the target type; the cell selected is FixedValue
                        // (index 2).
                        if (dr_job_d["FixedValue"].ToString().Length <= 0)
                        {
                            tabControl1.SelectedIndex = 3;
                            dataGridView1.Focus();
                            setCurrentData(dr_job_d, 2);
                            MessageBox.Show("固定値が未設定です。指定してください。");
                            return;
                        }
                        string fv = dr_job_d["FixedValue"].ToString();
                        string errMsg;
                        if (!MstaDBTableColumnDef.typeValueCheck(target_type, fv, out errMsg))
                        {
                            tabControl1.SelectedIndex = 3;
                            dataGridView1.Focus();
                            setCurrentData(dr_job_d, 2);
                            MessageBox.Show("指定された固定値「" + fv + "」は、項目タイプ「" + tgt_type_name + "」に適していません。適切な内容を設定してください。\r\n" + errMsg);
                            return;
                        }
                    }
                    else
                    {
                        // FixedValue text is refused when the mapping is anything other than the
                        // fixed-value entry, including no mapping at all.
                        if (dr_job_d["FixedValue"].ToString().Length > 0)
                        {
                            tabControl1.SelectedIndex = 3;
                            dataGridView1.Focus();
                            setCurrentData(dr_job_d, 1);
                            MessageBox.Show("固定値を指定する場合は、設定内容に[固定値]を指定して下さい。");
                            return;
                        }
                    }

                    // Any calculation text must pass calcStringCheck for the target type, and its
                    // error text is shown unchanged.
                    if (dr_job_d["CalcString"].ToString().Length > 0)
                    {
                        string calstr = dr_job_d["CalcString"].ToString();
                        string errmsg = "";
                        if (MstaDBTableColumnDef.calcStringCheck(target_type, calstr, out errmsg) == false)
                        {
                            tabControl1.SelectedIndex = 3;
                            dataGridView1.Focus();
                            setCurrentData(dr_job_d, 3);
                            MessageBox.Show(errmsg);
                            return;
                        }
                    }
                }
            }

            // Every key with the same-as-field condition needs a live detail row with a mapping;
            // keys with the fixed condition take their value from the key grid instead.
            if (ReqIsKeyCheck)
            {
                foreach (ArrayList arry2 in keyArry)
                {
                    if (arry2[1].ToString() == MstaDBReceiveJOB.KeyColumns_type_default)
                    {
                        string keyStr = arry2[0].ToString();
                        bool found_f = false;
                        foreach (DataRow dr_job_d in dtJobDetail.Rows)
                        {
                            if ((dr_job_d.RowState != DataRowState.Deleted) && (keyStr == dr_job_d["TableClmID"].ToString()))
                            {
                                if (dr_job_d["MapType"] == System.DBNull.Value)
                                {
                                    tabControl1.SelectedIndex = 3;
                                    dataGridView1.Focus();
                                    setCurrentData(dr_job_d, 1);
                                    MessageBox.Show("キーに指定した項目の変換方法が指定されていません。");
                                    return;
                                }
                                else
                                {
                                    found_f = true;
                                    break;
                                }
                            }
                        }
                        // No live detail row exists for the key's column ID.
                        if (found_f == false)
                        {
                            tabControl1.SelectedIndex = 3;
                            dataGridView1.Focus();
                            MessageBox.Show("キーに指定した項目の変換方法が指定されていません。");
                            return;
                        }
                    }
                }
            }

            // The mail tab settings are written last. A flag value is required only in Update
            // mode, and MailFlagValue is written in either mode, possibly -1 when no flag was ever
            // chosen.
            drRJob["MailOpenMode"] = mailOpenMode;
            if ((mailFlagMode == MstaDBReceiveJOB.MailFlagMode_Update) && (mailFlagValue < 0 || mailFlagValue >= md1tbl.MFLAG_LIST.Length))
            {
                lLabelFlag.Focus();
                MessageBox.Show("更新するフラグの値が設定されていません。");
                return;
            }
            drRJob["MailFlagMode"] = mailFlagMode;
            drRJob["MailFlagValue"] = mailFlagValue;

            drRJob["MailOpenFailMode"] = mailOpenFailMode;
            if (mailFlagFailMode == MstaDBReceiveJOB.MailFlagFailMode_Update)
            {
                if (mailFlagFailValue < 0 || mailFlagFailValue >= md1tbl.MFLAG_LIST.Length)
                {
                    lLabelFlagFail.Focus();
                    MessageBox.Show("更新するフラグの値が設定されていません。");
                    return;
                }
            }
            drRJob["MailFlagFailMode"] = mailFlagFailMode;
            drRJob["MailFlagFailValue"] = mailFlagFailValue;

            // The detail table is saved before the job table, and only after every check above has
            // passed.
            JobDetail.saveTableData();

            MstaConfig.meta_receiveJob.saveTableData();

            //フィルターの内容が変更されていたら
            if ((before_Fillter_Type != wk_fil_type) || (before_Fillter_Condition != wk_fil_condition))
            {
                //メールフィルタ済特別管理
                MstaDBMailFilterUIDL.deleteAllData(dataId, drRJob["DataFileName"].ToString());
            }

            this.JobName = tbxJobName.Text;
            // finishType becomes OK only on this path, after both saves.
            finishType = FinishType.OK;

            Close();
        }

        //削除ボタンが押された
        private void btnDelete_Click(object sender, EventArgs e)
        {
            // Runs only in DELETE mode and only after the user confirms the dialog.
            if (actionType != ActionType.DELETE)
            {
                return;
            }

            if (MessageBox.Show("受信ジョブ「" + tbxJobName.Text + "」を削除します。受信メールデータが全て削除されます。よろしいですか？", "削除確認", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
            {
                return;
            }

            DataRow dr = MstaConfig.meta_receiveJob.getRow(dataId);
            // An active job with automatic receipt is first set to Stop and saved, and then the
            // thread sleeps for one second before the teardown begins.
            if ((dr["Status"].ToString() == MstaDBReceiveJOB.Status_Active) &&
                (bool.Parse(dr["RecvAuto"].ToString()) == true))
            {
                dr["Status"] = MstaDBReceiveJOB.Status_Stop; //一応使用しないようステータスを変更しておく
                MstaConfig.meta_receiveJob.saveTableData();
                Thread.Sleep(1000);
            }

            //受信ジョブ制御から削除
            MstaConfig.rjobctrl_list.removeMstaDataControl(dataId);

            //メール制御からも削除
            MstaMailContrl mmctrl = MstaConfig.mctrl_list.getMstMailControlNoNewObj(dataId);
            if (mmctrl != null)
            {
                MstaConfig.mctrl_list.removeMstMailControl(dataId);
            }
            //受信メールテーブルの削除前に
            string dataFileName = MstaConfig.meta_receiveJob.getRow(dataId)["DataFileName"].ToString();

            //受信ジョブ詳細テーブルからレコードを削除
            MstaDBReceiveJOBDetail rJblDetail = new MstaDBReceiveJOBDetail();
            // Detail rows are deleted first. The job row is then flagged with DeleteFlag, saved
            // and re-read, rather than removed.
            rJblDetail.deleteAllJobData(dataId);

            //受信ジョブテーブルからレコードを削除
            MstaConfig.meta_receiveJob.getRow(dataId)["DeleteFlag"] = true;
            MstaConfig.meta_receiveJob.saveTableData();
            MstaConfig.meta_receiveJob.readTableData();

            //受信メールテーブルを削除
            MstaDBMailHead.dropMailDataTable(dataId, dataFileName);

            //テーブル格納ディレクトリを削除
            if (Directory.Exists(MailCommon.GetMessageRootDirPath(dataId)))
            {
                // The job's message directory is deleted recursively with all its contents.
                Directory.Delete(MailCommon.GetMessageRootDirPath(dataId), true);
            }

            // Deletion also reports OK so the caller can refresh.
            finishType = FinishType.OK;
            Close();
        }

        /// <summary>
        /// MapValue の候補（COLUMN_MAPP）で e.Value の from 列に当たる行があれば、その to 列の値に置き換える
        /// </summary>
        private static bool swapMapValue(DataTable dt, string from, string to, ConvertEventArgs e)
        {
            foreach (DataRow r in dt.Rows)
            {
                if (r[from].Equals(e.Value))
                {
                    e.Value = r[to];
                    return true;
                }
            }
            return false;
        }

        private void setDataGridRowColumn(DataRow dr, string columnName)
        {
        }
        /// <summary>
        /// Returns null when the binding source has no current row view.
        /// </summary>
        private DataRow getNowRow()
        {
            if (getNowRowView() == null)
            {
                return null;
            }
            return getNowRowView().Row;
        }
        private DataRowView getNowRowView()
        {
            return (DataRowView)bindingSource1.Current;
        }
        private DataView getDataView()
        {
            return ((DataRowView)bindingSource1.Current).DataView;
        }

        private void setCurrentData(DataRow dr, int sel)
        {
            // Clears the current cell, then selects column index sel in the grid row whose bound
            // row has the same ID as dr: 1 MapValue, 2 FixedValue, 3 CalcString.
            dataGridView1.CurrentCell.Selected = false;
            dataGridView1.CurrentCell = null;
            foreach (DataGridViewRow r in dataGridView1.Rows)
            {
                string tmpid = ((DataRowView)r.DataBoundItem).Row["ID"].ToString();
                if (tmpid == dr["ID"].ToString())
                {
                    r.Cells[sel].Selected = true;
                    break;
                }
            }
        }
        private int getDataRowCount()
        {
            return dataGridView1.RowCount;
        }

        //------------------------------------------
        // キャンセルボタン押下
        //------------------------------------------
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Nothing is written here; Load's changes to the detail table are saved only by OK.
            finishType = FinishType.CANCEL;
            //受信設定フォームを終了する
            Close();
        }

        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Saving runs before loading, so leaving the action tab keeps its edits in keyArry and
            // coming back restores them. For example, 2 to 3 saves, and 3 back to 2 loads.
            if (nowTabPage == 2)
            {
                saveKeyArray();
            }
            if (tabControl1.SelectedIndex == 2)
            {
                loadKeyArray();
            }
            nowTabPage = tabControl1.SelectedIndex;
        }

        private void saveKeyArray()
        {
            // keyArry is rebuilt from checked rows only, each as [ID, type, value]. A checked row
            // with the fixed condition and value "A" gives [ID, KeyColumns_type_fix, "A"]; a
            // checked row with the other condition gives [ID, KeyColumns_type_default, ""].
            // Unchecked rows are left out.
            keyArry = new ArrayList();
            foreach (DataGridViewRow row in dataGridViewKeyColumns.Rows)
            {
                // A null check cell counts as unchecked; any other value is cast to bool.
                if ((row.Cells[KCC_Check.Name].Value != null) && (((bool)row.Cells[KCC_Check.Name].Value) == true))
                {
                    ArrayList arry = new ArrayList();
                    string vstr = "";
                    arry.Add(row.Cells[KCC_ClmID.Name].Value.ToString());
                    if ((row.Cells[KCC_Cond.Name].Value != null) && (row.Cells[KCC_Cond.Name].Value.ToString() == KCC_cond_fix))
                    {
                        arry.Add(MstaDBReceiveJOB.KeyColumns_type_fix);
                        if (row.Cells[KCC_FixVal.Name].Value != null)
                        {
                            vstr = row.Cells[KCC_FixVal.Name].Value.ToString();
                        }
                    }
                    else
                    {
                        arry.Add(MstaDBReceiveJOB.KeyColumns_type_default);
                    }
                    arry.Add(vstr);
                    keyArry.Add(arry);
                }
            }
        }

        private void loadKeyArray()
        {
            // Entries may have fewer than three elements. A missing condition counts as "0" and a
            // missing value as "". An ID with no matching grid row is skipped silently.
            // Mono: with no current cell, EndEdit does not write the current cell's old value back
            dataGridViewKeyColumns.CurrentCell = null;
            // Each entry's grid row, found by column ID, is checked and its condition and fixed
            // value set inside BeginEdit/EndEdit. Checking raises
            // dataGridViewKeyColumns_CellValueChanged, which colours the row and may fill in the
            // default condition before the condition is overwritten here. Rows with no entry keep
            // whatever check they already have.
            foreach (ArrayList arry in keyArry)
            {
                string KCClmID = arry[0].ToString();
                string KCCond = MstaDBReceiveJOB.KeyColumns_type_default;
                if (arry.Count > 1)
                {
                    KCCond = arry[1].ToString();
                }
                string KCCondVal = "";
                if (arry.Count > 2)
                {
                    KCCondVal = arry[2].ToString();
                }
                foreach (DataGridViewRow dgvrow in dataGridViewKeyColumns.Rows)
                {
                    if (dgvrow.Cells[KCC_ClmID.Name].Value.ToString() == KCClmID)
                    {
                        dgvrow.Cells[KCC_Check.Name].Selected = true;
                        dataGridViewKeyColumns.BeginEdit(true);
                        dgvrow.Cells[KCC_Check.Name].Value = true;
                        dataGridViewKeyColumns.EndEdit();
                        dgvrow.Cells[KCC_Check.Name].Selected = true;
                        dataGridViewKeyColumns.BeginEdit(true);
                        if (KCCond == MstaDBReceiveJOB.KeyColumns_type_fix)
                        {
                            dgvrow.Cells[KCC_Cond.Name].Value = (KCC_cond_fix);
                        }
                        else
                        {
                            dgvrow.Cells[KCC_Cond.Name].Value = (KCC_cond_default);
                        }
                        dgvrow.Cells[KCC_FixVal.Name].Value = (KCCondVal);
                        dataGridViewKeyColumns.EndEdit();
                        break;
                    }
                }
                // Clearing the selection after each entry leaves no key row selected.
                dataGridViewKeyColumns.ClearSelection();
            }

        }

        private void label5_Click(object sender, EventArgs e)
        {

        }

        private void label6_Click(object sender, EventArgs e)
        {
        }

        private void label5_Click_1(object sender, EventArgs e)
        {

        }

        private void tabPage2_Click(object sender, EventArgs e)
        {

        }

        private void cbxAction_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void label14_Click(object sender, EventArgs e)
        {

        }
        private void cbxFillterType_SelectedValueChanged(object sender, EventArgs e)
        {
            // The first filter type disables every condition editor and greys the read-only text
            // box. Rows already in the list stay there and are still saved by OK.
            if (cbxFillterType.SelectedIndex == 0)
            {
                cbxTargetColumn.Enabled = false;
                cbxCondition.Enabled = false;
                lstvCondition.Enabled = false;
                tbxCondString.Enabled = false;
                tbxCondString.BackColor = SystemColors.Control;
                btnFillterAdd.Enabled = false;
                btnFillterMod.Enabled = false;
                btnFillterDelete.Enabled = false;
            }
            else
            {
                cbxTargetColumn.Enabled = true;
                cbxCondition.Enabled = true;
                lstvCondition.Enabled = true;
                tbxCondString.Enabled = true;
                tbxCondString.BackColor = SystemColors.Window;
                btnFillterAdd.Enabled = true;
                btnFillterMod.Enabled = true;
                btnFillterDelete.Enabled = true;
            }
        }

        private void btnFillterAdd_Click(object sender, EventArgs e)
        {
            // Entries are checked for text, then field, then condition, and added as (field, text,
            // condition). A duplicate row is accepted.
            if (tbxCondString.Text.Length == 0)
            {
                MessageBox.Show("文字を入力してください");
                tbxCondString.Focus();
                return;
            }
            if (cbxTargetColumn.Text.Length == 0)
            {
                MessageBox.Show("項目名を選択してください");
                cbxTargetColumn.Focus();
                return;
            }
            if (cbxCondition.Text.Length == 0)
            {
                MessageBox.Show("条件を選択してください");
                cbxCondition.Focus();
                return;
            }
            lstvCondition.Items.Add(new ListViewItem(new string[] { cbxTargetColumn.Text, tbxCondString.Text, cbxCondition.Text }));
        }

        private void btnFillterDelete_Click(object sender, EventArgs e)
        {
            // Exactly one selected row is required.
            if (lstvCondition.SelectedIndices.Count != 1)
            {
                MessageBox.Show("対象の行を１行選択してください");
                lstvCondition.Focus();
                return;
            }
            lstvCondition.Items.RemoveAt(lstvCondition.SelectedIndices[0]);
        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lstvCondition.SelectedIndices.Count != 1)
            {
            }
            else
            {
                // Selecting a row copies its three values into the editors, so the change button
                // then rewrites that same row.
                ListViewItem lvi = lstvCondition.Items[lstvCondition.SelectedIndices[0]];
                cbxTargetColumn.Text = lvi.SubItems[0].Text;
                tbxCondString.Text = lvi.SubItems[1].Text;
                cbxCondition.Text = lvi.SubItems[2].Text;
            }
        }

        private void btnFillterMod_Click(object sender, EventArgs e)
        {
            // Same checks as adding, applied to the one selected row.
            if (lstvCondition.SelectedIndices.Count != 1)
            {
                MessageBox.Show("対象の行を１行選択してください");
                lstvCondition.Focus();
                return;
            }
            if (tbxCondString.Text.Length == 0)
            {
                MessageBox.Show("文字を入力してください");
                tbxCondString.Focus();
                return;
            }
            if (cbxTargetColumn.Text.Length == 0)
            {
                MessageBox.Show("項目名を選択してください");
                cbxTargetColumn.Focus();
                return;
            }
            if (cbxCondition.Text.Length == 0)
            {
                MessageBox.Show("条件を選択してください");
                cbxCondition.Focus();
                return;
            }
            ListViewItem lvi = lstvCondition.Items[lstvCondition.SelectedIndices[0]];
            lvi.SubItems[0].Text = cbxTargetColumn.Text;
            lvi.SubItems[1].Text = tbxCondString.Text;
            lvi.SubItems[2].Text = cbxCondition.Text;
        }

        private void rdoDousa_CheckedChanged(object sender, EventArgs e)
        {
            // Insert mode enables the duplicate-key check and disables the update type. The key
            // grid is shown whenever key columns are required, using the same condition that OK
            // uses.
            if (rdoDousaInsert.Checked == true)
            {
                chkInserKeyCheck.Enabled = true;
                groupBoxUpdateType.Enabled = false;
            }
            else
            {
                chkInserKeyCheck.Enabled = false;
                groupBoxUpdateType.Enabled = true;
            }
            if (((rdoDousaInsert.Checked == true) && (chkInserKeyCheck.Checked == true)) || (rdoDousaUpdate.Checked == true) || (rdoDousaInsUpdate.Checked == true))
            {
                dataGridViewKeyColumns.Visible = true;
                labelUpdateKey.Enabled = true;
                lblTableName2.Visible = true;
            }
            else
            {
                dataGridViewKeyColumns.Visible = false;
                labelUpdateKey.Enabled = false;
                lblTableName2.Visible = false;
            }
        }

        private void btnCondStrEdit_Click(object sender, EventArgs e)
        {
            string tgt_str = tbxCondString.Text;
            // An empty text is passed as null. The result replaces the text only when it differs,
            // and the dialog uses the given delimiter character for several values.
            if ((tgt_str == null) || (tgt_str.Length == 0))
            {
                tgt_str = null;
            }
            SelectInputForm frm = new SelectInputForm(tgt_str);
            frm.Text = "文字入力（複数指定可）";
            frm.delimiter = 'か';
            frm.ShowDialog();
            if (frm.selText != tgt_str)
            {
                tbxCondString.Text = frm.selText;
            }
            frm.Dispose();
        }

        private void tbxCondString_DoubleClick(object sender, EventArgs e)
        {
            // Double-clicking the read-only text box opens the same input dialog.
            btnCondStrEdit_Click(null, null);
        }

        private void tabControl1_KeyDown(object sender, KeyEventArgs e)
        {
        }

        private void dataGridView1_KeyDown(object sender, KeyEventArgs e)
        {
            // Delete on an editable text, combo or link cell sets its value to DBNull inside a
            // row-view edit; read-only cells ignore the key.
            if (dataGridView1.CurrentCell == null)
            {
                return;
            }
            if ((dataGridView1.CurrentCell.OwningColumn is DataGridViewLinkColumn) ||
                (dataGridView1.CurrentCell.OwningColumn is DataGridViewComboBoxColumn) ||
                (dataGridView1.CurrentCell.OwningColumn is DataGridViewTextBoxColumn))
            {
                if ((dataGridView1.CurrentCell.OwningColumn.ReadOnly == false) && (e.KeyCode == Keys.Delete))
                {
                    dataGridView1.BeginEdit(false);
                    ((DataRowView)bindingSource1.Current).BeginEdit();
                    dataGridView1.CurrentCell.Value = System.DBNull.Value;
                    ((System.Data.DataRowView)bindingSource1.Current).EndEdit();
                    dataGridView1.EndEdit();
                }
            }
        }

        private void flagMenuBuild()
        {
            // Both menus are built from the same lists with one item per message. Each item's Tag
            // holds the MFLAG_LIST entry, which the click handlers cast to int, so the list must
            // hold ints.
            contextMenuStrip_Flag.Items.Clear();
            for (int i = 0; i < md1tbl.MFLAG_LIST_MSG.Length; i++)
            {
                ToolStripMenuItem mii = new ToolStripMenuItem();
                mii.Text = md1tbl.MFLAG_LIST_MSG[i];
                mii.Tag = md1tbl.MFLAG_LIST[i];
                mii.Image = md1tbl.MFLAG_ICON_LIST[i].ToBitmap();
                mii.Click += new System.EventHandler(this.menuMailFlagSetDetail_Click);
                contextMenuStrip_Flag.Items.Add(mii);
            }
            contextMenuStrip_FlagFail.Items.Clear();
            for (int i = 0; i < md1tbl.MFLAG_LIST_MSG.Length; i++)
            {
                ToolStripMenuItem mii = new ToolStripMenuItem();
                mii.Text = md1tbl.MFLAG_LIST_MSG[i];
                mii.Tag = md1tbl.MFLAG_LIST[i];
                mii.Image = md1tbl.MFLAG_ICON_LIST[i].ToBitmap();
                mii.Click += new System.EventHandler(this.menuMailFlagFailSetDetail_Click);
                contextMenuStrip_FlagFail.Items.Add(mii);
            }

        }

        private void menuMailFlagSetDetail_Click(object sender, EventArgs e)
        {
            if (!(sender is ToolStripMenuItem))
            {
                return;
            }
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            // The Tag value, not the item's position, becomes the flag value, and the property
            // setter then uses it as an index into the icon and message lists.
            int val = (int)item.Tag;
            mailFlagValue = val;
        }
        private void menuMailFlagFailSetDetail_Click(object sender, EventArgs e)
        {
            if (!(sender is ToolStripMenuItem))
            {
                return;
            }
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            int val = (int)item.Tag;
            mailFlagFailValue = val;
        }
        private void lLabelFlag_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The label, the picture and the panel all open the menu at the label's position; the
            // panel opens it only while the label is visible, that is, in Update mode.
            contextMenuStrip_Flag.Show(panelFlagValue, lLabelFlag.Location);
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            contextMenuStrip_Flag.Show(panelFlagValue, lLabelFlag.Location);
        }

        private void panelFlagValue_Click(object sender, EventArgs e)
        {
            if (lLabelFlag.Visible)
            {
                contextMenuStrip_Flag.Show(panelFlagValue, lLabelFlag.Location);
            }
        }

        private void lLabelFlagFail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            contextMenuStrip_FlagFail.Show(panelFlagFailValue, lLabelFlagFail.Location);
        }

        private void pictureBox2_Click(object sender, EventArgs e)
        {
            contextMenuStrip_FlagFail.Show(panelFlagFailValue, lLabelFlagFail.Location);
        }

        private void panelFlagFailValue_Click(object sender, EventArgs e)
        {
            if (lLabelFlagFail.Visible)
            {
                contextMenuStrip_FlagFail.Show(panelFlagFailValue, lLabelFlagFail.Location);
            }
        }
        /// <summary>
        /// Only the radio that becomes checked writes its Tag as the mode, so the event from the
        /// partner radio being unchecked changes nothing. A radio with no Tag or an empty Tag is
        /// ignored.
        /// </summary>
        private void radioFlag_CheckedChanged(object sender, EventArgs e)
        {
            if (!(sender is RadioButton))
            {
                return;
            }
            if (((RadioButton)sender).Tag == null)
            {
                return;
            }
            if (((RadioButton)sender).Tag.ToString().Length <= 0)
            {
                return;
            }
            if (((RadioButton)sender).Checked)
            {
                mailFlagMode = ((RadioButton)sender).Tag.ToString();
            }
        }
        /// <summary>
        /// Same pattern for the success open state; the designer Tags are MailOpen and MailClose.
        /// </summary>
        private void radioMailOpen_CheckedChanged(object sender, EventArgs e)
        {
            if (!(sender is RadioButton))
            {
                return;
            }
            if (((RadioButton)sender).Tag == null)
            {
                return;
            }
            if (((RadioButton)sender).Tag.ToString().Length <= 0)
            {
                return;
            }
            if (((RadioButton)sender).Checked)
            {
                mailOpenMode = ((RadioButton)sender).Tag.ToString();
            }
        }
        /// <summary>
        /// Same pattern for the failure flag mode.
        /// </summary>
        private void radioFlagFail_CheckedChanged(object sender, EventArgs e)
        {
            if (!(sender is RadioButton))
            {
                return;
            }
            if (((RadioButton)sender).Tag == null)
            {
                return;
            }
            if (((RadioButton)sender).Tag.ToString().Length <= 0)
            {
                return;
            }
            if (((RadioButton)sender).Checked)
            {
                mailFlagFailMode = ((RadioButton)sender).Tag.ToString();
            }
        }
        /// <summary>
        /// Same pattern for the failure open state.
        /// </summary>
        private void radioMailOpenFail_CheckedChanged(object sender, EventArgs e)
        {
            if (!(sender is RadioButton))
            {
                return;
            }
            if (((RadioButton)sender).Tag == null)
            {
                return;
            }
            if (((RadioButton)sender).Tag.ToString().Length <= 0)
            {
                return;
            }
            if (((RadioButton)sender).Checked)
            {
                mailOpenFailMode = ((RadioButton)sender).Tag.ToString();
            }
        }

        private void cbxRecvAuto_CheckedChanged(object sender, EventArgs e)
        {
            // The mode radios follow the auto check box, and both refresh handlers run because
            // their own conditions include the check box. With neither radio checked, interval
            // mode is chosen.
            rdoAutoInterval.Enabled = cbxRecvAuto.Checked;
            rdoAutoTime.Enabled = cbxRecvAuto.Checked;
            rdoAutoInterval_CheckedChanged(null, null);
            rdoAutoTime_CheckedChanged(null, null);

            if (rdoAutoInterval.Checked == false && rdoAutoTime.Checked == false)
            {
                rdoAutoInterval.Checked = true;
            }
        }

        private void rdoAutoInterval_CheckedChanged(object sender, EventArgs e)
        {
            // The interval box is enabled only when automatic receipt and interval mode are both
            // on.
            tbxIntervalMin.Enabled = rdoAutoInterval.Checked && cbxRecvAuto.Checked;
            lblIntervalMin.Enabled = rdoAutoInterval.Checked && cbxRecvAuto.Checked;
        }
        private void rdoAutoTime_CheckedChanged(object sender, EventArgs e)
        {
            // Time list, background colour and both time buttons follow the same two conditions.
            lbxTimeList.Enabled = rdoAutoTime.Checked && cbxRecvAuto.Checked;

            if (rdoAutoTime.Checked && cbxRecvAuto.Checked)
            {
                lbxTimeList.BackColor = SystemColors.Window;
            }
            else
            {
                lbxTimeList.BackColor = SystemColors.ControlLight;
            }

            btnTimeAdd.Enabled = rdoAutoTime.Checked && cbxRecvAuto.Checked;
            btnTimeDel.Enabled = rdoAutoTime.Checked && cbxRecvAuto.Checked;

        }

        private void tbx_KeyPress_NumOnly(object sender, KeyPressEventArgs e)
        {
            // Only digits and backspace (0x08) are let through; every other typed key, minus sign
            // included, is dropped.
            if ((e.KeyChar >= '0' && e.KeyChar <= '9') || (e.KeyChar == 0x08)) { }
            else
            {
                e.Handled = true;
            }
        }

        private void btnTimeAdd_Click(object sender, EventArgs e)
        {
            TimeInputForm frm = new TimeInputForm();
            frm.ShowDialog();
            // A returnStatus of 0 means a time was entered. An exact duplicate string is refused
            // with a message; otherwise the time is added and the list re-sorted.
            if (frm.returnStatus == 0)
            {
                bool isSame = false;
                foreach (string str in lbxTimeList.Items)
                {
                    if (str == frm.Value)
                    {
                        isSame = true;
                        break;
                    }
                }
                if (!isSame)
                {
                    lbxTimeList.Items.Add(frm.Value);
                    sortTimeList();
                }
                else
                {
                    MessageBox.Show("既に同じ時刻が設定されています。");
                }
            }
            frm.Dispose();
        }
        private void sortTimeList()
        {
            // With 0 or 1 items nothing is sorted. Otherwise ArrayList.Sort uses the default
            // string comparer, so the order is chronological only when the times share a fixed
            // width.
            if (lbxTimeList.Items.Count <= 1)
            {
                return;
            }
            ArrayList arr = new ArrayList();
            foreach (string str in lbxTimeList.Items)
            {
                arr.Add(str);
            }
            arr.Sort();
            lbxTimeList.Items.Clear();
            foreach (string str in arr)
            {
                lbxTimeList.Items.Add(str);
            }
        }

        private void btnTimeDel_Click(object sender, EventArgs e)
        {
            // Does nothing when no time is selected.
            if (lbxTimeList.SelectedIndex >= 0)
            {
                lbxTimeList.Items.RemoveAt(lbxTimeList.SelectedIndex);
            }

        }

        private void rdoRecvMailNonDelete_CheckedChanged(object sender, EventArgs e)
        {
            // Both delete radios run the same code: the day count is editable only while deleting
            // from the server is selected.
            numRecvMailDeleteDays.Enabled = rdoRecvMailDelete.Checked;
            labelRecvMailDeleteDays.Enabled = rdoRecvMailDelete.Checked;
        }

        private void rdoRecvMailDelete_CheckedChanged(object sender, EventArgs e)
        {
            numRecvMailDeleteDays.Enabled = rdoRecvMailDelete.Checked;
            labelRecvMailDeleteDays.Enabled = rdoRecvMailDelete.Checked;
        }

        private void dataGridView1_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Header cells (index -1) are ignored. The clear button is enabled only when the
            // current cell is a non-empty MapValue cell.
            if (e.ColumnIndex == -1)
            {
                return;
            }
            if (e.RowIndex == -1)
            {
                return;
            }
            if (dataGridView1.Columns[e.ColumnIndex].Name == "MapValue")
            {
                if (dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value != null
                    && dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Value.ToString().Length > 0)
                {
                    btnDataValueClear.Enabled = true;
                }
                else
                {
                    btnDataValueClear.Enabled = false;
                }
            }
            else
            {
                btnDataValueClear.Enabled = false;
            }
        }

        private void btnDataValueClear_Click(object sender, EventArgs e)
        {
            if (dataGridView1.CurrentCell == null)
            {
                return;
            }
            if (dataGridView1.CurrentCell.OwningColumn.Name != "MapValue")
            {
                return;
            }
            if (dataGridView1.CurrentCell.Value != null
                && dataGridView1.CurrentCell.Value.ToString().Length > 0)
            {
                // Clearing leaves MapValue empty, which OK treats as no mapping and stores as
                // DBNull.
                dataGridView1.CurrentCell.Value = null;
                btnDataValueClear.Enabled = false;
            }
        }

        private void JobRSettingForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Form and grid layout are stored on every close, including after a load failure or a
            // delete.
            MstaFormSetting.setForm(this);
            MstaFormSetting.setGridView(this.Name, "", dataGridView1);

            MstaFormSetting.saveFile();

        }

        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void tabPageAct_Click(object sender, EventArgs e)
        {

        }

        private void dataGridViewKeyColumns_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (e.RowIndex < 0)
            {
                return;
            }
            if (e.ColumnIndex < 0)
            {
                return;
            }
            // Checking a row colours it light blue and fills in the first condition when none is
            // set. Unchecking restores the colour and empties the condition and fixed value, so an
            // old fixed value does not come back when the row is checked again.
            if (dataGridViewKeyColumns.Columns[e.ColumnIndex].Name == KCC_Check.Name)
            {
                bool fsel = false;
                if (dataGridViewKeyColumns.Rows[e.RowIndex].Cells[KCC_Check.Name].Value != null)
                {
                    fsel = (bool)dataGridViewKeyColumns.Rows[e.RowIndex].Cells[KCC_Check.Name].Value;
                }
                foreach (DataGridViewCell cell in dataGridViewKeyColumns.Rows[e.RowIndex].Cells)
                {
                    if (fsel)
                    {
                        cell.Style.BackColor = Color.LightBlue;
                    }
                    else
                    {
                        cell.Style.BackColor = SystemColors.Window;
                    }
                }
                if (fsel)
                {
                    string Ccond = "";
                    if (dataGridViewKeyColumns.Rows[e.RowIndex].Cells[KCC_Cond.Name].Value != null)
                    {
                        Ccond = dataGridViewKeyColumns.Rows[e.RowIndex].Cells[KCC_Cond.Name].Value.ToString();
                    }
                    if (Ccond.Length == 0)
                    {
                        dataGridViewKeyColumns.Rows[e.RowIndex].Cells[KCC_Cond.Name].Value = KCC_Cond.Items[0];
                    }
                }
                else
                {
                    dataGridViewKeyColumns.Rows[e.RowIndex].Cells[KCC_Cond.Name].Value = "";
                    dataGridViewKeyColumns.Rows[e.RowIndex].Cells[KCC_FixVal.Name].Value = "";
                }
                dataGridViewKeyColumns.PerformLayout();
            }

        }

        private void dataGridViewKeyColumns_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Committing each dirty edit at once makes a check box or combo change raise
            // CellValueChanged right away instead of when the cell is left.
            if (dataGridViewKeyColumns.IsCurrentCellDirty)
            {
                dataGridViewKeyColumns.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

    }
}
