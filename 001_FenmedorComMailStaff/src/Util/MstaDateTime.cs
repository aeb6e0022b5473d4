/*
 * Parses and adjusts date-time values. calcParse applies a comma-separated list of terms from left
 * to right to a running value that starts as the input. Each term is a unit letter (y, M, d, h, m,
 * s) followed by +n or -n to shift that unit, or by a bare number that sets it. The first bad term
 * makes the call return false, but outValue keeps whatever partial result it had reached.
 */
using System;

namespace Fenmedor.Com.MailStaff.Util
{
	/// <summary>
	/// MstaDateTime の概要の説明です。
	/// </summary>
	public class MstaDateTime
	{
		/// <summary>
		/// Fixed lower bound, exposed read-only through MinValue.
		/// </summary>
		private static DateTime minvalue = new DateTime( 2000 , 1 , 1 );

		public static DateTime MinValue
		{
			get
			{
				return minvalue ;
			}
		}

		public static String valueExample = "例：「2001/2/10 15:01:25」「2001年2月10日 15:00」 「2001/2」 「2/10」 など";

		public static bool TryParse( String str )
		{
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
			return MstaDateTime.calcParse( calcStr , inValue , out outValue , true );
		}
		public static bool calcParse( String calcStr , DateTime inValue , out DateTime outValue , bool isDateTime)
		{
			outValue = inValue;

			// Both ASCII and full-width spaces are removed, so "d + 1 , M-2" becomes "d+1,M-2".
			String val = calcStr.Replace( " " , "" );
			val = val.Replace( "　" , "" );

			String[] vals = val.Split( ',' );

			// Checked after Split, so an empty or all-space expression succeeds and returns the
			// input unchanged.
			if( val.Length == 0 ) return true; //変換しない場合は true

			foreach( String v in vals )
			{
				//数式の長さが足りない場合はエラー
				if( v.Length < 2 ) return false;

				char c = v[0];
				char mark = '#';
				String markVal = "";
				int i = 0;
				// A sign at index 1 makes the term relative, otherwise it sets the field directly.
				// If the number fails to parse, i becomes -1 and the range checks below reject it;
				// "LAST" is tested as text.
				if( v[1] == '+' || v[1] == '-' )
				{
					mark = v[1];
					markVal = v.Substring( 2 );
					if( ! Int32.TryParse( markVal , out i ) )
					{
						i = -1;
					}
				}
				else
				{
					markVal = v.Substring( 1 );
					if( ! Int32.TryParse( markVal , out i ) )
					{
						i = -1;
					}
				}
				switch( c )
				{
					case 'd':
						// "dLAST" moves to the last day of the current month and keeps the time:
						// day 10 of a 30-day month becomes day 30.
						if( mark == '#' && markVal == "LAST" )
						{
							int day = DateTime.DaysInMonth( outValue.Year , outValue.Month );
							DateTime dt1 = new DateTime( outValue.Year , outValue.Month , day , outValue.Hour , outValue.Minute , outValue.Second );
							outValue = dt1;
						}
						else if( mark == '#')
						{
							// A set day is capped at 28, a day every month has; dLAST reaches the
							// month end.
							if( i < 1 || i > 28 ) return false;
							DateTime dt = new DateTime( outValue.Year , outValue.Month , i , outValue.Hour , outValue.Minute , outValue.Second );
							outValue = dt;
						}
						else
						{
							// A relative day needs a positive amount, so "d+0" fails while "M+0"
							// is accepted below.
							if( i <= 0 ) return false;
							if( mark == '+' )
							{
								outValue = outValue.AddDays( i );
							}
							else if( mark == '-' )
							{
								outValue = outValue.AddDays( i * -1 );
							}
							else return false;
						}
						break;
					case 'M':
						if( mark == '#' )
						{
							if( i < 1 || i > 12 ) return false;
							// Setting a month the current day doesn't exist in returns false
							// instead of throwing: day 31 with "M2" fails.
							if( outValue.Day > DateTime.DaysInMonth( outValue.Year , i ) ) return false;
							DateTime dt = new DateTime( outValue.Year , i , outValue.Day , outValue.Hour , outValue.Minute , outValue.Second );
							outValue = dt;
						}
						else
						{
							if( i < 0 ) return false;
							if( mark == '+' )
							{
								// AddMonths clamps to the month end, so day 31 plus one month
								// lands on day 30 in a 30-day month.
								outValue = outValue.AddMonths( i );
							}
							else if( mark == '-' )
							{
								outValue = outValue.AddMonths( i * -1 );
							}
							else return false;
						}
						break;
					case 'y':
						if( mark == '#' )
						{
							if( i >= 1000 && i <= 9999 )
							{
								// Moving day 29 of month 2 to a year where that month has 28 days
								// returns false.
								if( outValue.Day > DateTime.DaysInMonth( i , outValue.Month ) ) return false;
								DateTime dt = new DateTime( i , outValue.Month , outValue.Day , outValue.Hour , outValue.Minute , outValue.Second );
								outValue = dt;
							}
						}
						else
						{
							if( i < 0 ) return false;
							if( mark == '+' )
							{
								outValue = outValue.AddYears( i );
							}
							else if( mark == '-' )
							{
								outValue = outValue.AddYears( i * -1 );
							}
							else return false;
						}
						break;

					case 'h':
						// Time units are refused when isDateTime is false, as when called through
						// MstaDate.calcParse.
						if( ! isDateTime ) return false;

						if( mark == '#' )
						{
							// Set values must fit the field: hours 0–23 here, minutes and seconds
							// 0–59 below.
							if( i < 0 || i > 23 ) return false;
							DateTime dt = new DateTime( outValue.Year , outValue.Month , outValue.Day , i , outValue.Minute , outValue.Second );
							outValue = dt;
						}
						else
						{
							if( i < 0 ) return false;
							if( mark == '+' )
							{
								outValue = outValue.AddHours( i );
							}
							else if( mark == '-' )
							{
								outValue = outValue.AddHours( i * -1 );
							}
							else return false;
						}
						break;

					case 'm':
						if( ! isDateTime ) return false;

						if( mark == '#' )
						{
							if( i < 0 || i > 59 ) return false;
							DateTime dt = new DateTime( outValue.Year , outValue.Month , outValue.Day , outValue.Hour , i , outValue.Second );
							outValue = dt;
						}
						else
						{
							if( i < 0 ) return false;
							if( mark == '+' )
							{
								outValue = outValue.AddMinutes( i );
							}
							else if( mark == '-' )
							{
								outValue = outValue.AddMinutes( i * -1 );
							}
							else return false;
						}
						break;
					case 's':
						if( ! isDateTime ) return false;

						if( mark == '#' )
						{
							if( i < 0 || i > 59 ) return false;
							DateTime dt = new DateTime( outValue.Year , outValue.Month , outValue.Day , outValue.Hour , outValue.Minute , i );
							outValue = dt;
						}
						else
						{
							if( i < 0 ) return false;
							if( mark == '+' )
							{
								outValue = outValue.AddSeconds( i );
							}
							else if( mark == '-' )
							{
								outValue = outValue.AddSeconds( i * -1 );
							}
							else return false;
						}
						break;
					default:
						return false;
				}
			}
			return true;
		}
	}
}
