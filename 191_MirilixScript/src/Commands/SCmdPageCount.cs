using System;
using System.Collections.Generic;

namespace Mirilix.Script.Commands
{
    /// <summary>
    /// Outputs the number of pages in the active document.
    /// </summary>
    internal class SCmdPageCount : ASCmd
    {
        /// <summary>
        /// Common value for command name property, as well as used in class names and script command registration.
        /// </summary>
        public const String NAME = "PageCount";

        /// <summary>
        /// Common value for command name property lower cased, as well as used in class names and script command registration.
        /// </summary>
        public const String NAME_LOWER = "pagecount";

        /// <summary>
        /// Common value for command type used in class names and script command registration .
        /// </summary>
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;

        /// <summary>
        /// Override for the command type of this command, use const in this class for non overriden implementation.
        /// </summary>                                      
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.Normal; } }

        /// <summary>
        /// Gets the help for this command
        /// </summary>
        /// <returns></returns>
        internal static HelpSCmd BuildHelp()
        {
            // The return type here must stay in step with the interactive branch of Run, which
            // returns the count as a single string.
            var ret = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal, "Returns the number of pages in the active document. When not running in the \r\ninteractive mode, this command will output the result straight to the console \r\nwithout first outputting a count for backwards compatibility.", SCmdReturnType.NumberInt);
            ret.AddExample(SCmdExampleType.Script, "PageCount()");

            return ret;
        }

        /// <summary>
        /// Constructor for Script Command which includes the command, all parameters, as well as a reference to the Script Engine which is creating this command.
        /// </summary>
        /// <param name="pScriptEngine">The Script Engine which is creating this Script Command</param>
        /// <param name="pCmd">The actual script command string</param>
        /// <param name="pParms">The list of parameters for this script command</param>
        public SCmdPageCount(ScriptEngine pScriptEngine, String pCmd, List<String> pParms) : base(pScriptEngine, pCmd, pParms) { }

        /// <summary>
        /// Gets the total page count of the current active document.
        /// </summary>
        /// <param name="pReturnValues"></param>
        /// <returns></returns>
        public override bool Run(out List<string> pReturnValues)
        {
            pReturnValues = null;
            // Any parameter at all is an error; the command takes none.
            if (m_oParameters.Count == 0)
            {
                var count = m_oScriptEngine.ActiveDocument.DocCatalog.Pages.Count.ToString();
                // In interactive mode the count goes back to the caller as one return value;
                // otherwise it is written straight to the console and no return value is set.
                if (m_oScriptEngine.Interactive)
                {
                    pReturnValues = new List<string>();
                    pReturnValues.Add(count);
                }
                else
                {
                    // pReturnValues stays null on this path, so callers in non-interactive mode
                    // must not read it.
                    Console.Out.WriteLine(count);
                }
            }
            else
            {
                throw new Exception("Invalid PageCount Parameters");
            }
            return true;
        }
    }
}
