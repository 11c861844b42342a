/*
 * Deletes one file whose path is resolved through ScriptUtilities.BuildPath, using the active
 * document when one is open. Exactly one parameter is required, and a file that is missing
 * afterwards is not an error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DradeZa;

namespace Mirilix.Script.Commands
{
    internal class SCmdDeleteFile : ASCmd
    {
        public const string NAME = "DeleteFile";
        public const string NAME_LOWER = "deletefile";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        public override ScriptCmdTypeEnum CmdType => SCmdDeleteFile.CMD_TYPE;

        /// <summary>
        /// Build Detailed Help for this command
        /// </summary>
        internal static HelpSCmd BuildHelp()
        {
            HelpSCmd help = new HelpSCmd(SCmdDeleteFile.NAME, SCmdDeleteFile.CMD_TYPE, "Deletes a file from specified location.");
            help.AddParam("pFileName", SCmdParamType.String, false, "Filename to delete from the file system");
            help.AddExample(SCmdExampleType.Script, "DeleteFile(“c:\\Directory\\Filename.pdf”)");
            return help;
        }
        public SCmdDeleteFile(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
          : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            this.ReportRun();
            if (this.m_oParameters.Count != 1)
                throw new Exception("Invalid Delete File Parameters");
            // ActiveDocumentOrNull is used so that the command can run when no document is open.
            // BuildPath then receives null.
            Document activeDocumentOrNull = this.m_oScriptEngine.ActiveDocumentOrNull;
            string path = ScriptUtilities.BuildPath(this.m_oParameters[0], activeDocumentOrNull, string.Empty, string.Empty);
            // The existence check makes a missing file a successful no-op instead of a failure.
            if (File.Exists(path))
                File.Delete(path);
            return true;
        }
    }
}
