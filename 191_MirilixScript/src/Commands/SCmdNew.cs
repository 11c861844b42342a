/*
 * Implements the New script command, which has the script engine create a blank PDF. Run chooses
 * the engine overload from the argument count: no arguments for the engine defaults, or width and
 * height followed optionally by page count and page style. Sizes are parsed as floats and checked
 * with ValidatePDFPageSize before the engine is called.
 */
using System;
using System.Collections.Generic;
using DradeZa;
using DradeZa.Util;

namespace Mirilix.Script.Commands
{
	internal class SCmdNew : ASCmd
	{
		public const string NAME = "New";
		public const string NAME_LOWER = "new";

		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal;
		public override ScriptCmdTypeEnum CmdType => ScriptCmdTypeEnum.Normal;

		internal static HelpSCmd BuildHelp()
		{
			HelpSCmd cmd = new HelpSCmd(NAME, ScriptCmdTypeEnum.Normal,
					"Creates a new blank PDF file using the specified parameters for width, height, \r\ncount and style. The default size is 8.5x11”, the default count is 1, and the default \r\nstyle is blank.");
			cmd.AddParam("pWidth", SCmdParamType.NumberFloat, true, "8.5", "Width of page in inches");
			cmd.AddParam("pHeight", SCmdParamType.NumberFloat, true, "11", "Height of page in inches (required if width specified)");
			cmd.AddParam("pCount", SCmdParamType.NumberInt, true, "1", "Number of pages to create on new document");
			cmd.AddParam("pStyle", SCmdParamType.NumberInt, true, "0", "Page Style as follows:\r\n\r\n0 = Blank\r\n1 = Notebook\r\n2 = 1/8” Grid\r\n3 = ¼” Grid\r\n4 = Engineering Grid\r\n5 = 0.5 cm Grid\r\n6 = 1 cm Grid\r\n7 = ½” Isometric Grid\r\n8 = 0.5 cm Isometric Grid");
			cmd.AddExample(SCmdExampleType.Script, "New()");
			cmd.AddExample(SCmdExampleType.Script, "New(8.5, 11)");
			cmd.AddExample(SCmdExampleType.Script, "New(8.5, 11, 10, 3)");
			cmd.AddGroup(0, 1);
			return cmd;
		}

		public SCmdNew(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
				: base(pScriptEngine, pCmd, pParms)
		{
		}

		public override bool Run()
		{
			ReportRun();

			var iParms = m_oParameters.Count;
			// A single argument falls through to the default case and throws, so a width is never
			// accepted without a height.
			switch (iParms)
			{
				case 0:
					m_oScriptEngine.New();
					break;

				case 2:
					var fWidth = float.Parse(m_oParameters[0], PDFUtil.NFI);
					var fHeight = float.Parse(m_oParameters[1], PDFUtil.NFI);
					ValidatePDFPageSize(fWidth, fHeight);
					m_oScriptEngine.New(fWidth, fHeight);
					break;

				case 3:
					fWidth = float.Parse(m_oParameters[0], PDFUtil.NFI);
					fHeight = float.Parse(m_oParameters[1], PDFUtil.NFI);
					ValidatePDFPageSize(fWidth, fHeight);
					// int.Parse throws a FormatException on non-numeric text, so a bad count stops
					// the command before New is called.
					var iPages = int.Parse(m_oParameters[2]);
					m_oScriptEngine.New(fWidth, fHeight, iPages);
					break;

				case 4:
					fWidth = float.Parse(m_oParameters[0], PDFUtil.NFI);
					fHeight = float.Parse(m_oParameters[1], PDFUtil.NFI);
					ValidatePDFPageSize(fWidth, fHeight);
					iPages = int.Parse(m_oParameters[2]);
					// The style is given as an integer and cast to Page.PageStyleEnum; the help
					// text lists the values 0 through 8.
					var style = (Page.PageStyleEnum)int.Parse(m_oParameters[3]);
					m_oScriptEngine.New(fWidth, fHeight, iPages, style);
					break;

				default:
					throw new Exception("Invalid New Parameters");
			}

			return true;
		}
	}
}
