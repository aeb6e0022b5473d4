/*
 * Parses doubles and applies arithmetic terms. calcParse takes comma-separated terms, each +, -, *
 * or / followed by a number, and applies them left to right with no precedence: "+10,*2" on 5
 * gives 30. Spaces, including full-width ones, are stripped first, and an empty expression returns
 * the input.
 */
using System;

namespace Fenmedor.Com.MailStaff.Util
{
	/// <summary>
	/// MstaDouble の概要の説明です。
	/// </summary>
	public class MstaDouble
	{
		public static String valueExample = "例：「12.5」「-134.45」など";

		public static bool TryParse( String str )
		{
			double i = 0;
			if( ! Double.TryParse( str , out i ) )
			{
				return false;
			}
			return true;
		}

		public static bool TryParse( String str , out Double dt )
		{
			return Double.TryParse( str , out dt );
		}

		public static bool calcParse( String calcStr , Double inValue , out Double outValue )
		{
			outValue = inValue;

			String val = calcStr.Replace( " " , "" );
			val = val.Replace( "　" , "" );

			String[] vals = val.Split( ',' );

			if( val.Length == 0 ) return true; //変換しない場合は true

			foreach( String v in vals )
			{
				// A term needs at least an operator and one digit; "+" alone fails.
				if( v.Length < 2 ) return false;

				char mark = '#';
				String markVal = "";
				double i = 0;
				// A term must begin with an operator, so a bare number such as "5" fails. A sign
				// inside the number still parses: "+-3" adds -3.
				if( v[0] == '+' || v[0] == '-' || v[0] == '*' || v[0] == '/' )
				{
					mark = v[0];
					markVal = v.Substring( 1 );
					if( ! Double.TryParse( markVal , out i ) ) return false;
					// Zero fails for every operator, so "/0" never runs and "+0" is refused too.
					if( i == 0 ) return false;
				}
				else
				{
					return false;
				}
				switch( mark )
				{
					case '+':
						outValue += i;
						break;

					case '-':
						outValue -= i;
						break;

					case '*':
						outValue *= i;
						break;

					case '/':
						outValue /= i;
						break;

					default:
						return false;
				}
			}
			return true;
		}
	}
}
