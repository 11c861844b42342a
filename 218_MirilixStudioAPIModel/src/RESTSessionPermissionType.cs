/*
 * Session permission codes 0 to 9, carried as PermissionDto.Type integers.
 */
namespace Mirilix.Studio.API.Model
{
    public enum RESTSessionPermissionType
    {
        SaveCopy = 0,
        PrintCopy = 1,
        Markup = 2,
        AddDocuments = 3,
        ManagePermissions = 4,
        ReplaceDocumentContent = 5,
        Invite = 6,
        ManageAttendees = 7,
        /// <summary>
        /// This is 8 here but 9 in RESTProjectPermissionType.
        /// </summary>
        FullControl = 8,
        MarkupAlert = 9
    }
}
