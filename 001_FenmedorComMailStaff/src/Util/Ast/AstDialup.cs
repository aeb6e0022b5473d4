namespace Fenmedor.Com.MailStaff.Util.Ast
{
	/// <summary>
	/// ダイアルアップ接続。接続はLANで行うため、保持するだけで何もしません。
	/// </summary>
	public class AstDialup
	{
	}
}
