using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Projects.FileTransitions
{
    // collection containing defined and implemented file transitions for the Project View context
    // more classes should be defined here if the application business rule becomes more complex
    // for now Policy classes should handle this job (i.e. dispatching different transition workflow/policy classes/methods based on the input of file(s))

    public interface ICheckinFileTransition : IFileTransition
    {
        /// <summary>
        /// pIsMajor is nullable, so a check-in can leave major or minor unspecified.
        /// </summary>
        void CheckinWithComment(IProjectFileToken pToken, string pComment, bool? pIsMajor);
    }

    public interface ICheckoutFileTransition : IFileTransition
    {
        void Checkout(IProjectFileToken pToken);
    }

    public interface IDiscardChangesFileTransition : IFileTransition
    {
        /// <summary>
        /// Drops the local changes of the token's file, closing its open working copy first and
        /// refreshing it afterwards.
        /// </summary>
        void UpdateActiveDocument(IProjectFileToken pToken);
    }

    public interface IEditOfflineFileTransition : IFileTransition
    {
        void EditOffline(IProjectFileToken pToken);
    }

    public interface IOpenProjectCopyFileTransition : IFileTransition
    {
        /// <summary>
        /// Opening a project copy and reverting changes use separately declared DownloadIfNecessary
        /// methods with the same signature.
        /// </summary>
        void DownloadIfNecessary(IProjectFileToken pToken);
    }

    public interface IReplaceFileTransition : IFileTransition
    {
        /// <summary>
        /// The cancel check is a separate call, so the caller decides when a canceled file choice
        /// stops the transition.
        /// </summary>
        void PromptUserToSpecifyFile(IProjectFileToken pToken);

        void ThrowIfPromptUserToSpecifyFileCanceled(IProjectFileToken pToken);
    }

    public interface IRevertChangesFileTransition : IFileTransition
    {
        void DownloadIfNecessary(IProjectFileToken pToken);
    }

    public interface IUndoCheckoutFileTransition : IFileTransition
    {
        void UndoCheckout(IProjectFileToken pToken);
    }
}
