/*
 * Implements the PrintToFile script command, a Print variant that takes an output file name before
 * Print's usual parameters. It inherits the command type and the parameter handling from SCmdPrint
 * and replaces only the help entry and Run. Run takes the file name off the front of the parameter
 * list and calls the shared ProcessParams with file output on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Drawing;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.Util;
using Mirilix.Utilities;

namespace Mirilix.Script.Commands
{
    class SCmdPrintToFile : SCmdPrint
    {
        new public const String NAME = "PrintToFile";
        new public const String NAME_LOWER = "printtofile";
        
        /// <summary>
        /// The new modifier hides SCmdPrint.CreateHelpObj, so calls made through this class get
        /// this entry with the extra leading file name; CMD_TYPE here is the value inherited from
        /// SCmdPrint.
        /// </summary>
        new internal static HelpSCmd CreateHelpObj()
        {
            HelpSCmd aHelpSCmd = new HelpSCmd(NAME, CMD_TYPE, @"Prints the active document to a file. There are only 3 syntaxes 
available for this function, see examples below. If advanced printing options 
are required, all 10 parameters must be specified.");
            // The file name is the only required parameter, so the valid totals are 1, 2 or 10,
            // which become 0, 1 or 9 once it is removed.
            aHelpSCmd.AddParam("pFileName", SCmdParamType.String, false, "File to print output to");
            aHelpSCmd.AddParam("pPrinter", SCmdParamType.String, true, "Default Printer", "Name of Printer");
            aHelpSCmd.AddParam("pPageSize", SCmdParamType.String, true, "Default Page Size", "Page size as it appears on Printer");
            aHelpSCmd.AddParam("pLandscape", SCmdParamType.Bool, true, "false", "Whether to print landscape(true) or portrait(false)");
            aHelpSCmd.AddParam("pPageRange", SCmdParamType.String, true, "List or range of pages to be printed, -1 will print all pages, exp: 1,2,10-20");
            aHelpSCmd.AddParam("pAutoRotateAndCenter", SCmdParamType.NumberInt, true, "1", @"Automatically rotated and center page content on paper.

  -1 : Autorotate and center -90
   0 : No autorotate and center
   1 : Autorotate and center 90

");
            aHelpSCmd.AddParam("pScaleType", SCmdParamType.NumberInt, true, "1", @"Specifies how to scale when printing according to the following:

  0 = None
  1 = Fit to Paper
  2 = Shrink large Images
  3 = Custom

");
            aHelpSCmd.AddParam("pCustomScale", SCmdParamType.NumberFloat, true, "1", "If scale type is set to custom, this is the custom scale value (e.g. 0.5 would be 50%)");
            aHelpSCmd.AddParam("pDim", SCmdParamType.Bool, true, "false", "Specifies whether to dim the content when printing");
            aHelpSCmd.AddParam("pNumberOfCopies", SCmdParamType.NumberInt, true, "1", "Number of copies to print");
            aHelpSCmd.AddGroup(2, 9);
            aHelpSCmd.AddExample(SCmdExampleType.Script, "PrintToFile(“out.prn”)");
            aHelpSCmd.AddExample(SCmdExampleType.Script, "PrintToFile(“out.prn”, “HP Laserjet”)");
            aHelpSCmd.AddExample(SCmdExampleType.Script, "PrintToFile(“out.prn”, “HP Laserjet”, “letter”, false, “1-3”, true, 1, 1, false, 1)");
            return aHelpSCmd;
        }


        public SCmdPrintToFile(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            // With no parameters there is no file name, so the command throws before any print
            // setup is built.
            if (m_oParameters.Count < 1)
            {
                throw new Exception("Missing file name to print to");
            }

            // The file name is taken from the first position, as the help and examples show, and
            // is removed so the remaining 0, 1 or 9 parameters line up with Print's indexes.
            String sPrintFileName = m_oParameters[0];
            // RemoveAt changes m_oParameters itself; for example PrintToFile("out.prn",
            // "MyPrinter") reaches ProcessParams as the one-parameter case with file output set.
            m_oParameters.RemoveAt(0);

            ProcessParams(true, sPrintFileName);

            return true;
        }
    }
}
