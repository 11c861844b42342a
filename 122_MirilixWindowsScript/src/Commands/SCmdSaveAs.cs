/*
 * Script command that turns an optional extension argument into a SaveAsType and passes the
 * engine's active document to the application's Save As routine. BuildHelp describes the single
 * optional pExt parameter with a "pdf" default. The constructor only forwards to the base class.
 * Run reads the first parameter, chooses the type in a switch and then starts the save.
 */
using System.Collections.Generic;
using Mirilix.Script;
using Mirilix.Script.Commands;
using Mirilix.Windows.UI;

namespace Mirilix.Windows.Script.Commands
{
    public class SCmdSaveAs : ASCmd
    {
        #region Fields

        /// <summary>
        /// Name of the command.
        /// </summary>
        public const string NAME = "SaveAs";

        /// <summary>
        /// Command name in lower case, used for case-insensitive comparison.
        /// </summary>
        public const string NAME_LOWER = "saveas";

        /// <summary>
        /// Enum value corresponding to this command.
        /// </summary>
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.GUI;

        /// <summary>
        /// Cmd type.
        /// </summary>
        public override ScriptCmdTypeEnum CmdType
        {
            get { return CMD_TYPE; }
        }

        #endregion Fields

        #region Help

        /// <summary>
        /// Build the Help
        /// </summary>
        internal static HelpSCmd BuildHelp()
        {
            var help = new HelpSCmd(
                NAME,
                CMD_TYPE,
                "Launches the Save As Window");

            help.AddParam("pExt", SCmdParamType.String, true, "pdf", "File extension (\"pdf\", \"txt\", \"jpeg\", \"gif\", \"bmp\", \"png\", \"tiff\", \"docx\", \"doc\", \"rtf\", \"html\", \"xlsx\", \"xls\", or \"pptx\")");
            help.AddExample(SCmdExampleType.Valid, "SaveAs(\"tiff\")");

            return help;
        }

        #endregion Help

        public SCmdSaveAs(
            ScriptEngine pScriptEngine,
            string pCmd,
            List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
        }

        /// <returns>True on success otherwise false.</returns>
        public override bool Run()
        {
            // Reported before any parameter is read, so a run is reported even when the extension
            // is later rejected.
            ReportRun();

            // With no parameters the extension stays "pdf", which matches the default given in
            // BuildHelp; parameters after the first are ignored.
            string ext = "pdf";
            if (m_oParameters.Count >= 1)
                ext = m_oParameters[0];

            // Every path through the switch either assigns this or throws, so this initial PDF
            // value is never the one used.
            SaveAsType type = SaveAsType.PDF;
            // Matching uses the invariant lower-case form, so "TIFF", "Tiff" and "tiff" all select
            // SaveAsType.TIFF.
            switch (ext.ToLowerInvariant())
            {
                case "pdf":
                    type = SaveAsType.PDF;
                    break;
                case "txt":
                    type = SaveAsType.TXT;
                    break;
                case "jpeg":
                    type = SaveAsType.JPEG;
                    break;
                case "gif":
                    type = SaveAsType.GIF;
                    break;
                case "bmp":
                    type = SaveAsType.BMP;
                    break;
                case "png":
                    type = SaveAsType.PNG;
                    break;
                case "tiff":
                    type = SaveAsType.TIFF;
                    break;
                case "docx":
                    type = SaveAsType.DOCX;
                    break;
                case "rtf":
                    type = SaveAsType.RTF;
                    break;
                case "html":
                    type = SaveAsType.HTML;
                    break;
                case "xlsx":
                    type = SaveAsType.XLSX;
                    break;
                case "pptx":
                    type = SaveAsType.PPTX;
                    break;
                default:
                    // An unlisted extension such as "bmpx" throws instead of making Run return
                    // false, so callers see this failure only as an exception.
                    throw new System.Exception("Unsupported Extension: " + ext);
            }

            // The document is read at run time, so the save applies to whichever document is
            // active when the command executes.
            var doc = m_oScriptEngine.ActiveDocument;
            var options = new SaveAsSettings(true, null, false, null, null, false, false, false, false);
            Redline.Core.SaveAs(doc, type, options);

            // Reached only when the switch found a type and SaveAs returned without throwing; Run
            // has no path that returns false.
            return true;
        }
    }
}
