/*
 * Checks or runs the editor's current text as a script, each call on its own fresh ScriptEngine.
 * Arguments go in through UpdateArguments before parsing. Validate and TryValidate only parse. Run
 * parses into a command list and then evaluates it. Each method reports an error line through
 * pErrorLine, and an exception is turned into a message with pErrorLine set to -1.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Mirilix.Script
{
    public partial class ScriptEditBox
    {
        /// <summary>
        /// The parser's message is returned as it is. The success text comes from resources, so
        /// callers can only tell success from failure by comparing against that string or by using
        /// TryValidate.
        /// </summary>
        public string Validate(List<String> pArguments, out Int32 pErrorLine)
        {
            // The engine gets an empty argument array; the real arguments reach the parser through
            // UpdateArguments below.
            ScriptEngine sScriptEngine = new ScriptEngine(new String[] { });
            try
            {
                String vErrorMessage = String.Empty;

                sScriptEngine.ScriptParser.UpdateArguments(pArguments);
                if (sScriptEngine.ScriptParser.TryParse(Text, this.pmCmdTypes, out vErrorMessage, out pErrorLine) == true)
                {
                    return Mirilix.Properties.Resources.StrSuccess;
                }
                return vErrorMessage;
            }
            catch (Exception sEx)
            {
                pErrorLine = -1;
                return sEx.Message;
            }
        }
        /// <summary>
        /// Parses in the same way as Validate but returns a flag. pMessage stays null when parsing
        /// succeeds.
        /// </summary>
        public bool TryValidate(List<String> pArguments, out Int32 pErrorLine, out string pMessage)
        {
            pMessage = null;
            ScriptEngine sScriptEngine = new ScriptEngine(new String[] { });
            try
            {
                String vErrorMessage = String.Empty;

                sScriptEngine.ScriptParser.UpdateArguments(pArguments);
                if (sScriptEngine.ScriptParser.TryParse(Text, this.pmCmdTypes, out vErrorMessage, out pErrorLine) == true)
                {
                    return true;
                }
                pMessage = vErrorMessage;
                return false;
            }
            catch (Exception sEx)
            {
                pErrorLine = -1;
                pMessage = sEx.Message;
                return false;
            }
        }
        /// <summary>
        /// sCmdDepth and sCmdList are declared outside the try so that the catch can still point at
        /// the failing command when evaluation throws.
        /// </summary>
        public String Run(List<String> pArguments, out Int32 pErrorLine)
        {
            ScriptEngine sScriptEngine = new ScriptEngine(new String[] { });

            Int32 sCmdDepth = -1;
            List<Mirilix.Script.Commands.ASCmd> sCmdList = null;
            try
            {
                String vErrorMessage = String.Empty;
                Boolean sParseFlag;

                sScriptEngine.ScriptParser.UpdateArguments(pArguments);
                // This overload also hands back the parsed command list, which is evaluated only
                // when parsing succeeds. On a parse failure the parser's own message and line are
                // returned.
                if (sScriptEngine.ScriptParser.TryParse(Text, this.pmCmdTypes, out sCmdList, out sParseFlag, out vErrorMessage, out pErrorLine) == true)
                {
                    try
                    {
                        // EndEvaluateScript reports through sCmdDepth the index of the command it
                        // reached. That index is checked against the list bounds before use,
                        // because -1 means no command can be named.
                        Mirilix.Script.Commands.ASCmd.ScriptState sScriptState = sScriptEngine.ScriptParser.EndEvaluateScript(sCmdList, out sCmdDepth);
                        if (sScriptState == Mirilix.Script.Commands.ASCmd.ScriptState.Success)
                        {
                            return Mirilix.Properties.Resources.StrSuccess;
                        }
                        else
                        {
                            if (sCmdDepth > -1 && sCmdDepth < sCmdList.Count)
                            {
                                Mirilix.Script.Commands.ASCmd sCmd = sCmdList[sCmdDepth];
                                // mmPos is a character index into the text. GetLineFromCharIndex
                                // is zero-based, so 1 is added for the line shown to the user.
                                pErrorLine = this.GetLineFromCharIndex(sCmd.mmPos) + 1;
                                return Mirilix.Properties.Resources.StrFailed + " Ln " + pErrorLine.ToString() + " : " + sCmd.ToString();
                            }
                        }
                        pErrorLine = -1;
                        return Mirilix.Properties.Resources.StrScriptFailed;
                    }
                    finally
                    {
                        // COM objects are released only once parsing has produced a list, whether
                        // evaluation returned or threw.
                        sScriptEngine.ReleaseCOMObjects();
                    }
                }
                return vErrorMessage;
            }
            catch (Exception sEx)
            {
                pErrorLine = -1;

                // The exception may come from parsing, in which case sCmdList is still null, or
                // from evaluation. Only in the second case can a line and command name be
                // reported.
                if (sCmdList != null && sCmdDepth > -1 && sCmdDepth < sCmdList.Count)
                {
                    Mirilix.Script.Commands.ASCmd sCmd = sCmdList[sCmdDepth];
                    pErrorLine = this.GetLineFromCharIndex(sCmd.mmPos) + 1;
                    return Mirilix.Properties.Resources.StrFailed + " Ln " + pErrorLine.ToString() + " : " + sCmd.mmCommandName + "() " + sEx.Message;
                }

                pErrorLine = -1;
                return Mirilix.Properties.Resources.StrScriptFailed + " : " + sEx.Message;
            }
        }
    }
}
