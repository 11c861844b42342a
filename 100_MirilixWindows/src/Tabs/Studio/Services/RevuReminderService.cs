/*
 * Shows the confirmation dialogs for Studio project operations and remembers refusals for the
 * calling code. Each prompt method shows one dialog through DialogShowAgainManager under its own
 * show-again key, except that revert and discard share one key. The paired ThrowIf method is
 * called afterwards to stop the operation. PromptForDismissal differs: it returns the answer
 * directly and keeps no state.
 */
using System.Windows.Forms;
using Mirilix.Framework.Dialogs;
using Mirilix.Windows.Properties;
using Mirilix.Core.Localization;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    using Redline = Mirilix.Framework.Redline;
    /// <summary>
    /// Each prompt records a refusal (Cancel, or No for the Yes/No edit-offline prompt) in a flag
    /// that its ThrowIf method turns into OperationCanceledException. The flags are never cleared,
    /// so an instance stays canceled once any prompt is canceled.
    /// </summary>
    public class RevuReminderService : IRevuReminderService
    {
        /// <summary>
        /// Shared by RevokeCheckoutPrompt and UndoCheckoutPrompt, so
        /// ThrowIfUndoCheckoutPromptCanceled throws after a cancel from either prompt.
        /// </summary>
        private bool m_UndoCanceled = false;
        private bool m_PotentialConflictsCanceled = false;
        private bool m_ReplaceCanceled = false;
        private bool m_RevertCanceled = false;
        private bool m_DiscardCanceled = false;

        public void RevokeCheckoutPrompt()
        {
            // Only Cancel sets the flag; OK or any other result leaves it as it was.
            DialogResult result = Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK_Cancel, DialogMessage.DialogMessageEnum.Warn, Resources.WarnStrAreYouSureYouWantToRevokeCheckout, "StudioRevokeCheckoutPrompt");
            switch (result)
            {
                case DialogResult.Cancel:
                    m_UndoCanceled = true;
                    break;
            }
        }

        public void UndoCheckoutPrompt()
        {
            DialogResult result = Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK_Cancel, DialogMessage.DialogMessageEnum.Warn, Resources.WarnStrAreYouSureYouWantToUndoTheCheckout, "StudioUndoCheckoutPrompt");
            switch (result)
            {
                case DialogResult.Cancel:
                    m_UndoCanceled = true;
                    break;
            }
        }

        public void ThrowIfUndoCheckoutPromptCanceled()
        {
            // A later OK does not undo an earlier refusal. The check throws if any revoke or undo
            // prompt on this instance was canceled.
            if (m_UndoCanceled)
            {
                throw new System.OperationCanceledException();
            }
        }

        public void PotentialConflictsPrompt()
        {
            // This prompt is shown with YesNo buttons, so a No or Cancel result sets the flag.
            DialogResult result = Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.Yes_No, DialogMessage.DialogMessageEnum.Warn, Resources.WarnStrAreYouSureYouWantToEditOffline, "StudioEditOffline");
            switch (result)
            {
                case DialogResult.No:
                case DialogResult.Cancel:
                    m_PotentialConflictsCanceled = true;
                    break;
            }
        }

        /// <summary>
        /// Throws after a declined edit-offline prompt from any earlier call on this instance, even
        /// if a later call was accepted.
        /// </summary>
        public void ThrowIfPotentialConflictsPromptCanceled()
        {
            if (m_PotentialConflictsCanceled)
            {
                throw new System.OperationCanceledException();
            }
        }

        public void RevertChangesPrompt()
        {
            // Uses the same message and show-again key as DiscardChangesPrompt. Whatever the
            // manager keeps under StudioRevertPendingChanges therefore applies to both prompts,
            // while their cancel flags stay separate.
            DialogResult result = Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK_Cancel, DialogMessage.DialogMessageEnum.Warn, Resources.WarnStrYourChangesWillBeDiscarded, "StudioRevertPendingChanges");
            switch (result)
            {
                case DialogResult.Cancel:
                    m_RevertCanceled = true;
                    break;
            }
        }

        public void ThrowIfRevertChangesPromptCanceled()
        {
            if (m_RevertCanceled)
            {
                throw new System.OperationCanceledException();
            }
        }

        public void ReplaceFilePrompt()
        {
            // The message comes from CoreLoc.Translated, whereas the other prompts here take
            // theirs from Resources.
            DialogResult result = Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK_Cancel, DialogMessage.DialogMessageEnum.Warn, CoreLoc.Translated.WarnStrYourChangesWillBeOverwrittenByTheFileYouSelect, "StudioReplaceFilePrompt");
            switch (result)
            {
                case DialogResult.Cancel:
                    m_ReplaceCanceled = true;
                    break;
            }
        }

        public void ThrowIfReplaceFilePromptCanceled()
        {
            if (m_ReplaceCanceled)
            {
                throw new System.OperationCanceledException();
            }
        }

        public bool PromptForDismissal()
        {
            // Returns true only for OK; Cancel or any other result returns false. Nothing is
            // recorded, so this prompt has no ThrowIf method.
            DialogResult result = Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK_Cancel, DialogMessage.DialogMessageEnum.Question, Resources.StrAreYouSureYouWantToDismissTheAlert, "StudioDismissAlert");
            if (result == DialogResult.OK)
            {
                return true;
            }

            return false;
        }

        public void DiscardChangesPrompt()
        {
            // Sets m_DiscardCanceled, which only ThrowIfDiscardChangesPromptCanceled reads. A
            // discard cancel does not make ThrowIfRevertChangesPromptCanceled throw, even though
            // both prompts show the same dialog.
            DialogResult result = Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK_Cancel, DialogMessage.DialogMessageEnum.Warn, Resources.WarnStrYourChangesWillBeDiscarded, "StudioRevertPendingChanges");
            switch (result)
            {
                case DialogResult.Cancel:
                    m_DiscardCanceled = true;
                    break;
            }
        }

        public void ThrowIfDiscardChangesPromptCanceled()
        {
            // Throws for a canceled discard prompt from any earlier call on this instance, since
            // the flag persists across operations.
            if (m_DiscardCanceled)
            {
                throw new System.OperationCanceledException();
            }
        }
    }
}
