/*
 * Imports field values from an FDF file into the active document's form, after checking that the
 * document allows filling form fields. The command returns whatever FDFDocument.Import returns.
 */
using System;
using System.Collections.Generic;
using Mirilix.LocalServer;
using Mirilix.Utilities;
using Mirilix.Properties;
using DradeZa.FDF;

namespace DradeZa.Script.Commands
{
    class SCmdFormImport : ASCmd
    {
        public const string NAME = "FormImport";
        public const string NAME_LOWER = "formimport";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.All; } }

        static internal HelpSCmd GetCommand()
        {
            HelpSCmd l_oHelpCmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Imports an FDF file containing form data into the active document.");
            l_oHelpCmd.AddParam("pFileName", SCmdParamType.String, false, "formdata.fdf", "Filename of FDF file to import into the active document");
            
            l_oHelpCmd.AddExample(SCmdExampleType.Script, "FormImport(“formdata.fdf”)");
            return l_oHelpCmd;
        }

        public SCmdFormImport(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            ReportRun();

            if (m_oParameters.Count != 1)
                throw new Exception("Invalid FormImport Parameters");

            Document l_oDoc = m_oScriptEngine.ActiveDocument;

            if (!l_oDoc.DocSecurityFlags.CanFillFormFields)
                throw new Exception("Permission Denied");

            // The FDF path is passed exactly as given.
            FDFDocument l_oFDFDoc = new FDFDocument(l_oDoc, m_oParameters[0]);
            return l_oFDFDoc.Import();
        }


    }
}
