using System;
using System.Text;
using Demeanor;


namespace Mirilix.Q.API
{
    /// <summary>
    /// Exception carrying a numeric error code alongside the message, used to return Job Server
    /// errors to applications.
    /// </summary>
    public class QException : Exception
    {
        /// <summary>
        /// Zero when built from the message-only constructor, so zero cannot tell "no code given"
        /// apart from a server code of zero.
        /// </summary>
        public int ErrorCode { get; set; }

        /// <summary>
        /// Exception used to return Job Server errors to applications.
        /// </summary>
        /// <param name="exceptionMessage">Description of the exception that occurred.</param>
        public QException(string exceptionMessage)
            : base(exceptionMessage)
        {
            this.ErrorCode = 0;
        }

        /// <summary>
        /// Exception used to return Job Server errors to applications.
        /// </summary>
        /// <param name="errorCode">The error code associated with the exception.</param>
        /// <param name="exceptionMessage">Description of the exception that occurred.</param>
        public QException(int errorCode, string exceptionMessage) : base(exceptionMessage)
        {
            this.ErrorCode = errorCode;
        }

        /// <summary>
        /// The output puts the error code before the base exception text, so logs show the code
        /// without parsing the message.
        /// </summary>
        public override string ToString()
        {
            StringBuilder exception = new StringBuilder();

            // The format string is decoded at runtime and takes two arguments: the error code
            // first, then the base ToString text with its stack trace.
            exception.AppendFormat(StringEncryptor.decrypt("ᒮᓛᓛᓘᓛᒬᓘᓍᓎᒣᒉᓤᒙᓦᒤᒉᓤᒚᓦ"), this.ErrorCode, base.ToString());

            return exception.ToString();
        }
    }
}
