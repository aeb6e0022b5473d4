/*
 * Describes the adrtbl address table, with a uniqueidentifier key, name and mail columns, and
 * scripts to create it and its name and mail index, and wraps inherited load and save calls for
 * it. readTableData selects every row under the table name, getDataTable reads that table back by
 * the same name, and saveTableData passes the name on for writing.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;

namespace Fenmedor.Com.MailStaff.Util {
/// <summary>
/// 連絡先のアドレスデータのテーブルデータを格納（readTableData()で更新）
/// </summary>
public class MstaDBAddress : MstaDBUpdatableData{
	public const string tblname = "adrtbl";
	public const string FLD_adr_id="adr_id";
	public const string FLD_adr_name="adr_name";
	public const string FLD_adr_mail="adr_mail";
	
	public const string SCR_CreateTable = 
		"Create Table adrtbl (adr_id uniqueidentifier ,"+
		"adr_name nvarchar(255),"+
		"adr_mail nvarchar(255),"+
		"PRIMARY KEY (adr_id))";
	public const string SCR_CreateIndex ="CREATE INDEX adr_index ON adrtbl (adr_name, adr_mail)";



	public MstaDBAddress(){

	}

	/// <summary>
	/// DBからデータ取得して、DataTableにセット
	/// </summary>
	public void readTableData(){
		String commandtext ="SELECT * FROM adrtbl";
		loadDatabaseUpdatableData(MstaConst.addressBookDbName,commandtext,tblname);
	}

	public DataTable getDataTable() {
		// The DataSet name indexer gives null when no table of that name is in the set, as before
		// readTableData has run.
		return ds.Tables[tblname];
	}

	/// <summary>
	/// メモリ上のデータをDBに保存
	/// </summary>
	public void saveTableData(){
		saveUpdatableData(tblname);
	}

}
}
