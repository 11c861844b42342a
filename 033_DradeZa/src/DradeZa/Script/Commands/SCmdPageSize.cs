using System;
using System.Collections.Generic;
using DradeZa.Util;

namespace DradeZa.Script.Commands
{
    internal class SCmdPageSize : ASCmd
    {
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
        public const String NAME = "PageSize";
        public const String NAME_LOWER = "pagesize";

        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.Normal; } }

        #region Help
#if !WEBOE
        static internal HelpSCmd GetHelp()
        {
            HelpSCmd hSCmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal,
                "Returns the page size of the active document corresponding to the index passed \r\n" +
                "in as a parameter as a string list containing numbers formatted as strings. The \r\n" +
                "first string is the page width, the second string is the page height. When not \r\n" +
                "running in the interactive mode, this command will output the result straight to \r\n" +
                "the console without first outputting a count for backwards compatibility." , SCmdReturnType.StringList);

            hSCmd.AddParam("pIndex", SCmdParamType.NumberInt, "Page index to get page size from");
            hSCmd.AddExample(SCmdExampleType.Script, "PageSize(1)");

            return hSCmd;
        }
#endif
        #endregion

        #region Construction
        public SCmdPageSize(ScriptEngine pScriptEngine, String pCmd, List<String> pParms) : 
            base(pScriptEngine, pCmd, pParms) { }
        #endregion

        #region ASCmd
        public override Boolean Run(out List<String> pReturnValues)
        {
            ReportRun();
            pReturnValues = new List<String>();

            // PageSize(<Index>)
            if (m_oParameters.Count > 1)
                throw new Exception("Invalid PageSize Parameters");

            Int32 nIndex = 0;

            if (m_oParameters.Count == 1)
            {
                if (Int32.TryParse(m_oParameters[0], out nIndex))
                    nIndex--;
                else
                    nIndex = -1;
            }

            Document oDoc = m_oScriptEngine.ActiveDocument;

            if (nIndex < 0 || nIndex >= oDoc.DocCatalog.Pages.Count)
                throw new Exception("Invalid PageSize PageIndex");

            Page oPage = oDoc.DocCatalog.Pages[nIndex];

            pReturnValues.Add(oPage.Width.ToString(PDFUtil.NFI));
            pReturnValues.Add(oPage.Height.ToString(PDFUtil.NFI));
            return true;
        }
        #endregion
    }
}
