/*
 * Holds the column mappings of receive jobs in M_RJOB_DETAIL in the master database. Each row ties
 * a target table column to either a mail format value (MapType "Mfmt") or a fixed data token such
 * as "[Mail:Subject]". The display name and format of each token are looked up in FixedDataList.
 * Rows are loaded into the base DataSet under the name "M_RJOB_DETAIL", edited through
 * getDataTable and written back by saveTableData. The static count methods query the database
 * directly and return -1 when the count can't be read as an integer.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using Fenmedor.Com.MailStaff;

namespace Fenmedor.Com.MailStaff.Util
{
	/// <summary>
	/// 概要の説明です。
	/// </summary>
	public class MstaDBReceiveJOBDetail : MstaDBUpdatableData
	{
		/// <summary>
		/// DDL for the table: the key is a uniqueidentifier marked ROWGUIDCOL, and TableClmOrder
		/// sets the order of the rows within a job.
		/// </summary>
		public const string SCR_CreateTable  = @"CREATE TABLE M_RJOB_DETAIL
(
 ID uniqueidentifier ROWGUIDCOL PRIMARY KEY NOT NULL
,JobID nvarchar(50)
,TableID nvarchar(50)
,TableClmID nvarchar(50)
,TableClmName nvarchar(50)
,TableClmOrder bigint
,MapType  nvarchar(50)
,MapValue nvarchar(50)
,MapStr nvarchar(50)
,FixedValue nvarchar(4000)
,CalcString nvarchar(4000)
,CreateDate datetime
,LastUpdateDate datetime
)";

		public const string	FLD_ID					= "ID";
		public const string	FLD_JobID				= "JobID";
		public const string	FLD_TableID				= "TableID";
		public const string	FLD_TableClmID			= "TableClmID";
		public const string	FLD_TableClmName		= "TableClmName";
		public const string	FLD_TableClmOrder		= "TableClmOrder";
		public const string	FLD_MapType				= "MapType";
		public const string	FLD_MapValue			= "MapValue";
		public const string	FLD_MapStr				= "MapStr";
		public const string	FLD_FixedValue			= "FixedValue";
		public const string	FLD_CalcString			= "CalcString";
		public const string	FLD_CreateDate			= "CreateDate";
		public const string	FLD_LastUpdateDate		= "LastUpdateDate";

		public const string MapType_Mfmt				= "Mfmt";
		public const string MapType_FixedData			= "FixedData";

		public const string FixedData_prefix			= "[";
		public const string FixedData_JobDate			= "[JobDate]";
		public const string FixedData_MailFrom			= "[Mail:From]";
		public const string FixedData_MailTO			= "[Mail:To]";
		public const string FixedData_MailCC			= "[Mail:Cc]";
		public const string FixedData_MailSubject		= "[Mail:Subject]";
		public const string FixedData_MailBody			= "[Mail:Body]";
		public const string FixedData_MailSendDate		= "[Mail:SendDate]";
		public const string FixedData_FixedValue		= "[fixedValue]";

		/// <summary>
		/// Each entry is token, display label, format type; both lookups below match on index 0 and
		/// return index 1 or index 2.
		/// </summary>
		public static string[][] FixedDataList = new String[][]{
			new String[]{
				FixedData_JobDate ,"*(処理日)","fmt_Datetime",
			},
			new String[]{
				FixedData_MailFrom ,"*(メール送信者)","fmt_Str",
			},
			new String[]{
				FixedData_MailTO ,"*(メール宛先)","fmt_Str",
			},
			new String[]{
				FixedData_MailCC ,"*(メールCC)","fmt_Str",
			},
			new String[]{
				FixedData_MailSubject ,"*(メール件名)","fmt_Str",
			},
			new String[]{
				FixedData_MailBody ,"*(メール本文)","fmt_Memo",
			},
			new String[]{
				FixedData_MailSendDate ,"*(メール送信日)","fmt_Datetime",
			},
			new String[]{
				FixedData_FixedValue ,"*(固定値)","fmt_Str",
			},
		};

		/// <summary>
		/// Exact, case-sensitive match, so "[mail:from]" or the bare prefix "[" returns null, as
		/// does any string not in the list.
		/// </summary>
		public static string getFixedDataType( string fixedDataStr )
		{
			for( Int32 i = 0 ; i < FixedDataList.Length ; i++ )
			{
				if( fixedDataStr == FixedDataList[i][0] )
				{
					return FixedDataList[i][2];
				}
			}
			return null;
		}
		public static string getFixedDataName( string fixedDataStr )
		{
			for( Int32 i = 0 ; i < FixedDataList.Length ; i++ )
			{
				if( fixedDataStr == FixedDataList[i][0] )
				{
					return FixedDataList[i][1];
				}
			}
			return null;
		}

		public MstaDBReceiveJOBDetail()
		{
		}

		/// <summary>
		/// Doubles single quotes so the value stays inside the quoted SQL literal: O'Neil becomes
		/// O''Neil. A null value passes through and concatenates as an empty string.
		/// </summary>
		private static string escapeSql( string value )
		{
			if( value == null ) return null;
			return value.Replace( "'" , "''" );
		}

		public void readTableDataAll( string jobId )
		{
			string sql = "SELECT * FROM M_RJOB_DETAIL ";

			base.loadDatabaseUpdatableData( MstaConst.mastarDbName , sql , "M_RJOB_DETAIL" );
		}

		public DataTable getDataTable()
		{
			return base.ds.Tables[ "M_RJOB_DETAIL" ];
		}

		public void saveTableData()
		{
			this.saveUpdatableData( "M_RJOB_DETAIL" );
		}

		public void readTableData( string jobId )
		{
			// Sorted by TableClmOrder so getDataTable lists a job's columns in their set order.
			string sql = "SELECT * FROM M_RJOB_DETAIL WHERE JobID = '"+escapeSql(jobId)+@"' order by TableClmOrder";

			base.loadDatabaseUpdatableData( MstaConst.mastarDbName , sql , "M_RJOB_DETAIL" );
		}


		public void deleteAllJobData( string jobId )
		{
			// Loads only this job's rows, marks each one deleted, then saves so the base class
			// sends the deletes to the database. Rows fresh from the database are unchanged, so
			// Delete only marks them and the Rows collection stays intact while the loop runs.
			this.readTableData( jobId );

			foreach( DataRow row in this.getDataTable().Rows ){row.Delete();}

			this.saveTableData();
		}

		/// <summary>
		/// 設定されている数
		/// </summary>
		/// <param name="mapValueStr"></param>
		/// <returns></returns>
		public static int getCountByMapValue(string mapValueStr)
		{
			// Counts rows across all jobs whose MapValue equals the given string exactly.
			string sql = "SELECT count(*) FROM M_RJOB_DETAIL WHERE MapValue = '" + escapeSql(mapValueStr) + "' " ;

			//　データベース処理
			object obj = MstaDB.sqlCommandOneResult(MstaConst.mastarDbName , sql );

			int retVal = -1;

			// The scalar is converted through its string form: a count of 3 becomes "3" and then
			// 3.
			if(	Int32.TryParse( obj.ToString() , out retVal ) )
			{
				return retVal;
			}
			return -1;
		}

		/// <summary>
		/// テーブルデーター使用数の取得
		/// </summary>
		/// <param name="tableID"></param>
		/// <param name="columnID"></param>
		/// <returns></returns>
		public static int getTableColumnUseCount( string tableID , string columnID )
		{
			// Rows whose MapType is null are not counted, so a column listed in a job but not
			// mapped doesn't count as used.
			string sql =
				"SELECT count(*) FROM M_RJOB_DETAIL WHERE "
				+ "TableID='" + escapeSql(tableID) + "'"
				+ " and TableClmID='" + escapeSql(columnID) + "'"
				+ " and MapType is not null ";

			//　データベース処理
			object obj = MstaDB.sqlCommandOneResult(MstaConst.mastarDbName , sql );

			int retVal = -1;

			if(	Int32.TryParse( obj.ToString() , out retVal ) )
			{
				return retVal;
			}
			return -1;
		}



	}
}
