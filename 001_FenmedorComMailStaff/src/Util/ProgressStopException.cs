/*
 * An ApplicationException subclass whose constructors hand a message, and optionally the causing
 * exception, straight to the base.
 */
using System;

namespace Fenmedor.Com.MailStaff.Util
{
    public class ProgressStopException : ApplicationException
    {
        public ProgressStopException(string message)
            : base(message)
        { }
        public ProgressStopException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
