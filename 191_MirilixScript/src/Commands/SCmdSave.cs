/*
 * Runs the Save script command. Zero, one or two parameters select between saving the active
 * document over itself, saving to a path in Publish mode, and saving to a path with a numbered
 * save mode. Every route ends in a ScriptEngine.Save call. A directory argument is completed with
 * the active document's file name.
 */
using System;
using System.Collections.Generic;
using System.IO;

using DradeZa;

namespace Mirilix.Script.Commands
{
	internal class SCmdSave : ASCmd
	{
		public const string NAME = "Save";
		public const string NAME_LOWER = "save";
		/// <summary>
		/// Unlike most commands, which use All, this one is limited to Normal and WatchedFolder
		/// runs; CmdType returns this constant.
		/// </summary>
		public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal | ScriptCmdTypeEnum.WatchedFolder;

		public override ScriptCmdTypeEnum CmdType
		{
			get { return CMD_TYPE; }
		}

		#region Methods
		internal static HelpSCmd BuildHelp()
		{
			HelpSCmd cmd = new HelpSCmd(NAME,
				ScriptCmdTypeEnum.Normal | ScriptCmdTypeEnum.WatchedFolder,
				"If no parameters are specified it will save the file over itself. Otherwise it \r\nwill save the file to the specified file location without changing the source file.");
			cmd.AddParam("pFileName", SCmdParamType.String, true, "Filename to save the file or directory to save file to using same filename.");
			// The numbered mode table must stay in step with the switch on saveMode in Run.
			cmd.AddParam("pSaveMode", SCmdParamType.NumberInt, true, "1", "Save Mode as Follows:\r\n\r\n  0 = Incremental Updates\r\n  1 = Publish\r\n  2 = Publish Compressed 1.5\r\n  3 = Publish Compressed 1.6\r\n  4 = Publish Compressed 1.7");
			cmd.AddExample(SCmdExampleType.Script, "Save()");
			cmd.AddExample(SCmdExampleType.Script, "Save(“output.pdf”)");
			cmd.AddExample(SCmdExampleType.Script, "Save(“output.pdf”, 1)");

			return (cmd);
		}
		#endregion

		#region Constructor
		public SCmdSave(ScriptEngine pScriptEngine, string pCmd, List<string> pParms) :
			base(pScriptEngine, pCmd, pParms)
		{
		}
		#endregion

		#region Methods
		public override bool Run()
		{
			ReportRun();

			switch (m_oParameters.Count)
			{
				case 0:
					{
						// With no parameters, the path-less overload saves over the current file
						// in Publish mode.
						m_oScriptEngine.Save(Document.SaveTypeEnum.Publish);
						break;
					}
				case 1:
					{
						// A directory keeps the active document's file name, as with a mode.
						string filePath = m_oParameters[0];
						// For example, if "C:\out" is an existing directory and the active file is
						// "C:\in\a.pdf", the target becomes "C:\out\a.pdf". Any other string is
						// used as the path unchanged.
						if (Directory.Exists(filePath))
							filePath = Path.Combine(filePath, Path.GetFileName(m_oScriptEngine.ActiveDocument.FileName));
						m_oScriptEngine.Save(filePath, Document.SaveTypeEnum.Publish);
						break;
					}
				case 2:
					{
						string filePath = m_oParameters[0];
						// int.Parse throws a FormatException on a non-numeric mode.
						int saveMode = int.Parse(m_oParameters[1]);
						Document.SaveTypeEnum saveType = Document.SaveTypeEnum.Publish;
						// Only modes 0 to 4 are accepted, and any other number throws before
						// anything is written.
						switch (saveMode)
						{
							case 0:
								saveType = Document.SaveTypeEnum.IncrimentalUpdate;
								break;
							case 1:
								saveType = Document.SaveTypeEnum.Publish;
								break;
							case 2:
								saveType = Document.SaveTypeEnum.PublishCompressed_1_5;
								break;
							case 3:
								saveType = Document.SaveTypeEnum.PublishCompressed_1_6;
								break;
							case 4:
								saveType = Document.SaveTypeEnum.PublishCompressed_1_7;
								break;
							default:
								throw new System.Exception("Invalid Save Mode");
						}
						// An empty path with a mode saves in place; for example, Save("", 2) saves
						// over the file with compressed 1.5 output.
						if (String.IsNullOrEmpty(filePath))
						{
							m_oScriptEngine.Save(saveType);
						}
						else if (Directory.Exists(filePath))
						{
							string pathToSave = Path.Combine(filePath, Path.GetFileName(m_oScriptEngine.ActiveDocument.FileName));
							m_oScriptEngine.Save(pathToSave, saveType);
						}
						else
						{
							m_oScriptEngine.Save(filePath, saveType);
						}
						break;
					}
				default:
					{
						// Three or more parameters throw.
						throw new System.Exception("Invalid Close Parameters");
					}
			}

			return true;
		}
		#endregion
	}
}
