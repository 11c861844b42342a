using System;
using System.Collections.Generic;
using System.IO;


namespace DradeZa.Script.Commands
{
	/// <summary>
	/// Command: 
	/// export
	///     [<OutputFileName>][<UserID>]
	/// 
	/// Export markups from the current document to the (BAX) formatted file declared
	/// in the [<OutputFileName>] parameter. If a User ID is specified in the [<UserID>] 
	/// parameter, then it is used to filter the markups exported.
	/// </summary>
	internal class SCmdExport : ASCmd
	{
		public const string NAME = "Export";
		public const string NAME_LOWER = "export";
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
				"Exports the markups in the active document to the specified output file \r\n" +
				"optionally using a User ID to filter on.");
			oHelp.AddParam("pOuputBAX", SCmdParamType.String, true, "BAX Filename",
				"Filename to export the markups into");
			oHelp.AddParam("pUserID", SCmdParamType.String, true,
				"User ID as used in bFX File Exchange to filter on when exporting markups");
			oHelp.AddExample(SCmdExampleType.Script, "Export(“output.bax”)");
			oHelp.AddExample(SCmdExampleType.Script, "Export(“output.bax”, “12345”)");
			
			return oHelp;
		}
		#endregion

		#region Constructors
		public SCmdExport(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
			: base(pScriptEngine, pCmd, pParms)
		{
		}
		#endregion

		public override bool Run()
		{
			ReportRun();
			bool bRval = false;

			// The parameter count selects the overload. Zero uses a default name, one sets the
			// output file, two adds a user ID filter, and more throws.
			switch (m_oParameters.Count)
			{
				case 0:
					{
						// export with default name
						Document oDoc = m_oScriptEngine.ActiveDocument;
						// The default output sits beside the document with its extension replaced,
						// e.g. "plan.pdf" becomes "plan.bax".
						string sFileName = Path.ChangeExtension(oDoc.FileName, ".bax");

						bRval = oDoc.ExportComments(sFileName, true, false);
					}
					break;
				case 1:
					{
						// export with name
						Document oDoc = m_oScriptEngine.ActiveDocument;
						bRval = oDoc.ExportComments(m_oParameters[0], true, false);
					}
					break;
				case 2:
					{
						// export with name and uid
						Document oDoc = m_oScriptEngine.ActiveDocument;
						// The second parameter is the user ID used to filter which markups are
						// exported.
						bRval = oDoc.ExportComments(m_oParameters[0], m_oParameters[1], 
							true, false);
					}
					break;

				default:
					throw new Exception("Invalid Export Parameters");
			}


			// The result of ExportComments is returned as the command result rather than turned
			// into an exception.
			return bRval;
		}
	}
}
