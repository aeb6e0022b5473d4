/*
 * Holds the five Content-Transfer-Encoding values as lowercase string constants; instances carry
 * no state, so they are read through the class name.
 */
using System;

namespace Fenmedor.Com.MailStaff.Util.Ast
{
	/// <summary>
	/// Content-Transfer-Encodingの値（"_L"は小文字を意味します）
	/// </summary>
	/// <remarks>指定しない場合は7bitと解釈する</remarks>
	public class AstTransferEncodingName_L
	{
		public const String _7bit = "7bit";
		public const String _8bit = "8bit";
		public const String binary = "binary";
		public const String quoted_printable = "quoted-printable";
		public const String base64 = "base64";

		public AstTransferEncodingName_L()
		{
		}
	}
}
