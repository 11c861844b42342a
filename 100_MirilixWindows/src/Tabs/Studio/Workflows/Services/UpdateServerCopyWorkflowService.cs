using System;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Projects.Services;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Mirilix.Windows.Tabs.Studio.Views;
using Mirilix.Windows.Dialogs;
using DradeZa;
using Mirilix.Framework.View;
using Mirilix.Framework.DocComponents;
using System.Windows.Forms;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Studio.Client;
using Mirilix.Redline.Dialogs;

namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    /// <summary>
    /// Defines a service that manages the UpdateServerCopy workflow process.
    /// </summary>
    public class UpdateServerCopyWorkflowService : IUpdateServerCopyWorkflowService
    {
        private readonly IProjectContext projectContext = null;       // project context
        private readonly IStudioProjectFile projectFile = null;         // project file
        private readonly bool enablePromptForComment;                          // enable prompt for comment
        private string comment;                             // default comment
        private bool saveCanceled = false;         // indicates if the save was canceled by the user
        private bool commentCanceled = false;      // indicates if the comment editor was canceled by the user
        private IStudioProjectFileSystem fileSystem = null;      // file system for current project

        /// <summary>
        /// Initializes the <see cref="UpdateServerCopyWorkflowService"/> class.
        /// </summary>
        /// <param name="pProjectContext">The project context.</param>
        /// <param name="pProjectFile">The project file.</param>
        public UpdateServerCopyWorkflowService(IProjectContext pProjectContext, IStudioProjectFile pProjectFile)
        {
            this.projectContext = pProjectContext;
            this.projectFile = pProjectFile;
            // This overload always prompts for a comment and starts from an empty comment.
            this.enablePromptForComment = true;
            this.comment = string.Empty;
        }

        public UpdateServerCopyWorkflowService(IProjectContext pProjectContext, IStudioProjectFile pProjectFile, bool pEnablePromptForComment, string pDefaultComment)
        {
            this.projectContext = pProjectContext;
            this.projectFile = pProjectFile;
            this.enablePromptForComment = pEnablePromptForComment;
            // The default comment is what gets uploaded when prompting is disabled or the user
            // never confirms the dialog.
            this.comment = pDefaultComment;
        }

        /// <summary>
        /// Throws if not ready.
        /// </summary>
        public void ThrowIfNotReady()
        {
            // Reads the file system fresh on every call; the field of the same name is not set
            // here.
            IStudioProjectFileSystem fileSystem = this.projectContext.GetFileSystem();

            if( !fileSystem.IsWorkingCopyReady( this.projectFile ) )
            {
                // The working copy must exist before any prompt or upload; the message names the
                // project file.
                throw new InvalidOperationException( string.Format( Resources.ErrStrTheWorkingCopyForXDoesNotExist, this.projectFile.Name ) );
            }
        }

        /// <summary>
        /// Prompts the user to save the open document's changes.
        /// </summary>
        public void PromptToSave()
        {
            if( Revu.Application.InvokeRequired )
            {
                // Re-enters this method on the UI thread and returns at once, so the dialog is
                // only ever shown on the thread that owns the forms; the caller then reads
                // saveCanceled from the same instance.
                Revu.Application.Invoke( new Action( this.PromptToSave ) );
                return;
            }

            DMSStudioProjectDocument pdoc = (this.projectContext as Models.ProjectContext).GetOpenDocumentFor( this.projectFile, AStudioProjectDocComponent.DocType.eDMSProjectDocComponentType );

            // Noop if the document is clean
            if( pdoc == null || pdoc.Document == null ) return;
            Document pDoc = pdoc.Document;
            if( !pDoc.IsDirty ) return;

            // Prompt the user to save
            using( DialogPromptSave promptDialog = new DialogPromptSave( new string[] { pDoc.FileName } ) )
            {
                DialogResult promptResult = promptDialog.ShowDialog( Mirilix.Framework.Redline.Core.DMSManager.ParentForm );
                switch( promptResult )
                {
                    // Cancel only records the choice; ThrowIfPromptToSaveCanceled turns it into an
                    // OperationCanceledException, so that call must come after this one for the
                    // cancel to stop the workflow.
                    case DialogResult.Cancel:
                        // User canceled. Throw after this method returns.
                        this.saveCanceled = true;
                        break;

                    case DialogResult.No:
                        // Don't save; noop
                        break;

                    case DialogResult.Yes:

                        // Save the document
                        DocumentContext pContext = Revu.Application.FindDocumentContext( pDoc );
                        int progressId = -1;
                        // Stays -1 when the document has no context or canvas, so the save still
                        // runs without a progress target.
                        if( pContext != null && pContext.DocumentCanvas != null ) progressId = pContext.DocumentCanvas.ProgressID;

                        pDoc.Save( APreferences.Keg.DocumentSaveMode, progressId );

                        break;
                }
            }
        }

        /// <summary>
        /// Throws if the PromptToSave was canceled by the user.
        /// </summary>
        public void ThrowIfPromptToSaveCanceled()
        {
            // Throw if the pending action was canceled
            if( this.saveCanceled )
            {
                throw new OperationCanceledException();
            }
        }

        /// <summary>
        /// Prompts the user for comment.
        /// </summary>
        public void PromptForComment()
        {
            // With prompting disabled the default comment from the constructor is used unchanged,
            // and commentCanceled stays false.
            if( !this.enablePromptForComment )
            {
                return;
            }

            if( Revu.Application.InvokeRequired )
            {
                // Same UI-thread rule as PromptToSave; the comment and cancel flag are set on this
                // instance before Invoke returns.
                Revu.Application.Invoke( new Action( this.PromptForComment ) );
                return;
            }

            using( DialogCheckInProjectFile checkInDialog = new DialogCheckInProjectFile() )
            {
                checkInDialog.ProjectFilePath = this.projectContext.GetURIFor( this.projectFile );

                DialogResult result = checkInDialog.ShowDialog( Mirilix.Framework.Redline.Core.DMSManager.ParentForm );
                switch( result )
                {
                    case DialogResult.Cancel:
                        this.commentCanceled = true;
                        break;

                    case DialogResult.OK:
                        // Replaces the default comment only on OK; any other result keeps the
                        // previous value.
                        this.comment = checkInDialog.Comment;
                        break;
                }
            }
        }

        /// <summary>
        /// Throws if the prompt for comment was canceled by the user.
        /// </summary>
        public void ThrowIfPromptForCommentCanceled()
        {
            // Mirrors PromptForComment so a disabled prompt can never report a cancel.
            if( !this.enablePromptForComment )
            {
                return;
            }

            // Throw if the pending action was canceled
            if( this.commentCanceled )
            {
                throw new OperationCanceledException();
            }
        }

        /// <summary>
        /// Performs the update of the server copy.
        /// </summary>
        public void PerformUpdateServerCopy()
        {
            // The model takes the comment as it stands now, so PromptForComment must run first for
            // the user's text to be uploaded.
            UpdateServerCopyModel model = new UpdateServerCopyModel( this.projectContext, this.projectFile, this.comment );

            using( ProgressTaskView progressView = new ProgressTaskView( model ) )
            {
                progressView.ShowDialog( Mirilix.Framework.Redline.Core.DMSManager.ParentForm, StudioConfig.Instance.ShowDialogDelay );
            }
        }
    }
}
