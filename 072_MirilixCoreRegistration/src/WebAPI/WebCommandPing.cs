/*
 * Sends the regular licensing ping at most once per process, and only when the stored schedule
 * says one is due. ExecASync reads the previous response, the last ping time and the ping period,
 * all stored per year through Util. It decides whether to start the worker and sets the static
 * PINGED flag so that later instances skip. DoTask pings with the bootup flag cleared and saves
 * the ping time only on success. ProcessResponse records OK, REVOKE or UNKNOWN, reports a
 * revocation through ELPingSetStatus, and sets IsELPingOK on success.
 */
using System;
using System.Threading.Tasks;
using Mirilix.Core.Logger;
using Mirilix.Core.Registration.Dependencies;
using Mirilix.Licensing.Client.Responses;

namespace Mirilix.Core.Registration.WebAPI
{
  internal class WebCommandPing : AWebCommand
  {

    /// <summary>
    /// These values are stored as an int through Util.SetPingResponse and read back by
    /// GetPrevPingResponse, so the order of the members matters.
    /// </summary>
    public enum PingResponses
    {
      UNKNOWN,
      OK,
      REVOKE
    };

    private const string LICENCE_PREFIX_98 = "98";
    private const string LICENCE_PREFIX_97 = "97";

    /// <summary>
    /// The flag is static, so every WebCommandPing in the process shares it; once it is set,
    /// ExecASync returns null without pinging.
    /// </summary>
    private static bool PINGED = false;

    /// <summary>
    /// Periods are in days, since they are compared with TotalDays.
    /// </summary>
    private const double PING_WAIT_PERIOD_DEFAULT = 0.04166;
    private const double PING_WAIT_PERIOD_MAX = 7.0;
    private const double PING_WAIT_PERIOD_MIN = 0.0006944;

    private bool m_bSaveOnly;
    private readonly string _year;

    internal WebCommandPing(IRegistrationInternal registrationInternal, bool pSaveOnly, string year) : base(registrationInternal)
    {
      _year = year;
      m_bSaveOnly = pSaveOnly;
    }

    internal override string ClassName
    {
      get { return "WebCommandPing."; }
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
        var response = (PingResponses)Mirilix.Core.Registration.Util.GetPrevPingResponse(_year);
        // The guard closes the progress window as not completed before returning null.
        if (PINGED || pDataLicense == null || pDataLicense.Authorized != "True")
        {
          if(pProgress != null)
          {
            pProgress.FinishProgress(false , false);
          }
          return task;
        }

        var serialNumber = pDataLicense.SerialNumber;
        if (string.IsNullOrEmpty(serialNumber))
        {
          return task;
        }

        // A "97" serial pings only when m_bSaveOnly is set; a "97" serial without it matches
        // neither block, so PINGED stays false and null is returned.
        if ((serialNumber.StartsWith(LICENCE_PREFIX_97) && m_bSaveOnly) || serialNumber.StartsWith(LICENCE_PREFIX_98))
        {
          DateTime lastPing = Mirilix.Core.Registration.Util.GetLastPingTime(_year);
          double period = Mirilix.Core.Registration.Util.GetPingPeriod(PING_WAIT_PERIOD_DEFAULT, _year);
          // Example: a stored period of 10 is cut to 7.0, while 0.0001 is below the minimum and is
          // replaced by the default, not by the minimum.
          if (period > PING_WAIT_PERIOD_MAX)
            period = PING_WAIT_PERIOD_MAX;

          if (period < PING_WAIT_PERIOD_MIN)
            period = PING_WAIT_PERIOD_DEFAULT;

          // A previous reply other than OK forces a ping whatever the time. Otherwise, with a
          // period of 7 and a last ping 2 days ago, no ping is sent and IsELPingOK is set.
          if ((DateTime.Now - lastPing).TotalDays > period || response != PingResponses.OK)
          {
            _registrationInternal.IsELPingPending = true;
            task = SpawnWorkerThread(pDataLicense, pProgress);
          }
          else
          {
            _registrationInternal.IsELPingOK = true;
            if(pProgress != null)
            {
              pProgress.FinishProgress(false , false);
            }
          }

          // PINGED is set whether or not a worker was started.
          PINGED = true;
        }

        // if this is boot ping pass back to boot ping code
        if (!string.IsNullOrEmpty(serialNumber) && !serialNumber.StartsWith(LICENCE_PREFIX_97) && !serialNumber.StartsWith(LICENCE_PREFIX_98))
        {
          PINGED = true; // Done
          if(pProgress != null)
          {
            pProgress.FinishProgress(false , false);
          }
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
            false,
            ProductInformation.ProductVersion);

        string sPingLog = Environment.MachineName + pDataLicense.GetPartComputerID() + " " + Properties.Resources.MsgPingLogPart + " " + pDataLicense.SerialNumber;
        _registrationInternal.Logger.Log(ClassName + CommandName, sPingLog);

        if (ProcessResponse(request, pDataLicense))
        {
          // The time is saved only on success, so a failed ping keeps the old time, and the stored
          // non-OK reply makes the next eligible run ping again.
          Mirilix.Core.Registration.Util.SetLastPingTime(DateTime.Now, _year);
          return true;
        }
      }
      catch (Exception ex)
      {
        m_eStatus = WebCommandStatus.Exception;
        m_sMessage = ex.Message;
        _registrationInternal.Logger.Err(ClassName + CommandName, null, ex);
        // An exception still sets IsELPingOK, so for that flag a ping that threw counts the same
        // as one that passed.
        _registrationInternal.IsELPingOK = true;
      }

      return false;
    }

    protected bool ProcessResponse(ProviderResponseMessage<Ping> response, IDataLicense pDataLicense)
    {
      PingResponses pingResponse = PingResponses.UNKNOWN;
      bool result = false;
      try
      {
        result = ProcessResponse<Ping>(response);
        if (result)
        {
          _registrationInternal.IsELPingOK = true;
          pingResponse = PingResponses.OK;
        }

        if (!result && m_eStatus == WebCommandStatus.RevokeLicense)
        {
          pingResponse = PingResponses.REVOKE;

          // Example: a null Message with ExceptionMessage "x" gives ": x", because the separator
          // is added whenever ExceptionMessage is set.
          var message = "";
          if (response.HttpError != null)
          {
            if (response.HttpError.Message != null)
            {
              message = response.HttpError.Message;
            }
            if (response.HttpError.ExceptionMessage != null)
            {
              message += ": " + response.HttpError.ExceptionMessage;
            }

          }
          _registrationInternal.ELPingSetStatus(pDataLicense.SerialNumber, EnumLicenseTransitionState.Revoked, message); // only send for revoked
          _registrationInternal.Logger?.Debug(this.ClassName + "ProcessResponse", message);
        }
      }
      catch (Exception ex)
      {
        pingResponse = PingResponses.UNKNOWN;
        _registrationInternal.Logger.Err(ClassName + "ProcessResponse", "Exception", ex);
      }
      finally
      {
        Mirilix.Core.Registration.Util.SetPingResponse((int)pingResponse, _year);
      }
      return result;
    }

    internal override void PostProcessCommand(IDataLicense pDataLicense, IUIProgressWindow pProgressWnd)
    {
      // Nothing post process after ping.
    }
  }
}
