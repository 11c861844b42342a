/*
 * Script command that writes chosen pages of the active document to separate PDF files, one page
 * per file. Run parses the page list, resolves and creates the output folder, then builds one file
 * name per page, either from page labels or from a numbered format. It hands both parallel lists
 * to ExtractPages, which creates, fills, saves and closes a new document for each page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DradeZa.Util;

namespace DradeZa.Script.Commands
{
	internal class SCmdSplitPages : ASCmd
	{
		public override ScriptCmdTypeEnum CmdType
		{
			get
			{
				return SCmdSplitPages.CMD_TYPE;
			}
		}

		internal static HelpSCmd CmdHelpInfo()
		{
			HelpSCmd helpSCmd = new HelpSCmd(SCmdSplitPages.NAME, SCmdSplitPages.CMD_TYPE, "Extracts all pages in page range to individual files.");
			helpSCmd.AddParam("pPageRange", SCmdParamType.String, false, "-1", "List or range of pages to Extract, -1 will extract all pages, exp: 1,2,10-20");
			helpSCmd.AddParam("pDirectory", SCmdParamType.String, false, "Directory to save the extracted pages to");
			helpSCmd.AddParam("pUsePageLabels", SCmdParamType.Bool, true, "false", "Use page labels to name extracted pages as pdf files.");
			helpSCmd.AddParam("pPageFormat", SCmdParamType.String, true, " Page 001", "Format to number files names for multiple pages, if pUsePageLables is true then this parameter will be ignored");
			helpSCmd.AddExample(SCmdExampleType.Script, "SplitPages(“-1”, “c:\\Directory”)");
			helpSCmd.AddExample(SCmdExampleType.Script, "SplitPages(“1,5,10”, “c:\\Directory”, true )");
			helpSCmd.AddExample(SCmdExampleType.Script, "SplitPages(“1,5,10-20”, “c:\\Directory”, false, “ Page 001”)");
			return helpSCmd;
		}

		public SCmdSplitPages(ScriptEngine pScriptEngine, string pCmd, System.Collections.Generic.List<string> pParms)
			: base(pScriptEngine, pCmd, pParms)
		{
		}

		public override bool Run()
		{
			this.ReportRun();
			if (this.m_oParameters.Count < 2 || this.m_oParameters.Count > 4)
			{
				throw new System.Exception("Invalid SplitPages Parameters");
			}
			Document activeDocument = this.m_oScriptEngine.ActiveDocument;
			System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
			if (this.m_oParameters.Count >= 1)
			{
				this.ParsePageRange(activeDocument, this.m_oParameters[0], list);
			}
			else
			{
				this.AllPages(activeDocument, list);
			}
			string text = this.m_oParameters[1];
			// A relative folder is resolved from the active document's folder, e.g. "out" beside
			// "D:\in\a.pdf" becomes "D:\in\out".
			if (!System.IO.Path.IsPathRooted(text))
			{
				text = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(activeDocument.FileName), text);
			}
			if (!System.IO.Directory.Exists(text))
			{
				// Created up front so the per-page saves have a target folder.
				System.IO.Directory.CreateDirectory(text);
			}
			bool flag = false;
			if (this.m_oParameters.Count >= 3)
			{
				// bool.Parse throws on text other than "true" or "false".
				flag = bool.Parse(this.m_oParameters[2]);
			}
			string pageFormat = " Page 001";
			if (this.m_oParameters.Count >= 4)
			{
				pageFormat = this.m_oParameters[3];
			}
			System.Collections.Generic.List<string> list2 = new System.Collections.Generic.List<string>();
			// The folder plus the active file's name, e.g. "D:\in\out\a.pdf", is the base name
			// passed to PDFUtil.GetFileNameFormat.
			string fileNameFormat = System.IO.Path.Combine(text, System.IO.Path.GetFileName(activeDocument.FileName));
			for (int i = 0; i < list.Count; i++)
			{
				if (flag)
				{
					// Labels come from the document, so each one goes through CombineInFolder
					// before it becomes a path.
					list2.Add(SCmdSplitPages.CombineInFolder(text, activeDocument.DocCatalog.Pages[list[i]].PageLabel(true) + ".pdf"));
				}
				else
				{
					list2.Add(PDFUtil.GetFileNameFormat(fileNameFormat, pageFormat, list, i));
				}
			}
			return this.ExtractPages(activeDocument, list, list2);
		}

		/// <summary>
		/// Resolves name inside folder and throws if the result lands outside it, e.g. a label of
		/// "..\x" under "D:\out" resolves to "D:\x" and is rejected. The prefix gets a trailing
		/// separator so a sibling such as "D:\out2" does not pass as inside "D:\out"; the
		/// comparison ignores case. The unresolved combination is what is returned.
		/// </summary>
		private static string CombineInFolder(string folder, string name)
		{
			string baseDir = System.IO.Path.GetFullPath(folder);
			string prefix = baseDir.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()) ? baseDir : baseDir + System.IO.Path.DirectorySeparatorChar;
			string fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(baseDir, name));
			if (!fullPath.StartsWith(prefix, System.StringComparison.OrdinalIgnoreCase))
			{
				throw new System.Exception("Invalid page label file name");
			}
			return System.IO.Path.Combine(folder, name);
		}

		public bool ExtractPages(Document pDoc, System.Collections.Generic.List<int> pages, System.Collections.Generic.List<string> filenames)
		{
			// Returns false without writing anything when an input is null, there are no names, or
			// the two lists differ in length; names and pages are paired by index.
			if (pDoc == null || pages == null || filenames == null || filenames.Count == 0)
			{
				return false;
			}
			if (filenames.Count != pages.Count)
			{
				return false;
			}
			for (int i = 0; i < pages.Count; i++)
			{
				string pNewFileName = filenames[i];
				System.Collections.Generic.List<int> list = new System.Collections.Generic.List<int>();
				list.Add(pages[i]);
				// The finally closes each new document even if copying, inserting or saving
				// throws, so a failure stops the loop without leaving that document open.
				Document document = this.m_oScriptEngine.GetDocuments().CreateNewDocument(pNewFileName, true);
				try
				{
					document.CopyDocDataForExtract(pDoc);
					document.DocCatalog.PageInsert(0, pDoc, list, false, false, false, false, false, -1);
					document.Save(PreferenceKeg.DocumentSaveMode, -1);
				}
				finally
				{
					this.m_oScriptEngine.GetDocuments().Close(document, false);
				}
			}
			return true;
		}

		public const string NAME = "SplitPages";

		public const string NAME_LOWER = "splitpages";

		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
	}
}
