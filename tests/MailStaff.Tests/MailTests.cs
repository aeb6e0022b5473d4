using System;
using System.Data;
using System.IO;
using System.Text;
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
            Assert.Equal("plain ascii", AstMailMessageAnalyzeTool.ConvertToEncodedHeader("plain ascii", Jis));
            // Q エンコードと、エンコードワードでない部分はそのまま
            Assert.Equal("a b ü c", AstMailMessageAnalyzeTool.ConvertToDecodedHeader("a =?iso-8859-1?Q?b_=FC?= c"));
            Assert.Equal("=?bogus?B?###?=", AstMailMessageAnalyzeTool.ConvertToDecodedHeader("=?bogus?B?###?="));
        }

        [Fact]
        public void AddressListSplitsOutsideQuotesAndEncodesNames()
        {
            string[] a = AstMailMessageAnalyzeTool.ConvertToAddressCommentArray(
                "\"Yamada, Taro\" <taro@example.com>, hanako@example.com (Hanako, H);, <x@example.com>");
            Assert.Equal(new[] { "\"Yamada, Taro\" <taro@example.com>", "hanako@example.com (Hanako, H)", "<x@example.com>" }, a);
            Assert.Null(AstMailMessageAnalyzeTool.ConvertToAddressCommentArray(" "));

            string enc = AstMailMessageAnalyzeTool.ConvertToEncodedAddressText("\"山田 太郎\" <taro@example.com>, b@example.com", Jis);
            Assert.EndsWith("?= <taro@example.com>, b@example.com", enc);
            Assert.Equal("山田 太郎 <taro@example.com>, b@example.com", AstMailMessageAnalyzeTool.ConvertToDecodedHeader(enc));
        }

        [Fact]
        public void QuotedPrintableParametersAndDotStuffing()
        {
            byte[] b = new AstQuotedPrintable().DecodeToBytes("caf=C3=A9 =\r\nsoft=3D=zz");
            Assert.Equal("café soft==zz", Encoding.UTF8.GetString(b));

            Assert.Equal("b 1", AstMailMessageAnalyzeTool.GetParameterValue("Content-Type: multipart/mixed; boundary=\"b 1\"", "boundary"));
            Assert.Equal("x.txt", AstMailMessageAnalyzeTool.GetParameterValue("attachment;\r\n filename=x.txt", "filename"));
            Assert.Equal("", AstMailMessageAnalyzeTool.GetParameterValue("attachment; filename=x.txt", "name"));
            Assert.Equal("Tue, 1 Dec 2026 10:00:00 +0900", AstMailMessageAnalyzeTool.GetRfcDateText("from a by b; Tue, 1 Dec 2026 10:00:00 +0900"));

            string text = ".first\r\nmid\r\n.\r\n..two";
            string stuffed = AstMailMessageAnalyzeTool.ConvertToDoubleDotStart(text);
            Assert.Equal("..first\r\nmid\r\n..\r\n...two", stuffed);
            Assert.Equal(text, AstMailMessageAnalyzeTool.ConvertToSingleDotStart(stuffed));
        }

        [Fact]
        public void MailControlCreatesMailListAndKeepsRows()
        {
            string jobId = AddJob("送信者", "me@example.com");
            MstaMailContrl ctrl = MstaConfig.mctrl_list.getMstMailControl(jobId);
            Assert.Same(ctrl, MstaConfig.mctrl_list.getMstMailControl(jobId));
            Assert.Equal("me@example.com", ctrl.getMailAccountData(MstaDBMailAcc.FLD_MailAddress));
            Assert.True(Directory.Exists(MailCommon.GetSrcMessageDirPath(jobId)));
            Assert.Equal(0, ctrl.mdbHead.getDataTable().Rows.Count);

            Guid srcId = Guid.NewGuid();
            File.WriteAllText(MailCommon.GetSrcMessagePath(srcId, jobId),
                "From: a@example.com\r\nTo: me@example.com\r\nSubject: =?iso-2022-jp?B?GyRCRnxLXDhsGyhC?=\r\n" +
                "Date: Tue, 1 Dec 2026 10:00:00 +0900\r\nReceived: from x by y; Tue, 1 Dec 2026 10:00:05 +0900\r\n\r\nbody\r\n", Encoding.ASCII);
            MailCommon.SetupMdbDataFromSrcMessage(srcId, ctrl.recvNodeTag.NodeId, jobId, ctrl.mdbHead, md1tbl.MFLAG_none, md1tbl.MKIND_RECV, null, "uidl1");

            MstaDBMailHead again = new MstaDBMailHead();
            again.readData(jobId, MstaConst.mailDbName);
            DataRow r = again.getDataTable().Rows.Find(srcId);
            Assert.Equal("日本語", r[md1tbl.md1_subject]);
            Assert.Equal(MstaMailNodeTag.RecvNodeId, r[md1tbl.md1_node_id]);
            Assert.False((bool)r[md1tbl.md1_editable]);
            Assert.Equal("uidl1", r[md1tbl.md1_UIDL]);

            MstaConfig.mctrl_list.removeMstMailControl(jobId);
            MstaDBMailHead.dropMailDataTable(jobId, MstaConst.mailDbName);
            Assert.ThrowsAny<Exception>(() =>
                MstaDB.sqlCommandOneResult(MstaConst.DataPath + "\\" + MstaConst.mailDbName, "SELECT count(*) FROM " + MstaDBMailHead.getTableName(jobId)));
        }
    }
}
