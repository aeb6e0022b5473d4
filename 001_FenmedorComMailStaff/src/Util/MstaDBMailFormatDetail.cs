/*
 * Loads and saves the M_MFORMAT_DETAIL rows that belong to one mail format, using the base class's
 * fill-and-update cycle. readTableData must run before getDataTable or saveTableData. The table
 * exists in ds only after a load, and the save reuses the SQL and parameter that the load
 * recorded.
 */
using System;
using System.Data;

namespace Fenmedor.Com.MailStaff.Util
{
    /// <summary>
    /// M_MFORMAT_DETAILテーブル用(メールフォーマットの項目)
    /// 項目名(ClmName)はフォーマット本文の $$項目名$$ です。
    /// </summary>
    public class MstaDBMailFormatDetail : MstaDBUpdatableData
    {
        public const string FLD_ID = "ID";
        public const string FLD_MFmtID = "MFmtID";
        public const string FLD_ClmName = "ClmName";
        public const string FLD_ClmType = "ClmType"; // fmt_ + 項目タイプ (MfmtColumnData)
        public const string FLD_CreateDate = "CreateDate";
        public const string FLD_LastUpdateDate = "LastUpdateDate";

        // Microsoft SQL Server CE 用のテーブル作成SQL文
        public const string SCR_CreateTable = "CREATE TABLE M_MFORMAT_DETAIL\r\n(\r\n ID nvarchar(20) PRIMARY KEY NOT NULL\r\n,MFmtID nvarchar(50)\r\n,ClmName nvarchar(100)\r\n,ClmType nvarchar(50)\r\n,CreateDate datetime\r\n,LastUpdateDate datetime\r\n)";

        public void readTableData(string mFmtID)
        {
            string sql = "SELECT * FROM M_MFORMAT_DETAIL WHERE MFmtID = @MFmtID";
            // The format ID goes in as the @MFmtID parameter, so it stays out of the SQL text;
            // saveTableData replays this same parameter when it builds its adapter.
            loadDatabaseUpdatableData(MstaConst.mastarDbName, sql, "M_MFORMAT_DETAIL", new object[] { "@MFmtID", mFmtID });
        }

        public void saveTableData()
        {
            saveUpdatableData("M_MFORMAT_DETAIL");
        }

        public DataTable getDataTable()
        {
            return ds.Tables["M_MFORMAT_DETAIL"];
        }
    }
}
