/*
 * Creates SQL Server Compact database files and runs SQL on them, opening a new connection from
 * the file name on each call. Creation makes the empty file first, then runs each given script in
 * order through sqlExecuteNonQuery. The master database gets every master table and the address
 * book its table and index, while data and mail databases start empty. Their tables can be added
 * later through createTableIfMissing. Parameters are passed as a flat name/value array and are
 * turned into command parameters.
 */
using System;
using System.Data.SqlServerCe;

namespace Fenmedor.Com.MailStaff.Util
{
    /// <summary>
    /// データベースファイルの作成とSQLの実行
    /// </summary>
    public class MstaDB
    {
        // SQL文中のリテラルの前後に付ける文字
        public const string GuidPrefix = "'";
        public const string GuidSuffix = "'";
        public const string StringPrefix = "'";
        public const string StringSuffix = "'";

        public static string getConnectString(string dbFileName)
        {
            // The file name sits between a fixed prefix and suffix to form the connection string.
            return MstaConst.ConnectStringPrefix + dbFileName + MstaConst.ConnectStringSafix;
        }

        /// <summary>
        /// マスタDBを作成し、全てのマスタテーブルを作る
        /// </summary>
        public static void createMastarDb(string dbFileName)
        {
            createDb(dbFileName,
                MstaDBMailAcc.SCR_CreateTable,
                MstaDBReceiveJOB.SCR_CreateTable,
                MstaDBReceiveJOBDetail.SCR_CreateTable,
                MstaDBSendJOBDetail.SCR_CreateTable,
                MstaDBSendJOBDTDetail.SCR_CreateTable,
                MstaDBTableDef.SCR_CreateTable,
                MstaDBTableColumnDef.SCR_CreateTable,
                MstaDBMailFormatDetail.SCR_CreateTable,
                MstaDBMailFormat.SCR_CreateTable,
                MstaDBSendJOB.SCR_CreateTable);
        }

        /// <summary>
        /// データDBを作成する（テーブルはテーブル定義ごとに作られる）
        /// </summary>
        public static void createDataDb(string dbFileName)
        {
            createDb(dbFileName);
        }

        /// <summary>
        /// メールDBを作成する（メール一覧はジョブごとに作られる）
        /// </summary>
        public static void createMailDb(string dbFileName)
        {
            createDb(dbFileName);
        }

        /// <summary>
        /// アドレス帳DBを作成する
        /// </summary>
        public static void createAddressBookDb(string dbFileName)
        {
            createDb(dbFileName, MstaDBAddress.SCR_CreateTable, MstaDBAddress.SCR_CreateIndex);
        }

        private static void createDb(string dbFileName, params string[] sqls)
        {
            // The engine is disposed before the scripts run, and each script opens its own
            // connection.
            using (SqlCeEngine engine = new SqlCeEngine(getConnectString(dbFileName)))
            {
                engine.CreateDatabase();
            }
            foreach (string sql in sqls)
            {
                sqlExecuteNonQuery(dbFileName, sql);
            }
        }

        /// <summary>
        /// SQLを実行して１行目１列目の値を返す
        /// </summary>
        public static object sqlCommandOneResult(string dbFileName, string sql)
        {
            // The SQL is logged at DB level before it runs.
            MstaLog.outLog(MstaLog.LOG_LVL.DB, sql);
            using (SqlCeConnection conn = new SqlCeConnection(getConnectString(dbFileName)))
            {
                conn.Open();
                using (SqlCeCommand cmd = new SqlCeCommand(sql, conn))
                {
                    // ExecuteScalar returns the first column of the first row, or null when there
                    // are no rows.
                    return cmd.ExecuteScalar();
                }
            }
        }

        /// <summary>
        /// 結果を返さないSQLを実行して、対象行数を返す
        /// </summary>
        public static int sqlExecuteNonQuery(string dbFileName, string sql)
        {
            // An empty array means the command has no parameters.
            return sqlExecuteNonQuery(dbFileName, sql, new object[0]);
        }

        /// <summary>
        /// パラメータ（{ 名前, 値, 名前, 値, ... }）付きのSQLを実行して、対象行数を返す
        /// </summary>
        public static int sqlExecuteNonQuery(string dbFileName, string sql, object[] parameters)
        {
            MstaLog.outLog(MstaLog.LOG_LVL.DB, sql);
            using (SqlCeConnection conn = new SqlCeConnection(getConnectString(dbFileName)))
            {
                conn.Open();
                using (SqlCeCommand cmd = createCommand(sql, conn, parameters))
                {
                    return cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// テーブルがなければ作成する
        /// </summary>
        public static void createTableIfMissing(string dbFileName, string tableName, string createSql)
        {
            try
            {
                // WHERE 1 = 0 returns no rows but fails when the table is missing; any exception
                // here leads to running the create script.
                sqlCommandOneResult(dbFileName, "SELECT count(*) FROM [" + tableName + "] WHERE 1 = 0");
            }
            catch (Exception)
            {
                sqlExecuteNonQuery(dbFileName, createSql);
            }
        }

        public static SqlCeCommand createCommand(string sql, SqlCeConnection conn, object[] parameters)
        {
            SqlCeCommand cmd = new SqlCeCommand(sql, conn);
            // The i + 1 < Length test drops a trailing name that has no value; {"@id", 5, "@x"}
            // adds only @id.
            for (int i = 0; i + 1 < parameters.Length; i += 2)
            {
                // Each name slot must hold a string, or the cast throws.
                cmd.Parameters.AddWithValue((string)parameters[i], parameters[i + 1]);
            }
            return cmd;
        }
    }
}
