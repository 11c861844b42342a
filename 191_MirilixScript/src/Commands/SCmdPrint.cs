using Mirilix.Core.Application.Rendering.PDFPrinting;
using Mirilix.Core.Utilities;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Mirilix.Script.Commands
{
    /// <summary>
    /// Prints the current active document to a print using the specified parameters.
    /// </summary>
    internal class SCmdPrint : ASCmd
    {
        /// <summary>
        /// Common value for command name property, as well as used in class names and script command registration.
        /// </summary>
        public const String NAME = "Print";

        /// <summary>
        /// Common value for command name property lower cased, as well as used in class names and script command registration.
        /// </summary>
        public const String NAME_LOWER = "print";

        /// <summary>
        /// Common value for command type used in class names and script command registration .
        /// </summary>                                   
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

        /// <summary>
        /// Override for the command type of this command, use const in this class for non overriden implementation.
        /// </summary>
        public override ScriptCmdTypeEnum CmdType { get { return ScriptCmdTypeEnum.All; } }

        /// <summary>
        /// Gets the help for this command
        /// </summary>
        /// <returns></returns>
        internal static HelpSCmd BuildHelp()
        {
            var ret = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Prints the active document to a physical printer. There are only 3 syntaxes \r\navailable for this function, see examples below. If advanced printing options \r\nare required, all 9 parameters must be specified.");
            ret.AddParam("pPrinter", SCmdParamType.String, true, "Default Printer", "Name of Printer");
            ret.AddParam("pPageSize", SCmdParamType.String, true, "Default Page Size", "Page size as it appears on Printer");
            ret.AddParam("pLandscape", SCmdParamType.Bool, true, "false", "Whether to print landscape(true) or portrait(false)");
            ret.AddParam("pPageRange", SCmdParamType.String, true, "List or range of pages to be printed, -1 will print all pages, exp: 1,2,10-20");
            ret.AddParam("pAutoRotateAndCenter", SCmdParamType.NumberInt, true, "1", "Automatically rotated and center page content on paper.\r\n\r\n  -1 : Autorotate and center -90\r\n   0 : No autorotate and center\r\n   1 : Autorotate and center 90\r\n\r\n");
            ret.AddParam("pScaleType", SCmdParamType.NumberInt, true, "1", "Specifies how to scale when printing according to the following:\r\n\r\n  0 = None\r\n  1 = Fit to Paper\r\n  2 = Shrink large Images\r\n  3 = Custom\r\n\r\n");
            ret.AddParam("pCustomScale", SCmdParamType.NumberFloat, true, "1", "If scale type is set to custom, this is the custom scale value (e.g. 0.5 would be 50%)");
            ret.AddParam("pDim", SCmdParamType.Bool, true, "false", "Specifies whether to dim the content when printing");
            ret.AddParam("pCopies", SCmdParamType.NumberInt, true, "1", "Number of copies to print");

            ret.AddGroup(1, 8);

            ret.AddExample(SCmdExampleType.Script, "Print()");
            ret.AddExample(SCmdExampleType.Script, "Print(“HP Laserjet”)");
            ret.AddExample(SCmdExampleType.Script, "Print(“HP Laserjet”, “letter”, false, “1-3”, true, 1, 1, false, 1)");

            return ret;
        }

        /// <summary>
        /// Constructor for Script Command which includes the command, all parameters, as well as a reference to the Script Engine which is creating this command.
        /// </summary>
        /// <param name="pScriptEngine">The Script Engine which is creating this Script Command</param>
        /// <param name="pCmd">The actual script command string</param>
        /// <param name="pParms">The list of parameters for this script command</param>
        public SCmdPrint(ScriptEngine pScriptEngine, String pCmd, List<String> pParms) : base(pScriptEngine, pCmd, pParms) { }

        /// <summary>
        /// Runs the script command
        /// </summary>
        /// <returns>True if the script command ran successfully, False otherwise.</returns>
        public override bool Run()
        {
            ProcessParams(false, null);

            return true;
        }

        /// <summary>
        /// Takes parameters either from derived classes or passed values to set up the pdf printing options.
        /// </summary>
        /// <param name="pPrintToFile"></param>
        /// <param name="pPrintToFileFileName"></param>
        protected void ProcessParams(bool pPrintToFile, string pPrintToFileFileName)
        {
            ReportRun();

            var doc = m_oScriptEngine.ActiveDocument;

            // The dim information is read from the script engine before the print setup is built
            // and is passed to every print call below.
            var annotSaveData = m_oScriptEngine.GetActiveContextDimInfo();

            // get default PDFPrintSetup
            PDFPrintSetup pdfPrintSetup = PDFPrintSetup.FromDefaultPrinter();

            // default values from settings, assuming there are no dropped markups
            pdfPrintSetup.JobName = System.IO.Path.GetFileName(doc.FileName);
            pdfPrintSetup.AutoRotate = PDFPrintSetup.AutoRotationEnum.AutoRotate90;
            pdfPrintSetup.Center = true;
            pdfPrintSetup.PageScaling.PageScale = PageScalingEnum.ShrinkLargeImages;

            // the default to print the entire document.  Can override this below.
            pdfPrintSetup.PrintRange = PageRangeFlags.All;

            // Clicking print in the UI shows a prompt if any type of annotation exists, then puts up its own dim dialog
            // Block the prompt and set the dim of annotations to false
            pdfPrintSetup.AllowFilteredAnnotationDim = false;

            // PrintToFile removes its file name before calling here, so the parameter counts below
            // are the same for both commands.
            if (pPrintToFile)
            {
                pdfPrintSetup.PrintToFile = pPrintToFile;
                pdfPrintSetup.PrintToFileJobName = pPrintToFileFileName;
            }

            var iPageCount = doc.DocCatalog.Pages.Count;

            // process each parameter against the settings
            switch (m_oParameters.Count)
            {
                // With no parameters a plain print passes a null setup, so none of the defaults set
                // above are used; a print to file keeps them.
                case 0:
                    if (pPrintToFile)
                    {
                        AllPages(doc, pdfPrintSetup.Pages);

                        Task.Run(() => { PDFPrintJob.Print(pdfPrintSetup, null, doc, annotSaveData); }).Wait();
                        break;
                    }

                    // Just a straight print use default settings
                    Task.Run(() => { PDFPrintJob.Print(null, doc, null, annotSaveData); }).Wait();
                    break;
                case 1:
                    // The text "default printer" in any case keeps the default printer instead of
                    // naming one.
                    if (m_oParameters[0].ToLower() != "default printer")
                    {
                        pdfPrintSetup.PrinterName = m_oParameters[0];
                    }

                    // One parameter prints every page, listed as 0-based indexes.
                    for (int i = 0; i < iPageCount; i++)
                    {
                        pdfPrintSetup.Pages.Add(i);
                    }

                    Task.Run(() => { PDFPrintJob.Print(pdfPrintSetup, null, doc, annotSaveData); }).Wait();
                    break;
                // Only 0, 1 or 9 parameters are accepted; any other count falls through to the
                // error below.
                case 9:
                    // More specific details
                    // Printer Name
                    if (m_oParameters[0].ToLower() != "default printer")
                    {
                        pdfPrintSetup.PrinterName = m_oParameters[0];
                    }

                    // Paper Size
                    pdfPrintSetup.AutoPaperSize = false;
                    if (m_oParameters[1].ToLower() != "default page size")
                    {
                        var requestedPageSize = m_oParameters[1];
                        var availablePageSizes = pdfPrintSetup.AvailablePageSizes;
                        var found = false;
                        foreach (var pageSize in availablePageSizes)
                        {
                            // The page size must match a size the printer offers, ignoring case;
                            // otherwise the command fails.
                            if (requestedPageSize.Equals(pageSize.Name, StringComparison.CurrentCultureIgnoreCase))
                            {
                                found = true;
                                pdfPrintSetup.PageSize = pageSize;
                                break;
                            }
                        }
                        if (!found)
                        {
                            throw new Exception("Page size not found");
                        }
                    }

                    // Landscape
                    pdfPrintSetup.Landscape = Boolean.Parse(m_oParameters[2]);

                    // Page Range
                    if (String.IsNullOrEmpty(m_oParameters[3]))
                    {
                        pdfPrintSetup.PrintRange = PageRangeFlags.All;
                        for (int i = 0; i < iPageCount; i++)
                        {
                            pdfPrintSetup.Pages.Add(i);
                        }
                    }
                    else
                    {
                        pdfPrintSetup.PrintRange = PageRangeFlags.Custom;
                        ParsePageRange(doc, m_oParameters[3], pdfPrintSetup.Pages);
                    }

                    // Auto-Rotate and Center the page to the paper size
                    pdfPrintSetup.AutoRotate = (PDFPrintSetup.AutoRotationEnum)int.Parse(m_oParameters[4]);
                    pdfPrintSetup.Center = (pdfPrintSetup.AutoRotate != PDFPrintSetup.AutoRotationEnum.None);

                    // Scale the page
                    switch (int.Parse(m_oParameters[5]))
                    {
                        case 0: // None
                            pdfPrintSetup.PageScaling.PageScale = PageScalingEnum.None;
                            break;
                        case 1: // Fit to Paper
                            pdfPrintSetup.PageScaling.PageScale = PageScalingEnum.FitToPaper;
                            break;
                        case 2: // Shrink large Images
                            pdfPrintSetup.PageScaling.PageScale = PageScalingEnum.ShrinkLargeImages;
                            break;
                        case 3: // Custom
                            pdfPrintSetup.PageScaling.PageScale = PageScalingEnum.CustomScalePages;
                            // The custom scale is read only for type 3 and uses PDFUtil.NFI, so
                            // "0.5" means 50% in any culture.
                            pdfPrintSetup.CustomScale = float.Parse(m_oParameters[6], PDFUtil.NFI);
                            break;
                        case 4: // Fit to Width
                            pdfPrintSetup.PageScaling.PageScale = PageScalingEnum.FitToPaper; // the built scaling (089 PageScalingEnum) has no one-side fit: fits the page to the paper
                            break;
                        case 5: // Fit to Height
                            pdfPrintSetup.PageScaling.PageScale = PageScalingEnum.FitToPaper; // the built scaling (089 PageScalingEnum) has no one-side fit: fits the page to the paper
                            break;
                        case 6: // Tile
                            pdfPrintSetup.PageScaling.PageScale = PageScalingEnum.TileAllPages;
                            break;
                        default:
                            throw new Exception("Invalid Print Scale Type");
                    }

                    // Dim Page
                    pdfPrintSetup.DimPageContent = Boolean.Parse(m_oParameters[7]);

                    // Copies
                    pdfPrintSetup.NumberOfCopies = Int16.Parse(m_oParameters[8]);

                    // print document
                    Task.Run(() => { PDFPrintJob.Print(pdfPrintSetup, null, doc, annotSaveData); }).Wait();
                    break;
                default:
                    throw new Exception("Invalid Print Parameters");
            }
        }
    }

    /// <summary>
    /// Prints the current active document to a file using the specified parameters.
    /// </summary>
    internal class SCmdPrintToFile : SCmdPrint
    {
        /// <summary>
        /// Common value for command name property, as well as used in class names and script command registration.
        /// </summary>
        public new const String NAME = "PrintToFile";

        /// <summary>
        /// Common value for command name property lower cased, as well as used in class names and script command registration.
        /// </summary>
        public new const String NAME_LOWER = "printtofile";

        /// <summary>
        /// Gets the help for this command
        /// </summary>
        /// <returns></returns>
        internal static new HelpSCmd BuildHelp()
        {
            var ret = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Prints the active document to a file. There are only 3 syntaxes \r\navailable for this function, see examples below. If advanced printing options \r\nare required, all 10 parameters must be specified.");
            ret.AddParam("pFileName", SCmdParamType.String, false, "File to print output to");
            ret.AddParam("pPrinter", SCmdParamType.String, true, "Default Printer", "Name of Printer");
            ret.AddParam("pPageSize", SCmdParamType.String, true, "Default Page Size", "Page size as it appears on Printer");
            ret.AddParam("pLandscape", SCmdParamType.Bool, true, "false", "Whether to print landscape(true) or portrait(false)");
            ret.AddParam("pPageRange", SCmdParamType.String, true, "List or range of pages to be printed, -1 will print all pages, exp: 1,2,10-20");
            ret.AddParam("pAutoRotateAndCenter", SCmdParamType.NumberInt, true, "1", "Automatically rotated and center page content on paper.\r\n\r\n  -1 : Autorotate and center -90\r\n   0 : No autorotate and center\r\n   1 : Autorotate and center 90\r\n\r\n");
            ret.AddParam("pScaleType", SCmdParamType.NumberInt, true, "1", "Specifies how to scale when printing according to the following:\r\n\r\n  0 = None\r\n  1 = Fit to Paper\r\n  2 = Shrink large Images\r\n  3 = Custom\r\n\r\n");
            ret.AddParam("pCustomScale", SCmdParamType.NumberFloat, true, "1", "If scale type is set to custom, this is the custom scale value (e.g. 0.5 would be 50%)");
            ret.AddParam("pDim", SCmdParamType.Bool, true, "false", "Specifies whether to dim the content when printing");
            ret.AddParam("pNumberOfCopies", SCmdParamType.NumberInt, true, "1", "Number of copies to print");

            // The file name is outside the optional group, which covers parameters 2 to 9.
            ret.AddGroup(2, 9); //group 1 only has path (pFileName)

            ret.AddExample(SCmdExampleType.Script, "PrintToFile(“out.prn”)");
            ret.AddExample(SCmdExampleType.Script, "PrintToFile(“out.prn”, “HP Laserjet”)");
            ret.AddExample(SCmdExampleType.Script, "PrintToFile(“out.prn”, “HP Laserjet”, “letter”, false, “1-3”, true, 1, 1, false, 1)");

            return ret;
        }

        /// <summary>
        /// Constructor for Script Command which includes the command, all parameters, as well as a reference to the Script Engine which is creating this command.
        /// </summary>
        /// <param name="pScriptEngine">The Script Engine which is creating this Script Command</param>
        /// <param name="pCmd">The actual script command string</param>
        /// <param name="pParms">The list of parameters for this script command</param>
        public SCmdPrintToFile(ScriptEngine pScriptEngine, String pCmd, List<String> pParms) : base(pScriptEngine, pCmd, pParms) { }

        /// <summary>
        /// Runs the script command
        /// </summary>
        /// <returns>True if the script command ran successfully, False otherwise.</returns>
        public override bool Run()
        {
            if (m_oParameters.Count < 1)
            {
                throw new Exception("Missing file name to print to");
            }

            // extract file name parameter
            String strFileName = m_oParameters[0];
            // Removing the file name shifts the remaining parameters down by one so ProcessParams
            // reads them like Print.
            m_oParameters.RemoveAt(0);

            // process everything else
            ProcessParams(true, strFileName);

            return true;
        }
    }
}
