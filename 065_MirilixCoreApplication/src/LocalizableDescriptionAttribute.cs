/*
 * Turns a keyword string into localized display text for a DescriptionAttribute. The constructor
 * matches the keyword case-sensitively against a fixed set and stores the matching
 * CoreLoc.Translated string in DescriptionValue, which Description then returns. The text is
 * looked up when the attribute object is constructed, so it reflects the localization in effect at
 * that moment rather than each time Description is read. A keyword outside the list leaves
 * DescriptionValue at the base class default.
 */
using System.ComponentModel;

using Mirilix.Core.Localization;

namespace Mirilix.Core.Application
{
    public class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        public LocalizableDescriptionAttribute(string pPermissionType)
        {
            switch (pPermissionType)
            {
                // Permission keywords map to full sentences describing what attendees may do,
                // unlike the one-word labels further down.
                case "SaveAs":
                    DescriptionValue = CoreLoc.Translated.StrAttendeesHaveTheSaveAsOptionEnabledForAllSessionDocuments;
                    break;
                case "Print":
                    DescriptionValue = CoreLoc.Translated.StrAttendeesCanPrintAllSessionDocuments;
                    break;
                case "Markup":
                    DescriptionValue = CoreLoc.Translated.StrAttendeesCanMarkupAllSessionDocuments;
                    break;
                case "MarkupAlert":
                    DescriptionValue = CoreLoc.Translated.StrAttendeesCanSendMarkupAlerts;
                    break;
                case "AddDocuments":
                    DescriptionValue = CoreLoc.Translated.StrAttendeesCanUploadDocumentsToASession;
                    break;
                case "FullControl":
                    DescriptionValue = CoreLoc.Translated.StrAttendeesHaveFullAdministrativeRights;
                    break;
                case "Allow":
                    DescriptionValue = CoreLoc.Translated.StrAllow;
                    break;
                case "Deny":
                    DescriptionValue = CoreLoc.Translated.StrDeny;
                    break;
                case "Pending":
                    DescriptionValue = CoreLoc.Translated.StrPending;
                    break;
                // Group, SessionGroup and ProjectGroup all receive the same StrGroup text, so they
                // look identical once displayed.
                case "User":
                    DescriptionValue = CoreLoc.Translated.StrUser;
                    break;
                case "RestrictedUser":
                    DescriptionValue = CoreLoc.Translated.StrRestrictedUser;
                    break;
                case "Group":
                    DescriptionValue = CoreLoc.Translated.StrGroup;
                    break;
                case "SessionGroup":
                    DescriptionValue = CoreLoc.Translated.StrGroup;
                    break;
                case "ProjectGroup":
                    DescriptionValue = CoreLoc.Translated.StrGroup;
                    break;
                case "Created":
                    DescriptionValue = CoreLoc.Translated.StrCreated;
                    break;
                case "Joined":
                    DescriptionValue = CoreLoc.Translated.StrJoined;
                    break;
                case "Archived":
                    DescriptionValue = CoreLoc.Translated.StrArchived;
                    break;
                case "Invited":
                    DescriptionValue = CoreLoc.Translated.StrInvited;
                    break;
                case "Available":
                    DescriptionValue = CoreLoc.Translated.StrAvailable;
                    break;
                // CheckedOut shows the locked-by-other-user text while CheckedOutByMe shows the
                // plain checked-out text, so these keywords are not labelled after their own
                // names.
                case "CheckedOut":
                    DescriptionValue = CoreLoc.Translated.StrLockedByOtherUser;
                    break;
                case "CheckedOutByMe":
                    DescriptionValue = CoreLoc.Translated.StrCheckedOut;
                    break;
                // InSession shows the locked-by-session text rather than a text named after the
                // keyword.
                case "InSession":
                    DescriptionValue = CoreLoc.Translated.StrLockedBySession;
                    break;
                case "Added":
                    DescriptionValue = CoreLoc.Translated.StrAdded;
                    break;
                case "CheckedIn":
                    DescriptionValue = CoreLoc.Translated.StrCheckedIn;
                    break;
                case "Copy":
                    DescriptionValue = CoreLoc.Translated.StrCopy;
                    break;
                case "Move":
                    DescriptionValue = CoreLoc.Translated.StrMove;
                    break;
                case "Unknown":
                    DescriptionValue = CoreLoc.Translated.StrUnknown;
                    break;
                // Access levels, each mapped to its own translated label.
                case "Read":
                    DescriptionValue = CoreLoc.Translated.StrRead;
                    break;
                case "ReadWrite":
                    DescriptionValue = CoreLoc.Translated.StrReadWrite;
                    break;
                case "ReadWriteDelete":
                    DescriptionValue = CoreLoc.Translated.StrReadWriteDelete;
                    break;
                case "Hidden":
                    DescriptionValue = CoreLoc.Translated.StrHidden;
                    break;
                // UnSet is displayed as the inherit text.
                case "UnSet":
                    DescriptionValue = CoreLoc.Translated.StrInherit;
                    break;
            }
        }
    }
}
