/*
 * Gathers what a user table needs: its M_TABLE row from the shared MstaConfig.meta_table, and its
 * column definitions. The constructor reads both, and refreshData reads them again. checkTable
 * uses them to create the data table and its link table in the data file, and newDataRow prepares
 * rows with a fresh key and the next sequence number.
 */
using System;
using System.Data;

namespace Fenmedor.Com.MailStaff.Util
{
    /// <summary>
    /// テーブル管理(ジョブが使うテーブルの定義とデータ)
    /// </summary>
    public class MstaDataContrl
    {
        public string tableID;
        // テーブル定義(M_TABLE の行)
        public DataRow drTable;
        // テーブル項目定義
        public MstaDBTableColumnDef dbTabColumn;

        public MstaDataContrl(string p_tableID)
        {
            tableID = p_tableID;
            refreshData();
        }

        /// <summary>
        /// DBのデータ読み直しを行う
        /// </summary>
        public void refreshData()
        {
            // drTable comes from the in-memory meta_table, so it reflects that object's last load,
            // not the database.
            drTable = MstaConfig.meta_table.getRow(tableID);
            dbTabColumn = new MstaDBTableColumnDef();
            dbTabColumn.readTableData(tableID);
        }

        /// <summary>
        /// データファイルのパス
        /// </summary>
        public string getDataFilePath()
        {
            return MstaConst.DataPath + "\\" + drTable[MstaDBTableDef.FLD_DataFileName].ToString();
        }

        /// <summary>
        /// データテーブルとリンクテーブル(_REF)がなければ作成する
        /// </summary>
        public void checkTable()
        {
            // The table name and each column ID are bracketed so they are used verbatim as
            // identifiers. After the fixed ID, SEQ and two date columns, each defined column is
            // added with the type from getSqlType.
            string sql = "CREATE TABLE [" + tableID + "]\r\n(\r\n " + MstaDBTableData.FLD_ID + " uniqueidentifier PRIMARY KEY NOT NULL"
                + "\r\n," + MstaDBTableData.FLD_SEQ + " int"
                + "\r\n," + MstaDBTableData.FLD_CreateDate + " datetime"
                + "\r\n," + MstaDBTableData.FLD_LastUpdateDate + " datetime";
            foreach (DataRow dr in dbTabColumn.getDataTable().Rows)
            {
                sql += "\r\n,[" + dr[MstaDBTableColumnDef.FLD_ID] + "] " + MstaDBTableColumnDef.getSqlType(dr[MstaDBTableColumnDef.FLD_ColumnType].ToString());
            }
            MstaDB.createTableIfMissing(getDataFilePath(), tableID, sql + "\r\n)");

            // The link table name wraps the table ID in the configured prefix and suffix, and the
            // table lives in the same data file.
            string refTable = MstaConst.refTableNamePrefix + tableID + MstaConst.refTableNameSafix;
            MstaDB.createTableIfMissing(getDataFilePath(), refTable, "CREATE TABLE [" + refTable + "]\r\n(\r\n ID uniqueidentifier PRIMARY KEY NOT NULL"
                + "\r\n,TableID nvarchar(50)\r\n,DataID uniqueidentifier\r\n,RefType nvarchar(50)\r\n,JobID nvarchar(50)"
                + "\r\n,MailID uniqueidentifier\r\n,MailAccountID nvarchar(200)\r\n,Subject nvarchar(1000)\r\n,Note nvarchar(1000)"
                + "\r\n,JobActionID uniqueidentifier\r\n,JobStatus nvarchar(50)\r\n,UpdateDate datetime\r\n)");
        }

        /// <summary>
        /// テーブルのデータを読み込む
        /// </summary>
        public MstaDBTableData readTableData()
        {
            MstaDBTableData data = new MstaDBTableData();
            data.readTableData(tableID);
            return data;
        }

        /// <summary>
        /// 新しい行を作る(キー、連番、作成日、更新日を設定する。追加は呼び出し側)
        /// </summary>
        public static DataRow newDataRow(DataTable dt)
        {
            // The next SEQ is one more than the largest among live rows, skipping deleted rows and
            // nulls: SEQs 1, 4 and a null give 5, and an empty table gives 1.
            int seq = 0;
            foreach (DataRow r in dt.Rows)
            {
                if (r.RowState != DataRowState.Deleted && r[MstaDBTableData.FLD_SEQ] != DBNull.Value)
                {
                    seq = Math.Max(seq, Convert.ToInt32(r[MstaDBTableData.FLD_SEQ]));
                }
            }
            DataRow row = dt.NewRow();
            row[MstaDBTableData.FLD_ID] = Guid.NewGuid();
            row[MstaDBTableData.FLD_SEQ] = seq + 1;
            row[MstaDBTableData.FLD_CreateDate] = DateTime.Now;
            row[MstaDBTableData.FLD_LastUpdateDate] = DateTime.Now;
            return row;
        }

        public void Dispose()
        {
            drTable = null;
            dbTabColumn = null;
        }
    }
}
