/*
 * Runs send jobs end to end against Python's smtpd DebuggingServer on a local port. setUpJob
 * registers an account, a three-row table, a send format and a send job with field mappings, then
 * reloads master data so the job's control object exists. The tests drive MstaSJobContrl's auto
 * and manual sends, MainForm's field-format menu and fillFormat directly. They check the results
 * in the decoded SMTP output, the mail head table, the job log and the table rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Fenmedor.Com.MailStaff.Forms;
using Fenmedor.Com.MailStaff.Util;
using Fenmedor.Com.MailStaff.Util.Ast;
using Xunit;

// テストはマスタデータ(MstaConfig の静的な表)を共有するので、並行して走らせない
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MailStaff.Tests
{
    public class SendJobTests
    {
        /// <summary>DESIGN.md の SMTP サーバー(受けたメールを標準出力に書く)を 127.0.0.1 の空きポートで起動する</summary>
        internal class SmtpServer : IDisposable
        {
            /// <summary>
            /// Port the server listens on, chosen free by TestUtil and read by setUpJob for the
            /// account's SMTP port.
            /// </summary>
            public int port;
            Process p;
            /// <summary>
            /// Filled on the process's output thread and read by Messages, so both sides lock it.
            /// </summary>
            StringBuilder output = new StringBuilder();

            public SmtpServer()
            {
                port = TestUtil.FreePort();
                // -u makes Python write unbuffered so lines arrive as they are printed, -n skips
                // setuid and -c picks the DebuggingServer class, which prints each received
                // message.
                ProcessStartInfo psi = new ProcessStartInfo("python3", "-W ignore -u -m smtpd -n -c DebuggingServer 127.0.0.1:" + port);
                psi.UseShellExecute = false;
                psi.RedirectStandardOutput = true;
                p = Process.Start(psi);
                // The handler is attached before BeginOutputReadLine so no line is lost.
                p.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
                p.BeginOutputReadLine();
                // Blocks until the port accepts connections, so sends made right after
                // construction reach the server.
                TestUtil.WaitForPort(port);
            }

            /// <summary>受けたメール(Python の bytes 表記の行を元のバイトに戻し、JIS で読む)</summary>
            public List<string> Messages()
            {
                // The 300 ms pause lets lines still in transit reach the buffer; a message printed
                // later is missed by this call.
                Thread.Sleep(300);
                List<string> list = new List<string>();
                string text;
                lock (output) text = output.ToString();
                // Each message is the lazy, Singleline match between a MESSAGE FOLLOWS rule and
                // the END MESSAGE rule.
                foreach (Match m in Regex.Matches(text, "MESSAGE FOLLOWS -+\r?\n(.*?)-+ END MESSAGE", RegexOptions.Singleline))
                {
                    StringBuilder sb = new StringBuilder();
                    // The server prints each line as a Python bytes literal in single or double
                    // quotes; only the inner text is kept.
                    foreach (Match line in Regex.Matches(m.Groups[1].Value, "^b['\"](.*)['\"]\r?$", RegexOptions.Multiline))
                    {
                        // \xNN becomes the char with that code and any other escape drops its
                        // backslash, so \x1b gives ESC and \\ gives one backslash.
                        string raw = Regex.Replace(line.Groups[1].Value, @"\\(x[0-9a-f]{2}|.)", e =>
                            e.Value[1] == 'x' ? ((char)Convert.ToInt32(e.Value.Substring(2), 16)).ToString() : e.Value.Substring(1));
                        // Latin-1 maps chars 0–255 back to the same bytes, which are then decoded
                        // as ISO-2022-JP; lines are joined with "\n", which is why the assertions
                        // use "\n".
                        sb.Append(Encoding.GetEncoding("iso-2022-jp").GetString(Encoding.GetEncoding("iso-8859-1").GetBytes(raw))).Append("\n");
                    }
                    list.Add(sb.ToString());
                }
                return list;
            }

            public void Dispose()
            {
                // Kill only if the process is still running, then wait so the port is freed before
                // the next test.
                if (!p.HasExited) p.Kill();
                p.WaitForExit();
            }
        }

        /// <summary>
        /// values alternate column name and value; bool columns left unset become false rather than
        /// DBNull.
        /// </summary>
        static void add(MstaDBUpdatableData db, string table, params object[] values)
        {
            DataRow dr = db.ds.Tables[table].NewRow();
            for (int i = 0; i < values.Length; i += 2) dr[(string)values[i]] = values[i + 1];
            foreach (DataColumn c in dr.Table.Columns)
            {
                if (c.DataType == typeof(bool) && dr[c] == DBNull.Value) dr[c] = false;
            }
            db.ds.Tables[table].Rows.Add(dr);
        }

        /// <summary>メールアカウント、テーブル(3行、1行は送信対象外)、送信フォーマット、送信ジョブを登録する</summary>
        static string setUpJob(int port)
        {
            // The six-digit key names the table "tb"+key and the job "sj"+key, and column i gets
            // "c"+i+key, so column index comes before the key here.
            string key = new Random().Next(100000, 999999).ToString();
            string table = "tb" + key, job = "sj" + key;
            MstaDBMailAcc dbAcc = new MstaDBMailAcc();
            dbAcc.readTableDefData();
            string acc = dbAcc.getNewID();
            add(dbAcc, "M_MACCOUNT", "ID", acc, "UserName", "事務局", "MailAddress", "staff@example.com", "SMTPServerName", "127.0.0.1", "SMTPPort", port);
            dbAcc.saveTableDefData();

            MstaDBTableDef dbTable = new MstaDBTableDef();
            dbTable.readTableData();
            add(dbTable, "M_TABLE", "ID", table, "TableName", "請求", "DataFileName", MstaConst.dataDbName);
            dbTable.saveTableData();
            MstaDBTableColumnDef dbCol = new MstaDBTableColumnDef();
            dbCol.readTableData(table);
            // Target (Check) is what the job's filter tests, and SentAt (Datetime) is where the
            // job date is written back.
            string[][] cols = { new[] { "Name", "Str" }, new[] { "Amount", "Number" }, new[] { "Target", "Check" }, new[] { "SentAt", "Datetime" }, new[] { "Mail", "Str" } };
            for (int i = 0; i < cols.Length; i++)
            {
                add(dbCol, "M_TABLE_COLUMN", "ID", "c" + i + key, "TableID", table, "ColumnName", cols[i][0], "ColumnType", cols[i][1], "DisplayOrder", i);
            }
            dbCol.saveTableData();
            // Reloading master data makes the new table and columns known before MstaDataContrl
            // checks and reads the table.
            MstaConfig.loadMasterData();
            MstaDataContrl dataCtrl = new MstaDataContrl(table);
            dataCtrl.checkTable();
            MstaDBTableData data = dataCtrl.readTableData();
            // The middle row has Target false, so only two of the three rows are sent; SentAt is
            // left empty on all of them.
            object[][] rows = { new object[] { "山田", 12000, true, "yamada@example.com" }, new object[] { "佐藤", 500, false, "sato@example.com" }, new object[] { "鈴木", 1234567, true, "suzuki@example.com" } };
            foreach (object[] r in rows)
            {
                DataRow dr = MstaDataContrl.newDataRow(data.getDataTable());
                dr["c0" + key] = r[0]; dr["c1" + key] = r[1]; dr["c2" + key] = r[2]; dr["c4" + key] = r[3];
                data.getDataTable().Rows.Add(dr);
            }
            data.saveData();

            MstaDBMailFormat dbFmt = new MstaDBMailFormat();
            dbFmt.readTableData();
            string fmt = dbFmt.getNewID();
            // The body holds a line made of a single ".", which the tests check arrives unchanged.
            add(dbFmt, "M_MFORMAT", "ID", fmt, "FormatType", MstaDBMailFormat.FormatType_Send, "ToText", "$$宛先$$", "BCCText", "audit@example.com",
                "SubjectText", "ご請求のお知らせ（$$名前$$様）", "formatText", "$$名前$$ 様\r\nご請求額：$$金額$$\r\n.\r\n処理日：$$処理日$$\r\n");
            dbFmt.saveTableData();
            MstaDBSendJOBDetail dbDet = new MstaDBSendJOBDetail();
            dbDet.readTableData(job);
            // Stored output format for the amount field; the format-command test expects the form
            // to write this exact string once its comma and currency boxes are checked, and it
            // renders 12000 as \12,000.
            string money = "\"1\",\"1\",\"\\\",\"0\",\"0\",\"0\",\"0\",\"0\"";
            // Each map is format field, map type, map value and output format; 処理日 takes the job
            // date, printed in the asserted year-month-day form.
            string[][] map = { new[] { "宛先", "Data", "c4" + key, "" }, new[] { "名前", "Data", "c0" + key, "" }, new[] { "金額", "Data", "c1" + key, money }, new[] { "処理日", "FixedData", "[JobDate]", "\"YMD\",\"K\",\"Auto\",\"None\",\"None\"" } };
            foreach (string[] m in map)
            {
                add(dbDet, "M_SJOB_DETAIL", "ID", Guid.NewGuid(), "JobID", job, "FmtClmName", m[0], "MapType", m[1], "MapValue", m[2], "OutputFormat", m[3]);
            }
            dbDet.saveTableData();
            MstaDBSendJOBDTDetail dbDt = new MstaDBSendJOBDTDetail();
            dbDt.readTableData(job);
            // This row writes [JobDate] back into column c3 (SentAt) of every row that was sent.
            add(dbDt, "M_SJOB_DT_DETAIL", "ID", Guid.NewGuid(), "JobID", job, "TableClmID", "c3" + key, "MapType", "FixedData", "MapValue", "[JobDate]");
            dbDt.saveTableData();

            MstaDBSendJOB dbJob = new MstaDBSendJOB();
            dbJob.readTableData();
            // The condition selects rows whose c2 column is True; with SendAutoInterval and a
            // one-minute interval, tryAutoSendJob runs at most once per interval.
            add(dbJob, "M_SJOB", "ID", job, "JobName", "請求メール", "DataFileName", MstaConst.mailDbName, "MailAccountID", acc, "TableID", table,
                "MFmtID", fmt, "Status", "Active", "Condition", "filterConditionCheck,c2" + key + ",True,の場合", "SendAutoInterval", true, "IntervalMin", "1");
            dbJob.saveTableData();
            // Reloading again makes sjobctrl_list include the new job.
            MstaConfig.loadMasterData();
            return job;
        }

        static DataRow lastLog(string job)
        {
            MstaDBJobLog log = new MstaDBJobLog();
            // The log is read with 1 as its last argument and row 0 is returned, which throws if
            // the job has no log yet.
            log.readTableData(job, MstaConst.mailDbName, 1);
            return log.getDataTable().Rows[0];
        }

        [Fact]
        public void AutoSendRunSendsFilteredRowsOnceAndKeepsUnsentMails()
        {
            string job;
            using (SmtpServer server = new SmtpServer())
            {
                job = setUpJob(server.port);
                MstaSJobContrl ctrl = MstaConfig.sjobctrl_list.getMstSJobControl(job);
                ctrl.tryAutoSendJob();
                // 実行時刻が LastAutoTime に保存され、処理日として書き戻される。次の間隔まではもう実行しない
                MstaDBSendJOB dbJob = new MstaDBSendJOB();
                dbJob.readTableData();
                DateTime jobDate = (DateTime)dbJob.getRow(job)[MstaDBSendJOB.FLD_LastAutoTime];
                ctrl.tryAutoSendJob();

                List<string> mails = server.Messages();
                // Two mails: the row with Target false is not sent.
                Assert.Equal(2, mails.Count);
                string yamada = mails.Find(m => m.Contains("To: yamada@example.com"));
                Assert.Contains("山田 様\nご請求額：\\12,000\n.\n処理日：" + jobDate.ToString("yyyy年M月d日") + "\n", yamada);
                // The BCC address is not in the printed headers.
                Assert.DoesNotContain("Bcc:", yamada);
                // The subject may be folded onto continuation lines starting with a space or tab;
                // they are captured and given back CRLF before decoding.
                string subject = Regex.Match(yamada, "^Subject: (.*(\n[ \t].*)*)", RegexOptions.Multiline).Groups[1].Value;
                Assert.Equal("ご請求のお知らせ（山田様）", AstMailMessageAnalyzeTool.ConvertToDecodedHeader(subject.Replace("\n", "\r\n")));
                Assert.Contains("From: staff@example.com", mails.Find(m => m.Contains("鈴木")));
                Assert.Contains("\\1,234,567", mails.Find(m => m.Contains("鈴木")));

                MstaMailContrl mailCtrl = MstaConfig.mctrl_list.getMstMailControl(job);
                Assert.Equal(2, mailCtrl.mdbHead.getDataTable().Select("md1_node_id = '" + MstaMailNodeTag.SendFinNodeId + "'").Length);
                DataRow log = lastLog(job);
                Assert.Equal(MstaDBJobLog.ActionMode_send_auto, log[MstaDBJobLog.FLD_ActionMode]);
                Assert.Equal(2, log[MstaDBJobLog.FLD_SuccessCount]);
                Assert.Equal(MstaDBJobLog.JobResult_Success, log[MstaDBJobLog.FLD_JobResult]);

                string table = ctrl.drSJob[MstaDBSendJOB.FLD_TableID].ToString();
                MstaDBTableData data = new MstaDataContrl(table).readTableData();
                foreach (DataRow r in data.getDataTable().Rows)
                {
                    bool target = (bool)r["c2" + table.Substring(2)];
                    // Sent rows get the job date in SentAt, the unsent row keeps DBNull.
                    Assert.Equal(target ? (object)jobDate : DBNull.Value, r["c3" + table.Substring(2)]);
                }
                MstaDBTableRefData refs = new MstaDBTableRefData();
                refs.readJobHistoryDataIdList(table, MstaConst.dataDbName, job);
                // One history reference per sent row.
                Assert.Equal(2, refs.getDataTable().Rows.Count);

                // 送った行は二度送らない
                ctrl.sendJob(MstaDBJobLog.ActionMode_send_auto, jobDate);
                Assert.Equal(2, server.Messages().Count);
                Assert.Equal(MstaDBJobLog.JobResult_NonData, lastLog(job)[MstaDBJobLog.FLD_JobResult]);
            }

            // サーバーが止まっているとエラーになり、メールは送信待ちに残る
            MstaSJobContrl c = MstaConfig.sjobctrl_list.getMstSJobControl(job);
            string tb = c.drSJob[MstaDBSendJOB.FLD_TableID].ToString();
            MstaDBTableData d = new MstaDataContrl(tb).readTableData();
            DataRow nr = MstaDataContrl.newDataRow(d.getDataTable());
            nr["c0" + tb.Substring(2)] = "高橋"; nr["c2" + tb.Substring(2)] = true; nr["c4" + tb.Substring(2)] = "t@example.com";
            d.getDataTable().Rows.Add(nr);
            d.saveData();
            c.sendJob(MstaDBJobLog.ActionMode_send_auto, DateTime.Now);
            DataRow err = lastLog(job);
            Assert.Equal(1, err[MstaDBJobLog.FLD_ErrorCount]);
            Assert.Equal(MstaDBJobLog.JobResult_Warning, err[MstaDBJobLog.FLD_JobResult]);
            // Only the new row's mail stays in the send-wait node, since the earlier two went to
            // the sent node.
            Assert.Single(MstaConfig.mctrl_list.getMstMailControl(job).mdbHead.getDataTable().Select("md1_node_id = '" + MstaMailNodeTag.SendNodeId + "'"));
        }

        [Fact]
        public void FormatCommandStoresTheFieldFormatThatTheSendRunUses()
        {
            using (SmtpServer server = new SmtpServer())
            {
                string job = setUpJob(server.port);
                MstaDBSendJOBDetail det = new MstaDBSendJOBDetail();
                det.readTableData(job);
                // Clearing the amount's format means the value asserted later can only come from
                // the menu command.
                det.getDataTable().Select("FmtClmName = '金額'")[0]["OutputFormat"] = "";
                det.saveTableData();
                using (MainForm main = new MainForm())
                using (TestUtil.Drive(f =>
                {
                    // Only the format dialog is answered; any other window gets null.
                    if (!(f is TextFormatForm)) return null;
                    TestUtil.Find<CheckBox>(f, "cbxNumCamma").Checked = true;
                    TestUtil.Find<CheckBox>(f, "cbxNumCurrency").Checked = true;
                    return "btnOK";
                }))
                {
                    main.Show();
                    // Send jobs sit under the second tree root.
                    main.treeJob.SelectedNode = main.treeJob.Nodes[1].Nodes.Cast<TreeNode>().First(n => (string)n.Tag == job);
                    main.menuJob.ShowDropDown();
                    // Opening both drop-downs fills the submenu with the job's format fields.
                    main.menuSJobFormat.ShowDropDown();
                    // 文字列の項目(宛先・名前)は並ばない
                    Assert.Equal(new[] { "金額", "処理日" }, main.menuSJobFormat.DropDownItems.Cast<ToolStripItem>().Select(i => i.Text));
                    // Clicking 金額 opens TextFormatForm, which the Drive callback fills and
                    // confirms.
                    main.menuSJobFormat.DropDownItems[0].PerformClick();
                }
                det.readTableData(job);
                Assert.Equal("\"1\",\"1\",\"\\\",\"0\",\"0\",\"0\",\"0\",\"0\"", det.getDataTable().Select("FmtClmName = '金額'")[0]["OutputFormat"]);
                MstaConfig.sjobctrl_list.getMstSJobControl(job).sendJob(MstaDBJobLog.ActionMode_send_auto, DateTime.Now);
                Assert.Contains("ご請求額：\\12,000\n", server.Messages().Find(m => m.Contains("山田")));
            }
        }

        [Fact]
        public void MarksAreFilledInTheirOutputFormats()
        {
            MstaConfig.loadMasterData();
            MstaDBTableColumnDef dbCols = new MstaDBTableColumnDef();
            // Column definitions and the data row are built in memory only; fillFormat reads
            // column types from dbCols by ID.
            DataTable cols = dbCols.ds.Tables.Add("M_TABLE_COLUMN");
            foreach (string c in new[] { "ID", "ColumnType" }) cols.Columns.Add(c);
            cols.Rows.Add("n", "Float"); cols.Rows.Add("d", "Date"); cols.Rows.Add("k", "Check"); cols.Rows.Add("s", "Str");
            DataTable data = new DataTable();
            data.Columns.Add("n", typeof(double)); data.Columns.Add("d", typeof(DateTime)); data.Columns.Add("k", typeof(bool)); data.Columns.Add("s");
            DataRow row = data.Rows.Add(1234.5, new DateTime(2026, 2, 6), true, DBNull.Value);
            MstaDBSendJOBDetail det = new MstaDBSendJOBDetail();
            det.ds.Tables.Add("M_SJOB_DETAIL");
            foreach (string c in new[] { "FmtClmName", "MapType", "MapValue", "FixedValue", "OutputFormat" }) det.getDataTable().Columns.Add(c);
            det.getDataTable().Rows.Add("額", "Data", "n", null, "\"1\",\"0\",\"\\\",\"0\",\"0\",\"0\",\"1\",\"2\"");
            det.getDataTable().Rows.Add("日", "Data", "d", null, "\"MD\",\"S\",\"Fix\",\"Long\",\"HM\"");
            // With HaiIie a true Check value prints as はい.
            det.getDataTable().Rows.Add("済", "Data", "k", null, "HaiIie");
            // A null source value prints as an empty string, giving "[]".
            det.getDataTable().Rows.Add("空", "Data", "s", null, null);
            det.getDataTable().Rows.Add("固", "FixedData", "[fixedValue]", "定型文", null);
            det.getDataTable().Rows.Add("時", "FixedData", "[JobDate]", null, null);

            // Marks with spaces inside ($$ 日 $$) are still filled, an unmapped mark ($$未設定$$)
            // becomes empty, and the job date prints to the minute with its seconds dropped; the
            // job id "none" matches no job row.
            string text = new MstaSJobContrl("none").fillFormat("$$額$$円 $$ 日 $$\n$$済$$[$$空$$]$$固$$$$未設定$$ $$時$$", det.getDataTable(), dbCols, row, new DateTime(2026, 1, 2, 3, 4, 5), null);
            Assert.Equal("1,234.50円 02/06(金曜日)\nはい[]定型文 2026/01/02 03:04", text);
        }
    }
}
