/*
 * Turns a Print script command's parameters into a PDFPrintSetup and prints the active document
 * with it. Run hands off to ProcessParams, which starts from the default printer's setup, applies
 * fixed defaults, and then picks one of three layouts by parameter count: none, a printer name
 * only, or all nine positional values. SCmdPrintToFile calls the same ProcessParams with its
 * print-to-file flag set. Any other count, an unknown page size or scale type, or a value that
 * fails to parse ends the command with an exception rather than a false result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DradeZa;
using DradeZa.Util;
using DradeZa.PDFPrinting;
using DradeZa.Settings;

namespace DradeZa.Script.Commands
{
  internal class SCmdPrint : ASCmd
  {
    #region Static Variables

    public const String NAME = "Print";
    public const String NAME_LOWER = "print";
    /// <summary>
    /// SCmdPrintToFile uses this constant for its own help entry, so changing it changes both
    /// commands.
    /// </summary>
    public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

    #endregion

    #region Properties

    public override ScriptCmdTypeEnum CmdType => CMD_TYPE;

    #endregion

    #region Public Methods

    /// <summary>
    /// The parameter order in this help matches the indexes ProcessParams reads in its nine-value
    /// case, so the two must change together.
    /// </summary>
    internal static HelpSCmd GetHelp()
    {
      HelpSCmd helpSCmd = new HelpSCmd(NAME, CMD_TYPE, @"Prints the active document to a physical printer. There are only 3 syntaxes 
available for this function, see examples below. If advanced printing options 
are required, all 9 parameters must be specified.");

      helpSCmd.AddParam("pPrinter", SCmdParamType.String, true, "Default Printer", @"Name of Printer");
      helpSCmd.AddParam("pPageSize", SCmdParamType.String, true, "Default Page Size", @"Page size as it appears on Printer");
      helpSCmd.AddParam("pLandscape", SCmdParamType.Bool, true, "false", @"Whether to print landscape(true) or portrait(false)");
      helpSCmd.AddParam("pPageRange", SCmdParamType.String, true, @"List or range of pages to be printed, -1 will print all pages, exp: 1,2,10-20");
      helpSCmd.AddParam("pAutoRotateAndCenter", SCmdParamType.NumberInt, true, "1", @"Automatically rotated and center page content on paper.

  -1 : Autorotate and center -90
   0 : No autorotate and center
   1 : Autorotate and center 90

");
      helpSCmd.AddParam("pScaleType", SCmdParamType.NumberInt, true, "1", @"Specifies how to scale when printing according to the following:

  0 = None
  1 = Fit to Paper
  2 = Shrink large Images
  3 = Custom

");
      helpSCmd.AddParam("pCustomScale", SCmdParamType.NumberFloat, true, "1", @"If scale type is set to custom, this is the custom scale value (e.g. 0.5 would be 50%)");
      helpSCmd.AddParam("pDim", SCmdParamType.Bool, true, "false", @"Specifies whether to dim the content when printing");
      helpSCmd.AddParam("pCopies", SCmdParamType.NumberInt, true, "1", @"Number of copies to print");

      helpSCmd.AddGroup(1, 8);

      helpSCmd.AddExample(SCmdExampleType.Script, @"Print()");
      helpSCmd.AddExample(SCmdExampleType.Script, @"Print(“HP Laserjet”)");
      helpSCmd.AddExample(SCmdExampleType.Script, @"Print(“HP Laserjet”, “letter”, false, “1-3”, true, 1, 1, false, 1)");

      return helpSCmd;
    }

    #endregion

    #region Constructors

    public SCmdPrint(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
      : base(pScriptEngine, pCmd, pParms)
    {
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Returns true whenever ProcessParams completes; failures there leave by exception, so this
    /// never returns false.
    /// </summary>
    public override bool Run()
    {
      ProcessParams(false, null);
      return true;
    }

    #endregion

    #region Protected Methods

    /// <summary>
    /// Protected so SCmdPrintToFile can call it with pPrintToFile true and an output name, while
    /// Print passes false and null. It reads m_oParameters by index, so a caller must first remove
    /// any leading values that are not print settings.
    /// </summary>
    protected void ProcessParams(bool pPrintToFile, String pPrintToFileFileName)
    {
      ReportRun();

      Document doc = m_oScriptEngine.ActiveDocument;
      // The setup starts from the default printer. The fixed defaults below are what the
      // one-parameter layout and a print to file with no settings use, and the nine-value case
      // overwrites most of them.
      PDFPrintSetup printSetup = PDFPrintSetup.FromDefaultPrinter();
      // Only the file-name part becomes the job name, e.g. a document at plans\site.pdf prints as
      // job site.pdf.
      printSetup.JobName = Path.GetFileName(doc.FileName);
      printSetup.AutoRotate = PDFPrintSetup.AutoRotationEnum.AutoRotate90;
      printSetup.Center = true;
      printSetup.PageScaling.PageScale = PageScalingEnum.ShrinkLargeImages;
      printSetup.PrintRange = PrintRange.All;
      printSetup.AllowFilteredAnnotationDim = false;

      // The file fields are set only when printing to file, so a plain print keeps the values
      // FromDefaultPrinter gave them.
      if (pPrintToFile)
      {
        printSetup.PrintToFile = pPrintToFile;
        printSetup.PrintToFileJobName = pPrintToFileFileName;
      }

      // This count is read once and used by each all-pages loop. The page indexes added are
      // zero-based, so a 3-page document adds 0, 1 and 2.
      int pageCount = doc.DocCatalog.Pages.Count;
      switch(m_oParameters.Count )
      {
        case 0:
          {
            // With no parameters a plain print does not use the setup built above; the document
            // prints through its own default path. A print to file keeps the setup.
            if (pPrintToFile)
            {
              for(int ii = 0; ii < pageCount; ii++ )
                printSetup.Pages.Add(ii);

              doc.Print(printSetup, null);
              break;
            }
            doc.Print((System.Windows.Forms.Control)null, (String)null);
          } break;
        case 1:
          {
            // The compare is on the lower-cased value, so "Default Printer" in any letter case
            // keeps the printer chosen by FromDefaultPrinter.
            if( m_oParameters[0].ToLower() != "default printer" )
              printSetup.PrinterName = m_oParameters[0];

            for(int ii = 0; ii < pageCount; ii++ )
              printSetup.Pages.Add(ii);
                
            doc.Print(printSetup, null);
          } break;
        case 9:
          {
            if( m_oParameters[0].ToLower() != "default printer" )
              printSetup.PrinterName = m_oParameters[0];

            // Automatic paper sizing is turned off even when "default page size" is given, which
            // leaves PageSize as FromDefaultPrinter set it.
            printSetup.AutoPaperSize = false;
            if( m_oParameters[1].ToLower() != "default page size" )
            {
              string pageSizeStr = m_oParameters[1];
              var availSizes = printSetup.AvailablePageSizes;

              bool foundSize = false;
              // The first available size whose name matches wins, ignoring case under the current
              // culture; a name the printer does not list throws.
              foreach( var size in availSizes )
              {
                if( pageSizeStr.Equals(size.Name, StringComparison.CurrentCultureIgnoreCase) )
                {
                  foundSize = true;
                  printSetup.PageSize = size;
                  break;
                }
              }

              if( !foundSize )
                throw new Exception("Page size not found");
            }

            // Boolean.Parse accepts only true or false in any letter case, so a 1 or 0 here throws
            // a FormatException.
            printSetup.Landscape = Boolean.Parse(m_oParameters[2]);
            // An empty range string selects all pages. Anything else, including "-1", goes to
            // ParsePageRange with SelectedPages.
            if( String.IsNullOrEmpty(m_oParameters[3]) )
            {
              printSetup.PrintRange = PrintRange.All;
              for(int ii = 0; ii < pageCount; ii++ )
                printSetup.Pages.Add(ii);
            }
            else
            {
              printSetup.PrintRange = PrintRange.SelectedPages;
              ParsePageRange(doc, m_oParameters[3], printSetup.Pages);
            }
            // The integer is cast straight to the enum, so the script's number must match the
            // enum's underlying values. Centering follows it: any value other than None also
            // centers.
            printSetup.AutoRotate = (PDFPrintSetup.AutoRotationEnum)Int32.Parse(m_oParameters[4]);
            printSetup.Center = (printSetup.AutoRotate != PDFPrintSetup.AutoRotationEnum.None);

            // Scale types 0 to 6 map to PageScalingEnum values, and only 3 reads the seventh
            // parameter. For example, 3 with "0.5" gives CustomScalePages at 0.5, while with 1 the
            // seventh value is present but ignored. Any other number throws.
            switch(Int32.Parse(m_oParameters[5]) )
            {
              case 0: 
                printSetup.PageScaling.PageScale = PageScalingEnum.None;
                break;
              case 1: 
                printSetup.PageScaling.PageScale = PageScalingEnum.FitToPaper;
                break;
              case 2: 
                printSetup.PageScaling.PageScale = PageScalingEnum.ShrinkLargeImages;
                break;
              case 3:
                printSetup.PageScaling.PageScale = PageScalingEnum.CustomScalePages;
                printSetup.CustomScale = float.Parse(m_oParameters[6], PDFUtil.NFI);
                break;
              case 4: 
                printSetup.PageScaling.PageScale = PageScalingEnum.FitToMargins;
                break;
              case 5: 
                printSetup.PageScaling.PageScale = PageScalingEnum.ShrinkLargeImagesToMargins;
                break;
              case 6: 
                printSetup.PageScaling.PageScale = PageScalingEnum.MultiplePagesPerSheet;
                break;
              default:
                throw new Exception("Invalid Print Scale Type");
            }

            printSetup.DimPageContent = Boolean.Parse(m_oParameters[7]);
            // Int16.Parse limits copies to 32767; a larger number throws an OverflowException.
            printSetup.NumberOfCopies = Int16.Parse(m_oParameters[8]);

            doc.Print(printSetup, null);
          } break;
        // Counts from 2 to 8 and counts above 9 end here.
        default:
          throw new Exception("Invalid Print Parameters");
      }
    }

    #endregion
  }
}
