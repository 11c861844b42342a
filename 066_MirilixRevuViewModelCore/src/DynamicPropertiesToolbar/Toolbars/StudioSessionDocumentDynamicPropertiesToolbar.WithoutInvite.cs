/*
 * Builds the fixed list of info components shown for a studio session document. It holds a
 * document-info component followed by four labeled text entries, each given one property name
 * together with the document or its page collection. Everything is created once in the constructor
 * and exposed unchanged through Components.
 */
using System.Collections.Generic;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    public class StudioSessionDocumentDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        /// <summary>
        /// Exposes the backing list as IEnumerable, so enumeration yields the components in the
        /// order the constructor adds them.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components => _components;

        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }

        private readonly List<BaseDynamicPropertiesToolbarComponent> _components;

        /// <summary>
        /// The constructor reads document.DocumentInfo and document.Pages directly, so a null
        /// document throws here. Each labeled entry gets a source object, a property name as a
        /// string, the translation source and a resource key. Because the names are plain strings,
        /// the compiler does not catch a rename of SessionName, SessionId, FileName or Pages.Count
        /// on the model.
        /// </summary>
        public StudioSessionDocumentDynamicPropertiesToolbar(IStudioSessionDocumentModel document)
        {
            _components ??= new List<BaseDynamicPropertiesToolbarComponent>
            {
                new LocalOrNetworkPDFDocumentInfoComponent(
                    document.DocumentInfo, 
                    "TODO"),
                new
                    LabeledTextDynamicPropertiesToolbarComponent(
                        document,
                        "SessionName",
                        CoreLoc.Translated,
                        "StrSessionColon",
                        false),
                new
                    LabeledTextDynamicPropertiesToolbarComponent(
                        document,
                        "SessionId",
                        CoreLoc.Translated,
                        "StrIDColon",
                        false),
                new LabeledTextDynamicPropertiesToolbarComponent(
                        document,
                        "FileName",
                        CoreLoc.Translated,
                        "StrNameColon",
                        false),
                new LabeledTextDynamicPropertiesToolbarComponent(
                        document.Pages,
                        "Count",
                        CoreLoc.Translated,
                        "StrPagesColon",
                        false)
            };
        }
    }
}
