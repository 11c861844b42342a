/*
 * Deletes one file named by the single script parameter, after resolving its path through
 * ScriptUtilities.BuildPath together with the active document, if there is one.
 */
using System;
using System.IO;
using System.Collections.Generic;

using DradeZa;
using DradeZa.Forms;

namespace Mirilix.Script.Commands
{
    class SCmdDeleteFile : ASCmd
    {
        public const string NAME = "DeleteFile";
        public const string NAME_LOWER = "deletefile";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

        public override ScriptCmdTypeEnum CmdType
        {
            get { return (CMD_TYPE); }
        }

        internal static HelpSCmd GetHelp()
        {
            HelpSCmd help = new HelpSCmd(NAME, CMD_TYPE, "Deletes a file from specified location.");

            help.AddParam("pFileName", SCmdParamType.String, false, "Filename to delete from the file system");
            help.AddExample(SCmdExampleType.Script, "DeleteFile(“c:\\Directory\\Filename.pdf”)");

            return (help);
        }

        public SCmdDeleteFile(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override Boolean Run()
        {
            this.ReportRun();

            if (m_oParameters.Count != 1)
            {
                throw (new Exception("Invalid Delete File Parameters"));
            }

            // ActiveDocumentOrNull lets the command run with no document open; the possibly null
            // document is passed straight to BuildPath.
            Document oDoc = m_oScriptEngine.ActiveDocumentOrNull;
            String oFilePath = ScriptUtilities.BuildPath(m_oParameters[0], oDoc, String.Empty, String.Empty);

            // A missing file is not an error: the command returns true whether or not anything was
            // deleted.
            if (File.Exists(oFilePath) == true)
            {
                File.Delete(oFilePath);
            }

            return (true);
        }
    }
}
