extern alias revu100;
using System;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Studio.Client;
using revu100::Mirilix.Windows.Tabs.Studio.Models;
using revu100::Mirilix.Windows.Tabs.Studio.Views;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class StudioProgressTaskViewTests
    {
        private sealed class StepTask : AbstractSingleProgressTask
        {
            private readonly Exception _failure;

            public StepTask(Exception failure)
            {
                _failure = failure;
            }

            public override string CancelTitle => "Cancel";

            public override string CancelQuestion => "Stop?";

            protected override void Task(CancellationToken cancelToken)
            {
                RaiseBottomMessageUpdatedEvent("Downloading {0}", "A.pdf");
                RaiseBottomProgressUpdatedEvent(0.5);
                RaiseFootNoteMessageUpdatedEvent("1 of 2");
                if (_failure != null)
                    throw _failure;
            }
        }

        private static T Find<T>(Control parent, Func<T, bool> match) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                if (child is T found && match(found))
                    return found;
                T inner = Find(child, match);
                if (inner != null)
                    return inner;
            }
            return null;
        }

        /// <summary>
        /// A workflow's progress dialog runs the task on its own thread; a task that ends inside
        /// the delay closes it with OK without it being shown, after its progress reached the
        /// dialog's message, bar and foot note.
        /// </summary>
        [Fact]
        public void ATaskEndingInsideTheDelayClosesTheDialogWithOkAndItsProgressShows()
        {
            using (var view = new ProgressTaskView(new StepTask(null)))
            {
                DialogResult result = view.ShowDialog(null, TimeSpan.FromSeconds(10));

                Assert.Equal(DialogResult.OK, result);
                Assert.False(view.Visible);
                Assert.NotNull(Find<Label>(view, l => l.Text == "Downloading A.pdf"));
                Assert.NotNull(Find<Label>(view, l => l.Text == "1 of 2"));
                Assert.Equal(50, Find<ProgressBar>(view, b => true).Value);
            }
        }

        /// <summary>
        /// A task that loses the server connection ends the dialog with Abort and no error box
        /// (the disconnection is reported elsewhere).
        /// </summary>
        [Fact]
        public void ALostConnectionEndsTheDialogWithAbort()
        {
            using (var view = new ProgressTaskView(new StepTask(new DisconnectedException("offline"))))
            {
                Assert.Equal(DialogResult.Abort, view.ShowDialog(null, TimeSpan.FromSeconds(10)));
            }
        }
    }
}
