/*
 * Script command that returns the rotation in degrees of one page of the active document, as the
 * single string in the returned list. The index argument is required, 1-based and checked against
 * the page count.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Script.Commands
{
    public class SCmdPageRotateGet : ASCmd
    {
        public new const string NAME = "PageRotateGet";
        public new const string NAME_LOWER = "pagerotateget";
        public new const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.Normal; } }


        // create the HELP SCmd 
        internal static HelpSCmd createHelp()
        {
            HelpSCmd hscmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal, "Returns the page rotation of the active document correspending to the index passed in as an integer in degrees.", SCmdReturnType.NumberInt);
            hscmd.AddParam("pIndex", SCmdParamType.NumberInt, "Page index to get the page rotation from");
			hscmd.AddExample(SCmdExampleType.Script, "PageRotateGet(1)");
			
            return hscmd;
        }

        // constructor
        public SCmdPageRotateGet(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms) { }

        public override bool Run(out List<string> pReturnValues)
        {
            //report the run to the listeners
            ReportRun();

            // The return list is created before the checks, so it is already assigned when the
            // method returns.
            pReturnValues = new List<string>();

            // check the parameters
            if (m_oParameters.Count != 1)
            {
                throw new Exception("Invalid PageRotateGet Parameters");
            }

            // Get the page index
            int iPage = 0;
            // The 1-based index is shifted to 0-based; a non-numeric value becomes -1, so it fails
            // the range check below, as "0" does.
            if (int.TryParse(m_oParameters[0], out iPage))
            {
                iPage--;
            }
            else
            {
                iPage = -1;
            }

            // Check if the page index
            var doc = m_oScriptEngine.ActiveDocument;
            if (iPage < 0 || iPage >= doc.DocCatalog.Pages.Count)
            {
                throw new Exception("Invalid PageRotateGet PageIndex");
            }

            // Return the page rotation
            var page = doc.DocCatalog.Pages[iPage];
            // The rotation is returned as its integer text, so a page turned a quarter turn
            // clockwise with Rotate 90 yields "90".
            pReturnValues.Add(page.Rotate.ToString());

            // success
            return true;
        }
    }
}
