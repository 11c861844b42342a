/*
 * Turns queued execution messages into scheduled operation instances and runs them. The message
 * body carries a type name, which is resolved and constructed with its parameterless constructor.
 * The operation then runs either inline or on a task. Each run takes a named system semaphore
 * built from the operation's name, so runs of the same operation wait for one another. Performance
 * data is timed around the run, and errors are logged instead of rethrown.
 */
using Mirilix.Studio.Data;
using Mirilix.Studio.Notifications;
using log4net;
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.JobQueue
{
    public class ScheduledOperationWorker : IWorker
    {
        private readonly ILog log = LogManager.GetLogger(
            System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private bool syncMode;
        public bool SyncMode
        {
            get { return syncMode; }
            set { syncMode = value; }
        }

        public void ProcessWorkItem(IMessage message, CancellationToken token)
        {
            QueuedExecution queuedExecution = message.Body as QueuedExecution;
            if (queuedExecution == null)
            {
                throw new NullReferenceException("message.Body was null.");
            }
            var operation = CreateScheduledOperation(queuedExecution);

            // Inline execution happens only when SyncMode is set and cancellation has not been
            // requested. Otherwise a task is started and this method returns before the operation
            // finishes. If the token is already cancelled, the task never runs.
            if (SyncMode && !token.IsCancellationRequested)
            {
                Execute(operation);
            }
            else
            {
                Task.Factory.StartNew(() => { Execute(operation); }, token);
            }
        }

        public void Execute(IScheduledOperation operation)
        {
            PerformanceData data = new PerformanceData("here", operation.Name, false);
            // An initial and maximum count of 1 lets one holder in at a time, so a second caller
            // with the same operation name blocks in WaitOne until the first releases.
            Semaphore semaphore = new Semaphore(1, 1, "eternal" + operation.Name);

            try
            {
                semaphore.WaitOne();
                data.Start();
                if (operation.Enabled)
                {
                    log.InfoFormat("Starting execution of '{0}'.", operation.Name);
                    operation.Execute();
                    log.InfoFormat("Completed execution of '{0}'.", operation.Name);
                }
                else
                {
                    log.DebugFormat("Execution of '{0}' was skipped because it is not enabled.", operation.Name);
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the operation end here, so neither the caller nor the task ever
                // sees them.
                data.RecordError();
                string errorMsg = string.Format("An exception occured during execution of '{0}'!  The operation did not execute correctly.", operation.Name);
                log.Error(errorMsg, ex);
            }
            finally
            {
                data.End();
                semaphore.Release();
                semaphore.Dispose();
            }
        }

        private IScheduledOperation CreateScheduledOperation(QueuedExecution queuedExecution)
        {
            if (queuedExecution.Type == null)
            {
                throw new NullReferenceException("The type structure of the scheduled operation wasnt serialized.");
            }

            // Type.GetType returns null instead of throwing when the name cannot be resolved, and
            // the check below turns that into a TypeLoadException.
            Type type = Type.GetType(queuedExecution.Type);
            if (type == null)
            {
                var error = string.Format("The '{0}' operation of type '{1}' wasnt serialized properly.", queuedExecution.Name, queuedExecution.Type);
                throw new TypeLoadException(error);
            }

            // The cast throws InvalidCastException when the resolved type does not implement
            // IScheduledOperation.
            return (IScheduledOperation)Activator.CreateInstance(type);
        }
    }
}
