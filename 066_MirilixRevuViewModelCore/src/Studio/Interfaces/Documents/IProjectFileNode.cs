namespace Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents
{
    using System;
    using System.ComponentModel;
    using Mirilix.Studio.Client.SDK.Projects;

    /// <summary>
    /// Represents a file node in the project file tree.
    /// </summary>
    public interface IProjectFileNode : IProjectItemNode, INotifyPropertyChanged, IEquatable<IProjectFileNode>
    {
        /// <summary>
        /// Gets or sets the project file.
        /// </summary>
        IStudioProjectFile ProjectFile
        {
            get;
            set;
        }

        /// <summary>
        /// Read-only, unlike the settable state flags below.
        /// </summary>
        bool IsSet 
        { 
            get;
        }

        bool IsOpen
        {
            get;
            set;
        }

        /// <summary>
        /// IsRogueEdit and IsInConflict are settable from outside the node, while the check-out
        /// flags are read-only.
        /// </summary>
        bool IsRogueEdit
        {
            get;
            set;
        }

        bool IsInConflict
        {
            get;
            set;
        }

        /// <summary>
        /// Exposed as a property, while IsCheckedOut is a method. The two are separate members.
        /// </summary>
        bool IsCheckedOutByMe
        {
            get;
        }

        bool IsPDF
        {
            get;
        }

        bool CanWrite
        {
            get;
        }

        bool IsAvailable
        {
            get;
        }

        bool InSession
        {
            get;
        }

        /// <summary>
        /// Determines whether [is checked out].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is checked out]; otherwise, <c>false</c>.
        /// </returns>
        bool IsCheckedOut();

        bool CanCreateSession
        {
            get;
        }

        bool CanRevokeCheckout
        {
            get;
        }

        /// <summary>
        /// WorkingCopyPath is settable, while ProjectRelativePath is read-only.
        /// </summary>
        string WorkingCopyPath
        {
            get;
            set;
        }

        string ProjectRelativePath
        {
            get;
        }

        void Refresh();

        /// <summary>
        /// C# lets only the declaring type invoke an event. RaiseLocalCopyChanged lets other code
        /// fire it.
        /// </summary>
        event EventHandler<FileNodeEventArgs> LocalCopyChanged;

        void RaiseLocalCopyChanged();
    }
}
