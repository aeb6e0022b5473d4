/*
 * Static helpers that parse and build mail header text, address lists and body text, with no
 * shared state beyond constants and one compiled regex. Header text is split into entries with
 * continuation lines attached, then unfolded and split into name and value. Encoded words in
 * values are decoded by buffering the bytes of adjacent same-charset words before converting them.
 * The reverse path cuts non-ASCII text into base64 encoded words that stay within the length
 * limit. Address lists are split outside quotes, angle brackets and comments, and only the display
 * name of a non-ASCII entry is encoded.
 */
using System;
using System.Collections;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace Fenmedor.Com.MailStaff.Util.Ast
{
	/// <summary>
	/// メールメッセージのヘッダや本文を解析・変換するツールクラスです。
	/// </summary>
	public class AstMailMessageAnalyzeTool
	{
		private const string CRLF = "\r\n";

		//エンコードワード(=?文字セット?B または Q?テキスト?=)
		private static readonly Regex EncodedWord = new Regex(@"=\?([^?\s]+)\?([BbQq])\?([^?\s]*)\?=");

		//エンコードワード１つの最大長(RFC 2047)
		private const int EncodedWordMaxLength = 75;

		#region "ヘッダ"

		/// <summary>
		/// ヘッダ部分のテキストをヘッダごとの配列に分けます。
		/// 折り返された継続行(空白で始まる行)は前のヘッダに含めます。
		/// </summary>
		public static string[] ConvertToHeaderArray(string headerText)
		{
			ArrayList list = new ArrayList();
			// Converting CRLF to LF first lets CRLF and LF input split the same way.
			string[] lines = headerText.Replace(CRLF , "\n").Split('\n');

			foreach(string line in lines)
			{
				// Blank lines produce no entry, so trailing empty lines or a header/body separator
				// are ignored.
				if(line.Trim() == "")
				{
					continue;
				}
				// The CRLF is kept when a continuation line is joined, so
				// ConvertToSingleLineHeader can unfold it later; a continuation line with no
				// earlier header becomes its own entry.
				if((line.StartsWith(" ") || line.StartsWith("\t")) && list.Count > 0)
				{
					list[list.Count - 1] = (string)list[list.Count - 1] + CRLF + line;
				}
				else
				{
					list.Add(line);
				}
			}
			return (string[])list.ToArray(typeof(string));
		}

		/// <summary>
		/// 複数行に折り返されたヘッダを１行にします。
		/// </summary>
		public static string ConvertToSingleLineHeader(string header)
		{
			// Only the line break is removed and the leading space or tab stays, e.g. "Subject:
			// a\r\n b" becomes "Subject: a b".
			return Regex.Replace(header , @"\r?\n(?=[ \t])" , "");
		}

		/// <summary>
		/// ヘッダ名を返します。":" がない場合は空文字列を返します。
		/// </summary>
		public static string GetHeaderName(string header)
		{
			// The split is at the first colon only, so "X: a:b" gives the name "X".
			int pos = header.IndexOf(':');
			if(pos < 0)
			{
				return "";
			}
			return header.Substring(0 , pos).Trim();
		}

		/// <summary>
		/// ヘッダ値を１行にし、エンコードワードをデコードして返します。
		/// </summary>
		public static string GetHeaderValue(string header)
		{
			int pos = header.IndexOf(':');
			if(pos < 0)
			{
				return "";
			}
			// The value is unfolded and trimmed before decoding, so encoded words split across
			// lines can be joined.
			return ConvertToDecodedHeader(ConvertToSingleLineHeader(header.Substring(pos + 1)).Trim());
		}

		/// <summary>
		/// ヘッダ値から "; name=value" 形式のパラメータ値を返します。
		/// パラメータ名は大文字小文字を区別しません。ない場合は空文字列を返します。
		/// </summary>
		public static string GetParameterValue(string headerValue , string parameterName)
		{
			if(headerValue == null || headerValue == "")
			{
				return "";
			}
			// The name must be at the start or follow ";". A quoted value is returned without its
			// quotes; otherwise the value runs up to ";" or whitespace. For example, charset on
			// text/plain; charset="utf-8" gives utf-8.
			Match m = Regex.Match(headerValue ,
				@"(?:^|;)\s*" + Regex.Escape(parameterName) + @"\s*=\s*(?:""([^""]*)""|([^;\s]*))" ,
				RegexOptions.IgnoreCase);
			if(!m.Success)
			{
				return "";
			}
			return m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value;
		}

		/// <summary>
		/// Received ヘッダ値から日時部分(最後の ";" 以降)を返します。
		/// </summary>
		public static string GetRfcDateText(string received)
		{
			if(received == null)
			{
				return "";
			}
			// The last semicolon is used because the date follows the final one and earlier
			// clauses may contain semicolons.
			int pos = received.LastIndexOf(';');
			if(pos < 0)
			{
				return "";
			}
			return received.Substring(pos + 1).Trim();
		}

		/// <summary>
		/// エンコードワードを含むヘッダ値をデコードします。
		/// 隣り合うエンコードワード間の空白は取り除き、同じ文字セットのバイト列は続けてデコードします。
		/// </summary>
		public static string ConvertToDecodedHeader(string text)
		{
			if(text == null || text.IndexOf("=?") < 0)
			{
				return text == null ? "" : text;
			}
			// Whitespace between two adjacent encoded words is removed so they become contiguous;
			// the m.Index != pos check below then keeps their bytes in one buffer.
			text = Regex.Replace(text , @"(\?=)\s+(?==\?[^?\s]+\?[BbQq]\?)" , "$1");

			StringBuilder sb = new StringBuilder();
			MemoryStream buf = new MemoryStream();
			Encoding bufEnc = null;
			int pos = 0;

			// Bytes of consecutive words that use one charset are gathered before decoding, so a
			// multibyte character split across two words still decodes correctly.
			foreach(Match m in EncodedWord.Matches(text))
			{
				Encoding enc = null;
				byte[] bytes = null;
				try
				{
					//"iso-2022-jp*ja" のような言語指定は除く
					enc = Encoding.GetEncoding(m.Groups[1].Value.Split('*')[0]);
					bytes = DecodeWordBytes(m.Groups[2].Value , m.Groups[3].Value);
				}
				catch
				{
					bytes = null;
				}

				// The buffer is flushed when literal text separates the words, when this word
				// failed, or when the charset changes.
				if(m.Index != pos || bytes == null || (bufEnc != null && enc.WebName != bufEnc.WebName))
				{
					FlushDecoded(sb , buf , bufEnc);
					bufEnc = null;
				}
				// The literal text between words is appended after the flush so the original order
				// is kept.
				sb.Append(text.Substring(pos , m.Index - pos));

				if(bytes == null)
				{
					sb.Append(m.Value);
				}
				else
				{
					buf.Write(bytes , 0 , bytes.Length);
					bufEnc = enc;
				}
				pos = m.Index + m.Length;
			}
			FlushDecoded(sb , buf , bufEnc);
			sb.Append(text.Substring(pos));

			return sb.ToString();
		}

		private static byte[] DecodeWordBytes(string type , string wordText)
		{
			if(type.ToUpper() == "B")
			{
				return Convert.FromBase64String(wordText);
			}
			// In Q encoding "_" stands for a space, so it is replaced before the quoted-printable
			// decode.
			return new AstQuotedPrintable().DecodeToBytes(wordText.Replace('_' , ' '));
		}

		private static void FlushDecoded(StringBuilder sb , MemoryStream buf , Encoding enc)
		{
			// enc is null only when nothing was buffered; SetLength(0) empties the buffer for the
			// next run.
			if(enc != null && buf.Length > 0)
			{
				sb.Append(enc.GetString(buf.ToArray()));
			}
			buf.SetLength(0);
		}

		/// <summary>
		/// ASCII 以外の文字を含むテキストをエンコードワード(B エンコード)にします。
		/// 長いテキストは複数のエンコードワードに分けて折り返します。
		/// </summary>
		public static string ConvertToEncodedHeader(string text , Encoding enc)
		{
			// Pure ASCII text is returned unchanged and null becomes "".
			if(text == null || IsAscii(text))
			{
				return text == null ? "" : text;
			}

			string prefix = "=?" + enc.WebName + "?B?";
			StringBuilder sb = new StringBuilder();
			int start = 0;

			while(start < text.Length)
			{
				//エンコードワードが最大長に収まる範囲で文字を増やす
				int len = 0;
				string word = null;
				// The chunk grows by one character, or by two for a surrogate pair so the pair is
				// never split, and it is re-encoded each time. The word != null check always
				// accepts the first character, so the loop advances even when one character alone
				// exceeds 75.
				while(start + len < text.Length)
				{
					int next = len + (char.IsHighSurrogate(text[start + len]) ? 2 : 1);
					string w = prefix + Convert.ToBase64String(enc.GetBytes(text.Substring(start , Math.Min(next , text.Length - start)))) + "?=";
					if(word != null && w.Length > EncodedWordMaxLength)
					{
						break;
					}
					word = w;
					len = next;
				}
				if(sb.Length > 0)
				{
					// Each later word goes on a folded continuation line that starts with CRLF and
					// a space.
					sb.Append(CRLF + " ");
				}
				sb.Append(word);
				start += len;
			}
			return sb.ToString();
		}

		#endregion

		#region "アドレス"

		/// <summary>
		/// アドレスのリストを、コメント(名前)付きのアドレスごとの配列に分けます。
		/// 引用符、&lt;&gt;、() の中の "," では分けません。空の場合は null を返します。
		/// </summary>
		public static string[] ConvertToAddressCommentArray(string srcText)
		{
			if(srcText == null || srcText.Trim() == "")
			{
				return null;
			}

			ArrayList list = new ArrayList();
			StringBuilder item = new StringBuilder();
			bool inQuote = false;
			int angle = 0;
			int comment = 0;

			foreach(char c in srcText)
			{
				// Quotes toggle only outside brackets and comments; inside quotes every other
				// character is literal.
				if(c == '"' && angle == 0 && comment == 0)
				{
					inQuote = !inQuote;
				}
				else if(!inQuote)
				{
					// The depth counters never go below zero, so an unmatched ">" or ")" is
					// ignored.
					if(c == '<') angle++;
					else if(c == '>' && angle > 0) angle--;
					else if(c == '(') comment++;
					else if(c == ')' && comment > 0) comment--;
					else if((c == ',' || c == ';') && angle == 0 && comment == 0)
					{
						AddAddressItem(list , item.ToString());
						item.Length = 0;
						continue;
					}
				}
				item.Append(c);
			}
			AddAddressItem(list , item.ToString());

			// null, not an empty array, is returned when every item was blank.
			return list.Count == 0 ? null : (string[])list.ToArray(typeof(string));
		}

		private static void AddAddressItem(ArrayList list , string item)
		{
			// Folded line breaks inside an item become spaces.
			item = item.Replace(CRLF , " ").Trim();
			if(item != "")
			{
				list.Add(item);
			}
		}

		/// <summary>
		/// アドレスのリストの名前部分をエンコードワードにします。
		/// </summary>
		public static string ConvertToEncodedAddressText(string addresses , Encoding enc)
		{
			string[] items = ConvertToAddressCommentArray(addresses);
			if(items == null)
			{
				return "";
			}

			for(int i = 0 ; i < items.Length ; i++)
			{
				string item = items[i];
				if(IsAscii(item))
				{
					continue;
				}
				// The last "<" separates the display name from the address; an entry without one
				// is encoded whole.
				int pos = item.LastIndexOf('<');
				if(pos < 0)
				{
					items[i] = ConvertToEncodedHeader(item , enc);
					continue;
				}
				// Surrounding quotes are stripped before encoding, so "name" <addr> becomes the
				// encoded name + " <addr>".
				string name = item.Substring(0 , pos).Trim().Trim('"');
				items[i] = ConvertToEncodedHeader(name , enc) + " " + item.Substring(pos);
			}
			// Items are rejoined with ", ", so semicolon separators come out as commas.
			return string.Join(", " , items);
		}

		#endregion

		#region "本文"

		/// <summary>
		/// ファイルの内容を、76文字ごとに改行した Base64 テキストにします。
		/// </summary>
		public static string ConvertToBase64String(string filePath)
		{
			return Convert.ToBase64String(File.ReadAllBytes(filePath) , Base64FormattingOptions.InsertLineBreaks);
		}

		/// <summary>
		/// "." で始まる行の先頭を ".." にします。(ドットスタッフィング)
		/// </summary>
		public static string ConvertToDoubleDotStart(string text)
		{
			// The match is at the start of the text or after LF, e.g. ".a\n.b" becomes "..a\n..b".
			return Regex.Replace(text , @"(^|\n)\." , "$1..");
		}

		/// <summary>
		/// ".." で始まる行の先頭を "." に戻します。
		/// </summary>
		public static string ConvertToSingleDotStart(string text)
		{
			// Only one dot is removed, so a line starting with "..." keeps "..".
			return Regex.Replace(text , @"(^|\n)\.\." , "$1.");
		}

		#endregion

		#region "その他"

		/// <summary>
		/// テキストを指定のエンコードでバイト列にしたハッシュ値(MD5の16進文字列)を返します。
		/// キャッシュファイル名に使用します。失敗した場合は空文字列を返します。
		/// </summary>
		public static string GetHashString(string text , Encoding enc)
		{
			try
			{
				using(MD5 md5 = MD5.Create())
				{
					byte[] hash = md5.ComputeHash(enc.GetBytes(text));
					// 16 hash bytes give 32 lowercase hex characters without dashes.
					return BitConverter.ToString(hash).Replace("-" , "").ToLower();
				}
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// 正規表現の特殊文字をエスケープしたテキストを返します。
		/// </summary>
		public static string GetEscapedRegexText(string text)
		{
			return Regex.Escape(text);
		}

		private static bool IsAscii(string text)
		{
			foreach(char c in text)
			{
				// Any char at 0x80 or above counts as non-ASCII.
				if(c >= 0x80)
				{
					return false;
				}
			}
			return true;
		}

		#endregion
	}
}
