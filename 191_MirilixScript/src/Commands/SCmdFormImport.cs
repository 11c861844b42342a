using System;
using System.Collections.Generic;
using DradeZa;
using DradeZa.FDF;

namespace Mirilix.Script.Commands
{
   /// <!--Auto-Generated, Do Not Modify-->
	/// <summary>
	///  $Verison$ 
	/// </summary>
   //$CmdHelpStart$

	/// <summary>
	/// This command Imports an FDF file containing form data into the active document.
	/// </summary>
	/// <remarks>
	/// <para>
	/// <b>Name                 :</b> FormImport 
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
	/// <b>1                    :</b> Filename of FDF file to import into the active document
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
	/// <b>Script Example :</b> FormImport(“formdata.fdf”)
   /// <br/>
	/// </para>
	/// </remarks>
   
   //$CmdHelpEnd$
	internal class SCmdFormImport : ASCmd
	{
        #region - Members
		
		public const string NAME = "FormImport";
		public const string NAME_LOWER = "formimport";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        public override ScriptCmdTypeEnum CmdType { get { return CMD_TYPE; } }

        #endregion

        internal static HelpSCmd BuildHelp()
        {
            HelpSCmd oHelpMessage = new HelpSCmd(NAME, CMD_TYPE, "Imports an FDF file containing form data into the active document.");
            oHelpMessage.AddParam("pFileName", SCmdParamType.String, false, "formdata.fdf", "Filename of FDF file to import into the active document");
            oHelpMessage.AddExample(SCmdExampleType.Script, "FormImport(“formdata.fdf”)");
            return oHelpMessage;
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

            Document oDocument = m_oScriptEngine.ActiveDocument;

            // Check security permission.
            // This command imports form data into the active document so it requires FillForms permission.
            if (!oDocument.DocSecurityFlags.CanFillFormFields)
                throw new Exception("Permission Denied");

            // Read .fdf filename from parameter
            string strFileName = m_oParameters[0];


            // Only FDF is handled here and the extension is not checked. The import result is
            // returned as the command's success.
            FDFDocument fdf = new FDFDocument(oDocument, strFileName);
            return fdf.Import();
        }
	}
}
