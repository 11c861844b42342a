/*
 * Declares four document-compare view actions that an implementer performs on request.
 */
namespace Mirilix.Revu.Model.Core
{
    public interface ICompareDocsExternalFeatureProvider
    {
        void SplitActiveDocument();
        void EnableSync();
        void ViewOneFullPage();
        void EnableDimmer();
    }
} 
