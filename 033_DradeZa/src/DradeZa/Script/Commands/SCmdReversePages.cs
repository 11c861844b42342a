/*
 * Script command with no arguments that reorders the active document's pages by moving its last
 * page once per pass of a loop over the page count.
 */
using System;
using System.Collections.Generic;
using Mirilix.Utilities;
using DradeZa.Util;

namespace DradeZa.Script.Commands
{
    class SCmdReversePages : ASCmd
    {
        
#region Static Memebers

        public const string NAME = "ReversePages";
        public const string NAME_LOWER = "reversepages";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;


        public override ScriptCmdTypeEnum CmdType
        {
            get { return ScriptCmdTypeEnum.All; }
        }

        internal static HelpSCmd CmdHelpInfo()
        {
            HelpSCmd hcmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Reverses all pages in the document.");                         
            return hcmd;
        }

#endregion // Static Memebers

        public SCmdReversePages(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }      
 
        public override bool Run()
        {
            ReportRun();

            if (m_oParameters.Count > 0)
            {
                throw new System.Exception("Invalid ReversePages Parameters");
            }
            
            Document activeDoc = m_oScriptEngine.ActiveDocument;

            int nTotalNumberPages = activeDoc.DocCatalog.Pages.Count;
            // Runs page count minus one times, so a document with zero or one page is left
            // untouched; each pass moves whichever page is last at that moment to the position
            // given by i - 1.
            for (int i = 0; i < nTotalNumberPages - 1; ++i)
            {
                activeDoc.DocCatalog.PageMove(i-1, new List<int>() {nTotalNumberPages-1}, true);
            }           

            return true;
        }
    }
}
