/*
 * Builds the fixed set of components shown on the dynamic properties toolbar for a drawing
 * document. Each component receives the document and the name of the property it reads. The names
 * are taken with nameof, so renaming a document property breaks the build here. The list order is
 * the order exposed through Components. The version picker gets its own SheetVersionsDataSource
 * over the same document, and the context is used only for its interaction manager.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    internal class StudioDrawingDocumentDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        /// <summary>
        /// Each toolbar instance wraps one document, and every component in its list reads from
        /// that document.
        /// </summary>
        public StudioDrawingDocumentDynamicPropertiesToolbar(IStudioDrawingDocumentModel pDoc, IRevuContextModel pContext)
        {
            // _components is readonly and still unassigned at this point, so the check always
            // passes and each instance builds its own list of eleven components.
            if (_components == null)
                _components = new List<BaseDynamicPropertiesToolbarComponent>
                {
                    new StudioProjectDrawingInfoDynamicPropertiesToolbarComponent(pDoc, nameof(pDoc.IsEditable)),
                    new LabeledTextDynamicPropertiesToolbarComponent(pDoc, nameof(pDoc.DrawingNumber), CoreLoc.Translated, nameof(CoreLoc.Translated.StrDrawingNumberColon), true),
                    new LabeledTextDynamicPropertiesToolbarComponent(pDoc, nameof(pDoc.Discipline), CoreLoc.Translated, nameof(CoreLoc.Translated.StrDisciplineColon), true),
                    new LabeledTextDynamicPropertiesToolbarComponent(pDoc, nameof(pDoc.Title), CoreLoc.Translated, nameof(CoreLoc.Translated.StrTitle2), true),
                    new LabeledTextDynamicPropertiesToolbarComponent(pDoc, nameof(pDoc.Revision), CoreLoc.Translated, nameof(CoreLoc.Translated.StrRevisionColon), true),
                    new StudioProjectDrawingVersionsDynamicPropertiesToolbarComponent(new SheetVersionsDataSource(pDoc), nameof(SheetVersionsDataSource.VersionItems), nameof(SheetVersionsDataSource.SelectedVersionItemTitle)),
                    new LabeledTextDynamicPropertiesToolbarComponent(pDoc, nameof(pDoc.ProjectName), CoreLoc.Translated, nameof(CoreLoc.Translated.StrProjectColon), true),
                    new LabeledTextDynamicPropertiesToolbarComponent(pDoc, nameof(pDoc.ProjectId), CoreLoc.Translated, nameof(CoreLoc.Translated.StrIDColon), true),
                    new StudioDrawingsCreateLinkDynamicPropertiesToolbarComponent(pContext.InteractionManager, pDoc, CoreLoc.Translated, nameof(CoreLoc.Translated.StrCreateLink), CoreLoc.Translated.StrCreateLink),
                    new TextDynamicPropertiesToolbarComponent(pDoc, nameof(pDoc.UpdatingText), null, null),
                    new ProgressSpinnerDynamicPropertiesToolbarComponent(pDoc, nameof(pDoc.IsUpdating))
                };
        }

        /// <summary>
        /// The list is held as a List but published only as IEnumerable through Components, so
        /// callers cannot add or remove entries through the property's type.
        /// </summary>
        private readonly List<BaseDynamicPropertiesToolbarComponent> _components;
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components => _components;

        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
