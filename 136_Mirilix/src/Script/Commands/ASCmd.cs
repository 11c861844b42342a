using System;
using System.Collections.Generic;
using System.Text;
using DradeZa;

namespace Mirilix.Script.Commands
{
	/// <summary>
	/// Abstract script command.
	/// </summary>
	public abstract class ASCmd
	{
		/// <summary>
		/// Help for the built-in commands, keyed by lower case command name.
		/// </summary>
		public static readonly Dictionary<string, HelpSCmd> CommandList;

		static ASCmd()
		{
			#region Initialize command list

			// Dictionary.Add throws on a duplicate key, so two commands with the same CmdName make
			// the static constructor fail and leave the type unusable.
			CommandList = new Dictionary<string, HelpSCmd>();
			CommandList.Add(SCmdBalancePages.CmdName, SCmdBalancePages.GetHelp());
			CommandList.Add(SCmdBatch.CmdName, SCmdBatch.GetHelp());
			CommandList.Add(SCmdClose.CmdName, SCmdClose.GetHelp());
			CommandList.Add(SCmdColorProcess.CmdName, SCmdColorProcess.GetHelp());
			CommandList.Add(SCmdColumnDataGet.CmdName, SCmdColumnDataGet.GetHelp());
			CommandList.Add(SCmdColumnDataGetDict.CmdName, SCmdColumnDataGetDict.GetHelp());
			CommandList.Add(SCmdColumnDataSet.CmdName, SCmdColumnDataSet.GetHelp());
			CommandList.Add(SCmdColumnsExport.CmdName, SCmdColumnsExport.GetHelp());
			CommandList.Add(SCmdColumnsImport.CmdName, SCmdColumnsImport.GetHelp());
			CommandList.Add(SCmdCombine.CmdName, SCmdCombine.GetHelp());
			CommandList.Add(SCmdDeleteFile.CmdName, SCmdDeleteFile.GetHelp());
			CommandList.Add(SCmdEmbedJavaScript.CmdName, SCmdEmbedJavaScript.GetHelp());
			CommandList.Add(SCmdExport.CmdName, SCmdExport.GetHelp());
			CommandList.Add(SCmdFilePropertyGet.CmdName, SCmdFilePropertyGet.GetHelp());
			CommandList.Add(SCmdFilePropertyList.CmdName, SCmdFilePropertyList.GetHelp());
		    CommandList.Add(SCmdFilePropertySet.CmdName, SCmdFilePropertySet.GetHelp());
			CommandList.Add(SCmdFlatten.CmdName, SCmdFlatten.GetHelp());
			CommandList.Add(SCmdFormExport.CmdName, SCmdFormExport.GetHelp());
			CommandList.Add(SCmdFormImport.CmdName, SCmdFormImport.GetHelp());
			CommandList.Add(SCmdFormMerge.CmdName, SCmdFormMerge.GetHelp());
			CommandList.Add(SCmdHeaderAndFooter.CmdName, SCmdHeaderAndFooter.GetHelp());
			CommandList.Add(SCmdImport.CmdName, SCmdImport.GetHelp());
			CommandList.Add(SCmdInsertBlankPages.CmdName, SCmdInsertBlankPages.GetHelp());
			CommandList.Add(SCmdInsertPages.CmdName, SCmdInsertPages.GetHelp());
			CommandList.Add(SCmdMarkupCopy.CmdName, SCmdMarkupCopy.GetHelp());
			CommandList.Add(SCmdMarkupDelete.CmdName, SCmdMarkupDelete.GetHelp());
			CommandList.Add(SCmdMarkupGet.CmdName, SCmdMarkupGet.GetHelp());
			CommandList.Add(SCmdMarkupGetEx.CmdName, SCmdMarkupGetEx.GetHelp());
			CommandList.Add(SCmdMarkupGetExList.CmdName, SCmdMarkupGetExList.GetHelp());
			CommandList.Add(SCmdMarkupList.CmdName, SCmdMarkupList.GetHelp());
			CommandList.Add(SCmdMarkupPaste.CmdName, SCmdMarkupPaste.GetHelp());
			CommandList.Add(SCmdMarkupSet.CmdName, SCmdMarkupSet.GetHelp());
			CommandList.Add(SCmdMarkupThumbnail.CmdName, SCmdMarkupThumbnail.GetHelp());
			CommandList.Add(SCmdNew.CmdName, SCmdNew.GetHelp());
			CommandList.Add(SCmdOpen.CmdName, SCmdOpen.GetHelp());
			CommandList.Add(SCmdOpenImage.CmdName, SCmdOpenImage.GetHelp());
			CommandList.Add(SCmdPageCount.CmdName, SCmdPageCount.GetHelp());
			CommandList.Add(SCmdPageDelete.CmdName, SCmdPageDelete.GetHelp());
			CommandList.Add(SCmdPageExtract.CmdName, SCmdPageExtract.GetHelp());
			CommandList.Add(SCmdPageRotateGet.CmdName, SCmdPageRotateGet.GetHelp());
			CommandList.Add(SCmdPageRotation.CmdName, SCmdPageRotation.GetHelp());
			CommandList.Add(SCmdPageSize.CmdName, SCmdPageSize.GetHelp());
			CommandList.Add(SCmdPrint.CmdName, SCmdPrint.GetHelp());
			CommandList.Add(SCmdPrintToFile.CmdName, SCmdPrintToFile.GetHelp());
			CommandList.Add(SCmdRepair.CmdName, SCmdRepair.GetHelp());
			CommandList.Add(SCmdReplacePages.CmdName, SCmdReplacePages.GetHelp());
			CommandList.Add(SCmdReversePages.CmdName, SCmdReversePages.GetHelp());
			CommandList.Add(SCmdSave.CmdName, SCmdSave.GetHelp());
			CommandList.Add(SCmdSaveAsPDFA.CmdName, SCmdSaveAsPDFA.GetHelp());
			CommandList.Add(SCmdScript.CmdName, SCmdScript.GetHelp());
			CommandList.Add(SCmdSetOpenPassword.CmdName, SCmdSetOpenPassword.GetHelp());
		    CommandList.Add(SCmdSetPDFSecurity.CmdName, SCmdSetPDFSecurity.GetHelp());
			CommandList.Add(SCmdSplitPages.CmdName, SCmdSplitPages.GetHelp());
			CommandList.Add(SCmdStamp.CmdName, SCmdStamp.GetHelp());
			CommandList.Add(SCmdThumbnail.CmdName, SCmdThumbnail.GetHelp());
			CommandList.Add(SCmdUnflatten.CmdName, SCmdUnflatten.GetHelp());
			CommandList.Add(SCmdUserNameGet.CmdName, SCmdUserNameGet.GetHelp());
			CommandList.Add(SCmdUserNameSet.CmdName, SCmdUserNameSet.GetHelp());
			CommandList.Add(SCmdView.CmdName, SCmdView.GetHelp());
		    CommandList.Add(SCmdCreatePFDAReport.CmdName, SCmdCreatePFDAReport.GetHelp());
            CommandList.Add(SCmdReduceFileSize.CmdName, SCmdReduceFileSize.GetHelp());
            CommandList.Add(SCmdAddMarkupFromDictionary.CmdName, SCmdAddMarkupFromDictionary.GetHelp());
            CommandList.Add(SCmdAddMarkupResource.CmdName, SCmdAddMarkupResource.GetHelp());

			#endregion
		}

		#region Delegates

		/// <summary>
		/// Delegate that allows an alternate implementation of an ASCmd that is not in this class library.
		/// </summary>
		/// <param name="pScriptEngine">Script engine calling delegate.</param>
		/// <param name="pCmd">Name of ASCmd.</param>
		/// <param name="pParms">List of parameters for the ASCmd.</param>
		/// <returns>The created command, or null.</returns>
		public delegate ASCmd CreateCommandHandler(ScriptEngine pScriptEngine, string pCmd, List<string> pParms);

		/// <summary>
		/// Event available for external clients to implement new commands or change the default implementation of existing ASCmd implementations.
		/// </summary>
		public static event CreateCommandHandler OnCreateCommand;

		#endregion

		/// <summary>
		/// Creates an ASCmd object for the given pCmd and return the object.
		/// </summary>
		/// <param name="pScriptEngine">Script engine creating the command..</param>
		/// <param name="pCmd">The command to create.</param>
		/// <param name="pParms">The array of parameters for the command.</param>
		/// <returns>The new ASCmd.</returns>
		public static ASCmd Create(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
		{
			// An external handler is asked first, so it can supply new commands or replace a
			// built-in one; returning null falls back to the built-in commands.
			if (OnCreateCommand != null)
			{
				ASCmd oCmd = OnCreateCommand(pScriptEngine, pCmd, pParms);
				if (oCmd != null)
					return oCmd;
			}

			// The name is lowercased before matching, so each CmdName constant has to be lower
			// case or its case can never match.
			switch (pCmd.ToLower())
			{
				case SCmdBalancePages.CmdName:
					return new SCmdBalancePages(pScriptEngine, pCmd, pParms);
				case SCmdBatch.CmdName:
					return new SCmdBatch(pScriptEngine, pCmd, pParms);
				case SCmdClose.CmdName:
					return new SCmdClose(pScriptEngine, pCmd, pParms);
				case SCmdColorProcess.CmdName:
					return new SCmdColorProcess(pScriptEngine, pCmd, pParms);
				case SCmdColumnDataGet.CmdName:
					return new SCmdColumnDataGet(pScriptEngine, pCmd, pParms);
				case SCmdColumnDataGetDict.CmdName:
					return new SCmdColumnDataGetDict(pScriptEngine, pCmd, pParms);
				case SCmdColumnDataSet.CmdName:
					return new SCmdColumnDataSet(pScriptEngine, pCmd, pParms);
				case SCmdColumnsExport.CmdName:
					return new SCmdColumnsExport(pScriptEngine, pCmd, pParms);
				case SCmdColumnsImport.CmdName:
					return new SCmdColumnsImport(pScriptEngine, pCmd, pParms);
				case SCmdCombine.CmdName:
					return new SCmdCombine(pScriptEngine, pCmd, pParms);
				case SCmdDeleteFile.CmdName:
					return new SCmdDeleteFile(pScriptEngine, pCmd, pParms);
				case SCmdEmbedJavaScript.CmdName:
					return new SCmdEmbedJavaScript(pScriptEngine, pCmd, pParms);
				case SCmdExport.CmdName:
					return new SCmdExport(pScriptEngine, pCmd, pParms);
				case SCmdFilePropertyGet.CmdName:
					return new SCmdFilePropertyGet(pScriptEngine, pCmd, pParms);
				case SCmdFilePropertyList.CmdName:
					return new SCmdFilePropertyList(pScriptEngine, pCmd, pParms);
				case SCmdFilePropertySet.CmdName:
					return new SCmdFilePropertySet(pScriptEngine, pCmd, pParms);
				case SCmdFlatten.CmdName:
					return new SCmdFlatten(pScriptEngine, pCmd, pParms);
				case SCmdFormExport.CmdName:
					return new SCmdFormExport(pScriptEngine, pCmd, pParms);
				case SCmdFormImport.CmdName:
					return new SCmdFormImport(pScriptEngine, pCmd, pParms);
				case SCmdFormMerge.CmdName:
					return new SCmdFormMerge(pScriptEngine, pCmd, pParms);
				case SCmdHeaderAndFooter.CmdName:
					return new SCmdHeaderAndFooter(pScriptEngine, pCmd, pParms);
				case SCmdImport.CmdName:
					return new SCmdImport(pScriptEngine, pCmd, pParms);
				case SCmdInsertBlankPages.CmdName:
					return new SCmdInsertBlankPages(pScriptEngine, pCmd, pParms);
				case SCmdInsertPages.CmdName:
					return new SCmdInsertPages(pScriptEngine, pCmd, pParms);
				case SCmdMarkupCopy.CmdName:
					return new SCmdMarkupCopy(pScriptEngine, pCmd, pParms);
				case SCmdMarkupDelete.CmdName:
					return new SCmdMarkupDelete(pScriptEngine, pCmd, pParms);
				case SCmdMarkupGet.CmdName:
					return new SCmdMarkupGet(pScriptEngine, pCmd, pParms);
				case SCmdMarkupGetEx.CmdName:
					return new SCmdMarkupGetEx(pScriptEngine, pCmd, pParms);
				case SCmdMarkupGetExList.CmdName:
					return new SCmdMarkupGetExList(pScriptEngine, pCmd, pParms);
				case SCmdMarkupList.CmdName:
					return new SCmdMarkupList(pScriptEngine, pCmd, pParms);
				case SCmdMarkupPaste.CmdName:
					return new SCmdMarkupPaste(pScriptEngine, pCmd, pParms);
				case SCmdMarkupSet.CmdName:
					return new SCmdMarkupSet(pScriptEngine, pCmd, pParms);
				case SCmdMarkupThumbnail.CmdName:
					return new SCmdMarkupThumbnail(pScriptEngine, pCmd, pParms);
				case SCmdNew.CmdName:
					return new SCmdNew(pScriptEngine, pCmd, pParms);
				case SCmdOpen.CmdName:
					return new SCmdOpen(pScriptEngine, pCmd, pParms);
				case SCmdOpenImage.CmdName:
					return new SCmdOpenImage(pScriptEngine, pCmd, pParms);
				case SCmdPageCount.CmdName:
					return new SCmdPageCount(pScriptEngine, pCmd, pParms);
				case SCmdPageDelete.CmdName:
					return new SCmdPageDelete(pScriptEngine, pCmd, pParms);
				case SCmdPageExtract.CmdName:
					return new SCmdPageExtract(pScriptEngine, pCmd, pParms);
				case SCmdPageRotateGet.CmdName:
					return new SCmdPageRotateGet(pScriptEngine, pCmd, pParms);
				case SCmdPageRotation.CmdName:
					return new SCmdPageRotation(pScriptEngine, pCmd, pParms);
				case SCmdPageSize.CmdName:
					return new SCmdPageSize(pScriptEngine, pCmd, pParms);
				case SCmdSetPDFSecurity.CmdName:
					return new SCmdSetPDFSecurity(pScriptEngine, pCmd, pParms);
				case SCmdPrint.CmdName:
					return new SCmdPrint(pScriptEngine, pCmd, pParms);
				case SCmdPrintToFile.CmdName:
					return new SCmdPrintToFile(pScriptEngine, pCmd, pParms);
				case SCmdRepair.CmdName:
					return new SCmdRepair(pScriptEngine, pCmd, pParms);
				case SCmdReplacePages.CmdName:
					return new SCmdReplacePages(pScriptEngine, pCmd, pParms);
				case SCmdReversePages.CmdName:
					return new SCmdReversePages(pScriptEngine, pCmd, pParms);
				case SCmdSave.CmdName:
					return new SCmdSave(pScriptEngine, pCmd, pParms);
				case SCmdSaveAsPDFA.CmdName:
					return new SCmdSaveAsPDFA(pScriptEngine, pCmd, pParms);
				case SCmdScript.CmdName:
					return new SCmdScript(pScriptEngine, pCmd, pParms);
				case SCmdSetOpenPassword.CmdName:
					return new SCmdSetOpenPassword(pScriptEngine, pCmd, pParms);
				case SCmdSplitPages.CmdName:
					return new SCmdSplitPages(pScriptEngine, pCmd, pParms);
				case SCmdStamp.CmdName:
					return new SCmdStamp(pScriptEngine, pCmd, pParms);
				case SCmdThumbnail.CmdName:
					return new SCmdThumbnail(pScriptEngine, pCmd, pParms);
				case SCmdUnflatten.CmdName:
					return new SCmdUnflatten(pScriptEngine, pCmd, pParms);
				case SCmdUserNameGet.CmdName:
					return new SCmdUserNameGet(pScriptEngine, pCmd, pParms);
				case SCmdUserNameSet.CmdName:
					return new SCmdUserNameSet(pScriptEngine, pCmd, pParms);
				case SCmdView.CmdName:
					return new SCmdView(pScriptEngine, pCmd, pParms);
			  case SCmdCreatePFDAReport.CmdName:
			    return new SCmdCreatePFDAReport(pScriptEngine, pCmd, pParms);
          case SCmdReduceFileSize.CmdName:
            return new SCmdReduceFileSize(pScriptEngine, pCmd, pParms);
        case SCmdAddMarkupFromDictionary.CmdName:
             return new SCmdAddMarkupFromDictionary(pScriptEngine, pCmd, pParms);
        case SCmdAddMarkupResource.CmdName:
              return new SCmdAddMarkupResource(pScriptEngine, pCmd, pParms);
			}
			// An unknown name with no handler, or one the handler declines, gives null; the caller
			// must check for it.
			return null;
		}

		#region Public Properties

		/// <summary>
		/// Command type override.
		/// </summary>
		public abstract ScriptCmdTypeEnum CmdType { get; }

		#endregion

		#region Protected Variables

		/// <summary>
		/// The script engine this command belongs to.
		/// </summary>
		protected ScriptEngine m_oScriptEngine;

		/// <summary>
		/// The command name.
		/// </summary>
		protected string m_sCmd;

		/// <summary>
		/// The parameter arguments to the command.  Each string in the list is an argument to the command.
		/// </summary>
		protected List<string> m_oParameters;

		/// <summary>
		/// Start index of the command.
		/// </summary>
		protected int m_iCmdStartIndex;

		/// <summary>
		/// End index of the command.
		/// </summary>
		protected int m_iCmdEndIndex;

		#endregion

		#region Constructor, Command and Parsing

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="pScriptEngine">Script engine creating the command..</param>
		/// <param name="pCmd">Command name.</param>
		/// <param name="pParms">Command parameters.</param>
		protected ASCmd(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
		{
			m_oScriptEngine = pScriptEngine;
			m_sCmd = pCmd;
			m_oParameters = pParms;

			// -1 marks a command whose source position has not been set through SetCmdIndexes.
			m_iCmdStartIndex = -1;
			m_iCmdEndIndex = -1;
		}

		/// <summary>
		/// Perform the command and return values back from the command. Used for commands that return values.
		/// </summary>
		/// <param name="pReturnValues">List or return values.</param>
		/// <returns>The result of the command.</returns>
		public virtual bool Run(out List<string> pReturnValues)
		{
			// Commands that return values override this method; the base version gives no values
			// and runs the plain Run.
			pReturnValues = null;
			return Run();
		}

		/// <summary>
		/// Gets whether the entire script needs to be recompiled after the command is executed.
		/// </summary>
		public virtual bool RequiresFullRebuild
		{
			get { return false; }
		}

		/// <summary>
		/// Perform the command.
		/// </summary>
		/// <returns>The result of the command.</returns>
		public virtual bool Run()
		{
			// Subclasses must override one of the two Run methods; calling the base version always
			// throws.
			throw new System.Exception("Run must be implemented");
		}

		/// <summary>
		/// Displays the script command.
		/// </summary>
		protected void ReportRun()
		{
			// Echoes the command only in debug mode, indented under the script output.
			if (m_oScriptEngine.Debug)
				m_oScriptEngine.Out.WriteLine("    " + this.ToString());
		}

		/// <summary>
		/// Gets a text version of the command and it's parameters.
		/// </summary>
		/// <returns>The script command.</returns>
		public override string ToString()
		{
			StringBuilder sSB = new StringBuilder();
			sSB.Append(m_sCmd);
			sSB.Append('(');
			for (int iParam = 0; iParam < m_oParameters.Count; iParam++)
			{
				sSB.Append(m_oParameters[iParam]);
				if (iParam < m_oParameters.Count - 1)
					sSB.Append(", ");
			}
			sSB.Append(')');

			return sSB.ToString();
		}

		/// <summary>
		/// Parse a text page range ("1-3,12,14") into a list of integers in pPageRangeList.
		/// </summary>
		/// <param name="pDoc">Current document.</param>
		/// <param name="pPages">Page ranges (i.e. "1-3,12,14").</param>
		/// <param name="pPageRangeList">On return contains the absolute pages (not one based).</param>
		protected void ParsePageRange(Document pDoc, string pPages, List<int> pPageRangeList)
		{
			// Page numbers in the text are one-based; the list returned holds zero-based indexes.
			int pageCount = pDoc.DocCatalog.Pages.Count;

			pPages = pPages.Trim();
			// The HashSet drops duplicates, so "1-3,2" gives 0, 1, 2 once each; the Contains
			// checks before Add change nothing.
			HashSet<int> pageList = new HashSet<int>();

			// Empty items are dropped, so "1,,3" reads as "1,3"; an empty or whitespace-only
			// string gives no ranges and throws at the end.
			string[] ranges = pPages.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string range in ranges)
			{
				// Requiring '-' after position 0 sends a leading minus, such as "-1", to the
				// single-page branch.
				if (range.IndexOf('-') > 0)
				{
					// Removing empty entries makes "3-" split into one part, which throws.
					// int.Parse throws on a non-number or on stray spaces.
					string[] splitRange = range.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
					if (splitRange.Length != 2)
						throw new System.Exception("Invalid page range");
					
					int firstPage = int.Parse(splitRange[0]);
					int lastPage = int.Parse(splitRange[1]);

					// Range ends are not checked against the page count, and a reversed range such
					// as "5-2" adds nothing.
					for (int x = firstPage; x <= lastPage; x++)
						if (!pageList.Contains(x - 1))
							pageList.Add(x - 1);
				}
				else
				{
					int page = int.Parse(range);
					// A page number of 0 or less stands for every page in the document.
					if (page < 1)
					{
						for (int x = 0; x < pageCount; x++)
							if (!pageList.Contains(x))
								pageList.Add(x);
					}
					else if (!pageList.Contains(page - 1))
						pageList.Add(page - 1);
				}
			}

			pPageRangeList.Clear();
			pPageRangeList.AddRange(pageList);
			// Sorting is needed because HashSet order is not guaranteed.
			pPageRangeList.Sort();

			// Throws when no pages result, such as a document with no pages given "0", or only
			// reversed ranges.
			if (pPageRangeList.Count == 0)
				throw new System.Exception("Invalid page range");
		}

		/// <summary>
		/// Gets a list of all pages.
		/// </summary>
		/// <param name="pDoc">Document.</param>
		/// <param name="pPages">List of all pages.</param>
		protected void AllPages(Document pDoc, List<int> pPages)
		{
			pPages.Clear();

			int pageCount = pDoc.DocCatalog.Pages.Count;
			for (int x = 0; x < pageCount; x++)
				pPages.Add(x);
		}

		/// <summary>
		/// Checks if a filter contains a key.
		/// </summary>
		/// <param name="pKey">Key.</param>
		/// <param name="pParms">Hashset of allowed keys (filter).</param>
		/// <returns>True if the key is valid.</returns>
		protected bool CheckFilter(string pKey, HashSet<string> pParms)
		{
			// A null filter allows every key.
			if (pParms == null)
				return true;

			return pParms.Contains(pKey);
		}

		/// <summary>
		/// Adds the data to the data dictionary if pValue is not null.
		/// </summary>
		/// <param name="pData">Data dictionary.</param>
		/// <param name="pKey">Key name.</param>
		/// <param name="pValue">Associated data.</param>
		protected void SetData(Dictionary<string, string> pData, string pKey, string pValue)
		{
			// A null value leaves any existing entry unchanged; a non-null value overwrites the
			// old one.
			if (pValue == null)
				return;

			pData[pKey] = pValue;
		}

		/// <summary>
		/// Sets the start and end index of this command (used for error reporting).
		/// </summary>
		/// <param name="pStartIndex">Start index.</param>
		/// <param name="pEndIndex">End index.</param>
		internal void SetCmdIndexes(int pStartIndex, int pEndIndex)
		{
			this.m_iCmdStartIndex = pStartIndex;
			this.m_iCmdEndIndex = pEndIndex;
		}

		/// <summary>
		/// Gets the start index (used for error reporting).
		/// </summary>
		/// <returns>Start index.</returns>
		internal int GetCmdStartIndex()
		{
			return m_iCmdStartIndex;
		}

		/// <summary>
		/// Gets the end index (used for error reporting).
		/// </summary>
		/// <returns>End index.</returns>
		internal int GetCmdEndIndex()
		{
			return m_iCmdEndIndex;
		}

		/// <summary>
		/// Gets the command name.
		/// </summary>
		/// <returns>The command name.</returns>
		internal string GetCmdName()
		{
			return m_sCmd;
		}

		/// <summary>
		/// Validate pdf page size.  All sizes can not be less than 1 or greater than 200.
		/// </summary>
		/// <param name="pWidth">Width (inches).</param>
		/// <param name="pHeight">Height (inches).</param>
		protected void ValidatePDFPageSize(float pWidth, float pHeight)
		{
			// Bounds are inclusive, so 1 and 200 inches are both accepted. NaN fails both
			// comparisons and so passes this check.
			if (pWidth < 1f || pWidth > 200f)
				throw new Exception("Invalid page width: " + pWidth.ToString());
			if (pHeight < 1f || pHeight > 200f)
				throw new Exception("Invalid page height: " + pHeight.ToString());
		}

		/// <summary>
		/// Validate image size.  All sizes can not be less than 1 or greater than 5000.
		/// </summary>
		/// <param name="pWidth">Width (pixels).</param>
		/// <param name="pHeight">Height (pixels).</param>
		protected void ValidateImageSize(int pWidth, int pHeight)
		{
			// Bounds are inclusive: 1 to 5000 pixels.
			if (pWidth < 1 || pWidth > 5000)
				throw new Exception("Invalid image width: " + pWidth.ToString());
			if (pHeight < 1 || pHeight > 5000)
				throw new Exception("Invalid image height: " + pHeight.ToString());
		}

		#endregion
	}
}
