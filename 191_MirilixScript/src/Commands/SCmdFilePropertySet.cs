using System;
using System.Collections.Generic;

namespace Mirilix.Script.Commands
{
   /// <!--Auto-Generated, Do Not Modify-->
	/// <summary>
	///  $Verison$ 
	/// </summary>
   //$CmdHelpStart$

	/// <summary>
	/// This command Sets a file property in the active document based on the specified key and value.
	/// </summary>
	/// <remarks>
	/// <para>
	/// <b>Name                 :</b> FilePropertySet 
	/// <br/>
	/// <b>Return Type          :</b> void
	/// <br/>
	/// <b>Minimum Product      :</b> Mirilix PDF Revu
	/// <br/>
	/// <b>Palette              :</b> Core\Document\Document Properties
	/// <br/>
	/// <b>Minimum Version BVS  :</b> 5.0.0
	/// <br/>
	/// </para>
	/// <para>
	/// <b>Required Parameters: <br/></b> 
	/// <b>1                    :</b> Key of file property to set
    /// \nType: String
    /// \nName: pKey
    /// \nDefault: 
    /// <br/>
	/// <b>2                    :</b> Desired value of file property
    /// \nType: String
    /// \nName: pValue
    /// \nDefault: 
    /// <br/>
	/// <br/>
	/// </para>
	/// <para>
	/// <b>Optional Parameters: <br/></b> 
	/// <br/>
	/// </para>
	/// <para>
	/// <b>Examples: <br/></b> 
	/// <b>Script Example :</b> FilePropertySet(“Author”, “Homer J. Simpson”)
   /// <br/>
	/// </para>
	/// </remarks>
   
   //$CmdHelpEnd$
	internal class SCmdFilePropertySet : ASCmd
	{
        #region - Members
		
		public const string NAME = "FilePropertySet";
		public const string NAME_LOWER = "filepropertyset";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        public override ScriptCmdTypeEnum CmdType { get { return CMD_TYPE; } }

        #endregion

        internal static HelpSCmd BuildHelp()
        {
            HelpSCmd oHelpMessage = new HelpSCmd(NAME, CMD_TYPE, "Sets a file property in the active document based on the specified key and value.");
            oHelpMessage.AddParam("pKey", SCmdParamType.String, "Key of file property to set");
            oHelpMessage.AddParam("pValue", SCmdParamType.String, "Desired value of file property");
            oHelpMessage.AddExample(SCmdExampleType.Script, "FilePropertySet(“Author”, “Homer J. Simpson”)");
            return oHelpMessage;
        }

        public SCmdFilePropertySet(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        /// <summary>
        /// Unlike the other commands this one does not call ReportRun. Exactly two parameters, key
        /// and value, are required.
        /// </summary>
        public override bool Run()
        {
            if ( m_oParameters.Count == 2 )
            {
                string key = m_oParameters[0];
                string val = m_oParameters[1];

                // The value is passed exactly as given, so an empty string is set as-is.
                m_oScriptEngine.ActiveDocument.DocumentInfo.SetInfo(key, val);
            }
            else
                throw new Exception("Invalid FilePropertySet Parameters");

            return true;
        }
	}
}
