using System;
using System.Linq;

namespace Mirilix.Core.Registration.Dependencies
{
    /// <summary>
    /// The base Factory class which combines the Component library and 
    /// executable specific IComponentFactory interface
    /// </summary>
    public abstract class Factory : IFactory
    {
        /// <summary>
        /// The worker!
        /// </summary>
        private static IFactory m_instance;
        /// <summary>
        /// Gets the Factory instance
        /// </summary>
        public static IFactory Worker
        {
            // Returns null until Create has run, so callers must create the factory first; there
            // is no lazy default.
            get { return m_instance; }
        }

        /// <summary>
        /// Creates the specified factory.
        /// </summary>
        /// <param name="pFactory">The factory.</param>
        public static void Create(IFactory pFactory)
        {
            // Replaces any previous instance without disposal, and stores null too, so a later
            // Worker read returns null.
            m_instance = pFactory;
        }

        /// <summary>
        /// Gets <see cref="RegistrationMutex.ApplicationExitHandler"/>.
        /// </summary>
        public Action<object, EventArgs> ApplicationExitHandler
        {
            // Forwards to the shared RegistrationMutex handler rather than keeping a per-factory
            // one, so every factory exposes the same exit handler.
            get { return RegistrationMutex.ApplicationExitHandler; }
        }

        /// <summary>
        /// Gets The path of preserved offline registration.
        /// </summary>
        public abstract string RegsteinPath { get; }
        /// <summary>
        /// Gets A path to the installation folder.
        /// </summary>
        public abstract string InstallPath { get; }
        /// <summary>
        /// Gets A two-symbol code of the language.
        /// </summary>
        public abstract string LanguageCode { get; }

        /// <summary>
        /// Gets the edition.
        /// </summary>
        public abstract bool GetEdition(out int pEdition);

        /// <summary>
        /// Creates the registration UI provider.
        /// </summary>
        /// <returns></returns>
        public abstract IRegistrationUIProvider GetRegistrationUIProvider();
        /// <summary>
        /// Creates the data license serializer.
        /// </summary>
        /// <returns></returns>
        public abstract IDataLicenseSerializer CreateDataLicenseSerializer();

        /// <summary>
        /// Gets the ping period from a Floating Server or its default value in minutes.
        /// </summary>
        /// <param name="pDefaultPeriod">The time period in minutes.</param>
        /// <returns></returns>
        public abstract double GetPingPeriod(double pDefaultPeriod);

        /// <summary>
        /// Time of the last server ping; its value is provided by the concrete factory.
        /// </summary>
        public abstract DateTime LastPingTime { get; set; }

        /// <summary>
        /// Returns whether the serial number was saved; how and where is left to the concrete
        /// factory.
        /// </summary>
        public abstract bool SaveSerialNumber(string pSN);

        /// <summary>
        /// Raw offline licence data for the Floating Server; kept as a byte array and handled by
        /// the concrete factory.
        /// </summary>
        public abstract byte[] FLOfflineData { get; set; }
    }
}
