/*
 * Implements the Repair script command, which runs the library's content cleanse on the active
 * document. Run requires exactly six booleans and copies them by position into a
 * PDFContentCleanseOptions. Only then does it fetch the active document and call CleansContent, so
 * a wrong count or a value that fails to parse stops the command before the document is changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Cleanse;

namespace Mirilix.Script.Commands
{
    class SCmdRepair : ASCmd
    {
        new public const String NAME = "Repair";
        new public const String NAME_LOWER = "repair";
        new public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
        public override ScriptCmdTypeEnum CmdType
        {
            get
            {
                return CMD_TYPE;
            }
        }

        /// <summary>
        /// Each help parameter lines up by position with the option Run sets from the same index;
        /// the sixth, pSimplifyClippingPaths, drives ReduceClippingComplexity.
        /// </summary>
        internal static HelpSCmd CreateHelpObj()
        {
            HelpSCmd aHelpSCmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Runs a repair process on the active document using the specified options.");
            aHelpSCmd.AddParam("pFixStripedImages", SCmdParamType.Bool, "Groups neighboring image stripes into a single image");
            aHelpSCmd.AddParam("pCombineStripedImages", SCmdParamType.Bool, "Attemps to merge groups of thin adjacent images into one image");
            aHelpSCmd.AddParam("pOptimizeSolidColorImages", SCmdParamType.Bool, "Converts single color images into vector rectangles");
            aHelpSCmd.AddParam("pProcessMasks", SCmdParamType.Bool, " Fixes AutoCAD files with Blend Modes and Masks");
            aHelpSCmd.AddParam("pRemoveTextClipping", SCmdParamType.Bool, "Fixes AutoCAD files with text clipping problems");
            aHelpSCmd.AddParam("pSimplifyClippingPaths", SCmdParamType.Bool, "Fixes Revit files with text clipping problems");
            aHelpSCmd.AddExample(SCmdExampleType.Script, "Repair(true, true, true, true, true)");
            return aHelpSCmd;
        }

        public SCmdRepair(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            ReportRun();

            PDFContentCleanseOptions aCleanseOptions = new PDFContentCleanseOptions();

            // Parameters are positional with no defaults; Boolean.Parse throws a FormatException
            // for anything other than true or false in any letter case.
            if (m_oParameters.Count == 6)
            {
                // fixStripedImageTransparency
                aCleanseOptions.FixStripedImageTransparency = Boolean.Parse(m_oParameters[0]);

                // combineStripedImages
                aCleanseOptions.CombineStripedImages = Boolean.Parse(m_oParameters[1]);

                // optimizeSolidColorImages
                aCleanseOptions.OptimizeSolidColorImages = Boolean.Parse(m_oParameters[2]);

                // processMasks
                aCleanseOptions.ProcessMasks = Boolean.Parse(m_oParameters[3]);

                // removeTextClipping
                aCleanseOptions.RemoveTextClipping = Boolean.Parse(m_oParameters[4]);

                // reduceClippingComplexity
                aCleanseOptions.ReduceClippingComplexity = Boolean.Parse(m_oParameters[5]);
            }
            else
            {
                // Any count other than six, including zero, is an error.
                throw new Exception("Invalid Parameter count, there should be 6 parameters.");
            }

            // The document is fetched only after every option has parsed.
            DradeZa.Document aDoc = m_oScriptEngine.ActiveDocument;

            // Clean Up Document According to options
            aDoc.CleansContent(aCleanseOptions, null, -1);

            return true;
        }
    }
}
