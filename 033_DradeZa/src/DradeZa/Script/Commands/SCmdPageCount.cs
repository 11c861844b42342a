/*
 * Reports how many pages the active document has and takes no parameters. In interactive mode the
 * count goes back to the caller as a one-item string list. Otherwise it is written straight to the
 * console and the out list stays null, so callers must handle a null return list.
 */
using System;
using System.Collections.Generic;


namespace DradeZa.Script.Commands
{
	/// <summary>
	/// Command: 
	/// pagecount()
	/// 
	/// Returns the count of pages in the current document.
	/// </summary>
	internal class SCmdPageCount : ASCmd
	{
		public const string NAME = "PageCount";
		public const string NAME_LOWER = "pagecount";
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
				"Returns the number of pages in the active document. When not running in the \r\n" +
				"interactive mode, this command will output the result straight to the console \r\n" +
				"without first outputting a count for backwards compatibility.",
				SCmdReturnType.NumberInt);
			oHelp.AddExample(SCmdExampleType.Script, "PageCount()");
			
			return oHelp;
		}
		#endregion
		
		#region Constructors
		public SCmdPageCount(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
			: base(pScriptEngine, pCmd, pParms)
		{
		}
		#endregion

		public override bool Run(out List<string> pReturnValues)
		{
			// Null is kept on the console path, where no values are handed back.
			pReturnValues = null;

			if(0 == m_oParameters.Count)
			{
				Document oDoc = m_oScriptEngine.ActiveDocument;
				// The page count becomes text with ToString, so a 12-page document yields "12".
				string sVal = oDoc.DocCatalog.Pages.Count.ToString();

				if (m_oScriptEngine.Interactive)
				{
					pReturnValues = new List<string>();
					pReturnValues.Add(sVal);
				}
				else
				{
					// The value is printed bare, with no item count before it, as the help text
					// describes.
					Console.Out.WriteLine(sVal);
				}

			}
			else
			{
				throw new Exception("Invalid PageCount Parameters");
			}

			return true;
		}
	}
}
