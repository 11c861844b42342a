using System;
using System.Collections.Generic;


namespace DradeZa.Script.Commands
{
	/// <summary>
	/// Command:
	/// import
	///     [<Filename of an imputed file (.bax or .pdf)>]...
	/// 
	/// Import takes n files and imports the markups from each of the bax/pdf files in the 
	/// order they are listed, n ≥ 1.
	/// </summary>
	internal class SCmdImport : ASCmd
	{
		public const string NAME = "Import";
		public const string NAME_LOWER = "import";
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
				"Imports the markups from list of files specified as parameters into the active \r\n" +
				"document.");
			oHelp.AddParam("pBAXorPDF", SCmdParamType.String, false, true, 
				"Filename of a bax or pdf file to import into the active document");
			oHelp.AddExample(SCmdExampleType.Script,
				"Import(“markups1.bax”, “markups2.bax” ...)");
			oHelp.AddExample(SCmdExampleType.Script, 
				"Import(“revA.pdf” ...)");
			oHelp.AddExample(SCmdExampleType.Script,
				"Import(“markups1.bax”, “revB.pdf” ...)");
			
			return oHelp;
		}
		#endregion

		#region Constructors
		public SCmdImport(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
			: base(pScriptEngine, pCmd, pParms)
		{
		}
		#endregion

		public override bool Run()
		{
			ReportRun();

			// At least one file is required. The files are handed over together as an array, in
			// the order given.
			if (0 == m_oParameters.Count)
				throw new Exception("Invalid Import Parameters");

			Document oDoc = m_oScriptEngine.ActiveDocument;
			// The command returns whatever ImportComments returns, so a false import result is not
			// raised as an error.
			return oDoc.ImportComments(m_oParameters.ToArray(), false, true);
		}
	}
}
