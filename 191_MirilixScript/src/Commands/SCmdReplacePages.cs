using System;
using System.Collections.Generic;
using System.IO;

using DradeZa;

namespace Mirilix.Script.Commands
{
	/// <summary>
	/// Script command that replaces target pages of the active document with pages from another
	/// PDF, either whole pages or content only.
	/// </summary>
	internal class SCmdReplacePages : ASCmd
	{
		public const string NAME = "ReplacePages";
		public const string NAME_LOWER = "replacepages";
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
		#region Properties
		public override ScriptCmdTypeEnum CmdType
		{
			get { return ScriptCmdTypeEnum.All; }
		}
		internal static HelpSCmd BuildHelp()
		{
			HelpSCmd cmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Replaces pages in the current document with pages from the source document.");
			cmd.AddParam("pSourceFileName", SCmdParamType.String, false, "PDF document to get pages from");
			cmd.AddParam("pSourcePages", SCmdParamType.String, false, "1", "List or range of all source pages to use, -1 will use all pages, exp: 1,2,10-20");
			cmd.AddParam("pPagesToReplace", SCmdParamType.String, false, "1", "List or range of pages to replace, -1 will replace all pages, exp: 1,2,10-20");
			cmd.AddParam("pContentOnly", SCmdParamType.Bool, true, "false", "If true only the page content witll be replaced leaving markups and hyperlinks");
			cmd.AddExample(SCmdExampleType.Script, "ReplacePages(“c:\\Directory\\test.pdf”, “1”, “1”)");
			cmd.AddExample(SCmdExampleType.Script, "ReplacePages(“c:\\Directory\\test.pdf”, “3,6”, “4,7”, true)");

			return (cmd);
		}
		#endregion

		#region Constructor
		public SCmdReplacePages(ScriptEngine pScriptEngine, string pCmd, List<string> pParms) :
			base(pScriptEngine, pCmd, pParms)
		{
		}
		#endregion

		#region Methods
		public override bool Run()
		{
			ReportRun();

			if (m_oParameters.Count < 3 || m_oParameters.Count > 4)
			{
				throw new System.Exception("Invalid Replace Pages Parameters");
			}

			Document pdfDocument = m_oScriptEngine.ActiveDocument;
			string sourceFileName = ScriptUtilities.BuildPath(m_oParameters[0], pdfDocument, "", "");

			if (!File.Exists(sourceFileName))
			{
				throw new System.Exception("Source file not found");
			}

			List<int> pagesToRemove = new List<int>();
			// The count check above guarantees at least 3 parameters, so this branch always runs
			// and the AllPages branches are never reached.
			if (m_oParameters.Count >= 3)
			{
				ParsePageRange(pdfDocument, m_oParameters[2], pagesToRemove);
			}
			else
			{
				AllPages(pdfDocument, pagesToRemove);
			}

			bool contentOnly = false;

			if (m_oParameters.Count >= 4)
			{
				contentOnly = Boolean.Parse(m_oParameters[3]);
			}

			// The source is opened in a separate Documents collection and closed in finally
			// without saving, so the source file is never changed.
			Documents pdfDocs = new Documents(null);
			Document sourcePdfDoc = null;
			try
			{
				Documents.DocumentOpenResultEnu oDocOpenResultEnu;
				sourcePdfDoc = pdfDocs.Open(sourceFileName, out oDocOpenResultEnu);
				switch (oDocOpenResultEnu)
				{
					case DradeZa.Documents.DocumentOpenResultEnu.FileLocked:
					case DradeZa.Documents.DocumentOpenResultEnu.FileNotAccessible:
						throw new System.Exception("Cannot insert file, File locked");
					case DradeZa.Documents.DocumentOpenResultEnu.PasswordFailure:
						throw new System.Exception("Cannot insert file, Password Failed");
					case DradeZa.Documents.DocumentOpenResultEnu.FileNotFound:
						throw new System.Exception("Cannot insert file, File Not Found");
				}

				List<int> pagesToInsert = new List<int>();
				if (m_oParameters.Count >= 3)
				{
					// Parse the page numbers (in the source file) 
					// that we want to insert
					ParsePageRange(sourcePdfDoc, m_oParameters[1], pagesToInsert);
				}
				else
				{
					// If no page range was specified, 
					// add all pages to the list of pages that we want to insert
					AllPages(pdfDocument, pagesToInsert);
				}

				// An empty page list on either side returns false rather than throwing, and leaves
				// the document unchanged.
				if ((pdfDocument == null) ||
					(pagesToRemove == null) || (pagesToRemove.Count == 0) ||
					(sourcePdfDoc == null) ||
					(pagesToInsert == null) || (pagesToInsert.Count == 0))
				{
					return false;
				}

				// Save the position where we will insert the pages
				int insertAt = pagesToRemove[0];

				if (contentOnly == true)
				{
					// Copy the source pages and paste it over the destination pages
					bool signatureRemoved;
					// Content-only mode keeps the target pages, so markups and hyperlinks stay on
					// them.
					pdfDocument.DocCatalog.Pages.ReplaceContent(pagesToRemove, sourcePdfDoc, pagesToInsert, -1, out signatureRemoved);
				}
				else
				{
					// Delete the page we want to replace with the stuff from the new document
					List<int> actualSourcePageIndexes;
					pdfDocument.DocCatalog.Pages.Delete(pagesToRemove, false, out actualSourcePageIndexes);
					// Insert the pages right where we deleted the pages from
					pdfDocument.DocCatalog.Pages.Insert(insertAt, sourcePdfDoc, pagesToInsert, false, false, false, false, false, -1); // the built Insert names the copy flags (bookmarks, attachments, properties, layers, file name as label) and a progress id
				}
			}
			finally
			{
				if (sourcePdfDoc != null)
				{
					pdfDocs.Close(sourcePdfDoc, false);
				}
			}

			return true;
		}
		#endregion
	}
}
