/*
 * Manages a mail list table for each job, kept in that job's data file. Its name is the job ID, an
 * underscore and md1tbl.tblname, and readData creates it on first use before loading it into ds.
 * After readData, mailHeadTableName and dbFileName identify the loaded table, so saveData and
 * getDataTable depend on readData having run first. dropMailDataTable works on its own from the
 * same ID and file name, and only logs a warning when the drop fails.
 */
using System;
using System.Data;

namespace Fenmedor.Com.MailStaff.Util
{
    /// <summary>
    /// ジョブのメール一覧（md1tbl の列）。ジョブのデータファイルに「ジョブID_md1tbl」として作られる。
    /// </summary>
    public class MstaDBMailHead : MstaDBUpdatableData
    {
        public string mailHeadTableName;
        public string dbFileName;

        public MstaDBMailHead()
        {
        }

        /// <summary>
        /// For example, the ID sj000001 yields sj000001_ followed by md1tbl.tblname;
        /// getCreateTableSql and dropMailDataTable build the name the same way, so the three stay
        /// in step.
        /// </summary>
        public static string getTableName(string p_mailTableId)
        {
            return p_mailTableId + "_" + md1tbl.tblname;
        }

        public static string getCreateTableSql(string p_mailTableId)
        {
            string sql;

            sql = "CREATE TABLE " + getTableName(p_mailTableId);
            // The uniqueidentifier primary key is picked up by the base load through AddWithKey,
            // which lets saved edits be matched to their rows.
            sql += "(" + md1tbl.md1_id + " uniqueidentifier PRIMARY KEY NOT NULL";
            sql += "," + md1tbl.md1_from + " nvarchar(1000)";
            sql += "," + md1tbl.md1_sender + " nvarchar(1000)";
            sql += "," + md1tbl.md1_replyto + " nvarchar(1000)";
            sql += "," + md1tbl.md1_to + " ntext";
            sql += "," + md1tbl.md1_cc + " ntext";
            sql += "," + md1tbl.md1_bcc + " ntext";
            sql += "," + md1tbl.md1_subject + " nvarchar(1000)";
            sql += "," + md1tbl.md1_messageid + " nvarchar(1000)";
            sql += "," + md1tbl.md1_UIDL + " nvarchar(1000)";
            sql += "," + md1tbl.md1_inreplyto + " nvarchar(1000)";
            sql += "," + md1tbl.md1_references + " ntext";
            sql += "," + md1tbl.md1_date_1 + " datetime";
            sql += "," + md1tbl.md1_date_2 + " datetime";
            sql += "," + md1tbl.md1_date_3 + " datetime";
            sql += "," + md1tbl.md1_size + " bigint";
            sql += "," + md1tbl.md1_attachments + " bit";
            sql += "," + md1tbl.md1_opened + " bit";
            sql += "," + md1tbl.md1_editable + " bit";
            sql += "," + md1tbl.md1_node_id + " uniqueidentifier";
            sql += "," + md1tbl.md1_flag + " int";
            sql += "," + md1tbl.md1_mail_kind + " int)";

            return sql;
        }

        /// <summary>
        /// メール一覧を読み込む（テーブルがない場合は作成する）
        /// </summary>
        public void readData(string p_mailTableId, string p_dataFileName)
        {
            this.mailHeadTableName = getTableName(p_mailTableId);
            this.dbFileName = MstaConst.DataPath + @"\" + p_dataFileName;

            // Creating the table before the SELECT lets a new job open with an empty list instead
            // of failing the query.
            MstaDB.createTableIfMissing(this.dbFileName, this.mailHeadTableName, getCreateTableSql(p_mailTableId));
            this.loadDatabaseUpdatableData(this.dbFileName, "SELECT * FROM " + this.mailHeadTableName, this.mailHeadTableName);
        }

        public void saveData()
        {
            this.saveUpdatableData(mailHeadTableName);
        }

        public DataTable getDataTable()
        {
            return base.ds.Tables[mailHeadTableName];
        }

        /// <summary>
        /// ジョブのメール一覧テーブルを削除する（ない場合は何もしない）
        /// </summary>
        public static void dropMailDataTable(string p_mailTableId, string p_dataFileName)
        {
            string dbFileName = MstaConst.DataPath + @"\" + p_dataFileName;
            // A failed drop is logged as a warning and not rethrown, so the caller carries on
            // either way.
            try
            {
                MstaDB.sqlExecuteNonQuery(dbFileName, "DROP TABLE " + getTableName(p_mailTableId));
            }
            catch (Exception e)
            {
                MstaLog.outLog(MstaLog.LOG_LVL.WARNING, "メール一覧テーブルの削除に失敗しました。" + getTableName(p_mailTableId), e);
            }
        }
    }
}
