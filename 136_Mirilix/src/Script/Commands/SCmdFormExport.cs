/*
 * Exports the active document's form field data to a file whose format is chosen by the output
 * file's extension. FDF output goes through FDFDocument, while .xml and .csv output goes through a
 * FormData that holds only the active document. The result of the export call becomes the
 * command's result.
 */
using System;
using System.IO;
using System.Collections.Generic;

using DradeZa;
using DradeZa.FDF;
using DradeZa.Forms;

namespace Mirilix.Script.Commands
{
    class SCmdFormExport : ASCmd
    {
        public const string NAME = "FormExport";
        public const string NAME_LOWER = "formexport";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

        public override ScriptCmdTypeEnum CmdType
        {
            get { return (CMD_TYPE); }
        }

        internal static HelpSCmd GetHelp()
        {
            HelpSCmd help = new HelpSCmd(NAME, CMD_TYPE, "Exports the form data in the active document to a .xml, .csv, or .fdf file.");

            help.AddParam("pFileName", SCmdParamType.String, false, "formdata.fdf", "Filename (.xml, .csv, or .fdf) to export the form data into");
            help.AddExample(SCmdExampleType.Script, "FormExport(“formdata.fdf”)");

            return (help);
        }

        public SCmdFormExport(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override Boolean Run()
        {
            this.ReportRun();

            if (m_oParameters.Count != 1)
            {
                throw (new Exception("Invalid FormExport Parameters"));
            }

            Document oDoc = m_oScriptEngine.ActiveDocument;

            // The fill-form-fields right is required even though the command only reads form data.
            if (!oDoc.DocSecurityFlags.CanFillFormFields)
            {
                throw (new Exception("Permission Denied"));
            }

            String oOutFile = m_oParameters[0];
            Boolean bResult = true;

            // Extension matching is case-insensitive, so "Data.FDF" is accepted. A name with no
            // extension yields an empty string and reaches the default branch.
            switch (Path.GetExtension(oOutFile).ToLower())
            {
                case ".fdf":
                    {
                        FDFDocument oFDF = new FDFDocument(oDoc);
                        bResult = oFDF.Export(oOutFile, true, false, false, false, null, false);
                    }
                    break;
                case ".xml":
                case ".csv":
                    {
                        FormData oForms = new FormData();
                        oForms.AddDocument(oDoc);
                        // The engine's full Documents collection is passed to Export, although
                        // only the active document was added to the FormData.
                        bResult = oForms.Export(m_oScriptEngine.Documents, oOutFile);
                    }
                    break;
                default:
                    throw (new Exception(string.Format("Invalid Extension '{0}'", Path.GetExtension(oOutFile))));
            }

            return (bResult);
        }
    }
}
