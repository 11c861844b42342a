using System.Windows.Input;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// The document flyout of a Studio project document: created, modified, author and size from
    /// the document info, and the project's properties, version history and share-link actions.
    /// </summary>
    public class StudioProjectDocumentInfoDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public StudioProjectDocumentInfoDynamicPropertiesToolbarComponent(IStudioProjectDocumentModel document, string isEditableBindingPath)
            : base(document, canEditPath: isEditableBindingPath, tooltipText: CoreLoc.Translated.StrDocument)
        {
            CreatedPath = $"{nameof(IDocumentModel.DocumentInfo)}.{nameof(IDocumentInfoModel.Created)}";
            LastModifiedPath = $"{nameof(IDocumentModel.DocumentInfo)}.{nameof(IDocumentInfoModel.LastModified)}";
            AuthorPath = $"{nameof(IDocumentModel.DocumentInfo)}.{nameof(IDocumentInfoModel.Author)}";
            SizePath = $"{nameof(IDocumentModel.DocumentInfo)}.{nameof(IDocumentInfoModel.FileSize)}";
            ShowDocumentPropertiesCommand = new RelayCommand<object>(_ => document.DocumentSource?.ShowProperties());
            ShowVersionHistoryCommand = new RelayCommand<object>(_ => document.DocumentSource?.ShowVersionHistory());
            ShareLinkCommand = new RelayCommand<object>(_ => document.DocumentSource?.ShareLink());
        }

        public string CreatedPath { get; }
        public string LastModifiedPath { get; }
        public string AuthorPath { get; }
        public string SizePath { get; }
        public ICommand ShowDocumentPropertiesCommand { get; }
        public ICommand ShowVersionHistoryCommand { get; }
        public ICommand ShareLinkCommand { get; }
    }
}
