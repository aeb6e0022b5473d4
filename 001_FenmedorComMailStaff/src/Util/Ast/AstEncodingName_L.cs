/*
 * Holds four charset names as lowercase string constants; instances carry no state, so the
 * constants are read through the class name.
 */
using System;

namespace Fenmedor.Com.MailStaff.Util.Ast
{
	/// <summary>
	/// エンコーディング名（"_L"は小文字を意味します）
	/// </summary>
	public class AstEncodingName_L
	{
		public const String us_ascii = "us-ascii";
		public const String iso_8859_1 = "iso-8859-1";
		public const String iso_2022_jp = "iso-2022-jp";
		public const String shift_jis = "shift_jis";

		public AstEncodingName_L()
		{
		}
	}
}
