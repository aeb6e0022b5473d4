/*
 * Holds the column mappings of send jobs in M_SJOB_DETAIL. Each row ties an output format column,
 * named by FmtClmName and ordered by FmtClmOrder, either to a table data column (MapType "Data")
 * or to a fixed token from FixedDataList. Rows follow the same cycle as the receive side: load
 * into the base DataSet, edit through getDataTable, then save. The static counts query the
 * database directly and return -1 when the result isn't an integer.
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
	public class MstaDBSendJOBDetail : MstaDBUpdatableData
	{
		public const string SCR_CreateTable  = @"CREATE TABLE M_SJOB_DETAIL
(
 ID uniqueidentifier ROWGUIDCOL PRIMARY KEY NOT NULL
,JobID nvarchar(50)
,TableID nvarchar(50)
,FmtClmName nvarchar(50)
,FmtClmOrder bigint
,MapType nvarchar(50)
,MapValue nvarchar(50)
,MapStr nvarchar(50)
,FixedValue nvarchar(1000)
,OutputFormat nvarchar(1000)
,CreateDate datetime
,LastUpdateDate datetime
)";

		public const string	FLD_ID				= "ID";
		public const string	FLD_JobID			= "JobID";
		public const string	FLD_TableID			= "TableID";
		public const string	FLD_FmtClmName		= "FmtClmName";
		public const string	FLD_FmtClmOrder		= "FmtClmOrder";
		public const string	FLD_MapType			= "MapType";
		public const string	FLD_MapValue		= "MapValue";
		public const string	FLD_MapStr			= "MapStr";
		public const string	FLD_FixedValue		= "FixedValue";
		public const string	FLD_CreateDate		= "CreateDate";
		public const string	FLD_LastUpdateDate	= "LastUpdateDate";

		public const string FLD_OutputFormat    = "OutputFormat";

		public const string MapType_Data        = "Data";
		public const string MapType_FixedData	= "FixedData";

		public const string FixedData_prefix          = "[";
		public const string FixedData_JobDate         = "[JobDate]";
		public const string FixedData_FixedValue      = "[fixedValue]";
		public const string FixedData_mailAccAddress  = "[mailAccAddress]";


		/// <summary>
		/// Each entry is token, display label, column type; only the type at index 2 is looked up
		/// here.
		/// </summary>
		public static string[][] FixedDataList = new String[][]{
			new String[]{
				FixedData_JobDate ,"*(処理日)","Datetime",
			},
			new String[]{
				FixedData_FixedValue ,"*(固定値)","Str",
			},
			new String[]{
				FixedData_mailAccAddress ,"*(送信元メールアドレス)","Str",
			},
		};

		/// <summary>
		/// Exact match on the token: "[JobDate]" returns "Datetime", and any string not in the list
		/// returns null.
		/// </summary>
		public static string getFixedDataColumnType( string value )
		{
			foreach( String[] data in FixedDataList )
			{
				if( data[0] == value )
				{
					return data[2];
				}
			}
			return null;
		}


		public MstaDBSendJOBDetail()
		{
		}

		/// <summary>
		/// Doubles single quotes so the value stays inside the quoted SQL literal; a null value
		/// concatenates as an empty string.
		/// </summary>
		private static string escapeSql( string value )
		{
			if( value == null ) return null;
			return value.Replace( "'" , "''" );
		}

		public void readTableDataAll()
		{
			string sql = "SELECT * FROM M_SJOB_DETAIL ";

			base.loadDatabaseUpdatableData( MstaConst.mastarDbName , sql , "M_SJOB_DETAIL" );
		}

		public DataTable getDataTable()
		{
			return base.ds.Tables[ "M_SJOB_DETAIL" ];
		}

		public void saveTableData()
		{
			this.saveUpdatableData( "M_SJOB_DETAIL" );
		}

		public void readTableData( string jobId )
		{
			// Sorted by FmtClmOrder so the rows come back in the format's column order.
			string sql = "SELECT * FROM M_SJOB_DETAIL WHERE JobID = '"+escapeSql(jobId)+@"' order by FmtClmOrder";

			base.loadDatabaseUpdatableData( MstaConst.mastarDbName , sql , "M_SJOB_DETAIL" );
		}


		public void deleteAllJobData( string jobId )
		{
			// Loads just this job's rows, marks each deleted and saves; rows fresh from the
			// database are only marked by Delete, so the foreach isn't disturbed.
			this.readTableData( jobId );

			foreach( DataRow row in this.getDataTable().Rows ){row.Delete();}

			this.saveTableData();
		}

		/// <summary>
		/// メールフォーマットのフィールドで設定されている数
		/// </summary>
		/// <param name="mFmtID"></param>
		/// <param name="fmtClmName"></param>
		/// <returns></returns>
		public static int getCountByMfmtClm(string mFmtID,string fmtClmName)
		{
			// Joins M_SJOB on its ID to count mapped detail rows of every job that uses the given
			// mail format. Example: two jobs on format F, each mapping column "Subject", give 2.
			// Rows with a null MapType are left out.
			string sql = "SELECT count(*) FROM M_SJOB,M_SJOB_DETAIL "
				+"WHERE M_SJOB.ID=M_SJOB_DETAIL.JobID"
				+" AND M_SJOB.MFmtID = '" + escapeSql(mFmtID) + "'"
				+" AND M_SJOB_DETAIL.FmtClmName = '" + escapeSql(fmtClmName) + "'"
				+" AND  M_SJOB_DETAIL.MapType IS NOT NULL " ;


			//　データベース処理
			object obj = MstaDB.sqlCommandOneResult(MstaConst.mastarDbName , sql );

			int retVal = -1;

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
			// Only rows of type Data count, and for those MapValue holds the table column id. The
			// receive side matches TableClmID instead.
			string sql =
				"SELECT count(*) FROM M_SJOB_DETAIL WHERE "
				+ "TableID='" + escapeSql(tableID) + "'"
				+ " and MapType='"+MapType_Data+"'"
				+ " and MapValue='" + escapeSql(columnID) + "'";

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
