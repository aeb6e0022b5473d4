/*
 * Loads one stored mail message, identified by a source Guid and a mail table ID, and copies its
 * headers, display text and attachment list into public fields. readMail returns false before
 * reading anything if the Guid is empty, the table ID is null or the source file is missing.
 * Otherwise it settles an encoding, makes sure a cache copy exists, parses that cache with
 * AstMailMessageReader and fills the fields.
 */
using System;
using System.Collections;
using System.Text;
using System.IO;
using System.Windows.Forms;
using Fenmedor.Com.MailStaff.Util;
using Fenmedor.Com.MailStaff.Util.Ast;

namespace Fenmedor.Com.MailStaff.Util
{
    /// <summary>
    /// メールを参照するクラス。
    /// </summary>
    public class MstaMailReader
    {
        /// <summary>
        /// When null, readMail detects an encoding and stores it here, so a reused instance keeps
        /// it for later messages unless it is set again.
        /// </summary>
        System.Text.Encoding enc = null;

        private string mTableId;

        private Guid srcId = Guid.Empty;

        /// <summary>
        /// ソースIDを取得/設定します。
        /// </summary>
        public Guid sourceId {
            get { return srcId; }
            set { srcId = value; }
        }

        /// <summary>
        /// エンコードを取得/設定します。
        /// </summary>
        public System.Text.Encoding encoding
        {
            get { return enc; }
            set { enc = value; }
        }

        /// <summary>
        /// メールテーブルを取得/設定します。
        /// </summary>
        public string mailTableId
        {
            get { return mTableId; }
            set { mTableId = value; }
        }

        public string mail_from;
        public string mail_sender;
        public string mail_replyto;
        public string mail_to;
        public string mail_cc;
        public string mail_bcc;
        public string mail_subject;
        public string mail_messageid;
        public string mail_inreplyto;
        public string mail_references;
        public long mail_size;
        public DateTime mail_date_1 = MstaDateTime.MinValue;
        public DateTime mail_date_2 = MstaDateTime.MinValue;
        public DateTime mail_date_3 = MstaDateTime.MinValue;
        public bool mail_attachments;
        public bool mail_receivedMessage;
        public string mail_text;
        public string[] mail_filename;
        public string[] mail_ast_filename;
        public string[] mail_cacheid;
        public string[] mail_encoding;

        /// <summary>
        /// メールを参照する。
        /// </summary>
        /// <returns>true:正常終了 false:失敗</returns>
        public bool readMail( Guid p_srcId , string p_mTableId )
        {
            int attachFileCount = 0;
            string ff = "";
            string ctid = "";
            string te = "";

            // The IDs are stored before the checks, so the properties hold the arguments even on a
            // false return, while the mail_ fields keep their earlier values.
            srcId = p_srcId;
            mTableId = p_mTableId;

            if (srcId == Guid.Empty)
            {
                return false;
            }
            if (mTableId == null)
            {
                return false;
            }

            string tmp_srcPath = MailCommon.GetSrcMessagePath(srcId, mTableId);
            if (File.Exists(tmp_srcPath) == false)
            {
                return false;
            }

            // Detection tries the message, then the file's encoding, then the current default; an
            // encoding set beforehand skips all three.
            if (enc == null)
            {
                //自動判別
                enc = MailCommon.GetMessageEncoding(tmp_srcPath);
                if (enc == null)
                {
                    enc = MailCommon.FileManager.GetFileEncording(tmp_srcPath);
                    if (enc == null)
                    {
                        enc = MailCommon.CurrentEncoding;
                    }
                }
            }

            //キャッシュがないなら作っておく
            string tmp_messPath = MailCommon.GetSrcMessageCachePath(srcId, mTableId);
            // The cache is built and then read with the same encoding, and the parse below works
            // on the cache rather than on the source file.
            if (MailCommon.GetSrcMessageCacheExists(srcId, mTableId) == false)
            {
                MailCommon.CreateCacheMessage(srcId, enc, mTableId);
            }

            string messageText = MailCommon.FileManager.Read(tmp_messPath, enc);

            ArrayList mimelist = new ArrayList();
            ArrayList ast_filename = new ArrayList();
            ArrayList cacheid = new ArrayList();
            ArrayList encoding = new ArrayList();

            //ヘッダー部と本文の取得
            AstMailMessageReader message = new AstMailMessageReader(messageText, enc);
            int i;

            // A message without parts is checked through its top header alone. A part is listed
            // only when both its X_Ast file name and its cache ID are non-empty, and its four
            // values are added together, so the four arrays stay index-aligned.
            if (message.Body.PartMessages == null)
            {
                ff = message.Header.GetHeaderValue(MailCommon.HeaderName.X_Ast_FileName);
                ctid = message.Header.GetHeaderValue(MailCommon.HeaderName.X_Ast_CacheId);
                te = message.Header.GetHeaderValue(MailCommon.HeaderName.X_Ast_Transfer_Encoding);
                if ( ff != "" && ctid != "" )
                {
                    mimelist.Add(message.Header.FileName);
                    ast_filename.Add(ff);
                    cacheid.Add(ctid);
                    encoding.Add(te);
                    // Only entries with a non-empty MIME file name count, so mail_attachments can
                    // be false while the lists hold entries.
                    if (message.Header.FileName != "")
                    {
                        attachFileCount++;
                    }
                }
            }
            else
            {
                for (i = 0; i < message.Body.PartMessages.Length; i++)
                {
                    ff = message.Body.PartMessageReaders[i].Header.GetHeaderValue(MailCommon.HeaderName.X_Ast_FileName);
                    ctid = message.Body.PartMessageReaders[i].Header.GetHeaderValue(MailCommon.HeaderName.X_Ast_CacheId);
                    te = message.Body.PartMessageReaders[i].Header.GetHeaderValue(MailCommon.HeaderName.X_Ast_Transfer_Encoding);
                    if ( ff != "" && ctid != "" )
                    {
                        mimelist.Add(message.Body.PartMessageReaders[i].Header.FileName);
                        ast_filename.Add(ff);
                        cacheid.Add(ctid);
                        encoding.Add(te);
                        if (message.Body.PartMessageReaders[i].Header.FileName != "")
                        {
                            attachFileCount++;
                        }
                    }
                }
            }

            messageText = message.Body.DisplayText;
            // CRLF is replaced before lone CR, so a\r\nb becomes a\nb; the reverse order would
            // turn each CRLF into two line breaks.
            messageText = messageText.Replace("\r\n", "\n");
            messageText = messageText.Replace("\r", "\n");

            mail_from = message.Header.From;
            mail_sender = message.Header.Sender;
            mail_replyto = message.Header.Reply_To;
            mail_to = message.Header.To;
            mail_cc = message.Header.Cc;
            mail_bcc = message.Header.Bcc;
            mail_subject = message.Header.Subject;
            mail_messageid = message.Header.Message_Id;
            mail_inreplyto = message.Header.In_Reply_To;
            mail_references = message.Header.References;
            // The size is that of the source file, not of the cache or the text.
            mail_size = MailCommon.FileManager.GetSize(tmp_srcPath);

            // An empty Date header leaves mail_date_1 unchanged; an unparsable one falls back to
            // the current time.
            if (message.Header.Date != "")
            {
                //送信日
                try
                {
                    mail_date_1 = MailCommon.ConvertToLocalDateTime(message.Header.Date);
                }
                catch
                {
                    //日付に異常があるデータだった場合
                    mail_date_1 = DateTime.Now;
                }
            }
            // A bad received date becomes MaxDate rather than the current time. Without this
            // header, mail_date_2 and mail_date_3 are left untouched.
            if (message.Header.LastReceivedDate != "")
            {
                //以下は受信したメールの場合にセットされる。
                //最終受信日
                try
                {
                    mail_date_2 = MailCommon.ConvertToLocalDateTime(message.Header.LastReceivedDate);
                }
                catch
                {
                    mail_date_2 = MailCommon.MaxDate;
                }

                //ソースメール書き出し日時。送信メールを受信メール化した日時。
                mail_date_3 = MailCommon.FileManager.GetLastWriteTime(tmp_srcPath);
                mail_receivedMessage = true;
            }
            else
            {
                //１件目の受信日はヘッダーにセットされない。
                mail_receivedMessage = false;
            }

            mail_attachments = false;
            if (attachFileCount > 0)
            {
                mail_attachments = true;
            }
            mail_text = messageText;
            mail_filename = (string[])mimelist.ToArray(typeof(string));
            mail_ast_filename = (string[])ast_filename.ToArray(typeof(string));
            mail_cacheid = (string[])cacheid.ToArray(typeof(string));
            mail_encoding = (string[])encoding.ToArray(typeof(string));

            return true;
        }
    }
}
