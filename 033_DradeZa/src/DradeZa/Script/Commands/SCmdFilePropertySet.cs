using System;
using System.Collections.Generic;



namespace DradeZa.Script.Commands
{
	/// <summary>
	/// Command:
	/// filepropertyset
	///     <key> <value>
	/// 
	/// Parameters:
	///     <key> - Key in the Meta portion of the file properties
	///     ex. Author, Title, Subject, Keywords
	///     <value> - Value to Set, If left Empty (i.e. "") the key property is removed
	/// 
	/// Sets a metadata property based on the key parameter as follows:
	///     “Subject” - sets the Subject to the value passed in the file properties (defunct in UI at 6.2)
	///     “Author” - sets the Author to the value passed in the file properties
	///     “Title” - sets the Title to the value passed in the file properties
	///     “Keyword” - sets the Keywords to the value passed in the file properties
	/// </summary>
	internal class SCmdFilePropertySet : ASCmd
	{
		public const string NAME = "FilePropertySet";
		public const string NAME_LOWER = "filepropertyset";
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

		public override ScriptCmdTypeEnum CmdType
		{
			get
			{
				return ScriptCmdTypeEnum.All;
			}
		}

		#region Help Information
		internal static HelpSCmd GetStaticHelpSCmd()
		{
			HelpSCmd oHelp = new HelpSCmd(NAME, ScriptCmdTypeEnum.All,
				"Sets a file property in the active document based on the specified key and value.");
			oHelp.AddParam("pKey", SCmdParamType.String, "Key of file property to set");
			oHelp.AddParam("pValue", SCmdParamType.String, "Desired value of file property");
			oHelp.AddExample(SCmdExampleType.Script, "FilePropertySet(“Author”, “Homer J. Simpson”)");
			
			return oHelp;
		}
		#endregion

		#region Constructors
		public SCmdFilePropertySet(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
			: base(pScriptEngine, pCmd, pParms)
		{
		}
		#endregion

		/// <summary>
		/// Unlike the other commands, this one does not call ReportRun before doing its work.
		/// </summary>
		public override bool Run()
		{
			// Exactly two parameters are required. The value is passed to SetInfo unchanged, and
			// per the summary an empty value removes the key.
			if(2 == m_oParameters.Count)
			{
				string sKey = m_oParameters[0];
				string sValue = m_oParameters[1];

				Document oDoc = m_oScriptEngine.ActiveDocument;
				oDoc.DocumentInfo.SetInfo(sKey, sValue);
			}
			else
			{
				throw new Exception("Invalid FilePropertySet Parameters");
			}

			return true;
		}
	}
}
