/*
 * Handles the PrintToFile script command by taking the output file name off the front of the
 * parameter list and running the inherited Print logic with print-to-file turned on. What remains
 * after the name must fit one of Print's layouts of zero, one or nine values, so the full form has
 * ten parameters. The help text and names belong to this class, but the command type and CmdType
 * come from SCmdPrint.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DradeZa;
using DradeZa.Util;
using DradeZa.PDFPrinting;

namespace DradeZa.Script.Commands
{
  internal class SCmdPrintToFile : SCmdPrint
  {
    #region Static Variables

    /// <summary>
    /// The new modifier hides SCmdPrint's names, so code in this class sees "PrintToFile" while
    /// SCmdPrint's own GetHelp still uses "Print".
    /// </summary>
    public new const String NAME = "PrintToFile";
    public new const String NAME_LOWER = "printtofile";

    #endregion

    #region Public Methods

    internal static new HelpSCmd GetHelp()
    {
      HelpSCmd helpSCmd = new HelpSCmd(NAME, SCmdPrint.CMD_TYPE, @"Prints the active document to a file. There are only 3 syntaxes 
available for this function, see examples below. If advanced printing options 
are required, all 10 parameters must be specified.");

      helpSCmd.AddParam("pFileName", SCmdParamType.String, false, @"File to print output to");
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
      helpSCmd.AddParam("pNumberOfCopies", SCmdParamType.NumberInt, true, "1", @"Number of copies to print");

      // Both bounds are one higher than Print's AddGroup(1, 8), in step with the file name added
      // as the first parameter.
      helpSCmd.AddGroup(2, 9);

      helpSCmd.AddExample(SCmdExampleType.Script, @"PrintToFile(“out.prn”)");
      helpSCmd.AddExample(SCmdExampleType.Script, @"PrintToFile(“out.prn”, “HP Laserjet”)");
      helpSCmd.AddExample(SCmdExampleType.Script, @"PrintToFile(“out.prn”, “HP Laserjet”, “letter”, false, “1-3”, true, 1, 1, false, 1)");

      return helpSCmd;
    }
    #endregion

    #region Constructors

    public SCmdPrintToFile(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
      : base(pScriptEngine, pCmd, pParms)
    {
    }

    #endregion

    #region Public Methods

    public override bool Run()
    {
      // A missing name throws before anything prints; an empty string still passes this check.
      if( m_oParameters.Count < 1 )
        throw new Exception("Missing file name to print to");

      string fileName = m_oParameters[0];
      // The list is changed in place, so after Run it no longer holds the file name. For example,
      // ten parameters leave nine, which is Print's full layout.
      m_oParameters.RemoveAt(0);
      // With no remaining parameters Print's zero-parameter path still prints through the setup,
      // so the file settings apply.
      ProcessParams(true, fileName);
      return true;
    }

    #endregion
  }
}
