/*
 * Runs a POP3 client session over TCP that fetches, lists and deletes mailbox messages, optionally
 * inside TLS started either right after connecting or after an STLS command. Connect must be
 * called first: it opens the socket, reads the greeting and authenticates with APOP or with USER
 * and PASS, and on any failure it calls Close and rethrows. All commands share the stream held in
 * mNS, which sslConnect replaces with an SslStream so that later traffic goes through TLS.
 * SendText writes commands; ReceiveText reads single-line replies, and the multi-line readers stop
 * at the CRLF.CRLF terminator or at the end of a reply starting with '-'. Close sends QUIT and
 * clears both connection fields, after which sends do nothing and receives return empty text or
 * null.
 */
using System;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections;
using System.Security.Cryptography;

namespace Fenmedor.Com.MailStaff.Util.Ast
{
	public class AstPOP
	{
		/// <summary>
		/// Ends every command and reply line; it is also used to find where a status line ends and,
		/// around a dot, to form the multi-line terminator.
		/// </summary>
		private const string CRLF = "\r\n";
		/// <summary>
		/// When true, Connect authenticates with APOP using the challenge in the greeting instead
		/// of USER and PASS.
		/// </summary>
		private bool mblnModeAPOP = false;
        /// <summary>
        /// Turns TLS on; startTls then chooses between a handshake right after the TCP connect and
        /// one after STLS.
        /// </summary>
        private bool sslUse = false;
        /// <summary>
        /// When true, sslConnect offers the currently valid certificates from the current user's
        /// personal store as client certificates.
        /// </summary>
        private bool sslCliantCarUse = false;
        /// <summary>
        /// Read only when sslUse is also true.
        /// </summary>
        private bool startTls = false;

		/// <summary>
		/// Socket for the session; it is null before Connect and after Close, and Close uses that
		/// to tell whether there is anything to shut down.
		/// </summary>
		private TcpClient mTC = null;
		/// <summary>
		/// Stream every read and write goes through: first the socket stream, then the SslStream
		/// once TLS is up. While it is null, SendText does nothing and the receive methods return
		/// empty text or null.
		/// </summary>
		private Stream mNS = null;
		private string mstrServer = "";
		private string mstrUserId = "";
		private string mstrPassword = "";
		/// <summary>
		/// Not changed by SslUse, so a server that expects TLS right after the connect needs its
		/// own port set here.
		/// </summary>
		private int mintPort = 110;
		/// <summary>
		/// Milliseconds; Connect applies this to both the send and receive timeouts of the new
		/// socket.
		/// </summary>
		private int mintTimeout = 20000;
		/// <summary>
		/// When false, ReceiveMessage and ReceiveMessageBytes send DELE after each successful RETR.
		/// </summary>
		private bool mblnLeaveMessage = true;

		private Encoding mEnc = Encoding.ASCII;

		public AstPOP()
		{
		}

		/// <summary>
		/// Also the host name passed to the TLS handshake, against which the server certificate is
		/// checked.
		/// </summary>
		public string Server
		{
			get{ return mstrServer; }
			set{ mstrServer = value; }
		}

		public string UserId
		{
			get{ return mstrUserId; }
			set{ mstrUserId = value; }
		}

		public string Password
		{
			get{ return mstrPassword; }
			set{ mstrPassword = value; }
		}

		public int Port
		{
			get{ return mintPort; }
			set{ mintPort = value; }
		}

		/// <summary>
		/// Read only inside Connect, so a change takes effect at the next connection.
		/// </summary>
		public int Timeout
		{
			get{ return mintTimeout; }
			set{ mintTimeout = value; }
		}

		public bool Apop
		{
			get{ return mblnModeAPOP; }
			set{ mblnModeAPOP = value; }
		}

		public bool LeaveMessage
		{
			get{ return mblnLeaveMessage; }
			set{ mblnLeaveMessage = value; }
		}

        public bool SslUse
        {
            get { return sslUse; }
            set { sslUse = value; }
        }

        public bool SslCliantCarUse
        {
            get { return sslCliantCarUse; }
            set { sslCliantCarUse = value; }
        }

        public bool STARTTLS
        {
            get { return startTls; }
            set { startTls = value; }
        }


		/// <remarks>
		/// POPサーバに接続する
		/// </remarks>
		public void Connect()
		{
			// Only an empty string is rejected here, before any socket is created.
			if(mstrServer == "")
			{
				throw new MstaMailSocketException("POPサーバーが設定されていません。");
			}

			try
			{
				this.mTC = new TcpClient();
				this.mTC.ReceiveTimeout = mintTimeout;
				this.mTC.SendTimeout = mintTimeout;
				// 1048576 bytes, the same size as the read buffer of the multi-line readers.
				this.mTC.ReceiveBufferSize = 1048576; //1M

				// Errors from the TCP connect or an immediate TLS handshake are logged and
				// rewrapped here; the outer catch then closes the half-open connection.
				try
				{
					this.mTC.Connect(mstrServer, mintPort);
                    this.mNS = this.mTC.GetStream();

                    // With TLS from the start, the handshake comes before the greeting, so the
                    // greeting below is read through the SslStream.
                    if ((sslUse)&&(startTls == false))
                    {
                        sslConnect();
                    }

				}
				catch(Exception e)
				{
					MstaLog.outLog(MstaLog.LOG_LVL.WARNING,"POPサーバー接続に失敗しました。接続失敗:"+ e.Message,e);
					throw new MstaMailSocketException("POPサーバー接続に失敗しました。接続失敗:"+ e.Message,e);
				}

				// The greeting must start with +OK; in APOP mode it also has to contain the
				// challenge.
				string strRes = this.ReceiveText();
				if(strRes.StartsWith("+OK")==false)
				{
					MstaLog.outLog(MstaLog.LOG_LVL.WARNING,"POPサーバー接続に失敗しました。応答エラー: " + strRes);
					throw new MstaMailSocketException("POP サーバーエラー Message：" + strRes);
				}

                // STLS is only sent after a good greeting, and the greeting stays in strRes for
                // the APOP step below.
                if ((sslUse) && (startTls))
                {
                    sslStartTlsConnect();   
                }

				if(this.mblnModeAPOP)
				{
					//APOP認証
					string regexp = @"<.+?>";
					// The non-greedy pattern takes the first <...> token, e.g. a greeting of '+OK
					// ready <1896.697@host>' yields '<1896.697@host>'.
					Regex r = new Regex(regexp);
					Match m = r.Match(strRes);

					if(m.Success)
					{
						string challenge = m.Value;
						// The digest input is the challenge, angle brackets included, directly
						// followed by the password with no separator; the result is 32 lowercase
						// hex digits.
						string res = this.GetApopResponse(challenge + this.mstrPassword);
						this.SendText("APOP " + this.mstrUserId + " " + res + AstPOP.CRLF);
						strRes = this.ReceiveText();
						if(strRes.StartsWith("+OK")==false)
						{
							MstaLog.outLog(MstaLog.LOG_LVL.WARNING,"APOP認証に失敗しました。: " + strRes);
							throw new MstaMailSocketException("APOP認証 POP サーバーエラー Message："+strRes);
						}
					}
					else
					{
						MstaLog.outLog(MstaLog.LOG_LVL.WARNING,"POP.Connect.APOP.not match( " + regexp + " ) >> : " + strRes);
						throw new MstaMailSocketException("APOP認証 POP サーバーエラー not match( " + regexp + " ) >> : " + strRes);
					}
				}
				else
				{
					// USER and then PASS; each must be answered with +OK before the next step, or
					// Connect throws.
					this.SendText("USER " + this.mstrUserId + AstPOP.CRLF);
					strRes = this.ReceiveText();
					if(strRes.StartsWith("+OK")==false)
					{
						MstaLog.outLog(MstaLog.LOG_LVL.WARNING,"ユーザID設定に失敗:" + strRes);
						throw new MstaMailSocketException("POP サーバーエラー Message："+strRes);
					}

					this.SendText("PASS " + this.mstrPassword + AstPOP.CRLF);
                    strRes = this.ReceiveText();
                    if(strRes.StartsWith("+OK")==false)
                    {
						MstaLog.outLog(MstaLog.LOG_LVL.WARNING,"パスワード設定に失敗:" + strRes);
						throw new MstaMailSocketException("POP サーバーエラー Message："+strRes);
					}
				}
			}
			catch(Exception e)
			{
				// Every failure above, including the wrapped ones, shuts the connection and clears
				// mTC and mNS, so a new Connect starts from a fresh socket.
				this.Close();
				throw e;
			}

		}


        /// <summary>
        /// Upgrades a plain session: CAPA must answer +OK and list STLS, then STLS must answer +OK,
        /// and only then is the TLS handshake run on the same stream. A -ERR to CAPA, a missing
        /// STLS line or a -ERR to STLS throws.
        /// </summary>
        private void sslStartTlsConnect()
        {
            SendText("CAPA\r\n");
            string strRes = ReceiveMultiLineText(Encoding.ASCII);
            if (strRes.StartsWith("+OK") == true)
            {
                // CRLF becomes LF so that Split gives one element per line; element 0 is the
                // status line, which is why the scan starts at 1.
                string wk = strRes.Replace(CRLF, "\n");
                string[] arWk = wk.Split('\n');

                bool blnIsExits = false;

                for (int i = 1; i < arWk.Length; i++)
                {
                    // The match is trimmed and case-insensitive, so 'stls' counts, while a line
                    // with more words after STLS does not.
                    if (arWk[i].Trim().ToUpper() == "STLS")
                    {
                        blnIsExits = true;
                        break;
                    }
                }

                if (blnIsExits == false)
                {
                    throw new MstaMailSocketException("POPサーバーはSTLSコマンドをサポートしていません");
                }
            }
            else
            {
                MstaLog.outLog(MstaLog.LOG_LVL.WARNING, "POP.sslStartTlsConnect.CAPA NOT +OK >> : " + strRes);
                throw new MstaMailSocketException("POP サーバーエラー Message：" + strRes);
            }

            SendText("STLS\r\n");
            strRes = ReceiveText();
            if (strRes.StartsWith("+OK") == false)
            {
                MstaLog.outLog(MstaLog.LOG_LVL.WARNING, "POP.sslStartTlsConnect.STLS NOT +OK>> : " + strRes);
                throw new MstaMailSocketException("POP サーバーエラー Message：" + strRes);
            }

            // After +OK to STLS the next bytes belong to the TLS handshake, so nothing else may be
            // sent before it.
            sslConnect();
        }


        /// <summary>
        /// Wraps the current stream in an SslStream, authenticates against mstrServer and, on
        /// success, makes the SslStream the stream for all later traffic. The false argument means
        /// that disposing the SslStream also disposes the inner stream.
        /// </summary>
        private void sslConnect()
        {
            try
            {
                // The server certificate is accepted or refused by OnCertificateValidation.
                RemoteCertificateValidationCallback validationCallback = new RemoteCertificateValidationCallback(OnCertificateValidation); 
                SslStream sslStream = new SslStream(mNS ,false,validationCallback);

                if (sslCliantCarUse)
                {
                    // With client certificates enabled, every currently valid certificate in the
                    // user's personal store is offered. The protocol is left to the system default,
                    // as in the call below. The final true turns on a revocation check of the
                    // server certificate.
                    sslStream.AuthenticateAsClient(this.mstrServer, 
                        getCertificateCollection(),  System.Security.Authentication.SslProtocols.None , true);
                }
                else
                {
                    // Here only the server is authenticated, with the system default protocol and
                    // the same callback.
                    sslStream.AuthenticateAsClient(this.mstrServer);
                }
                // Swapping mNS routes every later SendText and receive through TLS; mTC still owns
                // the socket and is what Close shuts.
                mNS = sslStream; 
            }
            catch (Exception ex)
            {
                // Handshake failures, a refused certificate included, reach the caller as
                // MstaMailSocketException with the cause attached.
                MstaLog.outLog(MstaLog.LOG_LVL.WARNING, "SSL接続エラー:" + ex.Message,
                    ex);
                throw new MstaMailSocketException("SSL接続エラー :" + ex.Message, ex);
            }
        }

        /// <summary>
        /// Logs the subject and issuer, then accepts the certificate only when the platform reports
        /// no policy errors; a name mismatch or chain error returns false, and the handshake then
        /// throws.
        /// </summary>
        private bool OnCertificateValidation(Object sender, System.Security.Cryptography.X509Certificates.X509Certificate certificate,
            System.Security.Cryptography.X509Certificates.X509Chain chain, SslPolicyErrors errors)
        {
            MstaLog.outLog(MstaLog.LOG_LVL.INFO, "Server Certificate Issued To: " + certificate.Subject);
            MstaLog.outLog(MstaLog.LOG_LVL.INFO, "Server Certificate Issued By: " + certificate.Issuer);

            if (errors != SslPolicyErrors.None)
            {
                MstaLog.outLog(MstaLog.LOG_LVL.WARNING, "Server Certificate Validation Error: " + errors.ToString());
                return false;
            }

            MstaLog.outLog(MstaLog.LOG_LVL.INFO, "No Certificate Validation Errors");

            return true;
        }

        /// <summary>
        /// Opens the current user's personal store without creating it and returns the certificates
        /// whose validity period covers the current local time; if anything throws, the error is
        /// logged and null is returned.
        /// </summary>
        private System.Security.Cryptography.X509Certificates.X509CertificateCollection getCertificateCollection()
        {
            try
            {
                System.Security.Cryptography.X509Certificates.X509Store store =
                new System.Security.Cryptography.X509Certificates.X509Store("MY",
                System.Security.Cryptography.X509Certificates.StoreLocation.CurrentUser);

                store.Open(System.Security.Cryptography.X509Certificates.OpenFlags.OpenExistingOnly);
                System.Security.Cryptography.X509Certificates.X509Certificate2Collection certCol =
                store.Certificates;

                // false for validOnly means the certificates are filtered only by date here and
                // are not chain-checked.
                return certCol.Find(
                System.Security.Cryptography.X509Certificates.X509FindType.FindByTimeValid,
                DateTime.Now, false);
            }
            catch (System.Exception ex)
            {
                MstaLog.outLog(MstaLog.LOG_LVL.WARNING, "getCertificateCollection Exception End.", ex);
                return null;
            }
        }


        /// <summary>
        /// Returns true when there was nothing to close or the close went through, and false when
        /// QUIT or the socket close threw. The fields are cleared in every case, so a second call
        /// returns true at once.
        /// </summary>
        public bool Close()
        {
            try
            {
                if(this.mTC == null){ return true; }

                try
                {
                    // The reply to QUIT is never read, and the finally closes the socket even if
                    // this write throws.
                    this.SendText("QUIT\r\n");
                }
                finally
                {
                    this.mTC.Close();
                }
            }
            catch
            {
                return false;
            }
            finally
            {
                this.mNS = null;
                this.mTC = null;
            }

            return true;
        }
 

		/// <summary>
		/// Sends STAT and returns the second field of '+OK count size', e.g. '+OK 3 1200' gives 3;
		/// any other reply returns -1, and a +OK line without a numeric second field makes
		/// int.Parse throw.
		/// </summary>
		public int GetMessageCount()
		{
			int result = 0;
			string res = "";

			this.SendText("STAT\r\n");
			res = this.ReceiveText();

			if(res.StartsWith("+OK"))
			{
				result = int.Parse(res.Split(' ')[1]);
			}
			else
			{
				MstaLog.outLog(MstaLog.LOG_LVL.WARNING,"POP サーバーエラー Message：" + res);
				result = -1;
			}

			return result;
		}

		/// <summary>
		/// Returns the 'number size' lines of LIST without the status line or terminator, e.g. ["1
		/// 120", "2 4096"]; it returns null when the reply is not +OK.
		/// </summary>
		public string[] GetMessageList()
		{
			string[] result = null;
			string res = "";

			this.SendText("LIST\r\n");
			res = this.ReceiveMultiLineText(Encoding.ASCII);

			if(res.StartsWith("+OK"))
			{
				// Each CRLF becomes a single CR so that Split gives one element per line; element
				// 0, the +OK status line, is skipped by starting at 1.
				string wk = res.Replace(AstPOP.CRLF, "\r");
				string[] tmpArrayString = wk.Split('\r');
				ArrayList tmpArraylist = new ArrayList();
				for(int i = 1;i < tmpArrayString.Length;i++)
				{
					// LIST and UIDL lines begin with a message number, so a leading dot marks the
					// terminator line.
					if(tmpArrayString[i].StartsWith("."))
					{
						break;
					}
					tmpArraylist.Add(tmpArrayString[i]);
				}
				result = (string[])tmpArraylist.ToArray(typeof(string));
			}
			else
			{
				MstaLog.outLog(MstaLog.LOG_LVL.WARNING,"POP サーバーエラー Message：" + res);
				result = null;
			}

			return result;
		}

		/// <summary>
		/// Parses UIDL the same way GetMessageList parses LIST, giving 'number unique-id' lines, or
		/// null when the reply is not +OK.
		/// </summary>
		public string[] GetUIDL_List()
		{
			string[] result = null;
			string res = "";

			this.SendText("UIDL\r\n");
			res = this.ReceiveMultiLineText(Encoding.ASCII);

			if(res.StartsWith("+OK"))
			{
				string wk = res.Replace(AstPOP.CRLF, "\r");
				string[] tmpArrayString = wk.Split('\r');
				ArrayList tmpArraylist = new ArrayList();
				for(int i = 1;i < tmpArrayString.Length;i++)
				{
					if(tmpArrayString[i].StartsWith("."))
					{
						break;
					}
					tmpArraylist.Add(tmpArrayString[i]);
				}
				result = (string[])tmpArraylist.ToArray(typeof(string));
			}
			else
			{
				MstaLog.outLog(MstaLog.LOG_LVL.WARNING,"POP サーバーエラー Message：" + res);
				result = null;
			}

			return result;
		}

		/// <summary>
		/// Sends TOP with zero body lines, so only the headers and the blank line after them come
		/// back. The reply is decoded with enc, the status line is cut off, and the last five
		/// characters are dropped; dot-stuffed lines are returned as received.
		/// </summary>
		public string ReceiveMessageHeader(int targetNum,Encoding enc)
		{
			string result = "";
			string headerData = "";

			this.SendText("TOP " + targetNum.ToString() + " 0" + AstPOP.CRLF);	//ヘッダ情報のみ取得する
            headerData = ReceiveMultiLineText(enc);

			if(headerData.StartsWith("+OK"))
			{
				int firstdelimiter = headerData.IndexOf(AstPOP.CRLF);
				headerData = headerData.Substring(firstdelimiter + AstPOP.CRLF.Length);
				// Five characters are dropped: e.g. '+OK\r\nSubject: a\r\n\r\n.\r\n' loses its
				// status line, then the blank line's CRLF, the dot and the final CRLF, leaving
				// 'Subject: a\r\n'.
				int lastdelimiter = AstPOP.CRLF.Length + AstPOP.CRLF.Length + 1;
				result = headerData.Substring(0, headerData.Length - lastdelimiter);
			}
			else
			{
				// A reply that is not +OK is logged and gives an empty string, not an exception.
				MstaLog.outLog(MstaLog.LOG_LVL.WARNING,"POP COMMAND :TOP " + targetNum.ToString() + " 0:" + headerData);
				result = "";
			}
			return result;
		}

		public string ReceiveMessageHeader(int targetNum)
		{
			return ReceiveMessageHeader(targetNum,Encoding.ASCII);
		}

		/// <summary>
		/// Fetches the whole message with RETR and trims it the same way as ReceiveMessageHeader.
		/// When LeaveMessage is false it then sends DELE; a failed DELE is only logged and the text
		/// is still returned. A reply that is not +OK gives an empty string.
		/// </summary>
		public string ReceiveMessage(int targetNum,Encoding enc)
		{
			string result = "";
			string tmpData = "";

			this.SendText("RETR " + targetNum.ToString() + AstPOP.CRLF);
            tmpData = ReceiveMultiLineText(enc);

			if(tmpData.StartsWith("+OK"))
			{
				int firstdelimiter = tmpData.IndexOf(AstPOP.CRLF);
				tmpData = tmpData.Substring(firstdelimiter + AstPOP.CRLF.Length);
				int lastdelimiter = AstPOP.CRLF.Length + AstPOP.CRLF.Length + 1;
				result = tmpData.Substring(0, tmpData.Length - lastdelimiter);
				if(this.mblnLeaveMessage == false)
				{
					this.SendText("DELE " + targetNum.ToString() + AstPOP.CRLF);
					string resDELE = this.ReceiveText();
					if(resDELE.StartsWith("+OK") == false)
					{
						MstaLog.outLog(MstaLog.LOG_LVL.WARNING,"POP COMMAND :RETR " + targetNum.ToString() + "/ DELETE :" + resDELE);
					}
				}
			}
			else
			{
				MstaLog.outLog(MstaLog.LOG_LVL.WARNING,"POP COMMAND (ReceiveMessage):RETR " + targetNum.ToString() + ":" + tmpData);
				result = "";
			}
			return result;
		}


		public string ReceiveMessage(int targetNum)
		{
			return ReceiveMessage(targetNum,Encoding.ASCII);
		}

		/// <summary>
		/// Byte version of ReceiveMessage that leaves the body undecoded. It returns null when the
		/// reply is not +OK or no CRLF is found, and it deletes the message the same way on
		/// success.
		/// </summary>
		public byte[] ReceiveMessageBytes(int targetNum)
		{
			byte[] result = null;
			byte[] tmpData = null;

			this.SendText("RETR " + targetNum.ToString() + AstPOP.CRLF);
			tmpData = this.ReceiveMultiLineBytes();

			//先頭の行のみを文字列に
			string head = "";
			// Stops at the first CRLF and decodes only the status line up to and including it, so
			// the message bytes themselves are never turned into text.
			for(int i = 0; i < tmpData.Length; i++)
			{
				if(i > 0 && tmpData[i - 1] == '\r' && tmpData[i] == '\n')
				{
					head = Encoding.ASCII.GetString(tmpData, 0, i + 1);
					break;
				}
			}

			if(head.StartsWith("+OK"))
			{
				// head includes its CRLF, and ASCII gives one character per byte, so its length is
				// the offset of the first message byte; e.g. '+OK 512 octets\r\n' is 16 bytes, so
				// copying starts at 16 and the 5 terminator bytes are left off the end.
				int firstdelimiter = head.Length;
				int lastdelimiter = AstPOP.CRLF.Length + AstPOP.CRLF.Length + 1;
				result = new byte[tmpData.Length - firstdelimiter - lastdelimiter];
				Array.Copy(tmpData, firstdelimiter, result, 0, result.Length);
				if(this.mblnLeaveMessage == false)
				{
					this.SendText("DELE " + targetNum.ToString() + AstPOP.CRLF);
					string resDELE = this.ReceiveText();
					if(resDELE.StartsWith("+OK") == false)
					{
						MstaLog.outLog(MstaLog.LOG_LVL.WARNING,"POP COMMAND (ReceiveMessageBytes):RETR " + targetNum.ToString() + "/ DELETE :" + resDELE);
					}
				}
			}
			else
			{
				MstaLog.outLog(MstaLog.LOG_LVL.WARNING,"POP COMMAND (ReceiveMessageBytes):RETR " + targetNum.ToString() + ":" + head);
			}

			return result;
		}

		/// <summary>
		/// Sends DELE and returns true only on +OK. Under POP3 a marked message is removed when the
		/// session ends with QUIT, which Close sends.
		/// </summary>
		public bool DeleteMessage(int targetNum)
		{
			this.SendText("DELE " + targetNum.ToString() + AstPOP.CRLF);
			string resDELE = this.ReceiveText();
			if(resDELE.StartsWith("+OK"))
			{
				return true;
			}
			else
			{
				MstaLog.outLog(MstaLog.LOG_LVL.WARNING,"POP COMMAND :DELE " + targetNum.ToString() + ":" + resDELE);
				return false;
			}
		}


		/// <remarks>
		///サーバにコマンドを送信する。
		///単一行のみの場合に使用すること。
		/// </remarks>
		private void SendText(string text)
		{
			if(mNS == null){ return; }

			// The password is hidden in every log line; the full text is still what gets written
			// to the stream.
			string logText = text.StartsWith("PASS ") ? "PASS ********" + AstPOP.CRLF : text;
			// Commands are encoded as ASCII, so any non-ASCII character in a user ID or password
			// is sent as '?'.
			Encoding enc = Encoding.ASCII;
			byte[] WriteBuffer = enc.GetBytes(text);
			try 
			{
				mNS.Write(WriteBuffer, 0, WriteBuffer.Length);
			}
			catch(Exception e)
			{
				MstaLog.outLog(MstaLog.LOG_LVL.WARNING,"SEND>> : " + logText);
				MstaLog.outLog(MstaLog.LOG_LVL.WARNING,"Mail POP SendText Error :" + e.Message,e);
				throw new MstaMailSocketException(e.Message,e);
			}
			MstaLog.outLog(MstaLog.LOG_LVL.MAIL,"SEND>> : " + logText);
		}


		/// <remarks>
		///サーバからのレスポンスを受信する。
		///単一行のみの場合に使用すること。
		/// </remarks>
		private string ReceiveText()
		{
			// Reads 1024-byte chunks and decodes each as ASCII until the accumulated text ends
			// with CRLF, so a line split across several reads still completes.
			if(mNS == null){ return ""; }

			string result = "";
			byte[] ReadBuffer = new byte[1024];
			Encoding enc = Encoding.ASCII;

			int errorCnt = 0;

			do
			{
				// Processes pending Windows Forms messages between reads, so a UI thread waiting
				// here keeps handling its events.
				System.Windows.Forms.Application.DoEvents();
				try
				{
					int readCnt = this.mNS.Read(ReadBuffer, 0,ReadBuffer.Length);
					result += enc.GetString(ReadBuffer,0,readCnt);
					// A zero-byte read means the peer sent nothing more; the fourth such read
					// throws. A real socket timeout makes Read throw instead, and the catch below
					// rewraps that error too.
					if(readCnt == 0)
					{
						errorCnt ++;
					}
					if(errorCnt > 3)
					{
						throw new MstaMailSocketException("タイムアウトが発生しました。");
					}
				}
				catch(Exception e)
				{
					MstaLog.outLog(MstaLog.LOG_LVL.WARNING,"RECV<< : " + result);
					MstaLog.outLog(MstaLog.LOG_LVL.WARNING,"Mail POP ReceiveText Error :" + e.Message,e);
					throw new MstaMailSocketException(e.Message,e);
				}

			}while(result.EndsWith(AstPOP.CRLF)==false);

			MstaLog.outLog(MstaLog.LOG_LVL.MAIL,"RECV<< : " + result);

			return result;
		}

		/// <remarks>
		///サーバからの複数行のレスポンスを受信する。
		/// </remarks>
        private string ReceiveMultiLineText(Encoding enc)
        {
            if (mNS == null) { return ""; }

            string result = "";
            MemoryStream ms = new MemoryStream();
            byte[] ReadBuffer = new byte[1048576];	//1M
            string strEndText = "";
            int errorCnt = 0;

            do
            {
                System.Windows.Forms.Application.DoEvents();
                try
                {
                    int readCnt = this.mNS.Read(ReadBuffer, 0, ReadBuffer.Length);
                    ms.Write(ReadBuffer, 0, readCnt);

                    // E.g. a read ending 'ab\r\n.' sets strEndText to 'ab\r\n.', and a following
                    // 2-byte read of '\r\n' makes it 'ab\r\n.\r\n', which ends the loop.
                    if (readCnt >= 5)
                    {
                        strEndText = Encoding.ASCII.GetString(ReadBuffer, readCnt - 5, 5);
                    }
                    else
                    {
                        strEndText += Encoding.ASCII.GetString(ReadBuffer, 0, readCnt);
                    }
                    if (readCnt == 0)
                    {
                        errorCnt++;
                    }
                    if (errorCnt > 3)
                    {
                        throw new MstaMailSocketException("タイムアウトが発生しました。");
                    }
                    // -ERR は単一行の応答で終端の "." 行が来ないので、その行の終わりで読み終える
                    if (ms.Length > 0 && ms.GetBuffer()[0] == (byte)'-' && strEndText.EndsWith(AstPOP.CRLF))
                    {
                        break;
                    }
                }
                catch (Exception e)
                {
                    MstaLog.outLog(MstaLog.LOG_LVL.WARNING, "RECV (strEndText) << : " + strEndText);
                    MstaLog.outLog(MstaLog.LOG_LVL.WARNING, "Mail POP ReceiveMultiLineText Error :" + e.Message, e);
                    throw new MstaMailSocketException(e.Message, e);
                }
            }
            while (strEndText.EndsWith(AstPOP.CRLF + "." + AstPOP.CRLF) == false);

            try
            {
                // If decoding with enc throws, ASCII is tried instead; if that throws as well, an
                // empty string is returned.
                result = enc.GetString(ms.ToArray());
            }
            catch
            {
                try
                {
                    result = Encoding.ASCII.GetString(ms.ToArray());
                }
                catch { }
            }
            ms.Close();
            ms = null;
            ReadBuffer = null;
            System.GC.Collect();

            // The whole decoded reply, message text included, goes to the MAIL-level log.
            MstaLog.outLog(MstaLog.LOG_LVL.MAIL, "RECV<< : " + result);

            return result;
        }

		/// <remarks>
		///サーバからの複数行のレスポンスを受信する。
		/// </remarks>
		private byte[] ReceiveMultiLineBytes()
		{
			if(mNS == null){ return null; }


			MemoryStream ms = new MemoryStream();
			byte[] ReadBuffer = new byte[1048576];	//1M
			string strEndText = "";
			int errorCnt = 0;

			do
			{
				System.Windows.Forms.Application.DoEvents();
				try
				{
					int readCnt = this.mNS.Read(ReadBuffer, 0,ReadBuffer.Length);
					ms.Write(ReadBuffer,0,readCnt);

					if(readCnt >= 5)
					{
						strEndText = Encoding.ASCII.GetString(ReadBuffer,readCnt-5,5);
					}
					else
					{
						strEndText += Encoding.ASCII.GetString(ReadBuffer,0,readCnt);
					}
					if(readCnt == 0)
					{
						errorCnt ++;
					}
					if(errorCnt > 3)
					{
						throw new MstaMailSocketException("タイムアウトが発生しました。");
					}
					// -ERR は単一行の応答で終端の "." 行が来ないので、その行の終わりで読み終える
					if(ms.Length > 0 && ms.GetBuffer()[0] == (byte)'-' && strEndText.EndsWith(AstPOP.CRLF))
					{
						break;
					}
				}
				catch(Exception e)
				{
					MstaLog.outLog(MstaLog.LOG_LVL.WARNING,"RECV (strEndText) << : " + strEndText);
					MstaLog.outLog(MstaLog.LOG_LVL.WARNING,"Mail POP ReceiveMultiLineBytes Error :" + e.Message,e);
					throw new MstaMailSocketException(e.Message,e);
				}

			}while(strEndText.EndsWith(AstPOP.CRLF + "." + AstPOP.CRLF)==false);

			ReadBuffer = null;
			System.GC.Collect();
			// Returns the raw reply: the status line first, the "\r\n.\r\n" terminator at the end,
			// and dot-stuffing not undone. A -ERR reply is its status line alone.
			return ms.ToArray();
		}

		/// <remarks>
		///APOP認証
		/// </remarks>
		private string GetApopResponse(string challenge)
		{
			System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
			byte[] bytes	= Encoding.ASCII.GetBytes(challenge);
			byte[] code		= md5.ComputeHash(bytes);
			string result	= BitConverter.ToString(code);
			result = result.Replace("-", "").ToLower();


			return result;
		}
	}
}
