/*
 * A document-info toolbar component for a local or network PDF. It uses the document info model as
 * its source and fixes four property-name paths.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class LocalOrNetworkPDFDocumentInfoComponent : BaseDynamicPropertiesToolbarComponent
    {
        public LocalOrNetworkPDFDocumentInfoComponent(IDocumentInfoModel documentInfo, string canEditPath)
            : base(documentInfo, canEditPath: canEditPath, tooltipText: CoreLoc.Translated.StrDocument)
        {
            // These are constant strings, not parameters, so they must match the member names that
            // consumers read on the document info model.
            CreatedPath = "Created";
            LastModifiedPath = "LastModified";
            AuthorPath = "Author";
            SizePath = "FileSize";
        }

        public string CreatedPath { get; }
        public string LastModifiedPath { get; }
        public string AuthorPath { get; }
        public string SizePath { get; }
    }
}
