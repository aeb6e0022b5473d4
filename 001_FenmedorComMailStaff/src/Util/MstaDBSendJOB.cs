/*
 * Holds the send-job master M_SJOB. readTableData loads only rows whose DeleteFlag is 0, and
 * saveTableData writes added, edited and removed rows back through the base class. getRow finds a
 * row that is still live by its ID. Because the load filters on DeleteFlag, a row flagged in the
 * database drops out on the next read but stays in the file.
 */
using System;
using System.Data;

namespace Fenmedor.Com.MailStaff.Util
{
    /// <summary>
    /// M_SJOBテーブル用(送信ジョブマスタ)
    /// </summary>
    public class MstaDBSendJOB : MstaDBUpdatableData
    {
        // キー
        public const string ID_Prefix = "sj";

        public const string FLD_ID = "ID"; // キー(sj＋6桁数字)
        public const string FLD_JobName = "JobName"; // ジョブ名(100)
        public const string FLD_DataFileName = "DataFileName"; // メール・ログのデータファイル名(50)
        public const string FLD_MailAccountID = "MailAccountID"; // 送信メールアカウントID(200)
        public const string FLD_TableID = "TableID"; // 送信元テーブルID(50)
        public const string FLD_MFmtID = "MFmtID"; // 送信メールフォーマットID(50)

        // 稼動ステータス
        public const string FLD_Status = "Status";
        public const string Status_Active = "Active"; // 稼動中
        public const string Status_Stop = "Stop"; // 休止中

        // 送信対象データの絞込条件(filterConditionFactory の CSV)
        public const string FLD_Condition = "Condition";

        // 自動送信する／しない
        public const string FLD_SendJobAuto = "SendJobAuto";
        // 一定時間毎に処理する
        public const string FLD_SendAutoInterval = "SendAutoInterval";
        // 指定時刻に処理する
        public const string FLD_SendAutoTime = "SendAutoTime";
        // 分単位の間隔
        public const string FLD_IntervalMin = "IntervalMin";
        // 時刻リスト(CSV "HH:mm")
        public const string FLD_TimeList = "TimeList";
        // 最後に自動実行した時刻
        public const string FLD_LastAutoTime = "LastAutoTime";

        public const string FLD_CreateDate = "CreateDate";
        public const string FLD_LastUpdateDate = "LastUpdateDate";
        public const string FLD_DeleteFlag = "DeleteFlag";

        /// <summary>
        /// The three bit switches and DeleteFlag are NOT NULL with default 0, so inserts that omit
        /// them still fit the schema.
        /// </summary>
        public const string SCR_CreateTable = @"CREATE TABLE M_SJOB
(
 ID nvarchar(20) PRIMARY KEY NOT NULL
,JobName nvarchar(100)
,DataFileName nvarchar(50)
,MailAccountID nvarchar(200)
,TableID nvarchar(50)
,MFmtID nvarchar(50)
,Status nvarchar(50)
,Condition ntext
,SendJobAuto bit default 0 NOT NULL
,SendAutoInterval bit default 0 NOT NULL
,SendAutoTime bit default 0 NOT NULL
,IntervalMin nvarchar(50)
,TimeList nvarchar(1000)
,LastAutoTime datetime
,CreateDate datetime
,LastUpdateDate datetime
,DeleteFlag bit default 0 NOT NULL
)";

        /// <summary>
        /// データ検索して表示用テーブルにセット
        /// </summary>
        public void readTableData()
        {
            string sql = "SELECT * FROM M_SJOB WHERE DeleteFlag = 0 ";
            loadDatabaseUpdatableData(MstaConst.mastarDbName, sql, "M_SJOB");

            // New rows added to the DataTable get false for DeleteFlag, so they do not carry a
            // null into the NOT NULL column when saved.
            getDataTable().Columns[FLD_DeleteFlag].DefaultValue = false;
        }

        public void saveTableData()
        {
            saveUpdatableData("M_SJOB");
        }

        public DataTable getDataTable()
        {
            return ds.Tables["M_SJOB"];
        }

        public DataRow getRow(string dataID)
        {
            foreach (DataRow row in ds.Tables["M_SJOB"].Rows)
            {
                // Rows deleted in memory but not yet saved are skipped, because reading their
                // fields would throw; a null dataID never matches.
                if (row.RowState != DataRowState.Deleted && dataID != null && row[FLD_ID].ToString() == dataID)
                {
                    return row;
                }
            }
            // Also reached for an unknown ID, or for a row left out of the load by its DeleteFlag.
            return null;
        }
    }
}
