/*
 * Sends the start-up ping for authorized licenses whose serial number starts with "98", and
 * records the outcome for later pings. ExecASync replaces the base validation. It starts the
 * worker only in that case and otherwise returns null without touching the status or a progress
 * window. DoTask calls the provider with the bootup flag set. ProcessResponse turns the result
 * into a WebCommandPing.PingResponses value, stored per year through Util.SetPingResponse.
 * Exceptions in ExecASync and DoTask are caught and logged.
 */
using System;
using System.Threading.Tasks;
using Mirilix.Core.Logger;
using Mirilix.Core.Registration.Dependencies;
using Mirilix.Licensing.Client.Responses;

namespace Mirilix.Core.Registration.WebAPI
{
  internal class WebCommandBootPing : AWebCommand
  {
    private const string LICENCE_PREFIX_98 = "98";
    private readonly string _year;

    internal WebCommandBootPing(IRegistrationInternal registrationInternal,string year) : base(registrationInternal)
    {
      _year = year;
    }

    internal override string ClassName
    {
      get { return "WebCommandBootPing."; }
    }

    internal override string CommandName
    {
      get { return "Ping"; }
    }

    internal override Task ExecASync(IDataLicense pDataLicense, IUIProgressWindow pProgress)
    {
      Task task = null;
      try
      {
        // Authorized must be exactly "True"; anything else, including null, skips the ping.
        if (pDataLicense == null || pDataLicense.Authorized != "True")
        {
          return task;
        }

        var serialNumber = pDataLicense.SerialNumber;
        if (string.IsNullOrEmpty(serialNumber))
        {
          return task;
        }

        if (serialNumber.StartsWith(LICENCE_PREFIX_98))
        {
          task = SpawnWorkerThread(pDataLicense, pProgress);
        }
      }
      catch (Exception ex)
      {
        _registrationInternal.Logger.Err(ClassName + CommandName, null, ex);
      }
      return task;
    }

    protected override bool DoTask(IDataLicense pDataLicense)
    {
      try
      {
        var request = RegistrationWebAPI.Ping(
            _registrationInternal.LicensingProvider,
            pDataLicense,
            Environment.UserName,
            Environment.MachineName,
            true,
            ProductInformation.ProductVersion);

        // The log line is written after the request returns, whether or not it succeeded.
        string sPingLog = Environment.MachineName + pDataLicense.GetPartComputerID() + " " + Properties.Resources.MsgPingLogPart + " " + pDataLicense.SerialNumber;
        _registrationInternal.Logger.Log(ClassName + CommandName, sPingLog);

        if (ProcessResponse(request, pDataLicense))
        {
          return true;
        }
      }
      catch (Exception ex)
      {
        // This is a boot up event, if there is a problem or exception, we still want the product
        // to boot up same way as if there was no internet connection
        _registrationInternal.Logger.Err(ClassName + CommandName, ex.Message, ex);
      }

      return false;
    }

    /// <summary>
    /// Returns the base result unchanged; storing the ping response is all this method adds.
    /// </summary>
    protected bool ProcessResponse(ProviderResponseMessage<Ping> response, IDataLicense pDataLicenser)
    {
      WebCommandPing.PingResponses pingResponse = WebCommandPing.PingResponses.UNKNOWN;
      bool result = false;
      try
      {
        result = ProcessResponse<Ping>(response);
        if (result)
        {
          pingResponse = WebCommandPing.PingResponses.OK;
        }

        // Only RevokeLicense is singled out; any other failure records UNKNOWN.
        if (!result && m_eStatus == WebCommandStatus.RevokeLicense)
        {
          pingResponse = WebCommandPing.PingResponses.REVOKE;
        }
      }
      catch (Exception ex)
      {
        pingResponse = WebCommandPing.PingResponses.UNKNOWN;
        _registrationInternal.Logger.Err(this.ClassName + "ProcessResponse", "Exception", ex);
      }
      finally 
      {
        // Because the value is stored in finally, it is saved even when the mapping throws; unlike
        // WebCommandPing, this class never updates the last ping time.
        Mirilix.Core.Registration.Util.SetPingResponse((int)pingResponse, _year );
      }
      return result;
    }

    internal override void PostProcessCommand(IDataLicense pDataLicense, IUIProgressWindow pProgressWnd)
    {
      // Nothing post process after ping.
    }
  }
}
