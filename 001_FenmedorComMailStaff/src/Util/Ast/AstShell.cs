using System.Drawing;

namespace Fenmedor.Com.MailStaff.Util.Ast
{
	/// <summary>
	/// シェル（ファイルの関連付け）を利用するクラスです。
	/// </summary>
	public class AstShell
	{
		/// <summary>
		/// ファイルに関連付けられたアイコンを返します。
		/// </summary>
		public static Icon GetIcon(string path)
		{
			return Icon.ExtractAssociatedIcon(path);
		}
	}
}
