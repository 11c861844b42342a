/*
 * Runs one script file once for each PDF file found among the file and folder arguments. Run reads
 * the script text once and expands each argument into PDF paths. It then reuses a single
 * ScriptParser: for each path it writes the path into slot 0 of the argument list, parses the text
 * again and runs the resulting commands. Processing stops at the first parse error or failing
 * command by throwing, so files earlier in the list have already been processed.
 */
using System;
using System.Collections.Generic;
using Mirilix.LocalServer;
using Mirilix.Utilities;
using Mirilix.Properties;
using System.IO;

namespace DradeZa.Script.Commands
{
    class SCmdBatch : ASCmd
    {
        public const string NAME = "Batch";
        public const string NAME_LOWER = "batch";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.Normal; } }

        /// <summary>
        /// Builds the help entry; the parameters declared here follow the positional order in which
        /// Run reads m_oParameters.
        /// </summary>
        static internal HelpSCmd GetCommand()
        {
            HelpSCmd l_oHelpCmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal, "Runs a script file on each specified PDF file. Any set of either PDF files \r\nor folders containing PDF files may be passed in as arguments. The filename \r\nof each PDF file will be passed in as arg0 to the script. See the %%Script%% \r\ncommand for more information about arg0.");
            l_oHelpCmd.AddParam("pScriptPath", SCmdParamType.String, "Filename of the script file to run");
            l_oHelpCmd.AddParam("pIncludeSubFolders", SCmdParamType.Bool, false, "false", "If true sub-folders will be processed recursively");
            l_oHelpCmd.AddParam("pPath", SCmdParamType.String, false, "File or directory of the PDF files to loop over");
            l_oHelpCmd.AddParam("pPathN", SCmdParamType.String, true, true, "File or directory of additional PDF files to loop over");

            l_oHelpCmd.AddExample(SCmdExampleType.Script, "Batch(“script1.bci”, “c:\\Directory”)");
            l_oHelpCmd.AddExample(SCmdExampleType.Script,
                "Batch(“script1.bci”, false, “c:\\\\Directory\\\\file1.pdf”, “c:\\\\Directory\\\\file2.pdf”, ...)\r\n\r\nWhere script1.bci contains:\r\n\r\nOpen(arg0)\r\nColorProcess(“black”, “white”) % Convert file to grayscale\r\nClose(true) % True specifies that the document should be saved before closing\r\n");

            return l_oHelpCmd;
        }

        public SCmdBatch(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            ReportRun();

            // Needs the script path and at least one file or folder, with the optional sub-folder
            // flag between them. With fewer, the command reports failure instead of throwing.
            if (m_oParameters.Count < 2)
                return false;

            string l_sScriptPath = m_oParameters[0];

            if (!File.Exists(l_sScriptPath))
                return false;

            // The script is read once up front and the same text is reparsed for every file;
            // FileShare.Read lets other readers open the script meanwhile.
            FileStream l_oFS = new FileStream(l_sScriptPath, FileMode.Open, FileAccess.Read, FileShare.Read);
            StreamReader l_oReader = new StreamReader(l_oFS);
            string l_sText = l_oReader.ReadToEnd();
            l_oFS.Close();

            // The sub-folder flag is optional. When the second parameter is not "true" or "false",
            // it is taken as the first path and sub-folders are not processed.
            bool l_bIncSubFolders;
            // Example: ("s.bci", "true", "c:\Dir") gives a flag of true and paths from index 2.
            // ("s.bci", "c:\Dir") does not parse as a bool, so paths start at index 1 and the flag
            // stays false. ("s.bci", "true") leaves no path and returns false. bool.TryParse
            // accepts true or false in any letter case.
            int l_nFirstPath = 2;
            if (!bool.TryParse(m_oParameters[1], out l_bIncSubFolders))
                l_nFirstPath = 1;
            if (l_nFirstPath >= m_oParameters.Count)
                return false;

            List<string> l_oFilePaths = new List<string>();

            for (int i = l_nFirstPath; i < m_oParameters.Count; i++)
            {
                string l_sPath = m_oParameters[i];
                // Folders expand to the *.pdf files they hold, searched recursively only when the
                // flag is true. Paths are not de-duplicated, so a file named twice or reached
                // through two folders is processed twice. A path that is neither a file nor a
                // folder throws before any script runs.
                if (Directory.Exists(l_sPath))
                {
                    l_oFilePaths.AddRange(Directory.GetFiles(l_sPath, "*.pdf", l_bIncSubFolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly));
                }
                else if (File.Exists(l_sPath))
                {
                    l_oFilePaths.Add(l_sPath);
                }
                else
                {
                    throw new Exception("File or Directory does not exist: " + l_sPath);
                }
            }


            ScriptParser l_oParser = new ScriptParser(m_oScriptEngine);

            // One-element list whose slot 0 is the script's arg0, overwritten for each file below.
            List<string> l_oArguments = new List<string>(1);
            l_oArguments.Add(string.Empty);

            l_oParser.UpdateArguments(l_oArguments);

            List<ASCmd> l_oCmdsToRun;
            string l_sParseError;
            int l_nParseErrorStart;
            bool l_bParseError;

            foreach (string l_sPath in l_oFilePaths)
            {
                // Slot 0 of the same list passed to UpdateArguments is replaced before each parse,
                // so each pass of the script is built with the current file as arg0.
                l_oArguments[0] = l_sPath;
                if (l_oParser.Parse(l_sText, ScriptCmdTypeEnum.Normal, out l_oCmdsToRun, out l_bParseError, out l_sParseError, out l_nParseErrorStart))
                {
                    int l_nFailedCmd;
                    if (l_oParser.RunCommands(l_oCmdsToRun, out l_nFailedCmd) != 0)
                    {
                        // A nonzero result means a command failed. When the reported index lies
                        // within the parsed list, the message names that command; otherwise it
                        // falls back to the script path.
                        if (l_nFailedCmd > -1 && l_nFailedCmd < l_oCmdsToRun.Count)
                            throw new Exception(Resources.StrFailed + " : " + l_oCmdsToRun[l_nFailedCmd].ToString());
                        else
                            throw new Exception(Resources.StrFailed + " : " + l_sScriptPath);
                    }
                }
                else
                {
                    throw new Exception(l_sParseError);
                }

            }

            return true;
        }


    }
}
