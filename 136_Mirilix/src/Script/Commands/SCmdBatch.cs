/*
 * Script command that runs one script file against many PDF files. Run reads the whole script and
 * decides whether the second argument is the sub-folder flag or already a path. It expands each
 * remaining argument into PDF file paths. It then parses and runs the script once per file, with
 * that file's path as the only script argument. It stops at the first parse or run failure by
 * throwing.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Mirilix.Core.Utilities;
using Mirilix.Windows;
using DradeZa;


namespace Mirilix.Script.Commands
{
    internal class SCmdBatch : ASCmd
    {
        #region Fields

        public const string NAME = "Batch";
        public const string NAME_LOWER = "batch";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;

        #endregion Fields

        #region Overrides
        
        public override ScriptCmdTypeEnum CmdType
        {
            get
            {
                return ScriptCmdTypeEnum.Normal;
            }
        }

        #endregion Overrides

        #region Internal Functions

        internal static HelpSCmd GetHelp()
        {
            HelpSCmd oHelpCmd = new HelpSCmd(
                SCmdBatch.NAME,
                ScriptCmdTypeEnum.Normal,
                "Runs a script file on each specified PDF file. Any set of either PDF files \r\n" +
                "or folders containing PDF files may be passed in as arguments. The filename \r\n" +
                "of each PDF file will be passed in as arg0 to the script. See the %%Script%% \r\n" +
                "command for more information about arg0.");

            oHelpCmd.AddParam("pScriptPath", SCmdParamType.String, "Filename of the script file to run");
            oHelpCmd.AddParam("pIncludeSubFolders", SCmdParamType.Bool, false, "false",
                "If true sub-folders will be processed recursively");
            oHelpCmd.AddParam("pPath", SCmdParamType.String, false, "File or directory of the PDF files to loop over");
            oHelpCmd.AddParam("pPathN", SCmdParamType.String, true, true,
                "File or directory of additional PDF files to loop over");

            oHelpCmd.AddExample(SCmdExampleType.Script, "Batch(“script1.bci”, “c:\\Directory”)");
            oHelpCmd.AddExample(SCmdExampleType.Script, "Batch(“script1.bci”, false, “c:\\\\Directory\\\\file1.pdf”, “c:\\\\Directory\\\\file2.pdf”, ...)\r\n\r\n" +
                "Where script1.bci contains:\r\n\r\n" +
                "Open(arg0)\r\n" +
                "ColorProcess(\u201cblack\u201d, \u201cwhite\u201d) % Convert file to grayscale\r\n" +
                "Close(true) % True specifies that the document should be saved before closing\r\n");

            return oHelpCmd;
        }

        #endregion Internal Functions

        #region Constructor

        public SCmdBatch(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        { }

        #endregion Constructor

        #region Overrides

        public override bool Run()
        {
            ReportRun();
            // Returns false, rather than throwing, when there are fewer than two arguments or no
            // script file. A path that does not exist throws instead.
            if (m_oParameters.Count < 2)
            {
                return false;
            }

            //Script file
            string sScriptFile = m_oParameters[0];

            if (!File.Exists(sScriptFile))
            {
                return false;
            }

            // The script text is read once here and reused for every PDF file.
            FileStream oInputFile = new FileStream(sScriptFile, FileMode.Open, FileAccess.Read, FileShare.Read);
            StreamReader oReader = new StreamReader(oInputFile);
            string sScript = oReader.ReadToEnd();
            oInputFile.Close();

            //SubFolderSearch: optional; when not "true" or "false" the second argument is the first path
            bool blSubFolderSearch;
            // If the second argument parses as a bool, it is the sub-folder flag and paths start
            // at index 2. Otherwise TryParse leaves the flag false and that argument is the first
            // path. Example: ("s.bci", "c:\\Dir") takes paths from index 1, while ("s.bci",
            // "true") leaves no path and returns false.
            int iFirstPath = 2;
            if (!bool.TryParse(m_oParameters[1], out blSubFolderSearch))
            {
                iFirstPath = 1;
            }
            if (iFirstPath >= m_oParameters.Count)
            {
                return false;
            }

            //Paths and Folders
            List<string> lstPaths = new List<string>();
            string sPath;

            for (int i = iFirstPath; i < m_oParameters.Count; i++)
            {
                sPath = m_oParameters[i];
                // A folder adds every file matching *.pdf, including sub-folders when the flag is
                // set. A file is added as given, even if it is not a PDF. Anything else throws
                // before the script runs for any path.
                if (Directory.Exists(sPath))
                {
                    lstPaths.AddRange(Directory.GetFiles(sPath, "*.pdf",
                        blSubFolderSearch ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly));
                }
                else if (File.Exists(sPath))
                {
                    lstPaths.Add(sPath);
                }
                else
                {
                    throw new Exception("File or Directory does not exist: " + sPath);
                }
            }

            //Parse
            ScriptParser oScriptParser = new ScriptParser(m_oScriptEngine);
            // One list holding a single argument is given to UpdateArguments once; the loop below
            // only replaces its first element with each file path.
            List<string> lstArgs = new List<string>(1);
            lstArgs.Add(string.Empty);
            oScriptParser.UpdateArguments(lstArgs);
            List<ASCmd> lstCmds;
            string sErrorMessage;
            int iCheckEnum;
            int iFailedCmdIndex;
            bool blDONE;

            foreach (string sFilePath in lstPaths)
            {
                lstArgs[0] = sFilePath;

                // The script is parsed again for each file, after arg0 is set. A non-zero return
                // from RunScriptCmds counts as failure. A failed index inside the command list
                // names that command in the message; otherwise the message names the script file.
                if (oScriptParser.ParseScript(sScript, ScriptCmdTypeEnum.Normal, out lstCmds, out blDONE,
                    out sErrorMessage, out iCheckEnum))
                {
                    if (oScriptParser.RunScriptCmds(lstCmds, out iFailedCmdIndex) != 0)
                    {
                        if (iFailedCmdIndex > -1 && iFailedCmdIndex < lstCmds.Count)
                        {
                            throw new Exception(Mirilix.Properties.Resources.StrFailed + " : " + lstCmds[iFailedCmdIndex].ToString());
                        }
                        else
                        {
                            throw new Exception(
                                Mirilix.Properties.Resources.StrFailed + " : " + sScriptFile);
                        }
                    }
                }
                else
                {
                    // A parse failure throws the parser's message, and files after the failing one
                    // are not processed.
                    throw new Exception(sErrorMessage);
                }
            }

            // Returns true only after every path has parsed and run.
            return true;
        }

        #endregion Overrides
    }
}
