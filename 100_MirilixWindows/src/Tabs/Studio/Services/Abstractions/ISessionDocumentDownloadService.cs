/*
 * Download and verify methods for each session response type: document, 3D views, sequences,
 * markups and markup resources; verification returns a bool, download returns nothing.
 */
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    using Markup = Mirilix.Studio.Data.ResponseObjects.Markup;
    /// <summary>
    /// Markup in these signatures is the alias for the response-objects Markup type.
    /// </summary>
    public interface ISessionDocumentDownloadService
    {
        void DownloadDocument(FileProperty response);
        void DownloadViews(Annotation3DView response);
        void DownloadSequences(Sequence response);
        void DownloadMarkups(Markup response);
        void DownloadMarkupResources(MarkupResource response);
        bool VerifyDocument(FileProperty response);
        bool VerifyViews(Annotation3DView response);
        bool VerifySequences(Sequence response);
        bool VerifyMarkups(Markup response);
        bool VerifyMarkupResources(MarkupResource response);
    }
}
