/*
 * Holds the table-definition master M_TABLE, loading only rows whose DeleteFlag is 0 and saving
 * changes back through the base class. Each row's ID doubles as the physical table name inside the
 * data file named by DataFileName. MstaDataContrl reads these two fields to build file paths and
 * CREATE TABLE statements.
 */
using System;
using System.Data;

namespace Fenmedor.Com.MailStaff.Util
{
    /// <summary>
    /// M_TABLEテーブル用(テーブル定義マスタ)
    /// IDはデータファイル内の物理テーブル名でもあります。
    /// </summary>
    public class MstaDBTableDef : MstaDBUpdatableData
    {
        public const string FLD_ID = "ID";
        public const string FLD_TableName = "TableName"; // テーブル名(100)
        public const string FLD_DataFileName = "DataFileName"; // データファイル名(50)
        public const string FLD_CreateDate = "CreateDate";
        public const string FLD_LastUpdateDate = "LastUpdateDate";
        public const string FLD_DeleteFlag = "DeleteFlag";

        // Microsoft SQL Server CE 用のテーブル作成SQL文
        public const string SCR_CreateTable = "CREATE TABLE M_TABLE\r\n(\r\n ID nvarchar(20) PRIMARY KEY NOT NULL\r\n,TableName nvarchar(100)\r\n,DataFileName nvarchar(50)\r\n,CreateDate datetime\r\n,LastUpdateDate datetime\r\n,DeleteFlag bit default 0 NOT NULL\r\n)";

        #region マスタデータ操作
        public void readTableData()
        {
            string sql = "SELECT * FROM M_TABLE WHERE DeleteFlag = 0 ";
            loadDatabaseUpdatableData(MstaConst.mastarDbName, sql, "M_TABLE");
            // DeleteFlag gets a false default, so rows added in memory satisfy its NOT NULL
            // constraint when saved.
            getDataTable().Columns[FLD_DeleteFlag].DefaultValue = false;
        }

        public void saveTableData()
        {
            saveUpdatableData("M_TABLE");
        }

        public DataTable getDataTable()
        {
            return ds.Tables["M_TABLE"];
        }

        public DataRow getRow(string dataID)
        {
            DataTable dt = ds.Tables["M_TABLE"];
            foreach (DataRow row in dt.Rows)
            {
                // A null dataID finds no row, so null is returned; rows deleted but not yet saved
                // are skipped because their values cannot be read.
                if (dataID != null && row.RowState != DataRowState.Deleted && row[FLD_ID].ToString() == dataID)
                {
                    return row;
                }
            }
            return null;
        }
        #endregion
    }
}
