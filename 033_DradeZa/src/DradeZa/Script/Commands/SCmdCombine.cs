using System;
using System.Collections.Generic;
using DradeZa;

namespace DradeZa.Script.Commands
{
	/// <summary>
	/// Command: 
	/// combine
	///     [<FileName1>][<FileName2>][<FileNameN>]...
	/// 
	/// Will combine the pdf files in the order they are given. The new, combined pdf file 
	/// will be the active document by the end of the command. The normal steps of saving 
	/// should still be taken in order to prevent the combined document pages from being 
	/// lost.
	/// </summary>
	internal class SCmdCombine : ASCmd
	{
		public const string NAME = "Combine";
		public const string NAME_LOWER = "combine";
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
				"Takes each file specified as a parameter and combines them into a new PDF file \r\n" +
				"that becomes the active document. The save command as seen in the example would \r\n" +
				"save the newly combined PDF file.");
			oHelp.AddParam("pFile1", SCmdParamType.String,
									"Filename of the first pdf file to combine");
			oHelp.AddParam("pFile2", SCmdParamType.String,
									"Filename of the second pdf file to combine");
			oHelp.AddParam("pFileN", SCmdParamType.String, true, true,
								"Filename of additional pdf files to combine.");
			oHelp.AddExample(SCmdExampleType.Script,
				"Combine(“document1.pdf”, “document2.pdf”, “document3.pdf” …)\r\n" +
				"Save(“output.pdf”)");
			
			return oHelp;
		}
		#endregion

		#region Constructors
		public SCmdCombine(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
			: base(pScriptEngine, pCmd, pParms)
		{
		}
		#endregion

		public override bool Run()
		{
			ReportRun();

			// Fewer than two files is rejected before the target document is created, so a bad
			// call leaves nothing new open.
			if(2 > m_oParameters.Count)
				throw new Exception("Invalid Combine Parameters");

			// The combined document is created first and receives pages in parameter order, so
			// script order sets page order.
			Document oBaseDoc = m_oScriptEngine.GetApplication().CreateNewDocument("DocumentCombine.pdf", true);

			try
			{

			for (int i = 0; i < m_oParameters.Count; i++)
			{
				Document oCheckinDoc = m_oScriptEngine.Open(m_oParameters[i]);

				// The finally block closes each source even when PageInsert throws, so a failing
				// file does not leave its document open.
				try
				{
					oBaseDoc.DocCatalog.PageInsert(-1, oCheckinDoc, false, false, false, false,
						false, -1);
				}
				finally
				{
					if (oCheckinDoc != null)
					{
						// Sources opened through a document management system are checked back in
						// before being closed.
						if (oCheckinDoc.DMSDocument != null)
						{
							oCheckinDoc.DMSDocument.AutomatedCheckin(-1, null);
						}
						m_oScriptEngine.GetApplication().Close(oCheckinDoc, false);
					}
				}
			}

			}
			catch
			{
				m_oScriptEngine.GetApplication().Close(oBaseDoc, false);
				throw;
			}

			// Activation happens only after every file is inserted, so a failure part way leaves
			// the previous active document in place.
			m_oScriptEngine.GetApplication().ActivateNewDocument(oBaseDoc);

			return true;
		}
	}
}
