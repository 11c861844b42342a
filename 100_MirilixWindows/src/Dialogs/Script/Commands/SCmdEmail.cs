/*
 * Implements the Email script command. Run takes up to three positional string arguments for
 * recipients, subject and body, saves the script's active document to a temporary flattened PDF,
 * and opens an email window with that file attached. BuildHelp supplies the help entry, and
 * ScriptManager registers both that entry and the factory that creates this command.
 */
using DradeZa;
using Mirilix.Script;
using Mirilix.Script.Commands;
using System.Collections.Generic;
using Revu = Mirilix.Windows.Revu;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Localization;

namespace Mirilix.Windows.Dialogs.Script.Commands
{
    using Redline = Mirilix.Framework.Redline;

    public class SCmdEmail : ASCmd
    {
        public const string NAME = "Email";
        /// <summary>
        /// This lower-case form is the key ScriptManager uses to match a command name and to
        /// register the help entry.
        /// </summary>
        public const string NAME_LOWER = "email";

        public const ScriptCmdTypeEnum CMD_TYPE = ScriptCmdTypeEnum.Document;

        public override ScriptCmdTypeEnum CmdType => CMD_TYPE;           

        public static HelpSCmd BuildHelp()
        {
            var pi_result = new HelpSCmd(NAME, CMD_TYPE, "Launches an Email window with the active document attached.");
            pi_result.AddParam("pTo", SCmdParamType.String, true, "",
                "Email address of recipient, use ';' to delimit multiple addresses");
            pi_result.AddParam("pSubject", SCmdParamType.String, true, "", "Email subject");
            pi_result.AddParam("pBody", SCmdParamType.String, true, "", "Email body");

            pi_result.AddExample(SCmdExampleType.Script, "Email()");
            pi_result.AddExample(SCmdExampleType.Script, $"Email(\"{CoreLoc.Regional.SupportEmail}\")");

            return pi_result;
        }

        public SCmdEmail(ScriptEngine pScriptEngine, string pCmd, List<string> pParms) : base(pScriptEngine, pCmd, pParms) { }

        public override bool Run()
        {
            ReportRun();

            string to = string.Empty;
            // Arguments are positional and each one is optional, so a call with one argument sets
            // only the recipients and leaves subject and body as empty strings.
            if (m_oParameters.Count >= 1)
            {
                to = m_oParameters[0];
            }
            string subject = string.Empty;
            if (m_oParameters.Count >= 2)
            {
                subject = m_oParameters[1];
            }
            string body = string.Empty;
            if (m_oParameters.Count >= 3)
            {
                body = m_oParameters[2];
            }

            var document = m_oScriptEngine.ActiveDocument;

            // The temp path is built from the document's full file name with a .pdf extension, and
            // the flattened save writes the attachment there.
            var filePath = AFileSource.GetTempFile(document.FullFileName, ".pdf"); 

            if (!document.SaveAsTempFile(filePath, Document.SaveTypeEnum.Flattened))
            {
                // A failed save ends the command with true, and no email window is shown.
                return true;
            }

            List<string> arrTo = null;
            // With no recipient argument arrTo stays null. Otherwise the ';'-delimited string goes
            // to NormalizeEmail, which returns the address list.
            if (!string.IsNullOrEmpty(to))
            {
                arrTo = EmailAttachment.NormalizeEmail(to);
            }
            EmailAttachment.Email(Redline.Core.ParentWindow.Handle, arrTo, null, null, subject, body, filePath);

            return true;
        }
    }
}
