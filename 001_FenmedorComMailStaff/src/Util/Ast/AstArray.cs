using System;

namespace Fenmedor.Com.MailStaff.Util.Ast
{
	/// <summary>
	/// 配列操作のツールクラスです。
	/// </summary>
	public class AstArray
	{
		/// <summary>
		/// 配列の長さを変更した新しい配列を返します。元の要素は先頭から引き継ぎます。
		/// 元の配列が null の場合は空の配列から作成します。
		/// </summary>
		public static string[] ConvertArrayLength(string[] src , int length)
		{
			string[] ret = new string[length];
			if(src != null)
			{
				Array.Copy(src , ret , Math.Min(src.Length , length));
			}
			return ret;
		}
	}
}
