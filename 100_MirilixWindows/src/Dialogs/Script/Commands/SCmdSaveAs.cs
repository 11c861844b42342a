using System;
using System.Collections.Generic;
using DradeZa;
using Mirilix.Script;
using Mirilix.Script.Commands;

namespace Mirilix.Windows.Dialogs.Script.Commands
{
    /// <summary>
    /// The Save As scripting command lets you launch the Save As window, which provides quick access to exporting options.
    /// </summary>
    /// <example>
    /// SaveAs(pType)
    /// </example>
    public class SCmdSaveAs : ASCmd
    {
        /// <summary>
        /// The name of the Save As command.
        /// </summary>
        public const string NAME = "SaveAs";
        /// <summary>
        /// The lowercase name of the Save As command.
        /// </summary>
        public const string NAME_LOWER = "saveas";
        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Regular;

        /// <summary>
        /// The command type.
        /// </summary>
        public override ScriptCmdTypeEnum CmdType
        {
            get
            {
                return CMD_TYPE;
            }
        }

        /// <summary>
        /// Help metadata for the script help. The single parameter defaults to "pdf", the same
        /// fallback Run uses when no argument is given.
        /// </summary>
        public static HelpSCmd BuildHelp()
        {
            HelpSCmd oHelp = new HelpSCmd(NAME, ScriptCmdTypeEnum.Regular, "Launches the Save As Window");
            oHelp.AddParam(
                "pExt",
                SCmdParamType.String,
                Required: true,
                nDefaultValue: "pdf",
                pHelpText: "File extension (\"pdf\", \"txt\", \"jpeg\", \"gif\", \"bmp\", \"png\", \"tiff\", \"docx\", \"doc\", \"rtf\", \"html\", \"xlsx\", \"xls\", or \"pptx\")"
                );
            oHelp.AddExample(SCmdExampleType.Example, NAME + "(\"tiff\")");
            return oHelp;
        }

        /// <summary>
        /// Constructor for the Save As command.
        /// </summary>
        /// <param name="pScriptEngine">The scripting engine that will run this command.</param>
        public SCmdSaveAs(ScriptEngine pScriptEngine, string pCmd, System.Collections.Generic.List<string> pParms) : base(pScriptEngine, pCmd, pParms) { }

        /// <summary>
        /// Runs the command (equivalent to launching the Save As window).
        /// </summary>
        /// <returns>True if successful; false otherwise.</returns>
        public override bool Run()
        {
            ReportRun();
            String Ext = "pdf";
            // Only the first parameter is read, and any further ones are ignored. With no
            // parameters the export type stays PDF.
            if (m_oParameters.Count >= 1)
                Ext = m_oParameters[0];
            SaveAsType SaveType;
            // The extension is lowercased with the invariant culture before matching, so "TIFF" and
            // "tiff" select the same type.
            switch (Ext.ToLowerInvariant())
            {
                case "pdf":
                    SaveType = SaveAsType.PDF;
                    break;
                case "txt":
                    SaveType = SaveAsType.TXT;
                    break;
                case "jpeg":
                    SaveType = SaveAsType.JPEG;
                    break;
                case "gif":
                    SaveType = SaveAsType.GIF;
                    break;
                case "bmp":
                    SaveType = SaveAsType.BMP;
                    break;
                case "png":
                    SaveType = SaveAsType.PNG;
                    break;
                case "tiff":
                    SaveType = SaveAsType.TIFF;
                    break;
                case "docx":
                    SaveType = SaveAsType.DOCX;
                    break;
                case "rtf":
                    SaveType = SaveAsType.RTF;
                    break;
                case "html":
                    SaveType = SaveAsType.HTML;
                    break;
                case "xlsx":
                    SaveType = SaveAsType.XLSX;
                    break;
                case "pptx":
                    SaveType = SaveAsType.PPTX;
                    break;
                // Any extension not matched above throws out of Run instead of returning false.
                // The message includes the text exactly as the script passed it.
                default:
                    throw new Exception("Unsupported Extension: " + Ext);
            }

            // Exports whatever document is active in the script engine when the command runs.
            Document pDoc = m_oScriptEngine.ActiveDocument;
            SaveAsSettings pSaveAsSettings = new SaveAsSettings(true);
            Redline.Core.SaveAs(pDoc, SaveType, pSaveAsSettings);

            // True means SaveAs was called. The result of the export itself is not inspected here.
            return true;
        }
    }
}
