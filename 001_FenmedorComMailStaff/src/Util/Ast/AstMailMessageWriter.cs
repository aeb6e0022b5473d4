/*
 * Builds an outgoing mail message as text from header fields and either a single display text or a
 * list of prebuilt part messages. The header writer stores fields and extra headers, the body
 * writer stores the display text (dot-doubled on set) and parts, and GetMessage combines them into
 * header lines, a blank line and the body. While the body's part list is null the message is
 * text/plain with the chosen charset and transfer encoding; adding any part switches it to
 * multipart/mixed with a boundary. The Encoding and transfer encoding given to the writer's
 * constructor are passed to the body writer, so both sides describe the same charset and encoding.
 */
using System.Text;
using System.Windows.Forms;

namespace Fenmedor.Com.MailStaff.Util.Ast
{
	/// <summary>
	/// ヘッダと本文を設定してメールメッセージを作成するクラスです。
	/// </summary>
	public class AstMailMessageWriter
	{
		#region "定数なんか"

		//改行
		private const string CRLF = "\r\n";

		#endregion

		/// <summary>
		/// Drives both the header text written here and the encoding actually applied by the body
		/// writer.
		/// </summary>
		private AstTransferEncodingType mTransferEncoding;
		
		//ヘッダ
		private AstHeader mclsHeader;
		//ボディ
		private AstBody mclsBody;

		//エンコード
		private Encoding mEnc = Encoding.ASCII;

		//転送コード
		private string mstrTransferEncoding = AstTransferEncodingName_L._7bit;

		/// <summary>
		/// Maps the enum to its header name; the body writer receives the same encoding and
		/// transfer type so header and body agree.
		/// </summary>
		public AstMailMessageWriter(Encoding enc , AstTransferEncodingType transferEncoding)
		{
			//フィールド初期化
			this.mEnc = enc;
			this.mTransferEncoding = transferEncoding;

			switch(this.mTransferEncoding)
			{
				case AstTransferEncodingType._7bit:
					mstrTransferEncoding = AstTransferEncodingName_L._7bit;
					break;
				
				case AstTransferEncodingType._8bit:
					mstrTransferEncoding = AstTransferEncodingName_L._8bit;
					break;
				
				case AstTransferEncodingType.binary:
					mstrTransferEncoding = AstTransferEncodingName_L.binary;
					break;

				case AstTransferEncodingType.quoted_printable:
					mstrTransferEncoding = AstTransferEncodingName_L.quoted_printable;
					break;

				case AstTransferEncodingType.base64:
					mstrTransferEncoding = AstTransferEncodingName_L.base64;
					break;
			}

			//ヘッダライタ初期化
			mclsHeader = new AstHeader();
			//ボディライタ初期化
			mclsBody = new AstBody(mEnc , mTransferEncoding);
		}
        /// <summary>
        /// Defaults to ASCII with 7bit transfer encoding.
        /// </summary>
        public AstMailMessageWriter()
        {
            //フィールド初期化
            this.mEnc = Encoding.ASCII;
            this.mTransferEncoding = AstTransferEncodingType._7bit;
            mstrTransferEncoding = AstTransferEncodingName_L._7bit;


            //ヘッダライタ初期化
            mclsHeader = new AstHeader();
            //ボディライタ初期化
            mclsBody = new AstBody(mEnc, mTransferEncoding);
        }
        #region "プロパティ"

		/// <summary>
		/// ヘッダ部分のライタを取得します。
		/// </summary>
		public AstHeader Header
		{
			get
			{
				return mclsHeader;
			}
		}

		/// <summary>
		/// 本文部分のライタを取得します。
		/// </summary>
		public AstBody Body
		{
			get
			{
				return mclsBody;
			}
		}

		#endregion

		#region "メール内容取得 --> GetMessage"

		/// <summary>
		/// 最終的なメールメッセージの内容を取得します。
		/// </summary>
		public string GetMessage()
		{
			//ヘッダ作成
			StringBuilder headers = new StringBuilder();

			// Headers and body are built separately and joined with one CRLF at the end, which
			// forms the blank separator line.
			StringBuilder body = new StringBuilder();

			//境界文字列
			string boundaryText = System.Guid.NewGuid().ToString();

			//必須ヘッダのみ判定する
			if(mclsHeader.Date != "")
			{
				//Date は自動生成しない
				headers.Append("Date: " + mclsHeader.Date + CRLF);
			}

			// Address headers go through ConvertToEncodedAddressText with the writer's encoding;
			// empty values are omitted entirely.
			if(mclsHeader.From != "")
			{
				string wk = AstMailMessageAnalyzeTool.ConvertToEncodedAddressText(mclsHeader.From , mEnc);
				headers.Append("From: " + wk + CRLF);
			}

			// The subject is encoded as a header value rather than an address list.
			if(mclsHeader.Subject != "")
			{
				string wk = AstMailMessageAnalyzeTool.ConvertToEncodedHeader(mclsHeader.Subject , mEnc);
				headers.Append("Subject: " + wk + CRLF);
			}
			//追加
			if(mclsHeader.Sender != "")
			{
				string wk = AstMailMessageAnalyzeTool.ConvertToEncodedAddressText(mclsHeader.Sender , mEnc);
				headers.Append("Sender: " + wk + CRLF);
			}
			
			if(mclsHeader.To != "")
			{
				string wk = AstMailMessageAnalyzeTool.ConvertToEncodedAddressText(mclsHeader.To , mEnc);
				headers.Append("To: " + wk + CRLF);
			}

			if(mclsHeader.Cc != "")
			{
				string wk = AstMailMessageAnalyzeTool.ConvertToEncodedAddressText(mclsHeader.Cc , mEnc);
				headers.Append("Cc: " + wk + CRLF);
			}

			if(mclsHeader.Bcc != "")
			{
				string wk = AstMailMessageAnalyzeTool.ConvertToEncodedAddressText(mclsHeader.Bcc , mEnc);
				headers.Append("Bcc: " + wk + CRLF);
			}

			if(mclsHeader.Reply_To != "")
			{
				string wk = AstMailMessageAnalyzeTool.ConvertToEncodedAddressText(mclsHeader.Reply_To , mEnc);
				headers.Append("Reply-To: " + wk + CRLF);
			}

			if(mclsHeader.Message_Id != "")
			{
				// Message-Id is written as given, without encoding.
				headers.Append("Message-Id: " + mclsHeader.Message_Id + CRLF);
			}

			if(mclsHeader.In_Reply_To != "")
			{
				//返信先メッセージ ID は識別子なのでエンコードしない。
				headers.Append("In-Reply-To: " + mclsHeader.In_Reply_To + CRLF);
			}

			//参照メッセージID
			if(mclsHeader.References != "")
			{
				//参照メッセージ ID は識別子なのでエンコードしない。
				headers.Append("References: " + mclsHeader.References + CRLF);
			}

			//MIME-Versionは 1.0固定
			headers.Append("MIME-Version: 1.0" + CRLF);

			//転送対応追加　
			if(mclsBody.PartMessages == null)
			{
				//パート分割されていない場合は文字セット指定する
				headers.Append("Content-Type: text/plain; charset=\"" + mEnc.WebName + "\"" + CRLF);
				// Single-part messages declare the same transfer encoding that GetTransferText
				// applies to the body below.
				headers.Append("Content-Transfer-Encoding: " + mstrTransferEncoding + CRLF);

			}
			else
			{
				// A new GUID is used as the boundary on each call, so two calls produce different
				// boundaries.
				headers.Append("Content-Type: multipart/mixed; boundary=\"" + boundaryText + "\"" + CRLF);		
			}

			//追加ヘッダに Content-Type がある場合は、その境界文字列を使用する

			//追加ヘッダ追加
			if(mclsHeader.AdditionalHeaders != null)
			{
				// Extra headers are written verbatim in the order they were added.
				for(int i = 0 ; i < mclsHeader.AdditionalHeaders.Length ; i ++)
				{
					string wk = mclsHeader.AdditionalHeaders[i];
					headers.Append(wk + CRLF);

					// An extra Content-Type header with a boundary parameter replaces the GUID
					// boundary used for the part separators below.
					if(AstMailMessageAnalyzeTool.GetHeaderName(wk).ToLower() == AstHeaderName_L.content_type)
					{
						string bWk = AstMailMessageAnalyzeTool.GetParameterValue(wk , AstParameterName.boundary);
						if(bWk != "")
						{
							boundaryText = bWk;
						}
					}
				}
			}

			//本文内容追加
			if(mclsBody.PartMessages == null)
			{
				// With no parts the display text is written in the transfer encoding named in the
				// header.
				body.Append(mclsBody.GetTransferText());
			}
			else
			{
				//パート分割されている場合は、境界文字列でパートを分けて出力する
				body.Append("This is a multi-part message in MIME format.\r\n\r\n");

				int i;
				// Each part is preceded by "--boundary" on its own line and followed by CRLF.
				for(i = 0 ; i < mclsBody.PartMessages.Length ; i ++)
				{
					// A part delimiter line is "--" plus the boundary and CRLF.
					body.Append("--" + boundaryText + CRLF);
					body.Append(mclsBody.PartMessages[i] + CRLF);
				}
				// The closing delimiter adds a trailing "--", which the reader uses to find the
				// end of the parts.
				body.Append("--" + boundaryText + "--" + CRLF);
			}

			//内容を返す
			return headers.ToString() + CRLF + body.ToString();
		}

		#endregion

		#region "ヘッダライタ --> AstHeader"

		/// <summary>
		/// ヘッダ内容を設定してメール内容取得時に使用するクラス
		/// </summary>
		public class AstHeader
		{
			/// <summary>
			/// Whole header lines that match no named field; null until the first one is added.
			/// </summary>
			private string[] mstrAdditionalHeaderArray;

			//フィールド

			private string mstrFrom = "";
			private string mstrSender = "";
			private string mstrReply_To = "";
			private string mstrTo = "";
			private string mstrCc = "";
			private string mstrBcc = "";
			private string mstrSubject = "";
			private string mstrDate = "";
			private string mstrMessage_Id = "";
			private string mstrIn_Reply_To = "";
			private string mstrReferences = "";

			#region "プロパティ"

			/// <summary>
			/// From を取得/設定します。
			/// </summary>
			public string From
			{
				get
				{
					return mstrFrom;
				}
				set
				{
					mstrFrom = value;
				}
			}

			/// <summary>
			/// Sender を取得/設定します。
			/// </summary>
			public string Sender
			{
				get
				{
					return mstrSender;
				}
				set
				{
					mstrSender = value;
				}
			}

			/// <summary>
			/// Reply-To を取得/設定します。
			/// </summary>
			public string Reply_To
			{
				get
				{
					return mstrReply_To;
				}
				set
				{
					mstrReply_To = value;
				}
			}

			/// <summary>
			/// To を取得/設定します。
			/// </summary>
			public string To
			{
				get
				{
					return mstrTo;
				}
				set
				{
					mstrTo = value;
				}
			}

			/// <summary>
			/// Cc を取得/設定します。
			/// </summary>
			public string Cc
			{
				get
				{
					return mstrCc;
				}
				set
				{
					mstrCc = value;
				}
			}

			/// <summary>
			/// Bcc を取得/設定します。
			/// </summary>
			public string Bcc
			{
				get
				{
					return mstrBcc;
				}
				set
				{
					mstrBcc = value;
				}
			}

			/// <summary>
			/// Subject を取得/設定します。
			/// </summary>
			public string Subject
			{
				get
				{
					return mstrSubject;
				}
				set
				{
					mstrSubject = value;
				}
			}

			/// <summary>
			/// Date を取得/設定します。
			/// </summary>
			public string Date
			{
				get
				{
					return mstrDate;
				}
				set
				{
					mstrDate = value;
				}
			}

			/// <summary>
			/// Message-Id を取得/設定します。
			/// </summary>
			public string Message_Id
			{
				get
				{
					return mstrMessage_Id;
				}
				set
				{
					mstrMessage_Id = value;
				}
			}

			/// <summary>
			/// In-Reply-To を取得/設定します。
			/// </summary>
			public string In_Reply_To
			{
				get
				{
					return mstrIn_Reply_To;
				}
				set
				{
					mstrIn_Reply_To = value;
				}
			}

			/// <summary>
			/// References を取得/設定します。
			/// </summary>
			public string References
			{
				get
				{
					return mstrReferences;
				}
				set
				{
					mstrReferences = value;
				}
			}

			/// <summary>
			/// 追加ヘッダ配列を取得します。
			/// </summary>
			public string[] AdditionalHeaders
			{
				get
				{
					return mstrAdditionalHeaderArray;
				}
			}

			#endregion
			
			#region "関数"

			/// <summary>
			/// 指定したヘッダ文字列を取得してプロパティを上書きし、
			/// いずれのプロパティにも該当しない場合は、追加ヘッダとして保存します。
			/// </summary>
			/// <param name="header">ヘッダ文字列</param>
			public void AddHeader(string header)
			{
				// Set only in the default branch, so named and Content-related headers never reach
				// the extra list.
				bool bIncludeInAdditionalHeader = false;

				// The name is compared case-insensitively, so "SUBJECT: x" fills Subject.
				string name = AstMailMessageAnalyzeTool.GetHeaderName(header);
				string val = AstMailMessageAnalyzeTool.GetHeaderValue(header);

				//大文字小文字を区別せず比較する
				//不明なヘッダは追加ヘッダとして格納する
				switch(name.ToLower())
				{
					// Named fields keep only the value, and a later AddHeader for the same name
					// overwrites the earlier one.
					case AstHeaderName_L.from:
						mstrFrom = val;
						break;
					
					case AstHeaderName_L.sender:
						mstrSender = val;
						break;

					case AstHeaderName_L.reply_to:
						mstrReply_To = val;
						break;

					case AstHeaderName_L.to:
						mstrTo = val;
						break;

					case AstHeaderName_L.cc:
						mstrCc = val;
						break;

					case AstHeaderName_L.bcc:
						mstrBcc = val;
						break;

					case AstHeaderName_L.subject:
						mstrSubject = val;
						break;

					case AstHeaderName_L.date:
						mstrDate = val;
						break;

					case AstHeaderName_L.message_id:
						mstrMessage_Id = val;
						break;

					case AstHeaderName_L.in_reply_to:
						mstrIn_Reply_To = val;
						break;

					case AstHeaderName_L.references:
						mstrReferences = val;
						break;

					// MIME and Content headers are dropped because GetMessage always writes its
					// own versions of them.
					case AstHeaderName_L.mime_version:
						//MIME_Versionはヘッダ配列には追加しない
						break;
					
					case AstHeaderName_L.content_type:
						//Content_Type はヘッダ配列には追加しない
						break;

					case AstHeaderName_L.content_transfer_encoding:
						//Content-Transfer-Encoding はヘッダ配列には追加しない
						break;
					
					case AstHeaderName_L.content_disposition:
						//Content-Disposition はヘッダ配列には追加しない
						break;

					// Any other header is kept as the full original line, duplicates included.
					default:
						//それ以外は追加ヘッダとするフラグを立てる
						bIncludeInAdditionalHeader = true;
						break;
				}

				if(bIncludeInAdditionalHeader)
				{
					// The first extra header creates a one-element array; later ones grow it by
					// one via ConvertArrayLength.
					if(mstrAdditionalHeaderArray == null)
					{
						mstrAdditionalHeaderArray = new string[1];
						mstrAdditionalHeaderArray[0] = header;
					}
					else
					{
						mstrAdditionalHeaderArray = AstArray.ConvertArrayLength(mstrAdditionalHeaderArray , mstrAdditionalHeaderArray.Length + 1);
						mstrAdditionalHeaderArray[mstrAdditionalHeaderArray.Length - 1] = header;
					}
				}
			}

			/// <summary>
			/// 追加ヘッダ配列をクリアします。
			/// </summary>
			public void ClearAdditionalHeaders()
			{
				// Only the extra headers are cleared; the named fields keep their values.
				mstrAdditionalHeaderArray = null;
			}

			#endregion
		}

		#endregion

		#region "ボディライタ --> AstBody"

		/// <summary>
		/// ボディ内容を設定してメール内容取得時に使用するクラスです。
		/// </summary>
		public class AstBody
		{
			//フィールド

			//転送コード
			private AstTransferEncodingType mTransferEncoding;

			//表示用テキスト
			private string mstrDisplayText = "";

			//パートメッセージの配列
			private string[] mstrPartMessageArray;

			//エンコード
			private Encoding mEnc = Encoding.ASCII;

			//転送コード
			private string mstrTransferEncoding = AstTransferEncodingName_L._7bit;

			/// <summary>
			/// Stores both the enum, used for encoding in GetTransferText, and its header name,
			/// used in the text part's header.
			/// </summary>
			public AstBody(Encoding enc , AstTransferEncodingType transferEncoding)
			{
				//フィールド初期化
				this.mEnc = enc;
				this.mTransferEncoding = transferEncoding;

				switch(this.mTransferEncoding)
				{
					case AstTransferEncodingType._7bit:
						mstrTransferEncoding = AstTransferEncodingName_L._7bit;
						break;
				
					case AstTransferEncodingType._8bit:
						mstrTransferEncoding = AstTransferEncodingName_L._8bit;
						break;
				
					case AstTransferEncodingType.binary:
						mstrTransferEncoding = AstTransferEncodingName_L.binary;
						break;

					case AstTransferEncodingType.quoted_printable:
						mstrTransferEncoding = AstTransferEncodingName_L.quoted_printable;
						break;

					case AstTransferEncodingType.base64:
						mstrTransferEncoding = AstTransferEncodingName_L.base64;
						break;
				}
			}
            /// <summary>
            /// Defaults to ASCII and 7bit.
            /// </summary>
            public AstBody()
            {
                //フィールド初期化
                this.mEnc = Encoding.ASCII;
                this.mTransferEncoding = AstTransferEncodingType._7bit;
                mstrTransferEncoding = AstTransferEncodingName_L._7bit;

            }
            #region "プロパティ"

			/// <summary>
			/// 表示用テキストを取得/設定します。
			/// </summary>
			public string DisplayText
			{
				get
				{
					return mstrDisplayText;
				}

				// The getter returns the dot-doubled form, not the exact string that was set.
				set
				{
					//この時点で、本文内容としてドットをセットすると
					//処理の都合上、１ドットとして判定されてしまうので
					//本文セット直後に本文の先頭ドットを２つにリプレイスしておく。
					mstrDisplayText = value;
					// Leading dots are doubled at once; GetTransferText turns them back to single
					// dots before encoding to base64 or quoted-printable.
					mstrDisplayText = AstMailMessageAnalyzeTool.ConvertToDoubleDotStart(mstrDisplayText);
				}
			}

			/// <summary>
			/// パートメッセージの配列を設定します。
			/// </summary>
			public string[] PartMessages
			{
				get
				{
					return mstrPartMessageArray;
				}

				set
				{
					// Setting null returns GetMessage to single-part output.
					mstrPartMessageArray = value;
				}
			}

			#endregion

			#region "関数"

			/// <summary>
			/// パートメッセージの配列を対象にメッセージを追加します。
			/// </summary>
			public void AddPartMessage(string srcMessage)
			{
				//表示テキストが設定されていたら、１つ目のパートとして追加しておく
				if(mstrPartMessageArray == null)
				{
					// The first part added takes a snapshot of the current display text as part 0,
					// so DisplayText must be set before any AddPartMessage call; later changes do
					// not reach that part.
					mstrPartMessageArray = new string[1];
					mstrPartMessageArray[0] = GetDisplayTextPartMessage(GetTransferText());
				}

				//メッセージを追加
				mstrPartMessageArray = AstArray.ConvertArrayLength(mstrPartMessageArray , mstrPartMessageArray.Length + 1); 
				// The array grows by one and the new message is placed last, so parts keep
				// insertion order.
				mstrPartMessageArray[mstrPartMessageArray.Length - 1] = srcMessage;
			}

			/// <summary>
			/// 指定したファイル名、ファイル名エンコード、エンコードの場合で、
			/// パートメッセージの配列を対象にメッセージを追加します。
			/// </summary>
			public void AddPartMessage(string filePath , Encoding fileNameEncoding , AstTransferEncodingType transferEncoding)
			{
				string strHeader = "";
				string strAdd = null;

				// Only the file name, without the directory, is written to the headers after
				// encoding with fileNameEncoding.
				string strFileName = System.IO.Path.GetFileName(filePath);
				strFileName = AstMailMessageAnalyzeTool.ConvertToEncodedHeader(strFileName, fileNameEncoding);

				// Only base64 produces a part; every other transfer encoding leaves strAdd null so
				// nothing is added.
				switch(transferEncoding)
				{
					case AstTransferEncodingType.base64:
						//Base64の場合はBASE64エンコード
						strHeader = "Content-Type: application/octet-stream;" + CRLF + " name=\"" + strFileName + "\"" + CRLF;
						// The name and filename parameters are on folded continuation lines
						// starting with a space.
						strHeader += "Content-Disposition: attachment;" + CRLF;
						strHeader = strHeader + " filename=\"" + strFileName + "\"" + CRLF;
						strHeader += "Content-Transfer-Encoding: base64";
						// A read failure shows a message box and returns without adding a part.
						try
						{
							strAdd = AstMailMessageAnalyzeTool.ConvertToBase64String(filePath);
						}
						catch(System.Exception e)
						{
							MessageBox.Show(e.Message, "ファイル読み込みに失敗しました。", MessageBoxButtons.OK, MessageBoxIcon.Exclamation );
							return;
						}
						break;

					case AstTransferEncodingType.quoted_printable:
						//Quoted-printableは未対応なので何もしない。
						break;

					default:
						//その他も未対応なので何もしない。
						break;
				}

				// Header and content are joined with a blank line, then added through the
				// single-part overload.
				if(strAdd != null)
				{
					AddPartMessage(strHeader + CRLF + CRLF + strAdd);
				}
			}

			/// <summary>
			/// 表示用テキストを転送コードでエンコードして返します。7bit・8bit・binary はそのまま返します。
			/// </summary>
			public string GetTransferText()
			{
				// 行頭ドットの二重化は転送のためのものなので、エンコードの前に戻す
				byte[] bytes = mEnc.GetBytes(AstMailMessageAnalyzeTool.ConvertToSingleDotStart(mstrDisplayText));
				// 7bit, 8bit and binary fall through to return the stored display text, which
				// keeps its doubled dots.
				switch(mTransferEncoding)
				{
					case AstTransferEncodingType.base64:
						// InsertLineBreaks wraps the base64 output at 76 characters per line.
						return System.Convert.ToBase64String(bytes , System.Base64FormattingOptions.InsertLineBreaks);

					case AstTransferEncodingType.quoted_printable:
						StringBuilder qp = new StringBuilder();
						int lineLength = 0;
						// Quoted-printable is built byte by byte from the encoded text with a
						// running line length.
						for(int i = 0 ; i < bytes.Length ; i ++)
						{
							// A CR LF byte pair is kept as a real line break and resets the count;
							// a lone CR or LF is encoded as =0D or =0A.
							if(bytes[i] == '\r' && i + 1 < bytes.Length && bytes[i + 1] == '\n')
							{
								qp.Append(CRLF);
								lineLength = 0;
								i ++;
								continue;
							}
							//空白と "=" を除く印字可能な ASCII 文字はそのまま、それ以外は "=XX" にする
							string s = (bytes[i] > 32 && bytes[i] < 127 && bytes[i] != '=') ? ((char)bytes[i]).ToString() : "=" + bytes[i].ToString("X2");
							//１行は76文字まで。超える場合は行末の "=" でソフト改行する
							if(lineLength + s.Length > 75)
							{
								// Example: at 74 characters, "=3D" would make 77, so "=" CRLF is
								// written first, keeping each line within 76 characters including
								// the soft-break "=".
								qp.Append("=" + CRLF);
								lineLength = 0;
							}
							qp.Append(s);
							lineLength += s.Length;
						}
						// Dots are doubled again on the encoded text, since quoted-printable
						// leaves "." unescaped at a line start.
						return AstMailMessageAnalyzeTool.ConvertToDoubleDotStart(qp.ToString());
				}
				return mstrDisplayText;
			}

			/// <summary>
			/// パートメッセージの配列をクリアします。
			/// </summary>
			public void ClearPartMessage()
			{
				// After clearing, GetMessage writes a single-part text/plain message again.
				mstrPartMessageArray = null;
			}

			/// <summary>
			/// 表示用テキストのパートメッセージを返します。
			/// </summary>
			private string GetDisplayTextPartMessage(string displayText)
			{
				// Builds the text part with the writer's charset and transfer encoding, matching
				// the single-part headers GetMessage would write.
				string strHeader = "";
				strHeader = strHeader + "Content-Type: text/plain; charset=\"" + mEnc.WebName + "\"" + CRLF;
				strHeader = strHeader + "Content-Transfer-Encoding: " + this.mstrTransferEncoding;

				string strMessage = "";
				// The header block is followed by CRLF CRLF, the blank line that separates a
				// part's headers from its content.
				strMessage = strMessage + strHeader + CRLF;
				strMessage = strMessage + CRLF;
				strMessage += displayText;

				return strMessage;
			}

			#endregion
		}

		#endregion
	}
}
