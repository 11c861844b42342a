using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Mirilix.Studio.Data.Authentication
{
    /// <summary>
    /// This abstract class is used to check if a password meets certain guidelines.
    /// It is used by the simple and complex password checkers to compare a known good 
    /// regular expression to the password.  This abstract class should not be used by
    /// it self.  It is only to be derived from, it provides default values for all of
    /// it's parameters, but there is no reason that the defaults should be used.
    /// </summary>
    public abstract class APasswordComplexityChecker
    {
        protected string passwordRequirementsPattern;

        /// <summary>
        /// The minimum number of characters that a password can be and still be acceptable.
        /// We can litterally accept 1 character passwords, it's up to security policies to 
        /// reject them.  This is useful because if there is a password policy that is in
        /// effect then it should be reflected in this class and in the regular expression
        /// pattern.
        /// </summary>
        protected int minimumPasswordLength = 8;

        /// <summary>
        /// This is the maximum number of characters that a password can be to be 
        /// acceptable.
        /// </summary>
        protected int maximumPasswordLength = 32;

        /// <summary>
        /// The regular expression object is used to match a
        /// password with a predefined set of rules.
        /// </summary>
        protected Regex complexityRegex;

        /// <summary>
        /// A simple public accessor method to expose the 
        /// minimum password length.  This is useful if the
        /// client wants to display the minimum password requirements
        /// to the user.
        /// </summary>
        public int MinimumLength
        {
            get { return minimumPasswordLength; }
        }
     
        #region Error Properties

        /// <summary>
        /// A message that can be presented to the user if
        /// the password doesn't meet the password requirements.
        /// </summary>
        public string ErrorMessage
        {
            get;
            protected set;
        }

        /// <summary>
        /// A error code that can be returned to the caller if
        /// the password doesn't meet the password requirements.
        /// </summary>
        public int ErrorCode
        {
            get;
            protected set;
        }
        #endregion Error Properties

        /// <summary>
        /// The regular expression object that is used to check for
        /// password compliance.  This property is merely an accessor
        /// to support a clean serialization.
        /// </summary>
        public Regex ComplexityRegex
        {
            get
            {
                if (complexityRegex == null)
                {
                    // The pattern is compiled once, on first access, and the same instance is
                    // returned afterwards, so setting Pattern after this point has no effect on
                    // matching. A null pattern makes the Regex constructor throw here.
                    complexityRegex = new Regex(passwordRequirementsPattern, RegexOptions.Compiled);
                }
                return complexityRegex;
            }
        }

        /// <summary>
        /// The password requirements pattern is exposed as a public property
        /// to help with serialization.  It is recommended that clients use the 
        /// ComplexityRegex property instead of accessing the pattern directly.
        /// </summary>
        public string Pattern
        {
			get { return passwordRequirementsPattern; }
			protected set { passwordRequirementsPattern = value; }
		}

        /// <summary>
        /// This is the main matching routine.  It returns true if the password
        /// matches the rules established by this class.  If the password does not
        /// match the requirements then it returns a false and expects the caller
        /// to call the ErrorCode function to find out the error that caused the
        /// failure.
        /// </summary>
        /// <param name="password">The user's selected password.</param>
        /// <returns>Returns true if the password meets all the password requirements.</returns>
        public bool MeetsRequirements(string password)
        {
            // ErrorCode and ErrorMessage are set in the constructor and are not changed by a
            // failed check, so every failure reports the same code and message.
            bool ret = true;

            // Null and empty passwords are rejected before the regex is used, so ComplexityRegex
            // is never built for them.
            if (String.IsNullOrEmpty(password))
            {
                ret = false;
            }
            else if (password.Length >= MinimumLength)
            {
                // Match succeeds if any part of the password matches, so the pattern needs its own
                // anchors if the whole password has to conform.
                Match match = ComplexityRegex.Match(password);
                ret = match.Success;
            }
            else
            {
                // A non-empty password shorter than MinimumLength fails without the regex being
                // run.
                ret = false;
            }

            return ret;
        }
    }
}
