using System.ComponentModel.DataAnnotations;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data;

namespace Mirilix.Windows.Tabs.Studio
{
    /// <summary>
    /// Checks of the names typed for the collaboration tab's projects, folders, files and sessions
    /// (each returns false, with the message to show, when the name cannot be used) and of the
    /// e-mail addresses typed to invite someone.
    /// </summary>
    public static class Validations
    {
        public static bool ValidateProjectName(string pName, out string pMessage)
        {
            return ValidateItemName(pName, CoreLoc.Translated.StrEnterProjectName, out pMessage);
        }

        public static bool ValidateFolderName(string pName, out string pMessage)
        {
            return ValidateItemName(pName, CoreLoc.Translated.StrEnterName, out pMessage);
        }

        public static bool ValidateFileName(string pName, out string pMessage)
        {
            return ValidateItemName(pName, CoreLoc.Translated.StrEnterName, out pMessage);
        }

        /// <summary>
        /// A session's name is shown, not stored as a path: any text but an empty one will do.
        /// </summary>
        public static bool ValidateSessionName(string pName, out string pMessage)
        {
            if (string.IsNullOrWhiteSpace(pName))
            {
                pMessage = CoreLoc.Translated.StrEnterNameForSession;
                return false;
            }
            pMessage = null;
            return true;
        }

        public static bool ValidateEmailNotEmpty(string pEmail)
        {
            return !string.IsNullOrWhiteSpace(pEmail);
        }

        public static bool ValidateEmailAddress(string pEmail)
        {
            return new EmailAddressAttribute().IsValid(pEmail);
        }

        /// <summary>
        /// Project items follow the server's rule for item names: not empty, and no character that
        /// no file name may hold.
        /// </summary>
        private static bool ValidateItemName(string pName, string pEmptyMessage, out string pMessage)
        {
            if (string.IsNullOrWhiteSpace(pName))
            {
                pMessage = pEmptyMessage;
                return false;
            }
            try
            {
                StudioUtilities.ValidateProjectName(pName);
            }
            catch (StudioException)
            {
                pMessage = CoreLoc.Translated.StrInvalidName;
                return false;
            }
            pMessage = null;
            return true;
        }
    }
}
