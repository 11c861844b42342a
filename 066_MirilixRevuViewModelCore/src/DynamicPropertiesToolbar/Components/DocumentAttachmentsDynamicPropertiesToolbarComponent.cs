/*
 * A file-attachments toolbar component with no source object, configured only by an edit path and
 * the localized StrFileAttachments tooltip.
 */
using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class DocumentAttachmentsDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public DocumentAttachmentsDynamicPropertiesToolbarComponent(string canEditPath) 
            : base(canEditPath: canEditPath,tooltipText: CoreLoc.Translated.StrFileAttachments) { }
    }
}
