/*
 * Loads and saves link rows that tie a data row of a master table to the mail, job and job action
 * that touched it. Each read method records the master table name, the link table name (the master
 * name plus a fixed suffix) and the data file path, builds a SELECT on the link table and hands it
 * to the base class loader. The loaded table is stored under the master table name, so
 * getDataTable, newRefRow and saveData only work after one of the read methods has set
 * phisicalTableName.
 */
using System;
using System.Data;


namespace Fenmedor.Com.MailStaff.Util
{
    public class MstaDBTableRefData : MstaDBUpdatableData
    {
        // 管理項目
        public const string FLD_ID = "ID";                  // ID         

        // マスタ
        public const string FLD_TableID = "TableID";        // テーブルID         
        /// <summary>
        /// Identifies the row in the master table that this link row points to.
        /// </summary>
        public const string FLD_DataID = "DataID";          // データ行ID         

        /// <summary>
        /// Holds one of the RefType_ values below, telling whether a receive job or a send job
        /// created the link.
        /// </summary>
        public const string FLD_RefType = "RefType";        // 参照種別      
        public const string RefType_RJob = "RJOB";          // 参照種別     受信
        public const string RefType_SJob = "SJOB";          // 参照種別     送信

        public const string FLD_JobID = "JobID";            // ジョブID
        public const string FLD_MailID = "MailID";          // メールID
        public const string FLD_MailAccountID = "MailAccountID";// メールアカウントID
        public const string FLD_Subject = "Subject";            // メールの件名
        public const string FLD_Note = "Note";              // 追加、変更等の説明

        public const string FLD_JobActionID = "JobActionID";// ジョブアクションID

        public const string FLD_JobStatus = "JobStatus";    // Jobの状態        

        /// <summary>
        /// Only rows with Success status are returned when a read filters by job.
        /// </summary>
        public const string JobStatus_Success = "Success";  // 正常
        public const string JobStatus_Error = "Error";      // 失敗           

        // 共通項目
        public const string FLD_UpdateDate = "UpdateDate";   // 更新日         


        // マスタテーブル名
        public string phisicalTableName;

        // refテーブル名
        public string refTableName;

        // XMLデータファイル名
        public string dataFileName;

        public MstaDBTableRefData()
        {

        }


        /// <summary>
        /// 指定のTableのリンクデータを取得する
        /// </summary>
        /// <param name="p_phisicalTableName"></param>
        /// <param name="p_dataFileName"></param>
        /// <param name="DataRowId"></param>
        /// <param name="JobId"></param>
        public void readTableDataFromDataRowID(string p_phisicalTableName, string p_dataFileName, Guid DataRowId, string JobId)
        {
            phisicalTableName = p_phisicalTableName;
            refTableName = p_phisicalTableName + MstaConst.refTableNameSafix;
            dataFileName = MstaConst.DataPath + "\\" + p_dataFileName;


            string selectStrSql = "SELECT * FROM " + refTableName + " WHERE DataID = " + MstaDB.GuidPrefix + DataRowId.ToString() + MstaDB.GuidSuffix;

            if (JobId != null)
            {
                // Single quotes are doubled so the job ID stays a single string literal.
                selectStrSql += " AND JobID = " + MstaDB.StringPrefix + JobId.ToString().Replace("'", "''") + MstaDB.StringSuffix;

                selectStrSql += " AND JobStatus = " + MstaDB.StringPrefix + JobStatus_Success + MstaDB.StringSuffix;
            }

            // Rows come back in ascending UpdateDate order, oldest first.
            selectStrSql += " ORDER BY UpdateDate";


            loadDatabaseUpdatableData(dataFileName, selectStrSql, phisicalTableName);
        }


        /// <summary>
        /// 指定のメールの受送信データを取得する
        /// </summary>
        /// <param name="p_phisicalTableName"></param>
        /// <param name="p_dataFileName"></param>
        /// <param name="MailRowId"></param>
        /// <param name="JobId"></param>
        public void readTableDataFromMailRowID(string p_phisicalTableName, string p_dataFileName, Guid MailRowId, string JobId)
        {
            phisicalTableName = p_phisicalTableName;
            refTableName = p_phisicalTableName + MstaConst.refTableNameSafix;
            dataFileName = MstaConst.DataPath + "\\" + p_dataFileName;


            string selectStrSql = "SELECT * FROM " + refTableName + " WHERE MailID = " + MstaDB.GuidPrefix + MailRowId.ToString() + MstaDB.GuidSuffix;

            if (JobId != null)
            {
                selectStrSql += " AND JobID = " + MstaDB.StringPrefix + JobId.ToString().Replace("'", "''") + MstaDB.StringSuffix;

                selectStrSql += " AND JobStatus = " + MstaDB.StringPrefix + JobStatus_Success + MstaDB.StringSuffix;
            }

            selectStrSql += " ORDER BY UpdateDate";


            loadDatabaseUpdatableData(dataFileName, selectStrSql, phisicalTableName);
        }


        /// <summary>
        /// Has no job or status filter, so every link row for the action is returned.
        /// </summary>
        public void readTableDataFromJobActionID(string p_phisicalTableName, string p_dataFileName, Guid JobActionID)
        {
            phisicalTableName = p_phisicalTableName;
            refTableName = p_phisicalTableName + MstaConst.refTableNameSafix;
            dataFileName = MstaConst.DataPath + "\\" + p_dataFileName;

            string selectStrSql = "SELECT * FROM " + refTableName + " WHERE JobActionID = " + MstaDB.GuidPrefix + JobActionID.ToString() + MstaDB.GuidSuffix;

            selectStrSql += " ORDER BY UpdateDate";

            loadDatabaseUpdatableData(dataFileName, selectStrSql, phisicalTableName);
        }


        /// <summary>
        /// The condition is never true, so no rows are returned. This loads an empty table that
        /// still has the link table's columns, ready for newRefRow.
        /// </summary>
        public void readNullDataTable(string p_phisicalTableName, string p_dataFileName)
        {
            phisicalTableName = p_phisicalTableName;
            refTableName = p_phisicalTableName + MstaConst.refTableNameSafix;
            dataFileName = MstaConst.DataPath + "\\" + p_dataFileName;

            string selectStrSql = "SELECT * FROM " + refTableName + " WHERE DataID <> DataID";

            loadDatabaseUpdatableData(dataFileName, selectStrSql, phisicalTableName);
        }


        /// <summary>
        /// ジョブがテーブルの行とメールを結ぶ新しいリンク行を返す（readNullDataTable の後に呼ぶ）
        /// </summary>
        public DataRow newRefRow(string refType, string jobID, string mailAccountID, Guid jobActionID)
        {
            // NewRow returns a detached row; the caller must add it to getDataTable().Rows before
            // saveData will store it. DataID, MailID, Subject, Note and JobStatus are left for the
            // caller to fill.
            DataRow row = getDataTable().NewRow();
            row[FLD_ID] = Guid.NewGuid();
            row[FLD_TableID] = phisicalTableName;
            row[FLD_RefType] = refType;
            row[FLD_JobID] = jobID;
            row[FLD_MailAccountID] = mailAccountID;
            row[FLD_JobActionID] = jobActionID;
            row[FLD_UpdateDate] = DateTime.Now;
            return row;
        }

        /// <summary>
        /// ジョブIDからデータIDリスト取得
        /// </summary>
        /// <param name="p_phisicalTableName"></param>
        /// <param name="p_dataFileName"></param>
        /// <param name="JobId"></param>
        public void readJobHistoryDataIdList(string p_phisicalTableName, string p_dataFileName, string JobId)
        {
            phisicalTableName = p_phisicalTableName;
            refTableName = p_phisicalTableName + MstaConst.refTableNameSafix;
            dataFileName = MstaConst.DataPath + "\\" + p_dataFileName;

            string selectStrSql = "SELECT distinct DataID FROM " + refTableName + " WHERE " +
            "JobID = " + MstaDB.StringPrefix + JobId.ToString().Replace("'", "''") + MstaDB.StringSuffix;

            selectStrSql += " AND JobStatus = " + MstaDB.StringPrefix + JobStatus_Success + MstaDB.StringSuffix;

            loadDatabaseUpdatableData(dataFileName, selectStrSql, phisicalTableName);
        }


        public void saveData()
        {
            // Saves whatever the last read method loaded, using the master table name that read
            // stored.
            saveUpdatableData(phisicalTableName);
        }


        public DataTable getDataTable()
        {
            return ds.Tables[phisicalTableName];
        }
    }
}
