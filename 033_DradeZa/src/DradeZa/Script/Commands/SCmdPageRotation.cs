using System;
using System.Collections.Generic;
using DradeZa.Util;

namespace DradeZa.Script.Commands
{
    internal class SCmdPageRotation : ASCmd
    {
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        public const String NAME = "PageRotate";
        public const String NAME_LOWER = "pagerotate";

        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.All; } }

        #region Help
#if !WEBOE
        static internal HelpSCmd GetHelp()
        {
            HelpSCmd hSCmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Rotates the active document pages by 90 degree increments.");
            hSCmd.AddParam("pRotations", SCmdParamType.NumberInt, false, "90", "Degrees to rotate pages by, must be multiple of 90");
            hSCmd.AddParam("pPortrait", SCmdParamType.Bool, true, "Include portrait pages, default is true");
            hSCmd.AddParam("pLandscape", SCmdParamType.Bool, true, "Include landscape pages, default is true");
            hSCmd.AddParam("pPageRange", SCmdParamType.String, true, "-1", "List or range of pages to be Rotated, -1 will rotate all pages, exp: 1,2,10-20");
            hSCmd.AddExample(SCmdExampleType.Script, "PageRotate(90)");
            hSCmd.AddExample(SCmdExampleType.Script, "PageRotate(-90, false, true, “10-20”)");

            return hSCmd;
        }
#endif
        #endregion

        #region Construction
        public SCmdPageRotation(ScriptEngine pScriptEngine, String pCmd, List<String> pParms) : 
            base(pScriptEngine, pCmd, pParms) { }
        #endregion

        #region ASCmd
        public override Boolean Run()
        {
            ReportRun();

            if (m_oParameters.Count == 0 || m_oParameters.Count > 4)
                throw new Exception("Invalid Page Rotate Parameters");

            Int32 nAngle = 90;

            if (m_oParameters.Count >= 1 && !Int32.TryParse(m_oParameters[0], out nAngle))
                throw new Exception("Invalid Page Rotate Angle");

            if (nAngle % 90 != 0)
                throw new Exception("Invalid Page Rotate Angle");

            Boolean bPortrait = true;

            if (m_oParameters.Count >= 2 && !Boolean.TryParse(m_oParameters[1], out bPortrait))
                throw new Exception("Invalid Page Rotate Parameters");

            Boolean bLandscape = true;

            if (m_oParameters.Count >= 3 && !Boolean.TryParse(m_oParameters[2], out bLandscape))
                throw new Exception("Invalid Page Rotate Parameters");

            Document doc = m_oScriptEngine.ActiveDocument;
            List<Int32> pageIndexs = new List<Int32>();

            if (m_oParameters.Count >= 4)
                ParsePageRange(doc, m_oParameters[3], pageIndexs);
            else
                AllPages(doc, pageIndexs);

            foreach (Int32 iPageIndex in pageIndexs)
            {
                Page page = doc.DocCatalog.Pages[iPageIndex];
                if (page.Width > page.Height)
                {
                    if (bLandscape)
                        page.RotateBy(nAngle);
                }
                else
                {
                    if (bPortrait)
                        page.RotateBy(nAngle);
                }
            }
            
            return true;
        }
        #endregion
    }
    #region SCmdPageRotateGet
    /// <summary>
    /// A Script Command to return the page rotation of the specified page
    /// </summary>
    public class SCmdPageRotateGet : ASCmd
    {
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
        public const String NAME = "PageRotateGet";
        public const String NAME_LOWER = "pagerotateget";

        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.Normal; } }

        #region Help
#if !WEBOE
        static internal HelpSCmd GetHelp()
        {
            HelpSCmd hSCmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal,
                "Returns the page rotation of the active document correspending to the " +
                "index passed in as an integer in degrees.", SCmdReturnType.NumberInt);

            hSCmd.AddParam("pIndex", SCmdParamType.NumberInt, "Page index to get the page rotation from");
            hSCmd.AddExample(SCmdExampleType.Script, "PageRotateGet(1)");

            return hSCmd;
        }
#endif
        #endregion

        #region Construction
        public SCmdPageRotateGet(ScriptEngine pScriptEngine, String pCmd, List<String> pParms) : 
            base(pScriptEngine, pCmd, pParms) { }
        #endregion

        #region ASCmd
        /// <summary>
        /// Get the rotation of the page at the specified index.
        /// </summary>
        /// <param name="pReturnValues">List parameter that will be populated with the output value</param>
        /// <returns>True if the command was successfully run</returns>
        public override Boolean Run(out List<String> pReturnValues)
        {
            ReportRun();
            pReturnValues = new List<String>();

            // PageRotateGet(<Index>)
            if (m_oParameters.Count != 1)
                throw new Exception("Invalid PageRotateGet Parameters");

            Int32 nIndex = 0;

            if (Int32.TryParse(m_oParameters[0], out nIndex))
                nIndex--;
            else
                nIndex = -1;

            Document oDoc = m_oScriptEngine.ActiveDocument;
            if (nIndex < 0 || nIndex >= oDoc.DocCatalog.Pages.Count)
                throw new Exception("Invalid PageRotateGet PageIndex");

            Page page = oDoc.DocCatalog.Pages[nIndex];

            pReturnValues.Add(page.Rotate.ToString());
            return true;
        }
        #endregion
    }
    #endregion
}
