/*
 * Implements the SaveAs script command for the script engine's active document. BuildHelp
 * describes one optional extension parameter and gives an example. Run reads the first parameter,
 * defaulting to "pdf", and maps it case-insensitively to a SaveAsType, throwing for anything
 * unmatched. It then passes that type, together with settings built from fixed constructor
 * arguments, field by field to Redline.Core.SaveAs.
 */
using System;
using System.Collections.Generic;
using Mirilix.Script;
using SaveAsType = Mirilix.Framework.SaveAsType;

namespace Mirilix.Windows.Dialogs.Script.Commands
{
    using Redline = Mirilix.Framework.Redline;

    public class SCmdSaveAs : Mirilix.Script.Commands.ASCmd
    {
        #region Constants

        public const string NAME = "SaveAs";
        public const string NAME_LOWER = "saveas";
        public const Mirilix.Script.Commands.ScriptCmdTypeEnum CMD_TYPE = Mirilix.Script.Commands.ScriptCmdTypeEnum.SaveAs;

        #endregion

        #region Properties

        public override Mirilix.Script.Commands.ScriptCmdTypeEnum CmdType => CMD_TYPE;

        #endregion

        #region Methods

        public static Mirilix.Script.Commands.HelpSCmd BuildHelp()
        {
            Mirilix.Script.Commands.HelpSCmd hp = new Mirilix.Script.Commands.HelpSCmd(NAME, CMD_TYPE, "Launches the Save As Window");
            // The declared default "pdf" matches the fallback Run uses when no parameter is given.
            hp.AddParam("pExt", Mirilix.Script.Commands.SCmdParamType.String, true, "pdf", "File extension (\"pdf\", \"txt\", \"jpeg\", \"gif\", \"bmp\", \"png\", \"tiff\", \"docx\", \"doc\", \"rtf\", \"html\", \"xlsx\", \"xls\", or \"pptx\")");

            hp.AddExample(Mirilix.Script.Commands.SCmdExampleType.Script, "SaveAs(\"tiff\")");

            return hp;
        }

        #endregion

        #region Constructor

        public SCmdSaveAs(ScriptEngine pScriptEngine, string pCmd, List<string> pParms) : base(pScriptEngine, pCmd, pParms)
        {
        }

        #endregion

        #region Run

        public override bool Run()
        {
            // The run is reported before any parameter is examined, so a run that later throws for
            // an unsupported extension has still been reported.
            base.ReportRun();

            string ext = "pdf";

            // Only the first parameter is read and any extra ones are ignored; with none, the
            // format stays PDF.
            if (m_oParameters.Count >= 1)
            {
                ext = m_oParameters[0];
            }
             
            SaveAsType typeSaveAs;
            // ToLowerInvariant makes the match case-insensitive in any culture, so "TIFF" and
            // "tiff" select the same format.
            switch (ext.ToLowerInvariant())
            {
                case "pdf":
                    typeSaveAs = SaveAsType.PDF;
                    break;
                case "txt":
                    typeSaveAs = SaveAsType.TXT;
                    break;
                case "jpeg":
                    typeSaveAs = SaveAsType.JPEG;
                    break;
                case "gif":
                    typeSaveAs = SaveAsType.GIF;
                    break;
                case "bmp":
                    typeSaveAs = SaveAsType.BMP;
                    break;
                case "png":
                    typeSaveAs = SaveAsType.PNG;
                    break;
                case "tiff":
                    typeSaveAs = SaveAsType.TIFF;
                    break;
                case "docx":
                    typeSaveAs = SaveAsType.DOCX;
                    break;
                case "rtf":
                    typeSaveAs = SaveAsType.RTF;
                    break;
                case "html":
                    typeSaveAs = SaveAsType.HTML;
                    break;
                case "xlsx":
                    typeSaveAs = SaveAsType.XLSX;
                    break;
                case "pptx":
                    typeSaveAs = SaveAsType.PPTX;
                    break;
                // Any value not listed lands here; for example, "jpg" throws "Unsupported
                // Extension: jpg" because only "jpeg" is matched.
                default:
                    throw new System.Exception("Unsupported Extension: " + ext);
            }

            DradeZa.Document doc = m_oScriptEngine.ActiveDocument;
            // The settings come from fixed arguments rather than script parameters, so the
            // extension is the only value a script controls.
            SaveAsSettings pSettings = new SaveAsSettings(true, null, false, null, null, false, false, false, false);
            Redline.Core.SaveAs(doc, typeSaveAs, pSettings.Prompt, pSettings.FileName, pSettings.FDFNoPassword, pSettings.FDFFieldList, pSettings.SelectedPages, pSettings.MarkupsOnly, pSettings.UseActiveDMS, pSettings.DisableDMS, pSettings.RestoreDirectory, pSettings.Rect);

            // An unsupported extension leaves by exception rather than by returning false.
            return true;
        }

        #endregion
    }
}
