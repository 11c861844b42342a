/*
 * Implements the Print script command, which sends the active document to a printer. The same
 * parameter handling, in the protected ProcessParams, also serves the print-to-file command.
 * CreateHelpObj describes nine optional parameters for the help system, and Run hands over to
 * ProcessParams with file output turned off. ProcessParams starts from the default printer's setup
 * and applies its own defaults. It then branches on the parameter count: none, a printer name
 * only, or all nine values in a fixed order. Any other count, an unknown page size or scale type,
 * or text that fails to parse throws before PDFPrintJob.Print is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Drawing;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.Util;
using Mirilix.Utilities;
using Mirilix.Windows.PDF.PDFPrinting;

namespace Mirilix.Script.Commands
{
    class SCmdPrint : ASCmd
    {
        new public const String NAME = "Print";
        new public const String NAME_LOWER = "print";
        new public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        public override ScriptCmdTypeEnum CmdType
        {
            get
            {
                return CMD_TYPE;
            }
        }

        /// <summary>
        /// Values are matched only by position, so the order of the parameters listed here must
        /// match the indexes ProcessParams reads in its nine-parameter case.
        /// </summary>
        internal static HelpSCmd CreateHelpObj()
        {
            HelpSCmd aHelpSCmd = new HelpSCmd(NAME, CMD_TYPE, @"Prints the active document to a physical printer. There are only 3 syntaxes 
available for this function, see examples below. If advanced printing options 
are required, all 9 parameters must be specified.");
            aHelpSCmd.AddParam("pPrinter", SCmdParamType.String, true, "Default Printer", "Name of Printer");
            aHelpSCmd.AddParam("pPageSize", SCmdParamType.String, true, "Default Page Size", "Page size as it appears on Printer");
            aHelpSCmd.AddParam("pLandscape", SCmdParamType.Bool, true, "false", "Whether to print landscape(true) or portrait(false)");
            aHelpSCmd.AddParam("pPageRange", SCmdParamType.String, true, "List or range of pages to be printed, -1 will print all pages, exp: 1,2,10-20");
            aHelpSCmd.AddParam("pAutoRotateAndCenter", SCmdParamType.NumberInt, true, "1", @"Automatically rotated and center page content on paper.

  -1 : Autorotate and center -90
   0 : No autorotate and center
   1 : Autorotate and center 90

");
            // The help lists scale types 0 to 3, while ProcessParams also maps 4, 5 and 6 to
            // TileAll, TileLargeOnly and SizeForARCHD.
            aHelpSCmd.AddParam("pScaleType", SCmdParamType.NumberInt, true, "1", @"Specifies how to scale when printing according to the following:

  0 = None
  1 = Fit to Paper
  2 = Shrink large Images
  3 = Custom

");
            aHelpSCmd.AddParam("pCustomScale", SCmdParamType.NumberFloat, true, "1", "If scale type is set to custom, this is the custom scale value (e.g. 0.5 would be 50%)");
            aHelpSCmd.AddParam("pDim", SCmdParamType.Bool, true, "false", "Specifies whether to dim the content when printing");
            aHelpSCmd.AddParam("pCopies", SCmdParamType.NumberInt, true, "1", "Number of copies to print");
            aHelpSCmd.AddGroup(1, 8);
            aHelpSCmd.AddExample(SCmdExampleType.Script, "Print()");
            aHelpSCmd.AddExample(SCmdExampleType.Script, "Print(“HP Laserjet”)");
            aHelpSCmd.AddExample(SCmdExampleType.Script, "Print(“HP Laserjet”, “letter”, false, “1-3”, true, 1, 1, false, 1)");
            return aHelpSCmd;
        }

        public SCmdPrint(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            // Print always targets a printer, so file output is off and no file name is passed.
            ProcessParams(false, null);

            return true;
        }

        /// <summary>
        /// Protected so SCmdPrintToFile can reuse the whole parameter handling;
        /// pPrintToFileFileName is read only when pPrintToFile is true.
        /// </summary>
        protected void ProcessParams(bool pPrintToFile, String pPrintToFileFileName)
        {
            ReportRun();

            DradeZa.Document aDoc = m_oScriptEngine.ActiveDocument;

            // Load default print preferences from the printer properties
            PDFPrintSetup aPDFPrintSetup = PDFPrintSetup.FromDefaultPrinter();

            // Set some common settings suitable
            aPDFPrintSetup.JobName = Path.GetFileName(aDoc.FileName);
            // These defaults are what the one-parameter call and the file branch of the empty call
            // print with; the nine-parameter case overwrites rotation, centering, scaling and
            // range with the caller's values.
            aPDFPrintSetup.AutoRotate = PDFPrintSetup.AutoRotationEnum.Rotate90Degrees;
            aPDFPrintSetup.Center = true;
            aPDFPrintSetup.PageScaling.PageScale = PageScalingEnum.ShrinkToFit;
            aPDFPrintSetup.PrintRange = PrintRange.AllPages;
            aPDFPrintSetup.AllowFilteredAnnotationDim = false;

            if (pPrintToFile)
            {
                aPDFPrintSetup.PrintToFile = pPrintToFile;
                aPDFPrintSetup.PrintToFileJobName = pPrintToFileFileName;
            }

            // Page indexes added to Pages are zero-based, so a 3-page document yields 0, 1 and 2.
            int nPageCount = aDoc.DocCatalog.Pages.Count;
            int nIndex;

            switch (m_oParameters.Count)
            {
                case 0:
                    // Just Print with Default Parameters
                    if (pPrintToFile)
                    {
                        for (nIndex = 0; nIndex < nPageCount; nIndex++)
                        {
                            aPDFPrintSetup.Pages.Add(nIndex);
                        }

                        PDFPrintJob.Print(aPDFPrintSetup, null, aDoc);
                    }
                    else
                    {
                        // Without file output the empty call does not use the setup prepared
                        // above; it passes only the document to a different Print overload.
                        PDFPrintJob.Print((IMainThreadInvoker)null, aDoc, null);
                    }
                    break;
                case 1:
                    // Check if we have a printer name
                    if (m_oParameters[0].ToLower() != "default printer")
                    {
                        // The comparison uses ToLower, so "Default Printer" in any letter case
                        // keeps the printer from the default setup.
                        aPDFPrintSetup.PrinterName = m_oParameters[0];
                    }
                    // The one-parameter form has no range parameter, so every page is queued.
                    for (nIndex = 0; nIndex < nPageCount; nIndex++)
                    {
                        aPDFPrintSetup.Pages.Add(nIndex);
                    }

                    PDFPrintJob.Print(aPDFPrintSetup, null, aDoc);
                    break;
                // All nine values are positional: printer, page size, landscape, range, rotation,
                // scale type, custom scale, dim and copies.
                case 9:
                    // Check if we have a printer name
                    if (m_oParameters[0].ToLower() != "default printer")
                    {
                        aPDFPrintSetup.PrinterName = m_oParameters[0];
                    }

                    // Check if we have a page size
                    aPDFPrintSetup.AutoPaperSize = false;
                    // AutoPaperSize is turned off in every nine-parameter call, including when the
                    // default page size is kept.
                    if (m_oParameters[1].ToLower() != "default page size")
                    {
                        string sPageSize = m_oParameters[1];
                        bool bFoundPageSize = false;
                        foreach (PageSize aPageSizeTemp in aPDFPrintSetup.AvailablePageSizes)
                        {
                            // Matching ignores case under the current culture and the first
                            // matching name wins; with no match the command throws before
                            // printing.
                            if (sPageSize.Equals(aPageSizeTemp.Name, StringComparison.CurrentCultureIgnoreCase))
                            {
                                bFoundPageSize = true;
                                aPDFPrintSetup.PageSize = aPageSizeTemp;

                                break;
                            }
                        }

                        if (!bFoundPageSize)
                        {
                            throw new Exception("Page size not found");
                        }
                    }

                    // Boolean.Parse accepts "true" or "false" in any letter case; other text
                    // throws a FormatException.
                    aPDFPrintSetup.Landscape = Boolean.Parse(m_oParameters[2]);

                    // Page Range
                    int nStartPage;
                    // An empty range prints every page; any other text, including the -1 the help
                    // mentions, is handed to ParsePageRange to fill Pages.
                    if (String.IsNullOrEmpty(m_oParameters[3]))
                    {
                        aPDFPrintSetup.PrintRange = PrintRange.AllPages;
                        for (nStartPage = 0; nStartPage < nPageCount; nStartPage++)
                        {
                            aPDFPrintSetup.Pages.Add(nStartPage);
                        }
                    }
                    else
                    {
                        aPDFPrintSetup.PrintRange = PrintRange.PageNumbers;
                        ParsePageRange(aDoc, m_oParameters[3], aPDFPrintSetup.Pages);
                    }

                    // The integer is cast straight to the enum, and centering follows rotation:
                    // every value other than None turns centering on.
                    aPDFPrintSetup.AutoRotate = (PDFPrintSetup.AutoRotationEnum)Int32.Parse(m_oParameters[4]);
                    if (aPDFPrintSetup.AutoRotate == PDFPrintSetup.AutoRotationEnum.None)
                    {
                        aPDFPrintSetup.Center = false;
                    }
                    else
                    {
                        aPDFPrintSetup.Center = true;
                    }

                    // Scaling Properties
                    switch (Int32.Parse(m_oParameters[5]))
                    {
                        case 0:
                            aPDFPrintSetup.PageScaling.PageScale = PageScalingEnum.ActualSize;
                            break;
                        case 1:
                            aPDFPrintSetup.PageScaling.PageScale = PageScalingEnum.FitPage;
                            break;
                        case 2:
                            aPDFPrintSetup.PageScaling.PageScale = PageScalingEnum.ShrinkToFit;
                            break;
                        case 3:
                            aPDFPrintSetup.PageScaling.PageScale = PageScalingEnum.Custom;
                            // The custom scale is parsed only for type 3, with PDFUtil.NFI as the
                            // number format; for other types the seventh parameter is never read,
                            // so any text there is accepted.
                            aPDFPrintSetup.CustomScale = Single.Parse(m_oParameters[6], PDFUtil.NFI);
                            break;
                        case 4:
                            aPDFPrintSetup.PageScaling.PageScale = PageScalingEnum.TileAll;
                            break;
                        case 5:
                            aPDFPrintSetup.PageScaling.PageScale = PageScalingEnum.TileLargeOnly;
                            break;
                        case 6:
                            aPDFPrintSetup.PageScaling.PageScale = PageScalingEnum.SizeForARCHD;
                            break;
                        // Scale types outside 0 to 6 stop the command before printing.
                        default:
                            throw new Exception("Invalid Print Scale Type");
                    }

                    aPDFPrintSetup.DimPageContent = Boolean.Parse(m_oParameters[7]);
                    // short.Parse throws an OverflowException above 32767 and a FormatException
                    // for non-numeric text.
                    aPDFPrintSetup.NumberOfCopies = short.Parse(m_oParameters[8]);

                    // Print the document according to the settings
                    PDFPrintJob.Print(aPDFPrintSetup, null, aDoc);
                    break;
                // Counts other than 0, 1 or 9, such as 2 to 8, are rejected rather than filled
                // with defaults.
                default:
                    throw new Exception("Invalid Print Parameters");
            }
        }
    }
}
