/*
 * Script command that appends pages to the active document so that its page count meets a rule.
 * The rule can be even, odd, a multiple of n, or a minimum of n pages. Page size defaults to the
 * last page's size, converted from points to inches; parameters can override it. The size is
 * validated, the count to insert is worked out from the current page count, and the pages are
 * added at the end in the chosen style.
 */
using System;
using System.Drawing.Imaging;
using System.Collections.Generic;

using DradeZa;
using DradeZa.Util;
using Mirilix.Types;

namespace Mirilix.Script.Commands
{
  /// <summary>
  /// The BalancePages Command.
  /// </summary>
  internal class SCmdBalancePages : ASCmd
  {
    public const String NAME = "BalancePages";
    public const String NAME_LOWER = "balancepages";
    public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;

    public override ScriptCmdTypeEnum CmdType
    {
      get { return ScriptCmdTypeEnum.All; }
    }

    /// <summary>
    /// Build the ScriptCmd Help Items for this command.
    /// </summary>
    internal static HelpSCmd BuildHelp()
    {
      HelpSCmd cmd = new HelpSCmd(
            NAME,
            ScriptCmdTypeEnum.All,
            "Inserts blank pages into active document to balance the total number of pages to an \r\nodd, even, specific count, or specific page division");

      cmd.AddParam("pType", SCmdParamType.String, false, "even",
"Specifies how blank pages will be inserted at the end of the pdf file as follows:\r\n\r\n" +
"  even = Inserts one page if needed to make count even\r\n" +
"  odd = Inserts one page if needed to make count odd\r\n" +
"  n = Inserts pages to make page count divisible by n, n is a number\r\n" +
"  -n = Inserts pages to make page count at least n pages, n is a number\r\n\r\n");
      cmd.AddParam("pWidth", SCmdParamType.String, true, "last",
        "Width of page in inches, last means width of last page");
      cmd.AddParam("pHeight", SCmdParamType.String, true, "last",
        "Height of page in inches, last means height of last page");
      cmd.AddParam("pStyle", SCmdParamType.NumberInt, true, "0",
"Page Style as follows:\r\n\r\n" +
"  0 = Blank\r\n" +
"  1 = Notebook\r\n" +
"  2 = 1/8” Grid\r\n" +
"  3 = ¼” Grid\r\n" +
"  4 = Engineering Grid\r\n" +
"  5 = 0.5 cm Grid\r\n" +
"  6 = 1 cm Grid\r\n" +
"  7 = ½” Isometric Grid\r\n" +
"  8 = 0.5 cm Isometric Grid");

      cmd.AddExample(SCmdExampleType.Script, "BalancePages(\"even\")");
      cmd.AddExample(SCmdExampleType.Script, "BalancePages(4, 8.5, 11, 1)");

      return cmd;
    }

    /// <summary>
    /// Constructor.
    /// </summary>
    public SCmdBalancePages(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
      : base(pScriptEngine, pCmd, pParms)
    {
    }

    /// <summary>
    /// Run the script command.
    /// </summary>
    public override Boolean Run()
    {
      ReportRun();

      // The three optional parameters are read by position, so giving a height means giving a
      // width as well.
      if (m_oParameters.Count < 1 || m_oParameters.Count > 4)
        throw new Exception("Invalid Balance Pages Parameters");

      String type = m_oParameters[0];

      // Get the active document
      Document doc = m_oScriptEngine.ActiveDocument;
      Pages pages = doc.DocCatalog.Pages;

      // The default page dimensions are of the last page in the file.
      Page lastPage = pages[pages.Count - 1];
      // Page sizes are in PDF points, 72 per inch: a 612 by 792 page gives 8.5 by 11.
      float pageWidthInches = lastPage.Width / 72f;
      float pageHeightInches = lastPage.Height / 72f;

      // Get the provided page dimensions
      if (m_oParameters.Count >= 2 && m_oParameters[1].ToLower() != "last")
      {
        // Parsed with PDFUtil.NFI, not the current culture. "last" matches in any case, because
        // the text is lowered first.
        pageWidthInches = float.Parse(m_oParameters[1], PDFUtil.NFI);
      }

      if (m_oParameters.Count >= 3 && m_oParameters[2].ToLower() != "last")
      {
        pageHeightInches = float.Parse(m_oParameters[2], PDFUtil.NFI);
      }

      // Runs before any page is inserted, with the final width and height, whether given or
      // defaulted.
      ValidatePDFPageSize(pageWidthInches, pageHeightInches);

      Page.PageStyleEnum style = Page.PageStyleEnum.Blank;
      if (m_oParameters.Count >= 4)
        style = (Page.PageStyleEnum)int.Parse(m_oParameters[3], PDFUtil.NFI);

      int insert = 0;
      // Lowered first, so "EVEN" and "Odd" work too.
      switch (type.ToLower())
      {
        case "even":
          // 7 pages gives 1 insert and 8 pages gives 0.
          insert = pages.Count % 2;
          break;
        case "odd":
          // 8 pages gives 1 insert and 7 pages gives 0.
          insert = (pages.Count + 1) % 2;
          break;
        default:
          // Any other text must be an integer, or int.Parse throws.
          int div = int.Parse(type);
          // Multiple case: with div 4 and 10 pages, (4 - 2) % 4 = 2; with 12 pages, (4 - 0) % 4 =
          // 0. Minimum case: "-12" on 10 pages inserts 2, and on 15 pages inserts none. "0"
          // matches neither branch and inserts nothing.
          if (div > 0)
            insert = (div - pages.Count % div) % div;
          else if (pages.Count < -div)
            insert = -div - pages.Count;
          break;
      }

      if (insert > 0)
      {
        // Inserting at index pages.Count places all the new pages after the current last page.
        doc.DocCatalog.Pages.Insert(pages.Count, pageWidthInches, pageHeightInches, insert, style);
      }

      return true;
    }
  }
}
