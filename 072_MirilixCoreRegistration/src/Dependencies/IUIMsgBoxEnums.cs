using Mirilix.Core.Logger;

namespace Mirilix.Core.Registration.Dependencies
{
    /// <summary>
    /// Toolkit-neutral enums, so callers need no reference to Windows Forms.
    /// </summary>
    public class IUIMsgBoxEnums
    {
        public enum MSGBOX_BUTTONS
        {
            ABORT_RETRY_IGNORE,
            OK,
            OK_CANCEL,
            RETRY_CANCEL,
            YES_NO,
            YES_NO_CANCEL
        };

        /// <summary>
        /// Several values are synonyms; WinMsgBox maps them onto four icon kinds.
        /// </summary>
        public enum MSGBOX_ICON
        {
            NONE,        // no icon
            ASTERISK,
            ERROR,       // same as STOP
            EXCLAMATION,
            HAND,        // same as STOP
            INFORMATION, // same as ASTERISK
            QUESTION,
            STOP,
            WARNING      // same as EXCLAMATION
        };

        // Help topic ids passed as iHelpID; AccessLicense (FormRegistration2) takes the default topic id 10.
        public enum MsgBoxIDs
        {
            AccessLicense = 10
        };

    }
}
