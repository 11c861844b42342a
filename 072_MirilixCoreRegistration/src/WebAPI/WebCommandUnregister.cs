/*
 * Removes a registered license from the licensing server and then from the local machine. DoTask
 * sends the unauthorize request on the worker Task and, for a floating license, raises an
 * Unregistered floating status event on success. PostProcessCommand runs afterwards. It removes
 * the local keys depending on how the progress window ended and dispatches the Unregistered
 * license event. The notify flag, true by default, controls both events.
 */
using System;
using System.Net;
using Mirilix.Core.Logger;
using Mirilix.Core.Registration.Dependencies;
using Mirilix.Licensing.Client.Responses;

namespace Mirilix.Core.Registration.WebAPI
{
    internal class WebCommandUnregister : AWebCommand
    {
        /// <summary>
        /// When set, local keys are removed only if the progress window ended with OK; when clear,
        /// any result except Cancel removes them.
        /// </summary>
        private bool m_bStopUnregisterOnAbort;
        private bool _notify;

        internal WebCommandUnregister(IRegistrationInternal registrationInternal, bool pStopUnregisterOnAbort, bool notify = true) : base(registrationInternal)
        {
            m_bStopUnregisterOnAbort = pStopUnregisterOnAbort;
            _notify = notify;
        }
        internal bool StopUnregisterOnAbort
        {
            get { return m_bStopUnregisterOnAbort; }
            set { m_bStopUnregisterOnAbort = value; }
        }

        internal override string ClassName
        {
            get { return "Registration.WebCommandUnregister."; }
        }

        internal override string CommandName
        {
            get { return "Unregister"; }
        }

        internal override bool IsValidLicense(IDataLicense pDataLicense)
        {
            // Example: "1234567" passes, being longer than five characters with a digit at index
            // 3, while "123A567" and "1234" fail.
            return pDataLicense != null && pDataLicense.Registered == "True" && pDataLicense.SerialNumber.Length > 5 && Char.IsDigit(pDataLicense.SerialNumber[3]);
        }

        protected override bool DoTask(IDataLicense pDataLicense)
        {
            bool isFloating = false;

            try
            {
                // Floating is decided before the request, so the event below follows the license
                // as it was before unregistering.
                isFloating = _registrationInternal?.IsLicenseFloating(pDataLicense) ?? false;

                var request =
                        RegistrationWebAPI.Unregister(
                            _registrationInternal.LicensingProvider,
                            pDataLicense);

                var wasSuccess = ProcessResponse(request);
                if (_notify && wasSuccess && isFloating)
                {
                    _registrationInternal.SendFLStatusChangeEvents(pDataLicense, EnumFloatLicenseStatus.Unregistered, null);
                }
                return wasSuccess;
            }
            catch (WebException webEx)
            {
                // A network failure becomes SocketError, without the site-license check used by
                // authorize and update.
                m_eStatus = WebCommandStatus.SocketError;
                m_sMessage = webEx.Message;
            }
            catch (Exception ex)
            {
                m_eStatus = WebCommandStatus.Exception;
                m_sMessage = ex.Message;
                _registrationInternal.Logger.Err(ClassName + "DoTask", null, ex);
            }

            return false;
        }

        internal override void PostProcessCommand(IDataLicense pDataLicense, IUIProgressWindow pProgressWnd)
        {
            bool removeKeys = false;

            try
            {
                string msg = pDataLicense.SerialNumber + " " + Properties.Resources.MsgUnregisteredLogPart + " " + Environment.MachineName + pDataLicense.GetPartComputerID();
                _registrationInternal.Logger.Log(ClassName + CommandName, msg);

                // Key removal does not look at Status, so local keys are removed even after a
                // failed server call whenever the window result allows it.
                if (pProgressWnd == null)
                {
                    // With no progress window there is no way to cancel, so the keys are always
                    // removed.
                    pDataLicense.UnRegisterKeys();
                    removeKeys = true;
                }
                else
                {
                    if (m_bStopUnregisterOnAbort)
                    {
                        if (pProgressWnd.Result == BBRegDialogResult.OK)
                        {
                            pDataLicense.UnRegisterKeys();
                            removeKeys = true;
                        }
                    }
                    else
                    {
                        if (pProgressWnd.Result != BBRegDialogResult.Cancel)
                        {
                            pDataLicense.UnRegisterKeys();
                            removeKeys = true;
                        }
                    }
                }
            }
            finally 
            {
                // Because this runs in finally, an exception from UnRegisterKeys leaves removeKeys
                // false, so no event is sent, and the exception still propagates.
                if (_notify && removeKeys)
                {
                    _registrationInternal.DispatchLicenseStatusEvents(pDataLicense, EnumLicenseTransitionState.Unregistered, string.Empty);
                }
            }

        }
    }
}
