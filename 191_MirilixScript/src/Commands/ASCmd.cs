/*
 * Builds and describes the commands a script can run: a help table filled once per process, a
 * factory that turns a command name and its parameter strings into a concrete command, and shared
 * helpers the commands call while running. Create lowercases the name, picks a built-in command,
 * or else asks the OnCreateCommand subscribers to supply one. Each command keeps the engine, its
 * name and its parameters, and the parser records where the command sits in the source through
 * SetParseLocation. The base class also parses page specs, validates sizes and filters result
 * data.
 */
#region Using directives
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;

using DradeZa;

#endregion

namespace Mirilix.Script.Commands
{
    public abstract class ASCmd
    {
        #region Static Variables
        /// <summary>
        /// Help entries keyed by lowercase command name. The key lookup is case-sensitive, so
        /// callers must lowercase a name before looking it up. This table holds help only; Create
        /// builds the command, so a new command needs an entry here and a case in Create.
        /// </summary>
        public static readonly Dictionary<string, HelpSCmd> CommandList = new Dictionary<string, HelpSCmd>();
        #endregion

        /// <summary>
        /// Lets other code supply commands for names that Create does not know. It is consulted
        /// only from the default branch, so a built-in name can never be replaced through it.
        /// </summary>
        public static event CreateCommandHandler OnCreateCommand;

        #region Static Constructor
        /// <summary>
        /// Runs once before the first use of ASCmd. Dictionary.Add throws on a duplicate key, so a
        /// repeated name here makes the type initializer fail and leaves the whole class unusable.
        /// </summary>
        static ASCmd()
        {
            CommandList.Add("balancepages", SCmdBalancePages.BuildHelp());
            CommandList.Add("batch", SCmdBatch.BuildHelp());
            CommandList.Add("close", SCmdClose.BuildHelp());
            CommandList.Add("colorprocess", SCmdColorProcess.BuildHelp());
            CommandList.Add("columndataget", SCmdColumnDataGet.BuildHelp());
            CommandList.Add("columndatagetdict", SCmdColumnDataGetDict.BuildHelp());
            CommandList.Add("columndataset", SCmdColumnDataSet.BuildHelp());
            CommandList.Add("columnsexport", SCmdColumnsExport.BuildHelp());
            CommandList.Add("columnsimport", SCmdColumnsImport.BuildHelp());
            CommandList.Add("combine", SCmdCombine.BuildHelp());
            CommandList.Add("deletefile", SCmdDeleteFile.BuildHelp());
            CommandList.Add("embedjavascript", SCmdEmbedJavaScript.BuildHelp());
            CommandList.Add("export", SCmdExport.BuildHelp());
            CommandList.Add("filepropertyget", SCmdFilePropertyGet.BuildHelp());
            CommandList.Add("filepropertylist", SCmdFilePropertyList.BuildHelp());
            CommandList.Add("filepropertyset", SCmdFilePropertySet.BuildHelp());
            CommandList.Add("flatten", SCmdFlatten.BuildHelp());
            CommandList.Add("formexport", SCmdFormExport.BuildHelp());
            CommandList.Add("formimport", SCmdFormImport.BuildHelp());
            CommandList.Add("formmerge", SCmdFormMerge.BuildHelp());
            CommandList.Add("headerandfooter", SCmdHeaderAndFooter.BuildHelp());
            CommandList.Add("import", SCmdImport.BuildHelp());
            CommandList.Add("insertblankpages", SCmdInsertBlankPages.BuildHelp());
            CommandList.Add("insertpages", SCmdInsertPages.BuildHelp());
            CommandList.Add("markupcaptureexport", SCmdMarkupCaptureExport.BuildHelp());
            CommandList.Add("markupdelete", SCmdMarkupDelete.BuildHelp());
            CommandList.Add("markupget", SCmdMarkupGet.BuildHelp());
            CommandList.Add("markupgetex", SCmdMarkupGetEx.BuildHelp());
            CommandList.Add("markupgetexlist", SCmdMarkupGetExList.BuildHelp());
            CommandList.Add("markuplist", SCmdMarkupList.BuildHelp());
            CommandList.Add("markupset", SCmdMarkupSet.BuildHelp());
            CommandList.Add("markupthumbnail", SCmdMarkupThumbnail.BuildHelp());
            CommandList.Add("new", SCmdNew.BuildHelp());
            CommandList.Add("open", SCmdOpen.BuildHelp());
            CommandList.Add("openimage", SCmdOpenImage.BuildHelp());
            CommandList.Add("pagecount", SCmdPageCount.BuildHelp());
            CommandList.Add("pagedelete", SCmdPageDelete.BuildHelp());
            CommandList.Add("pageextract", SCmdPageExtract.BuildHelp());
            CommandList.Add("pagerotateget", SCmdPageRotateGet.BuildHelp());
            CommandList.Add("pagerotate", SCmdPageRotation.BuildHelp());
            CommandList.Add("pagesize", SCmdPageSize.BuildHelp());
            CommandList.Add("print", SCmdPrint.BuildHelp());
            CommandList.Add("printtofile", SCmdPrintToFile.BuildHelp());
            CommandList.Add("repair", SCmdRepair.BuildHelp());
            CommandList.Add("replacepages", SCmdReplacePages.BuildHelp());
            CommandList.Add("reversepages", SCmdReversePages.BuildHelp());
            CommandList.Add("save", SCmdSave.BuildHelp());
            CommandList.Add("saveaspdfa", SCmdSaveAsPDFA.BuildHelp());
            CommandList.Add("unlockpdfa", SCmdUnlockPDFA.BuildHelp());
            CommandList.Add("script", SCmdScript.BuildHelp());
            CommandList.Add("setopenpassword", SCmdSetOpenPassword.BuildHelp());
            CommandList.Add("setpdfsecurity", SCmdSetPDFSecurity.BuildHelp());
            CommandList.Add("splitpages", SCmdSplitPages.BuildHelp());
            CommandList.Add("stamp", SCmdStamp.BuildHelp());
            CommandList.Add("thumbnail", SCmdThumbnail.BuildHelp());
            CommandList.Add("unflatten", SCmdUnflatten.BuildHelp());
            CommandList.Add("usernameget", SCmdUserNameGet.BuildHelp());
            CommandList.Add("usernameset", SCmdUserNameSet.BuildHelp());
            CommandList.Add("view", SCmdView.BuildHelp());
            CommandList.Add("createpdfareport", SCmdCreatePFDAReport.BuildHelp());
            CommandList.Add("reducefilesize", SCmdReduceFileSize.BuildHelp());
            CommandList.Add("addmarkupfromdictionary", SCmdAddMarkupFromDictionary.BuildHelp());
            CommandList.Add("addmarkupresource", SCmdAddMarkupResource.BuildHelp());
        }
        #endregion

        #region ASCmd Create
        /// <summary>
        /// Returns null when no built-in name matches and no handler adds a command. The switch
        /// compares the lowercased name, but the constructors and handlers receive pCmd as written,
        /// so ToString and Name keep the script's casing. A null pCmd throws at ToLower.
        /// </summary>
        public static ASCmd Create(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
        {
            switch (pCmd.ToLower())
            {
                case "balancepages": return new SCmdBalancePages(pScriptEngine, pCmd, pParms);
                case "batch": return new SCmdBatch(pScriptEngine, pCmd, pParms);
                case "close": return new SCmdClose(pScriptEngine, pCmd, pParms);
                case "colorprocess": return new SCmdColorProcess(pScriptEngine, pCmd, pParms);
                case "columndataget": return new SCmdColumnDataGet(pScriptEngine, pCmd, pParms);
                case "columndatagetdict": return new SCmdColumnDataGetDict(pScriptEngine, pCmd, pParms);
                case "columndataset": return new SCmdColumnDataSet(pScriptEngine, pCmd, pParms);
                case "columnsexport": return new SCmdColumnsExport(pScriptEngine, pCmd, pParms);
                case "columnsimport": return new SCmdColumnsImport(pScriptEngine, pCmd, pParms);
                case "combine": return new SCmdCombine(pScriptEngine, pCmd, pParms);
                case "deletefile": return new SCmdDeleteFile(pScriptEngine, pCmd, pParms);
                case "embedjavascript": return new SCmdEmbedJavaScript(pScriptEngine, pCmd, pParms);
                case "export": return new SCmdExport(pScriptEngine, pCmd, pParms);
                case "filepropertyget": return new SCmdFilePropertyGet(pScriptEngine, pCmd, pParms);
                case "filepropertylist": return new SCmdFilePropertyList(pScriptEngine, pCmd, pParms);
                case "filepropertyset": return new SCmdFilePropertySet(pScriptEngine, pCmd, pParms);
                case "flatten": return new SCmdFlatten(pScriptEngine, pCmd, pParms);
                case "formexport": return new SCmdFormExport(pScriptEngine, pCmd, pParms);
                case "formimport": return new SCmdFormImport(pScriptEngine, pCmd, pParms);
                case "formmerge": return new SCmdFormMerge(pScriptEngine, pCmd, pParms);
                case "headerandfooter": return new SCmdHeaderAndFooter(pScriptEngine, pCmd, pParms);
                case "import": return new SCmdImport(pScriptEngine, pCmd, pParms);
                case "insertblankpages": return new SCmdInsertBlankPages(pScriptEngine, pCmd, pParms);
                case "insertpages": return new SCmdInsertPages(pScriptEngine, pCmd, pParms);
                case "markupcaptureexport": return new SCmdMarkupCaptureExport(pScriptEngine, pCmd, pParms);
                case "markupdelete": return new SCmdMarkupDelete(pScriptEngine, pCmd, pParms);
                case "markupget": return new SCmdMarkupGet(pScriptEngine, pCmd, pParms);
                case "markupgetex": return new SCmdMarkupGetEx(pScriptEngine, pCmd, pParms);
                case "markupgetexlist": return new SCmdMarkupGetExList(pScriptEngine, pCmd, pParms);
                case "markuplist": return new SCmdMarkupList(pScriptEngine, pCmd, pParms);
                case "markupset": return new SCmdMarkupSet(pScriptEngine, pCmd, pParms);
                case "markupthumbnail": return new SCmdMarkupThumbnail(pScriptEngine, pCmd, pParms);
                case "new": return new SCmdNew(pScriptEngine, pCmd, pParms);
                case "open": return new SCmdOpen(pScriptEngine, pCmd, pParms);
                case "openimage": return new SCmdOpenImage(pScriptEngine, pCmd, pParms);
                case "pagecount": return new SCmdPageCount(pScriptEngine, pCmd, pParms);
                case "pagedelete": return new SCmdPageDelete(pScriptEngine, pCmd, pParms);
                case "pageextract": return new SCmdPageExtract(pScriptEngine, pCmd, pParms);
                case "pagerotateget": return new SCmdPageRotateGet(pScriptEngine, pCmd, pParms);
                case "pagerotate": return new SCmdPageRotation(pScriptEngine, pCmd, pParms);
                case "pagesize": return new SCmdPageSize(pScriptEngine, pCmd, pParms);
                case "setpdfsecurity": return new SCmdSetPDFSecurity(pScriptEngine, pCmd, pParms);
                case "print": return new SCmdPrint(pScriptEngine, pCmd, pParms);
                case "printtofile": return new SCmdPrintToFile(pScriptEngine, pCmd, pParms);
                case "repair": return new SCmdRepair(pScriptEngine, pCmd, pParms);
                case "replacepages": return new SCmdReplacePages(pScriptEngine, pCmd, pParms);
                case "reversepages": return new SCmdReversePages(pScriptEngine, pCmd, pParms);
                case "save": return new SCmdSave(pScriptEngine, pCmd, pParms);
                case "saveaspdfa": return new SCmdSaveAsPDFA(pScriptEngine, pCmd, pParms);
                case "unlockpdfa": return new SCmdUnlockPDFA(pScriptEngine, pCmd, pParms);
                case "script": return new SCmdScript(pScriptEngine, pCmd, pParms);
                case "setopenpassword": return new SCmdSetOpenPassword(pScriptEngine, pCmd, pParms);
                case "splitpages": return new SCmdSplitPages(pScriptEngine, pCmd, pParms);
                case "stamp": return new SCmdStamp(pScriptEngine, pCmd, pParms);
                case "thumbnail": return new SCmdThumbnail(pScriptEngine, pCmd, pParms);
                case "unflatten": return new SCmdUnflatten(pScriptEngine, pCmd, pParms);
                case "usernameget": return new SCmdUserNameGet(pScriptEngine, pCmd, pParms);
                case "usernameset": return new SCmdUserNameSet(pScriptEngine, pCmd, pParms);
                case "view": return new SCmdView(pScriptEngine, pCmd, pParms);
                case "createpdfareport": return new SCmdCreatePFDAReport(pScriptEngine, pCmd, pParms);
                case "reducefilesize": return new SCmdReduceFileSize(pScriptEngine, pCmd, pParms);
                case "addmarkupfromdictionary": return new SCmdAddMarkupFromDictionary(pScriptEngine, pCmd, pParms);
                case "addmarkupresource": return new SCmdAddMarkupResource(pScriptEngine, pCmd, pParms);
                default: 
                    if(OnCreateCommand != null)
                    {
                        List<ASCmd> cmdList = new List<ASCmd>();

                        // Every subscriber is invoked with the same list. Any of them may append
                        // to it, and the first command appended is the one returned.
                        OnCreateCommand(pScriptEngine, pCmd, pParms, cmdList);

                        return cmdList.FirstOrDefault();
                    }
                    break;
            }
            
            return null;
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Both parse indexes start at -1, meaning the location is unknown until SetParseLocation
        /// is called.
        /// </summary>
        protected ASCmd(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
        {
            m_oScriptEngine = pScriptEngine;
            m_sCmd = pCmd;
            m_oParameters = pParms;

            m_iCmdStartIndex = -1;
            m_iCmdEndIndex = -1;
        }
        #endregion

        #region ASCmd Implementation
        #region Run
        /// <summary>
        /// Base version for commands that return nothing: it reports null results and defers to
        /// Run(). Commands that return values override this overload.
        /// </summary>
        public virtual bool Run(out List<string> pReturnValues)
        {
            pReturnValues = null;

            return Run();
        }
        /// <summary>
        /// Defaults to false; a command overrides this to report true.
        /// </summary>
        public virtual bool RequiresFullRebuild 
        { 
            get { return false; }
        }

        /// <summary>
        /// A subclass must override this or the out overload, or running it throws.
        /// </summary>
        public virtual bool Run()
        {
            throw new Exception("Run must be implemented");

        }

        /// <summary>
        /// Prints the command's text form, indented by four spaces, to the engine's output only
        /// when the engine's Debug flag is on.
        /// </summary>
        protected void ReportRun()
        {
            if(m_oScriptEngine.Debug)
            {
                m_oScriptEngine.Out.WriteLine("    " + ToString());
            }
        }
        #endregion

        #region ToString
        /// <summary>
        /// Renders the command as name(p1, p2). For "save" with parameters "a.pdf" and "x" this
        /// gives "save(a.pdf, x)", and with no parameters it gives "save()".
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(m_sCmd);
            sb.Append('(');
            for (int i = 0; i < m_oParameters.Count; ++i)
            {
                sb.Append(m_oParameters[i]);
                if (i < m_oParameters.Count - 1)
                {
                    sb.Append(", ");
                }
            }
            sb.Append(')');

            return sb.ToString();
        }
        #endregion

        #region Parsing
        #region Parse Page Range
        /// <summary>
        /// Turns a 1-based, comma-separated page spec into sorted, distinct, 0-based indexes
        /// written into pPageRangeList. For example, "3, 1-2, 2" collects {2, 0, 1} and yields [0,
        /// 1, 2]. A single number below 1, such as "0" or "-1", selects every page in the document.
        /// Ranges are not checked against the page count, so "8-9" is accepted on a 5-page
        /// document. Non-numeric parts throw FormatException from int.Parse.
        /// </summary>
        protected void ParsePageRange(Document pDoc, string pPages, List<int> pPageRangeList)
        {
            int pageCount = pDoc.DocCatalog.Pages.Count;

            //remove leading and trailing spaces
            pPages = pPages.Trim();

            //Remove duplicates by using a hash table
            HashSet<int> pageHashSet = new HashSet<int>();

            // Empty entries are dropped, so "1,,3" is treated like "1,3". An empty or blank spec
            // produces no entries and ends in the empty-result exception below.
            string[] sRanges = pPages.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            //parse the page spec
            foreach (string sSpec in sRanges)
            {
                //look for a range
                if(sSpec.IndexOf('-') > 0)
                {
                    // Only a dash after the first character marks a range, so "-1" is read as a
                    // single number instead. "5-" splits to one part and "1-2-3" to three, and
                    // both throw. When min is greater than max, as in "4-2", the range adds
                    // nothing.
                    string[] sRange = sSpec.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);

                    if(sRange.Length != 2)
                        throw new Exception("Invalid page range");

                    // int.Parse accepts surrounding spaces, so "1 - 3" parses as the range 1 to 3.
                    int min = int.Parse(sRange[0]);
                    int max = int.Parse(sRange[1]);


                    for (int page = min; page <= max; ++page)
                    {
                        if (pageHashSet.Contains(page - 1) == false) //page is 0 based so must sub 1 first
                        {
                            pageHashSet.Add(page - 1);
                        }
                    }
                }
                else
                {
                    int nPage = int.Parse(sSpec);
                    if (nPage < 1)
                    {
                        // Page count is read only here, to expand the all-pages shorthand.
                        for (int page = 0; page < pageCount; ++page)
                        {
                            if (!pageHashSet.Contains(page))
                            {
                               pageHashSet.Add(page);
                            }
                        }
                        continue;
                    }

                    if (!pageHashSet.Contains(nPage - 1))   //page is 0 based so must sub 1 first
                    {
                        pageHashSet.Add(nPage - 1);
                    }
                }
            }

            // A HashSet does not guarantee its order, so the indexes are sorted after copying. The
            // caller's list is cleared first, so it holds only this spec's result.
            pPageRangeList.Clear();
            pPageRangeList.AddRange(pageHashSet);
            pPageRangeList.Sort();

            // Throws when the spec selects no pages, for example a spec that is only commas or
            // only backward ranges.
            if(pPageRangeList.Count == 0)
                throw new Exception("Invalid page range");
        }
        #endregion

        /// <summary>
        /// Replaces pPages with 0 through count minus 1. For an empty document the list is left
        /// empty.
        /// </summary>
        protected void AllPages(Document pDoc, List<int> pPages)
        {
            pPages.Clear();

            int pageCount = pDoc.DocCatalog.Pages.Count;

            for (int i = 0; i < pageCount; i++)
            {
                pPages.Add(i);
            }
        }
        #endregion
        #endregion

        #region Properties
        internal int StartIndex { get { return m_iCmdStartIndex; } }
        internal int EndIndex { get { return m_iCmdEndIndex; } }
        internal string Name { get { return m_sCmd; } }
        #endregion

        #region Data Filter
        /// <summary>
        /// A null filter means no filtering was asked for, so every key passes. Otherwise only keys
        /// in the set pass.
        /// </summary>
        protected bool CheckFilter(string pKey, HashSet<string> pParms)
        {
            if (pParms == null)
            {
                return true;
            }

            return pParms.Contains(pKey);
        }
        /// <summary>
        /// A null value is skipped and leaves any existing entry for the key unchanged. Otherwise
        /// the key is added or overwritten.
        /// </summary>
        protected void SetData(Dictionary<string, string> pData, string pKey, string pValue)
        {
            if(pValue == null)
                return;

            pData[pKey] = pValue;
        }
        #endregion
        #region Internal Methods
        /// <summary>
        /// Called after construction to store the command's start and end positions in the script.
        /// Until then StartIndex and EndIndex stay at -1.
        /// </summary>
        internal void SetParseLocation(int pCmdStart, int pCmdEnd)
        {
            m_iCmdStartIndex = pCmdStart;
            m_iCmdEndIndex = pCmdEnd;
        }
        #endregion

        #region Helper
        /// <summary>
        /// Accepts widths and heights from 1 through 200 inclusive. A value such as 0.5 or 200.5
        /// throws, and the message includes the value.
        /// </summary>
        protected void ValidatePDFPageSize(float pWidth, float pHeight)
        {
            if (pWidth < 1 || pWidth > 200)
            {
                throw new Exception("Invalid page width: " + pWidth);
            }
            if (pHeight < 1 || pHeight > 200)
            {
                throw new Exception("Invalid page height: " + pHeight);
            }
        }
        /// <summary>
        /// Accepts pixel dimensions from 1 through 5000 inclusive. Anything outside that range
        /// throws, and the message names the failing dimension.
        /// </summary>
        protected void ValidateImageSize(int pWidth, int pHeight)
        {
            if (pWidth < 1 || pWidth > 5000)
            {
                throw new Exception("Invalid image width: " + pWidth);
            }
            if (pHeight < 1 || pHeight > 5000)
            {
                throw new Exception("Invalid image height: " + pHeight);
            }
        }
        #endregion

        #region Variables
        /// <summary>
        /// Signature for OnCreateCommand subscribers. A handler that recognises pCmd adds its
        /// command to pReturnCommands instead of returning it.
        /// </summary>
        public delegate void CreateCommandHandler(ScriptEngine pScriptEngine, string pCmd, List<string> pParms, List<ASCmd> pReturnCommands);
        protected ScriptEngine m_oScriptEngine;
        #endregion
        #region Private Variables
        protected string m_sCmd;
        protected List<string> m_oParameters;

        /// <summary>
        /// Each concrete command reports its own type here.
        /// </summary>
        public abstract ScriptCmdTypeEnum CmdType { get; }

        protected int m_iCmdStartIndex;
        protected int m_iCmdEndIndex;
        #endregion
    }
}
