using System.Windows.Input;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

/// <summary>
/// The Studio Project Document Source is a special source where the backend of the document handles calls for the source,
/// therefore, all we need to do here is expose the appropriate calls.
/// </summary>
public interface IStudioProjectDocumentSource
{
    /// <summary>
    /// Name and id of the cloud project that holds this document; the backend answers these calls,
    /// not this source.
    /// </summary>
    string ProjectName { get; }
    
    string ProjectId { get; }

    void ShowVersionHistory();

    void ShowProperties();

    void ShareLink();
    
    /// <summary>
    /// Check-in, check-out and related file actions are exposed as commands so the UI can bind to
    /// them and query whether each can run.
    /// </summary>
    ICommand CheckOutFileCommand { get; }

    ICommand CheckInFileCommand { get; }

    ICommand UndoCheckOutCommand { get; }

    ICommand ReplaceFileCommand { get; }

    ICommand RevertChangesCommand { get; }

    ICommand UpdateServerCopyCommand { get; }

    /// <summary>
    /// Typed as object, so callers must cast to the concrete source they expect.
    /// </summary>
    object DocumentSource { get; }
}
