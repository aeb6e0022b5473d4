/*
 * Holds application-wide static master data, job control lists and helpers for two-column
 * selection tables. The three master tables are filled by loadMasterData, which must run before
 * their data is used; the control lists are created when the type initializes. A selection table
 * pairs a stored value with its display text, and a lookup falls back to the value itself.
 */
using System;
using System.Data;

namespace Fenmedor.Com.MailStaff.Util
{
    /// <summary>
    /// 起動時に一度読み込むマスタデータと選択リスト
    /// </summary>
    public class MstaConfig
    {
        // 選択リスト(DataTable)の列名
        public const string SelValue = "SelValue";
        public const string SelMessage = "SelMessage";

        // マスタデータ（getDataTable() は読込前は null）
        public static MstaDBReceiveJOB meta_receiveJob = new MstaDBReceiveJOB();
        public static MstaDBTableDef meta_table = new MstaDBTableDef();
        public static MstaDBSendJOB meta_sendJob = new MstaDBSendJOB();
        public static MstaSJobContrlList sjobctrl_list = new MstaSJobContrlList();

        // 受信ジョブ管理リスト
        public static MstaRJobContrlList rjobctrl_list = new MstaRJobContrlList();

        // ジョブごとのメールボックス管理
        public static MstaMailContrlList mctrl_list = new MstaMailContrlList();

        /// <summary>
        /// マスタデータを読み込む（起動時に一度）
        /// </summary>
        public static void loadMasterData()
        {
            meta_receiveJob.readTableData();
            meta_table.readTableData();
            meta_sendJob.readTableData();
        }

        /// <summary>
        /// { 値, 表示文字列 } の配列から選択リストを作る
        /// </summary>
        public static DataTable createSelectValues(string[][] values)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add(SelValue, typeof(string));
            dt.Columns.Add(SelMessage, typeof(string));
            foreach (string[] v in values)
            {
                // Each inner array needs at least two elements; any more are ignored.
                dt.Rows.Add(v[0], v[1]);
            }
            return dt;
        }

        /// <summary>
        /// 選択リストから値の表示文字列を取得する（ない場合は値のまま）
        /// </summary>
        public static string getMessageSelectValues(DataTable dt, string value)
        {
            foreach (DataRow dr in dt.Rows)
            {
                // A linear scan compares each value as a string, and the first match wins.
                if (dr[SelValue].ToString() == value)
                {
                    return dr[SelMessage].ToString();
                }
            }
            return value;
        }

        /// <summary>
        /// ライセンスの再評価。ライセンス情報は製品に含まれないため、常に例外で通知する。
        /// </summary>
        public static void checkLicenceInLogic()
        {
            throw new ApplicationException("ライセンス情報がありません。");
        }
    }
}
