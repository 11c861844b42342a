/*
 * Option flags for resynchronizing the model; by default, RebuildAnnotationGroups is false.
 */
namespace Mirilix.Revu.Model.PDF.Core.DocumentModels
{
    public struct ReSyncModelOptions
    {
        public bool RebuildAnnotationGroups;
    }
}
