// IPageModel.Annotations is one; 189's page and document annotation collections implement it beside
// IReadonlyAnnotationsCollection, whose members callers use.
namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels
{
    public interface IAnnotationsCollection : IReadonlyAnnotationsCollection
    {
    }
}
