/*
 * Maps the M_SJOB_DT_DETAIL send-job detail table: it defines its column names, the bracketed
 * fixed-data tokens with their display labels and format kinds, and the table's CREATE script.
 * Rows are loaded either all at once or for one job, ordered by TableClmOrder, through the
 * inherited loadDatabaseUpdatableData, always under the table name "M_SJOB_DT_DETAIL".
 * getDataTable and saveTableData look up that same name in ds, so one of the read methods must run
 * first. deleteAllJobData chains read, delete and save. Every caller-supplied value is quoted
 * through escapeSqlString before it is concatenated into SQL.
 */
using System;
using System.Windows.Forms;
using Fenmedor.Com.MailStaff.Util;
using System.Security.Cryptography;
using System.Data;

namespace Fenmedor.Com.MailStaff.Util
{
    /// <summary>
    /// 送信ジョブデータ マスタ参照
    /// </summary>
    /// 2013/06/01
    public class MstaDBSendJOBDTDetail : MstaDBUpdatableData
    {

        // ---------------------------------------------------
        // -- 送信ジョブデータ定義
        // ---------------------------------------------------
        /// <summary>
        /// 送信ジョブデータテーブル列定義　ID
        /// </summary> 2013/06/01
        public const string FLD_ID = "ID";
        /// <summary>
        /// 送信ジョブデータテーブル列定義　JobID
        /// </summary> 2013/06/01
        public const string FLD_JobID = "JobID";
        /// <summary>
        /// 送信ジョブデータテーブル列定義　TableID
        /// </summary> 2013/06/01
        public const string FLD_TableID = "TableID";
        /// <summary>
        /// 送信ジョブデータテーブル列定義　TableClmID
        /// </summary> 2013/06/01
        public const string FLD_TableClmID = "TableClmID";
        /// <summary>
        /// 送信ジョブデータテーブル列定義　TableClmName
        /// </summary> 2013/06/01
        public const string FLD_TableClmName = "TableClmName";
        /// <summary>
        /// 送信ジョブデータテーブル列定義　TableClmOrder
        /// </summary> 2013/06/01
        public const string FLD_TableClmOrder = "TableClmOrder";
        /// <summary>
        /// 送信ジョブデータテーブル列定義　MapType
        /// </summary> 2013/06/01
        public const string FLD_MapType = "MapType";
        /// <summary>
        /// 送信ジョブデータテーブル列定義　MapValue
        /// </summary> 2013/06/01
        public const string FLD_MapValue = "MapValue";
        /// <summary>
        /// 送信ジョブデータテーブル列定義　MapStr
        /// </summary> 2013/06/01
        public const string FLD_MapStr = "MapStr";

        /// <summary>
        /// 送信ジョブデータテーブル列定義　FixedValue
        /// </summary> 2013/06/01
        public const string FLD_FixedValue = "FixedValue";
        /// <summary>
        /// 送信ジョブデータテーブル列定義　CalcString
        /// </summary> 2013/06/01
        public const string FLD_CalcString = "CalcString";


        /// <summary>
        /// 送信ジョブデータテーブル列定義　CreateDate
        /// </summary> 2013/06/01
        public const string FLD_CreateDate = "CreateDate";
        /// <summary>
        /// 送信ジョブデータテーブル列定義　LastUpdateDate
        /// </summary> 2013/06/01
        public const string FLD_LastUpdateDate = "LastUpdateDate";

        // マップ種類定義

        /// <summary>
        ///  マップ種類定義　FixedData 固定値
        /// </summary>
        public const string MapType_FixedData = "FixedData";
        // 固定値
        public const string FixedData_prefix = "[";
        /// <summary>
        /// Each token starts with FixedData_prefix "[", so a MapValue can be recognised as fixed
        /// data by that first character.
        /// </summary>
        public const string FixedData_JobDate = "[JobDate]";
        public const string FixedData_MailFrom = "[Mail:From]";
        public const string FixedData_MailTO = "[Mail:To]";
        public const string FixedData_MailCC = "[Mail:Cc]";
        public const string FixedData_MailBCC = "[Mail:Bcc]";
        public const string FixedData_MailSubject = "[Mail:Subject]";
        public const string FixedData_MailBody = "[Mail:Body]";
        public const string FixedData_MailSendDate = "[Mail:SendDate]";
        public const string FixedData_FixedValue = "[fixedValue]";
        
        /// <summary>  固定値情報　	固定値の一覧 </summary>   　
        public static string[][] FixedDataList = {
                new string[]{FixedData_JobDate    , "*(処理日)"              , "fmt_Datetime"},
                new string[]{FixedData_MailFrom       , "*(メール送信者)"        , "fmt_Str"},
                new string[]{FixedData_MailTO         , "*(メール宛先)"          , "fmt_Str"},
                new string[]{FixedData_MailCC         , "*(メールCC)"            , "fmt_Str"},
                new string[]{FixedData_MailBCC        , "*(メールBCC)"           , "fmt_Str"},
                new string[]{FixedData_MailSubject    , "*(メール件名)"          , "fmt_Str"},
                new string[]{FixedData_MailBody       , "*(メール本文)"          , "fmt_Memo"},
                new string[]{FixedData_FixedValue     , "*(固定値)"              , "fmt_Str"},
        };

        /// <summary>
        /// 送信ジョブデータテーブル定義　createSQL
        /// </summary> 2013/06/01
        public const string SCR_CreateTable = @"CREATE TABLE M_SJOB_DT_DETAIL
(
 ID uniqueidentifier ROWGUIDCOL PRIMARY KEY NOT NULL
,JobID nvarchar(50)
,TableID nvarchar(50)
,TableClmID nvarchar(50)
,TableClmName nvarchar(50)
,TableClmOrder bigint
,MapType  nvarchar(50)
,MapValue nvarchar(50)
,MapStr nvarchar(50)
,FixedValue nvarchar(4000)
,CalcString nvarchar(4000)
,CreateDate datetime
,LastUpdateDate datetime
)";

        // --------------------------------
        // -- メソッド定義                 
        // --------------------------------
        public MstaDBSendJOBDTDetail()
        {
        }

        /// <summary>
        /// Loads every row with no WHERE or ORDER BY, so row order is whatever the database
        /// returns.
        /// </summary>
        public void readTableDataAll()
        {
            // SQL作成
            string selectSQL = "SELECT * FROM M_SJOB_DT_DETAIL ";
            // データベースからロード
            loadDatabaseUpdatableData(MstaConst.mastarDbName, selectSQL, "M_SJOB_DT_DETAIL");
        }

        public DataTable getDataTable()
        {
            // The table exists only after a read method has loaded it under this name; for an
            // unknown name the DataTableCollection indexer gives null, which MstaRJobTimer's null
            // check relies on for a similar table.
            return ds.Tables["M_SJOB_DT_DETAIL"];
        }

        public void saveTableData()
        {

            // Writes back the pending changes of the table last loaded under this name, so rows
            // edited through getDataTable must come from a prior read.
            saveUpdatableData("M_SJOB_DT_DETAIL");
        }

        /// <summary>
        /// The ORDER BY puts the job's mappings in template-column order; for example, a jobId of
        /// a'b becomes the literal 'a''b'.
        /// </summary>
        public void readTableData(string jobId)
        {
            // SQL作成
            string selectSQL = "SELECT * FROM M_SJOB_DT_DETAIL WHERE " + FLD_JobID + " = '"
                                + escapeSqlString(jobId) + "' order by " + FLD_TableClmOrder;
            // データベースからロード
            loadDatabaseUpdatableData(MstaConst.mastarDbName, selectSQL, "M_SJOB_DT_DETAIL");
        }

        public void deleteAllJobData(string jobId)
        {
            // Loads only this job's rows, so the deletes below cannot touch other jobs.
            readTableData(jobId);
            // Delete marks each row rather than taking it out of Rows, which keeps this foreach
            // enumeration valid.
            foreach (DataRow rw in this.getDataTable().Rows)
            { rw.Delete(); }
            // The rows leave the database only here, when the marked deletions are saved.
            saveTableData();
        }
        /// <summary>
        /// テンプレート列使用件数の取得
        /// </summary>
        /// <param name="tableID">テーブルID</param>
        /// <param name="columnID">列ID</param>
        /// <returns>使用件数</returns>
        public static int getTableColumnUseCount(string tableID, string columnID)
        {
            // SQL作成
            string sql = "SELECT count(*) FROM M_SJOB_DT_DETAIL WHERE " + FLD_TableID + "='" + escapeSqlString(tableID) +
                        "' and " + FLD_TableClmID + "='" + escapeSqlString(columnID) + "' and " + FLD_MapType + " is not null";
            // 実行、結果取得
            object objRtn = MstaDB.sqlCommandOneResult(MstaConst.mastarDbName, sql);
            // カウント取得
            int intRtn = 0;
            // Only rows with a non-null MapType are counted, so unmapped detail rows do not count
            // as uses; a scalar whose text is "3" returns 3.
            if (Int32.TryParse(objRtn.ToString(), out intRtn)) return intRtn;
            // -1 marks a result whose text is not an Int32, keeping it apart from a real count of
            // 0.
            return -1;
        }

        /// <summary>
        /// SQL文字列リテラル用のエスケープ
        /// </summary>
        /// <param name="value">値</param>
        /// <returns>エスケープ後の値</returns>
        private static string escapeSqlString(string value)
        {
            // null is returned unchanged; concatenated into the SQL text it becomes an empty
            // string, so the query compares with ''.
            if (value == null) return null;
            // Doubling each single quote keeps the value inside the SQL string literal: it's
            // becomes it''s.
            return value.Replace("'", "''");
        }


    }
}
