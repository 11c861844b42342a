/*
 * Implements the Import script command. Run passes every parameter as a file name to the active
 * document's ImportComments in one call and returns that call's result as the command result.
 * BuildHelp documents one file parameter, with examples that import several bax and pdf files.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Script.Commands
{
    internal class SCmdImport : ASCmd
    {
        public const string NAME = "Import";

        public const string NAME_LOWER = "import";

        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.All; } }

        internal new static HelpSCmd BuildHelp()
        {
            HelpSCmd scriptCmdHelp = new HelpSCmd(SCmdImport.NAME, ScriptCmdTypeEnum.All, "Imports the markups from list of files specified as parameters into the active \r\n" +
                "document.");

            scriptCmdHelp.AddParam("pBAXorPDF", SCmdParamType.String, false, true, "Filename of a bax or pdf file to import into the active document");

            scriptCmdHelp.AddExample(SCmdExampleType.Script, "Import(“markups1.bax”, “markups2.bax” ...)");
            scriptCmdHelp.AddExample(SCmdExampleType.Script, "Import(“revA.pdf” ...)");
            scriptCmdHelp.AddExample(SCmdExampleType.Script, "Import(“markups1.bax”, “revB.pdf” ...)");

            return scriptCmdHelp;
        }

        public SCmdImport(ScriptEngine pScriptEngine, string pCmd, List<String> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            this.ReportRun();

            // Only zero parameters throws. There is no upper limit, and names are not checked
            // here, so missing or unsupported files are left for ImportComments to handle.
            if (base.m_oParameters.Count == 0)
            {
                throw new Exception("Invalid Import Parameters");
            }

            // The list is copied to an array so that every name goes through in one call and keeps
            // the order given in the script.
            bool result = base.m_oScriptEngine.ActiveDocument.Annotations.ImportComments(
                base.m_oParameters.ToArray(), false, true, null);

            return result;
        }
    }
}
