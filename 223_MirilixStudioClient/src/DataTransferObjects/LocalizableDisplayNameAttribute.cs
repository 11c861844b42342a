/*
 * Supplies the localized caption that a DisplayNameAttribute reports for a project or session
 * permission. Each constructor switches on the permission and writes a CoreLoc.Translated string
 * into the base DisplayNameValue, which the inherited DisplayName property returns. The text is
 * read when reflection constructs the attribute. It pairs with LocalizableDescriptionAttribute,
 * which supplies the longer explanatory sentence for the same permission values.
 */
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Data;
using System.ComponentModel;
using Mirilix.Core.Localization;

namespace Mirilix.Studio.Client.DataTransferObjects
{
    public class LocalizableDisplayNameAttribute : DisplayNameAttribute
    {
		/// <summary>
		/// Maps project permissions to short captions; for example, ReviseFiles becomes
		/// StrEditFiles and UndoCheckouts becomes StrRevokeCheckOut_1, so a caption need not echo
		/// its enum name.
		/// </summary>
		public LocalizableDisplayNameAttribute(ProjectPermissionType pType)
		{
			switch(pType)
			{
                case ProjectPermissionType.AddItems:
                    DisplayNameValue = CoreLoc.Translated.StrAddFilesAndFolders;
					break;
                case ProjectPermissionType.DeleteItems:
                    DisplayNameValue = CoreLoc.Translated.StrDeleteFilesAndFolders;
					break;
                case ProjectPermissionType.RenameItems:
                    DisplayNameValue = CoreLoc.Translated.StrRenameFilesAndFolders;
					break;
                case ProjectPermissionType.ReviseFiles:
                    DisplayNameValue = CoreLoc.Translated.StrEditFiles;
					break;
                case ProjectPermissionType.Invite:
                    DisplayNameValue = CoreLoc.Translated.StrSendInvitations;
                    break;
                case ProjectPermissionType.ManageParticipants:
                    DisplayNameValue = CoreLoc.Translated.StrManageUserAccess;
                    break;
                case ProjectPermissionType.ManagePermissions:
                    DisplayNameValue = CoreLoc.Translated.StrManagePermissions;
                    break;
                case ProjectPermissionType.CreateSessions:
                    DisplayNameValue = CoreLoc.Translated.StrSendFilesToSessions;
                    break;
                case ProjectPermissionType.UndoCheckouts:
                    DisplayNameValue = CoreLoc.Translated.StrRevokeCheckOut_1;
                    break;
                case ProjectPermissionType.FullControl:
                    DisplayNameValue = CoreLoc.Translated.StrFullControl;
                    break;
                case ProjectPermissionType.SaveCopy:
                    DisplayNameValue = CoreLoc.Translated.StrFeatureSaveAs;
                    break;
                case ProjectPermissionType.ShareItems:
                    DisplayNameValue = CoreLoc.Translated.StrShareItems;
                    break;
                // ManageDrawings gets the literal "ManageDrawings" rather than translated text, so
                // this caption is the same in every language.
                case ProjectPermissionType.ManageDrawings:
                    DisplayNameValue = "ManageDrawings";
                    break;
                // Project permissions without a case keep the empty caption set by
                // DisplayNameAttribute's parameterless constructor.
                default:
                    break;
			}
		}

		/// <summary>
		/// Session captions reuse some project captions: SaveCopy shares StrFeatureSaveAs and
		/// FullControl shares StrFullControl with the project overload.
		/// </summary>
		public LocalizableDisplayNameAttribute(SessionPermissionType pType)
		{
            switch (pType)
            {
                case SessionPermissionType.SaveCopy:
                    DisplayNameValue = CoreLoc.Translated.StrFeatureSaveAs;
					break;
                case SessionPermissionType.PrintCopy:
                    DisplayNameValue = CoreLoc.Translated.StrFeaturePrint;
					break;
                case SessionPermissionType.Markup:
                    DisplayNameValue = CoreLoc.Translated.StrMarkup;
					break;
                case SessionPermissionType.MarkupAlert:
                    DisplayNameValue = CoreLoc.Translated.StrMarkupAlert;
					break;
                case SessionPermissionType.AddDocuments:
                    DisplayNameValue = CoreLoc.Translated.StrAddDocuments;
					break;
                case SessionPermissionType.FullControl:
                    DisplayNameValue = CoreLoc.Translated.StrFullControl;
					break;
				// Unmatched session permissions also keep the empty base caption.
				default:
					break;
			}
		}
	}
}
