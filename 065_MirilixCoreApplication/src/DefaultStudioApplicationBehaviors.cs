using System;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Application.ViewModels.Studio;
using Mirilix.Core.Utilities;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Client.SDK.Sessions.ServerState.Pending;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// The collaboration client's behaviours in the program: its messages, its question after a failed upload
    /// and the wait for a host to let the user into a session are shown through the program's studio dialogs,
    /// on the main thread. Everything else is the client's default behaviour.
    /// </summary>
    public class DefaultStudioApplicationBehaviors : DefaultStudioBehaviors
    {
        private readonly IStudioDialogService _dialogService;
        private readonly IMainThreadInvoker _invoker;

        /// <summary>
        /// Without an invoker the dialogs are shown on the calling thread.
        /// </summary>
        public DefaultStudioApplicationBehaviors(IStudioDialogService pDialogService, IMainThreadInvoker pInvoker)
        {
            _dialogService = pDialogService ?? throw new ArgumentNullException(nameof(pDialogService));
            _invoker = pInvoker;
            FailedUploadHandler = new DialogFailedUploadHandler(this);
        }

        public override ISessionAccessGrantedWaiter SessionAccessWaiter => new DialogSessionAccessGrantedWaiter(this);

        public override void PresentMessage(string pMessage)
        {
            OnMainThread(() => _dialogService.PresentMessage(pMessage));
        }

        /// <summary>
        /// Starts the dialog on the main thread (directly when already there) and returns its task.
        /// </summary>
        private T OnMainThread<T>(Func<T> pShow)
        {
            if (_invoker == null || !_invoker.InvokeRequired)
            {
                return pShow();
            }
            return _invoker.Invoke(pShow);
        }

        /// <summary>
        /// Asks the user what becomes of an upload that failed (the failed-upload message's answer).
        /// </summary>
        private class DialogFailedUploadHandler : IFailedUploadHandler
        {
            private readonly DefaultStudioApplicationBehaviors _behaviors;

            public DialogFailedUploadHandler(DefaultStudioApplicationBehaviors pBehaviors)
            {
                _behaviors = pBehaviors;
            }

            public Task<FailedUploadProcessEnum> UploadFailed(PendingItem item)
            {
                return _behaviors.OnMainThread(() => _behaviors._dialogService.PresentFailedUploadMessage(item));
            }
        }

        /// <summary>
        /// Shows the pending-access wait dialog until the host lets the user in (the semaphore is released) or the
        /// user or the client gives up.
        /// </summary>
        private class DialogSessionAccessGrantedWaiter : ISessionAccessGrantedWaiter
        {
            private readonly DefaultStudioApplicationBehaviors _behaviors;

            public DialogSessionAccessGrantedWaiter(DefaultStudioApplicationBehaviors pBehaviors)
            {
                _behaviors = pBehaviors;
            }

            public Task<SessionAccessGrantedWaitResult> Wait(SemaphoreSlim AccessGranted, CancellationToken LinkedCancelToken)
            {
                return _behaviors.OnMainThread(() => _behaviors._dialogService.PresentPendingAttendeeAccessWaitDialog(AccessGranted, LinkedCancelToken));
            }
        }
    }
}
