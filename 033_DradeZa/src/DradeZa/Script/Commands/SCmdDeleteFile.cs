/*
 * Deletes one file, resolving its path through ScriptUtilities.BuildPath together with the active
 * document when one is open.
 */
using System;
using System.Collections.Generic;
using Mirilix.LocalServer;
using Mirilix.Utilities;
using Mirilix.Properties;
using DradeZa.Actions;
using System.IO;

namespace DradeZa.Script.Commands
{
    class SCmdDeleteFile : ASCmd
    {
        public const string NAME = "DeleteFile";
        public const string NAME_LOWER = "deletefile";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.All; } }

        static internal HelpSCmd GetCommand()
        {
            HelpSCmd l_oHelpCmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Deletes a file from specified location.");
            l_oHelpCmd.AddParam("pFileName", SCmdParamType.String, false, "Filename to delete from the file system");

            l_oHelpCmd.AddExample(SCmdExampleType.Script, "DeleteFile(“c:\\Directory\\Filename.pdf”)");
            return l_oHelpCmd;
        }

        public SCmdDeleteFile(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            ReportRun();

            if (m_oParameters.Count != 1)
                throw new Exception("Invalid Delete File Parameters");

            // ActiveDocumentOrNull lets the command run with no document open, in which case
            // BuildPath receives null for the document.
            Document l_oDoc = m_oScriptEngine.ActiveDocumentOrNull;

            string l_sPath = ScriptUtilities.BuildPath(m_oParameters[0], l_oDoc, string.Empty, string.Empty);

            // A file that does not exist is not an error: the command does nothing and still
            // returns true.
            if (File.Exists(l_sPath))
                File.Delete(l_sPath);

            return true;
        }
    }
}
