/*
 * Returns the keys of the active document's built-in file properties as a list of strings and
 * takes no parameters. Only the keys are returned, never the property values, and the list goes
 * back through the out parameter in every mode, so nothing is written to the console.
 */
using System;
using System.Collections.Generic;



namespace DradeZa.Script.Commands
{
	/// <summary>
	/// Command:
	/// filepropertylist()
	/// 
	/// Returns a list of the keys of file metadatas.
	/// </summary>
	internal class SCmdFilePropertyList : ASCmd
	{
		public const string NAME = "FilePropertyList";
		public const string NAME_LOWER = "filepropertylist";
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;

		public override ScriptCmdTypeEnum CmdType
		{
			get
			{
				return ScriptCmdTypeEnum.Normal;
			}
		}

		#region Help Information
		internal static HelpSCmd GetStaticHelpSCmd()
		{
			HelpSCmd oHelp = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal, 
				"Returns the keys of all file properties in the active document as a list of strings.",
				SCmdReturnType.StringList);
			oHelp.AddExample(SCmdExampleType.Script, "FilePropertyList()");
			
			return oHelp;
		}
		#endregion

		#region Constructors
		public SCmdFilePropertyList(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
			: base(pScriptEngine, pCmd, pParms)
		{
		}
		#endregion
		
		public override bool Run(out List<string> pReturnValues)
		{
			ReportRun();
			// The list is created before the parameter check, so the out value is never null.
			pReturnValues = new List<string>();
			
			if(0 == m_oParameters.Count)
			{
				Document oDoc = m_oScriptEngine.ActiveDocument;

				// Only the Keys collection of the built-in info is copied, and each key is added
				// in the order that collection enumerates.
				List<string> keys = new List<string>(oDoc.DocumentInfo.GetBuiltAllInInfo().Keys);
				foreach (string key in keys)
					pReturnValues.Add(key);
			}
			else
			{
				// Any argument at all is rejected.
				throw new Exception("Invalid FilePropertyList Parameters");
			}

			return true;
		}
	}
}
