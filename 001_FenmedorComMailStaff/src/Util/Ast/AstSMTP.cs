/*
 * Sends stored mail source over SMTP on one connection, whose socket and stream are held in
 * fields. Connect opens the socket, switches to TLS either at once or after STARTTLS, sends EHLO
 * and authenticates with the first enabled method that the server advertises. SendMessage then
 * runs MAIL FROM, RCPT TO and DATA, and Close sends QUIT and releases both objects. Every exchange
 * goes through Command, which writes a line, reads a whole reply that may span several lines, and
 * throws unless the reply code starts with the expected prefix. Connect must come before
 * SendMessage.
 */
using System;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace Fenmedor.Com.MailStaff.Util.Ast
{
	/// <summary>
	/// SMTPクライアント(AstPOP と同じ作り)。保存済みのメールソースをそのまま送信する。
	/// </summary>
	public class AstSMTP
	{
		private const string CRLF = "\r\n";
		private TcpClient mTC = null;
		/// <summary>
		/// Starts as the socket stream and is replaced by the SslStream once TLS succeeds, so later
		/// reads and writes are encrypted.
		/// </summary>
		private Stream mNS = null;
		/// <summary>
		/// Kept so authenticate can look for the advertised mechanisms; after STARTTLS it is
		/// replaced by the second EHLO reply.
		/// </summary>
		private string ehloResponse = "";
		// 認証中はパスワードを含む行をログに出さない
		private bool inAuth = false;

		public string Server = "";
		public int Port = 25;
		public int Timeout = 20000;
		public string UserId = "";
		public string Password = "";
		public bool SslUse = false;
		/// <summary>
		/// When true, time-valid client certificates from the current user's store are offered
		/// during the TLS handshake.
		/// </summary>
		public bool SslCliantCarUse = false;
		/// <summary>
		/// Has an effect only together with SslUse, in which case TLS starts after the plain
		/// greeting and EHLO.
		/// </summary>
		public bool STARTTLS = false;
		// SMTP認証と使う方式
		public bool Auth = false;
		public bool AuthCRAM = false;
		public bool AuthLOGIN = false;
		public bool AuthPLAIN = false;

		/// <remarks>
		/// SMTPサーバに接続し、EHLO と認証まで行う
		/// </remarks>
		public void Connect()
		{
			if (Server == "")
			{
				throw new MstaMailSocketException("SMTPサーバーが設定されていません。");
			}
			try
			{
				try
				{
					mTC = new TcpClient();
					mTC.ReceiveTimeout = Timeout;
					mTC.SendTimeout = Timeout;
					mTC.Connect(Server, Port);
					mNS = mTC.GetStream();
					// Implicit TLS: the handshake happens before the server greeting is read.
					if (SslUse && !STARTTLS)
					{
						sslConnect();
					}
				}
				catch (Exception e)
				{
					MstaLog.outLog(MstaLog.LOG_LVL.WARNING, "SMTPサーバー接続に失敗しました。接続失敗:" + e.Message, e);
					throw new MstaMailSocketException("SMTPサーバー接続に失敗しました。接続失敗:" + e.Message, e);
				}
				// A null command only reads the server greeting.
				Command(null, "220");
				ehloResponse = Command("EHLO " + System.Net.Dns.GetHostName(), "250");
				if (SslUse && STARTTLS)
				{
					Command("STARTTLS", "220");
					sslConnect();
					ehloResponse = Command("EHLO " + System.Net.Dns.GetHostName(), "250");
				}
				if (Auth)
				{
					// While inAuth is set, Command logs "(auth)" instead of lines that carry
					// credentials.
					inAuth = true;
					authenticate();
					inAuth = false;
				}
			}
			catch (Exception)
			{
				// Any failure after the socket opens closes the connection before the exception is
				// rethrown.
				Close();
				throw;
			}
		}

		private void authenticate()
		{
			// Mechanisms are found by substring in the upper-cased reply, tried in the order
			// CRAM-MD5, LOGIN, PLAIN.
			string caps = ehloResponse.ToUpper();
			if (AuthCRAM && caps.Contains("CRAM-MD5"))
			{
				// Substring(4) drops "334 " from the reply. The base64 challenge is hashed with
				// HMAC-MD5 keyed by the password, and the answer is "user hexdigest" in base64.
				string challenge = Command("AUTH CRAM-MD5", "334").Substring(4).Trim();
				HMACMD5 hmac = new HMACMD5(Encoding.UTF8.GetBytes(Password));
				byte[] hash = hmac.ComputeHash(Convert.FromBase64String(challenge));
				string hex = BitConverter.ToString(hash).Replace("-", "").ToLower();
				Command(base64(UserId + " " + hex), "235");
			}
			else if (AuthLOGIN && caps.Contains("LOGIN"))
			{
				Command("AUTH LOGIN", "334");
				Command(base64(UserId), "334");
				Command(base64(Password), "235");
			}
			else if (AuthPLAIN && caps.Contains("PLAIN"))
			{
				// PLAIN sends NUL, user, NUL, password as one base64 initial response.
				Command("AUTH PLAIN " + base64("\0" + UserId + "\0" + Password), "235");
			}
			else
			{
				throw new MstaMailSocketException("SMTPサーバーは指定の認証方式をサポートしていません。");
			}
		}

		private static string base64(string text)
		{
			return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
		}

		/// <remarks>
		/// メッセージを送信する。message はメールソースのバイト列(ヘッダと本文、ドット・スタッフィング済み)。
		/// </remarks>
		public void SendMessage(string from, string[] recipients, byte[] message)
		{
			Command("MAIL FROM:<" + from + ">", "250");
			foreach (string rcpt in recipients)
			{
				// The "25" prefix accepts both 250 and 251 replies.
				Command("RCPT TO:<" + rcpt + ">", "25");
			}
			Command("DATA", "354");

			// メールソースは AstMailMessageWriter が行頭の "." を ".." にして保存しているので、そのまま送る
			MemoryStream ms = new MemoryStream();
			ms.Write(message, 0, message.Length);
			// A CRLF is added when the message does not end with one, so the terminating "." sits
			// on its own line.
			if (message.Length < 2 || message[message.Length - 2] != (byte)'\r' || message[message.Length - 1] != (byte)'\n')
			{
				ms.Write(Encoding.ASCII.GetBytes(CRLF), 0, 2);
			}
			ms.Write(Encoding.ASCII.GetBytes("." + CRLF), 0, 3);
			// Only the byte count is logged, not the message.
			write(ms.ToArray(), "(message " + message.Length + " bytes)");
			Command(null, "250");
		}

		/// <summary>
		/// Sends QUIT when connected and releases the socket. Returns false if that threw.
		/// </summary>
		public bool Close()
		{
			try
			{
				// When no connection was made, true is returned; the finally block still clears
				// both fields.
				if (mTC == null) { return true; }
				if (mNS != null)
				{
					// QUIT is sent without reading a reply.
					write(Encoding.ASCII.GetBytes("QUIT" + CRLF), "QUIT");
				}
				return true;
			}
			catch (Exception e)
			{
				MstaLog.outLog(MstaLog.LOG_LVL.WARNING, "SMTP Close Error :" + e.Message, e);
				return false;
			}
			finally
			{
				if (mNS != null) { mNS.Close(); }
				if (mTC != null) { mTC.Close(); }
				mNS = null;
				mTC = null;
			}
		}

		/// <summary>
		/// Sends one command line (none when null) and reads the reply; a reply code that does not
		/// start with expect throws.
		/// </summary>
		private string Command(string text, string expect)
		{
			if (text != null)
			{
				write(Encoding.ASCII.GetBytes(text + CRLF), inAuth ? "(auth)" : text);
			}
			string res = ReceiveText();
			if (!res.StartsWith(expect))
			{
				MstaLog.outLog(MstaLog.LOG_LVL.WARNING, "SMTP サーバーエラー: " + res);
				throw new MstaMailSocketException("SMTP サーバーエラー Message：" + res);
			}
			return res;
		}

		private void write(byte[] buf, string logText)
		{
			try
			{
				mNS.Write(buf, 0, buf.Length);
			}
			catch (Exception e)
			{
				MstaLog.outLog(MstaLog.LOG_LVL.WARNING, "Mail SMTP SendText Error :" + e.Message, e);
				throw new MstaMailSocketException(e.Message, e);
			}
			MstaLog.outLog(MstaLog.LOG_LVL.MAIL, "SEND>> : " + logText);
		}

		/// <remarks>
		/// 応答を受信する。複数行("250-...")の場合は最後の行("250 ...")まで読む。
		/// </remarks>
		private string ReceiveText()
		{
			StringBuilder result = new StringBuilder();
			byte[] buf = new byte[1];
			try
			{
				while (true)
				{
					// One byte is read at a time so nothing beyond the reply is consumed from the
					// stream.
					int readCnt = mNS.Read(buf, 0, 1);
					if (readCnt == 0)
					{
						throw new MstaMailSocketException("SMTPサーバーから切断されました。");
					}
					result.Append((char)buf[0]);
					string s = result.ToString();
					if (s.EndsWith(CRLF))
					{
						// Finds where the last line starts; for a single line, -1 + 2 gives 1,
						// which is reset to 0. With "250-A\r\n250 B\r\n" the start is 7 and s[10]
						// is a space, so reading stops; a "-" there means more lines follow.
						int lineStart = s.LastIndexOf(CRLF, s.Length - 3) + 2;
						if (lineStart < 2) { lineStart = 0; }
						if (s.Length - lineStart < 4 + 2 || s[lineStart + 3] != '-')
						{
							break;
						}
					}
				}
			}
			catch (MstaMailSocketException) { throw; }
			catch (Exception e)
			{
				MstaLog.outLog(MstaLog.LOG_LVL.WARNING, "Mail SMTP ReceiveText Error :" + e.Message, e);
				throw new MstaMailSocketException(e.Message, e);
			}
			MstaLog.outLog(MstaLog.LOG_LVL.MAIL, "RECV<< : " + result);
			return result.ToString();
		}

		private void sslConnect()
		{
			try
			{
				SslStream sslStream = new SslStream(mNS, false, new RemoteCertificateValidationCallback(OnCertificateValidation));
				if (SslCliantCarUse)
				{
					// Certificates come from the current user's personal store, filtered to those
					// valid now, with revocation checking on.
					X509Store store = new X509Store("MY", StoreLocation.CurrentUser);
					store.Open(OpenFlags.OpenExistingOnly);
					sslStream.AuthenticateAsClient(Server,
						store.Certificates.Find(X509FindType.FindByTimeValid, DateTime.Now, false),
						System.Security.Authentication.SslProtocols.Default, true);
				}
				else
				{
					sslStream.AuthenticateAsClient(Server);
				}
				mNS = sslStream;
			}
			catch (Exception ex)
			{
				MstaLog.outLog(MstaLog.LOG_LVL.WARNING, "SSL接続エラー:" + ex.Message, ex);
				throw new MstaMailSocketException("SSL接続エラー :" + ex.Message, ex);
			}
		}

		private bool OnCertificateValidation(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
		{
			// The server certificate is accepted only when there are no policy errors at all.
			if (errors != SslPolicyErrors.None)
			{
				MstaLog.outLog(MstaLog.LOG_LVL.WARNING, "Server Certificate Validation Error: " + errors.ToString());
				return false;
			}
			return true;
		}
	}
}
