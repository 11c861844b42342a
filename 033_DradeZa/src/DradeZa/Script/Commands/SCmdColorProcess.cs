/*
 * Recolors page content in the active document. Colors are either mapped onto a gradient between
 * two colors or replaced by a single color, and images can be recolored too. Run decodes the
 * parameters and builds the list of page indices. For each page it opens a PDFCleanseColorProcess,
 * configures every collected color item (and the images if requested), then calls RunProcess.
 * Pages for which ProcessColorBegin returns null are skipped.
 */
using System;
using System.Collections.Generic;
using Mirilix.LocalServer;
using Mirilix.Utilities;
using Mirilix.Properties;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFGraphics.ColorSpace;
using System.Drawing;

namespace DradeZa.Script.Commands
{
    class SCmdColorProcess : ASCmd
    {
        public const string NAME = "ColorProcess";
        public const string NAME_LOWER = "colorprocess";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.All; } }

        static internal HelpSCmd GetCommand()
        {
            HelpSCmd l_oHelpCmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Converts page content colors to a color or gray scale.");
            l_oHelpCmd.AddParam("pStartColor", SCmdParamType.Color, false, "red", "Start color to convert source colors to, usually darker color");
            l_oHelpCmd.AddParam("pEndColor", SCmdParamType.Color, false, "white", "End color to convert source colors to, usually lighter color");
            l_oHelpCmd.AddParam("pScale", SCmdParamType.Bool, true, "true", "Indicates that colors should be scaled from start to end");
            l_oHelpCmd.AddParam("pProcessImages", SCmdParamType.Bool, true, "true", "Images should be converted to new colors");
            l_oHelpCmd.AddParam("pPageRange", SCmdParamType.String, true, "-1", "List or range of pages to be processed, -1 will process all pages, exp: 1,2,10-20");

            l_oHelpCmd.AddExample(SCmdExampleType.Script, "ColorProcess(“black”, “white”) % Convert to grayscale");
            l_oHelpCmd.AddExample(SCmdExampleType.Script, "ColorProcess(“Red”, “white”, true, true, “10-20”)");
            return l_oHelpCmd;
        }

        public SCmdColorProcess(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            ReportRun();

            // Two to five positional parameters: start color, end color, then the optional scale
            // flag, image flag and page range in that order. A page range can therefore only be
            // given after both flags.
            if (m_oParameters.Count < 2 || m_oParameters.Count > 5)
                throw new Exception("Invalid Color Process Parameters");

            Color l_oStart = ScriptUtilities.DecodeColor(m_oParameters[0]);
            Color l_oEnd = ScriptUtilities.DecodeColor(m_oParameters[1]);

            bool l_bScale = true;
            // An unreadable value keeps the default true.
            if (m_oParameters.Count >= 3 && !bool.TryParse(m_oParameters[2], out l_bScale))
                l_bScale = true;

            bool l_bProcessImagesWhenScaled = true;
            // An unparsable value turns image processing off.
            if (m_oParameters.Count >= 4)
                bool.TryParse(m_oParameters[3], out l_bProcessImagesWhenScaled);

            Document l_oDoc = m_oScriptEngine.ActiveDocument;

            // Indices point into DocCatalog.Pages; they come from the range text when a fifth
            // parameter is present and from AllPages otherwise.
            List<int> l_oPageIndices = new List<int>();
            if (m_oParameters.Count >= 5)
                ParsePageRange(l_oDoc, m_oParameters[4], l_oPageIndices);
            else
                AllPages(l_oDoc, l_oPageIndices);

            foreach (int l_nPageIndex in l_oPageIndices)
            {
                Page l_oPage = l_oDoc.DocCatalog.Pages[l_nPageIndex];
                PDFCleanseColorProcess l_oColorProc = l_oPage.ProcessColorBegin(-1);
                if (l_oColorProc != null)
                {
                    // Scaled mode: one interpolation from start to end is shared by every color
                    // item and by the page's images.
                    if (l_bScale)
                    {
                        ColorInterpolation l_oInterp = new ColorInterpolation(l_oStart, l_oEnd);
                        foreach (CleanseColorItem l_oColorItem in l_oColorProc.ColorDictionary.Values)
                        {
                            l_oColorItem.SetColorScale(l_oInterp);
                        }

                        if (l_bProcessImagesWhenScaled)
                        {
                            l_oColorProc.SetColorScaleImage(l_oInterp, false);
                        }
                    }
                    else
                    {
                        // Unscaled mode: item colors are all set to the start color through
                        // SetNewColorWhiteCheck. Images still get a gradient, from the start color
                        // to white, so the end color parameter is not used in this branch.
                        ColorInterpolation l_oInterpImage =
                            new ColorInterpolation(l_oStart, Color.White);

                        int l_nNewColor = l_oStart.ToArgb();
                        foreach (CleanseColorItem l_oColorItem in l_oColorProc.ColorDictionary.Values)
                        {
                            l_oColorItem.SetNewColorWhiteCheck(l_nNewColor);
                        }

                        if (l_bProcessImagesWhenScaled)
                        {
                            l_oColorProc.SetColorScaleImage(l_oInterpImage, true);
                        }
                    }

                    // Called once per page, after all items and images of that page are
                    // configured.
                    l_oColorProc.RunProcess();
                }
            }
            return true;
        }
    }
}
