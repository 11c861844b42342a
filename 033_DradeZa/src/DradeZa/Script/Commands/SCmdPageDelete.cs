using System;
using System.Collections.Generic;

namespace DradeZa.Script.Commands
{
    internal class SCmdPageDelete : ASCmd
    {
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        public const String NAME = "PageDelete";
        public const String NAME_LOWER = "pagedelete";

        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.All; } }

        #region Help
#if !WEBOE
        static internal HelpSCmd GetHelp()
        {
            HelpSCmd hSCmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Deletes pages from the current document.");
            hSCmd.AddParam("pPageRange", SCmdParamType.String, false, "1", "List or range of pages to delete. Cannot delete all pages. exp: 1,2,10-20");
            hSCmd.AddExample(SCmdExampleType.Script, "PageDelete(“1,2,10-20”)");

            return hSCmd;
        }
#endif
        #endregion

        #region Construction
        public SCmdPageDelete(ScriptEngine pScriptEngine, String pCmd, List<String> pParms) : 
            base(pScriptEngine, pCmd, pParms) { }
        #endregion

        #region ASCmd
        public override Boolean Run()
        {
            ReportRun();

            if (m_oParameters.Count != 1)
                throw new Exception("Invalid Page Delete Parameters");
            
            Document doc = m_oScriptEngine.ActiveDocument;

            List<Int32> pageIndexs = new List<Int32>();
            ParsePageRange(doc, m_oParameters[0], pageIndexs);

            if (pageIndexs.Count >= doc.DocCatalog.Pages.Count)
                throw new Exception("Cannot delete all pages from a document");

            doc.DocCatalog.PageDelete(pageIndexs, false, true);
            return true;
        }
        #endregion
    }
}
