/*
 * Tells the licensing server that the product version on this computer has changed. DoTask sends
 * the update on the worker Task and logs the result. On a successful reply, it clears
 * ShouldDoDelayedAuth on the given RegistrationAPI when WinRegistrationFactory is initialized.
 * PostProcessCommand does nothing. The base IsValidLicense applies, so any non-null license is
 * accepted.
 */
using System;
using System.Net;
using Mirilix.Core.Logger;
using Mirilix.Core.Registration.Dependencies;
using Mirilix.Licensing.Client.Responses;

namespace Mirilix.Core.Registration.WebAPI
{
    internal class WebCommandUpdateVersion : AWebCommand
    {
        private string m_sComputerName;
        private readonly RegistrationAPI _api;

        internal WebCommandUpdateVersion(IRegistrationInternal registrationInternal, string pComputerName, RegistrationAPI api) : base(registrationInternal)
        {
            m_sComputerName = pComputerName;
            _api = api;
        }

        internal override string ClassName
        {
            get { return "Registration.WebCommandUpdateVersion."; }
        }
        internal override string CommandName
        {
            get { return "UpdateVersion"; }
        }

        protected override bool DoTask(IDataLicense pDataLicense)
        {
            bool result = false;
            bool wasUpdate = false;
            try
            {
                var request =
                    RegistrationWebAPI.UpdateVersion(
                        _registrationInternal.LicensingProvider,
                            pDataLicense,
                        m_sComputerName,
                        ProductInformation.ProductVersion);

                result = ProcessResponse(pDataLicense, request);
                // wasUpdate tracks only a successful server reply, so the WebException path, which
                // also returns true, does not clear ShouldDoDelayedAuth.
                wasUpdate = result;
            }
            catch (WebException webEx)
            {
                // A site license hides the network failure entirely: the status is left as it was
                // and the call still counts as completed.
                if (!pDataLicense.CheckSiteLic())
                {
                    m_eStatus = WebCommandStatus.SocketError;
                    m_sMessage = webEx.Message;
                }
                result = true;
            }
            catch (Exception ex)
            {
                // Other exceptions return false with status Exception, whether or not the license
                // is a site license.
                m_eStatus = WebCommandStatus.Exception;
                m_sMessage = ex.Message;
                _registrationInternal.Logger.Err(ClassName + "DoTask", null, ex);
            }

            if (wasUpdate && WinRegistrationFactory.IsInitialized)
            {
                _api.ShouldDoDelayedAuth = false;
            }
            return result;
        }
        protected bool ProcessResponse(IDataLicense pDataLicense, ProviderResponseMessage<Update> response)
        {
            bool result = ProcessResponse<Update>(response);
            // The log line reuses the registered wording and appends the result, for example
            // "result: False".
            string msg = pDataLicense.SerialNumber + " " + Properties.Resources.MsgRegisteredLogPart + " " + m_sComputerName + pDataLicense.GetPartComputerID() + "  result: " + result.ToString();
            _registrationInternal.Logger.Log(ClassName + CommandName, msg);
            return result;
        }

        internal override void PostProcessCommand(IDataLicense pDataLicense, IUIProgressWindow pProgressWnd)
        {
        }
    }
}
