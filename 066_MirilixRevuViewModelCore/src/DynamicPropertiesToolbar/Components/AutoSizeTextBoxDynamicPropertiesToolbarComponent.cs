/*
 * Describes the toolbar's auto-size control for a free-text annotation. It offers a command that
 * resizes the box, plus a path and a source object for an auto-size flag, and that source can be a
 * different object from the annotation.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class AutoSizeTextBoxDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public AutoSizeTextBoxDynamicPropertiesToolbarComponent(IAnnotationFreeTextModel sourceObject,
                                                                string canEditPath,
                                                                string pIsAutoSizePath,
                                                                object pAutoSizeSource) 
            : base(sourceObject, null, canEditPath, CoreLoc.Translated.StrAutosizeTextBox)
        {
            // The command ignores its parameter and calls AutoSizeTextBox on the annotation passed
            // to the constructor.
            AutoSizeCommand = new RelayCommand<object>(x => sourceObject.AutoSizeTextBox());
            IsAutoSizePath = pIsAutoSizePath;
            AutoSizeSource = pAutoSizeSource;
        }

        public System.Windows.Input.ICommand AutoSizeCommand { get; }

        public string IsAutoSizePath { get; }
        public object AutoSizeSource { get; }
    }
}
