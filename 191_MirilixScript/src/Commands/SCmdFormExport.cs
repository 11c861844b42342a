using System;
using System.Collections.Generic;
using DradeZa;
using DradeZa.FDF;
using System.IO;
using DradeZa.Forms;

namespace Mirilix.Script.Commands
{
   /// <!--Auto-Generated, Do Not Modify-->
	/// <summary>
	///  $Verison$ 
	/// </summary>
   //$CmdHelpStart$

	/// <summary>
	/// This command Exports the form data in the active document to a .xml, .csv, or .fdf file.
	/// </summary>
	/// <remarks>
	/// <para>
	/// <b>Name                 :</b> FormExport 
	/// <br/>
	/// <b>Return Type          :</b> void
	/// <br/>
	/// <b>Minimum Product      :</b> Mirilix PDF Revu
	/// <br/>
	/// <b>Palette              :</b> Core\Forms\Mirilix PDF
	/// <br/>
	/// <b>Minimum Version BVS  :</b> 2.0.1
	/// <br/>
	/// </para>
	/// <para>
	/// <b>Required Parameters: <br/></b> 
	/// <b>1                    :</b> Filename (.xml, .csv, or .fdf) to export the form data into
    /// \nType: String
    /// \nDefault: formdata.fdf
    /// <br/>
	/// <br/>
	/// </para>
	/// <para>
	/// <b>Optional Parameters: <br/></b> 
	/// <br/>
	/// </para>
	/// <para>
	/// <b>Examples: <br/></b> 
	/// <b>Script Example :</b> FormExport(“formdata.fdf”)
   /// <br/>
	/// </para>
	/// </remarks>
   
   //$CmdHelpEnd$
	internal class SCmdFormExport : ASCmd
	{
        #region - Members
		
		public const string NAME = "FormExport";
		public const string NAME_LOWER = "formexport";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        public override ScriptCmdTypeEnum CmdType { get { return CMD_TYPE; } }

        #endregion

        internal static HelpSCmd BuildHelp()
        {
            HelpSCmd oHelpMessage = new HelpSCmd(NAME, CMD_TYPE, "Exports the form data in the active document to a .xml, .csv, or .fdf file.");
            oHelpMessage.AddParam("pFileName", SCmdParamType.String, false, "formdata.fdf", "Filename (.xml, .csv, or .fdf) to export the form data into");
            oHelpMessage.AddExample(SCmdExampleType.Script, "FormExport(“formdata.fdf”)");
            return oHelpMessage;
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

            Document oDocument = m_oScriptEngine.ActiveDocument;

            // Check security permission.
            // This command Exports the form data in the active document so it requires FillForms permission.
            if (!oDocument.DocSecurityFlags.CanFillFormFields)
                throw new Exception("Permission Denied");

            // Read .fdf/.xml/.csv filename from parameter
            string strFileName = m_oParameters[0];

            bool bResult = true;
            // The format is chosen only from the extension, without regard to case. A name with no
            // extension or an unknown one throws and writes nothing.
            switch (Path.GetExtension(strFileName).ToLower())
            {
                case ".fdf":
                    {
                        // FDF output goes through the FDF document writer. CSV and XML share the
                        // FormData path, which also takes the open document collection.
                        FDFDocument fdf = new FDFDocument(oDocument);
                        bResult = fdf.Export(strFileName, true, false, false, false, null, false);
                    }
                    break;

                case ".csv":
                case ".xml":
                    {
                        FormData oData = new FormData();
                        oData.AddDocument(oDocument);
                        bResult = oData.Export(m_oScriptEngine.Documents, strFileName);
                    }
                
                    break;

                default:
                    throw new Exception("Invalid Extension '" + Path.GetExtension(strFileName) + "'");
            }

            return bResult;
        }
	}
}
