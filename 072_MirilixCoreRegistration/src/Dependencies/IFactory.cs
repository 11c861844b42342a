/*
 * Declares the services that registration code asks its host for: license serializer and UI
 * creation, install paths, language, edition, ping period and last ping time, and offline data
 * bytes.
 */
using System;

namespace Mirilix.Core.Registration.Dependencies
{
    public interface IFactory
    {
        IDataLicenseSerializer CreateDataLicenseSerializer();
        IRegistrationUIProvider GetRegistrationUIProvider();

        String RegsteinPath { get; }
        String InstallPath { get; }
        String LanguageCode { get; }
        bool GetEdition(out int pEdition);
        double GetPingPeriod(double pDefaultPeriod);
        DateTime LastPingTime { get; set; }

        byte[] FLOfflineData { get; set; }
    }
}
