/*
 * A filter condition on a numeric column: the cell and filterValue are both read as doubles and
 * compared by the chosen condition.
 */
using System;
using System.Data;

namespace Fenmedor.Com.MailStaff.Util
{
	/// <summary>
	/// 数値(整数・実数)の比較を返します。
	/// </summary>
	public class filterConditionNumber : filterCondition
	{
		public filterConditionNumber ( DataTable p_dtColumnDef ):base(p_dtColumnDef){}

		public override string getValueString()
		{
			return filterValue;
		}

		public override string getConditonString()
		{
			return condition;
		}

		public override filterCondition Clone()
		{
			filterConditionNumber ret = new filterConditionNumber ( this.dtColumnDef );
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
			double td;
			// double.TryParse uses the current culture, so the decimal mark follows the system
			// settings.
			if ( filterValue == null || ! double.TryParse ( filterValue , out td ) )
			{
				msg = "値が数値ではありません。";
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
		/// DBNull, null and values that are not numbers never match.
		/// </summary>
		public override bool valueCheck(object value)
		{
			if ( value == null || value == System.DBNull.Value )
			{
				return false;
			}
			double val, chk;
			// The cell is read through its ToString text, so integer and decimal cells are handled
			// alike.
			if ( ! double.TryParse ( value.ToString() , out val ) || ! double.TryParse ( filterValue , out chk ) )
			{
				return false;
			}

			switch ( condition )
			{
				// Both bounds are inclusive: with filterValue "10", a cell of 10 matches cond_more
				// and cond_less alike.
				case cond_more:
					return val >= chk;
				case cond_less:
					return val <= chk;
				case cond_eq:
					// Exact double comparison, with no tolerance.
					return val == chk;
				case cond_noteq:
					return val != chk;
			}
			// A condition outside condList never matches.
			return false;
		}

		public const string cond_more = "以上の場合";
		public const string cond_less = "以下の場合";
		public const string cond_eq = "等しい場合";
		public const string cond_noteq = "等しくない場合";

		public static string [] condList =
		{
			cond_more ,
			cond_less ,
			cond_eq ,
			cond_noteq
		};
	}
}
