/*
 * Decodes quoted-printable text to raw bytes. Soft line breaks are removed first; then "="
 * followed by two hex digits becomes one byte, and any other character is written as its low byte.
 */
using System;
using System.IO;

namespace Fenmedor.Com.MailStaff.Util.Ast
{
	/// <summary>
	/// Quoted-Printable 形式のデコードを行うクラスです。
	/// </summary>
	public class AstQuotedPrintable
	{
		/// <summary>
		/// Quoted-Printable のテキストをバイト配列にデコードします。
		/// ソフト改行(行末の "=")は取り除き、"=XX" は16進の値のバイトにします。
		/// </summary>
		public byte[] DecodeToBytes(string srcText)
		{
			MemoryStream ms = new MemoryStream();
			string s = srcText.Replace("=\r\n" , "").Replace("=\n" , "");

			for(int i = 0 ; i < s.Length ; i++)
			{
				int hi , lo;
				// "=" needs two valid hex characters after it, e.g. "=3D" gives 0x3D; "=G1" or a
				// trailing "=4" is copied literally.
				if(s[i] == '=' && i + 2 < s.Length && (hi = HexValue(s[i + 1])) >= 0 && (lo = HexValue(s[i + 2])) >= 0)
				{
					ms.WriteByte((byte)(hi * 16 + lo));
					i += 2;
				}
				else
				{
					ms.WriteByte((byte)s[i]);
				}
			}
			return ms.ToArray();
		}

		private static int HexValue(char c)
		{
			if(c >= '0' && c <= '9') return c - '0';
			if(c >= 'A' && c <= 'F') return c - 'A' + 10;
			if(c >= 'a' && c <= 'f') return c - 'a' + 10;
			return -1;
		}
	}
}
