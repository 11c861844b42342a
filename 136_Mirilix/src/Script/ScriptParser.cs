using System;
using System.Collections.Generic;
using System.Text;

using Mirilix.Script.Commands;

namespace Mirilix.Script
{
    /// <summary>
    /// Turns script text into ASCmd objects and runs them in order. The argument list supplies the
    /// values for argN placeholders at parse time, so a new list only affects later parses.
    /// </summary>
    public class ScriptParser
    {
        private ScriptEngine scriptEngine;
        private List<string> arguments;

        /// <summary>
        /// pArguments may be null. Any argN placeholder then fails with "Argument out of range"
        /// instead of throwing.
        /// </summary>
        public ScriptParser(ScriptEngine pScriptEngine, List<string> pArguments)
        {
            scriptEngine = pScriptEngine;
            arguments = pArguments;

        }

        public ScriptParser(ScriptEngine pScriptEngine) : this(pScriptEngine, new List<string>())
        {

        }

        /// <summary>
        /// Replaces the placeholder values for later Parse calls. Commands already parsed keep the
        /// values substituted when they were created.
        /// </summary>
        public void UpdateArguments(List<string> pArguments)
        {
            arguments = pArguments;
        }

        /// <summary>
        /// Executes a fully formed Script language program
        /// </summary>
        /// <param name="pScript">Script language program</param>
        /// <returns>0 on success, non zero on failure</returns>
        public int Execute(string pScript)
        {
            // Returns -1 when parsing fails and -2 when a command's Run returns false. Nothing
            // runs unless the whole script parses.
            int retVal = 0;
            // check the syntax and get the sorted command list
            List<ASCmd> cmdList;
            bool fullRebuildReq;
            string err;
            int errLine;
            if (!Parse(pScript, ScriptCmdTypeEnum.Normal, out cmdList, out fullRebuildReq, out err, out errLine))
            {
                retVal = -1;
                // On failure cmdList holds the commands that parsed before the error, so its count
                // locates the failing command.
                LogParseError(cmdList, err);
            }
            // if all is well execute the list of commands
            if (retVal == 0)
            {
                int failCmdIndex;
                retVal = RunCommands(cmdList, out failCmdIndex);
            }
            return retVal;
        }

        /// <summary>
        /// Parse a command script.
        /// </summary>
        /// <param name="pScript">Command script to evaluate</param>
        /// <param name="pSupportedCommands">Valid commands.</param>
        /// <param name="pError">Error string if parsing failed.</param>
        /// <param name="pErrorLine">Line number on which an error occured</param>
        /// <returns>true if pScript successfully parsed.</returns>
        public bool TryParse(string pScript, ScriptCmdTypeEnum pSupportedCommands, out string pError, out int pErrorLine)
        {
            // Ignored
            List<ASCmd> sortedCmds = new List<ASCmd>();
            bool ignored;

            // The parsed commands are discarded; only the parse outcome and the error are
            // returned.
            return Parse(pScript, pSupportedCommands, out sortedCmds, out ignored, out pError, out pErrorLine);
        }

        /// <summary>
        /// Parse a command script and determine if a full rebuild is required.
        /// </summary>
        /// <param name="pScript">Command script to evaluate.</param>
        /// <param name="pSupportedCommands">Valid commands.</param>
        /// <param name="pRequiresFullRebuild">True if the script contains commands that will require the script engine to perform a full render.</param>
        /// <param name="pError">Error string if parsing failed.</param>
        /// <param name="pErrorLine">Line number on which an error occured.</param>
        /// <returns>True if pScript successfully parsed, otherwise false.</returns>
        public bool TryParse(string pScript, ScriptCmdTypeEnum pSupportedCommands, out bool pRequiresFullRebuild, out string pError, out int pErrorLine)
        {
            // ignored
            List<ASCmd> sortedCmds = new List<ASCmd>();

            // Same as the other overload, but also reports whether any parsed command needs a full
            // rebuild.
            return Parse(pScript, pSupportedCommands, out sortedCmds, out pRequiresFullRebuild, out pError, out pErrorLine);
        }

        /// <summary>
        /// Parses the passed command string for supported commands 
        /// </summary>
        /// <param name="pScript">String to parse the command from</param>
        /// <param name="pSortedCmdList">A sorted list of the commands contained in the string</param>
        /// <param name="pError">Error string if unsuccessful</param>
        /// <param name="pErrorLine">Line number on which an error occured</param>
        /// <returns>True if the commands were parsed, else false.</returns>
        internal bool Parse(string pScript, ScriptCmdTypeEnum pSupportedCommands, out List<ASCmd> pCmdList, out bool pRequiresFullRebuild, out string pError, out int pErrorLine)
        {
            // assume failure
            pCmdList = new List<ASCmd>();
            // Every out value is set before the first return, so early error returns leave defined
            // values.
            pRequiresFullRebuild = false;
            pError = null;
            pErrorLine = -1;
            // Define a string builder instance that will store the bytes of the command.
            StringBuilder byteStore = new StringBuilder();
            // Define a variable to store the command structure
            string command = null;
            // Define a list of strings, which will store the arguments of a given command.
            List<string> cmdArgs = new List<string>();
            // Define some variables that will determine the parsing state of the script.
            bool escaping = false;
            int nestDepth = 0;
            bool apostropheString = false;
            bool quotatedString = false;
            bool isComment = false;

            // The finally block below writes "Parse.End" on every return path, including parse
            // errors.
            if (scriptEngine.Debug)
            {
                scriptEngine.Out.WriteLine("Parse.Begin");
                scriptEngine.Out.WriteLine();
            }

            // line is zero based and counts '\n' characters. col is one based within the line,
            // because it is incremented before each character is handled.
            int line = 0;
            int col = 0;
            // cmdCol is an offset into the whole script and is never reset per line. It starts at
            // -1, so the first character is offset 0.
            int cmdCol = -1;
            int cmdRow = -1;

            try
            {
                // Parse the string.
                foreach (char c in pScript)
                {
                    // cmdCol advances on every character, including those inside quotes and
                    // comments.
                    cmdCol++;
                    col++;
                    // if we are dealing with a literal delimiter
                    if (apostropheString || quotatedString)
                    {
                        switch (c)
                        {
                            // Inside a quoted literal '|' is the escape character. "||" yields one
                            // '|', "|'" and |" yield the quote, and "|r" is kept as the two
                            // characters '|' and 'r'. Escaping anything else is an error.
                            case '|':
                                if (escaping)
                                {
                                    byteStore.Append(c);
                                    escaping = false;
                                }
                                else
                                {
                                    escaping = true;
                                }
                                break;
                            case '\'':
                                // do we have an apolstrophe delimited literal
                                if (escaping || quotatedString)
                                {
                                    byteStore.Append(c);
                                    escaping = false;
                                }
                                else
                                {
                                    apostropheString = false;
                                }
                                break;
                            case '"':
                                // do you have a double quote delimited literal
                                if (escaping || apostropheString)
                                {
                                    byteStore.Append(c);
                                    escaping = false;
                                }
                                else
                                {
                                    quotatedString = false;
                                }
                                break;
                            // An escaped 'r' appends the '|' back before the 'r', so the escape
                            // sequence is preserved in the text.
                            case 'r':
                                if (escaping)
                                {
                                    byteStore.Append('|');
                                    escaping = false;
                                }
                                byteStore.Append('r');
                                break;
                            // Line breaks are kept in literal text. The line counter advances
                            // first, so an escape error here reports the new line at column 0.
                            case '\n':
                                col = 0;
                                line++;
                                if (escaping)
                                {
                                    pError = FormatErrorPosition(line, col) + "Cannot escape '" + c + "' (" + (int)c + ")";
                                    pErrorLine = line;
                                    return false;
                                }
                                byteStore.Append(c);
                                break;
                            // col was already incremented for this character. Decrementing it
                            // keeps "\r\n" from shifting column numbers.
                            case '\r':
                                col--;
                                if (escaping)
                                {
                                    pError = FormatErrorPosition(line, col) + "Cannot escape '" + c + "' (" + (int)c + ")";
                                    pErrorLine = line;
                                    return false;
                                }
                                byteStore.Append(c);
                                break;
                            default:
                                if (escaping)
                                {
                                    pError = FormatErrorPosition(line, col) + "Cannot escape '" + c + "' (" + (int)c + ")";
                                    pErrorLine = line;
                                    return false;
                                }
                                byteStore.Append(c);
                                break;
                        }
                    }
                    // we are dealing with a command or data
                    else
                    {
                        // skip everything up to the end of a comment line
                        if (isComment)
                        {
                            // A comment runs to the first '\r' or '\n'. A "\r\n" pair ends it at
                            // the '\r', and the following '\n' is then counted as a normal line
                            // break.
                            switch (c)
                            {
                                case '\n':
                                    col = 0;
                                    line++;
                                    isComment = false;
                                    break;
                                case '\r':
                                    col--;
                                    isComment = false;
                                    break;
                            }
                            continue;
                        }

                        // Depending on what character is under process, we keep reading until
                        // the command is finished.
                        switch (c)
                        {
                            // The quote characters themselves are not stored. Their contents are
                            // appended raw, including whitespace that would otherwise be dropped.
                            case '\'':
                                apostropheString = true;
                                break;
                            case '"':
                                quotatedString = true;
                                break;
                            case '(':
                                // Only the outermost '(' ends the command name. Nested parentheses
                                // are counted but never stored, so "f(a(b))" gives the argument
                                // "ab".
                                if (nestDepth == 0)
                                {
                                    // The name is all non-whitespace buffered since the previous
                                    // command. Quoted text counts too, so "my cmd(" names the
                                    // command "mycmd".
                                    command = byteStore.ToString();
                                    // For "ab(" at the start of the script, cmdCol is 2 here and
                                    // the command is 2 long, so cmdRow becomes 0.
                                    cmdRow = cmdCol - command.Length;

                                    if (string.IsNullOrEmpty(command))
                                    {
                                        pError = FormatErrorPosition(line, col) + "Empty Command";
                                        pErrorLine = line;
                                        return false;
                                    }
                                    byteStore.Length = 0;
                                }
                                nestDepth++;
                                break;
                            case ')':
                                // The depth is lowered before the check. A stray ')' at depth 0
                                // goes to -1, skips command creation and is reported as unbalanced
                                // below.
                                nestDepth--;
                                // if we are going to 0 nested depth ready the command
                                if (nestDepth == 0)
                                {
                                    string arg = byteStore.ToString().Trim();
                                    // now handle empty command body '()'
                                    if (string.IsNullOrEmpty(arg))
                                    {
                                        // if there is a command put the argument consiting of whitespace in the command list
                                        if (cmdArgs.Count > 0)
                                        {
                                            cmdArgs.Add(arg);
                                        }
                                    }
                                    else
                                    {
                                        cmdArgs.Add(arg);
                                    }

                                    // Placeholders are resolved after all arguments are collected,
                                    // so the index matches the position within this command.
                                    for (int argIndex = 0; argIndex < cmdArgs.Count; argIndex++)
                                    {
                                        string s = cmdArgs[argIndex];
                                        // Any argument starting with "arg" in any case is treated
                                        // as a placeholder, quoted text included. "arg2" takes
                                        // arguments[2], and "argument" fails as an invalid
                                        // parameter.
                                        if (s.ToLower().StartsWith("arg"))
                                        {
                                            int index;
                                            // int.TryParse accepts a sign, so "arg-1" parses to -1
                                            // and is then rejected as out of range.
                                            if (int.TryParse(s.Substring(3), out index))
                                            {
                                                if (index >= 0 && arguments != null && index < arguments.Count)
                                                {
                                                    cmdArgs[argIndex] = arguments[index];
                                                }
                                                else
                                                {
                                                    pError = FormatErrorPosition(line, col) + "Argument out of range " + index;
                                                    pErrorLine = line;
                                                    return false;
                                                }
                                            }
                                            else
                                            {
                                                pError = FormatErrorPosition(line, col) + "Invalid Argument Parameter '" + s + "'";
                                                pErrorLine = line;
                                                return false;
                                            }
                                        }
                                    }

                                    // Create the command
                                    ASCmd newCmd = ASCmd.Create(scriptEngine, command, cmdArgs);
                                    // ASCmd.Create returns null when the name matches no known
                                    // command.
                                    if (newCmd == null)
                                    {
                                        pError = FormatErrorPosition(line, col) + "Unknown Command '" + command + "'";
                                        pErrorLine = line;
                                        return false;
                                    }

                                    // check in the supported commands 
                                    if ((pSupportedCommands & newCmd.CmdType) == ScriptCmdTypeEnum.None)
                                    {
                                        pError = FormatErrorPosition(line, col) + "Unsupported Command '" + command + "'";
                                        pErrorLine = line;
                                        return false;
                                    }

                                    // cmdCol here is the offset of the closing ')' that ended the
                                    // command.
                                    newCmd.SetPosition(cmdRow, cmdCol);

                                    if (scriptEngine.Debug)
                                    {
                                        scriptEngine.Out.WriteLine("    " + newCmd.ToString());
                                    }

                                    // Add to the unsorted list
                                    pCmdList.Add(newCmd);

                                    // The flag is sticky. One command needing a full rebuild marks
                                    // the whole script.
                                    if (newCmd.RequiresFullRebuild)
                                    {
                                        pRequiresFullRebuild = true;
                                    }

                                    // reset the state to parse the next command 
                                    command = null;
                                    // A new list is created rather than cleared, because the
                                    // previous list was handed to the command just created.
                                    cmdArgs = new List<string>();
                                    byteStore.Length = 0;
                                }
                                // more closing than opening parenthesis
                                if (nestDepth < 0)
                                {
                                    pError = FormatErrorPosition(line, col) + "Unbalanced Parenthesis";
                                    pErrorLine = line;
                                    return false;
                                }
                                break;
                            case ',':
                                // handle the argument seperator 
                                if (nestDepth == 1)
                                {
                                    string arg = byteStore.ToString().Trim();
                                    cmdArgs.Add(arg);
                                    byteStore.Length = 0;
                                }
                                else
                                {
                                    pError = FormatErrorPosition(line, col) + "Malformed Command ',' is Invalid";
                                    pErrorLine = line;
                                    return false;
                                }
                                break;
                            case '%':
                                // '%' starts a comment only outside quotes. Inside a literal it is
                                // ordinary text.
                                isComment = true;
                                break;
                            case '\n':
                                col = 0;
                                line++;
                                break;
                            case '\r':
                                col--;
                                break;
                            default:
                                // Append the character.
                                if (!char.IsWhiteSpace(c))
                                {
                                    byteStore.Append(c);
                                }
                                break;
                        }
                    }
                }
                // make sure we didnt end with an open quote (') 
                if (apostropheString)
                {
                    pError = FormatErrorPosition(line, col) + "Unbalanced Single Quotes";
                    pErrorLine = line;
                    return false;
                }
                // make sure we didnt end with an open quote (") 
                if (quotatedString)
                {
                    pError = FormatErrorPosition(line, col) + "Unbalanced Double Quotes";
                    pErrorLine = line;
                    return false;
                }

                // check parenthesis assuming we stripped all whitespace and we only have a problem 
                if (nestDepth > 0)
                {
                    pError = FormatErrorPosition(line, col) + "Unbalanced Parenthesis";
                    pErrorLine = line;
                    return false;
                }

                // take off whitespace
                string remining = byteStore.ToString().Trim();
                // if the byte store is not empty then we have a command that wasnt finished
                if (!String.IsNullOrEmpty(remining))
                {
                    pError = FormatErrorPosition(line, col) + "Malformed Command '" + remining + "' Missing Parenthesis";
                    pErrorLine = line;
                    return false;
                }
            }
            finally
            {
                if (scriptEngine.Debug)
                {
                    scriptEngine.Out.WriteLine();
                    scriptEngine.Out.WriteLine("Parse.End");
                }
            }

            return true;
        }

        /// <summary>
        /// Create a parse error string from the line and column
        /// </summary>
        /// <param name="pLine"></param>
        /// <param name="pColumn"></param>
        /// <returns>Error text</returns>
        private string FormatErrorPosition(int pLine, int pColumn)
        {
            return "Ln " + pLine + " Col " + pColumn + ": ";
        }

        /// <summary>
        /// Logs the script and command on which an error occured
        /// </summary>
        /// <param name="pCmdList">List of commands that successfully parsed</param>
        /// <param name="pError">Error that occured in parsing the command</param>
        private void LogParseError(List<ASCmd> pCmdList, string pError)
        {
            // one based index for the failed command so you can line it up with the 
            // script command # from the editor since it starts counting a 1
            int failedCmd = pCmdList.Count + 1;

            // append the error to the log
            StringBuilder sb = new StringBuilder();
            sb.Append("Parse.Error CMD:");
            sb.Append(failedCmd);
            sb.Append(" ");
            sb.Append(pError);

            scriptEngine.Out.WriteLine(sb.ToString());

        }

        /// <summary>
        /// Runs the argument command list 
        /// </summary>
        /// <param name="pCmdList">List of commands to run</param>
        /// <param name="pFailedCmdIndex">Index that indicates the failed cmd </param>
        /// <returns>0 on cs,else non zero appropriate to an error encountered</returns>
        internal int RunCommands(List<ASCmd> pCmdList, out int pFailedCmdIndex)
        {
            pFailedCmdIndex = -1;
            bool dbg = scriptEngine.Debug;
            if (dbg) scriptEngine.Out.WriteLine("Run.Begin");

            try
            {
                foreach (ASCmd c in pCmdList)
                {
                    // The index is raised before Run, so on failure it holds the zero-based
                    // position of the failing command. After a full run it is reset to -1.
                    pFailedCmdIndex++;
                    List<string> results;
                    if (!c.Run(out results))
                    {
                        // Commands after the failing one are not run, and their output is not
                        // written.
                        return -2;
                    }
                    if (results != null)
                    {
                        // Results go to the process console rather than scriptEngine.Out: first
                        // the count, then one value per line.
                        System.Console.Out.WriteLine(results.Count.ToString());
                        foreach (string r in results)
                        {
                            System.Console.Out.WriteLine(r);
                        }
                    }
                }
                // -1 means no command failed.
                pFailedCmdIndex = -1;
                if (dbg) scriptEngine.Out.WriteLine("Run.SUCCESS");
            }
            finally
            {
                if (dbg) scriptEngine.Out.WriteLine("Run.End");
            }
            return 0;
        }

        /// <summary>
        ///  Runs  the argument command list and returns the result
        /// </summary>
        /// <param name="pCommands">Commands to execute</param>
        /// <returns>ScriptCommandResult Container containing state data about the run commands</returns>
        public ScriptResult Run(List<ASCmd> pCommands)
        {
            ScriptResult result = new ScriptResult();
            result.CmdFailedIndex = -1;

            bool dbg = scriptEngine.Debug;
            if (dbg) scriptEngine.Out.WriteLine("Run.Begin");
            try
            {
                foreach (ASCmd c in pCommands)
                {
                    // CmdFailedIndex follows the same zero-based rule as RunCommands.
                    // CommandResults keeps the entries for commands that finished before a
                    // failure.
                    result.CmdFailedIndex++;
                    List<string> cmdResultVals = null;

                    if (!c.Run(out cmdResultVals))
                    {
                        // The same -2 code as RunCommands. A failed command adds no entry to
                        // CommandResults.
                        result.Error = -2;
                        return result;
                    }

                    // ReturnValues may be null when the command produced no values.
                    ScriptCommandResult scriptCommandResult = new ScriptCommandResult();
                    scriptCommandResult.ReturnValues = cmdResultVals;
                    scriptCommandResult.CommandName = c.GetName();

                    result.CommandResults.Add(scriptCommandResult);
                }
                result.CmdFailedIndex = -1;
                if (dbg) scriptEngine.Out.WriteLine("Run.SUCCESS");
            }
            finally
            {
                if (dbg) scriptEngine.Out.WriteLine("Run.End");
            }

            return result;
        }

        /// <summary>
        /// Runs a single command
        /// </summary>
        /// <param name="pCommand">Command to execute</param>
        /// <param name="pValue">Returned  values from the command</param>
        /// <returns></returns>
        internal int RunCommand(ASCmd pCommand, out List<string> pValue)
        {
            // Returns -2 on failure like the list runners. pValue holds whatever the command set,
            // even when it fails.
            if (!pCommand.Run(out pValue))
            {
                return -2;
            }

            return 0;
        }
    }
}
