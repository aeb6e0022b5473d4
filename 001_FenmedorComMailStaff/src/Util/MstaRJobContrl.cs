/*
 * Runs one mail-receiving job: it loads the job's master row, its mail account, its mail format
 * and its target table, and on each due time it downloads new POP messages into the job's mailbox
 * and can turn them into table rows. A timer calls tryAutoReceive, which checks isDue and then
 * calls receive. receive stamps LastAutoTime, fetches mail through receiveMails, and, for
 * auto-registration jobs, passes the new header rows to registerMails. registerMails filters each
 * mail with filterMatch and writes it through registerData, which uses readFormatValues and
 * toValue. Every method reads the fields that refreshData fills, so the constructor calls
 * refreshData first, and mailbox work runs under MstaMailContrl.status_lock.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Fenmedor.Com.MailStaff.Util.Ast;

namespace Fenmedor.Com.MailStaff.Util
{
    /// <summary>
    /// 受信ジョブ管理(ジョブのマスタデータと自動受信)
    /// </summary>
    public class MstaRJobContrl
    {
        // ------------------------------------------
        // -- フィールド定義
        // ------------------------------------------
        public string dataID;
        /// <summary>
        /// Copied from the job row by refreshData. When the row is missing they keep their earlier
        /// values, which are null on first construction.
        /// </summary>
        public string mailAccountID;
        public string tableID;
        public string mFmtID;

        // 受信ジョブ(MstaConfig.meta_receiveJob の行)
        public DataRow drRJob;
        // メールアカウント
        public DataRow drMacc;
        // 受信メールフォーマット
        public DataRow drMfmt;

        // 登録先テーブル
        public MstaDataContrl dataCtrl;
        // 受信メールフォーマットの項目
        public MstaDBMailFormatDetail dbMailFmtDetail;
        // 受信ジョブ詳細(データ変換)
        public MstaDBReceiveJOBDetail dbRJobDetail;
        /// <summary>
        /// The job's column mappings; registerData walks these rows to build the target column
        /// values.
        /// </summary>
        public DataTable dtRJobDetail;

        /// <summary>
        /// Both readers are kept for the life of the object and reread on each refreshData.
        /// </summary>
        private MstaDBMailAcc dbMacc = new MstaDBMailAcc();
        private MstaDBMailFormat dbMfmt = new MstaDBMailFormat();
        /// <summary>
        /// Set and tested under lock(this) in tryAutoReceive so overlapping timer ticks skip
        /// instead of receiving twice.
        /// </summary>
        private bool running = false;
        /// <summary>
        /// Once set, tryAutoReceive returns at entry. A receive already in progress still runs to
        /// its end.
        /// </summary>
        private bool disposed = false;

        // ------------------------------------------
        // -- 基本メソッド定義
        // ------------------------------------------
        public MstaRJobContrl(string jobDataID)
        {
            dataID = jobDataID;
            // Loads all related data at once, so every method can rely on the fields being filled,
            // although drRJob, drMacc and drMfmt may be null.
            refreshData();
        }

        /// <summary>
        /// DBのデータ読み直しを行う
        /// </summary>
        public void refreshData()
        {
            // Returns null when the ID is no longer in the master. The ID fields below then keep
            // their previous values.
            drRJob = MstaConfig.meta_receiveJob.getRow(dataID);
            if (drRJob != null)
            {
                mailAccountID = drRJob[MstaDBReceiveJOB.FLD_MailAccountID].ToString();
                tableID = drRJob[MstaDBReceiveJOB.FLD_TableID].ToString();
                mFmtID = drRJob[MstaDBReceiveJOB.FLD_MFmtID].ToString();
            }
            dbMacc.readTableDefData();
            drMacc = dbMacc.getRow(mailAccountID);
            dbMfmt.readTableData();
            drMfmt = dbMfmt.getRow(mFmtID);
            // Releases the previous table controller before replacing it, so each refresh leaves
            // one live controller.
            if (dataCtrl != null)
            {
                dataCtrl.Dispose();
            }
            // Built even when the job row is missing, so tableID can be null here on the first
            // load.
            dataCtrl = new MstaDataContrl(tableID);
            dbMailFmtDetail = new MstaDBMailFormatDetail();
            dbMailFmtDetail.readTableData(mFmtID);
            dbRJobDetail = new MstaDBReceiveJOBDetail();
            dbRJobDetail.readTableData(dataID);
            dtRJobDetail = dbRJobDetail.getDataTable();

            // ジョブのテーブルがなければ作成
            if (drRJob != null)
            {
                // The UIDL table lives in the job's own data file and is named from the job ID.
                // registerMails uses it to remember which messages the one-time filter has already
                // handled.
                string dbFile = MstaConst.DataPath + "\\" + drRJob[MstaDBReceiveJOB.FLD_DataFileName].ToString();
                MstaDB.createTableIfMissing(dbFile, dataID + "_UIDL", MstaDBMailFilterUIDL.getCreateTableSql(dataID));
            }
            // A null drTable means the table definition was not found, so the table is not
            // checked.
            if (dataCtrl.drTable != null)
            {
                dataCtrl.checkTable();
            }
        }

        public void Dispose()
        {
            // Only future timer calls are stopped. The table controller is released even if a
            // receive is in progress.
            disposed = true;
            if (dataCtrl != null)
            {
                dataCtrl.Dispose();
            }
        }

        #region 自動受信
        /// <summary>
        /// 実行時刻になっていれば受信する(受信ジョブタイマーから10秒毎に呼ばれる)
        /// </summary>
        public void tryAutoReceive()
        {
            // The lock covers only the test-and-set of running. The receive itself runs outside
            // it, so a slow receive makes later ticks return at once instead of waiting.
            lock (this)
            {
                // 前回の受信が終わっていない
                if (running || disposed) return;
                running = true;
            }
            try
            {
                // マスタが読み直された
                if (drRJob == null || drRJob.RowState == DataRowState.Detached)
                {
                    // A Detached row no longer belongs to the master table, so the whole job is
                    // reloaded before use.
                    refreshData();
                }
                // A job whose mail account row is missing is never received automatically.
                if (drRJob != null && drMacc != null && isDue(drRJob, DateTime.Now))
                {
                    receive(MstaDBJobLog.ActionMode_recv_auto);
                }
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed so the timer keeps calling on the next tick.
                MstaLog.outLog(MstaLog.LOG_LVL.ERROR, "自動受信Exception jobID=" + dataID, e);
            }
            finally
            {
                running = false;
            }
        }

        /// <summary>
        /// 実行時刻か(受信ジョブ)
        /// </summary>
        public static bool isDue(DataRow job, DateTime now)
        {
            // Uses the receive job's own auto flags. Send jobs call the four-argument form with
            // their own flag columns.
            return isDue(job, MstaDBReceiveJOB.FLD_RecvAutoInterval, MstaDBReceiveJOB.FLD_RecvAutoTime, now);
        }

        /// <summary>
        /// 実行時刻か(受信・送信ジョブ共通)：一定時間毎(fldInterval)なら前回から IntervalMin 分、
        /// 指定時刻(fldTime)なら前回より後の時刻リストの時刻を過ぎた
        /// </summary>
        public static bool isDue(DataRow job, string fldInterval, string fldTime, DateTime now)
        {
            // A job that has never run counts its last run as DateTime.MinValue, so any valid
            // interval or listed time makes it due on the first check.
            DateTime last = job[MstaDBReceiveJOB.FLD_LastAutoTime] == DBNull.Value ? DateTime.MinValue : (DateTime)job[MstaDBReceiveJOB.FLD_LastAutoTime];
            // The interval mode is checked first. When both flags are true, the time list is never
            // consulted.
            if (bool.Parse(job[fldInterval].ToString()))
            {
                int min;
                // Example: last run 10:00 and IntervalMin 30 means the job is due from 10:30 on.
                // If IntervalMin does not parse as an int, the job is never due in interval mode.
                return int.TryParse(job[MstaDBReceiveJOB.FLD_IntervalMin].ToString(), out min) && now >= last.AddMinutes(min);
            }
            if (bool.Parse(job[fldTime].ToString()))
            {
                // A null result from the CSV split is treated as an empty list, which means the
                // job is never due.
                string[] times = MstaCsvUtil.SplitCSVString(job[MstaDBReceiveJOB.FLD_TimeList].ToString());
                foreach (string time in times ?? new string[0])
                {
                    TimeSpan ts;
                    if (TimeSpan.TryParse(time, out ts))
                    {
                        // 今日または昨日のその時刻
                        DateTime t = now.Date + ts;
                        // Example: at 08:00 with "09:00" listed, t becomes yesterday 09:00. At
                        // 09:10, t is today 09:00, and the job is due if the last run was before
                        // that. Only the latest occurrence of each time is compared, so several
                        // missed days still give one run.
                        if (t > now) t = t.AddDays(-1);
                        if (t > last) return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// POPサーバーから受信し、自動データ登録ならデータを登録する
        /// </summary>
        public void receive(string actionMode)
        {
            DateTime start = DateTime.Now;
            string dataFileName = drRJob[MstaDBReceiveJOB.FLD_DataFileName].ToString();

            // 失敗しても次の実行時刻まで待つ
            drRJob[MstaDBReceiveJOB.FLD_LastAutoTime] = start;
            MstaDB.sqlExecuteNonQuery(MstaConst.mastarDbName, "UPDATE M_RJOB SET LastAutoTime = @LastAutoTime WHERE ID = @ID",
                new object[] { "@LastAutoTime", start, "@ID", dataID });

            MstaDBJobLog log = new MstaDBJobLog();
            // The log row is only built here. The error path adds it to the table itself, and
            // saveLogRow handles the normal path.
            DataRow logRow = log.newLogRow(dataID, dataFileName, actionMode, start);

            ArrayList newMails;
            // ジョブのメールボックス(画面と同じメール一覧に加え、画面には更新を通知する)
            MstaMailContrl mctrl = MstaConfig.mctrl_list.getMstMailControl(dataID);
            MstaDBMailHead mdbHead = mctrl.mdbHead;
            try
            {
                // Holding status_lock during the download serialises it with other code that takes
                // the same lock on the shared mailbox.
                lock (MstaMailContrl.status_lock)
                {
                    newMails = receiveMails(mdbHead, mctrl.recvNodeTag.NodeId);
                    MailCommon.NeedControlsUpdate = true;
                }
            }
            catch (Exception e)
            {
                // On a receive failure the log gets an error row and the method returns, so
                // nothing is registered.
                MstaLog.outLog(MstaLog.LOG_LVL.ERROR, "受信エラー jobID=" + dataID, e);
                logRow[MstaDBJobLog.FLD_JobResult] = MstaDBJobLog.JobResult_Error;
                logRow[MstaDBJobLog.FLD_Comment] = "受信エラー：" + e.Message;
                logRow[MstaDBJobLog.FLD_EndDate] = DateTime.Now;
                log.getDataTable().Rows.Add(logRow);
                log.saveData();
                return;
            }

            int success = 0;
            int error = 0;
            StringBuilder memo = new StringBuilder();
            // Jobs not set to ActionMode_auto only store the mail. Both counters then stay 0 for
            // the log.
            if (drRJob[MstaDBReceiveJOB.FLD_ActionMode].ToString() == MstaDBReceiveJOB.ActionMode_auto)
            {
                lock (MstaMailContrl.status_lock)
                {
                    // The log row's JobActionID ties every reference row made in this run to this
                    // log entry.
                    registerMails(newMails, mdbHead, (Guid)logRow[MstaDBJobLog.FLD_JobActionID], ref success, ref error, memo);
                    MailCommon.NeedControlsUpdate = true;
                }
            }

            // newMails counts only messages downloaded in this run, not messages the server
            // already held and the mailbox already knew.
            log.saveLogRow(logRow, MstaDBJobLog.getJobResult(success, error), success, error, "受信 " + newMails.Count + "件", memo.ToString());
        }

        /// <summary>
        /// まだ受信していないメールを受信フォルダに保存し、受信したメールの一覧の行を返す
        /// </summary>
        private ArrayList receiveMails(MstaDBMailHead mdbHead, Guid recvNodeId)
        {
            ArrayList newMails = new ArrayList();
            AstPOP pop = new AstPOP();
            pop.Server = drMacc[MstaDBMailAcc.FLD_POPServerName].ToString();
            pop.Port = int.Parse(drMacc[MstaDBMailAcc.FLD_POPPort].ToString());
            pop.UserId = drMacc[MstaDBMailAcc.FLD_UserID].ToString();
            pop.Password = drMacc[MstaDBMailAcc.FLD_Password].ToString();
            // APOP is used exactly when the normal-authentication flag is stored as "False".
            pop.Apop = drMacc[MstaDBMailAcc.FLD_RecvAuthNormal].ToString() == "False";
            pop.SslUse = (bool)drMacc[MstaDBMailAcc.FLD_POPSsl];
            pop.STARTTLS = (bool)drMacc[MstaDBMailAcc.FLD_POPSslStartTls];
            pop.SslCliantCarUse = (bool)drMacc[MstaDBMailAcc.FLD_POPSslCriantCar];
            // Messages stay on the server. Removal happens only through the explicit deletion
            // below.
            pop.LeaveMessage = true;
            pop.Connect();
            try
            {
                DataTable dtMail = mdbHead.getDataTable();
                // Maps UIDL to existing, non-deleted header rows, so messages already in the
                // mailbox are not downloaded again.
                Hashtable known = new Hashtable();
                foreach (DataRow r in dtMail.Rows)
                {
                    if (r.RowState != DataRowState.Deleted) known[r[md1tbl.md1_UIDL].ToString()] = r;
                }
                string[] uidls = pop.GetUIDL_List();
                if (uidls == null)
                {
                    // Thrown out to receive, which records it as a receive error.
                    throw new MstaMailSocketException("UIDLの取得に失敗しました。");
                }
                foreach (string line in uidls)
                {
                    // Each UIDL line is "number uidl". A malformed line throws and stops the whole
                    // download.
                    string[] nu = line.Split(' ');
                    int num = int.Parse(nu[0]);
                    string uidl = nu[1];
                    DataRow row = (DataRow)known[uidl];
                    if (row == null)
                    {
                        byte[] src = pop.ReceiveMessageBytes(num);
                        // A message whose download returns null is skipped completely, including
                        // the deletion check.
                        if (src == null) continue;
                        Guid srcId = Guid.NewGuid();
                        Directory.CreateDirectory(MailCommon.GetSrcMessageDirPath(dataID));
                        // The raw bytes are saved under a fresh GUID in the job's message folder
                        // before the header row is built from that file.
                        File.WriteAllBytes(MailCommon.GetSrcMessagePath(srcId, dataID), src);
                        row = MailCommon.SetupMdbDataFromSrcMessage(srcId, recvNodeId, dataID, mdbHead,
                            md1tbl.MFLAG_none, md1tbl.MKIND_RECV, null, uidl);
                        newMails.Add(row);
                    }
                    // サーバーのメールを削除(日数が0なら受信後すぐ)
                    if (!bool.Parse(drRJob[MstaDBReceiveJOB.FLD_RecvMailNonDelete].ToString()))
                    {
                        int days = drRJob[MstaDBReceiveJOB.FLD_RecvMailDeleteDays] == DBNull.Value ? 0 : Convert.ToInt32(drRJob[MstaDBReceiveJOB.FLD_RecvMailDeleteDays]);
                        // The message's age is the last-write time of its saved source file, not
                        // the server date.
                        DateTime recvDate = File.GetLastWriteTime(MailCommon.GetSrcMessagePath((Guid)row[md1tbl.md1_id], dataID));
                        // Example: with 7 days, a file written 3 days ago stays on the server and
                        // is deleted once 7 days have passed. With 0 days it is deleted in the
                        // same run it was downloaded.
                        if (recvDate.AddDays(days) <= DateTime.Now)
                        {
                            pop.DeleteMessage(num);
                        }
                    }
                }
            }
            finally
            {
                // The POP session is closed even when the UIDL list or a download fails.
                pop.Close();
            }
            return newMails;
        }

        /// <summary>
        /// 受信したメールのうち絞込条件に合うものを読み、テーブルに登録する
        /// </summary>
        private void registerMails(ArrayList mails, MstaDBMailHead mdbHead, Guid jobActionID, ref int success, ref int error, StringBuilder memo)
        {
            string tableFile = dataCtrl.drTable[MstaDBTableDef.FLD_DataFileName].ToString();
            MstaDBTableData data = dataCtrl.readTableData();
            MstaDBTableRefData refData = new MstaDBTableRefData();
            refData.readNullDataTable(tableID, tableFile);
            MstaDBMailFilterUIDL filterUidl = new MstaDBMailFilterUIDL();
            filterUidl.readData(dataID, drRJob[MstaDBReceiveJOB.FLD_DataFileName].ToString());
            // With one-time filtering, a UIDL stored in the job's UIDL table is skipped on every
            // later run.
            bool oneTime = (bool)drRJob[MstaDBReceiveJOB.FLD_FillterOneTime];
            bool include = drRJob[MstaDBReceiveJOB.FLD_FillterType].ToString() == MstaDBReceiveJOB.FillterType_include;

            foreach (DataRow mail in mails)
            {
                string uidl = mail[md1tbl.md1_UIDL].ToString();
                // The UIDL is recorded before the mail is read or filtered, so a mail that fails
                // to read or misses the filter is also never tried again.
                if (oneTime)
                {
                    if (filterUidl.getDataTable().Rows.Find(uidl) != null) continue;
                    DataRow ur = filterUidl.getDataTable().NewRow();
                    ur[MstaDBMailFilterUIDL.FLD_UIDL] = uidl;
                    ur[MstaDBMailFilterUIDL.FLD_UpdateDate] = DateTime.Now;
                    filterUidl.getDataTable().Rows.Add(ur);
                }
                MstaMailReader mr = new MstaMailReader();
                // An unreadable mail is skipped without a reference row or a count.
                if (!mr.readMail((Guid)mail[md1tbl.md1_id], dataID)) continue;
                // The condition applies only in include mode. Any other filter type registers
                // every received mail.
                if (include && !filterMatch(drRJob[MstaDBReceiveJOB.FLD_Condition].ToString(), mr)) continue;

                DataRow refRow = refData.newRefRow(MstaDBTableRefData.RefType_RJob, dataID, mailAccountID, jobActionID);
                refRow[MstaDBTableRefData.FLD_MailID] = mail[md1tbl.md1_id];
                refRow[MstaDBTableRefData.FLD_Subject] = mr.mail_subject;
                string prefix = "";
                // Only ApplicationException is handled per mail. Other exception types leave
                // registerMails before any of the saves below.
                try
                {
                    string note;
                    DataRow row = registerData(data.getDataTable(), mr, out note);
                    refRow[MstaDBTableRefData.FLD_DataID] = row[MstaDBTableData.FLD_ID];
                    refRow[MstaDBTableRefData.FLD_Note] = note;
                    refRow[MstaDBTableRefData.FLD_JobStatus] = MstaDBTableRefData.JobStatus_Success;
                    success++;
                }
                catch (ApplicationException e)
                {
                    refRow[MstaDBTableRefData.FLD_Note] = e.Message;
                    refRow[MstaDBTableRefData.FLD_JobStatus] = MstaDBTableRefData.JobStatus_Error;
                    memo.Append("「" + mr.mail_subject + "」" + e.Message + "\r\n");
                    // "Fail" selects the MailOpenFailMode, MailFlagFailMode and MailFlagFailValue
                    // columns instead of the success ones.
                    prefix = "Fail";
                    error++;
                }
                refData.getDataTable().Rows.Add(refRow);
                // メールの既読とフラグ
                if (drRJob["MailOpen" + prefix + "Mode"].ToString() == MstaDBReceiveJOB.MailOpenMode_MailOpen)
                {
                    mail[md1tbl.md1_opened] = true;
                }
                if (drRJob["MailFlag" + prefix + "Mode"].ToString() == MstaDBReceiveJOB.MailFlagMode_Update)
                {
                    mail[md1tbl.md1_flag] = drRJob["MailFlag" + prefix + "Value"];
                }
            }
            // All four stores are saved once, after every mail is processed: table data, reference
            // rows, UIDLs, then mailbox headers.
            data.saveData();
            refData.saveData();
            filterUidl.saveData();
            mdbHead.saveData();
        }

        /// <summary>
        /// メールを絞込条件(項目、文字、条件の組の並び。全ての組に合うこと)で判定する
        /// </summary>
        public static bool filterMatch(string condition, MstaMailReader mr)
        {
            // The condition is a flat CSV list read in triples of item, text and condition. An
            // incomplete trailing triple is ignored, and an empty condition matches every mail.
            string[] cnds = MstaCsvUtil.SplitCSVString(condition) ?? new string[0];
            for (int i = 0; i + 2 < cnds.Length; i += 3)
            {
                string[] targets;
                switch (cnds[i])
                {
                    case MstaDBReceiveJOB.condKey_subject: targets = new string[] { mr.mail_subject }; break;
                    case MstaDBReceiveJOB.condKey_to: targets = new string[] { mr.mail_to }; break;
                    case MstaDBReceiveJOB.condKey_cc: targets = new string[] { mr.mail_cc }; break;
                    case MstaDBReceiveJOB.condKey_to_or_cc: targets = new string[] { mr.mail_to, mr.mail_cc }; break;
                    case MstaDBReceiveJOB.condKey_sender: targets = new string[] { mr.mail_from }; break;
                    case MstaDBReceiveJOB.condKey_body: targets = new string[] { mr.mail_text }; break;
                    // An unknown item key searches the subject, To, Cc, From and body together.
                    default: targets = new string[] { mr.mail_subject, mr.mail_to, mr.mail_cc, mr.mail_from, mr.mail_text }; break;
                }
                // 複数の文字は "文字"か"文字" の形
                string[] values = cnds[i + 1].StartsWith("\"") ? MstaCsvUtil.SplitCSVString(cnds[i + 1], MstaDBReceiveJOB.condStrigSep) : new string[] { cnds[i + 1] };
                string cond = cnds[i + 2];
                // Negative conditions reuse the equal and contains tests and invert the outcome at
                // the end.
                bool negative = cond == MstaDBReceiveJOB.condCond_nequal || cond == MstaDBReceiveJOB.condCond_ex;
                bool hit = false;
                foreach (string target in targets)
                {
                    // A missing header or body is compared as an empty string.
                    string t = target ?? "";
                    foreach (string v in values)
                    {
                        switch (cond)
                        {
                            case MstaDBReceiveJOB.condCond_equal:
                            case MstaDBReceiveJOB.condCond_nequal: hit |= t == v; break;
                            case MstaDBReceiveJOB.condCond_in:
                            case MstaDBReceiveJOB.condCond_ex: hit |= t.Contains(v); break;
                            case MstaDBReceiveJOB.condCond_startWith: hit |= t.StartsWith(v); break;
                            case MstaDBReceiveJOB.condCond_endWith: hit |= t.EndsWith(v); break;
                        }
                    }
                }
                // A triple passes when hit differs from negative. Example: subject "Order 12" with
                // text "Order" matches "in" (hit true, negative false) but fails "ex" (hit true,
                // negative true). An unknown condition leaves hit false and so fails.
                if (hit == negative) return false;
            }
            return true;
        }

        /// <summary>
        /// 本文をフォーマットで読む。$$項目名$$ の前後の文字が値の位置を決める。合わない場合は null。
        /// </summary>
        public static Hashtable readFormatValues(string formatText, string body)
        {
            MfmtSendData fmt = new MfmtSendData();
            // Both the format and the body are brought to LF line endings so literal newlines in
            // the pattern match.
            fmt.Text = formatText.Replace("\r\n", "\n");
            fmt.columnListPickup();
            string pattern = "";
            int pos = 0;
            foreach (MfmtSendDataDetail det in fmt.columnList)
            {
                // Literal text between fields is escaped. prefixStartPos and safixStartPos are the
                // positions of a field's opening and closing token.
                pattern += Regex.Escape(fmt.Text.Substring(pos, det.prefixStartPos - pos));
                pos = det.safixStartPos + MfmtSendData.TOKEN.Length;
                // 後ろが改行か末尾なら行末まで
                pattern += (pos == fmt.Text.Length || fmt.Text[pos] == '\n') ? "([^\n]*)" : "([^\n]*?)";
            }
            // Trailing whitespace in the format is dropped so the body need not reproduce it. The
            // pattern is not anchored, so text before or after the match is allowed.
            pattern += Regex.Escape(fmt.Text.Substring(pos).TrimEnd());
            Match m = Regex.Match(body.Replace("\r\n", "\n"), pattern);
            if (!m.Success)
            {
                return null;
            }
            Hashtable values = new Hashtable();
            for (int i = 0; i < fmt.columnList.Count; i++)
            {
                string name = ((MfmtSendDataDetail)fmt.columnList[i]).columnName;
                // Capture groups follow field order. When a field name repeats, the first
                // occurrence's trimmed value is kept.
                if (!values.ContainsKey(name)) values[name] = m.Groups[i + 1].Value.Trim();
            }
            return values;
        }

        /// <summary>
        /// メールの内容をデータ変換の設定でテーブルに登録する(動作モード、キー)。失敗は ApplicationException。
        /// </summary>
        public DataRow registerData(DataTable dt, MstaMailReader mr, out string note)
        {
            Hashtable fields = new Hashtable();
            if (drMfmt != null)
            {
                // Without a format row, fields stays empty, so format-mapped columns receive null.
                fields = readFormatValues(drMfmt[MstaDBMailFormat.FLD_formatText].ToString(), mr.mail_text ?? "");
                if (fields == null)
                {
                    throw new ApplicationException("メール本文がフォーマットに合いません。");
                }
            }
            // 項目ID → 値
            Hashtable values = new Hashtable();
            foreach (DataRow dd in dtRJobDetail.Rows)
            {
                // Deleted mappings and mappings with no map type are ignored, as are mappings
                // whose column no longer exists.
                if (dd.RowState == DataRowState.Deleted || dd[MstaDBReceiveJOBDetail.FLD_MapType] == DBNull.Value) continue;
                string clmID = dd[MstaDBReceiveJOBDetail.FLD_TableClmID].ToString();
                DataRow clm = dataCtrl.dbTabColumn.getRow(clmID);
                if (clm == null) continue;
                string type = clm[MstaDBTableColumnDef.FLD_ColumnType].ToString();
                object src;
                if (dd[MstaDBReceiveJOBDetail.FLD_MapType].ToString() == MstaDBReceiveJOBDetail.MapType_Mfmt)
                {
                    // A field name absent from the parsed body gives null, which toValue turns
                    // into DBNull or an empty string.
                    src = fields[dd[MstaDBReceiveJOBDetail.FLD_MapStr].ToString()];
                }
                else
                {
                    switch (dd[MstaDBReceiveJOBDetail.FLD_MapValue].ToString())
                    {
                        case MstaDBReceiveJOBDetail.FixedData_JobDate: src = DateTime.Now; break;
                        case MstaDBReceiveJOBDetail.FixedData_MailFrom: src = mr.mail_from; break;
                        case MstaDBReceiveJOBDetail.FixedData_MailTO: src = mr.mail_to; break;
                        case MstaDBReceiveJOBDetail.FixedData_MailCC: src = mr.mail_cc; break;
                        case MstaDBReceiveJOBDetail.FixedData_MailSubject: src = mr.mail_subject; break;
                        case MstaDBReceiveJOBDetail.FixedData_MailBody: src = mr.mail_text; break;
                        case MstaDBReceiveJOBDetail.FixedData_MailSendDate: src = mr.mail_date_1; break;
                        // Any other map value means a fixed value taken from the mapping row as
                        // text.
                        default: src = dd[MstaDBReceiveJOBDetail.FLD_FixedValue].ToString(); break;
                    }
                }
                object value = toValue(clm, src);
                string calc = dd[MstaDBReceiveJOBDetail.FLD_CalcString].ToString();
                // A calculation runs only on a non-null value. If it cannot be computed, the mail
                // is recorded as an error.
                if (calc.Length > 0 && value != DBNull.Value && !MstaDBTableColumnDef.calcValue(type, value, calc, out value))
                {
                    throw new ApplicationException("項目「" + clm[MstaDBTableColumnDef.FLD_ColumnName] + "」の計算式「" + calc + "」を計算できません。");
                }
                values[clmID] = value;
            }

            // キー項目(項目ID、"0":設定値と同じ／"1":固定値、固定値)
            Hashtable keys = new Hashtable();
            string keyColumns = drRJob[MstaDBReceiveJOB.FLD_KeyColumns].ToString();
            if (keyColumns.Length > 0)
            {
                // Each key entry is a parsed CSV row of column ID, key type and fixed value.
                foreach (ArrayList k in MstaCsvUtil.CsvToArrayList2(keyColumns, ','))
                {
                    string clmID = k[0].ToString();
                    DataRow clm = dataCtrl.dbTabColumn.getRow(clmID);
                    if (clm == null) continue;
                    // A fixed key is converted to the column type. Otherwise the key uses the
                    // value mapped for that column, which is null when the column has no mapping.
                    keys[clmID] = (k.Count > 1 && k[1].ToString() == MstaDBReceiveJOB.KeyColumns_type_fix) ? toValue(clm, k[2].ToString()) : values[clmID];
                }
            }

            string mode = drRJob[MstaDBReceiveJOB.FLD_DousaMode].ToString();
            ArrayList found = new ArrayList();
            // Plain insert jobs skip the search unless the insert-key check is on, so found stays
            // empty and a row is always added.
            if (mode != MstaDBReceiveJOB.DousaMode_Insert || (bool)drRJob[MstaDBReceiveJOB.FLD_InserKeyCheck])
            {
                foreach (DataRow r in dt.Rows)
                {
                    if (r.RowState == DataRowState.Deleted) continue;
                    // With no key columns, same starts false, so no row ever matches and every
                    // mail inserts a new row.
                    bool same = keys.Count > 0;
                    foreach (DictionaryEntry k in keys)
                    {
                        // Compared as strings: both null and DBNull become "", so an unmapped key
                        // matches rows whose key column is empty.
                        same &= Convert.ToString(r[(string)k.Key]) == Convert.ToString(k.Value);
                    }
                    if (same) found.Add(r);
                }
            }
            DataRow row;
            if (mode == MstaDBReceiveJOB.DousaMode_Insert && found.Count > 0)
            {
                throw new ApplicationException("キーが同じデータが既にあります。");
            }
            if (mode == MstaDBReceiveJOB.DousaMode_Update && found.Count == 0)
            {
                throw new ApplicationException("キーに合う更新対象のデータがありません。");
            }
            // Example: two matches with UpdateType_First updates the first row in table order.
            // With any other setting, two matches are an error.
            if (found.Count > 1 && drRJob[MstaDBReceiveJOB.FLD_UpdateType].ToString() != MstaDBReceiveJOB.UpdateType_First)
            {
                throw new ApplicationException("キーに合う更新対象のデータが複数あります。");
            }
            if (found.Count == 0)
            {
                row = MstaDataContrl.newDataRow(dt);
                note = "追加";
            }
            else
            {
                row = (DataRow)found[0];
                row[MstaDBTableData.FLD_LastUpdateDate] = DateTime.Now;
                note = "更新";
            }
            foreach (DictionaryEntry v in values)
            {
                row[(string)v.Key] = v.Value;
            }
            // Only a new row is still Detached. It is added after its values are set.
            if (row.RowState == DataRowState.Detached)
            {
                dt.Rows.Add(row);
            }
            return row;
        }

        /// <summary>
        /// 値を項目タイプに変換する(空は値なし)
        /// </summary>
        private static object toValue(DataRow clm, object src)
        {
            string type = clm[MstaDBTableColumnDef.FLD_ColumnType].ToString();
            if (src is DateTime)
            {
                // The MstaDateTime.MinValue marker means no date and is stored as DBNull.
                if ((DateTime)src == MstaDateTime.MinValue) return DBNull.Value;
                if (type == MstaDBTableColumnDef.ColumnType_Date) return ((DateTime)src).Date;
                if (type == MstaDBTableColumnDef.ColumnType_Datetime) return src;
                // Non-date columns receive a DateTime as text, e.g. "yyyy/MM/dd HH:mm:ss".
                src = ((DateTime)src).ToString("yyyy/MM/dd HH:mm:ss");
            }
            string text = (string)src ?? "";
            // Empty text becomes DBNull except in Str and Memo columns, which keep the empty
            // string.
            if (text.Length == 0 && type != MstaDBTableColumnDef.ColumnType_Str && type != MstaDBTableColumnDef.ColumnType_Memo)
            {
                return DBNull.Value;
            }
            object value;
            string msg;
            if (!MstaDBTableColumnDef.toColumnValue(type, text, clm[MstaDBTableColumnDef.FLD_SelList].ToString(), out value, out msg))
            {
                // Raised as ApplicationException so registerMails records it against the mail
                // instead of stopping the run.
                throw new ApplicationException("項目「" + clm[MstaDBTableColumnDef.FLD_ColumnName] + "」に「" + text + "」は設定できません。" + msg);
            }
            return value;
        }
        #endregion
    }
}
