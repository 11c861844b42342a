/*
 * Reverses markup flattening on selected pages of the active document by calling UnFlattenMarkups
 * on each page in turn. With no argument, every page is processed through AllPages; one argument
 * is read as a page range by ParsePageRange; more than one argument throws.
 */
using System;
using System.Collections.Generic;
using DradeZa;
using DradeZa.Util;

namespace Mirilix.Script.Commands
{
    internal class SCmdUnflatten : ASCmd
	{
        public const string NAME = "Unflatten";
        public const string NAME_LOWER = "unflatten";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.All; } }

        /// <summary>
        /// Builds out the specific help for the class
        /// </summary>
        internal static HelpSCmd BuildHelp()
        {
            HelpSCmd cRetVal = new HelpSCmd(NAME, ScriptCmdTypeEnum.All,
                                            @"Reverses the flattening process on the active document.");
            cRetVal.AddParam("pPageRange", SCmdParamType.String, true,
                          "1", @"List or range of pages to unflatten, -1 will unflatten all pages, exp: 1,2,10-20");
            cRetVal.AddExample(SCmdExampleType.Script, @"Unflatten()");
            return cRetVal;
        }

        public SCmdUnflatten(ScriptEngine pScriptEngine, string pCmd, List<string> pParms) 
            : base(pScriptEngine, pCmd, pParms )
        {}

		public override bool Run()
		{
            ReportRun();
            Document pDoc = this.m_oScriptEngine.ActiveDocument;

			// make sure we have the proper number of parameters
			if(m_oParameters.Count > 1)
            {
                throw new Exception("Invalid Unflattent Parameters");
			}

            // parse the parameters
            List<int> cPageRange = new List<int>();
            if ( m_oParameters.Count >= 1)
            {
                // Page numbers in the range are resolved against the active document, the same
                // document whose pages are unflattened below.
                ParsePageRange(pDoc, m_oParameters[0], cPageRange);
            }
            else
            {
                AllPages(pDoc, cPageRange);
            }
            
            // unflatten the pages
            foreach (int page in cPageRange)
            {
                pDoc.DocCatalog.Pages[page].UnFlattenMarkups(-1, true, null);
                // After each page the code waits for pending finalizers and then forces a
                // collection, so a full garbage collection runs between one page's unflatten and
                // the next.
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
            
			return true;
		}
	}
}
