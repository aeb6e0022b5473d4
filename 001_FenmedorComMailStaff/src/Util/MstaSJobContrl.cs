/*
 * Runs one send job: it turns table rows into outgoing messages and then sends everything waiting
 * in the job's send folder. A timer calls tryAutoSendJob, which rereads the job row, checks the
 * due time with the receive job's shared isDue, runs sendJob and stamps LastAutoTime. Under
 * MstaMailContrl.status_lock, sendJob first calls makeMails and then sendWaitingMails. makeMails
 * fills the format with fillFormat and formatValue, computes write-back values with
 * writeBackValues and stores each message with saveMail. sendWaitingMails connects through
 * connectSmtp, strips Bcc with messageForSend and moves each sent header row to the sent folder.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Fenmedor.Com.MailStaff.Util.Ast;

namespace Fenmedor.Com.MailStaff.Util
{
    /// <summary>
    /// 送信ジョブ管理：テーブルの行からメールを作成して送信待ちに保存し、送信待ちのメールを送信する。
    /// </summary>
    public class MstaSJobContrl
    {
        public string dataID;
        public string mailAccountID;
        /// <summary>
        /// Reread from meta_sendJob on every timer call. Null when the job no longer exists.
        /// </summary>
        public DataRow drSJob;

        // タイマーの実行が重ならないように
        private bool running = false;

        public MstaSJobContrl(string jobId)
        {
            dataID = jobId;
            // A missing job leaves drSJob and mailAccountID null instead of throwing.
            refreshData();
        }

        /// <summary>
        /// DBのデータ読み直しを行う
        /// </summary>
        public void refreshData()
        {
            drSJob = MstaConfig.meta_sendJob.getRow(dataID);
            mailAccountID = drSJob == null ? null : drSJob[MstaDBSendJOB.FLD_MailAccountID].ToString();
        }

        public void Dispose()
        {
            // Only the cached row is dropped. No other resource is held by this object.
            drSJob = null;
        }

        /// <summary>
        /// 自動送信の時刻になっていれば送信ジョブを実行し、LastAutoTime を更新する。
        /// </summary>
        public void tryAutoSendJob()
        {
            lock (this)
            {
                // Same guard pattern as the receive job: a tick that finds a run in progress
                // returns at once.
                if (running) return;
                running = true;
            }
            try
            {
                // Reread on every tick so master edits take effect without rebuilding the object.
                refreshData();
                DateTime now = DateTime.Now;
                // The return still passes through the outer finally, which clears running.
                if (drSJob == null || !isDue(now)) return;
                try
                {
                    sendJob(MstaDBJobLog.ActionMode_send_auto, now);
                }
                finally
                {
                    // The stamp is written even when sendJob throws. The row is reread first so
                    // the stamp lands on the row now held by meta_sendJob.
                    refreshData();
                    // The stamp is the time the run started, not when it ended. If the job row
                    // vanished during the run, the resulting exception goes to the outer catch.
                    drSJob[MstaDBSendJOB.FLD_LastAutoTime] = now;
                    MstaConfig.meta_sendJob.saveTableData();
                }
            }
            catch (Exception e)
            {
                MstaLog.outLog(MstaLog.LOG_LVL.ERROR, "自動送信ジョブ実行エラー jobId=" + dataID, e);
            }
            finally
            {
                running = false;
            }
        }

        /// <summary>
        /// 一定間隔なら IntervalMin 分、時刻指定なら TimeList のいずれかの時刻が LastAutoTime 以降に過ぎていれば実行時期。
        /// </summary>
        public bool isDue(DateTime now)
        {
            // Reads LastAutoTime, IntervalMin and TimeList through MstaDBReceiveJOB field names,
            // so send job rows must carry columns with those same names.
            return MstaRJobContrl.isDue(drSJob, MstaDBSendJOB.FLD_SendAutoInterval, MstaDBSendJOB.FLD_SendAutoTime, now);
        }

        /// <summary>
        /// 送信ジョブを実行してログ(_JOB)に記録する。
        /// </summary>
        public void sendJob(string actionMode, DateTime jobDate)
        {
            string jobFile = drSJob[MstaDBSendJOB.FLD_DataFileName].ToString();
            MstaDBJobLog log = new MstaDBJobLog();
            DataRow drLog = log.newLogRow(dataID, jobFile, actionMode, DateTime.Now);
            Guid jobActionID = (Guid)drLog[MstaDBJobLog.FLD_JobActionID];

            int success = 0, error = 0;
            StringBuilder memo = new StringBuilder();
            string result;
            try
            {
                lock (MstaMailContrl.status_lock)
                {
                    // Creation failures add to the error count only. Success counts only messages
                    // actually sent.
                    error += makeMails(jobDate, jobActionID, memo);
                    // Sends every message in the send folder, including ones left unsent by
                    // earlier runs.
                    sendWaitingMails(ref success, ref error, memo);
                }
                result = MstaDBJobLog.getJobResult(success, error);
            }
            catch (Exception e)
            {
                MstaLog.outLog(MstaLog.LOG_LVL.ERROR, "送信ジョブ異常中断 jobId=" + dataID, e);
                memo.AppendLine(e.Message);
                result = MstaDBJobLog.JobResult_Error;
            }
            log.saveLogRow(drLog, result, success, error, "送信 " + success + "件、エラー " + error + "件", memo.ToString());
        }

        /// <summary>
        /// 絞込条件を満たし、まだ送っていない行ごとにメールを作成して送信待ちに保存する。エラー件数を返す。
        /// </summary>
        private int makeMails(DateTime jobDate, Guid jobActionID, StringBuilder memo)
        {
            string tableID = drSJob[MstaDBSendJOB.FLD_TableID].ToString();
            // The table is checked before its data or column definitions are read.
            MstaDataContrl dataCtrl = new MstaDataContrl(tableID);
            dataCtrl.checkTable();
            string tableFile = dataCtrl.drTable[MstaDBTableDef.FLD_DataFileName].ToString();
            DataTable dtColumn = dataCtrl.dbTabColumn.getDataTable();

            MstaDBMailFormat dbFmt = new MstaDBMailFormat();
            dbFmt.readTableData();
            DataRow drMfmt = dbFmt.getRow(drSJob[MstaDBSendJOB.FLD_MFmtID].ToString());
            // A missing format stops the whole job instead of failing each row.
            if (drMfmt == null)
            {
                throw new ApplicationException("送信メールフォーマットがありません。");
            }
            MstaDBSendJOBDetail dbDetail = new MstaDBSendJOBDetail();
            dbDetail.readTableData(dataID);
            MstaDBSendJOBDTDetail dbDtDetail = new MstaDBSendJOBDTDetail();
            dbDtDetail.readTableData(dataID);
            MstaMailContrl mailCtrl = MstaConfig.mctrl_list.getMstMailControl(dataID);

            // メールを作成済みの行(成功のリンクがある行)は二度作らない
            MstaDBTableRefData refDone = new MstaDBTableRefData();
            refDone.readJobHistoryDataIdList(tableID, tableFile, dataID);
            Hashtable done = new Hashtable();
            // Data IDs in the job's history are skipped, so each row gets at most one created
            // mail.
            foreach (DataRow r in refDone.getDataTable().Rows)
            {
                done[r[MstaDBTableRefData.FLD_DataID].ToString()] = true;
            }
            MstaDBTableRefData refNew = new MstaDBTableRefData();
            refNew.readNullDataTable(tableID, tableFile);

            string condition = drSJob[MstaDBSendJOB.FLD_Condition].ToString();
            // A blank condition gives no filters, so every row not yet done is targeted.
            filterCondition[] conds = condition.Trim().Length == 0 ? new filterCondition[0]
                : filterConditionFactory.genFilterConditionList(condition, dtColumn);

            MstaDBTableData data = dataCtrl.readTableData();
            int error = 0;
            foreach (DataRow row in data.getDataTable().Rows)
            {
                if (done.ContainsKey(row[MstaDBTableData.FLD_ID].ToString())) continue;
                bool target = true;
                foreach (filterCondition fc in conds)
                {
                    // A row is targeted only if every filter condition passes.
                    target = target && fc.valueCheck(row[fc.columnID]);
                }
                if (!target) continue;

                // One reference row is written per targeted row, whether creation succeeds or
                // fails.
                DataRow drRef = refNew.newRefRow(MstaDBTableRefData.RefType_SJob, dataID, mailAccountID, jobActionID);
                drRef[MstaDBTableRefData.FLD_DataID] = row[MstaDBTableData.FLD_ID];
                try
                {
                    // Index order 0 From, 1 To, 2 Cc, 3 Bcc, 4 Subject, 5 body is also assumed by
                    // writeBackValues, saveMail and the subject stored below.
                    string[] mail = new string[6];
                    string[] texts = { MstaDBMailFormat.FLD_FromText, MstaDBMailFormat.FLD_ToText, MstaDBMailFormat.FLD_CCText,
                        MstaDBMailFormat.FLD_BCCText, MstaDBMailFormat.FLD_SubjectText, MstaDBMailFormat.FLD_formatText };
                    for (int i = 0; i < texts.Length; i++)
                    {
                        mail[i] = fillFormat(drMfmt[texts[i]].ToString(), dbDetail.getDataTable(), dataCtrl.dbTabColumn, row, jobDate, mailCtrl);
                    }
                    if (mail[0].Trim().Length == 0)
                    {
                        // A From that fills to blank falls back to the account's mail address.
                        mail[0] = mailCtrl.getMailAccountData(MstaDBMailAcc.FLD_MailAddress);
                    }
                    // Computed before saveMail, so a conversion or calculation failure means no
                    // message is saved and the row is left unchanged.
                    Hashtable values = writeBackValues(dbDtDetail.getDataTable(), dataCtrl.dbTabColumn, mail, jobDate);

                    drRef[MstaDBTableRefData.FLD_MailID] = saveMail(mailCtrl, mail);
                    drRef[MstaDBTableRefData.FLD_Subject] = mail[4];
                    drRef[MstaDBTableRefData.FLD_JobStatus] = MstaDBTableRefData.JobStatus_Success;
                    // Write-back values reach the table row only after the message was saved
                    // successfully.
                    foreach (DictionaryEntry v in values)
                    {
                        row[(string)v.Key] = v.Value;
                    }
                    row[MstaDBTableData.FLD_LastUpdateDate] = DateTime.Now;
                }
                catch (Exception e)
                {
                    MstaLog.outLog(MstaLog.LOG_LVL.WARNING, "送信メール作成エラー jobId=" + dataID, e);
                    error++;
                    memo.AppendLine("メール作成エラー：" + e.Message);
                    // The note keeps at most the first 1000 characters of the error message.
                    drRef[MstaDBTableRefData.FLD_Note] = e.Message.Length > 1000 ? e.Message.Substring(0, 1000) : e.Message;
                    drRef[MstaDBTableRefData.FLD_JobStatus] = MstaDBTableRefData.JobStatus_Error;
                }
                refNew.getDataTable().Rows.Add(drRef);
            }
            // The table data and reference rows are saved once, after all rows are processed.
            data.saveData();
            refNew.saveData();
            return error;
        }

        /// <summary>
        /// フォーマットの $$項目$$ を送信ジョブの項目設定(M_SJOB_DETAIL)の値で置き換える。設定のない項目は空になる。
        /// </summary>
        public string fillFormat(string text, DataTable dtDetail, MstaDBTableColumnDef dbColumn, DataRow row, DateTime jobDate, MstaMailContrl mailCtrl)
        {
            MfmtSendData sd = new MfmtSendData();
            sd.Text = text;
            sd.columnListPickup();
            // Replacement works on sd.Text because the positions from columnListPickup refer to
            // that string.
            text = sd.Text;
            // Fields are replaced from last to first so that changing a later field's length
            // leaves earlier positions valid. Example: in "A<f1>B<f2>", f2 is replaced before f1.
            for (int i = sd.columnList.Count - 1; i >= 0; i--)
            {
                MfmtSendDataDetail det = (MfmtSendDataDetail)sd.columnList[i];
                string value = "";
                // When several detail rows name the same field, the last one that yields a value
                // wins. A field with no detail row becomes "".
                foreach (DataRow dr in dtDetail.Rows)
                {
                    if (dr[MstaDBSendJOBDetail.FLD_FmtClmName].ToString() != det.columnName) continue;
                    string mapValue = dr[MstaDBSendJOBDetail.FLD_MapValue].ToString();
                    string outFmt = dr[MstaDBSendJOBDetail.FLD_OutputFormat].ToString();
                    if (dr[MstaDBSendJOBDetail.FLD_MapType].ToString() == MstaDBSendJOBDetail.MapType_Data)
                    {
                        DataRow drCol = dbColumn.getRow(mapValue);
                        if (drCol != null)
                        {
                            // A data mapping whose column no longer exists leaves the value
                            // unchanged.
                            value = formatValue(drCol[MstaDBTableColumnDef.FLD_ColumnType].ToString(), row[mapValue], outFmt);
                        }
                    }
                    else if (mapValue == MstaDBSendJOBDetail.FixedData_JobDate)
                    {
                        value = formatValue(MstaDBTableColumnDef.ColumnType_Datetime, jobDate, outFmt);
                    }
                    else if (mapValue == MstaDBSendJOBDetail.FixedData_FixedValue)
                    {
                        value = dr[MstaDBSendJOBDetail.FLD_FixedValue].ToString();
                    }
                    else if (mapValue == MstaDBSendJOBDetail.FixedData_mailAccAddress)
                    {
                        value = mailCtrl.getMailAccountData(MstaDBMailAcc.FLD_MailAddress);
                    }
                }
                // Cuts from the start of the opening token to the end of the closing token and
                // inserts the value.
                text = text.Substring(0, det.prefixStartPos) + value + text.Substring(det.safixStartPos + MfmtSendData.TOKEN.Length);
            }
            return text;
        }

        /// <summary>
        /// 値を項目タイプの出力フォーマット(TextFormatForm で設定したもの)で文字列にする。
        /// </summary>
        private static string formatValue(string columnType, object value, string outputFormat)
        {
            // Null and DBNull both print as an empty string for every column type.
            if (value == null || value == DBNull.Value) return "";
            switch (columnType)
            {
                case MstaDBTableColumnDef.ColumnType_Number:
                case MstaDBTableColumnDef.ColumnType_Float:
                    NumTextFormat nf = new NumTextFormat();
                    nf.inputData(outputFormat);
                    nf.boolFloat = columnType == MstaDBTableColumnDef.ColumnType_Float;
                    // Numbers go through double before formatting, and the Float flag picks float
                    // formatting.
                    return nf.getText(Convert.ToDouble(value));
                case MstaDBTableColumnDef.ColumnType_Date:
                case MstaDBTableColumnDef.ColumnType_Datetime:
                    DateTextFormat df = new DateTextFormat();
                    df.inputData(outputFormat);
                    df.boolDateTime = columnType == MstaDBTableColumnDef.ColumnType_Datetime;
                    return df.getText((DateTime)value);
                case MstaDBTableColumnDef.ColumnType_Check:
                    CheckTextFormat cf = new CheckTextFormat();
                    cf.inputData(outputFormat);
                    bool b;
                    // Text that does not parse as a boolean is shown as unchecked, since b stays
                    // false.
                    MstaBoolean.TryParse(value.ToString(), out b);
                    return cf.getText(b);
            }
            // Types without an output format, such as text, print with ToString.
            return value.ToString();
        }

        /// <summary>
        /// 送信ジョブデータ設定(M_SJOB_DT_DETAIL)から、行に書き戻す 列ID→値 を作る。値にできない時は例外。
        /// </summary>
        private Hashtable writeBackValues(DataTable dtDtDetail, MstaDBTableColumnDef dbColumn, string[] mail, DateTime jobDate)
        {
            Hashtable values = new Hashtable();
            foreach (DataRow dr in dtDtDetail.Rows)
            {
                // Mappings with a null or empty map type write nothing back.
                if (dr[MstaDBSendJOBDTDetail.FLD_MapType] == DBNull.Value || dr[MstaDBSendJOBDTDetail.FLD_MapType].ToString() == "") continue;
                string colID = dr[MstaDBSendJOBDTDetail.FLD_TableClmID].ToString();
                DataRow drCol = dbColumn.getRow(colID);
                if (drCol == null) continue;
                string colType = drCol[MstaDBTableColumnDef.FLD_ColumnType].ToString();
                string selList = drCol[MstaDBTableColumnDef.FLD_SelList].ToString();

                string mapValue = dr[MstaDBSendJOBDTDetail.FLD_MapValue].ToString();
                object value = null;
                string text = null;
                switch (mapValue)
                {
                    // The job date carries both a DateTime and its text. Date and Datetime columns
                    // use the DateTime directly; other types convert the text.
                    case MstaDBSendJOBDTDetail.FixedData_JobDate: value = jobDate; text = jobDate.ToString(); break;
                    case MstaDBSendJOBDTDetail.FixedData_FixedValue: text = dr[MstaDBSendJOBDTDetail.FLD_FixedValue].ToString(); break;
                    case MstaDBSendJOBDTDetail.FixedData_MailFrom: text = mail[0]; break;
                    case MstaDBSendJOBDTDetail.FixedData_MailTO: text = mail[1]; break;
                    case MstaDBSendJOBDTDetail.FixedData_MailCC: text = mail[2]; break;
                    case MstaDBSendJOBDTDetail.FixedData_MailBCC: text = mail[3]; break;
                    case MstaDBSendJOBDTDetail.FixedData_MailSubject: text = mail[4]; break;
                    case MstaDBSendJOBDTDetail.FixedData_MailBody: text = mail[5]; break;
                    // An unknown map value is skipped rather than treated as an error.
                    default: continue;
                }
                string msg;
                // Example: a job date into a Date column keeps only the date part. Subject text
                // into a number column goes through toColumnValue and throws if it is not a
                // number.
                if (value == null || (colType != MstaDBTableColumnDef.ColumnType_Date && colType != MstaDBTableColumnDef.ColumnType_Datetime))
                {
                    if (!MstaDBTableColumnDef.toColumnValue(colType, text, selList, out value, out msg))
                    {
                        throw new ApplicationException("「" + dr[MstaDBSendJOBDTDetail.FLD_TableClmName] + "」に値「" + text + "」を設定できません。" + msg);
                    }
                }
                else if (colType == MstaDBTableColumnDef.ColumnType_Date)
                {
                    value = ((DateTime)value).Date;
                }
                string calc = dr[MstaDBSendJOBDTDetail.FLD_CalcString].ToString();
                // A calculation runs after type conversion. A blank or whitespace-only formula is
                // ignored.
                if (calc.Trim().Length > 0 && !MstaDBTableColumnDef.calcValue(colType, value, calc, out value))
                {
                    throw new ApplicationException("「" + dr[MstaDBSendJOBDTDetail.FLD_TableClmName] + "」の計算式「" + calc + "」が不正です。");
                }
                values[colID] = value;
            }
            return values;
        }

        /// <summary>
        /// メールソースを作り、ジョブの送信待ちに登録する。メールIDを返す。
        /// mail: From, To, Cc, Bcc, Subject, 本文
        /// </summary>
        private Guid saveMail(MstaMailContrl mailCtrl, string[] mail)
        {
            AstMailMessageWriter w = new AstMailMessageWriter(MailCommon.CurrentEncoding, MailCommon.CurrentTransferEncoding);
            string address = mailCtrl.getMailAccountData(MstaDBMailAcc.FLD_MailAddress);
            // The domain for Message-Id comes from the account address.
            int at = address.IndexOf("@");
            // Builds a Date header in invariant culture with the offset colon removed, so +09:00
            // becomes +0900.
            w.Header.Date = DateTime.Now.ToString("ddd, d MMM yyyy HH:mm:ss ", System.Globalization.CultureInfo.InvariantCulture) + DateTime.Now.ToString("zzz").Replace(":", "");
            w.Header.From = mail[0];
            w.Header.To = mail[1];
            w.Header.Cc = mail[2];
            w.Header.Bcc = mail[3];
            w.Header.Subject = mail[4];
            w.Header.Sender = "";
            w.Header.Reply_To = "";
            // Example: an account address ending "@D" gives "<guid@D>". An address without "@" is
            // used whole after an added "@".
            w.Header.Message_Id = "<" + Guid.NewGuid().ToString() + (at >= 0 ? address.Substring(at).Trim() : "@" + address) + ">";
            w.Header.AddHeader("X-Mailer: MainStaff " + System.Windows.Forms.Application.ProductVersion);
            // Body line endings are normalised first to LF, then to CRLF, so mixed endings come
            // out uniform.
            w.Body.DisplayText = mail[5].Replace("\r\n", "\n").Replace("\n", "\r\n");

            Guid srcId = Guid.NewGuid();
            Directory.CreateDirectory(MailCommon.GetSrcMessageDirPath(dataID));
            // The source file is written, a cache copy is made, and a header row is placed in the
            // job's send folder. The returned GUID is stored as the reference row's MailID.
            MailCommon.FileManager.Write(MailCommon.GetSrcMessagePath(srcId, dataID), w.GetMessage(), MailCommon.CurrentEncoding);
            MailCommon.CreateCacheMessage(srcId, MailCommon.CurrentEncoding, dataID);
            MailCommon.SetupMdbDataFromSrcMessage(srcId, mailCtrl.sendNodeTag.NodeId, dataID, mailCtrl.mdbHead, md1tbl.MFLAG_none, md1tbl.MKIND_SEND, null, null);
            return srcId;
        }

        /// <summary>
        /// ジョブの送信待ちのメールをアカウントのSMTPサーバーで送信し、送れたものを送信済みに移す。
        /// 送れなかったメールはエラーとして数え、送信待ちに残す。
        /// </summary>
        private void sendWaitingMails(ref int success, ref int error, StringBuilder memo)
        {
            MstaMailContrl mailCtrl = MstaConfig.mctrl_list.getMstMailControl(dataID);
            MstaDBMailAcc dbMacc = new MstaDBMailAcc();
            dbMacc.readTableDefData();
            // A missing account row leaves drMacc null. connectSmtp then throws for each waiting
            // message, so each one counts as an error.
            DataRow drMacc = dbMacc.getRow(mailAccountID);

            // The candidates are collected first, because the loop below changes each row's
            // folder.
            ArrayList waiting = new ArrayList();
            foreach (DataRow r in mailCtrl.mdbHead.getDataTable().Rows)
            {
                if (r.RowState != DataRowState.Deleted && r[md1tbl.md1_node_id].Equals(mailCtrl.sendNodeTag.NodeId))
                {
                    waiting.Add(r);
                }
            }
            AstSMTP smtp = null;
            foreach (DataRow r in waiting)
            {
                try
                {
                    // The connection opens on the first message and is reused. After a failure it
                    // is closed and reopened for the next message.
                    if (smtp == null)
                    {
                        smtp = connectSmtp(drMacc);
                    }
                    Guid srcId = (Guid)r[md1tbl.md1_id];
                    ArrayList rcpt = new ArrayList();
                    // Recipients are every address-like token in To, Cc and Bcc. Display names and
                    // separators are ignored, and Bcc recipients are still delivered.
                    foreach (Match m in Regex.Matches(r[md1tbl.md1_to] + "," + r[md1tbl.md1_cc] + "," + r[md1tbl.md1_bcc], "[^\\s<>,;:\"]+@[^\\s<>,;:\"]+"))
                    {
                        rcpt.Add(m.Value);
                    }
                    // The envelope sender is the account address, whatever the message's From
                    // header says.
                    smtp.SendMessage(drMacc[MstaDBMailAcc.FLD_MailAddress].ToString(), (string[])rcpt.ToArray(typeof(string)),
                        messageForSend(File.ReadAllBytes(MailCommon.GetSrcMessagePath(srcId, dataID))));
                    // Each sent message moves to the sent folder and is saved at once, so a later
                    // failure in the loop does not resend it.
                    r[md1tbl.md1_node_id] = mailCtrl.sendFinNodeTag.NodeId;
                    mailCtrl.mdbHead.saveData();
                    success++;
                }
                catch (Exception e)
                {
                    MstaLog.outLog(MstaLog.LOG_LVL.WARNING, "メール送信エラー jobId=" + dataID, e);
                    error++;
                    memo.AppendLine("送信エラー：" + r[md1tbl.md1_subject] + "：" + e.Message);
                    if (smtp != null)
                    {
                        smtp.Close();
                    }
                    smtp = null;
                }
            }
            // Closes the connection still open after the last message.
            if (smtp != null)
            {
                smtp.Close();
            }
        }

        private AstSMTP connectSmtp(DataRow drMacc)
        {
            if (drMacc == null)
            {
                throw new ApplicationException("メールアカウントがありません。");
            }
            // POP-before-SMTP: a POP login and logout, then a configured wait in milliseconds
            // before the SMTP connection.
            if (isTrue(drMacc[MstaDBMailAcc.FLD_SendPopBerforeSMTP]))
            {
                AstPOP pop = new AstPOP();
                pop.Server = drMacc[MstaDBMailAcc.FLD_POPServerName].ToString();
                // The standard ports 110 for POP and 25 for SMTP are used when no port is stored.
                pop.Port = drMacc[MstaDBMailAcc.FLD_POPPort] == DBNull.Value ? 110 : Convert.ToInt32(drMacc[MstaDBMailAcc.FLD_POPPort]);
                pop.UserId = drMacc[MstaDBMailAcc.FLD_UserID].ToString();
                pop.Password = drMacc[MstaDBMailAcc.FLD_Password].ToString();
                pop.SslUse = isTrue(drMacc[MstaDBMailAcc.FLD_POPSsl]);
                pop.STARTTLS = isTrue(drMacc[MstaDBMailAcc.FLD_POPSslStartTls]);
                pop.SslCliantCarUse = isTrue(drMacc[MstaDBMailAcc.FLD_POPSslCriantCar]);
                pop.Connect();
                pop.Close();
                object msec = drMacc[MstaDBMailAcc.FLD_SendPopBerforeSMTPmsec];
                Thread.Sleep(msec == DBNull.Value ? 0 : Convert.ToInt32(msec));
            }
            AstSMTP smtp = new AstSMTP();
            smtp.Server = drMacc[MstaDBMailAcc.FLD_SMTPServerName].ToString();
            smtp.Port = drMacc[MstaDBMailAcc.FLD_SMTPPort] == DBNull.Value ? 25 : Convert.ToInt32(drMacc[MstaDBMailAcc.FLD_SMTPPort]);
            smtp.SslUse = isTrue(drMacc[MstaDBMailAcc.FLD_SMTPSsl]);
            smtp.STARTTLS = isTrue(drMacc[MstaDBMailAcc.FLD_SMTPSslStartTls]);
            smtp.SslCliantCarUse = isTrue(drMacc[MstaDBMailAcc.FLD_SMTPSslCriantCar]);
            smtp.Auth = isTrue(drMacc[MstaDBMailAcc.FLD_SMTPAuth]);
            smtp.AuthCRAM = isTrue(drMacc[MstaDBMailAcc.FLD_SMTPAuthCRAM]);
            smtp.AuthLOGIN = isTrue(drMacc[MstaDBMailAcc.FLD_SMTPAuthLOGIN]);
            smtp.AuthPLAIN = isTrue(drMacc[MstaDBMailAcc.FLD_SMTPAuthPLAIN]);
            bool popUser = isTrue(drMacc[MstaDBMailAcc.FLD_SMTPAuthUserUserID]);
            // The SMTP login uses either the POP credentials or separate SMTP ones, depending on
            // one flag.
            smtp.UserId = drMacc[popUser ? MstaDBMailAcc.FLD_UserID : MstaDBMailAcc.FLD_SMTPUserID].ToString();
            smtp.Password = drMacc[popUser ? MstaDBMailAcc.FLD_Password : MstaDBMailAcc.FLD_SMTPPassword].ToString();
            smtp.Connect();
            return smtp;
        }

        private static bool isTrue(object value)
        {
            // DBNull counts as false, so missing flags turn features off.
            return value != DBNull.Value && Convert.ToBoolean(value);
        }

        /// <summary>
        /// 保存したメールソースから Bcc ヘッダを除いて送信する形にする(バイトはそのまま)。
        /// </summary>
        private static byte[] messageForSend(byte[] source)
        {
            // ISO-8859-1 maps each byte to one character and back, so every byte outside the
            // removed lines is kept as it was.
            Encoding raw = Encoding.GetEncoding(AstEncodingName_L.iso_8859_1);
            string text = raw.GetString(source);
            int end = text.IndexOf("\r\n\r\n");
            // A source with no blank line between header and body is sent unchanged, Bcc included.
            if (end < 0) return source;
            // The header includes its last CRLF. Each Bcc line is removed together with its folded
            // continuation lines, whatever the letter case.
            string header = Regex.Replace(text.Substring(0, end + 2), "^Bcc:.*\r\n([ \t].*\r\n)*", "", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            return raw.GetBytes(header + text.Substring(end + 2));
        }
    }
}
