/*
 * Script command that returns the width and height of one page of the active document as two
 * strings in a list, width first. The optional index is 1-based; with no argument the first page
 * is used. An index outside the document throws.
 */
using System;
using System.Collections.Generic;
using DradeZa.Util;

namespace Mirilix.Script.Commands
{
    internal class SCmdPageSize : ASCmd
    {
        public new const string NAME = "PageSize";
        public new const string NAME_LOWER = "pagesize";
        public new const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.Normal; } }

        // create the HELP SCmd 
        internal static HelpSCmd createHelp()
        {
            HelpSCmd hscmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal, "Returns the page size of the active document corresponding to the index passed \r\n" +
                                  "in as a parameter as a string list containing numbers formatted as strings. The \r\n" +
                                  "first string is the page width, the second string is the page height. When not \r\n" +
                                  "running in the interactive mode, this command will output the result straight to \r\n" +
                                  "the console without first outputting a count for backwards compatibility.", SCmdReturnType.StringList);
            hscmd.AddParam("pIndex", SCmdParamType.NumberInt, "Page index to get page size from");
			hscmd.AddExample(SCmdExampleType.Script, "PageSize(1)");
			
            return hscmd;
        }

        // constructor
        public SCmdPageSize(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms) { }

        // Run
        public override bool Run(out List<string> pReturnValues)
        {
            //report the run to the listeners
            ReportRun();

            // The return list is created before the checks, so it is already assigned when the
            // method returns.
            pReturnValues = new List<string>();

            // check the parameters
            if (m_oParameters.Count > 1)
            {
                throw new Exception("Invalid PageSize Parameters");
            }

            // Get the page index
            int iPage = 0;
            // With no argument the index stays 0, the first page; with one, "2" becomes index 1,
            // while "0" and non-numeric text both end at -1 and fail the check below.
            if (m_oParameters.Count == 1)
            {
                if (int.TryParse(m_oParameters[0], out iPage))
                {
                    iPage--;
                }
                else
                {
                    iPage = -1;
                }
            }

            // Check if the page index
            var doc = m_oScriptEngine.ActiveDocument;
            if (iPage < 0 || iPage >= doc.DocCatalog.Pages.Count)
            {
                throw new Exception("Invalid PageSize PageIndex");
            }

            // Return the page size
            var page = doc.DocCatalog.Pages[iPage];
            // Both sizes are formatted with PDFUtil.NFI, so the decimal separator does not follow
            // the current culture.
            pReturnValues.Add(page.Width.ToString(PDFUtil.NFI));
            pReturnValues.Add(page.Height.ToString(PDFUtil.NFI));

            // success
            return true;
        }
    }
}
