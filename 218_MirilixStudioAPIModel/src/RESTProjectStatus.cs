/*
 * Project states; Deleted shares the value 4 with the document status enum.
 */
namespace Mirilix.Studio.API.Model
{
    public enum RESTProjectStatus
    {
        Active = 0,
        Deleted = 4
    }
}
