// define reminder service interface explicitly so we can write unit tests that would otherwise target the actual
// instance. we expose this through a singleton accessor from Plugin - this was required because the implementation
// needs access to several singleton instances from there, though Model should not know this detail but still need
// to prompt the user.

namespace Mirilix.Windows.Tabs.Studio.Services
{
    /// <summary>
    /// RevokeCheckoutPrompt has no ThrowIf partner, in line with its comment that it cannot be
    /// interrupted.
    /// </summary>
    public interface IRevuReminderService
    {
        // used during Revu quit operation. User only dismiss such prompt when she agrees to check-in checked-out files
        // if there are any, during Revu session.
        bool PromptForDismissal();

        // prompt the user to confirm a revoke checkout action (not interrupt-able), and perform checkout
        void RevokeCheckoutPrompt();

        // prompt the user to confirm an undo checkout operation (interrupt-able), and perform the undo if accepted.
        void UndoCheckoutPrompt();

        /// <summary>
        /// Each ThrowIf method takes no arguments and follows the prompt it is named after, so it
        /// checks the outcome of that earlier call.
        /// </summary>
        void ThrowIfUndoCheckoutPromptCanceled();

        // prompt the user to confirm an edit offline operation (interrupt-able)
        void PotentialConflictsPrompt();

        void ThrowIfPotentialConflictsPromptCanceled();

        // prompt the user to confirm a revert changes operation (interrupt-able, destructive)
        void RevertChangesPrompt();

        void ThrowIfRevertChangesPromptCanceled();

        // prompt the user to confirm a discard changes operation (interrupt-able, destructive)
        void DiscardChangesPrompt();

        void ThrowIfDiscardChangesPromptCanceled();

        void ReplaceFilePrompt();

        void ThrowIfReplaceFilePromptCanceled();
    }
}
