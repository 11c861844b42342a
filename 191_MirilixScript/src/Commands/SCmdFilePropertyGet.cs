using System;
using System.Collections.Generic;
using DradeZa;

namespace Mirilix.Script.Commands
{
   
   
   /// <!--Auto-Generated, Do Not Modify-->
	/// <summary>
	///  $Verison$ 
	/// </summary>
   //$CmdHelpStart$

	/// <summary>
	/// This command Returns the value of a file property that corresponds to the key passed in as a 
	/// parameter. When not running in the %%Interactive Mode%%, this command will output the 
	/// result straight to the console without first outputting a count for backwards 
	/// compatibility.
	/// </summary>
	/// <remarks>
	/// <para>
	/// <b>Name                 :</b> FilePropertyGet 
	/// <br/>
	/// <b>Return Type          :</b> String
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
	/// <b>1                    :</b> Key of file property to retrieve
    /// \nType: String
    /// <br/>
	/// <br/>
	/// </para>
	/// <para>
	/// <b>Optional Parameters: <br/></b> 
	/// <br/>
	/// </para>
	/// <para>
	/// <b>Examples: <br/></b> 
	/// <b>Script Example :</b> FilePropertyGet(“Author”)
   /// <br/>
	/// </para>
	/// </remarks>
   
   //$CmdHelpEnd$
	internal class SCmdFilePropertyGet : ASCmd
	{
        #region - Members
		
		public const string NAME = "FilePropertyGet";
		public const string NAME_LOWER = "filepropertyget";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
        public override ScriptCmdTypeEnum CmdType { get { return CMD_TYPE; } }

        #endregion

        internal static HelpSCmd BuildHelp()
        {
            HelpSCmd oHelpMessage = new HelpSCmd(NAME, CMD_TYPE, "Returns the value of a file property that corresponds to the key passed in as a \r\nparameter. When not running in the %%Interactive Mode%%, this command will output the \r\nresult straight to the console without first outputting a count for backwards \r\ncompatibility.", SCmdReturnType.String);
            oHelpMessage.AddParam("pKey", SCmdParamType.String, "Key of file property to retrieve");
            oHelpMessage.AddExample(SCmdExampleType.Script, "FilePropertyGet(“Author”)");
            return oHelpMessage;
        }

        public SCmdFilePropertyGet(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        /// <summary>
        /// In interactive mode the value is handed back as a one-item list. Otherwise it is written
        /// straight to the console and the return list stays null, so callers must not assume a
        /// list.
        /// </summary>
        public override bool Run(out List<String> pReturnValues)
        {
            ReportRun();

            pReturnValues = null;

            if (m_oParameters.Count == 1)
            {
                // A missing property yields the literal text "<Empty>" instead of null, so a
                // script cannot tell an absent key from one holding that text.
                string retValue = m_oScriptEngine.ActiveDocument.DocumentInfo.GetInfo(m_oParameters[0]) ?? "<Empty>";

                if (m_oScriptEngine.Interactive)
                {
                    pReturnValues = new List<string>();
                    pReturnValues.Add(retValue);
                }
                else
                    Console.Out.WriteLine(retValue);
            }
            else
                throw new Exception("Invalid FilePropertyGet Parameters");

            return true;
        }
	}
}
