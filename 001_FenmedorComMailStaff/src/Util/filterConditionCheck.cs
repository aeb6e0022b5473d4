/*
 * A filter condition on a true/false column: filterValue is read with MstaBoolean, and condition
 * chooses whether a row's cell must equal it or differ from it.
 */
using System;
using System.Data;

namespace Fenmedor.Com.MailStaff.Util
{
	/// <summary>
	/// チェック(真偽値)の比較を返します。
	/// </summary>
	public class filterConditionCheck : filterCondition
	{
		public filterConditionCheck ( DataTable p_dtColumnDef ):base(p_dtColumnDef){}

		/// <summary>
		/// filterValue holds "True" or "False" (or any word MstaBoolean reads).
		/// </summary>
		public override string getValueString()
		{
			bool b;
			if ( ! MstaBoolean.TryParse ( filterValue , out b ) )
			{
				return "error!!";
			}
			return b ? "チェック有り" : "チェック無し";
		}

		public override string getConditonString()
		{
			return condition;
		}

		public override filterCondition Clone()
		{
			filterConditionCheck ret = new filterConditionCheck ( this.dtColumnDef );
			// The copy shares the column definition table and takes its settings through the row
			// data.
			ret.setRowData ( getRowData() );
			return ret;
		}

		public override bool validate(out string msg)
		{
			msg = null;
			if ( columnID == null || columnID.Length < 1 )
			{
				msg = "columnID が指定されていません。";
				return false;
			}
			// The checks run in the order column, value, condition, and only the first failure is
			// reported.
			if ( ! MstaBoolean.TryParse ( filterValue ) )
			{
				msg = "値が設定されていません。";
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
		/// A DBNull cell counts as unchecked, as new rows of the table default to false.
		/// </summary>
		public override bool valueCheck(object value)
		{
			// A null cell counts as false as well.
			bool val = false;
			if ( value != null && value != System.DBNull.Value )
			{
				MstaBoolean.TryParse ( value.ToString() , out val );
			}
			bool chk;
			if ( ! MstaBoolean.TryParse ( filterValue , out chk ) )
			{
				// An unreadable filterValue never matches, whatever the condition.
				return false;
			}

			switch ( condition )
			{
				case cond_eq:
					return val == chk;
				case cond_noteq:
					return val != chk;
			}
			// A condition outside condList never matches.
			return false;
		}

		public const string cond_eq = "の場合";
		public const string cond_noteq = "以外の場合";

		public static string [] condList =
		{
			cond_eq ,
			cond_noteq
		};
	}
}
