/*
 * Defines the column names, code values and SQL Server CE schema of the M_RJOB receive-job master
 * table, and the operations on its rows. Static DataTables built by MstaConfig.createSelectValues
 * pair each stored code with a display label. readTableData loads the non-deleted rows into the
 * inherited ds dataset under the name "M_RJOB". getDataTable, getRow and saveTableData all work on
 * that loaded table, so readTableData must run first. getNewID and getTableColumnUseCount query
 * the database directly and need no prior load.
 */
using System;
using System.Data;

namespace Fenmedor.Com.MailStaff.Util
{
    /// <summary>
    /// M_RJOBテーブル用(受信ジョブマスタ) 
    /// </summary>
    public class MstaDBReceiveJOB : MstaDBUpdatableData
    {
        // キー
        public const string ID_Prefix = "rj";

        // M_RJOBテーブル用定義
        public const string FLD_ID = "ID"; // キー(rj最後に＋6桁数字)
        /// <summary>
        /// The lengths noted in these comments match the nvarchar sizes in SCR_CreateTable; the ID
        /// column itself is nvarchar(20).
        /// </summary>
        public const string FLD_JobName = "JobName"; // ジョブ名(100)
        public const string FLD_DataFileName = "DataFileName"; // 取り込みデータファイル名ベース(50)
        public const string FLD_MailAccountID = "MailAccountID"; // メールアカウントID(メールアカウントマスタ.IDリスト、200)
        public const string FLD_TableID = "TableID"; // テーブルID(50)

        // 受信メール本文フォーマットID
        public const string FLD_MFmtID = "MFmtID"; // (50)

        // データ取込モード
        public const string FLD_ActionMode = "ActionMode"; // (自動データ登録、手動データ登録、50)
        /// <summary>
        /// These codes are the values stored in the ActionMode column, and ActionModeSelectValues
        /// pairs them with their labels.
        /// </summary>
        public const string ActionMode_auto = "auto";   // 自動受信
        public const string ActionMode_manual = "manual";   // 手動受信

        // 稼動ステータス
        public const string FLD_Status = "Status"; // (稼動中、休止中、50)
        /// <summary>
        /// StatusSelectValues lists these codes for the Status column.
        /// </summary>
        public const string Status_Active = "Active"; // 稼動中
        public const string Status_Stop = "Stop"; // 休止中

        // 通知モード
        public const string FLD_AlertMode = "AlertMode"; // (通知する、通知しない、50)
        /// <summary>
        /// AlertModeSelectValues lists these codes for the AlertMode column.
        /// </summary>
        public const string AlertMode_send = "send";     // 通知する
        public const string AlertMode_nosend = "nosend"; // 通知しない

        // 対象メール絞り込みタイプ
        public const string FLD_FillterType = "FillterType"; // (指定なし、条件、50)
        /// <summary>
        /// FillterTypeSelectValues lists these codes for the FillterType column.
        /// </summary>
        public const string FillterType_none = "none";   // 絞込条件なし 
        public const string FillterType_include = "include"; // 絞込条件あり

        // 1回分の対象メール指定
        public const string FLD_FillterOneTime = "FillterOneTime";

        // 絞込条件(条件定義文字列)
        public const string FLD_Condition = "Condition"; 
        // キー：項目の種類
        public const string condKey_subject = "件名";
        /// <summary>
        /// Item-type keywords that can appear in the Condition ntext column.
        /// </summary>
        public const string condKey_to = "宛先";
        public const string condKey_cc = "CC";
        public const string condKey_to_or_cc = "宛先またはCC";
        public const string condKey_sender = "送信者";
        public const string condKey_body = "本文";
        public const string condKey_all = "全ての内容";
        // 複数文字列区切り文字
        public const char condStrigSep = 'か';
        // キー：条件文字列
        public const string condCond_equal = "の場合";
        /// <summary>
        /// condCond_equal is itself the ending of condCond_nequal, so any code that matches these
        /// by suffix has to test "以外の場合" before "の場合".
        /// </summary>
        public const string condCond_nequal = "以外の場合";
        public const string condCond_in = "が含まれる場合";
        public const string condCond_ex = "が含まれない場合";
        public const string condCond_startWith = "で始まる場合";
        public const string condCond_endWith = "で終わる場合";

        // データ登録、更新処理の動作モード
        public const string FLD_DousaMode = "DousaMode"; // INS／UPD／INS/UPD
        /// <summary>
        /// Codes for the DousaMode column; the literal "Update" is also used by
        /// MailFlagMode_Update, but the two are stored in different columns.
        /// </summary>
        public const string DousaMode_Insert = "Insert";  // データ追加
        public const string DousaMode_Update = "Update";  // データ更新
        public const string DousaMode_InsUpdate = "InsUpdate"; // データ追加と更新

        // 追加データの重複キーチェック
        public const string FLD_InserKeyCheck = "InserKeyCheck";

        // 更新データ対象行数チェック
        public const string FLD_UpdateType = "UpdateType";
        /// <summary>
        /// Codes for the UpdateType column, which is nvarchar(50) in the schema.
        /// </summary>
        public const string UpdateType_One = "One";
        public const string UpdateType_First = "First";

        // キーのカラム
        public const string FLD_KeyColumns = "KeyColumns"; 
        /// <summary>
        /// Type codes relating to KeyColumns, which the schema defines as ntext.
        /// </summary>
        public const string KeyColumns_type_default = "0";
        public const string KeyColumns_type_fix = "1";

        // メール既読処理(既読にする、変更しない)
        public const string FLD_MailOpenMode = "MailOpenMode";
        /// <summary>
        /// The open-mode codes here and the failure-time codes below use the same literal strings,
        /// so either column holds the same two values.
        /// </summary>
        public const string MailOpenMode_MailOpen = "MailOpen"; // 既読にする
        public const string MailOpenMode_MailClose = "MailClose"; // 変更しない

        // メールフラッグ処理(付けない、変更する)
        public const string FLD_MailFlagMode = "MailFlagMode";
        /// <summary>
        /// Codes for MailFlagMode; the flag number itself is kept separately in the MailFlagValue
        /// int column.
        /// </summary>
        public const string MailFlagMode_NoUpdate = "NoUpdate"; // 変更しない
        public const string MailFlagMode_Update = "Update"; // 変更する
        // メールフラッグ値
        public const string FLD_MailFlagValue = "MailFlagValue";


        // メール既読処理１異常時
        public const string FLD_MailOpenFailMode = "MailOpenFailMode";
        /// <summary>
        /// Failure-time counterpart of the MailOpenMode codes, with identical values.
        /// </summary>
        public const string MailOpenFailMode_MailOpen = "MailOpen"; // 既読にする
        public const string MailOpenFailMode_MailClose = "MailClose"; // 変更しない

        // メールフラッグ処理１異常時
        public const string FLD_MailFlagFailMode = "MailFlagFailMode";
        /// <summary>
        /// Failure-time counterpart of the MailFlagMode codes; MailFlagFailValue holds the int flag
        /// value.
        /// </summary>
        public const string MailFlagFailMode_NoUpdate = "NoUpdate"; // 変更しない
        public const string MailFlagFailMode_Update = "Update"; // 変更する
        public const string FLD_MailFlagFailValue = "MailFlagFailValue";

        // メールを消さないか
        public const string FLD_RecvMailNonDelete = "RecvMailNonDelete";

        // メールを消す日数
        public const string FLD_RecvMailDeleteDays = "RecvMailDeleteDays";

        // 自動受信する／しない
        public const string FLD_RecvAuto = "RecvAuto";

        // 一定時間毎に処理する
        public const string FLD_RecvAutoInterval = "RecvAutoInterval";

        // 指定時刻に処理する
        public const string FLD_RecvAutoTime = "RecvAutoTime";

        // 分単位の間隔
        public const string FLD_IntervalMin = "IntervalMin";
        // 時刻リスト
        public const string FLD_TimeList = "TimeList";

        /// <summary>
        /// Declared as a datetime column in SCR_CreateTable.
        /// </summary>
        public const string FLD_LastAutoTime = "LastAutoTime";

        // 作成日
        public const string FLD_CreateDate = "CreateDate";
        // 更新日
        public const string FLD_LastUpdateDate = "LastUpdateDate";
        // 削除フラグ
        public const string FLD_DeleteFlag = "DeleteFlag";

        // Microsoft SQL Server CE 用のテーブル作成SQL文
        public const string SCR_CreateTable = "CREATE TABLE M_RJOB\r\n(\r\n ID nvarchar(20) PRIMARY KEY NOT NULL\r\n,JobName nvarchar(100)\r\n,DataFileName nvarchar(50)\r\n,MailAccountID  nvarchar(200)\r\n,TableID  nvarchar(50)\r\n,ActionMode  nvarchar(50)\r\n,Status nvarchar(50)\r\n,AlertMode nvarchar(50)\r\n,FillterOneTime bit default 0 NOT NULL\r\n,FillterType nvarchar(50)\r\n,DousaMode nvarchar(50)\r\n,InserKeyCheck bit default 0 NOT NULL\r\n,UpdateType nvarchar(50)\r\n,KeyColumns ntext\r\n,Condition ntext\r\n,MFmtID nvarchar(50)\r\n,MailOpenMode nvarchar(50)\r\n,MailFlagMode nvarchar(50)\r\n,MailFlagValue int\r\n,MailOpenFailMode nvarchar(50)\r\n,MailFlagFailMode nvarchar(50)\r\n,MailFlagFailValue int\r\n,RecvMailNonDelete bit default 1 NOT NULL\r\n,RecvMailDeleteDays int\r\n,RecvAuto bit default 0 NOT NULL\r\n,RecvAutoInterval bit default 0 NOT NULL\r\n,RecvAutoTime bit default 0 NOT NULL\r\n,IntervalMin nvarchar(50)\r\n,TimeList nvarchar(1000)\r\n,LastAutoTime datetime\r\n,CreateDate datetime\r\n,LastUpdateDate datetime\r\n,DeleteFlag bit default 0 NOT NULL\r\n)";

        /// <summary>
        /// 自動／手動の動作モードのリスト
        /// </summary>
        public static DataTable ActionModeSelectValues =
            MstaConfig.createSelectValues(
                new string[][] { 
                new string[] { ActionMode_auto, "メール受信と同時にデータ登録する" },
                new string[] { ActionMode_manual, "メール受信後にメールを指定して手動データ登録する" }});

        /// <summary>
        /// 稼動ステータス
        /// </summary>
        public static DataTable StatusSelectValues =
            MstaConfig.createSelectValues(
                new string[][] { 
                new string[] { Status_Active, "稼動中" },
                new string[] { Status_Stop, "休止中" }});


        /// <summary>
        /// 通知モードのリスト
        /// </summary>
        public static DataTable AlertModeSelectValues =
            MstaConfig.createSelectValues(
                new string[][] { 
                new string[] { AlertMode_send, "通知する" },
                new string[] { AlertMode_nosend, "通知しない" }});

        /// <summary>
        /// 絞込タイプのリスト
        /// </summary>
        public static DataTable FillterTypeSelectValues =
            MstaConfig.createSelectValues(
                new string[][] { 
                new string[] { FillterType_none, "設定なし" },
                new string[] { FillterType_include, "ジョブの対象とするメール条件を指定する" }});

        #region マスタデータ操作
        /// <summary>
        /// データ検索して表示用テーブルにセット
        /// </summary>
        public void readTableData()
        {
            // Rows with DeleteFlag set are logically deleted and are excluded from the loaded
            // table.
            string sql = "SELECT * FROM M_RJOB WHERE DeleteFlag = 0 ";
            // "M_RJOB" becomes the dataset table name that getDataTable, getRow and saveTableData
            // look up.
            loadDatabaseUpdatableData(MstaConst.mastarDbName, sql, "M_RJOB");

            // 削除フラグの初期値 に false を設定する
            getDataTable().Columns[FLD_DeleteFlag].DefaultValue = false;
        }

        /// <summary>
        /// データ削除と追加（更新）実行
        /// </summary>
        public void saveTableData()
        {
            // Writes back the table loaded under "M_RJOB", so readTableData must have been called
            // first.
            saveUpdatableData("M_RJOB");
        }

        public DataTable getDataTable()
        {
            // The DataTableCollection indexer yields null when no table of this name has been
            // loaded yet.
            return ds.Tables["M_RJOB"];
        }

        /// <summary>
        /// 新規項目IDのための IDプレフィックス＋6桁数字（max＋１）を取得する。
        /// </summary>
        /// <returns></returns>
        public string getNewID()
        {
            // Has no DeleteFlag filter, so IDs of logically deleted rows are counted and never
            // handed out again. Because IDs are zero-padded to six digits, the string maximum is
            // also the numeric maximum.
            string sql = "select max(ID) as d1 from M_RJOB";    // SQL文
            object iRes;

            iRes = MstaDB.sqlCommandOneResult(MstaConst.mastarDbName, sql);
            string newID = "";
            // On an empty table max() returns DBNull, whose ToString is an empty string, which
            // leads to the first-ID branch.
            string key = iRes.ToString();
            if (key == null || key.Length == 0)
            {
                // 項目IDがない場合、初期値(1)を作る
                return ID_Prefix + "000001";
            }
            else
            {
                // 項目IDがある場合、最大値を取得する
                try
                {
                    // Skips the two-character prefix and takes six digits. For example, "rj000041"
                    // gives "000041", which becomes 42 and then "rj000042".
                    string keyNum = key.Substring(2, 6);
                    int iKeyNum = int.Parse(keyNum);
                    iKeyNum++;
                    newID = ID_Prefix + iKeyNum.ToString("000000");
                }
                catch (Exception e)
                {
                    // An ID that is shorter than eight characters or has non-digits in the numeric
                    // part ends up here, wrapped with the original exception.
                    throw new ApplicationException("項目IDの取得に失敗しました。", e);
                }
            }
            return newID;
        }

        public DataRow getRow(string dataID)
        {
            // A linear scan of the loaded rows only, so it cannot find logically deleted rows.
            DataTable dt = ds.Tables["M_RJOB"];
            foreach (DataRow row in dt.Rows)
            {
                string rid = row[FLD_ID].ToString();
                // A null dataID never matches, and the first row whose ID string is equal is
                // returned.
                if (dataID != null && rid == dataID)
                {
                    return row;
                }
            }
            // Reached when no loaded row has this ID.
            return null;

        }

        /// <summary>
        /// 受信ジョブで使っているかチェック
        /// </summary>
        /// <param name="tableID"></param>
        /// <param name="columnID"></param>
        /// <returns></returns>
        public static int getTableColumnUseCount(string tableID, string columnID)
        {
            // Matches the column ID enclosed in double quotes inside KeyColumns, so "C01" matches
            // "C01" but not "C010". Single quotes in both inputs are doubled first.
            string sql = "SELECT count(*) FROM M_RJOB WHERE TableID='" + escapeSqlLiteral(tableID) + "' and (KeyColumns LIKE '%\"" + escapeSqlLiteral(columnID) + "\"%' ) and DeleteFlag = 0 ";
            object iRes;
            int r;

            iRes = MstaDB.sqlCommandOneResult(MstaConst.mastarDbName, sql);
            r = -1;
            // Any result that does not parse as an int is reported as -1 instead of a count.
            if (int.TryParse(iRes.ToString(), out r))
            {
                return r;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// SQL文字列リテラル用に単一引用符をエスケープする
        /// </summary>
        private static string escapeSqlLiteral(string value)
        {
            // Doubling each single quote keeps the value inside the literal: O'Neil becomes
            // O''Neil. A null input stays null, and concatenating null yields an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        #endregion

    }
}
