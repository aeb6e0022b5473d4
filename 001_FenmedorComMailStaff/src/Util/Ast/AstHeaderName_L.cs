using System;

namespace Fenmedor.Com.MailStaff.Util.Ast
{
	/// <summary>
	/// ヘッダフィールド名("_L"は小文字を意味します)
	/// </summary>
	public class AstHeaderName_L
	{
	    /// <summary> 送信者の情報 </summary>
		public const String from = "from";
		/// <summary> 送信者の実際の所属 </summary>
		public const String sender = "sender";
		/// <summary> 返信先情報 </summary>
		public const String reply_to = "reply-to";
		/// <summary> 受信者情報 </summary>
		public const String to = "to";
		/// <summary> 同報受信者情報 </summary>
		public const String cc = "cc";
		/// <summary> 秘密同報受信者情報 </summary>
		public const String bcc = "bcc";
		/// <summary> 件名情報 </summary>
		public const String subject = "subject";
		/// <summary> 送信日付情報 </summary>
		public const String date = "date";
		/// <summary> メール作成日時と作成サーバ・作成ユーザ情報 </summary>
		public const String message_id = "message-id";
		/// <summary> 返信しているメールのID情報 </summary>
		public const String in_reply_to = "in-reply-to";
		/// <summary> 関連メッセージのID情報 </summary>
		public const String references = "references";
        /// <summary> メール配送を行った際のFROM情報 </summary>
		public const String return_path = "return-path";
        /// <summary> メール中継サーバ情報 </summary>
        public const String received = "received";
		/// <summary> MIMEのバージョン情報 </summary>
		public const String mime_version = "mime-version";
		/// <summary> Body（本文）に含まれるファイルの種類や文字コード情報 </summary>
		public const String content_type = "content-type";
        /// <summary> QPやBase64といったBody（本文）エンコード情報 </summary>
		public const String content_transfer_encoding = "content-transfer-encoding";
        /// <summary> インライン表示か、添付ファイルかの情報及び、添付ファイルの名前 </summary>
		public const String content_disposition = "content-disposition";

		/// <summary>
		/// Holds only constants; the public constructor does nothing. All values are lower case, so
		/// a parsed header name must be lower-cased before it is compared with them.
		/// </summary>
		public AstHeaderName_L()
		{
		}
	}
}
