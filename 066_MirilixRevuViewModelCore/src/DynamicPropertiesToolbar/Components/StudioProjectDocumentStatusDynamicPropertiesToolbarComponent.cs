using System.Windows.Input;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The check-out status of a Studio project document, read at the status path of its source,
    /// with the file actions the source offers (check out, check in, undo check-out, replace,
    /// revert and update the server copy).
    /// </summary>
    public class StudioProjectDocumentStatusDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public StudioProjectDocumentStatusDynamicPropertiesToolbarComponent(IStudioProjectDocumentSource documentSource, string statusBindingPath)
            : base(documentSource, tooltipText: CoreLoc.Translated.StrDocument)
        {
            DocumentSource = documentSource;
            StatusPath = statusBindingPath;
        }

        public IStudioProjectDocumentSource DocumentSource { get; }
        public string StatusPath { get; }
        public ICommand CheckOutFileCommand => DocumentSource?.CheckOutFileCommand;
        public ICommand CheckInFileCommand => DocumentSource?.CheckInFileCommand;
        public ICommand UndoCheckOutCommand => DocumentSource?.UndoCheckOutCommand;
        public ICommand ReplaceFileCommand => DocumentSource?.ReplaceFileCommand;
        public ICommand RevertChangesCommand => DocumentSource?.RevertChangesCommand;
        public ICommand UpdateServerCopyCommand => DocumentSource?.UpdateServerCopyCommand;
    }
}
