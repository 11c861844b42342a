namespace Mirilix.XFA.DataAccess
{
    using System;
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Provides DSN connection string parsing functionality.
    /// </summary>
    internal class XFADSNConnectionString : IXFAConnectionString
    {
        /// DSN capture regex
        public const string DSNCaptureRegex = "^.*Data Source=(?<DSN>.*?)(?:\\;.*)?$";

        /// UID capture regex
        public const string UIDCaptureRegex = "^.*User Id=(?<UID>.*?)(?:\\;.*)?$";

        /// PSW capture regex
        public const string PSWCaptureRegex = "^.*Password=(?<PSW>.*?)(?:\\;.*)?$";

        /// Default user name.
        public const string DefaultUserName = "Admin";

        /// DefaultPassword
        public const string DefaultPassword = "";

        /// <summary>
        /// Initializes a new instance of the <see cref="XFADSNConnectionString" /> class.
        /// </summary>
        /// <param name="dsnConnectionString">The DSN connection string.</param>
        /// <exception cref="System.ArgumentNullException">dsnConnectionString</exception>
        public XFADSNConnectionString(string dsnConnectionString)
        {
            if (string.IsNullOrWhiteSpace(dsnConnectionString))
            {
                throw new ArgumentNullException("dsnConnectionString");
            }

            this.Parse(dsnConnectionString);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="XFADSNConnectionString"/> class.
        /// </summary>
        /// <param name="userID">The user identifier.</param>
        /// <param name="password">The password.</param>
        /// <param name="dsn">The DSN.</param>
        public XFADSNConnectionString(string userID, string password, string dsn)
        {
            this.UserID = userID;
            this.Password = password;
            this.DSN = dsn;
        }

        /// <summary>Gets the user ID.</summary>
        /// <value>The user ID.</value>
        public string UserID { get; private set; }

        /// <summary>Gets the password.</summary>
        /// <value>The password.</value>
        public string Password { get; private set; }

        /// <summary>Gets the DSN.</summary>
        /// <value>The DSN.</value>
        public string DSN { get; private set; }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            var sb = new StringBuilder("Provider=SQLOLEDB;");
            sb.AppendFormat("User Id={0};", this.UserID);
            sb.AppendFormat("Password={0};", this.Password);
            sb.AppendFormat("DSN={0};", this.DSN);
            return sb.ToString();
        }

        /// <summary>
        /// Parses the specified connection string.
        /// </summary>
        /// <param name="connString">The connection string.</param>
        /// <exception cref="System.ArgumentException">connString</exception>
        private void Parse(string connString)
        {
            if (string.IsNullOrEmpty(connString))
            {
                throw new ArgumentException("connString");
            }

            var dsn = this.Capture(connString, DSNCaptureRegex);
            if (string.IsNullOrWhiteSpace(dsn))
            {
                throw new ArgumentException("connString");
            }

            var uid = this.Capture(connString, UIDCaptureRegex);
            var psw = this.Capture(connString, PSWCaptureRegex);

            this.DSN = dsn;
            this.UserID = string.IsNullOrWhiteSpace(uid) ? DefaultUserName : uid;
            this.Password = string.IsNullOrWhiteSpace(psw) ? DefaultPassword : psw;
        }

        /// <summary>
        /// Tries to capture specific parts of the connection string.
        /// </summary>
        /// <param name="input">The input string.</param>
        /// <param name="regexExpression">The regular expression.</param>
        /// <returns>Matched string or null.</returns>
        private string Capture(string input, string regexExpression)
        {
            var match = Regex.Match(input, regexExpression);
            if (match.Success && match.Groups.Count > 0)
            {
                return match.Groups[1].Value;
            }

            return null;
        }
    }
}
