/*
 * Runs the content-cleansing pass on the active document with five switches read from the script.
 * Run requires exactly five parameters and parses each as a boolean, in order, into a
 * PDFContentCleanseOptions. Only then does it fetch the active document and call CleansContent, so
 * a wrong count or an unparsable value throws before the document is touched.
 */
using System;
using System.Collections.Generic;
using DradeZa.PDFGraphics.Cleanse;

namespace DradeZa.Script.Commands
{
  /// <summary>
  /// A command to run the repair process on the active 
  /// document with the specified options.
  /// </summary>
  internal class SCmdRepair : ASCmd
  {
    #region Static Variables

    public const String NAME = "Repair";
    public const String NAME_LOWER = "repair";
    public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All; 

    #endregion

    #region Properties

    public override ScriptCmdTypeEnum CmdType => CMD_TYPE;

    #endregion

    #region Public Methods

    internal static HelpSCmd GetHelp() 
    {
      HelpSCmd helpSCmd = new HelpSCmd(NAME, CMD_TYPE, "Runs a repair process on the active document using the specified options.");

      helpSCmd.AddParam("pFixStripedImages", SCmdParamType.Bool, "Groups neighboring image stripes into a single image");
      helpSCmd.AddParam("pCombineStripedImages", SCmdParamType.Bool, "Attemps to merge groups of thin adjacent images into one image");
      helpSCmd.AddParam("pOptimizeSolidColorImages", SCmdParamType.Bool, "Converts single color images into vector rectangles");
      helpSCmd.AddParam("pProcessMasks", SCmdParamType.Bool, " Fixes AutoCAD files with Blend Modes and Masks");
      helpSCmd.AddParam("pRemoveTextClipping", SCmdParamType.Bool, "Fixes AutoCAD files with text clipping problems");


      helpSCmd.AddExample(SCmdExampleType.Script, @"Repair(true, true, true, true)");

      return helpSCmd;
    }

    #endregion

    #region Constructors

    public SCmdRepair( ScriptEngine pScriptEngine, String pCmd, List<String> pParms )
      :base( pScriptEngine, pCmd, pParms )
    {
    }

    #endregion

    #region Public Methods

    public override bool Run()
    {
      ReportRun();

      PDFContentCleanseOptions opts = new PDFContentCleanseOptions();

      if (m_oParameters.Count==5)
      {
        // The order is fixed: striped-image transparency, combine stripes, solid-color images,
        // masks, then text clipping. Each value must be true or false in any letter case, or
        // Boolean.Parse throws.
        opts.FixStripedImageTransparency = Boolean.Parse(m_oParameters[0]);
        opts.CombineStripedImages = Boolean.Parse(m_oParameters[1]);
        opts.OptimizeSolidColorImages = Boolean.Parse(m_oParameters[2]);
        opts.ProcessMasks = Boolean.Parse(m_oParameters[3]);
        opts.RemoveTextClipping = Boolean.Parse(m_oParameters[4]);
      }
      else
        throw new Exception("Invalid Parameter count, there should be 5 parameters.");


      Document doc = m_oScriptEngine.ActiveDocument;
      // Returns true once CleansContent returns; any failure leaves by exception.
      doc.CleansContent(opts, -1);
      return true;
    }
    #endregion
  }
}
