using System;
using System.Collections.Generic;
using DradeZa;
using System.IO;

namespace Mirilix.Script.Commands
{
   /// <!--Auto-Generated, Do Not Modify-->
	/// <summary>
	///  $Verison$ 
	/// </summary>
   //$CmdHelpStart$

	/// <summary>
	/// This command Exports the markups in the active document to the specified output file 
	/// optionally using a User ID to filter on.
	/// </summary>
	/// <remarks>
	/// <para>
	/// <b>Name                 :</b> Export 
	/// <br/>
	/// <b>Return Type          :</b> void
	/// <br/>
	/// <b>Minimum Product      :</b> 
	/// <br/>
	/// <b>Palette              :</b> Core\Markups\Markups
	/// <br/>
	/// <b>Minimum Version BVS  :</b> 2.0.1
	/// <br/>
	/// </para>
	/// <para>
	/// <b>Optional Parameters: <br/></b> 
    /// <b>1                    :</b> Filename to export the markups into
    /// \nType: String
    /// \nRequired: false
    /// \nDefault: BAX Filename    
    /// <br/>
	/// <b>2                    :</b> User ID as used in bFX File Exchange to filter on when exporting markups
    /// \nType: String
    /// \nRequired: true
    /// \nDefault: 
    /// <br/>
	/// <br/>
	/// </para>
	/// <para>
	/// <b>Examples: <br/></b> 
	/// <b>Script Example :</b> Export(“output.bax”)
    /// <br/>
	/// <br/>
	/// <b>Script Example :</b> Export(“output.bax”, “12345”)
   /// <br/>
	/// </para>
	/// </remarks>
   
   //$CmdHelpEnd$
	internal class SCmdExport : ASCmd
	{
        #region - Members
		
		public const string NAME = "Export";
		public const string NAME_LOWER = "export";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        public override ScriptCmdTypeEnum CmdType { get { return CMD_TYPE; } }

        #endregion

        internal static HelpSCmd BuildHelp()
        {
            HelpSCmd oHelpMessage = new HelpSCmd(NAME, CMD_TYPE, "Exports the markups in the active document to the specified output file \r\noptionally using a User ID to filter on.");
            oHelpMessage.AddParam("pOuputBAX", SCmdParamType.String, true, "BAX Filename", "Filename to export the markups into");
            oHelpMessage.AddParam("pUserID", SCmdParamType.String, true, "User ID as used in bFX File Exchange to filter on when exporting markups");
            oHelpMessage.AddExample(SCmdExampleType.Script, "Export(“output.bax”)");
            oHelpMessage.AddExample(SCmdExampleType.Script, "Export(“output.bax”, “12345”)");
            return oHelpMessage;
        }
    

        public SCmdExport(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }


        /// <summary>
        /// The parameter count picks the overload. With 0 the markup file is derived from the
        /// document, with 1 it is an explicit path, and with 2 it is a path plus a user ID filter.
        /// More than 2 throws.
        /// </summary>
        public override bool Run()
        {
            ReportRun();
            bool bResult = false;

            switch (m_oParameters.Count)
            {
                case 0:
                    {
                        Document oDocument = m_oScriptEngine.ActiveDocument;

                        // Override user preferences for PDF - BAX path and save with the same name of the current document.
                        string strBAXFile = Path.ChangeExtension(oDocument.FileName, ".bax"); 
                        bResult = oDocument.Annotations.ExportComments(strBAXFile, true, false);
                    }
                    break;
                case 1:
                    {
                        Document oDocument = m_oScriptEngine.ActiveDocument;
                        bResult = oDocument.Annotations.ExportComments(m_oParameters[0], true, false);
                    }
                    break;
                case 2:
                    {
                        Document oDocument = m_oScriptEngine.ActiveDocument;
                        bResult = oDocument.Annotations.ExportComments(m_oParameters[0], m_oParameters[1], true, false);
                    }
                    break;

                default:
                    throw new Exception("Invalid Export Parameters");
            }

            // The export result is passed back as the command's success. Nothing is thrown when
            // the export fails.
            return bResult;
        }
	}
}
