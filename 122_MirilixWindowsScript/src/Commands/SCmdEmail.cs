using System.Collections.Generic;

using DradeZa;
using Mirilix.Script;
using Mirilix.Script.Commands;
using Mirilix.Core.Utilities.IO;
using Mirilix.Windows.Utilities;

namespace Mirilix.Windows.Script.Commands
{
    /// <summary>
    /// Implementation of GUI Email Command.
    /// </summary>
    class SCmdEmail : ASCmd
    {
        /// <summary>
        /// Name of the command.
        /// </summary>
        public const string NAME = "Email";

        /// <summary>
        /// Command name in lower case, used for case-insensitive comparison.
        /// </summary>
        public const string NAME_LOWER = "email";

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
        #region Help

        /// <summary>
        /// Build the Help
        /// </summary>
        internal static HelpSCmd BuildHelp()
        {
            var help = new HelpSCmd(
                NAME,
                CMD_TYPE,
                "Launches an Email window with the active document attached.");

            help.AddParam("pTo", SCmdParamType.String, true, "", "Email address of recipient, use ';' to delimit multiple addresses");
            help.AddParam("pSubject", SCmdParamType.String, true, "", "Email subject");
            help.AddParam("pBody", SCmdParamType.String, true, "", "Email body");
            help.AddExample(SCmdExampleType.Valid, "Email()");
            help.AddExample(SCmdExampleType.Valid, "Email(\"support@company.example\")");

            return help;
        }
        #endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pScriptEngine">Script Engine in control.</param>
        /// <param name="pCmd">Command.</param>
        /// <param name="pParms">Parameters.</param>
        public SCmdEmail(ScriptEngine pScriptEngine, string pCmd, List<string> pParms)
            : base(pScriptEngine, pCmd, pParms)
        {
            // do nothing
        }

        /// <returns>True on success otherwise false.</returns>
        public override bool Run()
        {
            ReportRun();

            string to = string.Empty;
            // Each later parameter is read only when every earlier one is present, so a subject
            // cannot be given without a recipient.
            if (m_oParameters.Count >= 1)
                to = m_oParameters[0];

            string subject = string.Empty;
            if (m_oParameters.Count >= 2)
                subject = m_oParameters[1];

            string body = string.Empty;
            if (m_oParameters.Count >= 3)
                body = m_oParameters[2];
            
            Document doc = m_oScriptEngine.ActiveDocument;
            // The temporary name is derived from the document's own file name with a .pdf
            // extension, so the attachment is always a PDF whatever the source format.
            string tempFile = AFileSource.GetTempFile(doc.FullFileName, ".pdf");
            // Flattening bakes annotations and form fields into the saved copy; when the save
            // fails no window opens, yet Run still returns true.
            if (doc.SaveAsTempFile(tempFile, Document.SaveTypeEnum.Flatten))
            {
                List<string> toList = null;
                // An empty recipient string leaves the list null, so the window opens with no
                // address filled in.
                if (!string.IsNullOrEmpty(to))
                    toList = EmailAttachment.NormalizeEmail(to);

                // Parameters map positionally: first is recipients, second subject, third body;
                // missing ones stay empty strings.
                EmailAttachment.Email(Redline.Core.ParentWindow.Handle, toList, null, null, subject, body, tempFile);
            }

            return true;
        }
    }
}
