/*
 * Brings a form back into view: a minimized form is first restored to normal size, then the form
 * is activated.
 */
using System.Windows.Forms;

namespace Fenmedor.Com.MailStaff.Util.Ast
{
	/// <summary>
	/// フォームの表示状態を管理するクラスです。
	/// </summary>
	public class AstFormManager
	{
		/// <summary>
		/// 最小化されているフォームを元のサイズに戻し、アクティブにします。
		/// </summary>
		public static void ActivateAndSetState(Form form)
		{
			if(form.WindowState == FormWindowState.Minimized)
			{
				form.WindowState = FormWindowState.Normal;
			}
			form.Activate();
		}
	}
}
