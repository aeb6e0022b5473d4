/*
 * Base for the MstaDB* classes. Each load fills a named table in ds through a SQL CE adapter and
 * records the file, SQL and parameters it used. saveUpdatableData replays that source so a command
 * builder can derive the INSERT, UPDATE and DELETE statements. A table must therefore be loaded
 * before it is saved, or the lookup in sources throws KeyNotFoundException.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;

namespace Fenmedor.Com.MailStaff.Util
{
    /// <summary>
    /// 更新可能なテーブルデータ（全てのMstaDB*クラスの基底）
    /// </summary>
    public class MstaDBUpdatableData
    {
        /// <summary>
        /// 読み込んだテーブル。読み込むまではテーブルがない。
        /// </summary>
        public DataSet ds = new DataSet();

        // テーブル名ごとの読込元（DBファイル名、SQL文、パラメータ）
        private Dictionary<string, object[]> sources = new Dictionary<string, object[]>();

        /// <summary>
        /// SQLの結果を主キー付きでテーブルに読み込む（前の内容は置き換える）
        /// </summary>
        public void loadDatabaseUpdatableData(string dbFileName, string sql, string tableName)
        {
            loadDatabaseUpdatableData(dbFileName, sql, tableName, new object[0]);
        }

        /// <summary>
        /// パラメータ（{ 名前, 値, 名前, 値, ... }）付きのSQLで読み込む
        /// </summary>
        public void loadDatabaseUpdatableData(string dbFileName, string sql, string tableName, object[] parameters)
        {
            MstaLog.outLog(MstaLog.LOG_LVL.DB, sql);
            using (SqlCeConnection conn = new SqlCeConnection(MstaDB.getConnectString(dbFileName)))
            using (SqlCeDataAdapter da = new SqlCeDataAdapter(MstaDB.createCommand(sql, conn, parameters)))
            {
                // AddWithKey brings in the primary key, which the command builder needs to
                // generate UPDATE and DELETE statements.
                da.MissingSchemaAction = MissingSchemaAction.AddWithKey;
                if (ds.Tables.Contains(tableName))
                {
                    // Clearing first makes a reload replace the rows instead of merging with them,
                    // and it throws away any unsaved edits.
                    ds.Tables[tableName].Clear();
                }
                da.Fill(ds, tableName);
            }
            sources[tableName] = new object[] { dbFileName, sql, parameters };
        }


        /// <summary>
        /// テーブルの追加・更新・削除をDBに保存する
        /// </summary>
        public void saveUpdatableData(string tableName)
        {
            object[] src = sources[tableName];
            using (SqlCeConnection conn = new SqlCeConnection(MstaDB.getConnectString((string)src[0])))
            using (SqlCeDataAdapter da = new SqlCeDataAdapter(MstaDB.createCommand((string)src[1], conn, (object[])src[2])))
            using (SqlCeCommandBuilder cb = new SqlCeCommandBuilder(da))
            {
                da.Update(ds, tableName);
            }
        }
    }
}
