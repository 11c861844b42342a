/*
 * Closes the active document, optionally saving it first in one of five save modes chosen by
 * number. Run turns the zero to two parameters into a save flag and a save mode, then calls Save
 * before Close on the script engine. The default is to close without saving, and Publish is the
 * default mode when saving.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Columns;
using DradeZa.Annotations;
using DradeZa.Dependencies;

namespace Mirilix.Script.Commands
{
    internal class SCmdClose : ASCmd
    {
        public const string NAME = "Close";
        public const string NAME_LOWER = "close";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Normal | ScriptCmdTypeEnum.WatchedFolder;
        public override ScriptCmdTypeEnum CmdType => SCmdClose.CMD_TYPE;

        /// <summary>
        /// Build Detailed Help for this command
        /// </summary>
        internal static HelpSCmd BuildHelp()
        {
            HelpSCmd help = new HelpSCmd(SCmdClose.NAME, SCmdClose.CMD_TYPE, "Closes the active document removing it from the top of the stack.");
            help.AddParam("pSave", SCmdParamType.Bool, true, "false", "Boolean value specifying whether to save the document before closing");
            help.AddParam("pSaveMode", SCmdParamType.NumberInt, true, "1", "Save Mode as Follows:\r\n\r\n  0 = Incremental Updates\r\n  1 = Publish\r\n  2 = Publish Compressed 1.5\r\n  3 = Publish Compressed 1.6\r\n  4 = Publish Compressed 1.7");
            help.AddExample(SCmdExampleType.Script, "Close()");
            help.AddExample(SCmdExampleType.Script, "Close(true)");
            help.AddExample(SCmdExampleType.Script, "Close(true, 2)");
            return help;
        }

        public SCmdClose(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
          : base(pScriptEngine, pCmd, pParms)
        {
        }

        public override bool Run()
        {
            this.ReportRun();
            bool _pSave = false;
            Document.SaveTypeEnum _pSaveMode = Document.SaveTypeEnum.Publish;
            // The parameter count picks the form. With none the document closes unsaved. With one
            // only the save flag is read and Publish is used. With two the mode is read as well.
            // bool.Parse and int.Parse throw FormatException for anything other than a boolean or
            // integer literal.
            switch (this.m_oParameters.Count)
            {
                case 0:
                    break;
                case 1:
                    _pSave = bool.Parse(this.m_oParameters[0]);
                    break;
                case 2:
                    _pSave = bool.Parse(this.m_oParameters[0]);
                    // The mode is parsed only when saving, so Close(false, 9) closes without error
                    // while Close(true, 9) throws.
                    if (_pSave)
                    {
                        // Example: Close(true, 2) maps to PublishCompressed_1_5.
                        switch (int.Parse(this.m_oParameters[1]))
                        {
                            case 0:
                                _pSaveMode = Document.SaveTypeEnum.IncrimentalUpdate;
                                break;
                            case 1:
                                _pSaveMode = Document.SaveTypeEnum.Publish;
                                break;
                            case 2:
                                _pSaveMode = Document.SaveTypeEnum.PublishCompressed_1_5;
                                break;
                            case 3:
                                _pSaveMode = Document.SaveTypeEnum.PublishCompressed_1_6;
                                break;
                            case 4:
                                _pSaveMode = Document.SaveTypeEnum.PublishCompressed_1_7;
                                break;
                            default:
                                throw new Exception("Invalid Save Mode");
                        }
                    }
                    break;
                default:
                    throw new Exception("Invalid Close Parameters");
            }
            // Saving has to come before Close because Close removes the document from the engine.
            if (_pSave)
                this.m_oScriptEngine.Save(_pSaveMode);
            this.m_oScriptEngine.Close();
            return true;
        }
    }
}
