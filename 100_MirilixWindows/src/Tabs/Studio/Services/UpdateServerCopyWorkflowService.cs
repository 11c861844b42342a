using System;
using System.Windows.Forms;
using DradeZa;
using DradeZa.DocComponents;
using Mirilix.Revu;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.UIModels;
using Mirilix.Windows.Tabs.Studio.Views;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.Tabs.Studio.Utilities;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    /// <summary>
    /// A workflow service that facilitates all the nuances of performing the
    /// "Check In" operation within a project at the product-level.
    /// </summary>
    /// <remarks>
    /// This workflow is a bit more sophisticated, allowing the client to know when
    /// the dirty document was saved, then to know when the document was checked in,
    /// and also to know when the user canceled one of those operations so a client
    /// can perform cancellation without having to dig through the exception classes.
    /// </remarks>
    public class UpdateServerCopyWorkflowService : IUpdateServerCopyWorkflowService
    {
        #region Properties

        /// <summary>
        /// Gets or sets the marshalling agent to use when transferring project files
        /// between Revu client computer and a corresponding server.
        /// </summary>
        public IProjectFileMarshallingService Marshal
        {
            // Created on first read; after that the setter always throws.
            get
            {
                // Lazy initialization
                if (null == mMarshalAgent)
                {
                    mMarshalAgent = new ProjectFileMarshallingService(mProjectContext);
                }
                return mMarshalAgent;
            }

            // Injection only works before the first read of Marshal, which ThrowIfNotReady also
            // triggers; null is always rejected.
            set
            {
                if (null == value)
                {
                    throw new InvalidOperationException();
                }
                if (null != mMarshalAgent)
                {
                    throw new InvalidOperationException();
                }

                mMarshalAgent = value;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateServerCopyWorkflowService"/> class.
        /// </summary>
        /// <param name="pProjectContext">The project context used for this workflow.</param>
        /// <param name="pProjectFile">The project file used by this workflow.</param>
        public UpdateServerCopyWorkflowService(
            IProjectContext pProjectContext, IProjectFile pProjectFile
            )
        {
            mProjectContext = pProjectContext;
            mProjectFile = pProjectFile;
            mEnablePromptForComment = true;
            // The default is an empty comment, replaced only when the user confirms the comment
            // dialog.
            mPromptedComment = string.Empty;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateServerCopyWorkflowService"/> class.
        /// </summary>
        /// <param name="pProjectContext">The project context used for this workflow.</param>
        /// <param name="pProjectFile">The project file used by this workflow.</param>
        /// <param name="pEnablePromptForComment">Get or set prompting the user to enter a comment.</param>
        /// <param name="pDefaultComment">With EnablePromptForComment set to false, this comment
        /// will be used in the UpdateServerCopy. Get or set the default value to suggest to the
        /// user in the comment where comment is required.</param>
        public UpdateServerCopyWorkflowService(
            IProjectContext pProjectContext, IProjectFile pProjectFile,
            bool pEnablePromptForComment, string pDefaultComment
            )
        {
            mProjectContext = pProjectContext;
            mProjectFile = pProjectFile;
            mEnablePromptForComment = pEnablePromptForComment;
            // With prompting disabled this comment is sent as given, even when it is null.
            mPromptedComment = pDefaultComment;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Throws an exception if this workflow is not ready to commence.
        /// </summary>
        public void ThrowIfNotReady()
        {
            // Reading Marshal here creates the default agent, so any custom agent must be set
            // before this call.
            if (!Marshal.IsWorkingCopyReady(mProjectFile))
            {
                throw new InvalidOperationException(
                           string.Format(
                                     Resources.ErrStrTheWorkingCopyForXDoesNotExist,
                                     mProjectFile.Name
                                     )
                           );
            }
        }

        /// <summary>
        /// Sequentially prompt the user to save dirty and save as documents pertaining
        /// the project file.
        /// </summary>
        public void PromptToSave()
        {
            // Dialogs must run on the UI thread; the marshalled call blocks until it finishes.
            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.Invoke(new System.Action(PromptToSave));

                return;
            }

            // Only the ServerCopy document is checked, unlike ProjectDialogPromptService, which
            // also falls back to other document types.
            var projectDoc = mProjectContext.GetOpenDocumentFor(mProjectFile, AStudioProjectDocComponent.DocType.ServerCopy);
            if (null != projectDoc)
            {
                var workingCopyDoc = projectDoc.Document;
                if (workingCopyDoc.IsDirty)
                {
                    using (var promptDialog = new DialogPromptSave(new[] { workingCopyDoc.FileName }))
                    {
                        var promptResult = promptDialog.ShowDialog(Revu.Application);
                        switch (promptResult)
                        {
                            case DialogResult.Cancel:
                                mSaveDirtyCanceled = true;
                                break;

                            case DialogResult.Yes:
                                var docContext = Revu.Application.FindDocumentContext(workingCopyDoc);
                                int progressId = -1;
                                if (docContext != null && docContext.DocumentCanvas != null)
                                {
                                    progressId = docContext.DocumentCanvas.ProgressID;
                                }
                                // The result of Save is ignored here, so a failed save is not
                                // reported as a cancel.
                                workingCopyDoc.Save(PreferenceKeg.DocumentSaveMode, progressId);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Throws an exception if prompt to save document cancelled.
        /// </summary>
        public void ThrowIfPromptToSaveCanceled()
        {
            if (mSaveDirtyCanceled)
            {
                throw new System.OperationCanceledException();
            }
        }

        /// <summary>
        /// Prompts the user for a comment.
        /// </summary>
        public void PromptForComment()
        {
            // With prompting disabled there is no dialog, and the comment stays the one passed to
            // the constructor.
            if (!mEnablePromptForComment)
            {
                return;
            }

            if (Revu.Application.InvokeRequired)
            {
                Revu.Application.Invoke(new System.Action(PromptForComment));

                return;
            }
            using (var dialog = new DialogCheckInProjectFile())
            {
                dialog.ProjectFilePath = mProjectContext.GetURIFor(mProjectFile);
                DialogResult dialogResult = dialog.ShowDialog(Revu.Application);
                switch (dialogResult)
                {
                    case DialogResult.OK:
                        // Only OK replaces the comment; any other result leaves the previous
                        // comment in place.
                        mPromptedComment = dialog.Comment;
                        break;
                    case DialogResult.Cancel:
                        mPromptForCommentCancelled = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Throws an exception if prompt for comment cancelled.
        /// </summary>
        public void ThrowIfPromptForCommentCanceled()
        {
            // This matches PromptForComment's early return, so a disabled prompt can never be
            // reported as canceled.
            if (!mEnablePromptForComment)
            {
                return;
            }

            if (mPromptForCommentCancelled)
            {
                throw new System.OperationCanceledException();
            }
        }

        /// <summary>
        /// Performs the update server copy operation.
        /// </summary>
        public void PerformUpdateServerCopy()
        {
            // The comment is read at perform time, so PromptForComment must already have run for
            // the user's text to be used.
            var model = new UpdateServerCopyModel(mProjectContext, mProjectFile, mPromptedComment);
            using (var view = new ProgressTaskView(model))
            {
                view.ShowDialog(Revu.Application, StudioConfig.Instance.ShowDialogDelay);
            }
        }

        #endregion

        #region Delegated Members and Properties

        // Read only member variables
        private readonly IProjectContext mProjectContext;
        private readonly IProjectFile mProjectFile;
        private readonly bool mEnablePromptForComment;

        // Member variables
        private string mPromptedComment;
        /// <summary>
        /// This flag and mPromptForCommentCancelled are never reset, so a cancel stays reported for
        /// the life of this instance.
        /// </summary>
        private bool mSaveDirtyCanceled;
        private bool mPromptForCommentCancelled;

        // Instances
        private IProjectFileMarshallingService mMarshalAgent;

        #endregion
    }
}
