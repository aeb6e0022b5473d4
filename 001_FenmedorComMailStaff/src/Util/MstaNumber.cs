/*
 * Integer counterpart of MstaDouble. calcParse applies comma-separated +, -, * or / terms left to
 * right to the input. Each term needs a non-zero integer, and spaces, including full-width ones,
 * are stripped first.
 */
using System;

namespace Fenmedor.Com.MailStaff.Util
{
	/// <summary>
	/// MstaNumber の概要の説明です。
	/// </summary>
	public class MstaNumber
	{
		public static String valueExample = "例：「12」「-1345」 「123,456」 「\\123.456」 など";

		public static bool TryParse( String str )
		{
			Int32 i = 0;
			if( ! Int32.TryParse( str , out i ) )
			{
				return false;
			}
			return true;
		}

		public static bool TryParse( String str , out Int32 dt )
		{
			return Int32.TryParse( str , out dt );
		}

		public static bool calcParse( String calcStr , Int32 inValue , out Int32 outValue )
		{
			outValue = inValue;

			String val = calcStr.Replace( " " , "" );
			val = val.Replace( "　" , "" );

			String[] vals = val.Split( ',' );

			if( val.Length == 0 ) return true; //変換しない場合は true

			foreach( String v in vals )
			{
				// Anything shorter than an operator plus a digit, such as "*", fails the whole
				// expression.
				if( v.Length < 2 ) return false;

				char mark = '#';
				String markVal = "";
				int i = 0;
				// A term without a leading operator fails; a signed operand such as "*-2" parses
				// and negates.
				if( v[0] == '+' || v[0] == '-' || v[0] == '*' || v[0] == '/' )
				{
					mark = v[0];
					markVal = v.Substring( 1 );
					if( ! Int32.TryParse( markVal , out i ) ) return false;
					// Zero is refused for all four operators, which also keeps "/0" from dividing.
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
						// Integer division truncates toward zero: "/3" on 10 gives 3, and on -10
						// gives -3.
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
