/*
 * Runs the Repair script command. Each Boolean parameter sets one PDFContentCleanseOptions flag,
 * chosen by its position, and then the active document's pages are cleansed with those options.
 * The parameter count must be between one and the number of members of the cleanse option enum.
 */
using System;
using System.Collections.Generic;

using DradeZa.PDFGraphics.Cleanse;
using DradeZa.Util;

namespace Mirilix.Script.Commands
{
	internal class SCmdRepair : ASCmd
	{
		public const string NAME = "Repair";
		public const string NAME_LOWER = "repair";
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.All;
		#region Properties
		public override ScriptCmdTypeEnum CmdType
		{
			get { return ScriptCmdTypeEnum.All; }
		}
		/// <summary>
		/// Run maps parameter i to the enum value numbered i, so the order of this list has to
		/// match the order of PDFContentCleanseOptions.CleanseOptionEnu.
		/// </summary>
		internal static HelpSCmd BuildHelp()
		{
			HelpSCmd cmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.All, "Runs a repair process on the active document using the specified options.");
			cmd.AddParam("pFixStripedImages", SCmdParamType.Bool, "Groups neighboring image stripes into a single image");
			cmd.AddParam("pCombineStripedImages", SCmdParamType.Bool, "Attemps to merge groups of thin adjacent images into one image");
			cmd.AddParam("pOptimizeSolidColorImages", SCmdParamType.Bool, "Converts single color images into vector rectangles");
			cmd.AddParam("pProcessMasks", SCmdParamType.Bool, " Fixes AutoCAD files with Blend Modes and Masks");
			cmd.AddParam("pRemoveTextClipping", SCmdParamType.Bool, "Fixes AutoCAD files with text clipping problems");
			cmd.AddParam("pSimplifyClippingPaths", SCmdParamType.Bool, "Fixes Revit files with text clipping problems");
			cmd.AddParam("pRepairFontIssues", SCmdParamType.Bool, "Fixes issues with fonts");
			cmd.AddParam("pRepairPageContent", SCmdParamType.Bool, "Removes invalid and empty page content objects - fixes issues flattening some files");
			cmd.AddExample(SCmdExampleType.Script, "Repair(true, true, true, true, true, true, true, true)");

			return (cmd);
		}
		#endregion

		#region Constructor
		public SCmdRepair(ScriptEngine pScriptEngine, string pCmd, List<string> pParms) :
			base(pScriptEngine, pCmd, pParms)
		{
		}
		#endregion

		#region Methods
		public override bool Run()
		{
			ReportRun();

			// The enum's member count is the upper bound on parameters; for example, with eight
			// members, nine parameters throw.
			int numEnums = Enum.GetValues(typeof(PDFContentCleanseOptions.CleanseOptionEnu)).Length;
			if (m_oParameters.Count < 1)
			{
				throw new Exception(
					"Invalid Parameter count: there should be at least 1 parameter");
			}
			else if (m_oParameters.Count > numEnums)
			{
				throw new Exception(
					"Invalid Parameter count: there should be at most " +
					numEnums.ToString() + " parameters");
			}

			PDFContentCleanseOptions options = new PDFContentCleanseOptions();
			// Flags beyond the last parameter given keep their defaults. Boolean.Parse accepts
			// only true or false (any case) and throws a FormatException on anything else.
			for (int i = 0; i < m_oParameters.Count; ++i)
			{
				options[(PDFContentCleanseOptions.CleanseOptionEnu)i] =
					Boolean.Parse(m_oParameters[i]);
			}

			m_oScriptEngine.ActiveDocument.Pages.CleansContent(options, null, -1);

			// Returns true whenever CleansContent returns; problems surface only as exceptions.
			return true;
		}
		#endregion
	}
}
