/*
 * Authorizes a not-yet-authorized license with the licensing server, then stores the returned
 * computer key locally. DoTask sends the request on the worker Task, checks the reply and keeps
 * the key in m_sData. PostProcessCommand runs after the Task finishes and hands that key to the
 * license. A rejected server reply unregisters the local keys, while a network failure on a site
 * license is passed over silently.
 */
using System;
using System.Net;
using Mirilix.Core.Logger;
using Mirilix.Core.Registration.Dependencies;
using Mirilix.Licensing.Client.Responses;

namespace Mirilix.Core.Registration.WebAPI
{
    internal class WebCommandAuth : AWebCommand
    {
        private string m_sLanguage;
        private string m_sComputerName;

        /// <summary>
        /// These write-only setters let a caller change the language and computer name after
        /// construction but before ExecASync.
        /// </summary>
        internal string Language
        {
            set { m_sLanguage = value; }
        }
        internal string ComputerName
        {
            set { m_sComputerName = value; }
        }

        internal WebCommandAuth(IRegistrationInternal registrationInternal, string pLanguage, string pComputerName) : base(registrationInternal)
        {
            m_sLanguage = pLanguage;
            m_sComputerName = pComputerName;
        }

        internal override string ClassName
        {
            get { return "Registration.WebCommandAuth."; }
        }

        internal override string CommandName
        {
            get { return "Authorize"; }
        }

        /// <summary>
        /// Authorized is compared with the string "False", so any other value, including null or
        /// empty, blocks the command.
        /// </summary>
        internal override bool IsValidLicense(IDataLicense pDataLicense)
        {
            return pDataLicense != null && pDataLicense.Authorized == "False";
        }

        protected override bool DoTask(IDataLicense pDataLicense)
        {
            try
            {
                var request = RegistrationWebAPI.Authorize(
                    _registrationInternal.LicensingProvider,
                    pDataLicense,
                    m_sLanguage,
                    Environment.UserName,
                    m_sComputerName,
                    ProductInformation.ProductVersion);
                return ProcessResponse(pDataLicense, request);
            }
            catch (WebException webEx)
            {
                // A WebException still returns true, so the progress window finishes as completed;
                // for a site license the status is also left untouched, otherwise it becomes
                // SocketError.
                if (!pDataLicense.CheckSiteLic())
                {
                    m_eStatus = WebCommandStatus.SocketError;
                    m_sMessage = webEx.Message;
                }

                return true;
            }
            catch (Exception ex)
            {
                // Other exceptions are also ignored for a site license, which returns true without
                // changing the status.
                if (pDataLicense.CheckSiteLic())
                {
                    return true;
                }
                m_eStatus = WebCommandStatus.Exception;
                m_sMessage = ex.Message;
                _registrationInternal.Logger.Err(this.ClassName + "DoTask", null, ex);
            }
            return false;
        }


        protected bool ProcessResponse(IDataLicense pDataLicense, ProviderResponseMessage<Device> response)
        {
            m_sData = "";
            bool completed = ProcessResponse<Device>(response);
            // A rejected reply, including a socket error, removes the local keys through
            // UnRegisterKeys.
            if (!completed)
            {
                pDataLicense.UnRegisterKeys();
            }

            if (completed)
            {

                var xml = response.Content;
                if (xml != null)
                {
                    m_sData = xml.ComputerKey;
                }

                // The computer key must be exactly 23 characters long; a missing content body
                // leaves m_sData empty and fails this check.
                if (m_sData == "" || m_sData.Length != 23)
                {
                    m_eStatus = WebCommandStatus.InvalidCompKey;
                    completed = false;
                }

                // These events and the log line are sent whenever the server reported success,
                // even when the key check above has just set InvalidCompKey.
                if (_registrationInternal.IsLicenseOpenLicense(pDataLicense))
                    _registrationInternal.SendFLStatusChangeEvents(pDataLicense, EnumFloatLicenseStatus.Registered, null);
                else
                    _registrationInternal.DispatchLicenseStatusEvents(pDataLicense, EnumLicenseTransitionState.Registered, string.Empty);

                var message = pDataLicense.SerialNumber + " " + Properties.Resources.MsgRegisteredLogPart + " " + m_sComputerName + pDataLicense.GetPartComputerID();
                _registrationInternal.Logger.Log(ClassName + CommandName, message);
            }

            return completed;
        }


        internal override void PostProcessCommand(IDataLicense pDataLicense, IUIProgressWindow pProgressWnd)
        {
            string sComputerKey = m_sData;

            // A key that CheckUnregKey flags ends with WarnUnregisteredKey and is not stored.
            if (pDataLicense.CheckUnregKey(sComputerKey))
            {
                m_eStatus = WebCommandStatus.WarnUnregisteredKey;
            }
            else
            {

                if (!pDataLicense.AuthorizeKeys(sComputerKey, m_sComputerName))
                {

                    // Only the privileges error changes the status; any other AuthorizeKeys
                    // failure leaves the status set by DoTask.
                    if (pDataLicense.LastErrorCode == DataLicenseErrorCodes.InvalidRegUserPrivileges)
                    {
                        if (_registrationInternal.Logger != null)
                            _registrationInternal.Logger.Debug(ClassName + "PostProcessCommand", "InvalidRegUserPrivileges");
                        m_eStatus = WebCommandStatus.ErrUserPrivileges;
                    }
                }
            }
        }
    }
}
