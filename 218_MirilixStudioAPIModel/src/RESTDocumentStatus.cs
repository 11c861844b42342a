/*
 * Document lifecycle codes; 1 to 3 are unused, so the values aren't sequential.
 */
namespace Mirilix.Studio.API.Model
{
    public enum RESTDocumentStatus
    {
        Active = 0,
        Deleted = 4,
        Creating = 5,
        Purged = 6
    }
}
