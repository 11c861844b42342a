/*
 * Loads form field values from an FDF file into the active document after checking that the
 * document allows form filling. The file path is handed to FDFDocument unchanged, and the value
 * returned by Import becomes the command's result, so a false from Import reaches the script as
 * false.
 */
using System;
using System.Collections.Generic;

using DradeZa;
using DradeZa.Actions;
using DradeZa.FDF;
using DradeZa.Forms;

namespace Mirilix.Script.Commands
{
    class SCmdFormImport : ASCmd
    {
        public const string NAME = "FormImport";
        public const string NAME_LOWER = "formimport";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

        public override ScriptCmdTypeEnum CmdType
        {
            get { return (CMD_TYPE); }
        }

        internal static HelpSCmd GetHelp()
        {
            HelpSCmd help = new HelpSCmd(NAME, CMD_TYPE, "Imports an FDF file containing form data into the active document.");

            help.AddParam("pFileName", SCmdParamType.String, false, "formdata.fdf", "Filename of FDF file to import into the active document");
            help.AddExample(SCmdExampleType.Script, "FormImport(“formdata.fdf”)");

            return (help);
        }

        public SCmdFormImport(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override Boolean Run()
        {
            this.ReportRun();

            if (m_oParameters.Count != 1)
            {
                throw (new Exception("Invalid FormImport Parameters"));
            }

            Document oDoc = m_oScriptEngine.ActiveDocument;

            // The permission check runs before the FDFDocument is built.
            if (!oDoc.DocSecurityFlags.CanFillFormFields)
            {
                throw (new Exception("Permission Denied"));
            }

            FDFDocument oDocFDF = new FDFDocument(oDoc, m_oParameters[0]);
            Boolean bResult = oDocFDF.Import();

            return (bResult);
        }
    }
}
