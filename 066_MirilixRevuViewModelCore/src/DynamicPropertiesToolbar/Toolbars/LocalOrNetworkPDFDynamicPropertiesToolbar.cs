/*
 * Builds the toolbar for a PDF document. It shows document info, the name, the page count, a
 * blank-page insert control and a document security component. The components read the document
 * model and its DocumentInfo, Pages and DocumentSecurity members, and only the insert control uses
 * the Revu context.
 */
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Core.Localization;
using System.Collections.Generic;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    public class LocalOrNetworkPDFDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        private readonly List<BaseDynamicPropertiesToolbarComponent> _components;

        public LocalOrNetworkPDFDynamicPropertiesToolbar(IDocumentModel document, IRevuContextModel revuContext)
        {
            if(_components == null)
            {
                // The page-count label binds Count on document.Pages, not on the document. A Pages
                // value of null would break here.
                _components = new List<BaseDynamicPropertiesToolbarComponent>
                {
                    new LocalOrNetworkPDFDocumentInfoComponent(document.DocumentInfo, "TODO"),
                    new LabeledTextDynamicPropertiesToolbarComponent(document, "Name", CoreLoc.Translated, "StrNameColon", false),
                    new LabeledTextDynamicPropertiesToolbarComponent(document.Pages, "Count", CoreLoc.Translated, "StrPagesColon", false),
                    new InsertBlankPageComponent(document, "IsEditable", "IsViewMode", revuContext),
                    new DocumentSecurityDynamicPropertiesToolbarComponent(document.DocumentSecurity, "TODO")
                };
            }
        }

        /// <summary>
        /// Returns the same list instance on every read.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components => _components;
        /// <summary>
        /// Not assigned by this class, so it reads null.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
