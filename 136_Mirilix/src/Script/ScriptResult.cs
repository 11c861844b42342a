using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Mirilix.Core.Utilities;
using Mirilix.Core.Graphics;
using DradeZa;

namespace Mirilix.Script
{
    /// <summary>
    /// Outcome of a script run: one entry per command that produced output, plus the error code,
    /// message and line.
    /// </summary>
    public class ScriptResult
    {
        private List<ScriptCommandResult> mCommandResults;
        /// <summary>
        /// Results from each command in the script.
        /// </summary>
        public List<ScriptCommandResult> CommandResults 
        {
            get { return mCommandResults; } 
            set { mCommandResults = value; } 
        }

        /// <summary>
        /// -1 means no command failed. The constructor sets it, so 0 always names a real command.
        /// </summary>
        private int mCmdFailedIndex;
        /// <summary>
        /// Index of the failed script. 
        /// Check this value to determine which command failed.
        /// </summary>
        public int CmdFailedIndex 
        {
            get { return mCmdFailedIndex; }
            set { mCmdFailedIndex = value; }
        }

        private int mError;
        /// <summary>
        /// Error Code
        /// </summary>
        public int Error 
        {
            get { return mError; } 
            set { mError = value; } 
        }

        private string mErrorMessage;
        /// <summary>
        /// Description of Error
        /// </summary>
        public string ErrorMessage 
        {
            get { return mErrorMessage; }
            set { mErrorMessage = value; }
        }
        private int mErrorLine;
        /// <summary>
        /// Error Line
        /// </summary>
        public int ErrorLine
        {
            get { return mErrorLine; }
            set { mErrorLine = value; }
        }

        /// <summary>
        /// The defaults describe a successful run with no output: an empty list, no failed index,
        /// error 0 and an empty message.
        /// </summary>
        public ScriptResult()
        {
            CommandResults = new List<ScriptCommandResult>();
            CmdFailedIndex = -1;
            Error = 0;
            ErrorMessage = string.Empty;
            ErrorLine = 0;
        }
    }

    /// <summary>
    /// Results of a command.
    /// </summary>
    public class ScriptCommandResult
    {
        /// <summary>
        /// This class has no constructor, so CommandName and ReturnValues stay null until they are
        /// assigned. Readers must check for null, not only for an empty list.
        /// </summary>
        private string mCommandName;
        /// <summary>
        /// Name of the command including parameters.
        /// </summary>
        public string CommandName 
        {
            get { return mCommandName; }
            set { mCommandName = value; }
        }

        private List<string> mReturnValues;
        /// <summary>
        /// Values returned from a command.
        /// Many commands have zero return values
        /// </summary>
        public List<string> ReturnValues 
        {
            get { return mReturnValues; }
            set { mReturnValues = value; }
        }
    }
}
