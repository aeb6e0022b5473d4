/*
 * Date-only counterpart of MstaDateTime. Parsing goes straight to DateTime.TryParse, and calcParse
 * delegates with isDateTime false, so h, m and s terms fail and only y, M and d adjustments apply.
 */
using System;

namespace Fenmedor.Com.MailStaff.Util
{
	/// <summary>
	/// MstaDate の概要の説明です。
	/// </summary>
	public class MstaDate
	{
		public static String valueExample = "例：「2001/2/10」「2001年2月10日」 「2001/2」 「2/10」 など";

		public static bool TryParse( String str )
		{
			// Only success matters here; the parsed value is thrown away.
			DateTime dt = new DateTime();
			if( ! DateTime.TryParse( str , out dt ) )
			{
				return false;
			}
			return true;
		}

		public static bool TryParse( String str , out DateTime dt )
		{
			return DateTime.TryParse( str , out dt );
 		}

		public static bool calcParse( String calcStr , DateTime inValue , out DateTime outValue )
		{
			return MstaDateTime.calcParse( calcStr , inValue , out outValue , false );
		}
	}
}
