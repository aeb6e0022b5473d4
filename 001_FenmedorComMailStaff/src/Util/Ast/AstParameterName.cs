using System;

namespace Fenmedor.Com.MailStaff.Util.Ast
{
	/// <summary>
	/// ヘッダフィールドに付く”; charset=”や”; boundary=”などのパラメータ
	/// </summary>
	public class AstParameterName
	{
	    /// <summary> 文字コード </summary>
		public const String charset = "charset";
		/// <summary> マルチパートに使われるバウンダリ </summary>
		public const String boundary = "boundary";
		/// <summary> 添付ファイル名 </summary>
		public const String filename = "filename";

		/// <summary>
		/// Holds only constants; the constructor does nothing. The values are written without "="
		/// or the surrounding "; ", so a caller matches them against the parameter name alone.
		/// </summary>
		public AstParameterName()
		{
		}
	}
}
