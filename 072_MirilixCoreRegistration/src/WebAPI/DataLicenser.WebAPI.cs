/*
 * Base class for licensing web commands. ExecASync checks the license, then SpawnWorkerThread runs
 * the subclass's DoTask on a started Task while driving an optional progress window.
 * ProcessResponse<T> turns a provider reply into a WebCommandStatus and a message. DoTask writes
 * Status, Data and Message on the worker thread, so callers should read them, and call
 * PostProcessCommand, only after the returned Task has finished. ExecASync returns null when no
 * work was started, so callers must check for null before waiting.
 */
using System;
using System.Threading.Tasks;
using Mirilix.Core.Logger;
using Mirilix.Core.Registration.Dependencies;
using Mirilix.Licensing.Client;
using Mirilix.Licensing.Client.Responses;

namespace Mirilix.Core.Registration.WebAPI
{
    /// <summary>
    /// Subclasses supply CommandName and ClassName for log tags, DoTask for the network call and
    /// PostProcessCommand for local work afterwards; IsValidLicense and ExecASync may be
    /// overridden.
    /// </summary>
    internal abstract class AWebCommand
    {
        public enum WebCommandStatus
        {
            NotExecutedYet = 0,
            ErrorMessage = 1,
            NotFoundResponse = 2,
            InvalidResponse = 3,
            SocketError = 4,
            Exception = 5,
            Success = 6,
            InvalidCompKey = 7,
            WarnUnregisteredKey = 8,
            ErrUserPrivileges = 9,
            RevokeLicense = 10,
            LicenseSeatsExhausted = 11
        }

        protected WebCommandStatus m_eStatus;
        protected string m_sData;
        protected string m_sMessage;
        protected IRegistrationInternal _registrationInternal;

        internal abstract string CommandName { get; }
        internal abstract string ClassName { get; }

        internal abstract void PostProcessCommand(IDataLicense pDataLicense, IUIProgressWindow pProgressWnd);

        /// <summary>
        /// Its return value becomes the completed flag passed to FinishProgress.
        /// </summary>
        protected abstract bool DoTask(IDataLicense pDataLicense); //called by thread

        public WebCommandStatus Status
        {
            get { return m_eStatus; }
        }

        public string Data
        {
            get { return m_sData; }
        }

        public string Message
        {
            get { return m_sMessage; }
        }

        internal bool ShowErrors { get; set; }

        protected AWebCommand(IRegistrationInternal registrationInternal)
        {
            _registrationInternal = registrationInternal;

            m_eStatus = WebCommandStatus.NotExecutedYet;
            m_sData = string.Empty;
            m_sMessage = string.Empty;

            ShowErrors = false;
        }

        internal virtual bool IsValidLicense(IDataLicense pDataLicense)
        {
            return pDataLicense != null;
        }

        /// <summary>
        /// RevokeLicense, InvalidCompKey, WarnUnregisteredKey and ErrUserPrivileges do not count as
        /// errors here, so callers must test for them separately.
        /// </summary>
        internal bool IsInErrorState()
        {
            return Status == WebCommandStatus.ErrorMessage
                || Status == WebCommandStatus.Exception
                || Status == WebCommandStatus.InvalidResponse
                || Status == WebCommandStatus.NotFoundResponse
                || Status == WebCommandStatus.SocketError
                || Status == WebCommandStatus.LicenseSeatsExhausted;
        }

        internal virtual Task ExecASync(IDataLicense pDataLicense, IUIProgressWindow pProgressWnd)
        {
            Task task = null;
            try
            {
                // When the check fails, the progress window is closed as not completed and null is
                // returned, so no worker runs.
                if (!IsValidLicense(pDataLicense))
                {
                    m_eStatus = WebCommandStatus.ErrorMessage;

                    if (pProgressWnd != null)
                        pProgressWnd.FinishProgress(false, false);

                    return task;
                }

                task = SpawnWorkerThread(pDataLicense, pProgressWnd);
            }
            catch (Exception ex)
            {
                // Only exceptions from validation or from creating the Task are caught here; an
                // exception thrown inside the worker ends up in the returned Task instead.
                m_eStatus = WebCommandStatus.Exception;
                m_sMessage = ex.Message;
                _registrationInternal.Logger.Err(ClassName + CommandName, null, ex);
            }
            return task;
        }

        protected Task SpawnWorkerThread(IDataLicense pDataLicense, IUIProgressWindow pProgressWnd)
        {
            // The Task is created and started explicitly, so it runs on the default scheduler, and
            // StartProgress and FinishProgress are called from that worker rather than from the
            // caller's thread.
            Task newTask = new Task(
                (Action)delegate
            {
                if (pProgressWnd != null)
                    pProgressWnd.StartProgress();

                bool completed = DoTask(pDataLicense);

                if (pProgressWnd != null)
                {
                    // The alert flag is raised only for LicenseSeatsExhausted, as left by DoTask.
                    bool bAlert = m_eStatus == WebCommandStatus.LicenseSeatsExhausted ? true : false;
                    pProgressWnd.FinishProgress(completed, bAlert);
                }
            });
            newTask.Start();
            return newTask;
        }

        protected virtual bool ProcessResponse<T>(ProviderResponseMessage<T> response)
        {
            if (response.IsSuccessStatusCode)
            {
                m_eStatus = WebCommandStatus.Success;
                return true;
            }

            var httpError = response.HttpError;
            // A failed reply without HttpError has no error code to map, so it is reported as
            // SocketError with a fixed message.
            if (httpError == null)
            {
                m_eStatus = WebCommandStatus.SocketError;
                m_sMessage = "No Error Info";
                _registrationInternal.Logger.Log(CommandName, m_sMessage);
                return false;
            }

            // DeviceRevoked maps to RevokeLicense and SeatsExhausted to LicenseSeatsExhausted;
            // every other code becomes ErrorMessage.
            switch (httpError.ErrorCode)
            {
                case Licensing.Client.Enums.AuthErrorCode.DeviceRevoked:
                    m_eStatus = WebCommandStatus.RevokeLicense;
                    break;
                case Licensing.Client.Enums.AuthErrorCode.SeatsExhausted:
                    m_eStatus = WebCommandStatus.LicenseSeatsExhausted;
                    break;
                default:
                    m_eStatus = WebCommandStatus.ErrorMessage;
                    break;
            }

            // Example: Message "Denied" with ExceptionMessage "Timeout" gives "Denied: Timeout"; a
            // null Message keeps "Unknown Error" even when ExceptionMessage is set.
            m_sMessage = "Unknown Error";
            if (httpError?.Message != null)
            {
                m_sMessage = httpError.Message;
                if (httpError.ExceptionMessage != null)
                {
                    m_sMessage += ": " + httpError.ExceptionMessage;
                }
            }

            _registrationInternal.Logger.Debug(this.ClassName + _registrationInternal.GetFloatingLicenseStatusDescription(FloatLicense.FloatingLicenseStatus), response.StatusCode.ToString());
            _registrationInternal.Logger.Log(CommandName, m_sMessage);
            return false;
        }
    }
}
