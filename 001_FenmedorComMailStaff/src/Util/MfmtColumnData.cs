/*
 * Lists the mail-format field types, each a table column type with the fmt_ prefix, as a selection
 * table, and decides whether a mail field of one type can be copied into a table column of
 * another.
 */
using System;
using System.Data;

namespace Fenmedor.Com.MailStaff.Util
{
    /// <summary>
    /// メールフォーマット項目のタイプ(fmt_ + テーブル項目タイプ)
    /// </summary>
    public class MfmtColumnData
    {
        public const string TypePrefix = "fmt_";

        /// <summary>
        /// メールフォーマット項目タイプのリスト
        /// </summary>
        public static DataTable ColumnTypeSelectValues =
            MstaConfig.createSelectValues(
                new string[][] {
                new string[] { "fmt_Str", "文字列" },
                new string[] { "fmt_Memo", "メモ" },
                new string[] { "fmt_Number", "数値" },
                new string[] { "fmt_Float", "小数" },
                new string[] { "fmt_Date", "日付" },
                new string[] { "fmt_Datetime", "日時" },
                new string[] { "fmt_Check", "チェック" },
                new string[] { "fmt_Select", "選択" }});

        /// <summary>
        /// メール項目のタイプからテーブル項目のタイプへデータ変換できるか。
        /// 同じタイプ、文字列・メモへ、数値から小数へ、日付と日時の間、文字列から選択へ変換できる。
        /// </summary>
        public static bool canDataConvType(string fmtType, string columnType)
        {
            // A null or unprefixed mail type, or a read-only target column, rules the copy out.
            if (fmtType == null || !fmtType.StartsWith(TypePrefix) || MstaDBTableColumnDef.isReadOnlyColumn(columnType))
            {
                return false;
            }
            // The part after the prefix is compared with the column-type constants and is checked
            // again for read-only.
            string type = fmtType.Substring(TypePrefix.Length);
            if (MstaDBTableColumnDef.isReadOnlyColumn(type))
            {
                return false;
            }
            switch (columnType)
            {
                // String and memo columns accept any writable mail type.
                case MstaDBTableColumnDef.ColumnType_Str:
                case MstaDBTableColumnDef.ColumnType_Memo:
                    return true;
                case MstaDBTableColumnDef.ColumnType_Float:
                    // A float column takes float or number values.
                    return type == columnType || type == MstaDBTableColumnDef.ColumnType_Number;
                case MstaDBTableColumnDef.ColumnType_Date:
                case MstaDBTableColumnDef.ColumnType_Datetime:
                    return type == MstaDBTableColumnDef.ColumnType_Date || type == MstaDBTableColumnDef.ColumnType_Datetime;
                case MstaDBTableColumnDef.ColumnType_Select:
                    // A select column takes select or string values.
                    return type == columnType || type == MstaDBTableColumnDef.ColumnType_Str;
                default:
                    // All other column types need an exact match.
                    return type == columnType;
            }
        }
    }
}
