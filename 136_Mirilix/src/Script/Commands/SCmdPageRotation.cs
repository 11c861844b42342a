/*
 * Script command that rotates pages of the active document by a multiple of 90 degrees, optionally
 * limited to a page range and filtered by page shape. Run validates one to four positional
 * arguments and builds the page list from the range or from all pages. It then calls RotateBy on
 * each page whose shape passes the two boolean flags.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Script.Commands
{
    internal class SCmdPageRotation : ASCmd
    {
        public new const string NAME = "PageRotate";
        public new const string NAME_LOWER = "pagerotate";
        public new const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.All; } }

        // create the HELP SCmd 
        internal static HelpSCmd createHelp()
        {
            HelpSCmd hscmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Rotates the active document pages by 90 degree increments.");
            hscmd.AddParam("pRotations", SCmdParamType.NumberInt, false, "90", "Degrees to rotate pages by, must be multiple of 90");
            hscmd.AddParam("pPortrait", SCmdParamType.Bool, true, "Include portrait pages, default is true");
            hscmd.AddParam("pLandscape", SCmdParamType.Bool, true, "Include landscape pages, default is true");
            hscmd.AddParam("pPageRange", SCmdParamType.String, true, "-1", "List or range of pages to be Rotated, -1 will rotate all pages, exp: 1,2,10-20");
			hscmd.AddExample(SCmdExampleType.Script, "PageRotate(90)");
			hscmd.AddExample(SCmdExampleType.Script, "PageRotate(-90, false, true, “10-20”)");
			
            return hscmd;
        }

        // constructor
        public SCmdPageRotation(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms) { }

        // Run
        public override bool Run()
        {
            //report the run to the listeners
            ReportRun();

            //check the parameters
            if (m_oParameters.Count == 0 || m_oParameters.Count > 4)
            {
                throw new Exception("Invalid Page Rotate Parameters");
            }

            int rotate = 90;
            // The count is at least 1 here, so the first argument is always parsed; it must be an
            // integer divisible by 90, so -90 and 270 pass while 45 or "abc" throw.
            if (m_oParameters.Count >= 1 && !int.TryParse(m_oParameters[0], out rotate))
            {
                throw new Exception("Invalid Page Rotate Angle");
            }
            if (rotate % 90 != 0)
            {
                throw new Exception("Invalid Page Rotate Angle");
            }
            // An omitted flag stays true; bool.TryParse ignores case, and any other text throws.
            bool landscape = true;
            if (m_oParameters.Count >= 2 && !bool.TryParse(m_oParameters[1], out landscape))
            {
                throw new Exception("Invalid Page Rotate Parameters");
            }
            bool portrait = true;
            if (m_oParameters.Count >= 3 && !bool.TryParse(m_oParameters[2], out portrait))
            {
                throw new Exception("Invalid Page Rotate Parameters");
            }


            //Get the Document
            var doc = m_oScriptEngine.ActiveDocument;

            // Get the page range
            var pages = new List<int>();
            // Only a fourth argument limits the pages; otherwise AllPages fills the list with
            // every page.
            if (m_oParameters.Count >= 4)
            {
                ParsePageRange(doc, m_oParameters[3], pages);
            }
            else
            {
                AllPages(doc, pages);
            }

            foreach (int i in pages)
            {
                var page = doc.DocCatalog.Pages[i];
                // A page counts as wide only when its width is strictly greater than its height,
                // so square pages take the else branch.
                if (page.Width > page.Height)
                {
                    if (portrait)
                        page.RotateBy(rotate);
                }
                else
                {
                    if (landscape)
                        page.RotateBy(rotate);
                }
            }

            return true;
        }
    }
}
