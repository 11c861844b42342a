using System;
using System.Collections.Generic;



namespace DradeZa.Script.Commands
{
	/// <summary>
	/// Command: 
	/// filepropertyget()
	///     <key>
	/// 
	/// Parameters: 
	///     <key> - subject, author, title or keyword
	/// 
	/// Returns a file metadata property based on the key parameter as follows:
	///     “Subject” - returns the Subject found in the file properties (dialog)
	///     “Author” - returns the Author found in the file properties (dialog)
	///     “Title” - returns the Title found in the file properties (dialog)
	///     “Keyword” - returns the Keywords found in the file properties (dialog)
	/// </summary>
	internal class SCmdFilePropertyGet : ASCmd
	{
		public const string NAME = "FilePropertyGet";
		public const string NAME_LOWER = "filepropertyget";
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
				"Returns the value of a file property that corresponds to the key passed in as a \r\n" +
				"parameter. When not running in the %%Interactive Mode%%, this command will output the \r\n" +
				"result straight to the console without first outputting a count for backwards \r\n" +
				"compatibility.", SCmdReturnType.String);
			oHelp.AddParam("pKey", SCmdParamType.String,
								"Key of file property to retrieve");
			oHelp.AddExample(SCmdExampleType.Script, "FilePropertyGet(“Author”)");
			
			return oHelp;
		}
		#endregion

		#region Constructors
		public SCmdFilePropertyGet(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
			: base(pScriptEngine, pCmd, pParms)
		{
		}
		#endregion
		
		/// <summary>
		/// Exactly one key is accepted. In interactive mode the value goes back through
		/// pReturnValues; otherwise it is written to the console and pReturnValues stays null.
		/// </summary>
		public override bool Run(out List<string> pReturnValues)
		{
			ReportRun();
			pReturnValues = null;

			if(1 == m_oParameters.Count)
			{
				Document oDoc = m_oScriptEngine.ActiveDocument;
				
				string sInfo = oDoc.DocumentInfo.GetInfo(m_oParameters[0]);
				// A missing property is reported as the literal "<Empty>" and not as null, so
				// callers always receive a string.
				string sVal = sInfo ?? "<Empty>";
				
				if (m_oScriptEngine.Interactive)
				{
					pReturnValues = new List<string>();
					pReturnValues.Add(sVal);
				}
				else
				{
					// Non-interactive output is the bare value without a leading count, which
					// keeps the console format expected by older scripts.
					Console.Out.WriteLine(sVal);
				}
			}
			else
			{
				throw new Exception("Invalid FilePropertyGet Parameters");
			}

			return true;
		}
	}
}
