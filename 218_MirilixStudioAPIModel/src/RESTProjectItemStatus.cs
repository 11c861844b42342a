/*
 * Project item states, using the same 0 and 5 as RESTDocumentStatus's Active and Creating.
 */
namespace Mirilix.Studio.API.Model
{
    public enum RESTProjectItemStatus
    {
        Active = 0,
        Creating = 5
    }
}
