using System;
using System.Collections.Generic;
using System.Windows.Input;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.Dependencies.DocComponents;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// The source of a document opened from a Studio project (its working copy, a revision or the project copy):
    /// the file's check-out, check-in and the project view's other file actions go through the project view model
    /// of its node.
    /// </summary>
    public class ProjectDocumentSource : IDocumentSource, IStudioProjectDocumentSource
    {
        private readonly StudioProjectInfo _projectInfo;

        public ProjectDocumentSource(IProjectFileNode pNode, StudioProjectInfo pProjectInfo)
        {
            Node = pNode ?? throw new ArgumentNullException(nameof(pNode));
            _projectInfo = pProjectInfo;

            CheckOutFileCommand = new RelayCommand<object>(pArg => CheckOut(), pArg => CanEdit());
            CheckInFileCommand = new RelayCommand<object>(pArg => ViewModel.CheckIn(NodeList), pArg => CanCheckIn());
            UndoCheckOutCommand = new RelayCommand<object>(pArg => UndoCheckOut(), pArg => ViewModel != null && ViewModel.CanUndoCheckout(NodeList));
            ReplaceFileCommand = new RelayCommand<object>(pArg => ViewModel.ReplaceFile(Node), pArg => ViewModel != null && ViewModel.CanReplaceFile(Node));
            RevertChangesCommand = new RelayCommand<object>(pArg => ViewModel.RevertChanges(Node), pArg => ViewModel != null && ViewModel.CanRevertChanges(Node));
            UpdateServerCopyCommand = new RelayCommand<object>(pArg => ViewModel.UpdateServerCopy(Node), pArg => ViewModel != null && ViewModel.CanUpdateServerCopy(Node));
        }

        /// <summary>
        /// The project file's node in the project view.
        /// </summary>
        public IProjectFileNode Node { get; }

        private IStudioProjectViewModel ViewModel => Node.ViewModel;

        private IList<IProjectItemNode> NodeList => new List<IProjectItemNode> { Node };

        public DradeZa.Document Document { get; private set; }

        public string RemoteFileName { get; set; }

        public string RemoteFilePath { get; set; }

        public string RemoteFilePathDisplay { get; set; }

        /// <summary>
        /// The remote path is the server's address of the file (endpoint, project id, path in the project).
        /// </summary>
        public string RemoteFilePathUriString => RemoteFilePath;

        /// <summary>
        /// The remote path is a full address, never relative to a session file.
        /// </summary>
        public bool AllowRelativePath => false;

        public string FileNameOnly { get; set; }

        public string LocalFileName { get; set; }

        public bool IsReadOnlyCopy { get; set; }

        public bool CanSaveAs { get; set; }

        public bool IsInConflict { get; set; }

        public bool IsRogueEdit { get; set; }

        /// <summary>
        /// Whether the document is an earlier revision of the file (then Revision is its number).
        /// </summary>
        public bool IsRevisionDocument { get; set; }

        public int Revision { get; set; }

        /// <summary>
        /// Whether the document is the project copy (the server's latest) rather than the working copy.
        /// </summary>
        public bool IsProjectCopy { get; set; }

        public bool AllowsCheckinComments => true;

        public bool NewDocument => false;

        public bool EnableVersionHistory => ViewModel != null && ViewModel.CanShowRevisionHistory(Node);

        /// <summary>
        /// Project files are added to sessions from the project view, not as open documents.
        /// </summary>
        public bool CanBeAddedToSession => false;

        #region IStudioProjectDocumentSource

        public string ProjectName => _projectInfo?.Name;

        public string ProjectId => _projectInfo?.Id?.Value;

        public ICommand CheckOutFileCommand { get; }

        public ICommand CheckInFileCommand { get; }

        public ICommand UndoCheckOutCommand { get; }

        public ICommand ReplaceFileCommand { get; }

        public ICommand RevertChangesCommand { get; }

        public ICommand UpdateServerCopyCommand { get; }

        public object DocumentSource => this;

        public void ShareLink()
        {
            if (ViewModel != null && ViewModel.CanShareLink(Node))
            {
                ViewModel.ShareLink(Node);
            }
        }

        #endregion

        public void SetDocument(DradeZa.Document pDocument)
        {
            Document = pDocument;
        }

        public bool IsAvailable(bool pRefresh = false)
        {
            if (pRefresh)
            {
                Node.Refresh();
            }
            return Node.IsAvailable;
        }

        /// <summary>
        /// A working copy can be edited once it is checked out to the user; a revision or the project copy cannot.
        /// </summary>
        public bool CanEdit(bool pRefresh = false)
        {
            if (pRefresh)
            {
                Node.Refresh();
            }
            if (IsRevisionDocument || IsProjectCopy || ViewModel == null)
            {
                return false;
            }
            return Node.IsCheckedOutByMe || ViewModel.CanCheckout(NodeList);
        }

        public bool CanCheckIn(bool pRefresh = false)
        {
            if (pRefresh)
            {
                Node.Refresh();
            }
            return !IsRevisionDocument && !IsProjectCopy && ViewModel != null && ViewModel.CanCheckIn(NodeList);
        }

        public bool Closed()
        {
            Node.IsOpen = false;
            Document = null;
            return true;
        }

        /// <summary>
        /// Starts the check-out of the file; false when it cannot be checked out.
        /// </summary>
        public bool CheckOut()
        {
            if (ViewModel == null || !ViewModel.CanCheckout(NodeList))
            {
                return false;
            }
            _ = ViewModel.Checkout(NodeList);
            return true;
        }

        /// <summary>
        /// Starts the check-in of the file (the project view asks for the comment).
        /// </summary>
        public bool CheckIn(string pComments, int pProgressID, bool pIsMajor = false)
        {
            if (!CanCheckIn())
            {
                return false;
            }
            _ = ViewModel.CheckIn(NodeList);
            return true;
        }

        public bool CheckInCommentDlg(int pProgressID)
        {
            return CheckIn(null, pProgressID);
        }

        public bool UndoCheckOut()
        {
            if (ViewModel == null || !ViewModel.CanUndoCheckout(NodeList))
            {
                return false;
            }
            _ = ViewModel.UndoCheckout(NodeList);
            return true;
        }

        /// <summary>
        /// Sends the working copy to the server as its new copy while the file stays checked out.
        /// </summary>
        public bool UpdateCheckOut(int pProgressID)
        {
            if (ViewModel == null || !ViewModel.CanUpdateServerCopy(Node))
            {
                return false;
            }
            _ = ViewModel.UpdateServerCopy(Node);
            return true;
        }

        /// <summary>
        /// A project file saved under another name leaves the project: the new file is a local one.
        /// </summary>
        public bool FinalizeSaveAs(bool pCheckSameDoc, int pProgressID)
        {
            return true;
        }

        /// <summary>
        /// Reads the file's state from the project again; true when it is still there.
        /// </summary>
        public bool CheckForUpdate()
        {
            Node.Refresh();
            return Node.IsAvailable;
        }

        public bool AutomatedCheckout(int pProgressID = -1)
        {
            return Node.IsCheckedOutByMe || CheckOut();
        }

        public bool AutomatedCheckin(int pProgressID, string pComments = null)
        {
            return CheckIn(pComments, pProgressID);
        }

        public bool AutomatedUpdateCheckout(int pProgressID, string pComments)
        {
            return UpdateCheckOut(pProgressID);
        }

        public bool AutomatedReleaseCheckoutNotModified(int pProgressID = -1)
        {
            return UndoCheckOut();
        }

        public void ShowProperties()
        {
            if (ViewModel != null && ViewModel.CanShowProperties(Node))
            {
                ViewModel.ShowProperties(Node);
            }
        }

        public void ShowVersionHistory()
        {
            if (EnableVersionHistory)
            {
                ViewModel.ShowRevisionHistory(Node);
            }
        }

        /// <summary>
        /// Shows the file's folder in the project view (expanded).
        /// </summary>
        public void ExploreFilePath()
        {
            if (ViewModel != null && Node.Parent is IProjectFolderNode folder)
            {
                ViewModel.ExpandFolderAndUpdateUI(folder, false);
            }
        }

        public void UpdateForSave(string pFilename)
        {
            LocalFileName = pFilename;
            Node.RaiseLocalCopyChanged();
        }

        public bool PathEqual(string pFilenameKey)
        {
            return !string.IsNullOrEmpty(RemoteFilePath) && RemoteFilePath.ToLower() == pFilenameKey;
        }

        public IDocOpenInterceptor GetOpenInterceptor(DradeZa.Document d)
        {
            return null;
        }

        public ITitleBuilder GetTitleBuilder(DradeZa.Document d)
        {
            return null;
        }

        public IDocumentContextMenuBuilder GetContextMenuBuilder(DradeZa.Document d)
        {
            return null;
        }
    }
}
