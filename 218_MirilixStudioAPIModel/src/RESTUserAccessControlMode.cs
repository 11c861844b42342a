/*
 * Two enums with identical names and values, so casting between them keeps the meaning.
 */
namespace Mirilix.Studio.API.Model
{
    public enum RESTUserAccessControlMode
    {
        OpenAccess = 0,
        ClosedAccess = 1
    }

    public enum UserAccessControlModeEnum
    {
        OpenAccess = 0,
        ClosedAccess = 1
    }
}
