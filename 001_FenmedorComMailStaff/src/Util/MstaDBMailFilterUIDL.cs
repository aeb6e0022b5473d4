/*
 * Keeps the set of UIDL values tied to one mail table in its own SQL Server Compact table, named
 * by appending "_UIDL" to the mail table id, with each row holding a UIDL key and an update date.
 * readData has to run first: it sets the table name and database path that saveData and
 * getDataTable use, and it loads rows into the DataSet of the MstaDBUpdatableData base.
 * deleteAllData works straight on the database without loading any rows.
 */
using System.Data;
using System.Data.SqlServerCe;
using Fenmedor.Com.MailStaff;

namespace Fenmedor.Com.MailStaff.Util
{
	/// <summary>
	/// 概要の説明です。
	/// </summary>
	public class MstaDBMailFilterUIDL : MstaDBUpdatableData
	{
		public const string	FLD_UIDL			= "UIDL";
		public const string	FLD_UpdateDate		= "UpdateDate";

		public string		mailTableId;
		public string		mailFilterUIDLTableName;
		public string		dbFileName;

		public MstaDBMailFilterUIDL()
		{
		}

		public static string getCreateTableSql(string p_mailTableId)
		{
			string sql;

			// Example: mail table id "M01" gives table M01_UIDL. The UIDL column is the primary
			// key, so the same UIDL can't be stored twice in one table.
			sql  = "CREATE TABLE " + p_mailTableId + "_UIDL";
			sql += "(UIDL nvarchar(1000) PRIMARY KEY NOT NULL";
			sql += ",UpdateDate datetime)";

			return sql;
		}

		public static void deleteAllData(string p_mailTableId,string p_dataFileName)
		{
			string mailFilterUIDLTableName = p_mailTableId + "_UIDL";
			// The database file path is built the same way as in readData, from MstaConst.DataPath
			// and the given file name.
			string dbFileName = MstaConst.DataPath + @"\" + p_dataFileName;

			string sql = "DELETE FROM " + mailFilterUIDLTableName;

			MstaDB.sqlExecuteNonQuery(dbFileName , sql );
		}

		public void readData(string p_mailTableId,string p_dataFileName)
		{
			this.mailTableId = p_mailTableId;
			this.mailFilterUIDLTableName = p_mailTableId + "_UIDL";
			this.dbFileName = MstaConst.DataPath + @"\" + p_dataFileName;

			string sql = "SELECT * FROM " + this.mailFilterUIDLTableName;

			this.loadDatabaseUpdatableData( this.dbFileName , sql , this.mailFilterUIDLTableName );
		}

		public void saveData()
		{
			this.saveUpdatableData( mailFilterUIDLTableName );
		}

		public DataTable getDataTable()
		{
			// Returns null if readData has not loaded this table into the base DataSet yet.
			return base.ds.Tables[ mailFilterUIDLTableName ];
		}

	}
}
