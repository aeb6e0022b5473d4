/*
 * Tests the receive-job setting form and the type rules its data conversion depends on, all
 * against the shared master tables. AddReceiveJob builds a complete receive job in those tables: a
 * mail account, a five-column table and a receive format with three fields, plus, when asked,
 * column mappings and a key. Each form test then opens JobRSettingForm in update mode and drives
 * its private controls through Ctl and Call. It checks what was saved by reloading the master
 * tables and the job's control object. The delete test goes through MainForm's job menu, with
 * dialogs answered by TestUtil.Drive, and TypeRules calls the static conversion and validation
 * helpers directly.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Fenmedor.Com.MailStaff.Forms;
using Fenmedor.Com.MailStaff.Util;
using Xunit;

namespace MailStaff.Tests
{
    public class ReceiveJobSettingTests
    {
        /// <summary>
        /// Each $$…$$ marker uses one of the three field names that AddReceiveJob registers as
        /// format details, so the mail fields the form offers and the marks in the body agree.
        /// </summary>
        public const string FormatText = "ご注文\r\nお名前：$$名前$$ 様\r\n数量：$$数量$$\r\n日付：$$日付$$\r\n以上";

        /// <summary>
        /// 受信ジョブをマスタに登録する：メールアカウント（POP3 は 127.0.0.1:popPort）、テーブル「注文」と項目
        /// （c…1 名前 Str、c…2 数量 Number、c…3 日付 Date、c…4 送信者 Str、c…5 区分 Str）、受信フォーマットと項目、
        /// mapping なら データ変換（名前、数量、日付、[Mail:From]）とキー（名前）。
        /// </summary>
        internal static string AddReceiveJob(int popPort, bool mapping)
        {
            string jobId = MailTests.AddJob("受信ユーザー", "rjob@example.com");
            // n is the first eight hex digits of a new GUID and suffixes every id made here: table
            // "tb"+n, columns "c"+n+1…5 and format details "f"+n+1…3. The tests recover n by
            // cutting "tb" off the table id, so with n = 1a2b3c4d column 2 is c1a2b3c4d2.
            string n = Guid.NewGuid().ToString("N").Substring(0, 8);
            string tableId = "tb" + n;

            // The job row is edited in place and only written by the save at the end of the
            // method, so every job field below must be set before that save.
            DataRow job = MstaConfig.meta_receiveJob.getRow(jobId);
            MstaDBMailAcc acc = new MstaDBMailAcc();
            acc.readTableDefData();
            DataRow a = acc.getRow(job[MstaDBReceiveJOB.FLD_MailAccountID].ToString());
            a[MstaDBMailAcc.FLD_MailAccName] = "受信アカウント";
            a[MstaDBMailAcc.FLD_POPServerName] = "127.0.0.1";
            a[MstaDBMailAcc.FLD_POPPort] = popPort;
            a[MstaDBMailAcc.FLD_UserID] = "rjob";
            a[MstaDBMailAcc.FLD_Password] = "secret";
            a[MstaDBMailAcc.FLD_RecvAuthNormal] = true;
            acc.saveTableDefData();

            // The table definition goes into the shared meta_table and is saved at once, with the
            // common data database as its data file.
            DataRow t = MstaConfig.meta_table.getDataTable().NewRow();
            t[MstaDBTableDef.FLD_ID] = tableId;
            t[MstaDBTableDef.FLD_TableName] = "注文";
            t[MstaDBTableDef.FLD_DataFileName] = MstaConst.dataDbName;
            MstaConfig.meta_table.getDataTable().Rows.Add(t);
            MstaConfig.meta_table.saveTableData();

            MstaDBTableColumnDef cols = new MstaDBTableColumnDef();
            cols.readTableData(tableId);
            // Columns are added in display order 1 to 5 and their id ends in the order number, so
            // column 4 is 送信者 and column 5 is 区分; the positional Rows.Add depends on the column
            // order id, table id, name, type, order.
            string[][] clms = { new[] { "名前", "Str" }, new[] { "数量", "Number" }, new[] { "日付", "Date" }, new[] { "送信者", "Str" }, new[] { "区分", "Str" } };
            for (int i = 0; i < clms.Length; i++)
            {
                cols.getDataTable().Rows.Add("c" + n + (i + 1), tableId, clms[i][0], clms[i][1], i + 1);
            }
            cols.saveTableData();

            MstaDBMailFormat fmt = new MstaDBMailFormat();
            fmt.readTableData();
            string fmtId = fmt.getNewID();
            DataRow f = fmt.getDataTable().NewRow();
            f[MstaDBMailFormat.FLD_ID] = fmtId;
            f[MstaDBMailFormat.FLD_FormatName] = "注文フォーマット";
            f[MstaDBMailFormat.FLD_FormatType] = MstaDBMailFormat.FormatType_Receive;
            f[MstaDBMailFormat.FLD_formatText] = FormatText;
            fmt.getDataTable().Rows.Add(f);
            fmt.saveTableData();
            MstaDBMailFormatDetail fd = new MstaDBMailFormatDetail();
            fd.readTableData(fmtId);
            // Format field types carry the fmt_ prefix, which is the form canDataConvType accepts
            // as a source type (TypeRules shows a bare Str is refused).
            string[][] fields = { new[] { "名前", "fmt_Str" }, new[] { "数量", "fmt_Number" }, new[] { "日付", "fmt_Date" } };
            for (int i = 0; i < fields.Length; i++)
            {
                fd.getDataTable().Rows.Add("f" + n + (i + 1), fmtId, fields[i][0], fields[i][1]);
            }
            fd.saveTableData();

            job[MstaDBReceiveJOB.FLD_TableID] = tableId;
            job[MstaDBReceiveJOB.FLD_MFmtID] = fmtId;
            job[MstaDBReceiveJOB.FLD_ActionMode] = MstaDBReceiveJOB.ActionMode_auto;
            job[MstaDBReceiveJOB.FLD_AlertMode] = MstaDBReceiveJOB.AlertMode_nosend;
            // The job starts with no filter, so the include filter the first test picks is a
            // change the form must save.
            job[MstaDBReceiveJOB.FLD_FillterType] = MstaDBReceiveJOB.FillterType_none;
            job[MstaDBReceiveJOB.FLD_RecvMailNonDelete] = true;
            job[MstaDBReceiveJOB.FLD_RecvMailDeleteDays] = 0;
            job[MstaDBReceiveJOB.FLD_RecvAuto] = true;
            job[MstaDBReceiveJOB.FLD_RecvAutoInterval] = true;
            job[MstaDBReceiveJOB.FLD_IntervalMin] = "1";
            job[MstaDBReceiveJOB.FLD_DousaMode] = MstaDBReceiveJOB.DousaMode_Insert;
            job[MstaDBReceiveJOB.FLD_UpdateType] = MstaDBReceiveJOB.UpdateType_One;
            if (mapping)
            {
                job[MstaDBReceiveJOB.FLD_InserKeyCheck] = true;
                // KeyColumns is a quoted, comma-separated triple of column id, "0" and an empty
                // value; the first test expects this same string after checking column 1 in the
                // form, and the reopened form shows its condition as 項目設定値と同じ.
                job[MstaDBReceiveJOB.FLD_KeyColumns] = "\"c" + n + "1\",\"0\",\"\"";
                job[MstaDBReceiveJOB.FLD_MailOpenMode] = MstaDBReceiveJOB.MailOpenMode_MailOpen;
                job[MstaDBReceiveJOB.FLD_MailFlagMode] = MstaDBReceiveJOB.MailFlagMode_Update;
                job[MstaDBReceiveJOB.FLD_MailFlagValue] = md1tbl.MFLAG_brue;
                job[MstaDBReceiveJOB.FLD_MailOpenFailMode] = MstaDBReceiveJOB.MailOpenFailMode_MailClose;
                job[MstaDBReceiveJOB.FLD_MailFlagFailMode] = MstaDBReceiveJOB.MailFlagFailMode_Update;
                job[MstaDBReceiveJOB.FLD_MailFlagFailValue] = md1tbl.MFLAG_red;
                MstaDBReceiveJOBDetail det = new MstaDBReceiveJOBDetail();
                det.readTableData(jobId);
                // Each map row is order, map type, map value and map string: three Mfmt rows point
                // at format details f…1–3 by field name, the fourth maps column 4 to the fixed
                // item [Mail:From], and column 5 gets no row.
                string[][] maps = { new[] { "1", "Mfmt", "f" + n + "1", "名前" }, new[] { "2", "Mfmt", "f" + n + "2", "数量" },
                    new[] { "3", "Mfmt", "f" + n + "3", "日付" }, new[] { "4", "FixedData", "[Mail:From]", "[Mail:From]" } };
                foreach (string[] m in maps)
                {
                    DataRow d = det.getDataTable().NewRow();
                    d[MstaDBReceiveJOBDetail.FLD_ID] = Guid.NewGuid();
                    d[MstaDBReceiveJOBDetail.FLD_JobID] = jobId;
                    d[MstaDBReceiveJOBDetail.FLD_TableID] = tableId;
                    // The column id is rebuilt from the order number, so m[0] must equal that
                    // column's position in clms.
                    d[MstaDBReceiveJOBDetail.FLD_TableClmID] = "c" + n + m[0];
                    d[MstaDBReceiveJOBDetail.FLD_TableClmOrder] = int.Parse(m[0]);
                    d[MstaDBReceiveJOBDetail.FLD_MapType] = m[1];
                    d[MstaDBReceiveJOBDetail.FLD_MapValue] = m[2];
                    d[MstaDBReceiveJOBDetail.FLD_MapStr] = m[3];
                    det.getDataTable().Rows.Add(d);
                }
                det.saveTableData();
            }
            // The detail rows were saved on their own table above; this single save writes all the
            // job fields set in this method.
            MstaConfig.meta_receiveJob.saveTableData();
            return jobId;
        }

        /// <summary>
        /// Reads a private instance field of the form by name; a misspelt name makes GetField
        /// return null and the call throw NullReferenceException, and a wrong T throws
        /// InvalidCastException.
        /// </summary>
        static T Ctl<T>(JobRSettingForm form, string name)
        {
            return (T)typeof(JobRSettingForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        static void Call(JobRSettingForm form, string name)
        {
            // Invokes a private method with two null arguments, standing for sender and event
            // args, so it only fits handlers with exactly two parameters.
            typeof(JobRSettingForm).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, null });
        }

        [Fact]
        public void JobSavedThroughTheFormReadsBack()
        {
            MstaConfig.meta_table.readTableData();
            // With mapping false no detail rows are stored, so the rows counted after Show exist
            // only because the form made them while loading.
            string jobId = AddReceiveJob(110, false);
            MstaRJobContrl ctrl = MstaConfig.rjobctrl_list.getMstRJobControl(jobId);
            // Cutting the "tb" prefix from the table id gives back the suffix n used in every
            // column and field id.
            string n = ctrl.tableID.Substring(2);
            JobRSettingForm form = new JobRSettingForm();
            form.dataId = jobId;
            form.actionType = JobRSettingForm.ActionType.UPDATE;
            // Show raises Load, which fills the controls from the job's control object; the
            // account label shows its name in brackets.
            form.Show();
            Assert.Equal("[受信アカウント]", Ctl<Label>(form, "lblMailAccName").Text);
            // 一覧の全項目がデータ変換の行になる
            Assert.Equal(5, ctrl.dtRJobDetail.Rows.Count);

            Ctl<TextBox>(form, "tbxJobName").Text = "注文受付";
            Ctl<RadioButton>(form, "rdoAutoTime").Checked = true;
            // Times are added out of order; both the saved TimeList and the reopened list come
            // back sorted with "09:00" first.
            Ctl<ListBox>(form, "lbxTimeList").Items.AddRange(new object[] { "18:30", "09:00" });
            Ctl<CheckBox>(form, "chkInserKeyCheck").Checked = true;
            foreach (DataGridViewRow r in Ctl<DataGridView>(form, "dataGridViewKeyColumns").Rows)
            {
                if (r.Cells["KCC_ClmID"].Value.ToString() == "c" + n + "1") r.Cells["KCC_Check"].Value = true;
            }
            Ctl<ComboBox>(form, "cbxFillterType").SelectedValue = MstaDBReceiveJOB.FillterType_include;
            // The condition text holds double quotes; the saved Condition stores it as a quoted
            // CSV field with each inner quote doubled, as asserted after reload.
            Ctl<ListView>(form, "lstvCondition").Items.Add(new ListViewItem(new[] { "件名", "\"注文\"か\"申込\"", "が含まれる場合" }));
            // ctrl.dtRJobDetail is the table the form's grid edits, so changes made here are saved
            // by OK. Only MapValue, CalcString and FixedValue are set, yet the reloaded rows also
            // carry the Mfmt and FixedData map types and the 数量 map string, so the save fills
            // those in.
            foreach (DataRow d in ctrl.dtRJobDetail.Rows)
            {
                string clm = d[MstaDBReceiveJOBDetail.FLD_TableClmID].ToString();
                if (clm == "c" + n + "2")
                {
                    d[MstaDBReceiveJOBDetail.FLD_MapValue] = "f" + n + "2";
                    d[MstaDBReceiveJOBDetail.FLD_CalcString] = "*2";
                }
                if (clm == "c" + n + "5")
                {
                    d[MstaDBReceiveJOBDetail.FLD_MapValue] = MstaDBReceiveJOBDetail.FixedData_FixedValue;
                    d[MstaDBReceiveJOBDetail.FLD_FixedValue] = "メール";
                }
            }
            // 名前はデータ変換タブのメール項目から選ぶ
            Ctl<TabControl>(form, "tabControl1").SelectedTab = Ctl<TabPage>(form, "tabPageDataConv");
            DataGridView grid = Ctl<DataGridView>(form, "dataGridView1");
            // Row 0 of the grid is column 1; picking f…1 in the cell's combo editor is how the
            // test sets its mail field, and after saving its MapStr reads 名前.
            grid.CurrentCell = grid.Rows[0].Cells["MapValue"];
            grid.BeginEdit(true);
            ((ComboBox)grid.EditingControl).SelectedValue = "f" + n + "1";
            grid.EndEdit();
            Call(form, "btnOK_Click");
            Assert.Equal(JobRSettingForm.FinishType.OK, form.finishType);

            // 読み直したジョブ
            MstaConfig.meta_receiveJob.readTableData();
            // Refreshing reloads the rows held by the same ctrl object, so ctrl.drRJob and
            // ctrl.dtRJobDetail now show what the form wrote.
            MstaConfig.rjobctrl_list.refleshMstRJobControl(jobId);
            DataRow job = ctrl.drRJob;
            Assert.Equal("注文受付", job[MstaDBReceiveJOB.FLD_JobName]);
            Assert.Equal("\"09:00\",\"18:30\"", job[MstaDBReceiveJOB.FLD_TimeList]);
            Assert.Equal(true, job[MstaDBReceiveJOB.FLD_RecvAutoTime]);
            Assert.Equal("\"c" + n + "1\",\"0\",\"\"", job[MstaDBReceiveJOB.FLD_KeyColumns].ToString().Trim());
            Assert.Equal("\"件名\",\"\"\"注文\"\"か\"\"申込\"\"\",\"が含まれる場合\"", job[MstaDBReceiveJOB.FLD_Condition]);
            Assert.Equal(5, ctrl.dtRJobDetail.Rows.Count);
            // DataTable.Select takes a filter expression, so the string literal must keep its
            // single quotes.
            Assert.Equal("名前", ctrl.dtRJobDetail.Select("MapValue = 'f" + n + "1'")[0][MstaDBReceiveJOBDetail.FLD_MapStr]);
            DataRow[] qty = ctrl.dtRJobDetail.Select("TableClmID = 'c" + n + "2'");
            Assert.Equal("Mfmt", qty[0][MstaDBReceiveJOBDetail.FLD_MapType]);
            Assert.Equal("数量", qty[0][MstaDBReceiveJOBDetail.FLD_MapStr]);
            Assert.Equal("*2", qty[0][MstaDBReceiveJOBDetail.FLD_CalcString]);
            DataRow[] kind = ctrl.dtRJobDetail.Select("TableClmID = 'c" + n + "5'");
            Assert.Equal("FixedData", kind[0][MstaDBReceiveJOBDetail.FLD_MapType]);
            Assert.Equal("メール", kind[0][MstaDBReceiveJOBDetail.FLD_FixedValue]);

            // 開き直した画面にキーと時刻がある
            JobRSettingForm again = new JobRSettingForm();
            // A second form on the same job checks that everything saved loads back into the
            // controls.
            again.dataId = jobId;
            again.actionType = JobRSettingForm.ActionType.UPDATE;
            again.Show();
            // 動作設定タブを開いてもキーと条件が残り、変更なしの OK で保存できる
            Ctl<TabControl>(again, "tabControl1").SelectedTab = Ctl<TabPage>(again, "tabPageAct");
            DataGridViewRow key = Ctl<DataGridView>(again, "dataGridViewKeyColumns").Rows[0];
            Assert.Equal("c" + n + "1", key.Cells["KCC_ClmID"].Value);
            Assert.Equal(true, key.Cells["KCC_Check"].Value);
            // The key condition text shown for the stored "0" value.
            Assert.Equal("項目設定値と同じ", key.Cells["KCC_Cond"].Value);
            Assert.Equal(new object[] { "09:00", "18:30" }, Ctl<ListBox>(again, "lbxTimeList").Items.Cast<object>().ToArray());
            Assert.Equal(1, Ctl<ListView>(again, "lstvCondition").Items.Count);
            // データ変換タブは項目名とメール項目名を表示する
            Ctl<TabControl>(again, "tabControl1").SelectedTab = Ctl<TabPage>(again, "tabPageDataConv");
            DataGridViewRow map = Ctl<DataGridView>(again, "dataGridView1").Rows[0];
            Assert.Equal("名前", map.Cells["TableClmName"].FormattedValue);
            Assert.Equal("名前", map.Cells["MapValue"].FormattedValue);
            bool refused = false;
            // Any message box sets refused and is answered "OK"; every other window gets null and
            // is left alone, so one lambda both records and dismisses.
            using (TestUtil.Drive(d => (refused |= TestUtil.IsMessageBox(d)) ? "OK" : null))
            {
                Call(again, "btnOK_Click");
            }
            // No message box means the unchanged, reloaded settings pass every check in the OK
            // handler.
            Assert.False(refused);
            Assert.Equal(JobRSettingForm.FinishType.OK, again.finishType);
        }

        [Fact]
        public void OkRefusesMissingMailFieldAndFailedLoadCloses()
        {
            MstaConfig.meta_table.readTableData();
            // With mapping true the job already has its key and four mapping rows, including the
            // one for column 4 that is altered next.
            string jobId = AddReceiveJob(110, true);
            MstaRJobContrl ctrl = MstaConfig.rjobctrl_list.getMstRJobControl(jobId);
            JobRSettingForm form = new JobRSettingForm { dataId = jobId, actionType = JobRSettingForm.ActionType.UPDATE };
            form.Show();
            // 送信者 の変換元が受信フォーマットにないメール項目
            ctrl.dtRJobDetail.Select("TableClmID = 'c" + ctrl.tableID.Substring(2) + "4'")[0][MstaDBReceiveJOBDetail.FLD_MapValue] = "gone";
            bool refused = false;
            // "gone" is not among the receive format's fields, so the OK handler raises a message
            // box and leaves finishType at CANCEL.
            using (TestUtil.Drive(d => (refused |= TestUtil.IsMessageBox(d)) ? "OK" : null))
            {
                Call(form, "btnOK_Click");
            }
            Assert.True(refused);
            Assert.Equal(JobRSettingForm.FinishType.CANCEL, form.finishType);
            form.Close();

            // 受信フォーマットが読めなければ、メッセージのあと画面を閉じる
            MstaConfig.meta_receiveJob.getRow(jobId)[MstaDBReceiveJOB.FLD_MFmtID] = "none";
            ctrl.refreshData();
            JobRSettingForm broken = new JobRSettingForm { dataId = jobId, actionType = JobRSettingForm.ActionType.UPDATE };
            using (TestUtil.Drive(d => TestUtil.IsMessageBox(d) ? "OK" : null))
            {
                // Load is invoked directly without Show; after the message box the form disposes
                // itself, which IsDisposed confirms.
                Call(broken, "JobSettingForm_Load");
            }
            Assert.True(broken.IsDisposed);
        }

        [Fact]
        public void DeleteCommandRemovesTheJobAndItsMails()
        {
            MstaConfig.meta_table.readTableData();
            string jobId = AddReceiveJob(110, true);
            MstaMailContrl ctrl = MstaConfig.mctrl_list.getMstMailControl(jobId);
            Guid srcId = Guid.NewGuid();
            // A raw message file is written for a new id into the job's message folder, and
            // SetupMdbDataFromSrcMessage then registers it in the receive node with no flag,
            // receive kind and UIDL "uidl1", giving the mail list one row.
            System.IO.File.WriteAllText(MailCommon.GetSrcMessagePath(srcId, jobId), "From: a@example.com\r\nSubject: order\r\n\r\nbody\r\n");
            MailCommon.SetupMdbDataFromSrcMessage(srcId, ctrl.recvNodeTag.NodeId, jobId, ctrl.mdbHead, md1tbl.MFLAG_none, md1tbl.MKIND_RECV, null, "uidl1");
            using (MainForm main = new MainForm())
            using (TestUtil.Drive(f => f is JobRSettingForm ? "btnDelete" : TestUtil.IsMessageBox(f) ? "OK" : null))
            {
                main.Show();
                // Receive jobs sit under the first tree root, with the job id as each node's Tag.
                main.treeJob.SelectedNode = main.treeJob.Nodes[0].Nodes.Cast<TreeNode>().First(t => (string)t.Tag == jobId);
                Assert.Equal(1, main.panelMail.listMail.Items.Count);
                // The menu item is found by its text prefix.
                main.menuJob.DropDownItems.Cast<ToolStripItem>().First(i => i.Text.StartsWith("受信ジョブ削除")).PerformClick();
                Assert.Equal(0, main.panelMail.listMail.Items.Count);
            }
            Assert.Null(MstaConfig.meta_receiveJob.getRow(jobId));
            MstaDBReceiveJOBDetail det = new MstaDBReceiveJOBDetail();
            det.readTableData(jobId);
            Assert.Equal(0, det.getDataTable().Rows.Count);
            // The per-job mail head table is dropped, so counting its rows throws instead of
            // returning 0.
            Assert.ThrowsAny<Exception>(() =>
                MstaDB.sqlCommandOneResult(MstaConst.DataPath + "\\" + MstaConst.mailDbName, "SELECT count(*) FROM " + MstaDBMailHead.getTableName(jobId)));
            Assert.False(System.IO.Directory.Exists(MailCommon.GetMessageRootDirPath(jobId)));
        }

        [Fact]
        public void TypeRules()
        {
            // 同じタイプ、文字列・メモへ、数値から小数、日付と日時、文字列から選択だけ変換できる
            Assert.True(MfmtColumnData.canDataConvType("fmt_Number", "Float"));
            Assert.True(MfmtColumnData.canDataConvType("fmt_Datetime", "Date"));
            Assert.True(MfmtColumnData.canDataConvType("fmt_Check", "Memo"));
            Assert.True(MfmtColumnData.canDataConvType("fmt_Str", "Select"));
            Assert.False(MfmtColumnData.canDataConvType("fmt_Str", "Number"));
            Assert.False(MfmtColumnData.canDataConvType("fmt_Float", "Number"));
            Assert.False(MfmtColumnData.canDataConvType("fmt_Date", "Check"));
            // A type without the fmt_ prefix is refused even when both sides are Str.
            Assert.False(MfmtColumnData.canDataConvType("Str", "Str"));

            string msg;
            Assert.True(MstaDBTableColumnDef.typeValueCheck("Number", "-12", out msg));
            // Number accepts a sign but not a decimal point, and the message it returns is
            // MstaNumber.valueExample.
            Assert.False(MstaDBTableColumnDef.typeValueCheck("Number", "12.5", out msg));
            Assert.Equal(MstaNumber.valueExample, msg);
            Assert.True(MstaDBTableColumnDef.typeValueCheck("Check", "はい", out msg));
            Assert.False(MstaDBTableColumnDef.typeValueCheck("Date", "2001/13/40", out msg));
            Assert.True(MstaDBTableColumnDef.typeValueCheck("Str", "何でも", out msg));

            Assert.True(MstaDBTableColumnDef.calcStringCheck("Number", "*3", out msg));
            // Dividing by zero is refused at validation time.
            Assert.False(MstaDBTableColumnDef.calcStringCheck("Number", "/0", out msg));
            // A date calc string is comma-separated steps of unit letter and operation; d and M
            // are accepted for Date, h is not.
            Assert.True(MstaDBTableColumnDef.calcStringCheck("Date", "d+1,M-1", out msg));
            Assert.False(MstaDBTableColumnDef.calcStringCheck("Date", "h+1", out msg));
            Assert.False(MstaDBTableColumnDef.calcStringCheck("Str", "+1", out msg));
            object v;
            // dLAST keeps the 31st of January, then M+1 moves it to the end of February, the 29th
            // in a leap year.
            Assert.True(MstaDBTableColumnDef.calcValue("Date", new DateTime(2024, 1, 31), "dLAST,M+1", out v));
            Assert.Equal(new DateTime(2024, 2, 29), v);
            // 「,」区切りの計算は順に全て行う。空の計算式は変換しない。ない日付になる月・年の指定は false
            Assert.True(MstaDBTableColumnDef.calcValue("Number", 5, "+1,*2", out v));
            Assert.Equal(12, v);
            Assert.True(MstaDBTableColumnDef.calcValue("Float", 1.5, "*2,-0.5", out v));
            Assert.Equal(2.5, v);
            DateTime dt;
            Assert.True(MstaDateTime.calcParse("", new DateTime(2024, 1, 31), out dt));
            // M2 sets the month to February, which has no 31st.
            Assert.False(MstaDateTime.calcParse("M2", new DateTime(2024, 1, 31), out dt));

            Assert.False(MstaDBTableColumnDef.isReadOnlyColumn("Memo"));
            // An unknown type counts as read-only and fails every value check.
            Assert.True(MstaDBTableColumnDef.isReadOnlyColumn("Unknown"));
            Assert.False(MstaDBTableColumnDef.typeValueCheck("Unknown", "1", out msg));
        }
    }
}
