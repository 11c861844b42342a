/*
 * Builds a toolbar button component whose command switches the interaction manager into the
 * add-link interaction. The command can run only while an interaction manager exists and the
 * drawing document model reports CanAddLinks. The localization source, label path and CanAddLinks
 * property name are kept in public fields for the view to read.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class StudioDrawingsCreateLinkDynamicPropertiesToolbarComponent : ButtonDynamicPropertiesToolbarComponent
    {
        public object LocalizationSource;
        public string LabelBindingPath;
        public string CanAddLinkPath;
        public IBBCommand CreateLinkCommand;

        public StudioDrawingsCreateLinkDynamicPropertiesToolbarComponent(IInteractionManager interactionManager, IStudioDrawingDocumentModel documentModel, object localizationSource, string labelBindingPath, string toolTipText)
            : base(documentModel, null, null, toolTipText, null)
        {
            LocalizationSource = localizationSource;
            LabelBindingPath = labelBindingPath;
            // nameof yields the literal "CanAddLinks", so the stored name follows any rename of
            // the interface property.
            CanAddLinkPath = nameof(IStudioDrawingDocumentModel.CanAddLinks);

            // Both lambdas capture the constructor arguments, and the predicate reads CanAddLinks
            // each time it is evaluated rather than once at construction.
            CreateLinkCommand = new RelayCommand<object>(x => 
                interactionManager.SetCurrentInteraction(Mirilix.Revu.Model.Core.ApplicationModel.InteractionKeys.AddLink), 
                x => interactionManager != null && documentModel.CanAddLinks);
        }
    }
}
