using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
using System.Collections.Generic;
using System.IO;

using Mirilix.Script.Commands;
using DradeZa;
using DradeZa.Util;
using Mirilix.Core.Utilities;
using static DradeZa.Page;
using Mirilix.Core.PDF;
using Mirilix.Core.Application.Rendering.RenderServices;

namespace Mirilix.Script
{
    /// <summary>
    /// Engine including parser to read and execute Mirilix commands/scripts
    /// </summary>
    public class ScriptEngine
    {
        /// <summary>
        /// The scheme that starts a path to a file of a Studio project ("studio://server/project-id/path").
        /// </summary>
        public const string STUDIO_SERVER_PATH_PREFIX = "studio://";

        //Parser to use
        private ScriptParser m_oParser;

        //Documents to use for the script
        private AScriptDocumentsProvider m_oDocumentsProvider;

        //The stack currently executing scripts. Used to prevent scripts from calling them selves.
        private Stack<string> m_oScriptStack;

        //The type of commands to allow when executing (Normal, SystemOnly, etc...)
        private ScriptCmdTypeEnum m_eAllowedCommands;

        //Debug flag and interactive flag
        private bool m_bDebug;
        private bool m_bInteractive;

        //The command line args to build a script to run
        private string m_sScript;

        /// <summary>
        /// A static flag for whether scripting is currently allowed. If not, calls to ExecuteCommand will fail.
        /// </summary>
        private static bool s_bAllowed = true;

        /// <summary>
        /// A static constructor to run when a script is first called in the given invocation of the application
        /// </summary>
        static ScriptEngine()
        {
            PDFUtil.Report.StartLog("ScriptEngine.log", "Mirilix Script Engine " + Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().BuildVersion, true, true);
        }

        /// <summary>
        /// A static method to be called when script is no longer needed, allowing the log file to finish and close
        /// </summary>
        public static void Shutdown()
        {
            PDFUtil.Report.EndLog();
        }

        /// <summary>
        /// Create an engine from the given command line args, using the default documents provider and render service.
        /// </summary>
        /// <param name="pArgs"></param>
        public ScriptEngine(params string[] pArgs) : this(new ScriptDocumentsProviderDefault(), new RenderService(), pArgs) { }

        public ScriptEngine(AScriptDocumentsProvider pDocumentsProvider, RenderService renderService, params string[] pArgs)
        {
            m_oScriptStack = new Stack<string>(); //Script cycle prevention
            m_bDebug = false;
            m_bInteractive = false;
            int iStartIndex = 0;
            // Only the first two arguments are checked for "-d" and "-i", in either order; a flag
            // placed later, or after script text, is kept as script text.
            int iMaxCheck = System.Math.Min(pArgs.Length, 2);
            for (int i = 0; i < iMaxCheck && i == iStartIndex; i++)
            {
                // An unknown leading argument does not move iStartIndex, so it stays in the
                // script. A repeated flag such as "-d -d" moves it twice and both are skipped.
                switch (pArgs[i].ToLower())
                {
                    case "-d":
                        {
                            m_bDebug = true;
                            iStartIndex++;
                            break;
                        }
                    case "-i":
                        {
                            m_bInteractive = true;
                            iStartIndex++;
                            break;
                        }
                }
            }

            //Build Script out of args if script and not interactive
            if (!m_bInteractive)
            {
                // The script is the remaining arguments joined by single spaces, so for {"-d",
                // "Open(a.pdf)", "Close()"} it is "Open(a.pdf) Close() ".
                m_sScript = BuildScript(pArgs, iStartIndex);
            }
            else
            {
                m_sScript = null;
                // Interactive mode turns debug off even when "-d" was also given, so the console
                // protocol carries no parse or run trace lines.
                m_bDebug = false;
            }

            //Create Components
            m_oParser = new ScriptParser(this);
            m_oDocumentsProvider = pDocumentsProvider;
            RenderService = renderService;

            //Command
            m_eAllowedCommands = ScriptCmdTypeEnum.Normal;

        }

        /// <summary>
        /// Returns whether this engine is in Debug Mode
        /// </summary>
        public bool Debug
        {
            get { return m_bDebug; }
        }

        /// <summary>
        /// Returns whether this engine is in Interactive mode
        /// </summary>
        public bool Interactive
        {
            get { return m_bInteractive; }
        }
        /// <summary>
        /// Build the script from the command line args
        /// </summary>
        /// <returns></returns>
        private string BuildScript(string[] pArgs, int pIndex)
        {
            System.Text.StringBuilder oSb = new System.Text.StringBuilder();
            // The loop advances the parameter itself, so it starts at the first argument left
            // after the flags. With none left the result is an empty string.
            for (; pIndex < pArgs.Length; pIndex++)
            {
                oSb.Append(pArgs[pIndex]);
                // A trailing space is added after every argument. The parser drops whitespace
                // outside quotes, so it has no effect there.
                oSb.Append(' ');
            }
            return oSb.ToString();
        }

        /// <summary>
        /// The output channel of the engine
        /// </summary>
        public TextWriter Out
        {
            get { return System.Console.Out; }
        }

        /// <summary>
        /// The input channel of the engine
        /// </summary>
        public TextReader In
        {
            get { return System.Console.In; }
        }

        /// <summary>
        /// Unlock the given command for use
        /// </summary>
        /// <param name="pCommandToUnlock"></param>
        public void UnlockCommand(ScriptCmdTypeEnum pCommandToUnlock)
        {
            // Bits are only ever ORed in. Once a command type is unlocked, nothing on this engine
            // removes it again.
            m_eAllowedCommands |= pCommandToUnlock;
        }

        /// <summary>
        /// Returns the currently active collection of documents
        /// </summary>
        public Documents Documents
        {
            get { return m_oDocumentsProvider.Documents; }
        }

        /// <summary>
        /// Returns the script parser
        /// </summary>
        public ScriptParser ScriptParser
        {
            get { return m_oParser; }
        }

        /// <summary>
        /// Executes the command with the given arguments.
        /// This requires that you don't need to use the context variables required to build a command directly that isn't valide in the normal context (such as ExecAction)
        /// </summary>
        /// <param name="pCommand"></param>
        /// <param name="pArguments"></param>
        /// <param name="pReturnValues"></param>
        /// <param name="pErrorCode"></param>
        /// <param name="pError"></param>
        public void ExecuteCommand(string pCommand, string[] pArguments, out List<string> pReturnValues, out int pErrorCode, out string pError)
        {
            //If script execution is disallowed (the trial has expired), check it now
            if (!s_bAllowed)
            {
                pReturnValues = new List<string>();
                pErrorCode = ScriptParser.ERROR_UNREGISTERED;
                pError = "The Mirilix Script Engine trial has expired";
                return;
            }

            //Build script from command
            System.Text.StringBuilder oSb = new System.Text.StringBuilder();
            oSb.Append(pCommand);
            oSb.Append('(');
            if (pArguments != null)
            {
                for (int i = 0; i < pArguments.Length; i++)
                {
                    if (i > 0)
                    {
                        oSb.Append(',');
                    }
                    var arg = pArguments[i];
                    //Handle as string, bool or number
                    double dValue;
                    bool bValue;
                    // bool.TryParse accepts any letter case and surrounding spaces. bool.ToString
                    // writes "True" or "False", so the parser sees a bare token, not a quoted
                    // string.
                    if (bool.TryParse(arg, out bValue))
                    {
                        oSb.Append(bValue.ToString());
                    }
                    else if (double.TryParse(arg, System.Globalization.NumberStyles.Float, PDFUtil.NFI, out dValue))
                    {
                        oSb.Append(dValue.ToString(PDFUtil.NFI));
                    }
                    else
                    {
                        //Else String, so escape ' and "s.
                        oSb.Append('"'); //Open String
                        foreach (char c in arg)
                        {
                            // Any quote inside the string gets the '|' escape, because both ' and
                            // " end or toggle quoting in the parser. A '|' already in the argument
                            // is not doubled.
                            if (c == '\'' || c == '\"')
                            {
                                oSb.Append('|'); //Escape special handled chars
                            }
                            oSb.Append(c);
                        }
                        oSb.Append('"'); //Close String
                    }
                }
            }
            oSb.Append(')');

            pErrorCode = ScriptParser.SUCCESS;
            pError = string.Empty;
            // The return values stay null when parsing fails, so callers must check the error code
            // before reading them.
            pReturnValues = null;

            //Parse script
            List<ASCmd> oCommands;
            bool bRequiresFullRebuild;
            // Both the parse and the run use this engine's allowed command set, so types added
            // through UnlockCommand apply here but not to interactive input.
            if (m_oParser.TryParse(oSb.ToString(), m_eAllowedCommands, out oCommands, out bRequiresFullRebuild, out pError, out int nErrorLine))
            {
                // A successful parse of empty or comment-only input gives zero commands, and that
                // is reported as a parse failure just like two or more commands.
                if (oCommands.Count != 1)
                {
                    pErrorCode = ScriptParser.ERROR_PARSE_FAILED;
                    pError = "One command required per line";
                    return;
                }

                //Execute
                try
                {
                    pErrorCode = m_oParser.Run(oCommands[0], out pReturnValues);
                }
                catch (System.Exception e)
                {
                    pReturnValues = null;
                    pErrorCode = ScriptParser.ERROR_EXCEPTION;
                    pError = e.Message;
                }
            }
            else
            {
                // pError already holds the parser's message here, because TryParse wrote it
                // through the same out parameter.
                pErrorCode = ScriptParser.ERROR_PARSE_FAILED;
            }
        }

        /// <summary>
        /// Ask the engine to execute any valid commands currently in the buffer
        /// </summary>
        public int Execute()
        {
            try
            {
                //If script execution is disallowed (the trial has expired), check it now
                if (!s_bAllowed)
                {
                    this.Out.WriteLine("The Mirilix Script Engine trial has expired");
                    return ScriptParser.ERROR_UNREGISTERED;
                }

                //Handle interactive mode
                if (m_bInteractive)
                {
                    this.Out.WriteLine("Ready");
                    // The loop ends on the line "exit", in any case, at the end of input, or on an
                    // exception.
                    while (true)
                    {
                        // ReadLine returns null at end of input, which ends the loop like "exit".
                        string sLine = this.In.ReadLine();
                        //Stop if need be
                        if (sLine == null || sLine.ToLower() == "exit")
                        {
                            return ScriptParser.SUCCESS;
                        }
                        List<ASCmd> oCommands;
                        bool bRequiresFullRebuild;
                        //Parse the line entered
                        if (m_oParser.TryParse(sLine, ScriptCmdTypeEnum.Normal, out oCommands, out bRequiresFullRebuild, out string sError, out int nErrorLine))
                        {
                            if (oCommands.Count != 1)
                            {
                                this.Out.WriteLine((ScriptParser.ERROR_PARSE_FAILED) + ":One command required per line");
                                continue;
                            }

                            //If parse ok, execute it
                            try
                            {
                                int iResult = m_oParser.Run(oCommands[0], out var oReturnValues);
                                // On success the reply is the count of return values followed by
                                // one value per line. In every other case it is a single code
                                // line, where 0 means success with no values.
                                if (iResult == ScriptParser.SUCCESS && oReturnValues != null)
                                {
                                    this.Out.WriteLine(oReturnValues.Count);
                                    foreach (string sRet in oReturnValues)
                                    {
                                        // This writes to System.Console directly and not through
                                        // Out. Both are the same writer while Out returns
                                        // Console.Out.
                                        System.Console.WriteLine(sRet);
                                    }
                                }
                                else
                                {
                                    this.Out.WriteLine(iResult.ToString());
                                }
                            }
                            catch (System.Exception e)
                            {
                                this.Out.WriteLine((ScriptParser.ERROR_EXCEPTION) + ":" + e.Message);
                            }
                        }
                        else
                        {
                            this.Out.WriteLine((ScriptParser.ERROR_PARSE_FAILED) + ":" + sError);
                        }
                    }

                }
                else //Script file
                {
                    // Out-of-range errors for any "argN" placeholder in a command-line script come
                    // from the parser's argument list, which stays empty on this path.
                    return m_oParser.Execute(m_sScript);
                }
            }
            catch (System.Exception ex)
            {
                this.Out.WriteLine("Exception: " + ex.Message);
                return ScriptParser.ERROR_EXCEPTION;
            }
            finally
            {
                // Every open document is closed whether the run succeeded, failed or threw, so one
                // Execute call owns the whole document session.
                if (m_oDocumentsProvider != null)
                {
                    m_oDocumentsProvider.CloseAll();
                }
            }
        }

        /// <summary>
        /// Execute the loaded command text directly, with the current context.
        /// </summary>
        /// <param name="pArguments"></param>
        /// <param name="pRequiresFullRebuild"></param>
        /// <param name="pMessage"></param>
        /// <param name="pErrorLine"></param>
        /// <returns></returns>
        public int ExecuteDirectly(List<string> pArguments, ScriptCmdTypeEnum pSupportedCmdTypes, out bool pRequiresFullRebuild, out string pMessage, out int pErrorLine)
        {
            pRequiresFullRebuild = false;
            //If script execution is disallowed (the trial has expired), check it now
            if (!s_bAllowed)
            {
                pErrorLine = -1;
                pMessage = "The Mirilix Script Engine trial has expired";
                return ScriptParser.ERROR_UNREGISTERED;
            }

            //This is tricky, execute in a fake context
            ScriptEngine oEngine = new ScriptEngine(this.m_oDocumentsProvider, this.RenderService);
            var nCmdIndex = -1;
            List<ASCmd> oCommands = null;
            try
            {
                //Build from command text
                pMessage = string.Empty;
                //Setup arguments
                oEngine.ScriptParser.UpdateArguments(pArguments);

                //Parse script
                if (oEngine.ScriptParser.TryParse(m_sScript, pSupportedCmdTypes, out oCommands, out pRequiresFullRebuild, out pMessage, out pErrorLine))
                {
                    try
                    {
                        //Execute
                        if (oEngine.ScriptParser.Run(oCommands, out nCmdIndex) == ScriptParser.SUCCESS)
                        {
                            pMessage = Properties.Resources.StrSuccess;
                            return ScriptParser.SUCCESS;
                        }
                        else
                        {
                            //Build Extended Info
                            if (nCmdIndex > -1 && nCmdIndex < oCommands.Count)
                            {
                                ASCmd oCmd = oCommands[nCmdIndex];
                                // StartIndex counts from zero, so the line is made one-based for
                                // the message. For a command starting on the third line,
                                // pErrorLine is 3.
                                pErrorLine = GetLineFromCharIndex(oCmd.StartIndex) + 1;

                                pMessage = $"{Properties.Resources.StrFailed} Ln {pErrorLine} : {oCmd}";
                            }
                            else
                            {
                                pErrorLine = -1;
                                pMessage = Properties.Resources.StrScriptFailed;
                            }

                            return ScriptParser.ERROR_CMD_FAILED;
                        }
                    }
                    finally
                    {
                        // The shared provider closes all of its documents after the run, so
                        // documents that were open before this call are closed too.
                        oEngine.CloseAll();
                    }
                }
                else
                {
                    return ScriptParser.ERROR_PARSE_FAILED;
                }
            }
            catch (System.Exception e)
            {
                pErrorLine = -1;
                // nCmdIndex holds the index of the command that was running when the exception was
                // thrown, because Run raises it before each command and resets it only after all
                // of them succeed.
                if (oCommands != null && nCmdIndex > -1 && nCmdIndex < oCommands.Count)
                {
                    ASCmd oCmd = oCommands[nCmdIndex];
                    pErrorLine = GetLineFromCharIndex(oCmd.StartIndex) + 1;

                    pMessage = $"{Properties.Resources.StrFailed} Ln {pErrorLine} : {oCmd.Name}() {e.Message}";
                }
                else
                {
                    pErrorLine = -1;
                    pMessage = $"{Properties.Resources.StrScriptFailed} : {e.Message}";
                }
                // A parse or run exception gives ERROR_EXCEPTION here, while ExecuteScript reports
                // an exception outside a command run as ERROR_PARSE_FAILED.
                return ScriptParser.ERROR_EXCEPTION;
            }
        }

        /// <summary>
        /// Executes the given script text
        /// </summary>
        /// <returns>ScriptResult with commands and any return values</returns>
        public ScriptResult ExecuteScript(string scriptText)
        {
            List<ASCmd> oCommands = null;
            ScriptResult result = null;

            try
            {
                string sError = string.Empty;
                int nErrorLine = 0;
                bool bRequiresRebuild;

                //Parse Commands
                if (this.ScriptParser.TryParse(scriptText, ScriptCmdTypeEnum.Normal, out oCommands, out bRequiresRebuild, out sError, out nErrorLine))
                {
                    //Execute commands on a full engine
                    try
                    {
                        result = this.ScriptParser.Run(oCommands);
                        if (result.Error == ScriptParser.SUCCESS)
                        {
                            result.ErrorMessage = Properties.Resources.StrSuccess;
                        }
                        else if(result.CmdFailedIndex > -1 && result.CmdFailedIndex < oCommands.Count)
                        {
                            ASCmd oCmd = oCommands[result.CmdFailedIndex];
                            // The line is counted in scriptText, the text that was parsed.
                            result.ErrorLine = GetLineFromCharIndex(scriptText, oCmd.StartIndex) + 1;

                            result.ErrorMessage = $"{Properties.Resources.StrFailed} Ln {result.ErrorLine} : {oCmd}";
                        }
                    }
                    catch (System.Exception e)
                    {
                        result = new ScriptResult { Error = ScriptParser.ERROR_EXCEPTION, ErrorLine = -1, ErrorMessage = $"{Properties.Resources.StrScriptFailed} : {e.Message}" };
                    }
                    finally
                    {
                        this.CloseAll();
                    }
                }
                else
                {
                    // This parse error line is zero-based, as the parser counts it. The run
                    // failure line above is one-based.
                    result = new ScriptResult { Error = ScriptParser.ERROR_PARSE_FAILED, ErrorMessage = sError, ErrorLine = nErrorLine };
                }
            }
            catch (System.Exception e)
            {
                // Any exception outside the command run is reported as a parse failure.
                result = new ScriptResult { Error = ScriptParser.ERROR_PARSE_FAILED, ErrorLine = -1, ErrorMessage = $"{Properties.Resources.StrScriptFailed} : {e.Message}" };
            }
            return result;
        }

        /// <summary>
        /// Given a character index from the live script, get the associated line.
        /// </summary>
        /// <param name="pCharIndex"></param>
        /// <returns></returns>
        private int GetLineFromCharIndex(int pCharIndex)
        {
            return GetLineFromCharIndex(m_sScript, pCharIndex);
        }

        private static int GetLineFromCharIndex(string pText, int pCharIndex)
        {
            int iLn = 0;
            // Index 0 and any negative index give line 0 without scanning.
            if (pCharIndex > 0)
            {
                // For the text "A()\nB()" and index 5, the loop counts five characters including
                // the newline, so it returns 1. A null pText throws here.
                foreach (var c in pText)
                {
                    --pCharIndex;
                    if (c == '\n')
                    {
                        ++iLn;
                    }
                    if (pCharIndex <= 0)
                    {
                        return iLn;
                    }
                }
            }
            // An index beyond the end of the text returns the count of every newline in the
            // script.
            return iLn;
        }

        /// <summary>
        /// Get the active document. Throws an exception if there is no active document.
        /// </summary>
        public Document ActiveDocument
        {
            get
            {
                var doc = m_oDocumentsProvider.ActiveDocument;
                if (doc == null)
                    throw new System.Exception("No Active Document");
                return doc;
            }
        }

        /// <summary>
        /// Get the active document, or null if there is no active document.
        /// </summary>
        public Document ActiveDocumentOrNull { get => m_oDocumentsProvider.ActiveDocument; }

        /// <summary>
        /// If an active document is defined, looks for any visible Dim annotations. If one is found, returns its DimInfo (to read unit/format info).
        /// </summary>
        /// <returns></returns>
        public DradeZa.PDFGraphics.IAnnotationDimInfo GetActiveContextDimInfo()
        {
            return m_oDocumentsProvider.GetActiveContextDimInfo();
        }

        /// <summary>
        /// The RenderService for this instance of the scripting engine.
        /// </summary>
        public RenderService RenderService { get; private set; }


        #region Scripting Command Interface

        //Interface with the commands (all throw exceptions on failiure instead of returning booleans)
        internal Document New()
        {
            //Letter by default
            return New(8.5F, 11.0F);
        }

        internal Document New(float pWidth, float pHeight)
        {
            return New(pWidth, pHeight, 1, PageStyleEnum.Blank);
        }

        internal Document New(float pWidth, float pHeight, int pPageCount)
        {
            return New(pWidth, pHeight, pPageCount, PageStyleEnum.Blank);
        }

        internal Document New(float pWidth, float pHeight, int pPageCount, PageStyleEnum pPageStyle)
        {
            return m_oDocumentsProvider.New(pWidth, pHeight, pPageCount, pPageStyle);
        }

        internal Document Open(string pFileName)
        {
            return m_oDocumentsProvider.Open(pFileName);
        }

        /// <summary>
        /// Open a protected pdf 
        /// </summary>
        /// <param name="pFileName"></param>
        /// <param name="pPassword"></param>
        /// <returns></returns>
        internal Document Open(string pFileName, string pPassword)
        {
            return m_oDocumentsProvider.Open(pFileName, pPassword);
        }

        internal bool Save(string pFileName, Document.SaveTypeEnum pSaveType)
        {
            return m_oDocumentsProvider.Save(pFileName, pSaveType);
        }
        internal bool Save(Document.SaveTypeEnum pSaveType)
        {
            return m_oDocumentsProvider.Save(pSaveType);
        }

        internal bool SaveAsPDFA(string pFileName)
        {
            return m_oDocumentsProvider.SaveAsPDFA(pFileName);
        }
        internal bool SaveAsPDFA()
        {
            return m_oDocumentsProvider.SaveAsPDFA();
        }

        internal bool UnlockPDFA()
        {
            var activeDoc = this.ActiveDocument;
            return m_oDocumentsProvider.UnlockPDFA(activeDoc);
        }

        internal void Close()
        {
            m_oDocumentsProvider.Close();
        }

        internal void CloseAll()
        {
            m_oDocumentsProvider.CloseAll();
        }

        internal void Stamp(Document pDocument, string pFileName, Mirilix.Types.Core.Enums.AnchorPosition pOrigin, float pX, float pY, float pRotation, float pScale, float pOpacity, GraphicsUtil.BlendModeEnum pBlendMode, List<int> pPages, bool pLocked)
        {
            m_oDocumentsProvider.Stamp(pDocument, pFileName, pOrigin, pX, pY, pRotation, pScale, pOpacity, pBlendMode, pPages, pLocked);
        }

        internal void PushScriptName(string pFileName)
        {
            //Guarantee lower case for String.Equals
            pFileName = pFileName.ToLower();
            //Simple Cycle Prevention
            if (m_oScriptStack.Contains(pFileName))
            {
                throw new System.Exception("Script infinite loop detected!");
            }
            m_oScriptStack.Push(pFileName);
        }

        internal void PopScriptName()
        {
            // An extra pop on an empty stack does nothing instead of throwing.
            if (m_oScriptStack.Count > 0)
            {
                m_oScriptStack.Pop();
            }
        }
        #endregion
    }
}
