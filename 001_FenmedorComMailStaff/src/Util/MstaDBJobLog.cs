/*
 * Records job runs in a per-job table named after the job ID plus "_JOB", in a data file under
 * MstaConst.DataPath. A run calls newLogRow at the start, which creates the table if it is
 * missing, loads an empty schema and returns a row with a new GUID key, the mode and the start
 * time. saveLogRow then fills in the result, counts, comment and memo, stamps the end time, adds
 * the row and writes it through the base class. The read methods load rows into the inherited
 * dataset under TableName, which getDataTable and saveData reuse, so a read or newLogRow must come
 * before them.
 */
namespace Fenmedor.Com.MailStaff.Util {
	public class MstaDBJobLog : MstaDBUpdatableData{
		//ジョブ実行ログ
		//JobIdからテーブル名が特定される



		//--------------------------------
		//○フィールド名
		
		public const string FLD_JobActionID= "JobActionID";
		public const string FLD_ActionMode= "ActionMode";

		public const string ActionMode_recv_auto	  = "自動受信";
		public const string ActionMode_recv_manual	  = "手動受信";
		public const string ActionMode_recv_manual_select	  = "手動(メール指定)";
		public const string ActionMode_send_auto	  = "自動送信ジョブ実行";
		public const string ActionMode_send_manual	  = "手動送信ジョブ実行";
		public const string ActionMode_send_manual_select	  = "手動送信ジョブ実行（個別）";

		public const string FLD_StartDate= "StartDate";
		public const string FLD_EndDate= "EndDate";
		public const string FLD_JobResult= "JobResult";
		public const string JobResult_Success	  = "成功"; 
		public const string JobResult_NonData	  = "対象データなし"; 
		public const string JobResult_Warning	  = "エラーあり"; 
		public const string JobResult_Error	  = "異常中断"; 
		public const string JobResult_Stop	  = "中断"; 

		public const string FLD_SuccessCount = "SuccessCount";
		public const string FLD_ErrorCount = "ErrorCount";
		public const string FLD_Comment = "Comment_";
		public const string FLD_DetailMemo = "DetailMemo";


		//--------------------------------


		public string TableName;
		public string dbFileName;
		public string JobId;


		// テーブル作成時のSQL ================
		public static string getCreateTableSql(string jobID) {
			string ret	;
			ret = "CREATE TABLE "+jobID+"_JOB";
			ret+="(\r\n "+FLD_JobActionID+"  uniqueidentifier ROWGUIDCOL PRIMARY KEY NOT NULL";
			ret+="\r\n,"+FLD_ActionMode+" nvarchar(100)";
			ret+="\r\n,"+FLD_StartDate+" datetime";
			ret+="\r\n,"+FLD_EndDate+" datetime";
			ret+="\r\n,"+FLD_JobResult+" nvarchar(100)";
			ret+="\r\n,"+FLD_SuccessCount+" int";
			ret+="\r\n,"+FLD_ErrorCount+" int";
			ret+="\r\n,"+FLD_Comment+" nvarchar(1000)";
			ret+="\r\n,"+FLD_DetailMemo+" nvarchar(4000)";
			ret+="\r\n)";

			return ret;
		}

		public MstaDBJobLog() {
		}

		//========================================================
		public void readTableData(string p_JobId, string p_dataFileName) {
			readTableData(p_JobId, p_dataFileName, 0);
		}
		public void readTableData(string p_JobId, string p_dataFileName, int maxCount) {
			JobId = p_JobId;
			TableName = JobId+"_JOB";
			dbFileName = MstaConst.DataPath +"\\"+p_dataFileName;
			string topSql = "";
			// A maxCount of zero or less leaves out TOP and returns every row; 20 gives "SELECT
			// TOP(20) * FROM ..." with the newest start first.
			if(0<maxCount){
				topSql = "TOP("+maxCount.ToString()+")";
			}
			string sql = "SELECT "+topSql+" * FROM "+TableName;
			sql+=" ORDER BY "+FLD_StartDate+" DESC";
			this.loadDatabaseUpdatableData(this.dbFileName,sql, TableName);
		}
		public System.Data.DataRow readTableDataByJobActionID(string p_JobId, string p_dataFileName, System.Guid jobActionID) {
			JobId = p_JobId;
			TableName = JobId+"_JOB";
			dbFileName = MstaConst.DataPath +"\\"+p_dataFileName;
			string sql = "SELECT ";
			sql+=" * FROM "+TableName;
			sql+=" WHERE JobActionID = "+MstaDB.GuidPrefix+jobActionID+MstaDB.GuidSuffix;

			this.loadDatabaseUpdatableData(this.dbFileName,sql, TableName);
			// Returns null when no row or more than one row matches; the loaded table stays in the
			// dataset in either case.
			if(this.getDataTable().Rows.Count != 1) {
				return null;
			}
			return(this.getDataTable().Rows[0]);
		}
		public void readNullDataTable(string p_JobId, string p_dataFileName) {
			JobId = p_JobId;
			TableName = JobId+"_JOB";
			dbFileName = MstaConst.DataPath +"\\"+p_dataFileName;
			// WHERE 1=0 loads only the column schema with no rows, so NewRow and Rows.Add have a
			// table to work with.
			string sql = "SELECT"+
				" * FROM "+TableName+" WHERE 1=0";
			this.loadDatabaseUpdatableData(this.dbFileName,sql, TableName);
		}
		/// <summary>
		/// ジョブのログテーブルがなければ作成し、実行モードと開始時刻を入れた新しいログ行を返す
		/// </summary>
		public System.Data.DataRow newLogRow(string p_JobId, string p_dataFileName, string actionMode, System.DateTime start) {
			MstaDB.createTableIfMissing(MstaConst.DataPath +"\\"+p_dataFileName, p_JobId+"_JOB", getCreateTableSql(p_JobId));
			readNullDataTable(p_JobId, p_dataFileName);
			System.Data.DataRow row = getDataTable().NewRow();
			// The row is not in the table yet; it is added only in saveLogRow.
			row[FLD_JobActionID] = System.Guid.NewGuid();
			row[FLD_ActionMode] = actionMode;
			row[FLD_StartDate] = start;
			return row;
		}
		/// <summary>
		/// エラーがあれば「エラーあり」、なくて成功があれば「成功」、どちらもなければ「対象データなし」
		/// </summary>
		public static string getJobResult(int success, int error) {
			// Errors win over successes: (5,1) gives JobResult_Warning, (5,0) gives
			// JobResult_Success and (0,0) gives JobResult_NonData.
			return error > 0 ? JobResult_Warning : (success > 0 ? JobResult_Success : JobResult_NonData);
		}
		/// <summary>
		/// 結果、件数、コメント、詳細(4000文字まで)と終了時刻を入れてログ行を保存する
		/// </summary>
		public void saveLogRow(System.Data.DataRow row, string result, int success, int error, string comment, string memo) {
			row[FLD_JobResult] = result;
			row[FLD_SuccessCount] = success;
			row[FLD_ErrorCount] = error;
			row[FLD_Comment] = comment;
			// memo must not be null here; a 5000-character memo is cut to its first 4000
			// characters to fit the nvarchar(4000) column.
			row[FLD_DetailMemo] = memo.Length > 4000 ? memo.Substring(0, 4000) : memo;
			row[FLD_EndDate] = System.DateTime.Now;
			// Adding the row here means it is inserted on save; it should come from newLogRow on
			// this same instance, so it matches the loaded table.
			getDataTable().Rows.Add(row);
			saveData();
		}
		public void saveData(){
			this.saveUpdatableData(TableName);
		}


		public System.Data.DataTable getDataTable() {
			// Looks up the table by the current TableName, which is set only by the read methods.
			return(this.ds.Tables[TableName]);
		}

	}
}
