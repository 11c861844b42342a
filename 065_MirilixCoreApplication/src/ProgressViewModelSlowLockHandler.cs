using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Sessions;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// Logs and shows a shared progress dialog when a locked operation takes longer than five
    /// seconds, and keeps one dialog for many slow operations.
    /// </summary>
    public class ProgressViewModelSlowLockHandler : ISlowLockHandler
    {
        private readonly TimeSpan _timeUntilWarning = TimeSpan.FromSeconds(5);
        private readonly IStudioDialogService _dialogService;
        private readonly StudioViewModel _studioVM;
        private readonly IStudioLogger _logger;

        private readonly object _lockObj = new object();
        private Task MessageTask;
        private readonly ConcurrentBag<LogTask> SlowTasks = new ConcurrentBag<LogTask>();

        private class LogTask
        {
            public readonly Task task;
            public readonly string log;

            public LogTask(Task Task, string Log)
            {
                task = Task;
                log = Log;
            }
        }

        public ProgressViewModelSlowLockHandler(IStudioDialogService dialogService, StudioViewModel studioVM)
        {
            _dialogService = dialogService;
            _studioVM = studioVM;
            _logger = _studioVM.StudioLogger;
        }

        public async Task WarnIfSlow(Task sourceTask, string name)
        {
            if (sourceTask.IsCompleted)
                return;

            // Waits at most five seconds; a task that finishes sooner produces no log and no
            // dialog.
            await Task.WhenAny(sourceTask, Task.Delay(_timeUntilWarning));

            if (sourceTask.IsCompleted)
                return;

            var sb = new StringBuilder();

            // grab all slow tasks
            var tasks = SlowTasks.ToArray();

            // check if there are any other slow tasks
            bool otherSlowTasks = tasks.Any(x => !x.task.IsCompleted);

            // starting the string
            sb.Append("Waiting for " + name + " is taking longer than expected. ");
                
            // if the are other slow tasks, add information to string
            if (otherSlowTasks)
            {
                sb.Append("Also waiting on: ");
                // constuct string with all logs
                foreach (var group in tasks.Where(x => !x.task.IsCompleted).GroupBy(task => task.log))
                {
                    // Identical names are grouped, so two waits on "Save" print as "Savex2".
                    sb.Append(group.Key + "x" + group.Count() + " ");
                }
            }

            _logger.Error(sb.ToString());


            // add current task to the queue of slow tasks
            lock (_lockObj)
            {
                // The lock makes the add and the chaining of MessageTask happen together, so two
                // slow tasks never start two dialogs at the same moment.
                SlowTasks.Add(new LogTask(sourceTask, name));

                // Start a slow message if there isnt one in progress
                // Other wise add it as a continue task
                if (MessageTask == null)
                    MessageTask = Task.Run(() => ShowSlowTaskWarning());
                else
                    MessageTask = MessageTask.ContinueWith((t) => ShowSlowTaskWarning());
            }

            // wait task to be completed
            while (!sourceTask.IsCompleted)
            {
                // Await rethrows the task's exception to the caller, just as awaiting it directly
                // would.
                await sourceTask;
            }
        }

        /// <summary>
        /// This method is ran in a task. Queries tasks until they are completed, only shows the first warning
        /// </summary>
        private void ShowSlowTaskWarning()
        {
            // A chained call finds the bag empty when an earlier dialog already took every task,
            // so it shows nothing.
            if (SlowTasks.Count == 0)
                return;

            // Present the user with progress dialog, add messages into it
            var progress = new StudioProgressViewModel(_studioVM);
            progress.Title = CoreLoc.Translated.StrPleaseWaitDot3X;
            progress.Message(CoreLoc.Translated.WarnStrStudioSlow);
            progress.CancellationEnabled = false;
            progress.HideOKCancel = true;
            progress.CloseOnFinish = true;

            // this process will query tasks as they get added into processing queue
            // until no slow tasks are present, when no tasks are present it will close the progress bar
            Task.Run(async () =>
            {
                int completedTask = 0;
                // TryTake removes each task, so tasks added while the dialog is open are also
                // waited on before it closes.
                while (SlowTasks.TryTake(out LogTask task))
                {
                    // as the tasks get finished, update the progress bar
                    var total = completedTask + SlowTasks.Count + 1;
                    progress.Progress = (float)completedTask / total;

                    // query next task to finish
                    await Task.WhenAny(task.task);
                    completedTask++;
                    progress.Progress = (float)completedTask / total;
                }

                // When we are out of slow tasks, close the progress message
                progress.Finished = true;
            });

            _dialogService.PresentProgressDialog(progress);
        }
    }
}
