/*
 * Signals an error in communicating with a mail server, and can keep the underlying exception as
 * InnerException.
 */
using System;

namespace Fenmedor.Com.MailStaff.Util
{
    /// <summary>
    /// メールサーバーとの通信エラー
    /// </summary>
    public class MstaMailSocketException : ApplicationException
    {
        public MstaMailSocketException(string message)
            : base(message)
        {
        }

        public MstaMailSocketException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
