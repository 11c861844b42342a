using System;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Logger;

namespace Mirilix.Core.Registration.Dependencies
{
  /// <summary>
  /// The platform services each host must supply and then pass to RegistrationFactory.Create.
  /// </summary>
  public interface IRegistrationFactory
  {
    /// <summary>
    /// Create Data License Serializer
    /// </summary>
    /// <returns></returns>
    IDataLicenseSerializer CreateDataLicenseSerializer();

    /// <summary>
    /// Return User Interface Registration Provider
    /// </summary>
    /// <returns></returns>
    IRegistrationUIProvider GetRegistrationUIProvider();

    string RegsteinPath { get; }
    string LanguageCode { get; }

    IUIMsgBox CreateMsgBox(string pResource, string pHelpFile, string pTitle, ILogger pLogFile);

    /// <summary>
    /// Return PING period for float license
    /// </summary>
    /// <param name="pDefaultPeriod"></param>
    /// <returns></returns>
    double GetPingPeriod(double pDefaultPeriod);

    DateTime LastPingTime { get; set; }

    int PrevPingResponse { get; set; }

    /// <summary>
    /// Raw bytes whose layout is OfflineTimeoutData. FloatLicenseOfflineMode writes them as the
    /// header of the local data file.
    /// </summary>
    byte[] FLOfflineData { get; set; }

    /// <summary>
    /// Returns false when the edition is not valid. The out value follows the EditionEnum order
    /// from 0 to 4.
    /// </summary>
    bool GetEdition(out int pEdition);
	}
}
