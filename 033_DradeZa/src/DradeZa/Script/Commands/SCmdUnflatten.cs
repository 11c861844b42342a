/*
 * Reverses flattening on pages of the active document. Run accepts at most one page-range
 * parameter and builds a list of page indices from it, or from every page when it is absent. It
 * then calls UnMeltMarkups on each listed page in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa.Script.Commands
{
    class SCmdUnflatten : ASCmd
    {
        /// <summary>
        /// command text
        /// </summary>
        public const string NAME = "Unflatten";

        /// <summary>
        /// command text, lower case
        /// </summary>
        public const string NAME_LOWER = "unflatten";

        /// <summary>
        /// command type
        /// </summary>
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        /// <summary>
        /// command text
        /// </summary>
        public override ScriptCmdTypeEnum CmdType
        {
            get
            {
                return ScriptCmdTypeEnum.All;
            }
        }

        static internal HelpSCmd GetHelp()
        {
            HelpSCmd oHelp = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Reverses the flattening process on the active document.");
            oHelp.AddParam("pPageRange", SCmdParamType.String, true, "1", "List or range of pages to unflatten, -1 will unflatten all pages, exp: 1,2,10-20");
            oHelp.AddExample(SCmdExampleType.Script, "Unflatten()");
            return oHelp;
        }

        public SCmdUnflatten(ScriptEngine pScriptEngine, string pCmd,
            List<string> pParms) : base(pScriptEngine, pCmd, pParms)
        {
        }

        /// <summary>
        /// Run this command
        /// </summary>
        /// <returns></returns>
        public override bool Run()
        {
            ReportRun();
            Document oDoc = m_oScriptEngine.ActiveDocument;
            // Zero or one parameter is valid; more aborts the command before any page is changed.
            if (m_oParameters.Count > 1)
            {
                throw new Exception("Invalid Unflattent Parameters");
            }

            List<int> oPageList = new List<int>();
            // Without a range, AllPages supplies the page list, so Unflatten() acts on the whole
            // document.
            if (m_oParameters.Count >= 1)
                ParsePageRange(oDoc, m_oParameters[0], oPageList);
            else
                AllPages(oDoc, oPageList);

            foreach (int iPage in oPageList)
            {
                oDoc.DocCatalog.Pages[iPage].UnMeltMarkups(-1, true, null);

                // Finalizers run and a full collection is forced after every page, so objects
                // released by one page's unflatten can be reclaimed before the next page starts,
                // at some cost in speed on long documents.
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
            return true;
        }
    }
}
