/*
 * Runs the text of one script file once for each PDF found among the given files and folders,
 * passing each PDF's path as the script's first argument. Run reads the script text once and works
 * out whether the second parameter is the recursion flag. It then gathers the full PDF list before
 * any script runs. A single ScriptParser is given a one-slot argument list once, and only that
 * slot is overwritten before each parse. A missing script or too few paths return false, while a
 * bad path, a parse error or a failed run throws and stops the remaining files.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Mirilix.Script.Commands
{
    internal class SCmdBatch : ASCmd
    {
        public const string NAME = "Batch";
        public const string NAME_LOWER = "batch";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
        public override ScriptCmdTypeEnum CmdType => SCmdBatch.CMD_TYPE;

        /// <summary>
        /// Build Detailed Help for this command
        /// </summary>
        internal static HelpSCmd BuildHelp()
        {
            HelpSCmd help = new HelpSCmd(SCmdBatch.NAME, SCmdBatch.CMD_TYPE, "Runs a script file on each specified PDF file. Any set of either PDF files \r\nor folders containing PDF files may be passed in as arguments. The filename \r\nof each PDF file will be passed in as arg0 to the script. See the %%Script%% \r\ncommand for more information about arg0.");
            help.AddParam("pScriptPath", SCmdParamType.String, "Filename of the script file to run");
            help.AddParam("pIncludeSubFolders", SCmdParamType.Bool, false, "false", "If true sub-folders will be processed recursively");
            help.AddParam("pPath", SCmdParamType.String, false, "File or directory of the PDF files to loop over");
            help.AddParam("pPathN", SCmdParamType.String, true, true, "File or directory of additional PDF files to loop over");
            help.AddExample(SCmdExampleType.Script, "Batch(“script1.bci”, “c:\\Directory”)");
            help.AddExample(SCmdExampleType.Script, "Batch(“script1.bci”, false, “c:\\\\Directory\\\\file1.pdf”, “c:\\\\Directory\\\\file2.pdf”, ...)\r\n\r\nWhere script1.bci contains:\r\n\r\nOpen(arg0)\r\nColorProcess(“black”, “white”) % Convert file to grayscale\r\nClose(true) % True specifies that the document should be saved before closing\r\n");
            return help;
        }

        public SCmdBatch(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
          : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            this.ReportRun();
            // Fewer than two parameters makes the command fail without running anything; the
            // script path and at least one path are required, the recursion flag between them is
            // optional.
            if (this.m_oParameters.Count < 2)
                return false;
            string scriptPath = this.m_oParameters[0];
            // A missing script file is reported as a false result, not as an exception.
            if (!File.Exists(scriptPath))
                return false;
            // The whole script is read once up front, so every PDF runs exactly the same text even
            // if the file changes during the batch.
            FileStream fileStream = new FileStream(scriptPath, FileMode.Open, FileAccess.Read, FileShare.Read);
            string scriptText = new StreamReader((Stream)fileStream).ReadToEnd();
            fileStream.Close();
            // The recursion flag is optional. When the second parameter is not "true" or "false",
            // it is taken as the first path and sub-folders are not searched.
            bool recursive;
            // Examples: for Batch("a.bci", "true", "c:\\Dir") the flag parses, recursive is true
            // and paths start at index 2. For Batch("a.bci", "c:\\Dir") TryParse fails, recursive
            // is left false and paths start at index 1.
            int firstPath = 2;
            if (!bool.TryParse(this.m_oParameters[1], out recursive))
                firstPath = 1;
            // A flag with no path, such as Batch("a.bci", true), gives firstPath 2 with Count 2,
            // so nothing runs.
            if (firstPath >= this.m_oParameters.Count)
                return false;
            List<string> pdfFiles = new List<string>();
            // Every path is checked before any script runs, so one bad path aborts the batch
            // before any PDF is touched. Duplicates are kept, so a file listed twice runs twice.
            for (int index = firstPath; index < this.m_oParameters.Count; ++index)
            {
                string path = this.m_oParameters[index];
                if (Directory.Exists(path))
                    pdfFiles.AddRange((IEnumerable<string>)Directory.GetFiles(path, "*.pdf", recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly));
                else if (File.Exists(path))
                    pdfFiles.Add(path);
                else
                    throw new Exception("File or Directory does not exist: " + path);
            }
            ScriptParser scriptParser = new ScriptParser(this.m_oScriptEngine);
            List<string> argumentList = new List<string>(1);
            argumentList.Add(string.Empty);
            List<string> _pArguments = argumentList;
            scriptParser.UpdateArguments(_pArguments);
            foreach (string str in pdfFiles)
            {
                // Only the first slot is replaced, so each file's commands are parsed with that
                // file as arg0.
                _pArguments[0] = str;
                List<ASCmd> _pCmds;
                bool _pIsWatchedFolder;
                string _pErrorMessage;
                int _pEndErrorIndex;
                // The script is parsed again for every file, so commands that use arg0 are built
                // with the current path.
                if (scriptParser.TryParse(scriptText, ScriptCmdTypeEnum.Normal, out _pCmds, out _pIsWatchedFolder, out _pErrorMessage, out _pEndErrorIndex))
                {
                    int _pRunCmdIndex;
                    // A nonzero result from Run counts as failure. The message names the failing
                    // command when its index is inside the command list and otherwise falls back
                    // to the script path.
                    if (scriptParser.Run(_pCmds, out _pRunCmdIndex) != 0)
                        throw _pRunCmdIndex <= -1 || _pRunCmdIndex >= _pCmds.Count ? new Exception(Properties.Resources.StrFailed + " : " + scriptPath) : new Exception(Properties.Resources.StrFailed + " : " + _pCmds[_pRunCmdIndex].ToString());
                }
                else
                    throw new Exception(_pErrorMessage);
            }
            return true;
        }
    }
}
