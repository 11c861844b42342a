/*
 * Implements the Save script command, which writes the active document through the script engine.
 * Run chooses by parameter count: none saves over the original, one gives a target path, and two
 * add a save mode from 0 to 2. A target that is an existing directory is joined with the active
 * document's file name, so the document keeps its name in that folder. The command is registered
 * for normal and watched-folder scripts only.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Mirilix.Utilities;
using DradeZa;

namespace Mirilix.Script.Commands
{
    class SCmdSave : ASCmd
    {
        new public const String NAME = "Save";
        new public const String NAME_LOWER = "save";
        /// <summary>
        /// The two flags are combined with bitwise OR, so CmdType reports both script kinds at
        /// once.
        /// </summary>
        new public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal | ScriptCmdTypeEnum.WatchedFolder;
        public override ScriptCmdTypeEnum CmdType
        {
            get
            {
                return CMD_TYPE;
            }
        }

        internal static HelpSCmd CreateHelpObj()
        {
            HelpSCmd aHelpSCmd = new HelpSCmd(NAME, CMD_TYPE, @"If no parameters are specified it will save the file over itself. Otherwise it 
will save the file to the specified file location without changing the source file.");
            aHelpSCmd.AddParam("pFileName", SCmdParamType.String, true, "Filename to save the file or directory to save file to using same filename.");
            aHelpSCmd.AddParam("pSaveMode", SCmdParamType.NumberInt, true, "1", @"Save Mode as Follows:

  0 = Incremental Updates
  1 = Publish
  2 = Publish Compressed");
            aHelpSCmd.AddExample(SCmdExampleType.Script, "Save()");
            aHelpSCmd.AddExample(SCmdExampleType.Script, "Save(“output.pdf”)");
            aHelpSCmd.AddExample(SCmdExampleType.Script, "Save(“output.pdf”, 1)");
            return aHelpSCmd;
        }

        public SCmdSave(ScriptEngine pScriptEngine, String pCmd, List<String> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            ReportRun();

            // With no file name the document is saved over itself in Publish mode; one parameter
            // is used as a path, and a directory keeps the original file name.
            if (m_oParameters.Count == 0)
            {
                m_oScriptEngine.Save(Document.SaveTypeEnum.Publish);
            }
            else if (m_oParameters.Count == 1)
            {
                // Only an existing directory is treated as a folder; a path that does not exist
                // yet is used as the file name.
                String sFilePath = m_oParameters[0];
                // For example, an existing directory "out" and an active document named "plan.pdf"
                // give "out\plan.pdf" on Windows.
                if (Directory.Exists(sFilePath))
                    sFilePath = Path.Combine(sFilePath, Path.GetFileName(m_oScriptEngine.ActiveDocument.FileName));
                m_oScriptEngine.Save(sFilePath, Document.SaveTypeEnum.Publish);
            }
            else if (m_oParameters.Count == 2)
            {
                String sFilePath = m_oParameters[0];

                // The mode is parsed and checked before the path is looked at, so a bad mode
                // throws even with a valid path; Int32.Parse also throws on non-numeric text.
                int nSaveMode = Int32.Parse(m_oParameters[1]);
                // The initial Publish value is replaced in every case that does not throw.
                DradeZa.Document.SaveTypeEnum eSaveTypeEnum = Document.SaveTypeEnum.Publish;
                switch (nSaveMode)
                {
                    case 0:
                        eSaveTypeEnum = Document.SaveTypeEnum.IncrimentalUpdate;
                        break;
                    case 1:
                        eSaveTypeEnum = Document.SaveTypeEnum.Publish;
                        break;
                    case 2:
                        eSaveTypeEnum = Document.SaveTypeEnum.PublishCompressed;
                        break;
                    default:
                        throw new Exception("Invalid Save Mode");
                }

                // No file name saves over the original, a directory keeps the original file name
                if (String.IsNullOrEmpty(sFilePath))
                {
                    // An empty first parameter, as in Save("", 2), keeps the original location but
                    // uses the chosen mode.
                    m_oScriptEngine.Save(eSaveTypeEnum);
                }
                else if (Directory.Exists(sFilePath))
                {
                    string sFile = Path.Combine(sFilePath, Path.GetFileName(m_oScriptEngine.ActiveDocument.FileName));
                    m_oScriptEngine.Save(sFile, eSaveTypeEnum);
                }
                else
                {
                    m_oScriptEngine.Save(sFilePath, eSaveTypeEnum);
                }
            }
            else
            {
                // Three or more parameters are rejected.
                throw new Exception("Invalid Close Parameters");
            }

            return true;
        }
    }
}
