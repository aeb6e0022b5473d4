/*
 * Keeps the M_MFORMAT mail format table and builds row filters for mail data. MstaDBMailFormat
 * loads the rows not flagged as deleted from the master database into the inherited data set. It
 * also hands out views and rows from that table, writes changes back, and numbers new IDs from the
 * stored maximum. filterConditionFactory turns CSV text, one four-field line per condition, into
 * filterCondition objects and writes them back as CSV. Each condition resolves its column ID
 * against a column definition table; valueCheck then tests one cell against filterValue and the
 * condition label, with date filters measured from the current clock.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using Fenmedor.Com.MailStaff.Util;

namespace Fenmedor.Com.MailStaff.Util
{
	/// <summary>
	/// M_MFormatを扱うクラスです。
	/// </summary>
    public class MstaDBMailFormat : MstaDBUpdatableData
    {
        /// <summary>
        /// Column names used as DataRow and DataColumn indexers; they must match the names in
        /// SCR_CreateTable exactly, including the lower-case formatText. FormatType_Receive and
        /// FormatType_Send are values of the FormatType column, such as the argument to
        /// getFormatTypeDataView.
        /// </summary>
        public const string FLD_ID = "ID";
        public const string FLD_FormatName = "FormatName";
        public const string FLD_FormatType = "FormatType";
        public const string FormatType_Receive = "RECEIVE";
        public const string FormatType_Send = "SEND";
		public const string FLD_FormatMode  = "FormatMode";
        public const string FLD_formatText = "formatText";
        public const string FLD_DataFileName = "DataFileName";
		public const string FLD_FromText = "FromText";
		public const string FLD_ToText = "ToText";
        public const string FLD_SubjectText = "SubjectText";
        public const string FLD_CCText = "CCText";
        public const string FLD_BCCText = "BCCText";
        public const string FLD_CreateDate = "CreateDate";
        public const string FLD_LastUpdateDate = "LastUpdateDate";
        public const string FLD_DeleteFlag = "DeleteFlag";

        /// <summary>
        /// DDL for the table this class reads and writes. ID is a 20-character primary key, wide
        /// enough for the mf plus six-digit IDs from getNewID, and DeleteFlag defaults to 0 and
        /// cannot be null.
        /// </summary>
        public const string SCR_CreateTable = 
@"CREATE TABLE M_MFORMAT
(
 ID nvarchar(20) PRIMARY KEY NOT NULL
,FormatName nvarchar(50)
,FormatType nvarchar(50)
,FormatMode nvarchar(50)
,formatText ntext
,DataFileName nvarchar(50)
,FromText nvarchar(4000)
,ToText nvarchar(4000)
,SubjectText nvarchar(4000)
,CCText nvarchar(4000)
,BCCText nvarchar(4000)
,CreateDate datetime
,LastUpdateDate datetime
,DeleteFlag bit default 0 NOT NULL
)";

        /// <summary>
        /// テーブル情報を読み込みます。
        /// </summary>
        public void readTableData()
        {
            // Rows flagged as deleted are left out, so getRow and getFormatTypeDataView never see
            // them.
            string sql = "SELECT * FROM M_MFORMAT WHERE DeleteFlag = 0 ";

            // getDataTable, getRow and getFormatTypeDataView look the table up in ds under this
            // same name, so they need this call first.
            loadDatabaseUpdatableData(
                MstaConst.mastarDbName
                , sql
                , "M_MFORMAT"
                );

            //削除フラグの初期化。
            this.getDataTable().Columns[FLD_DeleteFlag].DefaultValue = false;
        }



        /// <summary>
        /// テーブル情報を保存します。
        /// </summary>
        public void saveTableData()
        {
            // The table name must match the one given to loadDatabaseUpdatableData in
            // readTableData.
            saveUpdatableData("M_MFORMAT");
        }


        /// <summary>
        /// テーブルを返します。
        /// </summary>
        /// <returns></returns>
        public DataTable getDataTable()
        {
            return ds.Tables["M_MFORMAT"];
        }


        /// <summary>
        /// 指定したフォーマット種別の行のビューを返します。
        /// </summary>
        /// <returns></returns>
        public DataView getFormatTypeDataView(string formatType)
        {
            DataTable dt = this.getDataTable();
            // The RowFilter has the form FormatType='value', with single quotes doubled so the
            // value stays a literal: O'Neil becomes FormatType='O''Neil'. A null formatType
            // concatenates as nothing, giving FormatType='', so only rows with an empty FormatType
            // match. The view shows current rows and follows later edits to the table.
            return new DataView( dt , "FormatType='" + (formatType == null ? null : formatType.Replace("'", "''")) + "'" , "" , DataViewRowState.CurrentRows);
        }


        /// <summary>
        /// 新しいIDを返します。
        /// 実際に追加行をセットするまでは、重複するリスクがあります。
        /// </summary>
        /// <returns></returns>
        public string getNewID()
        {
            // The maximum comes from the database, not the loaded DataTable, so rows added in
            // memory but not yet saved are not counted. It compares ID strings, which follows
            // numeric order only while every ID has the same mf plus six-digit form.
            string sql = "select max(ID) as d1 from M_MFORMAT";
            object maxid = MstaDB.sqlCommandOneResult(MstaConst.mastarDbName, sql);
            string retID = "";
            //nullable
            string max_id = maxid.ToString();

            if (max_id == null || max_id.Length == 0)
            {
                return "mf000001";
            }

            try
            {
                // Reads the six digits after the two-letter prefix and adds one: mf000041 gives
                // 000041, then 41, then 42, formatted back as mf000042. An ID shorter than eight
                // characters, or one with non-digits there, makes Substring or int.Parse throw,
                // and that is wrapped below.
                string strNoStr = max_id.Substring(2, 6);
                int num = int.Parse(strNoStr);
                num++;
                retID = "mf" + num.ToString("000000");
            }
            catch (Exception te)
            {
                throw new ApplicationException("項目IDの取得に失敗しました。", te);
            }

            return retID;
        }


        /// <summary>
        /// IDに対応する行を返します。
        /// </summary>
        /// <param name="dataID"></param>
        /// <returns></returns>
        public DataRow getRow( string dataID )
        {
            // Scans the loaded rows in order and returns the first whose ID text equals dataID. A
            // null dataID never matches, so it yields null, as does an ID that is not present.
            DataTable dt = ds.Tables["M_MFORMAT"];
            foreach (DataRow dtr in dt.Rows)
            {
                //nullable
                string id = dtr[FLD_ID].ToString();
                if ( dataID != null && id == dataID)
                {
                    return dtr;
                }
            }

            return null;
        }
    };


    /// <summary>
    /// フィルターオブジェクトを作成します。
    /// </summary>
    public class filterConditionFactory
    {
        /// <summary>
        /// フィルター文字列からFilterConditionを作成して返します。
        /// </summary>
        /// <param name="conditionStr">フィルターテーブルを検索するための条件文字列</param>
        /// <returns></returns>
		public static filterCondition[] genFilterConditionList( string conditionStr , DataTable dtColumnDef )
        {
            // Each CSV line becomes one ArrayList of fields; a null result falls through to the
            // empty array at the end.
            ArrayList arr = MstaCsvUtil.CsvToArrayList2(conditionStr, ',');
            if (arr != null)
            {
                int lineCount = 0;

                filterCondition[] retList = new filterCondition[arr.Count];
                foreach (ArrayList rows in arr)
                {
                    string[] row = (string[])rows.ToArray(typeof(string));
                    // Every line needs exactly four fields: class name, column ID, value text and
                    // condition label, in the order getRowData writes them. lineCount is both the
                    // array slot and the line number reported in errors.
                    if (row.Length != 4)
                    {
                        throw new ApplicationException("genFilterConditionList error lineCount=" + lineCount + " lineLength=" + row.Length);
                    }

                    // The first field is compared with the plain type name, so a line starting
                    // with filterConditionDate builds a filterConditionDate. An unknown name
                    // throws and aborts the whole list, and setRowData throws for a column ID not
                    // found in dtColumnDef.
                    string className = row[0];
                    if (className == typeof(filterConditionString).Name)
                    {
                        filterConditionString fc = new filterConditionString(dtColumnDef);
                        fc.setRowData(row);
                        retList[lineCount] = fc;
                    }
                    else if (className == typeof(filterConditionSelect).Name)
                    {
                        filterConditionSelect fc = new filterConditionSelect(dtColumnDef);
                        fc.setRowData(row);
                        retList[lineCount] = fc;
                    }
                    else if (className == typeof(filterConditionCheck).Name)
                    {
                        filterConditionCheck fc = new filterConditionCheck(dtColumnDef);
                        fc.setRowData(row);
                        retList[lineCount] = fc;
                    }
                    else if (className == typeof(filterConditionDate).Name)
                    {
                        filterConditionDate fc = new filterConditionDate(dtColumnDef);
                        fc.setRowData(row);
                        retList[lineCount] = fc;
                    }
                    else if (className == typeof(filterConditionDateTime).Name)
                    {
                        filterConditionDateTime fc = new filterConditionDateTime(dtColumnDef);
                        fc.setRowData(row);
                        retList[lineCount] = fc;
                    }
                    else if (className == typeof(filterConditionNumber).Name)
                    {
                        filterConditionNumber fc = new filterConditionNumber(dtColumnDef);
                        fc.setRowData(row);
                        retList[lineCount] = fc;
                    }
                    else
                    {
                        throw new ApplicationException("genFilterConditionList error lineCount=" + lineCount + " className=" + className);
                    }

                    lineCount++;
                }

                return retList;
            }

			//nullは返却できない契約になっている。
			return new filterCondition [0];
        }

		/// <summary>
		/// Writes each condition's four fields as one CSV line ended by CRLF, the reverse of
		/// genFilterConditionList. An empty array gives an empty string, and the last line also
		/// ends with CRLF.
		/// </summary>
		public static string FilterConditionListToCsv ( filterCondition[] list )
		{
			string retStr = "";

			for ( int i = 0 ; i < list.Length ; i++ )
			{
				string [] rows = list[i].getRowData();

				string csvStr = MstaCsvUtil.CreateCSVString(rows);
				retStr += csvStr + "\r\n";
			}

			return retStr;
		}

    }

    /// <summary>
    /// フィルターの構成要素です。
    /// </summary>
    public abstract class filterCondition
    {
        /// <summary>
        ///　呼び出し元に分かるようにするための属性で使う。メモリ上のオブジェクトのみで、データベースやカスタムファイルには記録されない。
        /// </summary>
        public string className = "";

        /// <summary>
        /// 検索に使用される値文字列です。
        /// </summary>
        public string filterValue = "";

        /// <summary>
        /// 検索条件文字列です。
        /// </summary>
        public string condition = "";

        /// <summary>
        /// 列ID。カラムIDに対して公開する属性。内部的にマスタ定義を参照し、補完されるようになっている。
        /// </summary>
        private string _columnID;
        /// <summary>
        /// Setting the ID also looks up its name and type, so the definition table given to the
        /// constructor must hold a row for it; an unknown ID throws.
        /// </summary>
        public string columnID
        {
            get
            {
                return _columnID;
            }
            set
            {
                setColumnId(value);
            }
        }


        /// <summary>
        /// 列名。
        /// </summary>
        public string _columnName;
        public string columnName
        {
            get
            {
                return _columnName;
            }
        }

        /// <summary>
        /// 列の型。
        /// </summary>
        public string _columnType;
        public string columnType
        {
            get
            {
                return _columnType;
            }
        }

        //メタ情報
        protected DataTable dtColumnDef;
        /// <summary>
        /// Sets className from the runtime type, so a new filterConditionString starts with
        /// className filterConditionString; setRowData later overwrites it with the first CSV
        /// field.
        /// </summary>
        public filterCondition(DataTable p_dtColumnDef)
        {
            dtColumnDef = p_dtColumnDef;
            className = this.GetType().Name;
        }
        public abstract filterCondition Clone();

        public abstract string getValueString();

        /// <summary>
        /// コンボボックスに表示するメッセージ文字列を返す。
        /// </summary>
        /// <returns></returns>
        public abstract string getConditonString();

        /// <summary>
        /// データのセットが正常にできるかどうか検定する。
        /// </summary>
        /// <returns></returns>
        public abstract bool validate(out string msg);

        /// <summary>
        /// In filterConditionString, filterConditionSelect, filterConditionDate and
        /// filterConditionDateTime, a condition label not in that class's condList yields false.
        /// </summary>
        public abstract bool valueCheck(object value);

        private void setColumnId(string id)
        {
            // The ID is stored before the lookup, so after a throw columnID already holds the new
            // ID while columnName and columnType keep their earlier values.
            _columnID = id;

            foreach (DataRow dr in dtColumnDef.Rows)
            {
                // Matches on the text of the ID column, and the first matching row supplies the
                // cached name and type.
                if(id == dr["ID"].ToString() )
                {
                    this._columnName = dr["ColumnName"].ToString();
                    this._columnType = dr["ColumnType"].ToString();
                    return;
                }
            }

            throw new ApplicationException("unsupportColumnID:" + id);
        }

        /// <summary>
        /// データを入力します。
        /// </summary>
        /// <param name="rowData"></param>
        public void setRowData(string[] rowData)
        {
            // Any length other than four throws before any field is changed. The class name is
            // taken as given, not checked against the runtime type.
            if (rowData.Length != 4)
            {
                throw new ApplicationException("unsupportConditionData");
            }

            className = rowData[0];
            setColumnId(rowData[1]);
            filterValue = rowData[2];
            condition = rowData[3];
        }

        /// <summary>
        /// データをCSV配列で取得します。
        /// </summary>
        /// <returns></returns>
        public string[] getRowData()
        {
            // Uses the same order as setRowData, so setRowData(getRowData()) reproduces the data;
            // the Clone methods below rely on this round trip.
            string[] rows = new string[4];
            rows[0] = className;
            rows[1] = this.columnID;
            rows[2] = filterValue;
            rows[3] = condition;

            return rows;
        }
    }

	/// <summary>
	/// 文字列比較を返します。
	/// </summary>
	public class filterConditionString : filterCondition
	{
		public filterConditionString ( DataTable p_dtColumnDef ):base(p_dtColumnDef){}

		public override string getValueString()
		{
			return getValueString ( filterValue );
        }

		public override string getConditonString()
		{
			return condition;
        }

        public override filterCondition Clone()
        {
			filterConditionString ret = new filterConditionString ( this.dtColumnDef );
            ret.setRowData ( getRowData() );
            return ret;
        }


        /// <summary>
        /// Checks the column ID, then the value, then the condition, and reports only the first
        /// problem in msg; msg stays null on success.
        /// </summary>
        public override bool validate(out string msg)
        {
            msg = null;
            if (columnID == null || columnID.Length == 0)
            {
                msg = "columnID が指定されていません。";
                return false;
            }
			//CSV形式でも大丈夫なはず。
            if (filterValue == null || filterValue.Length < 1)
            {
				msg = "値文字列が設定されていません。";
				return false;
            }
			if ( condition == null || condition.Length == 0 )
			{
                msg = "条件が設定されていません。";
                return false;
			}

            return true;
        }


		/// <summary>
		/// Splits the CSV value, wraps each entry in double quotes and joins the entries with the
		/// separator character: the value a,b gives "a"か"b". A null value gives null, and a null
		/// split gives an empty string.
		/// </summary>
		public static string getValueString(string value)
        {
			if ( value == null )
			{
				return null;
			}

			string valueString = "";
			string [] vals = MstaCsvUtil.SplitCSVString ( value );
			if ( null != vals )
			{
				for ( int i = 0 ; i < vals.Length ; i ++ )
				{
					if ( i > 0 )
					{
						valueString += "か";
					}
					valueString += "\"" + vals[i] + "\"";
				}
			}
			return valueString;
        }


        public override bool valueCheck(object value)
        {
            //nullable
            string valValue;
            // A DBNull cell compares as the empty string, so an empty filter entry can match it;
            // any other value is compared by its ToString text.
            if (value == System.DBNull.Value)
            {
                valValue = "";
            }
            else
            {
                valValue = value.ToString();
            }
			// filterValue holds one or more alternatives as CSV. Each condition succeeds if any
			// alternative matches, and the negated ones succeed only when none does.
			string [] vals = MstaCsvUtil.SplitCSVString ( filterValue );

			bool retVal = false;
			switch ( condition )
			{
                case filterConditionString.cond_eq:
				{
					for ( int i = 0 ; i < vals.Length ; i++ )
					{
						if ( valValue == vals[i] )
						{
							retVal = true;
							break;
						}
					}
					break;
				}
                case filterConditionString.cond_noteq:
				{
					for ( int i = 0 ; i < vals.Length ; i++ )
					{
						if ( valValue == vals[i] )
						{
							retVal = true;
							break;
						}
					}

					if ( retVal )
					{
						retVal = false;
					}
					else
					{
						retVal = true;
					}
                    break;
                }
                // Substring test: with filterValue abc,xyz, the cell text xxabcxx matches because
                // abc occurs at index 2. IndexOf, StartsWith and EndsWith with string arguments
                // compare culture-sensitively, unlike the == used by cond_eq.
                case filterConditionString.cond_in:
                    {
                        for (int i = 0; i < vals.Length; i++)
                        {
                            if (valValue.IndexOf(vals[i]) >= 0)
                            {
                                retVal = true;
                                break;
                            }
                        }
                        break;
                    }
                // Runs the same search as cond_in and then inverts the result, so a cell
                // containing none of the alternatives gives true.
                case filterConditionString.cond_notin:
					{
                        for (int i = 0; i < vals.Length; i++)
                        {
                            if (valValue.IndexOf(vals[i]) >= 0)
                            {
                                retVal = true;
                                break;
                            }
                        }

                        if (retVal)
                        {
							retVal = false;
                        }
                        else
                        {
                            retVal = true;
						}
                        break;
                    }
                case filterConditionString.cond_start:
                    {
                        for (int i = 0; i < vals.Length; i++)
                        {
							if (valValue.StartsWith(vals[i]))
                            {
                                retVal = true;
                                break;
                            }
                        }
                        break;
                    }
                case filterConditionString.cond_end:
                    {
                        for (int i = 0; i < vals.Length; i++)
                        {
							if (valValue.EndsWith(vals[i]))
							{
                                retVal = true;
                                break;
                            }
                        }
                        break;
                    }
			}
			return retVal;
		}


		/// <summary>
		/// Labels stored in the condition field and matched literally by valueCheck; changing a
		/// text stops saved filters holding the old text from matching any case.
		/// </summary>
		public const string cond_eq = "の場合";
		public const string cond_noteq = "以外の場合";
		public const string cond_in = "が含まれる場合";
		public const string cond_notin = "が含まれない場合";
		public const string cond_start = "で始まる場合";
		public const string cond_end = "で終わる場合";

		public static string [] condList =
        {
			cond_eq , 
			cond_noteq , 
           	cond_in ,
			cond_notin ,
			cond_start ,
			cond_end
        };
    }

	/// <summary>
	/// 選択された回答を返します。
	/// </summary>
	public class filterConditionSelect : filterCondition
	{
		public filterConditionSelect ( DataTable p_dtColumnDef ):base(p_dtColumnDef){}

		public override string getValueString()
		{
			return getValueString ( filterValue );
        }

		public override string getConditonString()
		{
			return condition;
        }

        public override filterCondition Clone()
        {
			filterConditionSelect ret = new filterConditionSelect ( this.dtColumnDef );
            ret.setRowData ( getRowData() );
            return ret;
        }

        public override bool validate(out string msg)
        {
            msg = null;
            if (columnID == null || columnID.Length == 0)
            {
				msg = "columnID が指定されていません。";
				return false;
            }
			//CSV形式でも大丈夫なはず。
            if (filterValue == null || filterValue.Length < 1)
            {
				msg = "値文字列が設定されていません。";
				return false;
			}
			if ( condition == null || condition.Length == 0 )
			{
				msg = "条件が設定されていません。";
				return false;
			}
			return true;
        }

		/// <summary>
		/// Returns the SelList field, unsplit, from the first definition row whose ID text equals
		/// columnID, or null if no row matches.
		/// </summary>
		public string getSelectListCsv ()
		{
			foreach (DataRow dr in dtColumnDef.Rows)
			{
				if(columnID == dr["ID"].ToString() )
				{
					return dr["SelList"].ToString();
				}						
			}
			return null;
		}


		public static string getValueString(string value)
		{
			if ( value == null )
			{
				return null;
			}

			string valueString = "";
			string [] vals = MstaCsvUtil.SplitCSVString ( value );
			if ( null != vals )
			{
				for ( int i = 0 ; i < vals.Length ; i ++ )
				{
					if ( i > 0 )
					{
						valueString += "か";
					}
					valueString += "\"" + vals[i] + "\"";
				}
			}
			return valueString;
		}

		/// <summary>
		/// Uses the same equality logic as filterConditionString for its two labels; any other
		/// label yields false.
		/// </summary>
		public override bool valueCheck(object value)
		{
            //nullable
            string valValue;
            if (value == System.DBNull.Value)
            {
                valValue = "";
            }
            else
            {
                valValue = value.ToString();
            }

			string [] vals = MstaCsvUtil.SplitCSVString ( filterValue );

			bool retVal = false;
			switch ( condition )
			{
                case filterConditionSelect.cond_eq:
				{
					for ( int i = 0 ; i < vals.Length ; i++ )
					{
						if ( valValue == vals[i] )
						{
							retVal = true;
							break;
						}
					}
					break;
				}
                case filterConditionSelect.cond_noteq:
				{
					for ( int i = 0 ; i < vals.Length ; i++ )
					{
						if ( valValue == vals[i] )
						{
							retVal = true;
							break;
						}
					}

					if ( retVal )
					{
						retVal = false;
					}
					else
					{
						retVal = true;
					}
                    break;
                }
			}
			return retVal;
		}


		/// <summary>
		/// These texts equal the matching filterConditionString labels, so the label alone does not
		/// identify the class.
		/// </summary>
		public const string cond_eq = "の場合";
		public const string cond_noteq = "以外の場合";

		public static string [] condList =
        {
			cond_eq , 
			cond_noteq 
        };
    }

	/// <summary>
	/// 日付を返します。
	/// </summary>
	public class filterConditionDate : filterCondition
	{
		public filterConditionDate ( DataTable p_dtColumnDef ):base(p_dtColumnDef){}

		/// <summary>
		/// filterValue is a whole-day offset from today: 0 gives the base label, -3 a text for 3
		/// days before and 5 one for 5 days after. A value that is not an int returns an error
		/// marker instead of throwing.
		/// </summary>
		public override string getValueString()
        {
			int ti;
			if ( ! int.TryParse ( filterValue , out ti ) )
			{
				return "error!!";
			}


			if ( ti == 0 )
			{
				return "処理日";
			}
			else if ( ti < 0 )
			{
                return "処理日の" + (ti * -1).ToString() + "日前";
			}
            else
            {
                return "処理日の" + ti.ToString() + "日後";
			}
            
        }

		public override string getConditonString()
		{
			return condition;
        }

        public override filterCondition Clone()
        {
			filterConditionDate ret = new filterConditionDate ( this.dtColumnDef );
            ret.setRowData ( getRowData() );
            return ret;
        }

        /// <summary>
        /// The value must also parse as an int, because valueCheck calls int.Parse on it without a
        /// guard.
        /// </summary>
        public override bool validate(out string msg)
        {
            msg = null;

			if ( columnID == null || columnID.Length < 1 )
			{
				msg = "columnID が指定されていません。";
				return false;
			}
			//CSV形式でも大丈夫なはず。
			if ( filterValue == null || filterValue.Length < 1 )
			{
				msg = "値日数が設定されていません。";
				return false;
			}
			int ti;
            if (int.TryParse(filterValue, out ti) == false)
            {
				msg = "値日数が不正です。";
				return false;
			}

			if ( condition == null || condition.Length == 0 )
			{
				msg = "条件が設定されていません。";
				return false;
			}

            return true;
        }


        /// <summary>
        /// A DBNull, null or non-DateTime value fails every condition, including cond_noteq.
        /// </summary>
        public override bool valueCheck(object value)
        {
            if (value == System.DBNull.Value)
            {
                return false;
            }

            if (value == null)
            {
                return false;
            }

            if (value is DateTime == false)
            {
                return false;
            }

            DateTime dt = (DateTime)value;
            // Both sides are cut to midnight, so only calendar days count. With filterValue -3 on
            // the 10th, chkDate is the 7th: cond_before accepts any time on the 7th or earlier,
            // and cond_eq accepts only the 7th.
            DateTime dtt = new DateTime(dt.Year, dt.Month, dt.Day);

            DateTime chkDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);

            int chkVal = int.Parse(filterValue);
            if (chkVal != 0)
            {
                chkDate = chkDate.AddDays(chkVal);
            }

            bool retBool = false;
            switch (condition)
            {
				case filterConditionDate.cond_before:
                    {
                        if ( dtt <= chkDate )
                        {
                            retBool = true;
                        }
                        break;
                    }
                case filterConditionDate.cond_after:
                    {
						if ( dtt >= chkDate )
						{
							retBool = true;
						}
						break;
                    }
                case filterConditionDate.cond_eq:
                    {
						if ( dtt == chkDate )
						{
							retBool = true;
						}
						break;
                    }
                case filterConditionDate.cond_noteq:
                    {
						if ( dtt != chkDate )
						{
							retBool = true;
						}
						break;
					}
			}
			return retBool;
		}


		public const string cond_before = "以前の場合";
		public const string cond_after = "以後の場合";
		public const string cond_eq = "等しい場合";
		public const string cond_noteq = "等しくない場合";

		public static string [] condList =
        {
			cond_before , 
			cond_after , 
			cond_eq , 
			cond_noteq 
        };
    }

	/// <summary>
	/// 日付を返します。
	/// </summary>
	public class filterConditionDateTime : filterCondition
	{
		public filterConditionDateTime ( DataTable p_dtColumnDef ):base(p_dtColumnDef){}

		/// <summary>
		/// Appends the day part and then the hour part, leaving out any part that is zero. The
		/// value 1,-2 reads as one day after and then two hours before; 0,0 leaves just the base
		/// label.
		/// </summary>
		public override string getValueString()
        {
			string retString = "処理日時";

			int fromDt = getValueDays();
			int fromHr = getValueHour();
			if ( fromDt > 0 )
			{
                retString += "の" + fromDt.ToString() + "日後";
			}
			else if ( fromDt < 0 )
			{
                retString += "の" + (fromDt * -1).ToString() + "日前";
			}
			if ( fromHr > 0 )
			{
                retString += "の" + fromHr.ToString() + "時間後";
			}
			else if ( fromHr < 0 )
			{
                retString += "の" + (fromHr * -1).ToString() + "時間前";
			}

			return retString;
        }

		public override string getConditonString()
		{
			return condition;
        }

        public override filterCondition Clone()
        {
			filterConditionDateTime ret = new filterConditionDateTime ( this.dtColumnDef );
            ret.setRowData ( getRowData() );
            return ret;
        }

        /// <summary>
        /// On success, filterValue is rewritten from the parsed numbers through CreateCSVString, so
        /// validating can change the stored text: +1,02 is stored again as the CSV of 1 and 2.
        /// </summary>
        public override bool validate(out string msg)
        {
            msg = null;
			if ( columnID == null || columnID.Length < 1 )
			{
				msg = "columnID が指定されていません。";
				return false;
			}
			//csv形式でも通るはず。
            if (filterValue == null || filterValue.Length < 1)
            {
				msg = "値設定されていません。";
				return false;
			}
			if ( ! filterValue_to_value() )
			{
				msg = "値が不正です。";
				return false;
			}
			value_to_filterValue();

			if ( condition == null || condition.Length == 0 )
			{
				msg = "条件が設定されていません。";
				return false;
			}
            return true;
        }

		/// <summary>
		/// These mirror filterValue: each getter and setter below reparses filterValue first, and
		/// the setters write the pair back.
		/// </summary>
		int days;
		int hour;
		/// <summary>
		/// The cached days and hour are updated only when there are exactly two fields and both
		/// parse, and then true is returned. Otherwise the previous values, 0 at first, stay in effect.
		/// </summary>
		private bool filterValue_to_value()
		{
			string [] vals = MstaCsvUtil.SplitCSVString ( filterValue );
			if ( vals.Length == 2 )
			{
				try
				{
					days = int.Parse ( vals [0] );
					hour = int.Parse ( vals [1] );
					return true;
				}
				catch ( Exception )
				{
				}
			}
			return false;
		}
		private void value_to_filterValue ()
		{
			string [] alist = new string [2];
			alist [0] = days.ToString ();
			alist [1] = hour.ToString ();
			string chkString = MstaCsvUtil.CreateCSVString ( alist );
			filterValue = chkString;
		}

		public int getValueDays()
		{
			filterValue_to_value();
			return days;
		}
		public int getValueHour()
		{
			filterValue_to_value();
			return hour;
		}

		/// <summary>
		/// Reparses first, so the hour from the current filterValue is kept while only the day
		/// changes; if filterValue does not parse, the earlier cached hour is written back instead.
		/// </summary>
		public void setValueDays ( int value )
		{
			filterValue_to_value();
			days = value;
			value_to_filterValue();
		}

		public void setValueHour ( int value )
		{
			filterValue_to_value();
			hour = value;
			value_to_filterValue();
		}

        public override bool valueCheck(object value)
        {
            if (value == System.DBNull.Value)
            {
                return false;
            }

            if (value == null)
            {
                return false;
            }

            if (value is DateTime == false)
            {
                return false;
            }

            DateTime chkedVal = (DateTime)value;

            // Unlike filterConditionDate, the reference keeps the time of day: at 10:25 with
            // filterValue 0,1 it is 11:25 today. cond_before and cond_after compare to the tick,
            // with the boundary included.
            DateTime chkDate = DateTime.Now;

            int dys = getValueDays();
            if (dys != 0)
            {
                chkDate = chkDate.AddDays(dys);
            }
            int hrs = getValueHour();
            if (hrs != 0)
            {
                chkDate = chkDate.AddHours(hrs);
            }

            bool retBool = false;
            switch (condition)
            {
				case filterConditionDateTime.cond_before:
                    {
                        if ( chkedVal <= chkDate )
                        {
                            retBool = true;
                        }
                        break;
                    }
                case filterConditionDateTime.cond_after:
                    {
						if ( chkedVal >= chkDate )
						{
							retBool = true;
						}
						break;
                    }
                case filterConditionDateTime.cond_eq:
                    {
						// Equality is tested per hour: with a reference of 11:25, any value from
						// 11:00 to 11:59 on the same day counts as equal.
						chkDate = truncHour(chkDate);
						chkedVal = truncHour(chkedVal);
						if ( chkedVal == chkDate )
						{
							retBool = true;
						}
						break;
                    }
                case filterConditionDateTime.cond_noteq:
                    {
						chkDate = truncHour(chkDate);
						chkedVal = truncHour(chkedVal);
						if ( chkedVal != chkDate )
						{
							retBool = true;
						}
						break;
					}
			}
			return retBool;
		}

		DateTime truncHour(DateTime dt )
		{
			return new DateTime ( dt.Year , dt.Month ,  dt.Day , dt.Hour , 0, 0 );
		}

		public const string cond_before = "以前の場合";
		public const string cond_after = "以後の場合";
		public const string cond_eq = "等しい場合";
		public const string cond_noteq = "等しくない場合";

		public static string [] condList =
        {
			cond_before , 
			cond_after , 
			cond_eq , 
			cond_noteq 
        };
    }
}
