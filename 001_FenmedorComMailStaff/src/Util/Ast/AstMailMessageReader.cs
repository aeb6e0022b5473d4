/*
 * Splits a raw mail message at its first blank line into a header reader and a body reader, and
 * for multipart bodies builds a nested reader for each part. The constructor runs Analyze at once:
 * AstHeader parses the header fields first, and its Content-Type, Content-Transfer-Encoding and
 * Content-Disposition values are passed to the AstBody constructor, which uses them to pick a
 * charset, boundary and file name before decoding. Each level carries a default Encoding that is
 * used whenever a charset is absent or cannot be resolved. Apart from GetHeaderValue, which
 * re-parses on each call, results are computed once at construction and exposed through read-only
 * properties.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Text.RegularExpressions;

namespace Fenmedor.Com.MailStaff.Util.Ast
{
	/// <summary>
	/// メールメッセージを解析し、ヘッダと本文に分けて読み込むクラスです。
	/// </summary>
	public class AstMailMessageReader
	{
		#region "定数なんか"

		private const string CRLF = "\r\n";

		//パートメッセージリーダの最大配列数
		private const int PARTS_MAX_COUNT = 1024;

		#endregion

		//ヘッダ
		private AstHeader mclsHeader;

		//ボディ
		private AstBody mclsBody;

		//元のテキスト
		private string mstrSrcMessage = "";

		//デフォルトエンコード
		private Encoding mEnc = Encoding.ASCII;

		/// <summary>
		/// Parsing happens inside the constructor, so Header and Body are filled as soon as it
		/// returns; defaultEncoding is passed to both readers as the fallback when no usable
		/// charset is found.
		/// </summary>
		public AstMailMessageReader(string srcMessage , Encoding defaultEncoding)
		{
			//フィールドの初期化
			this.mstrSrcMessage = srcMessage;
			this.mEnc = defaultEncoding;
			
			//内容分析
			this.Analyze();
		}
        /// <summary>
        /// Same as the other constructor but with ASCII as the fallback encoding.
        /// </summary>
        public AstMailMessageReader(string srcMessage)
        {
            //フィールドの初期化
            this.mstrSrcMessage = srcMessage;
            this.mEnc = Encoding.ASCII;

            //内容分析
            this.Analyze();
        }
        #region "プロパティ"

		/// <summary>
		/// 元のメッセージを返します。
		/// </summary>
		public string SrcMessage
		{
			get
			{
				return mstrSrcMessage;
			}
		}

		/// <summary>
		/// 読み込んだヘッダリーダを返します。
		/// </summary>
		public AstHeader Header
		{
			get
			{
				// Set by Analyze on every path, so it is non-null once construction finishes.
				return mclsHeader;
			}
		}

		/// <summary>
		/// 読み込んだ本文リーダを返します。
		/// </summary>
		public AstBody Body
		{
			get
			{
				return mclsBody;
			}
		}

		#endregion
		
		#region "内容分析 --> Analyze"

		/// <summary>
		/// 渡された本文を解析し、ヘッダと本文に分けて、プロパティに格納します。
		/// </summary>
		private void Analyze()
		{
			//元テキストからヘッダと本文を分離する
			
			//元テキストが未入力の場合は、空リーダを設定
			if(mstrSrcMessage == "")
			{
				// An empty message still gets empty readers, so callers can read Header and Body
				// without null checks.
				mclsHeader = new AstHeader("" , mEnc);
				mclsBody = new AstBody("" , "" , "" , "" , mEnc);
				return;
			}

			//本文がない場合を考慮
			string strHeader = "";
			string strBody = "";

			//見つかった位置
			int pos = mstrSrcMessage.IndexOf(CRLF + CRLF);

			// Only a blank line after at least one character counts as a separator; when the
			// message starts with CRLF CRLF (pos 0) or has none, the else branch treats the whole
			// text as header.
			if(pos > 0)
			{
				strHeader = mstrSrcMessage.Substring(0 , pos);
				// The 4 skips the two CRLF pairs, so for "A: 1\r\n\r\nHi" the header is "A: 1" and
				// the body is "Hi".
				strBody = mstrSrcMessage.Substring(pos + 4);

				mclsHeader = new AstHeader(strHeader , mEnc);
				// The header must be parsed before the body because the body needs its
				// Content-Type (charset, boundary), transfer encoding and disposition.
				mclsBody = new AstBody(strBody , mclsHeader.Content_Type , mclsHeader.Content_Transfer_Encoding , mclsHeader.Content_Disposition , mEnc);
			}
			else
			{
				//ヘッダのみの可能性をチェック
				mclsHeader = new AstHeader(mstrSrcMessage , mEnc);
				// With no blank line the body is built from empty strings, which makes its Analyze
				// return immediately.
				mclsBody = new AstBody("" , "" , "" , "" , mEnc);
				return;
			}
		}

		#endregion

		#region "ヘッダリーダ --> AstHeader"

		/// <summary>
		/// メールメッセージリーダのヘッダ内容を読み込むクラスです。
		/// </summary>
		public class AstHeader
		{
			//フィールド

			private string[] mstrReceivedArray;

			/// <summary>
			/// Unfolded-or-not raw header lines from ConvertToHeaderArray; stays null when the
			/// source text is empty.
			/// </summary>
			private string[] mstrHeaderArray;

			private string mstrSrcText = "";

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

			private string mstrReturn_Path = "";

			private string mstrMIME_Version = "";

			private string mstrContent_Type = "";

			private string mstrContent_Transfer_Encoding = "";

			private string mstrContent_Disposition = "";

			/// <summary>
			/// Derived from the first Received header after parsing; stays "" when there is none.
			/// </summary>
			private string mstrLastReceivedDate = "";

			private string mstrCharSet = "";

			private string mstrBoundary = "";

			private string mstrFileName = "";

			//カルチャーがない場合のデフォルトエンコード
			private Encoding mDefaultEncoding = Encoding.ASCII;
			/// <summary>
			/// Starts as the default and is replaced only if the Content-Type charset resolves
			/// through Encoding.GetEncoding.
			/// </summary>
			private Encoding mCharSetEncoding = Encoding.ASCII;

			/// <summary>
			/// Runs Analyze immediately, so every property reflects srcText once the constructor
			/// returns.
			/// </summary>
			public AstHeader(string srcText , Encoding defaultEncoding)
			{
				//フィールド初期化
				this.mstrSrcText = srcText;
				this.mDefaultEncoding = defaultEncoding;
				this.mCharSetEncoding = defaultEncoding;

				//内容分析
				this.Analyze();
			}
            /// <summary>
            /// ASCII is used as both the default and the initial charset encoding.
            /// </summary>
            public AstHeader(string srcText)
            {
                //フィールド初期化
                this.mstrSrcText = srcText;
                this.mDefaultEncoding = Encoding.ASCII;
                this.mCharSetEncoding = Encoding.ASCII;

                //内容分析
                this.Analyze();
            }
            #region "プロパティ"

			/// <summary>
			/// 元のメッセージを返します。
			/// </summary>
			public string SrcText
			{
				get
				{
					return mstrSrcText;
				}
			}
		
			/// <summary>
			/// From を取得します。
			/// </summary>
			public string From
			{
				get
				{
					return mstrFrom;
				}
			}

			/// <summary>
			/// Sender を取得します。
			/// </summary>
			public string Sender
			{
				get
				{
					return mstrSender;
				}
			}

			/// <summary>
			/// Reply-To を取得します。
			/// </summary>
			public string Reply_To
			{
				get
				{
					return mstrReply_To;
				}
			}

			/// <summary>
			/// To を取得します。
			/// </summary>
			public string To
			{
				get
				{
					return mstrTo;
				}
			}

			/// <summary>
			/// Cc を取得します。
			/// </summary>
			public string Cc
			{
				get
				{
					return mstrCc;
				}
			}

			/// <summary>
			/// Bcc を取得します。
			/// </summary>
			public string Bcc
			{
				get
				{
					return mstrBcc;
				}
			}

			/// <summary>
			/// Subject を取得します。
			/// </summary>
			public string Subject
			{
				get
				{
					return mstrSubject;
				}
			}

			/// <summary>
			/// Date を取得します。
			/// </summary>
			public string Date
			{
				get
				{
					return mstrDate;
				}
			}

			/// <summary>
			/// Message-Id を取得します。
			/// </summary>
			public string Message_Id
			{
				get
				{
					return mstrMessage_Id;
				}
			}

			/// <summary>
			/// In-Reply-To を取得します。
			/// </summary>
			public string In_Reply_To
			{
				get
				{
					return mstrIn_Reply_To;
				}
			}

			/// <summary>
			/// References を取得します。
			/// </summary>
			public string References
			{
				get
				{
					return mstrReferences;
				}
			}

			/// <summary>
			/// Return-Path を取得します。
			/// </summary>
			public string Return_Path
			{
				get
				{
					return mstrReturn_Path;
				}
			}

			/// <summary>
			/// Received を取得します。
			/// </summary>
			public string[] Received
			{
				get
				{
					// Holds one entry per Received header in source order; null when the message
					// has none.
					return mstrReceivedArray;
				}
			}

			/// <summary>
			/// MIME-Version を取得します。
			/// </summary>
			public string MIME_Version
			{
				get
				{
					return mstrMIME_Version;
				}
			}

			/// <summary>
			/// Content_Type を取得します。
			/// </summary>
			public string Content_Type
			{
				get
				{
					return mstrContent_Type;
				}
			}

			/// <summary>
			/// Content-Transfer-Encoding を取得します。
			/// </summary>
			public string Content_Transfer_Encoding
			{
				get
				{
					return mstrContent_Transfer_Encoding;
				}
			}

			/// <summary>
			/// Content-Disposition を取得します。
			/// </summary>
			public string Content_Disposition
			{
				get
				{
					return mstrContent_Disposition;
				}
			}

			/// <summary>
			/// ヘッダ分割配列を取得します。
			/// </summary>
			public string[] Headers
			{
				get
				{
					return mstrHeaderArray;
				}
			}

			/// <summary>
			/// 最後に経由してきた配送日時を取得します。
			/// </summary>
			public string LastReceivedDate
			{
				get
				{
					return mstrLastReceivedDate;
				}
			}

			/// <summary>
			/// Charset 属性の文字セットを取得します。
			/// </summary>
			public string CharSet
			{
				get
				{
					return mstrCharSet;
				}
			}

			/// <summary>
			/// Boundary 属性の文字列 を取得します。
			/// </summary>
			public string Boundary
			{
				get
				{
					return mstrBoundary;
				}
			}

			/// <summary>
			/// 添付ファイル名を取得します。
			/// </summary>
			public string FileName
			{
				get
				{
					return mstrFileName;
				}
			}

			/// <summary>
			/// Charset 属性の文字セットからエンコーディングクラスを取得します。
			/// 文字セットの指定がない、無効な場合はコンストラクタで指定された既定の
			/// エンコードが取得されます。
			/// </summary>
			public Encoding CharSetEncoding
			{
				get
				{
					// Never null: falls back to the constructor's default encoding on a missing or
					// unrecognised charset.
					return mCharSetEncoding;
				}
			}

			#endregion
			
			#region "関数"

			/// <summary>
			/// ヘッダ名を指定して、対応するヘッダ値を返します。
			/// ヘッダ名は大文字小文字を区別しません。
			/// </summary>
			/// <param name="headerName">ヘッダ名</param>
			public string GetHeaderValue(string headerName)
			{
				//ヘッダ値を返す変数
				string val = "";

				//元テキスト取得
				string strSrcText = this.mstrSrcText;

				//未入力の場合は空文字列を返す
				if(strSrcText == "" || headerName == "")
				{
					// Empty source or empty name returns "" without parsing.
					return val;
				}

				//ヘッダから改行を削除し、配列に変換する
				string[] headers = AstMailMessageAnalyzeTool.ConvertToHeaderArray(strSrcText);

				//配列からヘッダを取得してしまう
				int i;
				// The source is re-split on every call, unlike the properties which are filled
				// once by Analyze.
				if(headers != null)
				{
					for(i = 0; i < headers.Length ; i++)
					{
						// Unlike Analyze, this lookup does not run ConvertToSingleLineHeader
						// before reading the name and value.
						string header = headers[i].Trim();
						string name = AstMailMessageAnalyzeTool.GetHeaderName(header);

						//大文字小文字を区別せず比較
						if(name.ToLower() == headerName.ToLower())
						{
							// The first header with a matching name wins, so for repeated headers
							// this returns the earliest one.
							val = AstMailMessageAnalyzeTool.GetHeaderValue(header);
							break;
						}
					}
				}

				//値を返す
				return val;
			}

			#endregion

			#region "分析処理 --> Analyze"

			/// <summary>
			/// 渡されたテキストのヘッダを解析して、プロパティに格納します。
			/// </summary>
			private void Analyze()
			{
				// Empty input leaves every string field "" and both arrays null.
				if(mstrSrcText == "")
				{
					return;
				}

				string strSrcText = this.mstrSrcText;

				//配列格納用カウンタ
				int received_count		= 0;
				// Count how many To, Cc and Bcc headers have been seen; each count is also the
				// next array length.
				int to_count			= 0;
				int cc_count			= 0;
				int bcc_count			= 0;

				//保存用配列
				string[] to				= new string[]{""};
				// Each list starts as a single empty entry, so joining with no matching header
				// yields "" after the trimming below.
				string[] cc				= new string[]{""};
				string[] bcc			= new string[]{""};

				//ヘッダから改行を削除し、配列に変換する
				string[] headers = AstMailMessageAnalyzeTool.ConvertToHeaderArray(strSrcText);

				//フィールドにヘッダ配列格納
				this.mstrHeaderArray	= headers;

				int i;

				// For single-valued fields a later occurrence overwrites an earlier one, so the
				// last header of that name is kept.
				for(i = 0; i < headers.Length ; i++)
				{
					string header = headers[i].Trim();

					//複数行に分解されているヘッダを分解する
					header = AstMailMessageAnalyzeTool.ConvertToSingleLineHeader(header);

					//ヘッダ名取得
					string name = AstMailMessageAnalyzeTool.GetHeaderName(header);
					//ヘッダ値取得
					string val = AstMailMessageAnalyzeTool.GetHeaderValue(header);

					//大文字小文字を区別せず比較
					switch(name.ToLower())
					{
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
							// Repeated To headers are collected rather than overwritten; the array
							// is resized with ConvertArrayLength so index to_count - 1 exists
							// before the value is stored.
							to_count ++;
							to = AstArray.ConvertArrayLength(to , to_count);
							to[to_count - 1] = val;
							break;

						case AstHeaderName_L.cc:
							cc_count ++;
							cc = AstArray.ConvertArrayLength(cc , cc_count);
							cc[cc_count - 1] = val;
							break;

						case AstHeaderName_L.bcc:
							bcc_count ++;
							bcc = AstArray.ConvertArrayLength(bcc , bcc_count);
							bcc[bcc_count - 1] = val;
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
						case AstHeaderName_L.return_path:
							mstrReturn_Path = val;
							break;

						case AstHeaderName_L.received:
							received_count ++;
							// Received values are kept in source order, so index 0 is the topmost
							// header.
							mstrReceivedArray = AstArray.ConvertArrayLength(mstrReceivedArray , received_count);
							mstrReceivedArray[received_count - 1] = val;
							break;

						case AstHeaderName_L.mime_version:
							mstrMIME_Version = val;
							break;

						case AstHeaderName_L.content_type:
							mstrContent_Type = val;
							break;

						case AstHeaderName_L.content_transfer_encoding:
							mstrContent_Transfer_Encoding = val;
							break;

						case AstHeaderName_L.content_disposition:
							mstrContent_Disposition = val;
							break;
					}
				}

				//最後の配送日時取得
				if(mstrReceivedArray != null)
				{
					// The date is taken from the first Received header in the text, which is the
					// one added last on the delivery path.
					mstrLastReceivedDate = AstMailMessageAnalyzeTool.GetRfcDateText(mstrReceivedArray[0]);
				}

				//To 取得
				string wk_str = "";
				
				for(i = 0; i < to.Length ; i++)
				{
					wk_str += to[i] + ", ";
				}

				// Example: To headers "a" and "b" give "a, b, ", Trim makes it "a, b," and TrimEnd
				// leaves "a, b"; with no To header ", " becomes "".
				this.mstrTo = wk_str.Trim().TrimEnd(',');

				//Cc 取得
				wk_str = "";
				
				for(i = 0; i < cc.Length ; i++)
				{
					wk_str += cc[i] + ", ";
				}

				this.mstrCc = wk_str.Trim().TrimEnd(',');

				//Bcc 取得
				wk_str = "";
				
				for(i = 0; i < bcc.Length ; i++)
				{
					wk_str += bcc[i] + ", ";
				}

				this.mstrBcc = wk_str.Trim().TrimEnd(',');

				//文字セット取得
				mstrCharSet = AstMailMessageAnalyzeTool.GetParameterValue(mstrContent_Type , AstParameterName.charset);

				//パート分割境界文字列取得
				mstrBoundary = AstMailMessageAnalyzeTool.GetParameterValue(mstrContent_Type , AstParameterName.boundary);

				//ファイル名取得
				string strFileName = AstMailMessageAnalyzeTool.GetParameterValue(mstrContent_Disposition , AstParameterName.filename);

				//ファイル名はデコードしておく
				mstrFileName = AstMailMessageAnalyzeTool.ConvertToDecodedHeader(strFileName);

				//文字セットを使用してエンコーディングクラスを取得してみる

				if(mstrCharSet != "")
				{
					// An unknown charset name makes GetEncoding throw, which is caught so the
					// default encoding is used instead.
					try
					{
						mCharSetEncoding = Encoding.GetEncoding(mstrCharSet);
					}
					catch
					{
						mCharSetEncoding = mDefaultEncoding;
					}
				}
				else
				{
					mCharSetEncoding = mDefaultEncoding;
				}
			}

			#endregion
		}

		#endregion

		#region "ボディリーダ --> AstBody"

		/// <summary>
		///  メールメッセージリーダのボディ内容を読み込むクラスです。
		/// </summary>
		public class AstBody
		{
			/// <summary>
			/// Decoded content bytes for a single-part body; stays null on a decode failure or for
			/// multipart bodies.
			/// </summary>
			private byte[] mbytBinaryValue;

			/// <summary>
			/// One nested reader per part, built with this body's default encoding; null unless the
			/// body is multipart and well-formed.
			/// </summary>
			private AstMailMessageReader[] mclsPartMessageReaderArray;

			/// <summary>
			/// Raw text of each part between boundaries; set to null for single-part bodies.
			/// </summary>
			private string[] mstrPartMessageArray;

			//フィールド

			private string mstrSrcText = "";

			private string mstrContent_Type = "";
			private string mstrContent_Transfer_Encoding = "";

			//カルチャーがない場合のデフォルトエンコード
			private Encoding mDefaultEncoding = Encoding.ASCII;

			/// <summary>
			/// The boundary parameter from Content-Type; an empty value is what marks the body as
			/// single-part.
			/// </summary>
			private string mstrBoundaryText = "";

			private string mstrFileName = "";

			//エンコード（分析テキスト時に使用する)
			private Encoding mEnc = Encoding.ASCII;

			//表示用テキスト
			private string mstrDisplayText = "";

			/// <summary>
			/// The charset, file name and boundary are read from the header values here because
			/// Analyze depends on all three.
			/// </summary>
			public AstBody(string srcText , string content_Type , string content_Transfer_Encoding , string content_Disposition , Encoding defaultEncoding)
			{
				//フィールドの初期化
				this.mstrSrcText = srcText;
				this.mstrContent_Type = content_Type;
				this.mstrContent_Transfer_Encoding = content_Transfer_Encoding;

				this.mDefaultEncoding = defaultEncoding;

				//デフォルトエンコードで初期化しておく
				string strCharSet = AstMailMessageAnalyzeTool.GetParameterValue(mstrContent_Type , AstParameterName.charset);

				// Only the presence of a file name is used, to decide whether the body is an
				// attachment rather than display text.
				this.mstrFileName = AstMailMessageAnalyzeTool.GetParameterValue(content_Disposition , AstParameterName.filename);
				this.mstrBoundaryText = AstMailMessageAnalyzeTool.GetParameterValue(mstrContent_Type , AstParameterName.boundary);

				// Charset resolution uses the same rule as the header reader: unknown or missing
				// falls back to defaultEncoding.
				if(strCharSet != "")
				{
					try
					{
						mEnc = Encoding.GetEncoding(strCharSet);
					}
					catch
					{
						mEnc = defaultEncoding;
					}
				}
				else
				{
					mEnc = defaultEncoding;
				}

				//内容分析
				this.Analyze();
			}

			/// <summary>
			/// Like the five-argument constructor but every fallback is ASCII.
			/// </summary>
			public AstBody(string srcText , string content_Type , string content_Transfer_Encoding , string content_Disposition)
			{
				//フィールドの初期化
				this.mstrSrcText = srcText;
				this.mstrContent_Type = content_Type;
				this.mstrContent_Transfer_Encoding = content_Transfer_Encoding;

				this.mDefaultEncoding = Encoding.ASCII;

				//デフォルトエンコードで初期化しておく
				string strCharSet = AstMailMessageAnalyzeTool.GetParameterValue(mstrContent_Type , AstParameterName.charset);

				this.mstrFileName = AstMailMessageAnalyzeTool.GetParameterValue(content_Disposition , AstParameterName.filename);
				this.mstrBoundaryText = AstMailMessageAnalyzeTool.GetParameterValue(mstrContent_Type , AstParameterName.boundary);

				if(strCharSet != "")
				{
					try
					{
						mEnc = Encoding.GetEncoding(strCharSet);
					}
					catch
					{
						mEnc = Encoding.ASCII;
					}
				}
				else
				{
					mEnc = Encoding.ASCII;
				}

				//内容分析
				this.Analyze();
			}


			#region "プロパティ"

			/// <summary>
			/// 元のメッセージを返します。
			/// </summary>
			public string SrcText
			{
				get
				{
					return mstrSrcText;
				}
			}

			/// <summary>
			/// 表示テキストを返します。
			/// </summary>
			public string DisplayText
			{
				get
				{
					return mstrDisplayText;
				}
			}

			/// <summary>
			/// バイナリ値を返します。
			/// </summary>
			public byte[] BinaryValue
			{
				get
				{
					return mbytBinaryValue;
				}
			}

			/// <summary>
			/// パートメッセージの配列を返します。
			/// </summary>
			public string[] PartMessages
			{
				get
				{
					return mstrPartMessageArray;
				}
			}

			/// <summary>
			/// パートメッセージリーダー配列を返します。
			/// </summary>
			public AstMailMessageReader[] PartMessageReaders
			{
				get
				{
					return mclsPartMessageReaderArray;
				}
			}

			#endregion
			
			#region "内容分析 --> Analyze"

			/// <summary>
			/// 渡されたテキストのボディを解析して
			/// プロパティに格納します。
			/// </summary>
			private void Analyze()
			{
				// An empty body leaves DisplayText "" and all arrays null.
				if(mstrSrcText == "")
				{
					return;
				}

				string strSrcText = this.mstrSrcText;

				// Part delimiters are "--" plus the boundary, so a body with no boundary gives
				// exactly "--".
				string strBoundaryStart = "--" + mstrBoundaryText;

				//パート分割されていないメッセージの場合はそのまま表示用テキストにする。
				//空の場合は、パート区切り文字列が無いものとして新規に表示用テキストを設定する。

				if(strBoundaryStart == "--")
				{
					// Cuts the text at the first CRLF "." CRLF line, e.g. "Hello\r\n.\r\nX"
					// becomes "Hello".
					int singleEnd = strSrcText.IndexOf(CRLF + "." + CRLF);
					// If the text instead ends in CRLF ".", trailing dots, then LF, then CR
					// characters are trimmed.
					if(singleEnd >= 0)
					{
						strSrcText = strSrcText.Substring(0 , singleEnd);
					}
					else if(strSrcText.EndsWith(CRLF + "."))
					{
						//ファイルの最後に\r\n.\r\n以外の場合を考慮して最後に\r\n.がないかチェック
						strSrcText = strSrcText.TrimEnd('.').TrimEnd('\n').TrimEnd('\r');
					}
					
					// Lines starting with a doubled dot are turned back to a single dot, except
					// for base64 content.
					if(this.mstrContent_Transfer_Encoding.ToLower() != AstTransferEncodingName_L.base64)
					{
						//シングルドット開始は元に戻す
						strSrcText = AstMailMessageAnalyzeTool.ConvertToSingleDotStart(strSrcText);
					}

					//ファイル名の有無によって元テキスト→表示用テキスト変換
					if(this.mstrFileName == "")
					{
						//対応しているエンコーディングを使用する
						try
						{
							// Base64 and quoted-printable are decoded to bytes first; any other
							// transfer encoding keeps the text as it is.
							switch(mstrContent_Transfer_Encoding.ToLower())
							{
								case AstTransferEncodingName_L.base64:
									mbytBinaryValue = Convert.FromBase64String(strSrcText);
									//エンコーディングの判定
									Encoding enc = MstaEncoding.GetCode( mbytBinaryValue );
									// MstaEncoding.GetCode decides the charset from the bytes;
									// only when it returns null is the header charset (or default)
									// used.
									if( enc == null )
									{
										mstrDisplayText = mEnc.GetString( mbytBinaryValue ) ;
									}
									else
									{
										mstrDisplayText = enc.GetString( mbytBinaryValue);
										// A detected encoding that differs from the header charset
										// is only logged, and the detected one is still used.
										if( enc != mEnc )
											MstaLog.outLog( MstaLog.LOG_LVL.DEBUG, "EncodeChange " + mEnc.EncodingName + "→" + enc.EncodingName );
									}
									break;

								case AstTransferEncodingName_L.quoted_printable:
									AstQuotedPrintable QpEncoder = new AstQuotedPrintable(); 
									mbytBinaryValue = QpEncoder.DecodeToBytes(strSrcText);
									//エンコーディングの判定
									Encoding enc2 = MstaEncoding.GetCode( mbytBinaryValue );
									if( enc2 == null )
									{
										mstrDisplayText = mEnc.GetString( mbytBinaryValue ) ;
									}
									else
									{
										mstrDisplayText = enc2.GetString( mbytBinaryValue );
										if( enc2 != mEnc )
											MstaLog.outLog( MstaLog.LOG_LVL.DEBUG, "EncodeChange " + mEnc.EncodingName + "→" + enc2.EncodingName );
									}
									break;

								default:
									// For 7bit, 8bit or unknown encodings the bytes are the text
									// re-encoded with mEnc and the text is shown unchanged.
									mbytBinaryValue = mEnc.GetBytes(strSrcText);
									mstrDisplayText = strSrcText;
									break;
							}
						}
						catch
						{
							// Any decode failure falls back to showing the raw text with no binary
							// value.
							mbytBinaryValue = null;
							mstrDisplayText = strSrcText;
						}
					}
					else
					{
						try
						{
							switch(mstrContent_Transfer_Encoding.ToLower())
							{
								// With a file name the content is kept only as bytes and
								// DisplayText stays empty.
								case AstTransferEncodingName_L.base64:
									mbytBinaryValue = Convert.FromBase64String(strSrcText);
									mstrDisplayText = "";
									break;

								case AstTransferEncodingName_L.quoted_printable:
									AstQuotedPrintable QpEncoder = new AstQuotedPrintable(); 
									mbytBinaryValue = QpEncoder.DecodeToBytes(strSrcText);
									mstrDisplayText = "";
									break;

								default:
									mbytBinaryValue = mEnc.GetBytes(strSrcText);
									mstrDisplayText = "";
									break;
							}
						}
						catch
						{
							mbytBinaryValue = null;
							mstrDisplayText = "";
						}
					}

					// Single-part bodies have no part list, which is how callers tell the two
					// cases apart.
					mstrPartMessageArray = null;
					return;
				}

				// The boundary is escaped so characters in it are matched literally by the Regex
				// below.
				string regText = AstMailMessageAnalyzeTool.GetEscapedRegexText(strBoundaryStart);

				//境界文字列の前後にCRLFを要し、パートごとに分割する。

				Regex divR = new Regex(CRLF + regText + CRLF);

				//最初の境界文字列の直後から本体が始まる
				int strt = mstrSrcText.IndexOf(strBoundaryStart) + strBoundaryStart.Length + CRLF.Length;
				
				//終了境界文字列の直前までを本体とする

				int endd = mstrSrcText.IndexOf(CRLF + strBoundaryStart + "--");

				// Example with boundary "b" and body "--b\r\nA\r\n--b\r\nB\r\n--b--": strt is
				// 0+3+2=5, endd is 14, lenn is 9, so the inner text is "A\r\n--b\r\nB" and Split
				// gives "A" and "B".
				int lenn = endd - strt;

				// If the closing "--boundary--" line is missing, endd is -1, lenn is negative and
				// no parts are read, leaving DisplayText "".
				if(strt >= 0 && lenn > 0)
				{
					//非境界文字列(メッセージ本体)を取得する
					string strTxt = mstrSrcText.Substring(strt, lenn);
					//メッセージ本体をパートごとに分割
					mstrPartMessageArray = divR.Split(strTxt);

					int partSize = mstrPartMessageArray.Length;

					bool firstDisp = false;

					mclsPartMessageReaderArray = new AstMailMessageReader[partSize];

					// Each part is parsed as a full message in its own right, so nested multiparts
					// recurse through the same code.
					for(int ii = 0 ; ii < partSize ; ii++)
					{
						//メールメッセージリーダクラスのインスタンス生成
						//引数でデフォルトエンコーディングを渡す

						mclsPartMessageReaderArray[ii] = new AstMailMessageReader(mstrPartMessageArray[ii] , mDefaultEncoding);

						//メッセージの表示テキスト用プロパティの初期化
						if(!firstDisp && mclsPartMessageReaderArray[ii].Header.FileName == "")
						{
							// The first part whose header has no file name supplies the body's
							// DisplayText; later text parts are ignored for display.
							mstrDisplayText = mclsPartMessageReaderArray[ii].Body.DisplayText;
							firstDisp = true;
						}
					}
				}
			}

			#endregion
		}

		#endregion
	}
}
