/*
 * Runs the ReversePages script command, which takes no parameters and reorders the active
 * document's pages by moving the page at the last index once per loop pass.
 */
using System;
using System.Collections.Generic;

using DradeZa;

namespace Mirilix.Script.Commands
{
	internal class SCmdReversePages : ASCmd
	{
		public const string NAME = "ReversePages";
		public const string NAME_LOWER = "reversepages";
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
		#region Properties
		public override ScriptCmdTypeEnum CmdType
		{
			get { return ScriptCmdTypeEnum.All; }
		}
		internal static HelpSCmd BuildHelp()
		{
			return (new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Reverses all pages in the document."));
		}
		#endregion

		#region Constructor
		public SCmdReversePages(ScriptEngine pScriptEngine, string pCmd, List<string> pParms) :
			base(pScriptEngine, pCmd, pParms)
		{
		}
		#endregion

		#region Methods
		public override bool Run()
		{
			ReportRun();

			if (m_oParameters.Count > 0)
			{
				throw new System.Exception("Invalid ReversePages Parameters");
			}

			Document pdfDocument = m_oScriptEngine.ActiveDocument;

			int nPages = pdfDocument.DocCatalog.Pages.Count;

			// The loop runs nPages - 1 times, and each pass moves whatever page currently sits at
			// the last index. With one page or none, the body never runs.
			for (int i = 0; i < nPages - 1; ++i)
			{
				pdfDocument.DocCatalog.Pages.Move(i - 1, new List<int> { nPages - 1 }, true);
			}

			return true;
		}
		#endregion
	}
}
