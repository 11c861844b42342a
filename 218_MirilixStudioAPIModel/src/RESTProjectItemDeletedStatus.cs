/*
 * Deletion codes; 4 matches Deleted in the document and project status enums.
 */
namespace Mirilix.Studio.API.Model
{
    public enum RESTProjectItemDeletedStatus
    {
        Deleted = 4,
        DeletedDescendant = 6
    }
}
