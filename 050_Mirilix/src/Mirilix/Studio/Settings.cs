/*
 * Stores the application settings as XML files in a fixed folder under the common application data
 * directory, with main, backup and migration copies. Path helpers come in pairs: the Create
 * variants make the folder first and are used by writers, while the Get variants only build the
 * path and are used by readers and copies. Export and Import run XmlSerializer over the Settings
 * type. The connection strings, UDP key and service password are marked XmlIgnore, so only their
 * Secure counterparts reach the file; these encrypt on serialization and decrypt on load through
 * StringExtensions with one fixed key. GetFromCache loads the main file once under a lock and then
 * reuses that instance.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Security.Cryptography.X509Certificates;

namespace Mirilix.Studio
{
    public class Settings
    {
        /// <summary>
        /// Filled only by GetFromCache and never cleared, so edits to the file on disk are not seen
        /// once it has been loaded.
        /// </summary>
        private static Settings _system_settings = null;
        /// <summary>
        /// Ensures that concurrent first calls to GetFromCache read the file only once.
        /// </summary>
        private static readonly object _lock = new object();

        /// <summary>
        /// FileMode.Open throws if the file is missing. FileShare.ReadWrite lets the read proceed
        /// while another handle has the file open for writing. Prohibiting DTDs and clearing the
        /// resolver stops the reader from loading external entities.
        /// </summary>
        public static Settings Import(string pPath)
        {
            using (Stream stream = new FileStream(pPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Settings));
                return serializer.Deserialize(reader) as Settings;
            }
        }

        /// <summary>
        /// Uses the same fixed key as the Secure properties, so a value encrypted by one can be
        /// decrypted by the other.
        /// </summary>
        public static string DecryptString(string pString)
        {
            return StringExtensions.Decrypt(pString, Demeanor.StringEncryptor.Decrypt("ᒯᒬᒙᒙᒞᒫᒞᒢᒯᒫᒯᒞᒝᒝᒚᒮᒪᒝᒢᒡᒯᒬᒙᒟᒫᒭᒜᒜᒭᒝᒛᒜᒚᒠᒢᒪᒮᒙᒜᒡᒮᒬᒬᒞᒝᒠᒞᒛᒪᒬᒛᒭᒭᒮᒝᒟᒠᒚᒝᒭᒜᒟᒛᒡᒝᒛᒛᒢᒠᒙᒜᒙᒚᒡᒡᒜᒝᒟᒞᒙᒡᒜᒭᒬᒬᒫᒛᒚᒪᒮᒜᒫᒜᒪᒮᒛ"));
        }

        public static string EncryptString(string pString)
        {
            return StringExtensions.Encrypt(pString, Demeanor.StringEncryptor.Decrypt("ᒯᒬᒙᒙᒞᒫᒞᒢᒯᒫᒯᒞᒝᒝᒚᒮᒪᒝᒢᒡᒯᒬᒙᒟᒫᒭᒜᒜᒭᒝᒛᒜᒚᒠᒢᒪᒮᒙᒜᒡᒮᒬᒬᒞᒝᒠᒞᒛᒪᒬᒛᒭᒭᒮᒝᒟᒠᒚᒝᒭᒜᒟᒛᒡᒝᒛᒛᒢᒠᒙᒜᒙᒚᒡᒡᒜᒝᒟᒞᒙᒡᒜᒭᒬᒬᒫᒛᒚᒪᒮᒜᒫᒜᒪᒮᒛ"));
        }

        /// <summary>
        /// Creates the settings folder before returning the path, so Export can open the file for
        /// writing.
        /// </summary>
        public static string CreateBackupSettingsXmlPath()
        {
            string lDirectory = CreateSettingsDirectoryPath();
            lDirectory = Path.Combine(lDirectory, Demeanor.StringEncryptor.Decrypt("ᓜᓎᓝᓝᓒᓗᓐᓜᒗᓋᓊᓌᓔᓞᓙᒗᓡᓖᓕ"));
            return lDirectory;
        }

        public static string CreateMigrationSettingsXmlPath()
        {
            string lDirectory = CreateSettingsDirectoryPath();
            lDirectory = Path.Combine(lDirectory, Demeanor.StringEncryptor.Decrypt("ᓜᓎᓝᓝᓒᓗᓐᓜᒗᓖᓒᓐᓛᓊᓝᓒᓘᓗᒗᓡᓖᓕ"));
            return lDirectory;
        }

        public static string CreateSettingsXmlFilePath()
        {
            string lDirectory = CreateSettingsDirectoryPath();
            lDirectory = Path.Combine(lDirectory, Demeanor.StringEncryptor.Decrypt("ᓜᓎᓝᓝᓒᓗᓐᓜᒗᓡᓖᓕ"));
            return lDirectory;
        }

        /// <summary>
        /// Directory.CreateDirectory does nothing if the folder already exists, so this is safe to
        /// call repeatedly.
        /// </summary>
        public static string CreateSettingsDirectoryPath()
        {
            string lDirectory = GetSettingsDirectoryPath();
            Directory.CreateDirectory(lDirectory);
            return lDirectory;
        }

        /// <summary>
        /// Does not create the folder, so it is suitable for reads and existence checks.
        /// </summary>
        public static string GetSettingsXmlFilePath()
        {
            string lDirectory = GetSettingsDirectoryPath();
            lDirectory = Path.Combine(lDirectory, Demeanor.StringEncryptor.Decrypt("ᓜᓎᓝᓝᓒᓗᓐᓜᒗᓡᓖᓕ"));
            return lDirectory;
        }

        public static string GetSettingsMigrationXmlFilePath()
        {
            string lDirectory = GetSettingsDirectoryPath();
            lDirectory = Path.Combine(lDirectory, Demeanor.StringEncryptor.Decrypt("ᓜᓎᓝᓝᓒᓗᓐᓜᒗᓖᓒᓐᓛᓊᓝᓒᓘᓗᒗᓡᓖᓕ"));
            return lDirectory;
        }

        public static string GetSettingsBackupXmlFilePath()
        {
            string lDirectory = GetSettingsDirectoryPath();
            lDirectory = Path.Combine(lDirectory, Demeanor.StringEncryptor.Decrypt("ᓜᓎᓝᓝᓒᓗᓐᓜᒗᓋᓊᓌᓔᓞᓙᒗᓡᓖᓕ"));
            return lDirectory;
        }

        /// <summary>
        /// Both subfolder names are fixed, so every user and process on the machine resolves to the
        /// same folder.
        /// </summary>
        public static string GetSettingsDirectoryPath()
        {
            string lProgramData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            lProgramData = Path.Combine(lProgramData, Demeanor.StringEncryptor.Decrypt("ᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓘᓏᓝᓠᓊᓛᓎ"));
            lProgramData = Path.Combine(lProgramData, Demeanor.StringEncryptor.Decrypt("ᒼᓝᓞᓍᓒᓘ"));
            return lProgramData;
        }

        /// <summary>
        /// FileMode.Create truncates any existing file. Serializing calls the Secure getters, and
        /// Encrypt throws on a null plain value, so Export fails unless all four plain values are
        /// set.
        /// </summary>
        public static void Export(string pPath, Settings pSettings)
        {
            using (Stream stream = new FileStream(pPath, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(Settings));
                serializer.Serialize(stream, pSettings);
            }
        }

        /// <summary>
        /// Serializes the given object to the backup file rather than copying the file on disk. Any
        /// exception, including one from folder creation, becomes false.
        /// </summary>
        public static bool Backup(Settings pSettings)
        {
            try
            {
                string lPath = CreateBackupSettingsXmlPath();
                Export(lPath, pSettings);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Copies the current main file over any existing backup. A missing main file is not an
        /// error and still returns true, and the backup path is not created first, so a missing
        /// folder makes File.Copy throw and the method return false.
        /// </summary>
        public static bool BackupSettings()
        {
            try
            {
                string lSourcePath = GetSettingsXmlFilePath();
                string lDestinationPath = GetSettingsBackupXmlFilePath();
                if (File.Exists(lSourcePath))
                    File.Copy(lSourcePath, lDestinationPath, true);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Works like BackupSettings, but the copy goes to the migration file instead.
        /// </summary>
        public static bool BackupMigrationSettings()
        {
            try
            {
                string lSourcePath = GetSettingsXmlFilePath();
                string lDestinationPath = GetSettingsMigrationXmlFilePath();
                if (File.Exists(lSourcePath))
                    File.Copy(lSourcePath, lDestinationPath, true);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Overwrites the main file. Failures are reported only as false, and the cause is
        /// discarded.
        /// </summary>
        public static bool SaveToXML(Settings pSettings)
        {
            try
            {
                string lPath = CreateSettingsXmlFilePath();
                Export(lPath, pSettings);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Has no try block, so a missing file or invalid XML throws to the caller.
        /// </summary>
        public static Settings ReadFromXML()
        {
            string lPath = GetSettingsXmlFilePath();
            return Import(lPath);
        }

        /// <summary>
        /// Scans LocalMachine\My in order and returns the first certificate whose hex thumbprint
        /// matches, ignoring case, or null if none matches. A null hash throws as soon as the store
        /// holds any certificate.
        /// </summary>
        public static X509Certificate2 GetCertificate(string pCertificateHash)
        {
            X509Certificate2 result = null;

            //Get a store collection for the local machine's certificate store
            var store = new X509Store(StoreName.My, StoreLocation.LocalMachine);

            // Open the store read-only.
            store.Open(OpenFlags.ReadOnly);

            foreach (X509Certificate2 certificate in store.Certificates)
            {
                string lLocalCertificateHash = certificate.GetCertHashString().ToLower();
                string lCertificateHash = pCertificateHash.ToLower();

                if (lLocalCertificateHash == lCertificateHash)
                {
                    result = certificate;
                    break;
                }
            }

            store.Close();

            return result;
        }

        /// <summary>
        /// If ReadFromXML throws, the cache stays null and the next call tries again.
        /// </summary>
        public static Settings GetFromCache()
        {
            lock (_lock)
            {
                // The assignment happens inside the lock, so only one thread reads the file and
                // every caller then gets the same instance.
                return _system_settings ?? (_system_settings = ReadFromXML());
            }
        }

        /// <summary>
        /// XmlSerializer calls this constructor before it assigns properties, so StudioService
        /// keeps these defaults when the file has no StudioService element.
        /// </summary>
        public Settings()
        {
            this.StudioService = new StudioServiceSettings();
        }

        /// <summary>
        /// The plain value is held only in memory. It reaches the file only in encrypted form
        /// through SecureConnectionString.
        /// </summary>
        [XmlIgnore]
        public string ConnectionString { get; set; }

        [XmlIgnore]
        public string CacheConnectionString { get; set; }

        [XmlIgnore]
        public string QueueConnectionString { get; set; }

        [XmlIgnore]
        public string UdpEncryptionKey { get; set; }

        /// <summary>
        /// Unlike the password, the account name is written to the file as plain text.
        /// </summary>
        public string ServiceAccountName { get; set; }

        [XmlIgnore]
        public string ServiceAccountPassword { get; set; }

        /// <summary>
        /// The getter encrypts again on every read. The key and IV are derived deterministically,
        /// so the same password always gives the same Base64 text. On load, the setter decrypts
        /// into ServiceAccountPassword; invalid Base64 or text encrypted under another key throws
        /// there and fails the whole Import.
        /// </summary>
        public string SecureServiceAccountPassword
        {
            get { return StringExtensions.Encrypt(this.ServiceAccountPassword, Demeanor.StringEncryptor.Decrypt("ᒯᒬᒙᒙᒞᒫᒞᒢᒯᒫᒯᒞᒝᒝᒚᒮᒪᒝᒢᒡᒯᒬᒙᒟᒫᒭᒜᒜᒭᒝᒛᒜᒚᒠᒢᒪᒮᒙᒜᒡᒮᒬᒬᒞᒝᒠᒞᒛᒪᒬᒛᒭᒭᒮᒝᒟᒠᒚᒝᒭᒜᒟᒛᒡᒝᒛᒛᒢᒠᒙᒜᒙᒚᒡᒡᒜᒝᒟᒞᒙᒡᒜᒭᒬᒬᒫᒛᒚᒪᒮᒜᒫᒜᒪᒮᒛ")); }
            set { this.ServiceAccountPassword = StringExtensions.Decrypt(value, Demeanor.StringEncryptor.Decrypt("ᒯᒬᒙᒙᒞᒫᒞᒢᒯᒫᒯᒞᒝᒝᒚᒮᒪᒝᒢᒡᒯᒬᒙᒟᒫᒭᒜᒜᒭᒝᒛᒜᒚᒠᒢᒪᒮᒙᒜᒡᒮᒬᒬᒞᒝᒠᒞᒛᒪᒬᒛᒭᒭᒮᒝᒟᒠᒚᒝᒭᒜᒟᒛᒡᒝᒛᒛᒢᒠᒙᒜᒙᒚᒡᒡᒜᒝᒟᒞᒙᒡᒜᒭᒬᒬᒫᒛᒚᒪᒮᒜᒫᒜᒪᒮᒛ")); }
        }

        public string SecureConnectionString
        {
            get { return StringExtensions.Encrypt(this.ConnectionString, Demeanor.StringEncryptor.Decrypt("ᒯᒬᒙᒙᒞᒫᒞᒢᒯᒫᒯᒞᒝᒝᒚᒮᒪᒝᒢᒡᒯᒬᒙᒟᒫᒭᒜᒜᒭᒝᒛᒜᒚᒠᒢᒪᒮᒙᒜᒡᒮᒬᒬᒞᒝᒠᒞᒛᒪᒬᒛᒭᒭᒮᒝᒟᒠᒚᒝᒭᒜᒟᒛᒡᒝᒛᒛᒢᒠᒙᒜᒙᒚᒡᒡᒜᒝᒟᒞᒙᒡᒜᒭᒬᒬᒫᒛᒚᒪᒮᒜᒫᒜᒪᒮᒛ")); }
            set { this.ConnectionString = StringExtensions.Decrypt(value, Demeanor.StringEncryptor.Decrypt("ᒯᒬᒙᒙᒞᒫᒞᒢᒯᒫᒯᒞᒝᒝᒚᒮᒪᒝᒢᒡᒯᒬᒙᒟᒫᒭᒜᒜᒭᒝᒛᒜᒚᒠᒢᒪᒮᒙᒜᒡᒮᒬᒬᒞᒝᒠᒞᒛᒪᒬᒛᒭᒭᒮᒝᒟᒠᒚᒝᒭᒜᒟᒛᒡᒝᒛᒛᒢᒠᒙᒜᒙᒚᒡᒡᒜᒝᒟᒞᒙᒡᒜᒭᒬᒬᒫᒛᒚᒪᒮᒜᒫᒜᒪᒮᒛ")); }
        }

        public string SecureCacheConnectionString
        {
            get { return StringExtensions.Encrypt(this.CacheConnectionString, Demeanor.StringEncryptor.Decrypt("ᒯᒬᒙᒙᒞᒫᒞᒢᒯᒫᒯᒞᒝᒝᒚᒮᒪᒝᒢᒡᒯᒬᒙᒟᒫᒭᒜᒜᒭᒝᒛᒜᒚᒠᒢᒪᒮᒙᒜᒡᒮᒬᒬᒞᒝᒠᒞᒛᒪᒬᒛᒭᒭᒮᒝᒟᒠᒚᒝᒭᒜᒟᒛᒡᒝᒛᒛᒢᒠᒙᒜᒙᒚᒡᒡᒜᒝᒟᒞᒙᒡᒜᒭᒬᒬᒫᒛᒚᒪᒮᒜᒫᒜᒪᒮᒛ")); }
            set { this.CacheConnectionString = StringExtensions.Decrypt(value, Demeanor.StringEncryptor.Decrypt("ᒯᒬᒙᒙᒞᒫᒞᒢᒯᒫᒯᒞᒝᒝᒚᒮᒪᒝᒢᒡᒯᒬᒙᒟᒫᒭᒜᒜᒭᒝᒛᒜᒚᒠᒢᒪᒮᒙᒜᒡᒮᒬᒬᒞᒝᒠᒞᒛᒪᒬᒛᒭᒭᒮᒝᒟᒠᒚᒝᒭᒜᒟᒛᒡᒝᒛᒛᒢᒠᒙᒜᒙᒚᒡᒡᒜᒝᒟᒞᒙᒡᒜᒭᒬᒬᒫᒛᒚᒪᒮᒜᒫᒜᒪᒮᒛ")); }
        }

        public string SecureUdpEncryptionKey
        {
            get { return StringExtensions.Encrypt(this.UdpEncryptionKey, Demeanor.StringEncryptor.Decrypt("ᒯᒬᒙᒙᒞᒫᒞᒢᒯᒫᒯᒞᒝᒝᒚᒮᒪᒝᒢᒡᒯᒬᒙᒟᒫᒭᒜᒜᒭᒝᒛᒜᒚᒠᒢᒪᒮᒙᒜᒡᒮᒬᒬᒞᒝᒠᒞᒛᒪᒬᒛᒭᒭᒮᒝᒟᒠᒚᒝᒭᒜᒟᒛᒡᒝᒛᒛᒢᒠᒙᒜᒙᒚᒡᒡᒜᒝᒟᒞᒙᒡᒜᒭᒬᒬᒫᒛᒚᒪᒮᒜᒫᒜᒪᒮᒛ")); }
            set { this.UdpEncryptionKey = StringExtensions.Decrypt(value, Demeanor.StringEncryptor.Decrypt("ᒯᒬᒙᒙᒞᒫᒞᒢᒯᒫᒯᒞᒝᒝᒚᒮᒪᒝᒢᒡᒯᒬᒙᒟᒫᒭᒜᒜᒭᒝᒛᒜᒚᒠᒢᒪᒮᒙᒜᒡᒮᒬᒬᒞᒝᒠᒞᒛᒪᒬᒛᒭᒭᒮᒝᒟᒠᒚᒝᒭᒜᒟᒛᒡᒝᒛᒛᒢᒠᒙᒜᒙᒚᒡᒡᒜᒝᒟᒞᒙᒡᒜᒭᒬᒬᒫᒛᒚᒪᒮᒜᒫᒜᒪᒮᒛ")); }
        }

        public string HostName { get; set; }
        public string LocalDynamoUrl { get; set; }
        public string CloudfrontKeyLocation { get; set; }
        public StudioServiceSettings StudioService { get; set; }
    }

    /// <summary>
    /// Its properties are serialized as a nested element of Settings.
    /// </summary>
    public class StudioServiceSettings
    {
        public const int MAX_VALIDATION_DAYS = 5000;
        public const int MIN_VALIDATION_DAYS = 1;

        private int _ValidationDays;
        private string _CertificateHash;
        public StudioServiceSettings()
        {
            _ValidationDays = MIN_VALIDATION_DAYS;
        }
        /// <summary>
        /// Every assignment passes through the clamp, including one from the XML file on load. For
        /// example, 0 becomes 1, 9000 becomes 5000, and 30 stays 30.
        /// </summary>
        public int ValidationDays
        {
            get { return _ValidationDays; }
            set
            {
                if (value > MAX_VALIDATION_DAYS)
                    _ValidationDays = MAX_VALIDATION_DAYS;
                else if (value < MIN_VALIDATION_DAYS)
                    _ValidationDays = MIN_VALIDATION_DAYS;
                else
                    _ValidationDays = value;
            }
        }

        public string CertificateHash
        {
            // The value is stored as given, with no format check.
            get { return _CertificateHash; }
            set { _CertificateHash = value; }
        }
    }

    
}
