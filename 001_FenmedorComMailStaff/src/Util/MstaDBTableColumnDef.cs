/*
 * Manages the column definitions of one user table in M_TABLE_COLUMN, and converts between column
 * types and values. readTableData loads a table's columns ordered by DisplayOrder. The static
 * helpers then map each type code to a display name, a SQL CE column type, a parsed value and a
 * calculation result. The type codes are spread across ColumnTypeSelectValues, getSqlType,
 * toColumnValue and calcValue, so a new type has to be added to each to be writable, storable and
 * calculable.
 */
using System;
using System.Data;

namespace Fenmedor.Com.MailStaff.Util
{
    /// <summary>
    /// M_TABLE_COLUMNテーブル用(テーブル項目定義マスタ)
    /// 項目の物理列名は項目IDです。
    /// </summary>
    public class MstaDBTableColumnDef : MstaDBUpdatableData
    {
        public const string FLD_ID = "ID";
        public const string FLD_TableID = "TableID";
        public const string FLD_ColumnName = "ColumnName";
        public const string FLD_ColumnType = "ColumnType";
        public const string FLD_DisplayOrder = "DisplayOrder";
        public const string FLD_SelList = "SelList"; // 選択肢(CSV)
        public const string FLD_CreateDate = "CreateDate";
        public const string FLD_LastUpdateDate = "LastUpdateDate";

        // 項目タイプ
        public const string ColumnType_Str = "Str";
        public const string ColumnType_Memo = "Memo";
        public const string ColumnType_Number = "Number";
        public const string ColumnType_Float = "Float";
        public const string ColumnType_Date = "Date";
        public const string ColumnType_Datetime = "Datetime";
        public const string ColumnType_Check = "Check";
        public const string ColumnType_Select = "Select";

        // Microsoft SQL Server CE 用のテーブル作成SQL文
        public const string SCR_CreateTable = "CREATE TABLE M_TABLE_COLUMN\r\n(\r\n ID nvarchar(20) PRIMARY KEY NOT NULL\r\n,TableID nvarchar(50)\r\n,ColumnName nvarchar(100)\r\n,ColumnType nvarchar(50)\r\n,DisplayOrder int\r\n,SelList ntext\r\n,CreateDate datetime\r\n,LastUpdateDate datetime\r\n)";

        /// <summary>
        /// 項目タイプのリスト
        /// </summary>
        public static DataTable ColumnTypeSelectValues =
            MstaConfig.createSelectValues(
                new string[][] {
                new string[] { ColumnType_Str, "文字列" },
                new string[] { ColumnType_Memo, "メモ" },
                new string[] { ColumnType_Number, "数値" },
                new string[] { ColumnType_Float, "小数" },
                new string[] { ColumnType_Date, "日付" },
                new string[] { ColumnType_Datetime, "日時" },
                new string[] { ColumnType_Check, "チェック" },
                new string[] { ColumnType_Select, "選択" }});

        #region マスタデータ操作
        /// <summary>
        /// テーブルの項目定義を表示順に読み込む
        /// </summary>
        public void readTableData(string p_tableID)
        {
            // Callers get the rows in display order; MstaDataContrl.checkTable adds physical
            // columns in this same order.
            string sql = "SELECT * FROM M_TABLE_COLUMN WHERE TableID = @TableID ORDER BY DisplayOrder";
            loadDatabaseUpdatableData(MstaConst.mastarDbName, sql, "M_TABLE_COLUMN", new object[] { "@TableID", p_tableID });
        }

        public void saveTableData()
        {
            saveUpdatableData("M_TABLE_COLUMN");
        }

        public DataTable getDataTable()
        {
            return ds.Tables["M_TABLE_COLUMN"];
        }

        public DataRow getRow(string columnID)
        {
            foreach (DataRow row in getDataTable().Rows)
            {
                // Rows deleted in memory are skipped because their fields cannot be read; a null
                // columnID matches nothing, since ToString never returns null.
                if (row.RowState != DataRowState.Deleted && row[FLD_ID].ToString() == columnID)
                {
                    return row;
                }
            }
            return null;
        }
        #endregion

        #region 項目タイプ
        /// <summary>
        /// 項目タイプの表示名
        /// </summary>
        public static string getTypeName(string columnType)
        {
            return MstaConfig.getMessageSelectValues(ColumnTypeSelectValues, columnType);
        }

        /// <summary>
        /// データを書き込めない項目タイプか(このバージョンで扱えないタイプ)
        /// </summary>
        public static bool isReadOnlyColumn(string columnType)
        {
            // A type is read-only when no row of ColumnTypeSelectValues holds it as its value.
            // Quotes are doubled so a code containing ' cannot break the filter expression. Null
            // is treated as an empty code, which matches no listed code and so counts as
            // read-only.
            return ColumnTypeSelectValues.Select(MstaConfig.SelValue + " = '" + (columnType ?? "").Replace("'", "''") + "'").Length == 0;
        }

        /// <summary>
        /// CREATE TABLE 用の列の型
        /// </summary>
        public static string getSqlType(string columnType)
        {
            // Str, Select and any unlisted code fall through to nvarchar(4000); Date and Datetime
            // both map to datetime, and toColumnValue keeps only the date part for Date.
            switch (columnType)
            {
                case ColumnType_Memo: return "ntext";
                case ColumnType_Number: return "int";
                case ColumnType_Float: return "float";
                case ColumnType_Date:
                case ColumnType_Datetime: return "datetime";
                case ColumnType_Check: return "bit";
                default: return "nvarchar(4000)";
            }
        }

        /// <summary>
        /// 文字列が項目タイプの値として使えるかチェックする
        /// </summary>
        public static bool typeValueCheck(string columnType, string value, out string msg)
        {
            object obj;
            // Runs the full conversion with no choice list, so any Select value passes; the
            // converted object is thrown away.
            return toColumnValue(columnType, value, null, out obj, out msg);
        }

        /// <summary>
        /// 文字列を項目タイプの値に変換する。選択タイプは選択肢(selList)にある値だけ。
        /// </summary>
        public static bool toColumnValue(string columnType, string value, string selList, out object obj, out string msg)
        {
            // Each typed branch assigns obj even when parsing fails, so callers must check the
            // return value before using obj; only the default branch leaves it DBNull.
            msg = "";
            obj = DBNull.Value;
            bool ok = true;
            switch (columnType)
            {
                case ColumnType_Number:
                    int i;
                    ok = MstaNumber.TryParse(value, out i);
                    obj = i;
                    msg = MstaNumber.valueExample;
                    break;
                case ColumnType_Float:
                    double d;
                    ok = MstaDouble.TryParse(value, out d);
                    obj = d;
                    msg = MstaDouble.valueExample;
                    break;
                case ColumnType_Date:
                    DateTime dt;
                    ok = MstaDate.TryParse(value, out dt);
                    // Only the date part is kept, so any time of day in the input becomes
                    // midnight.
                    obj = dt.Date;
                    msg = MstaDate.valueExample;
                    break;
                case ColumnType_Datetime:
                    DateTime dtm;
                    ok = MstaDateTime.TryParse(value, out dtm);
                    obj = dtm;
                    msg = MstaDateTime.valueExample;
                    break;
                case ColumnType_Check:
                    bool b;
                    ok = MstaBoolean.TryParse(value, out b);
                    obj = b;
                    msg = MstaBoolean.valueExample;
                    break;
                case ColumnType_Str:
                case ColumnType_Memo:
                    obj = value;
                    break;
                case ColumnType_Select:
                    obj = value;
                    // A null selList, as typeValueCheck passes, accepts any value. Otherwise the
                    // value must equal one CSV entry exactly: the list A,B,C accepts B but not b.
                    if (selList != null)
                    {
                        ok = Array.IndexOf(MstaCsvUtil.SplitCSVString(selList), value) >= 0;
                        msg = "選択肢：" + selList;
                    }
                    break;
                default:
                    ok = false;
                    msg = "項目タイプ「" + columnType + "」には値を設定できません。";
                    break;
            }
            // A branch may have set msg to an example of the expected format; clearing it here
            // leaves msg non-empty only when the value was rejected.
            if (ok)
            {
                msg = "";
            }
            return ok;
        }

        /// <summary>
        /// 計算式のチェック。数値・小数は「+10」「*2」、日付・日時は「d+1」「M-1」「dLAST」などを「,」区切りで指定する。
        /// </summary>
        public static bool calcStringCheck(string columnType, string calcString, out string msg)
        {
            object obj;
            object sample = DBNull.Value;
            // The formula is tested on a fixed sample of the column's type: 1 for Number, 1.0 for
            // Float and a fixed DateTime for Date and Datetime. Every other type has no sample and
            // is rejected before any parsing.
            switch (columnType)
            {
                case ColumnType_Number: sample = 1; break;
                case ColumnType_Float: sample = 1.0; break;
                case ColumnType_Date:
                case ColumnType_Datetime: sample = new DateTime(2000, 1, 1); break;
            }
            // The reference comparison works because DBNull.Value is one shared instance; sample
            // keeps it only when no case above matched.
            if (sample == DBNull.Value)
            {
                msg = "項目タイプ「" + getTypeName(columnType) + "」には計算式を指定できません。";
                return false;
            }
            if (!calcValue(columnType, sample, calcString, out obj))
            {
                msg = "計算式「" + calcString + "」が不正です。";
                return false;
            }
            msg = "";
            return true;
        }

        /// <summary>
        /// 値に計算式を適用する
        /// </summary>
        public static bool calcValue(string columnType, object value, string calcString, out object result)
        {
            // A type with no case returns false and leaves the value unchanged.
            result = value;
            bool ok = false;
            // value must already be a boxed int, double or DateTime that matches columnType,
            // because each case casts it directly.
            switch (columnType)
            {
                case ColumnType_Number:
                    int i;
                    ok = MstaNumber.calcParse(calcString, (int)value, out i);
                    result = i;
                    break;
                case ColumnType_Float:
                    double d;
                    ok = MstaDouble.calcParse(calcString, (double)value, out d);
                    result = d;
                    break;
                case ColumnType_Date:
                case ColumnType_Datetime:
                    DateTime dt;
                    try
                    {
                        ok = MstaDateTime.calcParse(calcString, (DateTime)value, out dt, columnType == ColumnType_Datetime);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        return false;
                    }
                    result = dt;
                    break;
            }
            return ok;
        }
        #endregion
    }
}
