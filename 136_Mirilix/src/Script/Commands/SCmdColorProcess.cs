/*
 * Script command that recolors page content on the chosen pages of the active document. Run
 * decodes a start color and an end color, reads the scale and image flags, and builds the page
 * list from a range string or from all pages. For each page it starts a color process, sets a new
 * color on every collected color item and optionally on images, and runs the process. With
 * scaling, colors map onto the start-to-end range. Without it, items go through a white check
 * against the start color, while images use a start-to-white range.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities;
using Mirilix.Core.Graphics;
using Mirilix.Windows;
using DradeZa;
using DradeZa.Util;
using DradeZa.Annotations;
using DradeZa.Columns;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.Cleanse;


namespace Mirilix.Script.Commands
{
    internal class SCmdColorProcess : ASCmd
    {
        #region Fields

        public const string NAME = "ColorProcess";
        public const string NAME_LOWER = "colorprocess";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

        #endregion Fields

        #region Overrides
        
        public override ScriptCmdTypeEnum CmdType
        {
            get
            {
                return ScriptCmdTypeEnum.All;
            }
        }

        #endregion Overrides

        #region Internal Functions

        internal static HelpSCmd GetHelp()
        {
            HelpSCmd oHelpCmd = new HelpSCmd(
                SCmdColorProcess.NAME,
                ScriptCmdTypeEnum.All,
                "Converts page content colors to a color or gray scale.");

            oHelpCmd.AddParam("pStartColor", SCmdParamType.Color, false, "red",
                "Start color to convert source colors to, usually darker color");
            oHelpCmd.AddParam("pEndColor", SCmdParamType.Color, false, "white",
                "End color to convert source colors to, usually lighter color");
            oHelpCmd.AddParam("pScale", SCmdParamType.Bool, true, "true",
                "Indicates that colors should be scaled from start to end");
            oHelpCmd.AddParam("pProcessImages", SCmdParamType.Bool, true, "true",
                "Images should be converted to new colors");
            oHelpCmd.AddParam("pPageRange", SCmdParamType.String, true, "-1",
                "List or range of pages to be processed, -1 will process all pages, exp: 1,2,10-20");

            oHelpCmd.AddExample(SCmdExampleType.Script, "ColorProcess(“black”, “white”) % Convert to grayscale");
            oHelpCmd.AddExample(SCmdExampleType.Script, "ColorProcess(“Red”, “white”, true, true, “10-20”)");

            return oHelpCmd;
        }

        #endregion Internal Functions

        #region Constructor

        public SCmdColorProcess(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        { }

        #endregion Constructor

        #region Overrides

        public override bool Run()
        {
            ReportRun();

            //Parse parameters - pStartColor, pEndColor, pScale, pProcessImages, pPageRange
            if (m_oParameters.Count < 2 || m_oParameters.Count > 5)
            {
                throw new Exception("Invalid Color Process Parameters");
            }
            
            BBColor oStartColor = ScriptUtilities.DecodeColor(m_oParameters[0]).ToBBColor();
            BBColor oEndColor = ScriptUtilities.DecodeColor(m_oParameters[1]).ToBBColor();
            bool blScale = true;

            if (m_oParameters.Count >= 3)
            {
                // A value that does not parse keeps the true default.
                if (!bool.TryParse(m_oParameters[2], out blScale))
                {
                    blScale = true;
                }
            }

            bool blProcessImages = true;

            if (m_oParameters.Count >= 4)
            {
                // Unlike pScale, a value here that does not parse turns images off, because
                // TryParse sets the flag to false on failure. For example, "yes" keeps scaling on
                // but skips images.
                bool.TryParse(m_oParameters[3], out blProcessImages);
            }

            Document oDoc = m_oScriptEngine.ActiveDocument;
            List<int> lstPage = new List<int>();

            // The range string goes through ParsePageRange; with no fifth argument, AllPages fills
            // the list. Either way the list holds indexes used directly on the page collection.
            if (m_oParameters.Count >= 5)
            {
                ParsePageRange(oDoc, m_oParameters[4], lstPage);
            }
            else
            {
                AllPages(oDoc, lstPage);
            }

            Page oPage;
            PDFCleanseColorProcess oProcess;
            ColorInterpolation oInterp;
            ColorInterpolation oInterp2;
            int iBlackArgb;

            foreach (int iPage in lstPage)
            {
                oPage = oDoc.DocCatalog.Pages[iPage];

                // A null process means the page is skipped, and RunProcess is never reached for
                // it.
                oProcess = oPage.ProcessColorBegin(-1);
                if (oProcess != null)
                {
                    if (blScale)
                    {
                        // One start-to-end interpolation drives both the color items and, when
                        // images are on, the images, with false passed as the image flag.
                        oInterp = new ColorInterpolation(oStartColor, oEndColor);

                        foreach (CleanseColorItem oItem in oProcess.ColorDictionary.Values)
                        {
                            oItem.SetColorScale(oInterp);
                        }

                        if (blProcessImages)
                        {
                            oProcess.SetColorScaleImage(oInterp, false);
                        }
                    }
                    else
                    {
                        // Without scaling, each item gets SetNewColorWhiteCheck with the start
                        // color's ARGB value. Images get a start-to-white interpolation with true
                        // as the flag, so the end color plays no part in this branch.
                        oInterp2 = new ColorInterpolation(oStartColor, BBColor.White);
                        iBlackArgb = oStartColor.ToArgb();

                        foreach (CleanseColorItem oItem in oProcess.ColorDictionary.Values)
                        {
                            oItem.SetNewColorWhiteCheck(iBlackArgb);
                        }

                        if (blProcessImages)
                        {
                            oProcess.SetColorScaleImage(oInterp2, true);
                        }
                    }

                    // RunProcess runs once per page, after every color setting for that page is in
                    // place.
                    oProcess.RunProcess();
                }
            }
            
            return true;
        }

        #endregion Overrides
    }
}
