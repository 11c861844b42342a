/*
 * Turns script text into command objects and runs them in order. TryParse is a single pass over
 * the characters that reads name(arg,...) calls. It handles single- and double-quoted strings with
 * '|' as the escape, '%' line comments and argN placeholders, and stops at the first error with a
 * "Ln x Col y:" message. Each complete call becomes a command through ASCmd.Create and is checked
 * against the allowed command types. ExecuteAllCommands then runs the list, writes each command's
 * return values to the console and stops at the first command that fails. The owning engine
 * supplies the debug flag and the output writer.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Collections.Generic;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.Util;
using DradeZa.Form;
using DradeZa.Script.Commands;

namespace DradeZa.Script
{
    public class ScriptParser
    {
        private ScriptEngine mi;
        /// <summary>
        /// Values that argN placeholders are replaced with. UpdateArguments swaps the list, and
        /// when it is null every argN counts as out of range.
        /// </summary>
        private List<string> mj;
        public ScriptParser(ScriptEngine pScriptEngine, List<string> pArguments)
        {
            this.mi = pScriptEngine;
            this.mj = pArguments;
        }
        public ScriptParser(ScriptEngine pScriptEngine) : this(pScriptEngine,new List<string>()) { }
        public void UpdateArguments(List<string> pArguments)
        {
            this.mj = pArguments;
        }
        /// <summary>
        /// Returns -1 on a parse failure, after writing the error, and otherwise the result of
        /// ExecuteAllCommands, which is 0 or -2. The out command list is filled as parsing goes, so
        /// LogParseError can number the failing command.
        /// </summary>
        public int Execute(string pScript)
        {
            int e = 0;
            List<ASCmd> cmds;
            string error;
            int errorLine, ci;
            bool reqReload;//not used
            if (!this.TryParse(pScript, ScriptCmdTypeEnum.Normal, out cmds,out reqReload, out error, out errorLine))
            {
                e = -1;
                this.LogParseError(cmds, error);
            }
			if (e == 0)
			{
				e = this.ExecuteAllCommands(cmds, out ci);
			}
            return e;
        }
		/// <summary>
		/// Validation-only overloads: they parse and discard the resulting commands.
		/// </summary>
		public bool TryParse(string pScript, ScriptCmdTypeEnum pSupportedCommands, out string pError, out int pErrorLine)
		{
			List<ASCmd> cmds = new List<ASCmd>();
			bool reqReload;//not used
			return this.TryParse(pScript, pSupportedCommands, out cmds, out reqReload, out pError, out pErrorLine);
		}
        public bool TryParse(string pScript, ScriptCmdTypeEnum pSupportedCommands, out bool pRequiresFullRebuild, out string pError, out int pErrorLine)
        {
            List<ASCmd> cmds = new List<ASCmd>();
            return this.TryParse(pScript, pSupportedCommands, out cmds, out pRequiresFullRebuild, out pError, out pErrorLine);
        }
        /// <summary>
        /// State while scanning: cs buffers the current name or argument, cn is the command name, a
        /// holds the arguments, brCnt is the parenthesis depth, sgl and dbl mark an open quote, and
        /// escape marks a pending '|'.
        /// </summary>
        internal bool TryParse(string pScript,ScriptCmdTypeEnum pSupportedCommands, out List<ASCmd> pCommands, out bool pRequiresFullRebuild, out string pError, out int pErrorLine)
        {
            pCommands = new List<ASCmd>();
            pRequiresFullRebuild = false;

            pError = null;
            pErrorLine = -1;


            StringBuilder cs = new StringBuilder();
            string cn = null;
            List<string> a = new List<string>();
            bool escape = false;
            int brCnt = 0;
            bool sgl = false;
            bool dbl = false;
            bool lineComment = false;
            if (this.mi.Debug)
            {
                this.mi.Out.WriteLine("Parse.Begin");
                this.mi.Out.WriteLine();
            }
            try
            {
                int line = 0;
                int col = 0;
                // charCount is the zero-based offset of the current character. scStart is the
                // offset where the current command name begins.
                int charCount = -1;
                int scStart = -1;
                foreach (char c in pScript)
                {
                    charCount++;
                    col++;

                    // Inside quotes, characters are kept exactly as written, whitespace and
                    // newlines included, apart from the escape rules below.
                    if (sgl || dbl)
                    {
                        switch (c)
                        {
                            // '||' gives a single '|'.
                            case '|':
                                if (escape)
                                {
                                    cs.Append(c);
                                    escape = false;
                                }
                                else
                                {
                                    escape = true;
                                }
                                continue;
                            // A single quote inside double quotes is literal, and a double quote
                            // inside single quotes is literal too. Example: "it's" gives it's.
                            case '\'':// handles empty strings ('') ok
                                if (escape || dbl)
                                {
                                    cs.Append(c);
                                    escape = false;
                                }
                                else
                                {
                                    sgl = false;
                                }
                                continue;
                            case '"':// handles empty strings ("") ok
                                if (escape || sgl)
                                {
                                    cs.Append(c);
                                    escape = false;
                                }
                                else
                                {
                                    dbl = false;
                                }
                                continue;
                            case 'r':// in case a repeat command /r is used embedded in a string command
                                // An escaped 'r' keeps its pipe, so "a|rb" stays a|rb instead of
                                // failing as an unknown escape.
                                if (escape)
                                {
                                    cs.Append('|');
                                    escape = false;
                                }
                                cs.Append('r');
                                continue;
                            case '\n': col = 0; line++; break;
                            case '\r': col--; break;
                            default: break;
                        }

                        // Any other escaped character is an error. Example: "|x" gives "Cannot
                        // escape 'x' (120)".
                        if (escape)
                        {
                            pError = this.LogPrefix(line, col) + "Cannot escape '" + c + "' (" + ((int)c) + ")";
                            pErrorLine = line;
                            return false;
                        }
                        else
                        {
                            cs.Append(c);
                        }
                    }
                    else if (lineComment)
                    {
                        switch (c)
                        {
                            // The comment runs to the end of the line, and the line break itself
                            // is not kept. A '\r' also ends it.
                            case '\n': col = 0; line++; lineComment = false; break;
                            case '\r': col--; lineComment = false; break;
                            default: break;
                        }
                    }
                    else
                    {
                        switch (c)
                        {
                            // The quote characters are not kept, so "abc" and abc give the same
                            // argument text.
                            case '"': dbl = true; break;
                            case '\'': sgl = true; break;
                            case '(':							
                                // At depth 0 the buffer holds the command name. Whitespace has
                                // already been dropped, so for "  Open(" the '(' is at offset 6
                                // and scStart is 6 - 4 = 2. Nested parentheses only change the
                                // depth and are not added to the text.
                                if (brCnt == 0)
                                {
                                    cn = cs.ToString();
									scStart = charCount - cn.Length;
                                    if (string.IsNullOrEmpty(cn))
                                    {
                                        pError = this.LogPrefix(line, col) + "Empty Command";
                                        pErrorLine = line;
                                        return false;
                                    }
                                    cs.Length = 0;
                                }
                                brCnt++;
                                break;
							case ')':
								brCnt--;
								// An empty last argument is added only if an earlier one exists,
								// so Foo() has no arguments while Foo(a,) has "a" and "".
								if (brCnt == 0)
								{
									string s = cs.ToString().Trim();
									if (!string.IsNullOrEmpty(s) || a.Count > 0)
									{
										a.Add(s);
									}
									// Every argument that starts with "arg", in any case and
									// quoted or not, must be followed by an integer index.
									// Example: with arguments {"x","y"}, arg1 becomes "y", arg5 is
									// out of range and "argument" is invalid.
									for(int i=0;i<a.Count;i++) //replace arg(x) with arguments passed in
									{
										string argx=a[i];
										if(argx.ToLower().StartsWith("arg"))
										{
											int argIdx;
											if(int.TryParse(argx.Substring(3),out argIdx))
											{
												if(argIdx>=0 && this.mj!=null && argIdx<this.mj.Count)
												{
													a[i]=this.mj[argIdx];													
												}
												else
												{
													pError = this.LogPrefix(line, col) + "Argument out of range " + argIdx;
													pErrorLine = line;
													return false;
												}
											}
											else
											{
												 pError = this.LogPrefix(line, col) + "Invalid Argument Parameter '" + argx + "'";
												pErrorLine = line;
												return false;
											}
										}
									}


                                    // Returns null for a name it does not know.
                                    ASCmd cmd = ASCmd.Create(this.mi, cn, a);
                                    if (cmd == null)
                                    {
                                        pError = this.LogPrefix(line, col) + "Unknown Command '" + cn + "'";
                                        pErrorLine = line;
                                        return false;
                                    }
                                    else
                                    {
										// Passes only when the command's type has every bit that
										// is set in pSupportedCommands. Example with flag bits:
										// supported 01 and type 11 passes, while supported 11 and
										// type 01 fails.
										if ((pSupportedCommands & cmd.CmdType) != pSupportedCommands)
                                        {
                                            pError = this.LogPrefix(line, col) + "Unsupported Command '" + cn + "'";
                                            pErrorLine = line;
                                            return false;
                                        }
                                        else
                                        {												
											// Spans from the start of the name to the closing
											// parenthesis. The engine maps this location back to a
											// line when reporting an error.
											cmd.SetLocation(scStart, charCount);

                                            if (this.mi.Debug)
                                            {
                                                this.mi.Out.WriteLine("    " + cmd.ToString());
                                            }
                                            pCommands.Add(cmd);
                                            // A single command that needs a full rebuild marks the
                                            // whole script as needing one.
                                            if (cmd.RequiresFullRebuild)
                                            {
                                                pRequiresFullRebuild = true;
                                            }
                                        }
                                    }

                                    cn = null;
                                    a = new List<string>();
                                    cs.Length = 0;
                                }
                                // A ')' with no matching '(' takes the depth to -1.
                                if (brCnt < 0)
                                {
                                    pError = this.LogPrefix(line, col) + "Unbalanced Parenthesis";
                                    pErrorLine = line;
                                    return false;
                                }
								break;
                            case ',':
                                // Commas separate arguments only at depth 1. A comma outside a
                                // call or inside nested parentheses, as in Foo(a(b,c)), is an
                                // error.
                                if (brCnt == 1)
                                {
                                    string argg = cs.ToString().Trim();
                                    a.Add(argg);
                                    cs.Length = 0;
                                }
                                else
                                {
                                    pError = this.LogPrefix(line, col) + "Malformed Command ',' is Invalid";
                                    pErrorLine = line;
                                    return false;
                                }
								break;
							case '%': lineComment = true; break;
                            case '\n': col = 0; line++; break;
                            // Undoes the column step for '\r', so a CRLF line end counts as one
                            // line break.
                            case '\r': col--; break;
                            default:
                                // Whitespace outside quotes is dropped. Example: "Save ( a b )"
                                // gives the name Save and the argument "ab".
                                if (!Char.IsWhiteSpace(c))
                                {
                                    cs.Append(c);
                                }
                                break;
                        }
                    }
                }

                if (sgl)
                {
                    pError = this.LogPrefix(line, col) + "Unbalanced Single Quotes";
                    pErrorLine = line;
                    return false;
                }
                if (dbl)
                {
                    pError = this.LogPrefix(line, col) + "Unbalanced Double Quotes";
                    pErrorLine = line;
                    return false;
                }
                if (brCnt > 0)
                {
                    pError = this.LogPrefix(line, col) + "Unbalanced Parenthesis";
                    pErrorLine = line;
                    return false;
                }
                // Text left with no '(' after it, such as a bare "Foo", is a command without its
                // parentheses.
                string trailing = cs.ToString().Trim();
                if (!string.IsNullOrEmpty(trailing))
                {
                    pError = this.LogPrefix(line, col) + "Malformed Command '" + trailing + "' Missing Parenthesis";
                    pErrorLine = line;
                    return false;
                }
            }
            finally
            {
                // Runs on every return, so "Parse.End" still appears after an early error return.
                if (this.mi.Debug)
                {
                    this.mi.Out.WriteLine();
                    this.mi.Out.WriteLine("Parse.End");
                }
            }
            return true;
        }
        private string LogPrefix(int pLine, int pCol)
        {
            // The line is zero-based and the column is one-based. Example: the fifth character of
            // the first line gives "Ln 0 Col 5: ".
            return "Ln " + pLine + " Col " + pCol + ": ";
        }
        private void LogParseError(List<ASCmd> pCmds, string pError)
        {
            // The commands parsed before the error plus one gives the one-based number of the
            // command being read when parsing failed.
            int cmdNum = pCmds.Count + 1;
            StringBuilder e = new StringBuilder();
            e.Append("Parse.Error CMD:");
            e.Append(cmdNum);
            e.Append(" ");
            e.Append(pError);
            this.mi.Out.WriteLine(e.ToString());
        }
        /// <summary>
        /// pErrorIndex rises with each command. It stays on the failing command's index when Run
        /// returns false or throws, and is reset to -1 only after all commands succeed.
        /// </summary>
        internal int ExecuteAllCommands(List<ASCmd> pCmds,out int pErrorIndex)
        {
            pErrorIndex = -1;

            bool debug = this.mi.Debug;
            if (debug) this.mi.Out.WriteLine("Run.Begin");
            try
            {
                foreach (ASCmd cmd in pCmds)
                {
                    pErrorIndex += 1;
                    List<string> vals;
                    if (!cmd.Run(out vals))
                    {
                        return -2;
                    }
                    else
                    {
                        // The values go to the console in the same count-then-lines form as the
                        // interactive mode.
                        if (vals != null)
                        {
                            System.Console.Out.WriteLine(vals.Count);
                            foreach (string s in vals)
                            {
                                System.Console.Out.WriteLine(s);
                            }
                        }
                    }
                }
                pErrorIndex = -1;
                if (debug) this.mi.Out.WriteLine("Run.SUCCESS");
            }
            finally
            {
                if (debug) this.mi.Out.WriteLine("Run.End");
            }
            return 0;
        }
        /// <summary>
        /// Runs one command and returns -2 if it reports failure. Exceptions go to the caller, and
        /// the engine turns them into -3.
        /// </summary>
        internal int ExecuteCommand(ASCmd pCommand, out List<string> pReturnValues)
        {
            if (!pCommand.Run(out pReturnValues))
            {
                return -2;
            }
            return 0;
        }
    }
}
