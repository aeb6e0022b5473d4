/*
 * Runs a real dovecot POP3 server and checks the receive-job controller end to end, then checks
 * its schedule, filter, key and body-format rules on their own. Pop3Server fills the placeholders
 * of the shared dovecot config into a fresh temp work folder, starts the server, waits for its
 * port, and kills the master process on disposal. Drop writes raw messages into the user's Maildir
 * new folder. xUnit creates one Pop3Server for the whole class, so every fact sees the same
 * mailbox and port. Only the first fact drops mail; ErrReply talks POP3 directly through AstPOP;
 * the other facts build jobs, readers or rows in memory.
 */
using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Text;
using Fenmedor.Com.MailStaff.Util;
using Fenmedor.Com.MailStaff.Util.Ast;
using Xunit;

namespace MailStaff.Tests
{
    /// <summary>
    /// tests/dovecot/dovecot.conf の POP3 サーバー（dovecot）を空きポートで起動する。ユーザー rjob / secret。
    /// </summary>
    public class Pop3Server : IDisposable
    {
        /// <summary>
        /// A fresh temp folder for each instance, named from eight hex digits of a new Guid, so
        /// separate runs do not share mailboxes, passwd files or pid files.
        /// </summary>
        public string Work = Path.Combine(Path.GetTempPath(), "mstapop" + Guid.NewGuid().ToString("N").Substring(0, 8));
        public int Port;

        public Pop3Server()
        {
            // The port is chosen first because it replaces @PORT@ in the config, and the Maildir
            // new folder must exist before dovecot starts.
            Port = TestUtil.FreePort();
            Directory.CreateDirectory(Work + "/mail/rjob/new");
            // The template is found four folders above the test output folder.
            string conf = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "..", "dovecot", "dovecot.conf"));
            File.WriteAllText(Work + "/dovecot.conf", conf.Replace("@WORK@", Work).Replace("@PORT@", Port.ToString()));
            File.WriteAllText(Work + "/passwd", "rjob:secret\n");
            // Gives every user full access to the work tree so the server processes can read and
            // write it.
            Run("chmod", "-R a+rwx " + Work);
            Run("dovecot", "-c " + Work + "/dovecot.conf");
            // Without this wait, the first POP3 connection could race the server's startup.
            TestUtil.WaitForPort(Port);
        }

        static void Run(string file, string args)
        {
            Process.Start(new ProcessStartInfo(file, args) { UseShellExecute = false }).WaitForExit();
        }

        /// <summary>
        /// LF becomes CRLF before encoding, and enc decides the stored bytes, such as ISO-2022-JP
        /// escapes or plain ASCII. The chmod lets the server move the file after retrieval and
        /// later delete it.
        /// </summary>
        public void Drop(string name, string text, Encoding enc)
        {
            string path = Work + "/mail/rjob/new/" + name;
            File.WriteAllBytes(path, enc.GetBytes(text.Replace("\n", "\r\n")));
            Run("chmod", "a+rw " + path);
        }

        public void Dispose()
        {
            // Kills the master process using the pid that dovecot wrote under Work/run; the temp
            // folder itself is left in place.
            Run("kill", File.ReadAllText(Work + "/run/master.pid").Trim());
        }
    }

    public class AutoReceiveTests : IClassFixture<Pop3Server>
    {
        Pop3Server pop;

        public AutoReceiveTests(Pop3Server pop)
        {
            this.pop = pop;
        }

        /// <summary>
        /// Each call registers a new receive job on the given port and returns its controller from
        /// the shared list, so facts do not share job IDs.
        /// </summary>
        static MstaRJobContrl Job(int port)
        {
            MstaConfig.meta_table.readTableData();
            string jobId = ReceiveJobSettingTests.AddReceiveJob(port, true);
            return MstaConfig.rjobctrl_list.getMstRJobControl(jobId);
        }

        static MstaMailReader Mail(string from, string body)
        {
            MstaMailReader mr = new MstaMailReader();
            mr.mail_from = from;
            mr.mail_text = body;
            return mr;
        }

        /// <summary>
        /// Builds the order layout the receive job reads: a heading, the name with an honorific,
        /// the quantity, a fixed date value and a closing line.
        /// </summary>
        static string Body(string name, string qty)
        {
            return "ご注文\nお名前：" + name + " 様\n数量：" + qty + "\n日付：2026/05/01\n以上\n";
        }

        [Fact]
        public void ReceiveRunStoresMailsAndRegistersRows()
        {
            // Drops three mails: an 8bit UTF-8 order, an ISO-2022-JP order with an encoded-word
            // subject, and an ASCII mail outside the order layout. The first two should become
            // data rows; the third is stored but counted as a failure.
            Encoding jis = Encoding.GetEncoding("iso-2022-jp");
            pop.Drop("1.m", "From: a@example.com\nTo: rjob@example.com\nSubject: order\nContent-Type: text/plain; charset=UTF-8\n"
                + "Content-Transfer-Encoding: 8bit\n\n" + Body("Smith", "3"), Encoding.UTF8);
            pop.Drop("2.m", "From: b@example.com\nTo: rjob@example.com\nSubject: =?ISO-2022-JP?B?GyRCQ21KOBsoQg==?=\nMIME-Version: 1.0\n"
                + "Content-Type: text/plain; charset=ISO-2022-JP\nContent-Transfer-Encoding: 7bit\n\n" + Body("山田", "12"), jis);
            // On the wire the POP3 server doubles the leading dot of "..dots", and the client must
            // strip exactly one of them.
            pop.Drop("3.m", "From: c@example.com\nTo: rjob@example.com\nSubject: hello\n\nこんにちは\n..dots\n", Encoding.ASCII);
            MstaRJobContrl ctrl = Job(pop.Port);
            ctrl.tryAutoReceive();

            string dataFile = ctrl.drRJob[MstaDBReceiveJOB.FLD_DataFileName].ToString();
            MstaDBMailHead head = new MstaDBMailHead();
            head.readData(ctrl.dataID, dataFile);
            Assert.Equal(3, head.getDataTable().Rows.Count);
            // Every received mail is stored in the receive node, whether or not it was registered.
            foreach (DataRow r in head.getDataTable().Rows) Assert.Equal(MstaMailNodeTag.RecvNodeId, r[md1tbl.md1_node_id]);
            DataRow jp = head.getDataTable().Select("md1_from = 'b@example.com'")[0];
            Assert.Equal("注文", jp[md1tbl.md1_subject]);
            Assert.Equal(true, jp[md1tbl.md1_opened]);
            // A registered mail is marked opened with the brue flag; the failed mail below stays
            // unopened with the red flag.
            Assert.Equal(md1tbl.MFLAG_brue, jp[md1tbl.md1_flag]);
            Assert.True(File.Exists(MailCommon.GetSrcMessagePath((Guid)jp[md1tbl.md1_id], ctrl.dataID)));
            DataRow bad = head.getDataTable().Select("md1_from = 'c@example.com'")[0];
            Assert.Equal(false, bad[md1tbl.md1_opened]);
            Assert.Equal(md1tbl.MFLAG_red, bad[md1tbl.md1_flag]);
            // 「..」で始まる本文の行は、受信したとおりに残る
            MstaMailReader mr = new MstaMailReader();
            mr.readMail((Guid)bad[md1tbl.md1_id], ctrl.dataID);
            Assert.Contains("\n..dots", mr.mail_text.Replace("\r\n", "\n"));

            DataTable rows = ctrl.dataCtrl.readTableData().getDataTable();
            Assert.Equal(2, rows.Rows.Count);
            // Data columns are named "c", then the table ID minus its first two characters, then
            // the field number. For a table ID "tb7", the name is c71, the quantity c72, the date
            // c73 and the sender c74. The quantity text "12" is stored as the integer 12.
            string n = ctrl.tableID.Substring(2);
            DataRow yamada = rows.Select("c" + n + "1 = '山田'")[0];
            Assert.Equal(12, yamada["c" + n + "2"]);
            Assert.Equal(new DateTime(2026, 5, 1), yamada["c" + n + "3"]);
            Assert.Equal("b@example.com", yamada["c" + n + "4"]);

            MstaDBJobLog log = new MstaDBJobLog();
            log.readTableData(ctrl.dataID, dataFile);
            // With one of three mails failed, the run is expected to log a warning with 2
            // successes and 1 error.
            DataRow run = log.getDataTable().Rows[0];
            Assert.Equal(MstaDBJobLog.ActionMode_recv_auto, run[MstaDBJobLog.FLD_ActionMode]);
            Assert.Equal(MstaDBJobLog.JobResult_Warning, run[MstaDBJobLog.FLD_JobResult]);
            Assert.Equal(2, run[MstaDBJobLog.FLD_SuccessCount]);
            Assert.Equal(1, run[MstaDBJobLog.FLD_ErrorCount]);
            // The reference table links the data row's _ID back to the mail it came from.
            MstaDBTableRefData refs = new MstaDBTableRefData();
            refs.readTableDataFromDataRowID(ctrl.tableID, MstaConst.dataDbName, (Guid)yamada["_ID"], ctrl.dataID);
            Assert.Equal(jp[md1tbl.md1_id], refs.getDataTable().Rows[0][MstaDBTableRefData.FLD_MailID]);

            // 次の実行時刻までは受信しない。その後も新しいメールはない
            ctrl.tryAutoReceive();
            log.readTableData(ctrl.dataID, dataFile);
            Assert.Equal(1, log.getDataTable().Rows.Count);
            // receive skips the schedule check. The server's mails were already taken, so no heads
            // or rows are added, and the newest log row, which comes first in the table, is
            // NonData.
            ctrl.receive(MstaDBJobLog.ActionMode_recv_auto);
            head.readData(ctrl.dataID, dataFile);
            Assert.Equal(3, head.getDataTable().Rows.Count);
            Assert.Equal(2, ctrl.dataCtrl.readTableData().getDataTable().Rows.Count);
            log.readTableData(ctrl.dataID, dataFile);
            Assert.Equal(MstaDBJobLog.JobResult_NonData, log.getDataTable().Rows[0][MstaDBJobLog.FLD_JobResult]);

            // サーバーのメールは受信から RecvMailDeleteDays 日後に削除する
            ctrl.drRJob[MstaDBReceiveJOB.FLD_RecvMailNonDelete] = false;
            ctrl.drRJob[MstaDBReceiveJOB.FLD_RecvMailDeleteDays] = 1;
            ctrl.receive(MstaDBJobLog.ActionMode_recv_auto);
            Assert.Equal(3, Directory.GetFiles(pop.Work + "/mail/rjob/cur").Length);
            ctrl.drRJob[MstaDBReceiveJOB.FLD_RecvMailDeleteDays] = 0;
            ctrl.receive(MstaDBJobLog.ActionMode_recv_auto);
            Assert.Empty(Directory.GetFiles(pop.Work + "/mail/rjob/cur"));
        }

        [Fact]
        public void ErrReplyToMultiLineCommandEndsTheRead()
        {
            // A request for a missing message gets one -ERR line and no terminating dot. A client
            // that waited for a dot would hang until the timeout and then misread later replies,
            // which the UIDL call afterwards checks.
            AstPOP p = new AstPOP();
            p.Server = "127.0.0.1"; p.Port = pop.Port; p.UserId = "rjob"; p.Password = "secret"; p.Timeout = 3000;
            p.Connect();
            try
            {
                // ないメッセージ番号には -ERR の１行だけが返る。続くコマンドも読める
                Assert.Null(p.ReceiveMessageBytes(99));
                Assert.Equal("", p.ReceiveMessage(99));
                Assert.Equal("", p.ReceiveMessageHeader(99));
                Assert.NotNull(p.GetUIDL_List());
            }
            finally
            {
                // Closes the connection even when an assertion fails, so the shared server keeps
                // no open session.
                p.Close();
            }
        }

        [Fact]
        public void DueByIntervalOrTimeSinceLastRun()
        {
            DataTable dt = new DataTable();
            // Settings are stored as text in untyped columns, such as "True" and "30"; only
            // LastAutoTime is a DateTime, and it may be DBNull.
            foreach (string c in new[] { "RecvAutoInterval", "RecvAutoTime", "IntervalMin", "TimeList" }) dt.Columns.Add(c);
            dt.Columns.Add("LastAutoTime", typeof(DateTime));
            DateTime now = new DateTime(2026, 5, 1, 10, 0, 0);
            DataRow job = dt.Rows.Add("True", "False", "30", "", DBNull.Value);
            // With now at 10:00 and a 30-minute interval: no previous run means due, a run 29
            // minutes ago is not due, and a run exactly 30 minutes ago is due, so the boundary
            // counts as due.
            Assert.True(MstaRJobContrl.isDue(job, now));
            job["LastAutoTime"] = now.AddMinutes(-29);
            Assert.False(MstaRJobContrl.isDue(job, now));
            job["LastAutoTime"] = now.AddMinutes(-30);
            Assert.True(MstaRJobContrl.isDue(job, now));

            job["RecvAutoInterval"] = "False";
            job["RecvAutoTime"] = "True";
            job["TimeList"] = "\"09:30\",\"12:00\"";
            // 09:30 に実行済み。前回が前日なら、前日の 12:00 の後の今日の 09:30
            Assert.False(MstaRJobContrl.isDue(job, now));
            // 21 hours back is 13:00 the previous day; the next slot after that is 09:30 today,
            // which has already passed.
            job["LastAutoTime"] = now.AddHours(-21);
            Assert.True(MstaRJobContrl.isDue(job, now));
        }

        [Fact]
        public void FilterRules()
        {
            MstaMailReader mr = Mail("shop@example.com", "本文です");
            mr.mail_subject = "ご注文の確認";
            mr.mail_to = "a@example.com";
            mr.mail_cc = "order@example.com";
            // 複数の文字はどれか、否定の条件はどれも合わない場合
            Assert.True(MstaRJobContrl.filterMatch("\"件名\",\"\"\"申込\"\"か\"\"注文\"\"\",\"が含まれる場合\"", mr));
            Assert.False(MstaRJobContrl.filterMatch("\"件名\",\"\"\"申込\"\"か\"\"注文\"\"\",\"が含まれない場合\"", mr));
            // "宛先またはCC" searches To and CC together, so an address found only in CC passes it but
            // fails the To-only rule.
            Assert.True(MstaRJobContrl.filterMatch("\"宛先またはCC\",\"order@example.com\",\"の場合\"", mr));
            Assert.False(MstaRJobContrl.filterMatch("\"宛先\",\"order@example.com\",\"の場合\"", mr));
            // 引用符のない文字は区切らない
            Assert.False(MstaRJobContrl.filterMatch("\"本文\",\"すか\",\"で始まる場合\"", mr));
            // 全ての条件に合うこと
            Assert.True(MstaRJobContrl.filterMatch("\"送信者\",\"shop@\",\"で始まる場合\",\"全ての内容\",\"本文です\",\"が含まれる場合\"", mr));
            // Triples must all pass: the sender prefix matches, but the body equals the excluded
            // text, so the whole rule fails.
            Assert.False(MstaRJobContrl.filterMatch("\"送信者\",\"shop@\",\"で始まる場合\",\"本文\",\"本文です\",\"以外の場合\"", mr));
        }

        [Fact]
        public void KeyRulesForInsertAndUpdate()
        {
            // Keys are compared on the name field here. The same name with another quantity is
            // refused while InserKeyCheck is on and added once it is off.
            MstaRJobContrl ctrl = Job(pop.Port);
            string n = ctrl.tableID.Substring(2);
            DataTable dt = ctrl.dataCtrl.readTableData().getDataTable();
            string note;
            ctrl.registerData(dt, Mail("a@example.com", Body("Smith", "1")), out note);
            Assert.Equal("追加", note);
            // 追加のキーチェック：同じキーは登録しない
            ApplicationException e = Assert.Throws<ApplicationException>(() => ctrl.registerData(dt, Mail("a@example.com", Body("Smith", "2")), out note));
            Assert.Equal("キーが同じデータが既にあります。", e.Message);
            ctrl.drRJob[MstaDBReceiveJOB.FLD_InserKeyCheck] = false;
            ctrl.registerData(dt, Mail("a@example.com", Body("Smith", "2")), out note);
            Assert.Equal(2, dt.Rows.Count);

            // Update needs a key match. With two matching rows the default update type refuses the
            // mail, while UpdateType_First overwrites quantity and sender in the first row in
            // table order and returns that row.
            ctrl.drRJob[MstaDBReceiveJOB.FLD_DousaMode] = MstaDBReceiveJOB.DousaMode_Update;
            Assert.Throws<ApplicationException>(() => ctrl.registerData(dt, Mail("a@example.com", Body("Jones", "5")), out note));
            // 一致が２行：One は失敗、First は最初の行を更新
            e = Assert.Throws<ApplicationException>(() => ctrl.registerData(dt, Mail("a@example.com", Body("Smith", "7")), out note));
            Assert.Equal("キーに合う更新対象のデータが複数あります。", e.Message);
            ctrl.drRJob[MstaDBReceiveJOB.FLD_UpdateType] = MstaDBReceiveJOB.UpdateType_First;
            DataRow row = ctrl.registerData(dt, Mail("z@example.com", Body("Smith", "7")), out note);
            Assert.Equal("更新", note);
            Assert.Same(dt.Rows[0], row);
            Assert.Equal(7, row["c" + n + "2"]);
            Assert.Equal("z@example.com", row["c" + n + "4"]);

            // 追加と更新：ない場合は追加。型に合わない値はエラー
            ctrl.drRJob[MstaDBReceiveJOB.FLD_DousaMode] = MstaDBReceiveJOB.DousaMode_InsUpdate;
            ctrl.registerData(dt, Mail("a@example.com", Body("Jones", "5")), out note);
            Assert.Equal("追加", note);
            Assert.Throws<ApplicationException>(() => ctrl.registerData(dt, Mail("a@example.com", Body("Brown", "たくさん")), out note));
        }

        [Fact]
        public void BodyReadAgainstFormat()
        {
            // Greeting lines before the block and the signature after it are skipped, and CRLF
            // line ends are accepted. The name keeps its inner space, while the honorific after it
            // is left out of the value.
            Hashtable v = MstaRJobContrl.readFormatValues(ReceiveJobSettingTests.FormatText,
                "いつもありがとうございます。\r\nご注文\r\nお名前：山田 太郎 様\r\n数量：3\r\n日付：2026/5/1\r\n以上\r\n--\r\n署名");
            Assert.Equal("山田 太郎", v["名前"]);
            Assert.Equal("3", v["数量"]);
            Assert.Equal("2026/5/1", v["日付"]);
            // 値は行をまたがない。前後の文字が違えば合わない
            Assert.Null(MstaRJobContrl.readFormatValues(ReceiveJobSettingTests.FormatText, "ご注文\nお名前：山田\n様\n数量：3\n日付：2026/5/1\n以上"));
            Assert.Null(MstaRJobContrl.readFormatValues(ReceiveJobSettingTests.FormatText, "ご注文\nお名前：山田 様\n個数：3\n日付：2026/5/1\n以上"));
        }
    }
}
