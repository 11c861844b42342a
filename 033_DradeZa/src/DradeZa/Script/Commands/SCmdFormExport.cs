/*
 * Exports the active document's form field data to a file whose format follows its extension. Run
 * checks the form-fill permission, then hands .fdf paths to FDFDocument and .csv or .xml paths to
 * FormData. The command returns the exporter's success flag.
 */
using System;
using System.Collections.Generic;
using Mirilix.LocalServer;
using Mirilix.Utilities;
using Mirilix.Properties;
using System.IO;
using DradeZa.Forms;
using DradeZa.FDF;

namespace DradeZa.Script.Commands
{
    class SCmdFormExport : ASCmd
    {
        public const string NAME = "FormExport";
        public const string NAME_LOWER = "formexport";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.All; } }

        static internal HelpSCmd GetCommand()
        {
            HelpSCmd l_oHelpCmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Exports the form data in the active document to a .xml, .csv, or .fdf file.");
            l_oHelpCmd.AddParam("pFileName", SCmdParamType.String, false, "formdata.fdf", "Filename (.xml, .csv, or .fdf) to export the form data into");

            l_oHelpCmd.AddExample(SCmdExampleType.Script, "FormExport(“formdata.fdf”)");
            return l_oHelpCmd;
        }

        public SCmdFormExport(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            ReportRun();

            if (m_oParameters.Count != 1)
                throw new Exception("Invalid FormExport Parameters");

            Document l_oDoc = m_oScriptEngine.ActiveDocument;

            if (!l_oDoc.DocSecurityFlags.CanFillFormFields)
                throw new Exception("Permission Denied");

            string l_sPath = m_oParameters[0];

            bool l_bOK = true;
            // The extension is compared in lower case, so "DATA.XML" takes the XML branch. An
            // unknown extension, or none at all, throws.
            switch (Path.GetExtension(l_sPath).ToLower())
            {
                case ".fdf":
                    FDFDocument l_oFDFDoc = new FDFDocument(l_oDoc);
                    l_bOK = l_oFDFDoc.Export(l_sPath, true, false, false, false, null, false);
                    break;
                case ".csv":
                case ".xml":
                    // .csv and .xml share this branch: FormData collects the document's fields and
                    // receives the path unchanged together with the engine's ScriptServer.
                    FormData l_oFormData = new FormData();
                    l_oFormData.AddDocument(l_oDoc);
                    l_bOK = l_oFormData.Export(m_oScriptEngine.ScriptServer, l_sPath);
                    break;
                default:
                    throw new Exception(String.Format("Invalid Extension '{0}'", Path.GetExtension(l_sPath)));
            }

            return l_bOK;
        }


    }
}
