/*
 * Sets up one job's mail storage. The constructor looks the job up in the receive-job master, then
 * the send-job master, and reads its account ID and data file name. It then creates the job's
 * source, cache and work folders, loads the mail list, and loads the mail account. status_lock is
 * one static object shared by every instance.
 */
using System.Data;
using System.IO;

namespace Fenmedor.Com.MailStaff.Util
{
    /// <summary>
    /// ジョブごとのメールボックス管理（フォルダ、メール一覧、メールアカウント）
    /// </summary>
    public class MstaMailContrl
    {
        /// <summary>
        /// メールデータを操作する処理（受信、送信）が保持するロック
        /// </summary>
        public static object status_lock = new object();

        public string jobId;
        public string mailAccountID;
        public string dataFileName;

        // メールフォルダ
        public MstaMailNodeTag recvNodeTag = new MstaMailNodeTag(MstaMailNodeTag.RecvNodeId);
        public MstaMailNodeTag sendNodeTag = new MstaMailNodeTag(MstaMailNodeTag.SendNodeId);
        public MstaMailNodeTag sendFinNodeTag = new MstaMailNodeTag(MstaMailNodeTag.SendFinNodeId);
        public MstaMailNodeTag sendWaitNodeTag = new MstaMailNodeTag(MstaMailNodeTag.SendWaitNodeId);

        /// <summary>
        /// ジョブのメール一覧
        /// </summary>
        public MstaDBMailHead mdbHead = new MstaDBMailHead();

        private MstaDBMailAcc dbMailAcc = new MstaDBMailAcc();
        private DataRow drMacc;

        public MstaMailContrl(string p_jobId)
        {
            jobId = p_jobId;
            // Both kinds of job row are read with MstaDBReceiveJOB's field names; MstaDBSendJOB
            // defines MailAccountID and DataFileName with matching values.
            DataRow drJob = MstaConfig.meta_receiveJob.getRow(jobId) ?? MstaConfig.meta_sendJob.getRow(jobId);
            mailAccountID = drJob[MstaDBReceiveJOB.FLD_MailAccountID].ToString();
            dataFileName = drJob[MstaDBReceiveJOB.FLD_DataFileName].ToString();

            // メールソース、キャッシュ、作業用のフォルダがない場合は作成する
            Directory.CreateDirectory(MailCommon.GetSrcMessageDirPath(jobId));
            Directory.CreateDirectory(MailCommon.GetSrcMessageCacheDirPath(jobId));
            Directory.CreateDirectory(MailCommon.GetWorkSpaceDirPath(jobId));

            mdbHead.readData(jobId, dataFileName);
            refreshMailAccount();
        }

        /// <summary>
        /// メールアカウントを読み直す
        /// </summary>
        public void refreshMailAccount()
        {
            dbMailAcc.readTableDefData();
            drMacc = dbMailAcc.getRow(mailAccountID);
        }

        /// <summary>
        /// メールアカウントの項目値（アカウントがない場合は空文字列）
        /// </summary>
        public string getMailAccountData(string fieldName)
        {
            // drMacc is null when getRow found no account for mailAccountID, so callers get an
            // empty string instead of an exception.
            if (drMacc == null)
            {
                return "";
            }
            return drMacc[fieldName].ToString();
        }

        public void Dispose()
        {
            mdbHead.ds.Dispose();
            dbMailAcc.ds.Dispose();
        }
    }
}
