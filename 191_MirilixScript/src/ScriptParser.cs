using System.Collections.Generic;

using Mirilix.Script.Commands;
using DradeZa.Util;
using Mirilix.Core.PDF;

namespace Mirilix.Script
{
    /// <summary>
    /// Parser for the scripting language.
    /// Parses and executes scripts.
    /// </summary>
    public class ScriptParser
    {
        internal const int SUCCESS = 0;
        internal const int ERROR_PARSE_FAILED = -1;		//Unable to parse text entered
        internal const int ERROR_CMD_FAILED = -2;		//Command execution failed (Likely not enough information for the command)
        internal const int ERROR_EXCEPTION = -3;		//Command execution failed (Typically File Exceptions)
        /// <summary>
        /// The codes are negative except SUCCESS, which is 0. Callers that only test for SUCCESS
        /// treat every failure alike.
        /// </summary>
        internal const int ERROR_UNREGISTERED = -4;     //The Trial Has Expired!

        //The engine this parser is optimized for.
        private ScriptEngine m_oScriptEngine;

        //The arguments passed to the script, allows replacement onthe fly without rebuilding the script engine.
        private List<string> m_oArguments;

        /// <summary>
        /// Parser for the Mirilix Scripting Engine
        /// </summary>
        /// <param name="pScriptEngine">Engine to parse for/with</param>
        /// <param name="pArguments">Arguments to replace in the script</param>
        public ScriptParser(ScriptEngine pScriptEngine, List<string> pArguments)
        {
            m_oScriptEngine = pScriptEngine;
            // The list is held by reference, so later changes to the caller's list show up in the
            // next parse.
            m_oArguments = pArguments;
        }

        /// <summary>
        /// Parser for the Mirilix Scripting Engine
        /// </summary>
        /// <param name="pScriptEngine"></param>
        public ScriptParser(ScriptEngine pScriptEngine) : this(pScriptEngine, new List<string>()) { }

        /// <summary>
        /// Update the arguments list that is accepted
        /// </summary>
        /// <param name="pArguments"></param>
        public void UpdateArguments(List<string> pArguments)
        {
            // A null list is accepted. Every "argN" placeholder then fails as out of range.
            m_oArguments = pArguments;
        }

        /// <summary>
        /// Execute the given script
        /// </summary>
        /// <param name="pCmd"></param>
        /// <returns></returns>
        public int Execute(string pScript)
        {
            int iResult = SUCCESS;
            if (!TryParse(pScript, ScriptCmdTypeEnum.Normal, out List<ASCmd> oCommands, out bool bRequiresFullRebuild, out string sParseErrorMessage, out int nErrorLine))
            {
                iResult = ERROR_PARSE_FAILED;
                // When parsing fails, the commands parsed before the error are still in the list.
                // The report names the failing command as that count plus one, counting from one.
                WriteParseError(oCommands, sParseErrorMessage);
            }

            if (iResult == SUCCESS)
            {
                // Run writes any return values to the console itself, so Execute returns only the
                // code.
                iResult = Run(oCommands, out _);
            }

            return iResult;
        }

        /// <summary>
        /// Returns whether the given script is valid.
        /// </summary>
        /// <param name="pScript"></param>
        /// <param name="pSupportedCommands"></param>
        /// <param name="pError"></param>
        /// <param name="pErrorLine"></param>
        /// <returns></returns>
        public bool TryParse(string pScript, ScriptCmdTypeEnum pSupportedCommands, out string pError, out int pErrorLine)
        {
            bool bDummy;
            var lstCommands = new List<ASCmd>();
            // The list created here is replaced by TryParse through the out parameter, so it is
            // never used.
            return TryParse(pScript, pSupportedCommands, out lstCommands, out bDummy, out pError, out pErrorLine);
        }

        /// <summary>
        /// Returns whether the given script is valid.
        /// </summary>
        /// <param name="pScript"></param>
        /// <param name="pRequiresFullRebuild"></param>
        /// <param name="pError"></param>
        /// <param name="pErrorLine"></param>
        /// <returns></returns>
        public bool TryParse(string pScript, ScriptCmdTypeEnum pSupportedCommands, out bool pRequiresFullRebuild, out string pError, out int pErrorLine)
        {
            List<ASCmd> oDummy = new List<ASCmd>();
            return TryParse(pScript, pSupportedCommands, out oDummy, out pRequiresFullRebuild, out pError, out pErrorLine);
        }

        /// <summary>
        /// Returns whether the given script is valid.
        /// Attempts to create the commands described in the given script.
        /// </summary>
        /// <param name="pScript"></param>
        /// <param name="pCommands"></param>
        /// <param name="pRequiresFullRebuild"></param>
        /// <param name="pError"></param>
        /// <param name="pErrorLine"></param>
        internal bool TryParse(string pScript, ScriptCmdTypeEnum pSupportedCommands, out List<ASCmd> pCommands, out bool pRequiresFullRebuild, out string pError, out int pErrorLine)
        {
            // Every out value is set before any work is done, so on failure callers get an empty
            // or partial command list and never null.
            pCommands = new List<ASCmd>();
            pRequiresFullRebuild = false;
            pError = null;
            pErrorLine = -1;

            System.Text.StringBuilder oSb = new System.Text.StringBuilder();
            string sCommand = null;
            List<string> oParameters = new List<string>();
            bool bEscapeNext = false;
            int iParenthesisCnt = 0;
            bool bInQuotes = false;
            bool bInSingleQuotes = false;
            bool bInComment = false;

            if (m_oScriptEngine.Debug)
            {
                m_oScriptEngine.Out.WriteLine("Parse.Begin");
                m_oScriptEngine.Out.WriteLine();
            }

            int iLn = 0;
            int iCol = 0;
            int iCharIndex = -1;
            int iStartIndex = -1;
            try
            {
                // A null script throws here. The finally block below still prints the debug
                // trailer.
                foreach (char cChar in pScript)
                {
                    ++iCharIndex;
                    //Up our col count, if we hit an enter, (use the entire enter seq in the count however)
                    ++iCol;

                    //Quotes must be handled first to avoid conflict with the return check below.
                    if (bInQuotes || bInSingleQuotes)
                    {
                        //Handle quotes
                        switch (cChar)
                        {
                            // '|' is the escape character, and "||" produces a single '|'.
                            case '|': //Escape character
                                {
                                    if (bEscapeNext)
                                    {
                                        oSb.Append(cChar);
                                        bEscapeNext = false;
                                    }
                                    else
                                    {
                                        bEscapeNext = true;
                                    }
                                    continue;
                                }
                            case '\'': //Single quote
                                {
                                    // Inside double quotes a single quote is plain text. It closes
                                    // the string only when the string was opened with a single
                                    // quote.
                                    if (bEscapeNext || bInQuotes)
                                    {
                                        oSb.Append(cChar);
                                        bEscapeNext = false;
                                    }
                                    else
                                    {
                                        bInSingleQuotes = false; //End of quoted text
                                    }
                                    continue;
                                }
                            case '"': //Double quote
                                {
                                    if (bEscapeNext || bInSingleQuotes)
                                    {
                                        oSb.Append(cChar);
                                        bEscapeNext = false;
                                    }
                                    else
                                    {
                                        bInQuotes = false;      //End of quoted Text
                                    }
                                    continue;
                                }
                            // The character 'r' is always appended. When it follows '|', the '|'
                            // is kept first, so "|r" stays as those two characters for the command
                            // to read.
                            case 'r':
                                {
                                    if (bEscapeNext)
                                    {
                                        oSb.Append('|');
                                        bEscapeNext = false;
                                    }
                                    oSb.Append('r'); //CAN'T replace directly with a \r as that's how we track lines.
                                    continue;
                                }
                            // Newlines inside quotes are kept in the value, but they still advance
                            // the line count so later errors report the right line.
                            case '\n':
                                {
                                    iCol = 0;
                                    ++iLn;
                                    break;
                                }
                            case '\r':
                                {
                                    --iCol; //Don't count return chars
                                    break;
                                }
                        }

                        // An escape before any character other than '|', a quote or 'r' is a parse
                        // error. So "|n" fails instead of turning into a newline.
                        if (bEscapeNext)//Deal with escape failures
                        {
                            pError = Position(iLn, iCol) + "Cannot escape \'" + cChar + "\' (" + ((int)cChar) + ")";
                            pErrorLine = iLn;
                            return false;
                        }
                        else
                        {
                            oSb.Append(cChar);
                        }
                        continue;
                    }

                    //If we are in a comment, just look for new lines.
                    if (bInComment)
                    {
                        // A comment runs from '%' to the end of its line. The newline still counts
                        // as a line, and a lone '\r' also ends the comment.
                        switch (cChar)
                        {
                            case '\n':
                                {
                                    iCol = 0;
                                    ++iLn;
                                    bInComment = false;
                                    continue;
                                }
                            case '\r':
                                {
                                    --iCol;
                                    bInComment = false;
                                    continue;
                                }
                        }
                        continue;
                    }

                    switch (cChar)
                    {
                        //Here we are not in quotes
                        case '"':
                            {
                                // An opening quote adds nothing to the buffer, so an empty quoted
                                // string "" becomes an empty parameter.
                                bInQuotes = true;
                                break;
                            }
                        case '\'':
                            {
                                bInSingleQuotes = true;
                                break;
                            }
                        case '(':
                            {
                                // Only the outermost '(' ends the command name. Nested parentheses
                                // raise the depth but are themselves dropped from the text.
                                if (iParenthesisCnt == 0)
                                {
                                    sCommand = oSb.ToString();
                                    // For "Open(" starting at index 0, '(' is at index 4, so the
                                    // start is 4 - 4 = 0, the index of the name's first character.
                                    iStartIndex = iCharIndex - sCommand.Length;

                                    //Must have command string
                                    if (string.IsNullOrEmpty(sCommand))
                                    {
                                        pError = Position(iLn, iCol) + "Empty Command";
                                        pErrorLine = iLn;
                                        return false;
                                    }
                                    oSb.Length = 0;
                                }
                                ++iParenthesisCnt;

                                break;
                            }
                        case ')':
                            {
                                --iParenthesisCnt;
                                if (iParenthesisCnt == 0)
                                {
                                    // An empty last parameter is kept only after a comma, so "F()"
                                    // has no parameters but "F(a,)" has two, "a" and "".
                                    string sParam = oSb.ToString().Trim();
                                    if (string.IsNullOrEmpty(sParam))
                                    {
                                        if (oParameters.Count > 0)
                                        {
                                            oParameters.Add(sParam);
                                        }
                                    }
                                    else
                                    {
                                        oParameters.Add(sParam);
                                    }

                                    //Replace Arguments
                                    for (int i = 0; i < oParameters.Count; ++i)
                                    {
                                        string sTemp = oParameters[i];
                                        // Replacement runs on the text after quotes are removed,
                                        // so a quoted "arg1" is replaced too. A value that was put
                                        // in is not checked for placeholders again.
                                        if (sTemp.ToLower().StartsWith("arg"))
                                        {
                                            // "arg" must be followed by an integer, so "argument"
                                            // fails the parse instead of passing through.
                                            // int.TryParse also accepts a sign and surrounding
                                            // spaces.
                                            if (int.TryParse(sTemp.Substring(3), out int iArg))
                                            {
                                                if (iArg >= 0 && m_oArguments != null && iArg < m_oArguments.Count)
                                                {
                                                    oParameters[i] = m_oArguments[iArg];
                                                }
                                                else
                                                {
                                                    pError = Position(iLn, iCol) + "Argument out of range " + (iArg);
                                                    pErrorLine = iLn;
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                pError = Position(iLn, iCol) + "Invalid Argument Parameter '" + sTemp + "'";
                                                pErrorLine = iLn;
                                                return false;
                                            }
                                        }
                                    }

                                    //Instantiate Command from parsed information
                                    ASCmd oCommand = ASCmd.Create(m_oScriptEngine, sCommand, oParameters);

                                    //Ensure the command is described accurately
                                    if (oCommand == null)
                                    {
                                        pError = Position(iLn, iCol) + "Unknown Command '" + sCommand + "'";
                                        pErrorLine = iLn;
                                        return false;
                                    }
                                    else if ((pSupportedCommands & oCommand.CmdType) == 0)
                                    {
                                        pError = Position(iLn, iCol) + "Unsupported Command '" + sCommand + "'";
                                        pErrorLine = iLn;
                                        return false;
                                    }
                                    //Set the line number for debugging purposes.
                                    oCommand.SetParseLocation(iStartIndex, iCharIndex);

                                    if (m_oScriptEngine.Debug)
                                    {
                                        m_oScriptEngine.Out.WriteLine("    " + oCommand.ToString());
                                    }

                                    pCommands.Add(oCommand);
                                    if (oCommand.RequiresFullRebuild)
                                        pRequiresFullRebuild = true;

                                    //Reset Parsing vars for next command
                                    sCommand = null;
                                    oParameters = new List<string>();
                                    oSb.Length = 0;
                                }
                                // This is reached only when a ')' comes with no open '(' at all,
                                // because the depth drops below zero only then.
                                if (iParenthesisCnt < 0)
                                {
                                    pError = Position(iLn, iCol) + "Unbalanced Parenthesis";
                                    pErrorLine = iLn;
                                    return false;
                                }
                                break;
                            }
                        case ',':
                            {
                                // Commas are only allowed at the top level of the argument list. A
                                // comma outside any command or inside nested parentheses fails the
                                // parse.
                                if (iParenthesisCnt == 1)
                                {
                                    oParameters.Add(oSb.ToString().Trim());
                                    oSb.Length = 0;
                                }
                                else
                                {
                                    pError = Position(iLn, iCol) + "Malformed Command ',' is Invalid";
                                    pErrorLine = iLn;
                                    return false;
                                }
                                break;
                            }
                        case '%':
                            {
                                bInComment = true;
                                break;
                            }
                        case '\n':
                            {
                                iCol = 0;
                                ++iLn;
                                break;
                            }
                        case '\r':
                            {
                                --iCol; //Don't count return chars
                                break;
                            }
                        // These listed characters take the default branch with no special
                        // handling, so they are appended like any other non-space character.
                        case '#':
                        case '$':
                        case '&':
                        case '*':
                        case '+':
                        default:
                            {
                                //No whitespace except in quotes
                                if (!char.IsWhiteSpace(cChar))
                                {
                                    oSb.Append(cChar);
                                }
                                break;
                            }
                    }
                }

                // Errors found at the end of input report the position of the last character read.
                if (bInSingleQuotes)
                {
                    pError = Position(iLn, iCol) + "Unbalanced Single Quotes";
                    pErrorLine = iLn;
                    return false;
                }

                if (bInQuotes)
                {
                    pError = Position(iLn, iCol) + "Unbalanced Double Quotes";
                    pErrorLine = iLn;
                    return false;
                }

                if (iParenthesisCnt > 0)
                {
                    pError = Position(iLn, iCol) + "Unbalanced Parenthesis";
                    pErrorLine = iLn;
                    return false;
                }

                // Text left after the last ')' is a command with no parentheses.
                if (!string.IsNullOrEmpty(oSb.ToString().Trim()))
                {
                    pError = Position(iLn, iCol) + "Malformed Command '" + oSb.ToString().Trim() + "' Missing Parenthesis";
                    pErrorLine = iLn;
                    return false;
                }

                return true;
            }
            finally
            {
                if (m_oScriptEngine.Debug)
                {
                    m_oScriptEngine.Out.WriteLine();
                    m_oScriptEngine.Out.WriteLine("Parse.End");
                }
            }
        }

        private string Position(int ln, int col)
        {
            return "Ln " + ln + " Col " + col + ": ";
        }

        private void WriteParseError(List<ASCmd> pCommands, string pError)
        {
            // Adding one names the command the parser was reading, counting from one.
            int iCmd = pCommands.Count + 1;
            System.Text.StringBuilder oSb = new System.Text.StringBuilder();
            oSb.Append("Parse.Error CMD:");
            oSb.Append(iCmd);
            oSb.Append(" ");
            oSb.Append(pError);
            m_oScriptEngine.Out.WriteLine(oSb.ToString());
        }

        /// <summary>
        /// Internal method used by ScriptEngine to execute files and scripts
        /// </summary>
        /// <param name="pCommands"></param>
        /// <returns></returns>
        internal int Run(List<ASCmd> pCommands, out int pCmdFailedIndex)
        {
            pCmdFailedIndex = -1;
            bool bDebug = m_oScriptEngine.Debug;
            if (bDebug)
            {
                m_oScriptEngine.Out.WriteLine("Run.Begin");
            }

            try
            {
                // Commands run in order, and the first one that fails stops the rest. Those that
                // ran before it keep their effects.
                foreach (ASCmd oCmd in pCommands)
                {
                    // The counter goes up before each command runs, so if a command fails or
                    // throws it holds that command's zero-based index.
                    ++pCmdFailedIndex;
                    if (!oCmd.Run(out List<string> pReturnValues))
                    {
                        return ERROR_CMD_FAILED;
                    }
                    else if (pReturnValues != null)
                    {
                        // Return values go straight to the console as a count line followed by one
                        // value per line, whatever Out is set to.
                        System.Console.Out.WriteLine(pReturnValues.Count);
                        foreach (string s in pReturnValues)
                        {
                            System.Console.Out.WriteLine(s);
                        }
                    }
                }
                // It is reset only when every command succeeded, so -1 means the whole run
                // completed.
                pCmdFailedIndex = -1;
                if (bDebug)
                {
                    m_oScriptEngine.Out.WriteLine("Run.SUCCESS");
                }
            }
            finally
            {
                if (bDebug)
                {
                    m_oScriptEngine.Out.WriteLine("Run.End");
                }
            }
            return SUCCESS;
        }

        /// <summary>
        /// Runs the given commands and returns a ScriptResult object with CommandResults for each command (with Return Values if the command generates them)
        /// </summary>
        /// <param name="pCommands"></param>
        /// <returns></returns>
        public ScriptResult Run(List<ASCmd> pCommands)
        {
            ScriptResult scriptResult = new ScriptResult();
            scriptResult.CmdFailedIndex = -1;
            bool bDebug = m_oScriptEngine.Debug;
            if (bDebug)
            {
                m_oScriptEngine.Out.WriteLine("Run.Begin");
            }

            try
            {
                foreach (ASCmd oCmd in pCommands)
                {
                    scriptResult.CmdFailedIndex++;
                    List<string> returnValues = null;
                    // Each command's result, including the one that fails, is stored before its
                    // failure is checked. So the last entry belongs to the failing command.
                    bool result = oCmd.Run(out returnValues);
                    ScriptCommandResult cmdResult = new ScriptCommandResult { ReturnValues = returnValues, CommandName = oCmd.Name };
                    scriptResult.CommandResults.Add(cmdResult);
                    if (!result)
                    {
                        scriptResult.Error = ERROR_CMD_FAILED;
                        return scriptResult;
                    }
                }
                // If a command throws, the exception passes out of this method and the partly
                // filled result is not returned.
                scriptResult.CmdFailedIndex = -1;
                if (bDebug)
                {
                    m_oScriptEngine.Out.WriteLine("Run.SUCCESS");
                }
            }
            finally
            {
                if (bDebug)
                {
                    m_oScriptEngine.Out.WriteLine("Run.End");
                }
            }
            return scriptResult;
        }


        /// <summary>
        /// Internal method used by ScriptEngine to execute files and scripts
        /// </summary>
        /// <param name="pCommands"></param>
        /// <returns></returns>
        internal int Run(ASCmd pCommand, out List<string> pReturnValues)
        {
            // Exceptions from the command pass straight to the caller, and only a false result is
            // turned into ERROR_CMD_FAILED.
            if (!pCommand.Run(out pReturnValues))
            {
                return ERROR_CMD_FAILED;
            }
            return SUCCESS;
        }
    }

    /// <summary>
    /// Represents the result of executing a script.
    /// </summary>
    public class ScriptResult
    {
        /// <summary>
        /// Create an instance of ScriptResult
        /// </summary>
        public ScriptResult()
        {
            CommandResults = new List<ScriptCommandResult>();
            CmdFailedIndex = -1;
            Error = ScriptParser.SUCCESS;
            ErrorMessage = string.Empty;
            // ErrorLine starts at 0, while the engine sets failure lines as one-based values or
            // -1.
            ErrorLine = 0;
        }

        /// <summary>
        /// Get ScriptCommandResult list for each command processed by ScriptParser
        /// </summary>
        public List<ScriptCommandResult> CommandResults { get; set; }

        /// <summary>
        /// Get index of command that failed or -1 if no command failed
        /// </summary>
        public int CmdFailedIndex { get; set; }

        /// <summary>
        /// Get error value: 0 = success, -1 = parser error, -2 = command execution error
        /// </summary>
        public int Error { get; set; }

        /// <summary>
        /// Get error message
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Get error line in script where parse or execution failed
        /// </summary>
        public int ErrorLine { get; set; }
    }

    /// <summary>
    /// Represents the result returned by a command after it exectues
    /// </summary>
    public class ScriptCommandResult
    {
        /// <summary>
        /// Get the values returned by the command, or null if the command doesn't return a value
        /// </summary>
        public List<string> ReturnValues { get; set; }
        /// <summary>
        /// Get the name of the command
        /// </summary>
        public string CommandName { get; set; }
    }
}
