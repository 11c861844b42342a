/*
 * Recolors the content of selected pages of the active document, either spreading colors between
 * two endpoint colors or flattening them to a single color. Run decodes both colors and the
 * optional scale, image and page-range settings. For each page it asks the page for a
 * color-process object, assigns a new color to every collected color item, optionally sets image
 * handling, and then applies everything with RunProcess. A page for which no process object is
 * returned is left unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.PDFGraphics.ColorSpace;
using DradeZa.PDFGraphics.Cleanse;
using System.Drawing;
using Mirilix.Core.Utilities;
using System.Threading;
namespace Mirilix.Script.Commands
{
    internal class SCmdColorProcess : ASCmd
    {
        public const string NAME = "ColorProcess";
        public const string NAME_LOWER = "colorprocess";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        public override ScriptCmdTypeEnum CmdType => SCmdColorProcess.CMD_TYPE;

        /// <summary>
        /// Build Detailed Help for this command
        /// </summary>
        internal static HelpSCmd BuildHelp()
        {
            HelpSCmd help = new HelpSCmd(SCmdColorProcess.NAME, SCmdColorProcess.CMD_TYPE, "Converts page content colors to a color or gray scale.");
            help.AddParam("pStartColor", SCmdParamType.Color, false, "red", "Start color to convert source colors to, usually darker color");
            help.AddParam("pEndColor", SCmdParamType.Color, false, "white", "End color to convert source colors to, usually lighter color");
            help.AddParam("pScale", SCmdParamType.Bool, true, "true", "Indicates that colors should be scaled from start to end");
            help.AddParam("pProcessImages", SCmdParamType.Bool, true, "true", "Images should be converted to new colors");
            help.AddParam("pPageRange", SCmdParamType.String, true, "-1", "List or range of pages to be processed, -1 will process all pages, exp: 1,2,10-20");
            help.AddExample(SCmdExampleType.Script, "ColorProcess(“black”, “white”) % Convert to grayscale");
            help.AddExample(SCmdExampleType.Script, "ColorProcess(“Red”, “white”, true, true, “10-20”)");
            return help;
        }

        public SCmdColorProcess(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
          : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            this.ReportRun();
            // Two to five parameters are accepted. Anything else throws before any page is
            // changed.
            if (this.m_oParameters.Count < 2 || this.m_oParameters.Count > 5)
                throw new Exception("Invalid Color Process Parameters");
            // Both colors go through ScriptUtilities.DecodeColor, so any form it accepts can be
            // used, as in "black" and "white" in the help.
            BBColor _pStartColor = ScriptUtilities.DecodeColor(this.m_oParameters[0]).ToBBColor();
            BBColor _pEndColor = ScriptUtilities.DecodeColor(this.m_oParameters[1]).ToBBColor();
            bool scale = true;
            // A scale flag that does not parse keeps the true default.
            if (this.m_oParameters.Count >= 3 && !bool.TryParse(this.m_oParameters[2], out scale))
                scale = true;
            bool processImages = true;
            if (this.m_oParameters.Count >= 4)
                bool.TryParse(this.m_oParameters[3], out processImages);
            Document activeDocument = this.m_oScriptEngine.ActiveDocument;
            List<int> pageRange = new List<int>();
            // Without a fifth parameter every page is processed. With one, the page list comes
            // from ParsePageRange.
            if (this.m_oParameters.Count >= 5)
                this.ParsePageRange(activeDocument, this.m_oParameters[4], pageRange);
            else
                this.AllPages(activeDocument, pageRange);
            foreach (int _pPageIndex in pageRange)
            {
                // A new CancellationToken is never cancelled, so the processing of each page
                // cannot be interrupted from here.
                PDFCleanseColorProcess _oColorProcess = activeDocument.DocCatalog.Pages[_pPageIndex].ProcessColorBegin(-1, new CancellationToken());
                if (_oColorProcess != null)
                {
                    // In scaling mode each color item and, optionally, the images are mapped along
                    // the start-to-end interpolation.
                    if (scale)
                    {
                        ColorInterpolation _pInterpolation = new ColorInterpolation(_pStartColor, _pEndColor);
                        foreach (CleanseColorItem colorItem in _oColorProcess.ColorDictionary.Values)
                            colorItem.SetColorScale(_pInterpolation);
                        if (processImages)
                            _oColorProcess.SetColorScaleImage(_pInterpolation, false);
                    }
                    else
                    {
                        // In single-color mode each color item gets the start color's ARGB value.
                        // Images still use an interpolation, but from the start color to white,
                        // with the flag set to true.
                        ColorInterpolation _pInterpolation = new ColorInterpolation(_pStartColor, BBColor.White);
                        int _pGray = _pStartColor.ToArgb();
                        foreach (CleanseColorItem colorItem in _oColorProcess.ColorDictionary.Values)
                            colorItem.SetNewColorWhiteCheck(_pGray);
                        if (processImages)
                            _oColorProcess.SetColorScaleImage(_pInterpolation, true);
                    }
                    // The new color assignments take effect only when RunProcess is called.
                    // Without it the page stays unchanged.
                    _oColorProcess.RunProcess();
                }
            }
            return true;
        }
    }
}
