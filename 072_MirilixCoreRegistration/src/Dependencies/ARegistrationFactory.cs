using System;

namespace Mirilix.Core.Registration.Dependencies
{
  ///<summary>This abstract class implements platform dependent operations.</summary>
  public abstract class ARegistrationFactory : IRegistrationFactory
  {
    /// <summary>
    /// Returns Regstein Path. Windows only.
    /// </summary>
    public abstract string RegsteinPath { get; }
    /// <summary>
    /// Returns Install Path. Windows only.
    /// </summary>
    public abstract string InstallPath { get; }
    /// <summary>
    /// Two-letter or other code used by the host for localisation; this class gives it no format
    /// rule, so implementations decide.
    /// </summary>
    public abstract string LanguageCode { get; }
    
    /// <summary>
    /// Returns product edition. Windows only.
    /// </summary>
    /// <param name="pEdition">[out] int ( EStandardEdition = 0, ECADEdition = 1, EExtremeEdition = 2, EQEdition = 3, EVuEdition = 4)</param>
    /// <returns>false if edition validation failed</returns>
    public abstract bool GetEdition(out int pEdition);

    /// <summary>
    /// Returns instance of user interface provider.
    /// </summary>
    /// <returns>IRegistrationUIProvider</returns>
    public abstract IRegistrationUIProvider GetRegistrationUIProvider();

    /// <summary>
    /// Create license serializer
    /// </summary>
    /// <returns>IDataLicenseSerializer</returns>
    public abstract IDataLicenseSerializer CreateDataLicenseSerializer();

    /// <summary>
    /// Return PING period for float license
    /// </summary>
    /// <param name="pDefaultPeriod">PING period in seconds</param>
    /// <returns>PING period in seconds</returns>
    public abstract double GetPingPeriod(double pDefaultPeriod);

    /// <summary>
    /// Last time stamp of successful license check in the server.
    /// </summary>
    public abstract DateTime LastPingTime { get; set; }

    /// <summary>
    /// Save SN into system registry
    /// </summary>
    /// <param name="pSN"></param>
    public abstract bool SaveSerialNumber(string pSN);

    /// <summary>
    /// FL offline data
    /// </summary>
    public abstract byte[] FLOfflineData { get; set; }

    /// <summary>
    /// Creates Msg Box
    /// </summary>
    /// <param name="pResource"></param>
    /// <param name="pHelpFile"></param>
    /// <param name="pTitle"></param>
    /// <param name="pLogFile"></param>
    /// <returns></returns>
    public abstract IUIMsgBox CreateMsgBox(string pResource, string pHelpFile, string pTitle, Core.Logger.ILogger pLogFile);

    /// <summary>
    /// Last PING response from server
    /// </summary>
    public abstract int PrevPingResponse { get; set; }
  }
}
