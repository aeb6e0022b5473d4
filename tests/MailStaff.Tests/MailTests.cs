/*
 * Tests the mail codec helpers, raw-message file handling, the per-job mail controller and the
 * mail edit form. AddJob registers an account and a receive job in the master tables, so each fact
 * gets its own job ID. getMstMailControl then creates and caches that job's controller, message
 * folder and head table. Codec facts call AstMailMessageAnalyzeTool, AstQuotedPrintable and the
 * writer and reader directly. Form facts show real WinForms forms, press toolbar buttons through
 * Click and answer message boxes through TestUtil.Drive, then verify the saved file by reading it
 * back with MstaMailReader and checking the controller's head rows.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Fenmedor.Com.MailStaff.Forms;
using Fenmedor.Com.MailStaff.Util;
using Fenmedor.Com.MailStaff.Util.Ast;
using Xunit;

namespace MailStaff.Tests
{
    public class MailTests
    {
        static readonly Encoding Jis = Encoding.GetEncoding("iso-2022-jp");

        /// <summary>受信ジョブとそのメールアカウントをマスタに登録する</summary>
        internal static string AddJob(string accountName, string address)
        {
            // Loads the receive job table first so the new row joins the stored ones. The account
            // row and the job row set the listed SSL and job options to false explicitly. The job
            // points at the shared mail database file, is active, and its ID is returned.
            MstaConfig.meta_receiveJob.readTableData();
            MstaDBMailAcc acc = new MstaDBMailAcc();
            acc.readTableDefData();
            string accId = acc.getNewID();
            DataRow a = acc.getDataTable().NewRow();
            a[MstaDBMailAcc.FLD_ID] = accId;
            a[MstaDBMailAcc.FLD_UserName] = accountName;
            a[MstaDBMailAcc.FLD_MailAddress] = address;
            foreach (string bit in new[] { "POPSsl", "POPSslStartTls", "POPSslCriantCar", "SMTPSsl", "SMTPSslStartTls", "SMTPSslCriantCar" })
            {
                a[bit] = false;
            }
            acc.getDataTable().Rows.Add(a);
            acc.saveTableDefData();

            MstaDBReceiveJOB job = MstaConfig.meta_receiveJob;
            string id = job.getNewID();
            DataRow dr = job.getDataTable().NewRow();
            dr[MstaDBReceiveJOB.FLD_ID] = id;
            dr[MstaDBReceiveJOB.FLD_JobName] = "受信" + id;
            dr[MstaDBReceiveJOB.FLD_DataFileName] = MstaConst.mailDbName;
            dr[MstaDBReceiveJOB.FLD_MailAccountID] = accId;
            dr[MstaDBReceiveJOB.FLD_Status] = MstaDBReceiveJOB.Status_Active;
            foreach (string bit in new[] { "FillterOneTime", "InserKeyCheck", "RecvMailNonDelete", "RecvAuto", "RecvAutoInterval", "RecvAutoTime" })
            {
                dr[bit] = false;
            }
            job.getDataTable().Rows.Add(dr);
            job.saveTableData();
            return id;
        }

        [Fact]
        public void EncodedWordsRoundTripAndFold()
        {
            // The subject is split into several encoded words joined by CRLF plus a space, and
            // each line stays within 75 characters, the RFC 2047 limit for an encoded word.
            // GetHeaderValue unfolds those lines and decodes the words back to the original text.
            string subject = "Re: 長い日本語の件名が複数のエンコードワードに分かれて折り返されること（テスト）";
            string encoded = AstMailMessageAnalyzeTool.ConvertToEncodedHeader(subject, Jis);
            Assert.StartsWith("=?" + Jis.WebName + "?B?", encoded);
            Assert.Contains("\r\n ", encoded);
            foreach (string line in encoded.Split(new[] { "\r\n" }, StringSplitOptions.None))
            {
                Assert.True(line.Trim().Length <= 75);
            }
            // 折り返されたヘッダを読むとデコードされた１行になる
            Assert.Equal(subject, AstMailMessageAnalyzeTool.GetHeaderValue("Subject: " + encoded));
            // Text that is ASCII only is returned unchanged, with no encoding.
            Assert.Equal("plain ascii", AstMailMessageAnalyzeTool.ConvertToEncodedHeader("plain ascii", Jis));
            // Q エンコードと、エンコードワードでない部分はそのまま
            Assert.Equal("a b ü c", AstMailMessageAnalyzeTool.ConvertToDecodedHeader("a =?iso-8859-1?Q?b_=FC?= c"));
            Assert.Equal("=?bogus?B?###?=", AstMailMessageAnalyzeTool.ConvertToDecodedHeader("=?bogus?B?###?="));
        }

        [Fact]
        public void AddressListSplitsOutsideQuotesAndEncodesNames()
        {
            // Commas inside double quotes or parentheses do not split the list. The semicolon and
            // the empty entry after it produce nothing, so three addresses remain. Input that is
            // only whitespace gives null, not an empty array.
            string[] a = AstMailMessageAnalyzeTool.ConvertToAddressCommentArray(
                "\"Yamada, Taro\" <taro@example.com>, hanako@example.com (Hanako, H);, <x@example.com>");
            Assert.Equal(new[] { "\"Yamada, Taro\" <taro@example.com>", "hanako@example.com (Hanako, H)", "<x@example.com>" }, a);
            Assert.Null(AstMailMessageAnalyzeTool.ConvertToAddressCommentArray(" "));

            // Only the display name is encoded and its quotes are dropped; the bracketed address
            // and the bare address stay plain, as the EndsWith check shows. Decoding returns the
            // name without quotes.
            string enc = AstMailMessageAnalyzeTool.ConvertToEncodedAddressText("\"山田 太郎\" <taro@example.com>, b@example.com", Jis);
            Assert.EndsWith("?= <taro@example.com>, b@example.com", enc);
            Assert.Equal("山田 太郎 <taro@example.com>, b@example.com", AstMailMessageAnalyzeTool.ConvertToDecodedHeader(enc));
        }

        [Fact]
        public void QuotedPrintableParametersAndDotStuffing()
        {
            // =C3=A9 is two bytes that decode to é in UTF-8. "=" before CRLF is a soft break and
            // disappears along with the line end, =3D becomes "=", and the invalid "=zz" is kept
            // as written, giving "café soft==zz".
            byte[] b = new AstQuotedPrintable().DecodeToBytes("caf=C3=A9 =\r\nsoft=3D=zz");
            Assert.Equal("café soft==zz", Encoding.UTF8.GetString(b));

            // A quoted value loses its quotes, a parameter on a folded continuation line is still
            // found, and a missing parameter gives "" rather than null.
            Assert.Equal("b 1", AstMailMessageAnalyzeTool.GetParameterValue("Content-Type: multipart/mixed; boundary=\"b 1\"", "boundary"));
            Assert.Equal("x.txt", AstMailMessageAnalyzeTool.GetParameterValue("attachment;\r\n filename=x.txt", "filename"));
            Assert.Equal("", AstMailMessageAnalyzeTool.GetParameterValue("attachment; filename=x.txt", "name"));
            // 小文字にした charset は AstEncodingName_L の名前と同じ
            Assert.Equal(AstEncodingName_L.shift_jis, new AstMailMessageReader.AstHeader("Content-Type: text/plain; charset=Shift_JIS\r\n", Encoding.ASCII).CharSet.ToLower());
            // From a Received line, the date is the text after the semicolon.
            Assert.Equal("Tue, 1 Dec 2026 10:00:00 +0900", AstMailMessageAnalyzeTool.GetRfcDateText("from a by b; Tue, 1 Dec 2026 10:00:00 +0900"));

            // Dot stuffing adds one dot to each line that starts with a dot, including the lone
            // "." line that would otherwise end a transfer. ConvertToSingleDotStart removes
            // exactly one dot again, so the round trip restores the text.
            string text = ".first\r\nmid\r\n.\r\n..two";
            string stuffed = AstMailMessageAnalyzeTool.ConvertToDoubleDotStart(text);
            Assert.Equal("..first\r\nmid\r\n..\r\n...two", stuffed);
            Assert.Equal(text, AstMailMessageAnalyzeTool.ConvertToSingleDotStart(stuffed));
        }

        [Fact]
        public void WriterEncodesBodyAsItsHeaderSays()
        {
            // The text holds an "=" that quoted-printable must escape, a lone "." line, and 40
            // three-byte UTF-8 characters (120 bytes), which is long enough to need line wrapping
            // in either encoding. It must read back unchanged as a single-part body and, once a
            // part is added, as the first part of the multipart message.
            string text = "本文です。a = b\r\n.\r\n" + new string('長', 40);
            foreach (AstTransferEncodingType te in new[] { AstTransferEncodingType.base64, AstTransferEncodingType.quoted_printable })
            {
                AstMailMessageWriter w = new AstMailMessageWriter(Encoding.UTF8, te);
                w.Body.DisplayText = text;
                Assert.Equal(text, new AstMailMessageReader(w.GetMessage(), Encoding.UTF8).Body.DisplayText);
                // 添付があるときの本文パートも同じ
                w.Body.AddPartMessage("Content-Type: text/plain\r\n\r\nx");
                Assert.Equal(text, new AstMailMessageReader(w.GetMessage(), Encoding.UTF8).Body.PartMessageReaders[0].Body.DisplayText);
            }
        }

        [Fact]
        public void HeaderReplaceKeepsEightBitBody()
        {
            string jobId = AddJob("", "me@example.com");
            // Called so the job's message folder exists before the file is written into it.
            MstaConfig.mctrl_list.getMstMailControl(jobId);
            string path = MailCommon.GetSrcMessagePath(Guid.NewGuid(), jobId);
            Encoding sjis = Encoding.GetEncoding("shift_jis");
            // The Subject header is folded over two lines and the body is Shift_JIS. After the
            // replacement the header is a single line, and every other byte, including the 8-bit
            // body, must be identical in the raw byte comparison.
            File.WriteAllBytes(path, sjis.GetBytes("Subject: old\r\n folded\r\nTo: a@example.com\r\n\r\n日本語の本文\r\n"));
            MailCommon.ReplaceSrcMessageHeaderValue(path, "Subject", "new", jobId);
            Assert.Equal(sjis.GetBytes("Subject: new\r\nTo: a@example.com\r\n\r\n日本語の本文\r\n"), File.ReadAllBytes(path));
        }

        [Fact]
        public void MailControlCreatesMailListAndKeepsRows()
        {
            string jobId = AddJob("送信者", "me@example.com");
            MstaMailContrl ctrl = MstaConfig.mctrl_list.getMstMailControl(jobId);
            // Controllers are cached per job, so a second lookup returns the same object; creating
            // one also makes the message folder and an empty head table.
            Assert.Same(ctrl, MstaConfig.mctrl_list.getMstMailControl(jobId));
            Assert.Equal("me@example.com", ctrl.getMailAccountData(MstaDBMailAcc.FLD_MailAddress));
            Assert.True(Directory.Exists(MailCommon.GetSrcMessageDirPath(jobId)));
            Assert.Equal(0, ctrl.mdbHead.getDataTable().Rows.Count);

            Guid srcId = Guid.NewGuid();
            File.WriteAllText(MailCommon.GetSrcMessagePath(srcId, jobId),
                "From: a@example.com\r\nTo: me@example.com\r\nSubject: =?iso-2022-jp?B?GyRCRnxLXDhsGyhC?=\r\n" +
                "Date: Tue, 1 Dec 2026 10:00:00 +0900\r\nReceived: from x by y; Tue, 1 Dec 2026 10:00:05 +0900\r\n\r\nbody\r\n", Encoding.ASCII);
            // Parses the file, adds its head row with the given node, flag, kind and UIDL, and
            // saves it; the fresh read from the database confirms the saved values, including the
            // decoded subject. The received mail row is not editable.
            MailCommon.SetupMdbDataFromSrcMessage(srcId, ctrl.recvNodeTag.NodeId, jobId, ctrl.mdbHead, md1tbl.MFLAG_none, md1tbl.MKIND_RECV, null, "uidl1");

            MstaDBMailHead again = new MstaDBMailHead();
            again.readData(jobId, MstaConst.mailDbName);
            DataRow r = again.getDataTable().Rows.Find(srcId);
            Assert.Equal("日本語", r[md1tbl.md1_subject]);
            Assert.Equal(MstaMailNodeTag.RecvNodeId, r[md1tbl.md1_node_id]);
            Assert.False((bool)r[md1tbl.md1_editable]);
            Assert.Equal("uidl1", r[md1tbl.md1_UIDL]);

            // Once the controller is removed from the cache and its table dropped, querying that
            // table must fail.
            MstaConfig.mctrl_list.removeMstMailControl(jobId);
            MstaDBMailHead.dropMailDataTable(jobId, MstaConst.mailDbName);
            Assert.ThrowsAny<Exception>(() =>
                MstaDB.sqlCommandOneResult(MstaConst.DataPath + "\\" + MstaConst.mailDbName, "SELECT count(*) FROM " + MstaDBMailHead.getTableName(jobId)));
        }

        /// <summary>
        /// Finds a ToolStrip by control name and clicks one item by item name; PerformClick runs
        /// the handlers before it returns.
        /// </summary>
        internal static void Click(Form form, string toolStrip, string button)
        {
            TestUtil.Find<ToolStrip>(form, toolStrip).Items[button].PerformClick();
        }

        /// <summary>
        /// Opens a new, editable mail for the job with no source mail, passing the send and
        /// send-wait node IDs. Showing the form raises its Load event before the test touches its
        /// controls.
        /// </summary>
        static formMailEdit NewMail(MstaMailContrl ctrl)
        {
            formMailEdit f = new formMailEdit(Guid.Empty, ctrl.jobId, Guid.Empty, ctrl, formMailEdit.AstMessageType.Normal,
                true, ctrl.sendNodeTag.NodeId, ctrl.sendWaitNodeTag.NodeId);
            f.Show();
            return f;
        }

        [Fact]
        public void EditorSavesMailThatReadsBackAndIsListed()
        {
            string jobId = AddJob("山田 太郎", "taro@example.com");
            MstaMailContrl ctrl = MstaConfig.mctrl_list.getMstMailControl(jobId);
            string file = Path.Combine(Path.GetTempPath(), "見積書.bin");
            // 300 bytes from a fixed random seed, so the base64 round trip of the attachment is
            // exact and repeatable.
            byte[] content = new byte[300];
            new Random(1).NextBytes(content);
            File.WriteAllBytes(file, content);

            formMailEdit f = NewMail(ctrl);
            Guid srcId = f.SrcId;
            f.To = "\"鈴木 花子\" <hanako@example.com>";
            TestUtil.Find<TextBox>(f, "textSubject").Text = "お見積りの件";
            // The lone "." line must survive dot stuffing on save and read back unchanged.
            TestUtil.Find<RichTextBox>(f, "richDisplayText").Text = "本文です。\n.\n以上";
            f.AddAttachment(file, "base64");
            // Cleared first so the later assertion proves that Send set it.
            MailCommon.NeedControlsUpdate = false;
            Click(f, "toolStrip1", "toolStrip_Send");
            Assert.True(f.IsDisposed);
            Assert.True(MailCommon.NeedControlsUpdate);

            MstaMailReader mr = new MstaMailReader();
            Assert.True(mr.readMail(srcId, jobId));
            Assert.Equal("お見積りの件", mr.mail_subject);
            // From is built from the account's user name and address; the quotes typed around the
            // To display name are gone when read back.
            Assert.Equal("山田 太郎 <taro@example.com>", mr.mail_from);
            Assert.Equal("鈴木 花子 <hanako@example.com>", mr.mail_to);
            Assert.Equal("本文です。\n.\n以上", mr.mail_text);
            Assert.True(mr.mail_attachments);
            Assert.Equal(new[] { "見積書.bin" }, mr.mail_filename);
            // The attachment's cache file holds base64 text that decodes to the original bytes.
            Assert.Equal(content, Convert.FromBase64String(File.ReadAllText(MailCommon.GetSrcMessagePartCachePath(mr.mail_cacheid[0], jobId))));
            DataRow row = ctrl.mdbHead.getDataTable().Rows.Find(srcId);
            // Sent mail lands in the send node and stays editable, unlike received mail.
            Assert.Equal(MstaMailNodeTag.SendNodeId, row[md1tbl.md1_node_id]);
            Assert.True((bool)row[md1tbl.md1_editable]);

            // メイン画面はジョブを選ぶとメール一覧を表示し、NeedControlsUpdate で表示し直す
            using (MainForm main = new MainForm())
            {
                main.Show();
                // Job nodes sit under the first root node and carry the job ID as their Tag;
                // selecting one and switching to tab 1 fills listMail from the head table.
                main.treeJob.SelectedNode = main.treeJob.Nodes[0].Nodes.Cast<TreeNode>().First(n => (string)n.Tag == jobId);
                main.panelMail.tabFolder.SelectedIndex = 1;
                Assert.Equal("お見積りの件", main.panelMail.listMail.Items[0].Text);
                // Changing the row alters only the data. The loop pumps messages for up to 3
                // seconds, until the main form clears NeedControlsUpdate (still set by Send) and
                // redraws the list with the new subject.
                row[md1tbl.md1_subject] = "変更後";
                DateTime until = DateTime.Now.AddSeconds(3);
                while (MailCommon.NeedControlsUpdate && DateTime.Now < until)
                {
                    Application.DoEvents();
                }
                Assert.Equal("変更後", main.panelMail.listMail.Items[0].Text);
            }
        }

        [Fact]
        public void EditorRefusesMissingToOrSubjectAndMalformedAddresses()
        {
            MstaMailContrl ctrl = MstaConfig.mctrl_list.getMstMailControl(AddJob("", "me@example.com"));
            formMailEdit f = NewMail(ctrl);
            TextBox to = TestUtil.Find<TextBox>(f, "textTo"), subject = TestUtil.Find<TextBox>(f, "textSubject"), cc = TestUtil.Find<TextBox>(f, "textCc");
            int shown = 0;
            // Each case breaks one rule: no To, no subject, a To that is not an address, and a
            // malformed CC. The four cases give four message boxes in total, the form stays open,
            // and no source file is written.
            foreach (string[] c in new[] {
                new[] { "", "件名", "" }, new[] { "a@example.com", "", "" },
                new[] { "not an address", "件名", "" }, new[] { "a@example.com", "件名", "broken@" } })
            {
                to.Text = c[0];
                subject.Text = c[1];
                cc.Text = c[2];
                using (TestUtil.Drive(d =>
                {
                    // Dialogs that are not message boxes are ignored by returning null; each
                    // message box is counted and answered OK.
                    if (!TestUtil.IsMessageBox(d)) return null;
                    shown++;
                    return "OK";
                }))
                {
                    Click(f, "toolStrip1", "toolStrip_Send");
                }
                Assert.False(f.IsDisposed);
            }
            Assert.Equal(4, shown);
            Assert.False(File.Exists(MailCommon.GetSrcMessagePath(f.SrcId, ctrl.jobId)));

            // The fields are emptied before Close, and afterwards the head table has no rows, so
            // nothing was saved for the abandoned mail.
            to.Text = subject.Text = cc.Text = "";
            f.Close();
            Assert.Empty(ctrl.mdbHead.getDataTable().Rows);
        }

        [Fact]
        public void ReplyQuotesAndForwardKeepsAttachment()
        {
            string jobId = AddJob("", "taro@example.com");
            MstaMailContrl ctrl = MstaConfig.mctrl_list.getMstMailControl(jobId);
            Guid orgId = Guid.NewGuid();
            // The original mail has From and Reply-To headers, an encoded subject, a Message-Id,
            // two References entries, and a multipart body with a text part and one base64
            // attachment.
            File.WriteAllText(MailCommon.GetSrcMessagePath(orgId, jobId),
                "From: a@example.com\r\nReply-To: b@example.com\r\nTo: taro@example.com\r\nSubject: =?iso-2022-jp?B?GyRCRnxLXDhsGyhC?=\r\n" +
                "Message-Id: <m2@example.com>\r\nReferences: <m0@example.com> <m1@example.com>\r\n" +
                "Content-Type: multipart/mixed; boundary=\"B\"\r\n\r\n--B\r\nContent-Type: text/plain\r\n\r\nline1\r\nline2\r\n" +
                "--B\r\nContent-Disposition: attachment; filename=\"a.txt\"\r\nContent-Transfer-Encoding: base64\r\n\r\naGk=\r\n--B--\r\n", Encoding.ASCII);
            MailCommon.SetupMdbDataFromSrcMessage(orgId, ctrl.recvNodeTag.NodeId, jobId, ctrl.mdbHead, 0, md1tbl.MKIND_RECV, null, "u");

            formMailEdit re = new formMailEdit(orgId, jobId, jobId, formMailEdit.AstMessageType.Re);
            re.Show();
            // A reply answers Reply-To rather than From, puts "Re: " before the decoded subject,
            // quotes each body line with ">" and drops the attachments.
            Assert.Equal("b@example.com", re.To);
            Assert.Equal("Re: 日本語", TestUtil.Find<TextBox>(re, "textSubject").Text);
            Assert.Contains(">line1\n>line2", TestUtil.Find<RichTextBox>(re, "richDisplayText").Text.Replace("\r\n", "\n"));
            Assert.Empty(TestUtil.Find<ListView>(re, "listViewAttachment").Items);
            Guid reId = re.SrcId;
            // Temp saves the draft to the send-wait node. In-Reply-To is the original Message-Id,
            // and References keeps the original's last reference followed by that Message-Id, so
            // the older first reference is not carried over.
            Click(re, "toolStrip1", "toolStrip_Temp");
            DataRow r = ctrl.mdbHead.getDataTable().Rows.Find(reId);
            Assert.Equal("<m2@example.com>", r[md1tbl.md1_inreplyto]);
            Assert.Equal("<m1@example.com> <m2@example.com>", r[md1tbl.md1_references]);
            Assert.Equal(MstaMailNodeTag.SendWaitNodeId, r[md1tbl.md1_node_id]);

            formMailEdit fw = new formMailEdit(orgId, jobId, jobId, formMailEdit.AstMessageType.Fw);
            fw.Show();
            // A forward starts with no recipient, puts "Fw: " before the subject and keeps the
            // attachment; the sent message carries no In-Reply-To.
            Assert.Equal("", fw.To);
            Assert.Equal("Fw: 日本語", TestUtil.Find<TextBox>(fw, "textSubject").Text);
            Assert.Equal("a.txt", TestUtil.Find<ListView>(fw, "listViewAttachment").Items[0].Text);
            Guid fwId = fw.SrcId;
            fw.To = "c@example.com";
            Click(fw, "toolStrip1", "toolStrip_Send");
            MstaMailReader mr = new MstaMailReader();
            Assert.True(mr.readMail(fwId, jobId));
            Assert.Equal(new[] { "a.txt" }, mr.mail_filename);
            Assert.Equal("", mr.mail_inreplyto);
        }

        [Fact]
        public void ForwardKeepsPartEncodingsAndViewerKeepsMail()
        {
            string jobId = AddJob("", "taro@example.com");
            MstaMailContrl ctrl = MstaConfig.mctrl_list.getMstMailControl(jobId);
            Guid orgId = Guid.NewGuid();
            string path = MailCommon.GetSrcMessagePath(orgId, jobId);
            // The first attachment is quoted-printable and the second has no
            // Content-Transfer-Encoding header.
            File.WriteAllText(path, "From: a@example.com\r\nSubject: s\r\nContent-Type: multipart/mixed; boundary=\"B\"\r\n\r\n" +
                "--B\r\nContent-Type: text/plain\r\n\r\nbody\r\n--B\r\nContent-Disposition: attachment; filename=\"q.txt\"\r\n" +
                "Content-Transfer-Encoding: quoted-printable\r\n\r\ncaf=C3=A9\r\n--B\r\nContent-Disposition: attachment; filename=\"p.txt\"\r\n\r\nplain\r\n--B--\r\n", Encoding.ASCII);
            MailCommon.SetupMdbDataFromSrcMessage(orgId, ctrl.recvNodeTag.NodeId, jobId, ctrl.mdbHead, 0, md1tbl.MKIND_RECV, null, "u");

            // 転送した添付は元の転送エンコードのまま（指定なしは 7bit）
            formMailEdit fw = new formMailEdit(orgId, jobId, jobId, formMailEdit.AstMessageType.Fw);
            fw.Show();
            Guid fwId = fw.SrcId;
            fw.To = "c@example.com";
            Click(fw, "toolStrip1", "toolStrip_Send");
            MstaMailReader mr = new MstaMailReader();
            Assert.True(mr.readMail(fwId, jobId));
            Assert.Equal(new[] { "quoted-printable", "7bit" }, mr.mail_encoding);

            // 読み取り専用で開いたメールは、添付で Delete を押しても残り、閉じても書き換えない
            byte[] before = File.ReadAllBytes(path);
            // Opened read-only, with editable false and no send node IDs.
            formMailEdit view = new formMailEdit(orgId, jobId, MstaMailNodeTag.RecvNodeId, ctrl, formMailEdit.AstMessageType.Normal, false, Guid.Empty, Guid.Empty);
            view.Show();
            ListView list = TestUtil.Find<ListView>(view, "listViewAttachment");
            list.Items[0].Selected = true;
            // The handler is private, so reflection calls it with the list as sender and a Delete
            // key event; both attachments must remain.
            typeof(formMailEdit).GetMethod("listViewAttachment_KeyUp", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(view, new object[] { list, new KeyEventArgs(Keys.Delete) });
            Assert.Equal(2, list.Items.Count);
            // Any message box shown on close is answered Yes, and the raw file must still match
            // the bytes read before the viewer opened.
            using (TestUtil.Drive(d => TestUtil.IsMessageBox(d) ? "Yes" : null))
            {
                view.Close();
            }
            Assert.Equal(before, File.ReadAllBytes(path));
        }
}
}
