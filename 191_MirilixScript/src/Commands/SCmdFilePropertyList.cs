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
	/// This command Returns the keys of all file properties in the active document as a list of strings.
	/// </summary>
	/// <remarks>
	/// <para>
	/// <b>Name                 :</b> FilePropertyList 
	/// <br/>
	/// <b>Return Type          :</b> StringList
	/// <br/>
	/// <b>Minimum Product      :</b> Mirilix PDF Revu
	/// <br/>
	/// <b>Palette              :</b> Core\Document\Document Properties
	/// <br/>
	/// <b>Minimum Version BVS  :</b> 5.5
	/// <br/>
	/// </para>
	/// <para>
	/// <b>Examples: <br/></b> 
	/// <b>Script Example :</b> FilePropertyList()
   /// <br/>
	/// </para>
	/// </remarks>
   
   //$CmdHelpEnd$
	internal class SCmdFilePropertyList : ASCmd
	{
        #region - Members
		
		public const string NAME = "FilePropertyList";
		public const string NAME_LOWER = "filepropertylist";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
        public override ScriptCmdTypeEnum CmdType { get { return CMD_TYPE; } }

        #endregion

        internal static HelpSCmd BuildHelp()
        {
            HelpSCmd oHelpMessage = new HelpSCmd(NAME, CMD_TYPE, "Returns the keys of all file properties in the active document as a list of strings.", SCmdReturnType.StringList);
            oHelpMessage.AddExample(SCmdExampleType.Script, "FilePropertyList()");
            return oHelpMessage;
        }

        public SCmdFilePropertyList(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        /// <summary>
        /// Always returns a list, empty when the document has no properties. Any parameter at all
        /// throws.
        /// </summary>
        public override bool Run(out List<String> pReturnValues)
        {
            ReportRun();

            pReturnValues = new List<string>();

            if ( m_oParameters.Count == 0 )
            {
                // The keys are copied into a new list before enumeration, and the order is the
                // dictionary's own order.
                List<string> keys = new List<string>(m_oScriptEngine.ActiveDocument.DocumentInfo.GetBuiltAllInInfo().Keys);
                foreach (string key in keys)
                    pReturnValues.Add(key);
            }
            else
                throw new Exception("Invalid FilePropertyList Parameters");

            return true;
        }
	}
}
