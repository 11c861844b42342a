/*
 * A document-security toolbar component. It uses the security model as its source object and shows
 * the localized StrDocumentSecurity tooltip.
 */
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class DocumentSecurityDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public DocumentSecurityDynamicPropertiesToolbarComponent(IDocumentSecurityModel pDocumentSecurityModel, string canEdithPath) 
            : base(pDocumentSecurityModel, canEditPath: canEdithPath, tooltipText: CoreLoc.Translated.StrDocumentSecurity) { }

        /// <summary>
        /// A constant path string, returned fresh on each read, that is not taken from the
        /// constructor.
        /// </summary>
        public string HasSecurityPath => "HasSecurity";
    }
}
