namespace Fenmedor.Com.MailStaff.Util.Ast
{
	/// <summary>
	/// Content-Transfer-Encoding の種類
	/// </summary>
	public enum AstTransferEncodingType
	{
		_7bit,
		_8bit,
		binary,
		quoted_printable,
		base64
	}
}
