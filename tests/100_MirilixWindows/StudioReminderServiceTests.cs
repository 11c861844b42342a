extern alias revu100;
using System;
using System.Windows.Forms;
using Mirilix.Tests.Framework;
using revu100::Mirilix.Windows.Tabs.Studio.Services;
using Xunit;

namespace Mirilix.Tests.Part100
{
    using Redline = Mirilix.Framework.Redline;

    // The collaboration tab's prompts: a prompt answered with Cancel, or a yes/no prompt with No
    // (here the answer kept by "don't show again"), makes the step that follows it stop with a
    // cancellation.
    [Collection("Redline.Core")]
    public class StudioReminderServiceTests
    {
        [Fact]
        public void A_revert_prompt_answered_with_cancel_stops_the_revert()
        {
            Assert.NotNull(RedlineContainer.Host);
            var showAgain = Redline.Core.DialogShowAgainManager;
            showAgain.SetShowAgainState("StudioRevertPendingChanges", false, DialogResult.Cancel);
            try
            {
                var service = new RevuReminderService();
                service.RevertChangesPrompt();

                Assert.Throws<OperationCanceledException>(() => service.ThrowIfRevertChangesPromptCanceled());
                service.ThrowIfDiscardChangesPromptCanceled();
            }
            finally
            {
                showAgain.SetShowAgainState("StudioRevertPendingChanges", true, DialogResult.None);
            }
        }

        [Fact]
        public void An_edit_offline_prompt_answered_with_no_stops_the_offline_edit()
        {
            Assert.NotNull(RedlineContainer.Host);
            var showAgain = Redline.Core.DialogShowAgainManager;
            showAgain.SetShowAgainState("StudioEditOffline", false, DialogResult.No);
            try
            {
                var service = new RevuReminderService();
                service.PotentialConflictsPrompt();

                Assert.Throws<OperationCanceledException>(() => service.ThrowIfPotentialConflictsPromptCanceled());
            }
            finally
            {
                showAgain.SetShowAgainState("StudioEditOffline", true, DialogResult.None);
            }
        }
    }
}
