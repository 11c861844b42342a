/*
 * A toolbar component for extracting an attachment, shown with the localized StrExtractEllipsis
 * tooltip. It also keeps a path that names where to read whether an attachment exists.
 */
using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class ExtractAttachmentDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public ExtractAttachmentDynamicPropertiesToolbarComponent(object sourceObject, string hasAttachmentPath, string canEditPath)
            : base(sourceObject, canEditPath: canEditPath, tooltipText: CoreLoc.Translated.StrExtractEllipsis)
        {
            // The path is stored unchanged; its meaning depends on whoever reads it.
            HasAttachmentPath = hasAttachmentPath;
        }

        public string HasAttachmentPath { get; }
    }
}
