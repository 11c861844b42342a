/*
 * Runs a WiX Burn bootstrapper application that gathers defaults from an existing settings.xml,
 * asks the engine to detect, and then shows a WPF main window. Run reads the SQL, service account,
 * certificate and host name values from that file (two of them decrypted with Decrypt), builds the
 * installer context and view, and then calls Engine.Detect. It then blocks on detectedSignal until
 * OnDetectComplete records whether detection succeeded in readyToInstall. For an Install action it
 * checks the OS and then runs the WPF app. Whatever happens, it hands an exit code to Engine.Quit.
 * Every engine callback override calls its base and then writes its arguments to the verbose log,
 * and OnDetectRelatedMsiPackage can fail detection when it finds an older application-tier
 * package.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows;
using System.Xml;
using Mirilix.Studio.Installer.CustomBA.Model;
using Mirilix.Studio.Installer.CustomBA.ViewModels;
using Mirilix.Studio.Installer.CustomBA.Views;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace Mirilix.Studio.Installer.CustomBA
{
    /// <summary>
    /// Engine callbacks run on the engine's thread while Run waits, so detectedSignal and
    /// readyToInstall are the only state passed between the two threads.
    /// </summary>
    public class CustomBootstrapperApplication : BootstrapperApplication
    {
        /// <summary>
        /// Created unsignaled. Run resets it before Detect and then blocks on it, and
        /// OnDetectComplete sets it once readyToInstall holds the outcome.
        /// </summary>
        private readonly ManualResetEvent detectedSignal = new ManualResetEvent(false);

        /// <summary>
        /// Passphrase that Decrypt uses for both encrypted settings values. It must match the one
        /// used when settings.xml was written; if decryption throws, the readers fall back to their
        /// defaults.
        /// </summary>
        private const string KEY = "<ENCRYPTION_KEY>";
        /// <summary>
        /// Encrypt and Decrypt both derive their key and IV from this salt and the passphrase, so
        /// the two must use identical values or ciphertext cannot be reversed.
        /// </summary>
        private readonly byte[] Salt = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        // Fields
        private bool readyToInstall;

        // Methods
        private void Log(string format, params object[] args)
        {
            // The text goes through string.Format, so a format string with a brace that has no
            // matching argument would throw here.
            base.Engine.Log(LogLevel.Verbose, string.Format(format, args));
        }

        /// <summary>
        /// Calling the base first raises the event to any subscribers, so the logged Result is the
        /// value after they had a chance to change it; the other overrides follow the same order.
        /// </summary>
        protected override void OnApplyBegin(ApplyBeginEventArgs args)
        {
            base.OnApplyBegin(args);
            this.Log("ApplyBegin: Result={0}", new object[]
			{
				args.Result
			});
        }

        protected override void OnApplyComplete(ApplyCompleteEventArgs args)
        {
            base.OnApplyComplete(args);
            this.Log("ApplyComplete: Restart={0}, Result={1}, Status={2}", new object[]
			{
				args.Restart,
				args.Result,
				args.Status
			});
        }

        protected override void OnCacheAcquireBegin(CacheAcquireBeginEventArgs args)
        {
            base.OnCacheAcquireBegin(args);
            // Logs which package or container payload is being acquired and from which source,
            // which helps when tracing a cache failure back to its origin.
            this.Log("CacheAcquireBegin: Operation={0}, PackageOrContainerId={1}, PayloadId={2}, Result={3}, Source={4}", new object[]
			{
				args.Operation,
				args.PackageOrContainerId,
				args.PayloadId,
				args.Result,
				args.Source
			});
        }

        protected override void OnCacheAcquireComplete(CacheAcquireCompleteEventArgs args)
        {
            base.OnCacheAcquireComplete(args);
            this.Log("CacheAcquireComplete: PackageOrContainerId={0}, PayloadId={1}, Result={2}, Status={3}", new object[]
			{
				args.PackageOrContainerId,
				args.PayloadId,
				args.Result,
				args.Status
			});
        }

        protected override void OnCacheAcquireProgress(CacheAcquireProgressEventArgs args)
        {
            base.OnCacheAcquireProgress(args);
            // Logged on every progress tick, so the verbose log grows with the size of the
            // payloads being cached.
            this.Log("CacheAcquireProgress: OverallPercentage={0}, PackageOrContainerId={1}, PayloadId={2}, Progress={3}, Result={4}, Total={5}", new object[]
			{
				args.OverallPercentage,
				args.PackageOrContainerId,
				args.PayloadId,
				args.Progress,
				args.Result,
				args.Total
			});
        }

        protected override void OnCacheBegin(CacheBeginEventArgs args)
        {
            base.OnCacheBegin(args);
            this.Log("CacheBegin: Result={0}", new object[]
			{
				args.Result
			});
        }

        protected override void OnCacheComplete(CacheCompleteEventArgs args)
        {
            base.OnCacheComplete(args);
            this.Log("CacheComlete: Status={0}", new object[]
			{
				args.Status
			});
        }

        protected override void OnCachePackageBegin(CachePackageBeginEventArgs args)
        {
            base.OnCachePackageBegin(args);
            // Records the package size and payload count before caching starts, for comparison
            // with the matching CachePackageComplete entry.
            this.Log("CachePackageBegin: CachePayloads={0}, PackageCacheSize={1}, PackageId={2}, Result={3}", new object[]
			{
				args.CachePayloads,
				args.PackageCacheSize,
				args.PackageId,
				args.Result
			});
        }

        protected override void OnCachePackageComplete(CachePackageCompleteEventArgs args)
        {
            base.OnCachePackageComplete(args);
            this.Log("CachePackageComplete: PackageId={0}, Result={1}, Status={2}", new object[]
			{
				args.PackageId,
				args.Result,
				args.Status
			});
        }

        protected override void OnCacheVerifyBegin(CacheVerifyBeginEventArgs args)
        {
            base.OnCacheVerifyBegin(args);
            // Verification of each cached payload is bracketed by this entry and the matching
            // CacheVerifyComplete entry carrying its status.
            this.Log("CacheVerifyBegin: PackageId={0}, PayloadId={1}, Result={2}", new object[]
			{
				args.PackageId,
				args.PayloadId,
				args.Result
			});
        }

        protected override void OnCacheVerifyComplete(CacheVerifyCompleteEventArgs args)
        {
            base.OnCacheVerifyComplete(args);
            this.Log("CacheVerifyComplete: PackageId={0}, PayloadId={1}, Result={2}, Status={3}", new object[]
			{
				args.PackageId,
				args.PayloadId,
				args.Result,
				args.Status
			});
        }

        protected override void OnDetectBegin(DetectBeginEventArgs args)
        {
            base.OnDetectBegin(args);
            // Installed reports whether this bundle is already registered on the machine when
            // detection starts.
            this.Log("DetectBegin: Installed={0}, PackageCount={1}, Result={2}", new object[]
			{
				args.Installed,
				args.PackageCount,
				args.Result
			});
        }

        protected override void OnDetectComplete(DetectCompleteEventArgs args)
        {
            base.OnDetectComplete(args);
            // Status is an HRESULT, where zero means detection finished without error.
            this.Log("DetectComplete: Status={0}", new object[]
			{
				args.Status
			});
            // Only a status of exactly zero counts as ready. With any other status Run skips the
            // OS checks and the UI and quits with exit_code still 0.
            this.readyToInstall = (args.Status == 0);
            // This is set only after readyToInstall is written, so Run, which wakes as soon as the
            // event is signaled, reads the final value.
            this.detectedSignal.Set();
        }

        protected override void OnDetectForwardCompatibleBundle(DetectForwardCompatibleBundleEventArgs args)
        {
            base.OnDetectForwardCompatibleBundle(args);
            this.Log("DetectForwardCompatibleBundle: BundleId={0}, BundleTag={1}, PerMachine={2}, RelationType={3}, Result={4}, Version={5}", new object[]
			{
				args.BundleId,
				args.BundleTag,
				args.PerMachine,
				args.RelationType,
				args.Result,
				args.Version
			});
        }

        protected override void OnDetectMsiFeature(DetectMsiFeatureEventArgs args)
        {
            base.OnDetectMsiFeature(args);
            this.Log("DetectMsiFeature: FeatureId={0}, PackageId={1}, Result={2}, State={3}", new object[]
			{
				args.FeatureId,
				args.PackageId,
				args.Result,
				args.State
			});
        }

        protected override void OnDetectPackageBegin(DetectPackageBeginEventArgs args)
        {
            base.OnDetectPackageBegin(args);
            // Each package detection is bracketed by this entry and DetectPackageComplete, which
            // logs the state found for that package.
            this.Log("DetectPackageBegin: PackageId={0}, Result={1}", new object[]
			{
				args.PackageId,
				args.Result
			});
        }

        protected override void OnDetectPackageComplete(DetectPackageCompleteEventArgs args)
        {
            base.OnDetectPackageComplete(args);
            this.Log("DetectPackageComplete: PackageId={0}, State={1}, Status={2}", new object[]
			{
				args.PackageId,
				args.State,
				args.Status
			});
        }

        protected override void OnDetectPriorBundle(DetectPriorBundleEventArgs args)
        {
            base.OnDetectPriorBundle(args);
            this.Log("DetectPriorBundle: BundleId={0}, Result={1}", new object[]
			{
				args.BundleId,
				args.Result
			});
        }

        protected override void OnDetectRelatedBundle(DetectRelatedBundleEventArgs args)
        {
            base.OnDetectRelatedBundle(args);
            this.Log("DetectRelatedBundle: BundleTag={0}, Operation={1}, PerMachine={2}, ProductCode={3}, RelationType={4}, Result={5}, Version={6}", new object[]
			{
				args.BundleTag,
				args.Operation,
				args.PerMachine,
				args.ProductCode,
				args.RelationType,
				args.Result,
				args.Version
			});
        }

        protected override void OnDetectRelatedMsiPackage(DetectRelatedMsiPackageEventArgs args)
        {
            base.OnDetectRelatedMsiPackage(args);
            // The same log pattern as the other handlers runs first, so the related package
            // appears in the log even when the version check below rejects it.
            this.Log("DetectRelatedMsiPackage: Operation={0}, PackageId={1}, PerMachine={2}, ProductCode={3}, Result={4}, Version={5}", new object[]
			{
				args.Operation,
				args.PackageId,
				args.PerMachine,
				args.ProductCode,
				args.Result,
				args.Version
			});

            // Prompt the user if a previous version of the Studio bits are detected
            if (string.Equals(args.PackageId, "Mirilix.Studio.ApplicationTier.Installer", StringComparison.OrdinalIgnoreCase))
            {
                // WixBundleVersion holds the version of the bundle now running, and args.Version
                // is the version of the related package found on the machine.
                Version max = base.Engine.VersionVariables["WixBundleVersion"];
                Version actual = args.Version;
                this.Log("max: {0}", new object[] { max });
                this.Log("actual: {0}", new object[] { actual });
                // The arguments are passed directly here, and the params array in Log collects
                // them just as the explicit arrays do elsewhere.
                this.Log("actual ({0}) < max ({1})", actual, max);
                if (actual < max)
                {
                    Log("Please uninstall the current version of the Studio Enterprise before attempting to install this version.");
                    // The message box is modal and shown on the engine callback thread, so
                    // detection waits until the user dismisses it.
                    MessageBox.Show("Please uninstall the current version of Studio Enterprise before attempting to install this version.",
                                    "Previous Version Detected", MessageBoxButton.OK, MessageBoxImage.Hand);
                    // Returning Error from this callback tells the engine to fail detection
                    // instead of planning an upgrade over the older package.
                    args.Result = Result.Error;
                }
            }
        }

        protected override void OnDetectTargetMsiPackage(DetectTargetMsiPackageEventArgs args)
        {
            base.OnDetectTargetMsiPackage(args);
            // ProductCode identifies the installed product that the patch package could target.
            this.Log("DetectTargetMsiPackage: PackageId{0}, ProductCode={1}, Result={2}, State={3}", new object[]
			{
				args.PackageId,
				args.ProductCode,
				args.Result,
				args.State
			});
        }

        protected override void OnDetectUpdateBegin(DetectUpdateBeginEventArgs args)
        {
            base.OnDetectUpdateBegin(args);
            this.Log("DetectUpdateBegin: Result={0}, UpdateLocation={1}", new object[]
			{
				args.Result,
				args.UpdateLocation
			});
        }

        protected override void OnDetectUpdateComplete(DetectUpdateCompleteEventArgs args)
        {
            base.OnDetectUpdateComplete(args);
            this.Log("DetectUpdateComplete: Status={0}, UpdateLocation={1}", new object[]
			{
				args.Status,
				args.UpdateLocation
			});
        }

        protected override void OnElevate(ElevateEventArgs args)
        {
            base.OnElevate(args);
            this.Log("Elevate: Result={0}", new object[]
			{
				args.Result
			});
        }

        /// <summary>
        /// Error events are only logged here; the Result is left as the base and any subscribers
        /// set it.
        /// </summary>
        protected override void OnError(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs args)
        {
            base.OnError(args);
            this.Log("Error: Data={0}, ErrorCode={1}, ErrorMessage={2}, ErrorType={3}, PackageId={4}, Result={5}, UIHint={6}", new object[]
			{
				string.Format("[{0}]", string.Join("|", args.Data.ToArray<string>())),
				args.ErrorCode,
				args.ErrorMessage,
				args.ErrorType,
				args.PackageId,
				args.Result,
				args.UIHint
			});
        }

        protected override void OnExecuteBegin(ExecuteBeginEventArgs args)
        {
            base.OnExecuteBegin(args);
            this.Log("ExecuteBegin: PackageCount={0}, Result={1}", new object[]
			{
				args.PackageCount,
				args.Result
			});
        }

        protected override void OnExecuteComplete(ExecuteCompleteEventArgs args)
        {
            base.OnExecuteComplete(args);
            this.Log("ExecuteComplete: Status={0}", new object[]
			{
				args.Status
			});
        }

        protected override void OnExecuteFilesInUse(ExecuteFilesInUseEventArgs args)
        {
            base.OnExecuteFilesInUse(args);
            // Files is passed to the format as a single object, so the log shows its string form
            // and not each file name.
            this.Log("ExecuteFilesInUse: Files={0}, PackageId={1}, Result={2}", new object[]
			{
				args.Files,
				args.PackageId,
				args.Result
			});
        }

        protected override void OnExecuteMsiMessage(ExecuteMsiMessageEventArgs args)
        {
            base.OnExecuteMsiMessage(args);
            this.Log("ExecuteMsiMessage: MessageType={0}, Message={1}, Data={2}, DisplayParameters={3}, PackageId={4}, Result={5}", new object[]
			{
				args.MessageType,
				args.Message,
				string.Format("[{0}]", string.Join("|", args.Data.ToArray<string>())),
				args.DisplayParameters,
				args.PackageId,
				args.Result
			});
        }

        protected override void OnExecutePackageBegin(ExecutePackageBeginEventArgs args)
        {
            base.OnExecutePackageBegin(args);
            this.Log("ExecutePackageBegin: PackageId={0}, Result={1}, ShouldExecute={2}", new object[]
			{
				args.PackageId,
				args.Result,
				args.ShouldExecute
			});
        }

        protected override void OnExecutePackageComplete(ExecutePackageCompleteEventArgs args)
        {
            base.OnExecutePackageComplete(args);
            this.Log("ExecutePackageComplete: PackageId={0}, Restart={1}, Result={2}, Status={3}", new object[]
			{
				args.PackageId,
				args.Restart,
				args.Result,
				args.Status
			});
        }

        protected override void OnExecutePatchTarget(ExecutePatchTargetEventArgs args)
        {
            base.OnExecutePatchTarget(args);
            this.Log("ExecutePatchTarget: PackageId={0}, Result={1}, TargetProductCode={2}", new object[]
			{
				args.PackageId,
				args.Result,
				args.TargetProductCode
			});
        }

        protected override void OnExecuteProgress(ExecuteProgressEventArgs args)
        {
            base.OnExecuteProgress(args);
            this.Log("ExecuteProgress: OverallPercentage={0}, PackageId={1}, ProgressPercentage={2}, Result={3}", new object[]
			{
				args.OverallPercentage,
				args.PackageId,
				args.ProgressPercentage,
				args.Result
			});
        }

        protected override void OnPlanBegin(PlanBeginEventArgs args)
        {
            base.OnPlanBegin(args);
            this.Log("PlanBegin: PackageCount={0}, Result={1}", new object[]
			{
				args.PackageCount,
				args.Result
			});
        }

        protected override void OnPlanComplete(PlanCompleteEventArgs args)
        {
            base.OnPlanComplete(args);
            this.Log("PlanComplete: Status={0}", new object[]
			{
				args.Status
			});
        }

        protected override void OnPlanMsiFeature(PlanMsiFeatureEventArgs args)
        {
            base.OnPlanMsiFeature(args);
            this.Log("PlanMsiFeature: FeatureId={0}, PackageId={1}, Result={2}, State={3}", new object[]
			{
				args.FeatureId,
				args.PackageId,
				args.Result,
				args.State
			});
        }

        protected override void OnPlanPackageBegin(PlanPackageBeginEventArgs args)
        {
            base.OnPlanPackageBegin(args);
            this.Log("PlanPackageBegin: PackageId={0}, Result={1}, State={2}", new object[]
			{
				args.PackageId,
				args.Result,
				args.State
			});
        }

        protected override void OnPlanPackageComplete(PlanPackageCompleteEventArgs args)
        {
            base.OnPlanPackageComplete(args);
            // Execute and Rollback show the actions planned for each direction, and Requested
            // shows the state asked for, which can differ from State.
            this.Log("PlanPackageComplete: Execute={0}, PackageId={1}, Requested={2}, Rollback={3}, State={4}, Status={5}", new object[]
			{
				args.Execute,
				args.PackageId,
				args.Requested,
				args.Rollback,
				args.State,
				args.Status
			});
        }

        protected override void OnPlanRelatedBundle(PlanRelatedBundleEventArgs args)
        {
            base.OnPlanRelatedBundle(args);
            this.Log("PlanRelatedBundle: BundleId={0}, Result={1}, State={2}", new object[]
			{
				args.BundleId,
				args.Result,
				args.State
			});
        }

        protected override void OnPlanTargetMsiPackage(PlanTargetMsiPackageEventArgs args)
        {
            base.OnPlanTargetMsiPackage(args);
            this.Log("PlanTargetMsiPackage: PackageId={0}, ProductCode={1}, Result={2}, State={3}", new object[]
			{
				args.PackageId,
				args.ProductCode,
				args.Result,
				args.State
			});
        }

        protected override void OnProgress(ProgressEventArgs args)
        {
            base.OnProgress(args);
            this.Log("Progress: OverallPercentage={0}, ProgressPercentage={1}, Result={2}", new object[]
			{
				args.OverallPercentage,
				args.ProgressPercentage,
				args.Result
			});
        }

        protected override void OnRegisterBegin(RegisterBeginEventArgs args)
        {
            base.OnRegisterBegin(args);
            this.Log("RegisterBegin: Result={0}", new object[]
			{
				args.Result
			});
        }

        protected override void OnRegisterComplete(RegisterCompleteEventArgs args)
        {
            base.OnRegisterComplete(args);
            this.Log("RegisterComplete: Status={0}", new object[]
			{
				args.Status
			});
        }

        protected override void OnResolveSource(ResolveSourceEventArgs args)
        {
            base.OnResolveSource(args);
            this.Log("ResolveSource: DownloadSource={0}, LocalSource={1}, PackageOrContainerId={2}, PayloadId={3}, Result={4}", new object[]
			{
				args.DownloadSource,
				args.LocalSource,
				args.PackageOrContainerId,
				args.PayloadId,
				args.Result
			});
        }

        protected override void OnRestartRequired(RestartRequiredEventArgs args)
        {
            base.OnRestartRequired(args);
            // Restart reports whether the engine needs a reboot after applying.
            this.Log("RestartRequired: Restart={0}", new object[]
			{
				args.Restart
			});
        }

        protected override void OnShutdown(ShutdownEventArgs args)
        {
            base.OnShutdown(args);
            this.Log("Shutdown: Result={0}", new object[]
			{
				args.Result
			});
        }

        protected override void OnStartup(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.StartupEventArgs args)
        {
            base.OnStartup(args);
            this.Log("Startup", new object[0]);
        }

        /// <summary>
        /// Reasons carries the flags the system gave for ending the session, which the engine
        /// passes through to this callback.
        /// </summary>
        protected override void OnSystemShutdown(SystemShutdownEventArgs args)
        {
            base.OnSystemShutdown(args);
            this.Log("SystemShutdown: Reasons={0}, Result={1}", new object[]
			{
				args.Reasons,
				args.Result
			});
        }

        protected override void OnUnregisterBegin(UnregisterBeginEventArgs args)
        {
            base.OnUnregisterBegin(args);
            this.Log("UnregisterBegin", new object[0]);
        }

        protected override void OnUnregisterComplete(UnregisterCompleteEventArgs args)
        {
            base.OnUnregisterComplete(args);
            this.Log("UnregisterComplete: Status={0}", new object[]
			{
				args.Status
			});
        }

        /// <summary>
        /// Encrypts the UTF-16 bytes of pString with Rijndael and returns the ciphertext as Base64.
        /// Example: a 5-character string is 10 bytes, padded to one 16-byte block, and becomes 24
        /// Base64 characters.
        /// </summary>
        private string Encrypt(string pString, string pKey)
        {
            string ret;

            using (var msEncrypt = new MemoryStream())
            {
                using (var rmCrypto = new RijndaelManaged())
                {
                    // One derivation stream supplies both values, and successive GetBytes calls
                    // return different bytes, so the key comes first and the IV second. Decrypt
                    // must request them in the same order and sizes.
                    var key = new Rfc2898DeriveBytes(pKey, Salt);

                    // With RijndaelManaged defaults, KeySize is 256 bits and BlockSize is 128
                    // bits, so this asks for 32 key bytes and the next line for 16 IV bytes.
                    rmCrypto.Key = key.GetBytes(rmCrypto.KeySize / 8);
                    rmCrypto.IV = key.GetBytes(rmCrypto.BlockSize / 8);

                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, rmCrypto.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] utfD1 = UnicodeEncoding.Unicode.GetBytes(pString);

                        csEncrypt.Write(utfD1, 0, utfD1.Length);
                        // The final padded block is written only by this call, so the memory
                        // stream is read after it; reading earlier would drop the last block.
                        csEncrypt.FlushFinalBlock();
                        ret = Convert.ToBase64String(msEncrypt.ToArray());
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Reverses Encrypt. It decodes the Base64 text, runs it through a decrypting stream into
        /// memory, and reads the result back as UTF-16. Input that is not Base64 throws
        /// FormatException, and a key mismatch generally throws at FlushFinalBlock; the settings
        /// readers catch both.
        /// </summary>
        private string Decrypt(string pString, string pKey)
        {
            string ret;

            using (var msEncrypt = new MemoryStream())
            {
                using (var rmCrypto = new RijndaelManaged())
                {
                    // The key and IV must come from the same passphrase, salt and GetBytes order
                    // as in Encrypt, or the derived values differ.
                    var key = new Rfc2898DeriveBytes(pKey, Salt);

                    rmCrypto.Key = key.GetBytes(rmCrypto.KeySize / 8);
                    rmCrypto.IV = key.GetBytes(rmCrypto.BlockSize / 8);

                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, rmCrypto.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        byte[] utfD1 = Convert.FromBase64String(pString);

                        csEncrypt.Write(utfD1, 0, utfD1.Length);
                        // The decryptor strips the padding during this flush, so the memory stream
                        // holds only the plaintext bytes afterwards.
                        csEncrypt.FlushFinalBlock();
                        byte[] _bytes = msEncrypt.ToArray();
                        string res = UnicodeEncoding.Unicode.GetString(_bytes);
                        // Any trailing NUL characters left in the decoded text are removed before
                        // it is returned.
                        ret = res.TrimEnd(new char[] { '\0' });
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Rebuilds the SQL Server settings from the encrypted connection string in settings.xml.
        /// It decrypts the string, parses it with SqlConnectionStringBuilder, and copies out
        /// server, user, password and the integrated security flag.
        /// </summary>
        private DefaultSQLServerInfo GetDefaultSQLServerInfoFromSettingsFile()
        {
            try
            {
                // We need to try to read the currently installed machine's settings.xml
                string settingsPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                // The file sits under the Studio folder in the machine-wide common application
                // data directory, the same location the other three readers use.
                settingsPath = Path.Combine(settingsPath, "Mirilix Software");
                settingsPath = Path.Combine(settingsPath, "Studio");
                settingsPath = Path.Combine(settingsPath, "settings.xml");

                XmlDocument xmlSettingsDoc = new XmlDocument();
                // With no resolver, loading does not fetch external entities or DTD references
                // named in the file.
                xmlSettingsDoc.XmlResolver = null;
                xmlSettingsDoc.Load(settingsPath);

                // Select the node and get the attribute values
                XmlNode secureConnectionStringNode = xmlSettingsDoc.SelectSingleNode("/Settings/SecureConnectionString");
                // A missing node makes SelectSingleNode return null, so this line throws and the
                // catch returns defaults.
                var encryptedConnectionString = secureConnectionStringNode.InnerText;

                var connectionString = Decrypt(encryptedConnectionString, KEY);

                // A decrypted string that is not a valid connection string throws
                // ArgumentException here, which also ends in the default object.
                var builder = new SqlConnectionStringBuilder(connectionString);
                string UserID = builder.UserID;
                string Password = builder.Password;
                string Server = builder.DataSource;
                bool IntegratedSecurity = builder.IntegratedSecurity;
                
                return new DefaultSQLServerInfo(Server, UserID, Password, IntegratedSecurity);
            }
            catch
            {
                // Any failure, such as no settings.xml on a first install, a missing node or a
                // failed decryption, yields the parameterless object so Run can continue.
                return new DefaultSQLServerInfo();
            }
        }

        /// <summary>
        /// Reads the service account name in plain text and its password in encrypted form from the
        /// same settings.xml.
        /// </summary>
        private DefaultServiceInfo GetDefaultServiceInfoFromSettingsFile()
        {
            try
            {
                // We need to try to read the currently installed machine's settings.xml
                string settingsPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                settingsPath = Path.Combine(settingsPath, "Mirilix Software");
                settingsPath = Path.Combine(settingsPath, "Studio");
                settingsPath = Path.Combine(settingsPath, "settings.xml");

                XmlDocument xmlSettingsDoc = new XmlDocument();
                xmlSettingsDoc.XmlResolver = null;
                xmlSettingsDoc.Load(settingsPath);

                XmlNode serviceAccountNode = xmlSettingsDoc.SelectSingleNode("/Settings/ServiceAccountName");
                string ServiceAccountName = serviceAccountNode.InnerText;

                // Both nodes are required. If either is missing, the whole result falls back to
                // the parameterless DefaultServiceInfo, even when the name was read.
                XmlNode servicePasswordNode = xmlSettingsDoc.SelectSingleNode("/Settings/SecureServiceAccountPassword");
                var encryptedServicePassword = servicePasswordNode.InnerText;

                // The password is decrypted with the same passphrase as the connection string.
                string ServiceAccountPassword = Decrypt(encryptedServicePassword, KEY);

                return new DefaultServiceInfo(ServiceAccountName, ServiceAccountPassword);
            }
            catch
            {
                return new DefaultServiceInfo();
            }
        }

        /// <summary>
        /// Returns the certificate hash stored under the StudioService element, or an empty string
        /// when the file, the node or the load fails.
        /// </summary>
        private string GetSSLThumbprintFromSettingsFile()
        {
            try
            {
                // We need to try to read the currently installed machine's settings.xml
                string settingsPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                settingsPath = Path.Combine(settingsPath, "Mirilix Software");
                settingsPath = Path.Combine(settingsPath, "Studio");
                settingsPath = Path.Combine(settingsPath, "settings.xml");
                
                XmlDocument xmlSettingsDoc = new XmlDocument();
                xmlSettingsDoc.XmlResolver = null;
                xmlSettingsDoc.Load(settingsPath);

                XmlNode sslCertificateNode = xmlSettingsDoc.SelectSingleNode("/Settings/StudioService/CertificateHash");

                // An existing but empty node also returns an empty string, so callers see no
                // difference between that and a missing file.
                return sslCertificateNode.InnerText;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the HostName value from settings.xml, or an empty string on any failure, in the
        /// same way as the thumbprint reader.
        /// </summary>
        private string GetHostnameFromSettingsFile()
        {
            try
            {
                // We need to try to read the currently installed machine's settings.xml
                string settingsPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                settingsPath = Path.Combine(settingsPath, "Mirilix Software");
                settingsPath = Path.Combine(settingsPath, "Studio");
                settingsPath = Path.Combine(settingsPath, "settings.xml");

                XmlDocument xmlSettingsDoc = new XmlDocument();
                xmlSettingsDoc.XmlResolver = null;
                xmlSettingsDoc.Load(settingsPath);

                XmlNode hostnameNode = xmlSettingsDoc.SelectSingleNode("/Settings/HostName");

                return hostnameNode.InnerText;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Main entry called by the engine. The order matters: the UI objects are built, then
        /// detection runs, then the result is awaited, then the OS is checked, and only then does
        /// the window run. Every path ends in Engine.Quit through the finally block.
        /// </summary>
        protected override void Run()
        {
            // Stays 0 when detection is not ready and on the early returns after an OS message, so
            // those paths all quit with 0.
            int exit_code = 0;
            try
            {
                // The App is created first because its Dispatcher is passed into the installer
                // context for the view model.
                App app = new App();

                // Get the connectionString from settings file
                DefaultSQLServerInfo sqlServerInfo = GetDefaultSQLServerInfoFromSettingsFile();
                DefaultServiceInfo serviceInfo = GetDefaultServiceInfoFromSettingsFile();

                string sslThumbprint = GetSSLThumbprintFromSettingsFile();

                //Get Hostname from settings file
                string hostname = GetHostnameFromSettingsFile();

                // All four settings values are collected before the context is built, and each
                // falls back to defaults on its own.
                InstallerContext installerContext = new InstallerContext(this,
                                                                         app.Dispatcher,
                                                                         sqlServerInfo,
                                                                         serviceInfo,
                                                                         sslThumbprint,
                                                                         hostname);

                MainWindowViewModel mvm = new MainWindowViewModel(installerContext);
                MainWindowView mainWindow = new MainWindowView(mvm);

                // Resetting before Detect ensures that WaitOne is released only by the
                // OnDetectComplete of this detection.
                detectedSignal.Reset();
                // Detect returns without waiting, and the detection callbacks then arrive on the
                // engine thread.
                base.Engine.Detect();

                // Wait for the system to signal that we got a result from OnDetectComplete
                detectedSignal.WaitOne(); 

                // False when detection reported a nonzero status, including when the older-version
                // check failed it.
                if (this.readyToInstall)
                {
                    // OS Checks
                    if (Command.Action == LaunchAction.Install)
                    {
                        // VersionNT64 is defined by the engine only on 64-bit Windows, so any
                        // 32-bit system stops here.
                        if (!Engine.EvaluateCondition("VersionNT64"))
                        {
                            // Not 64 bit
                            string title = "Operating System Not Supported";
                            string message = "Mirilix Studio Enterprise is supported on the following operating 64-bit systems: Windows Server 2008 R2, Windows Server 2012, Windows Server 2012 R2.";

                            MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Hand);
                            // Returning inside try still runs the finally block, so the engine is
                            // told to quit with code 0.
                            return;
                        }

                        // VersionNT v6.1 with NTProductType 1 is a Windows 7 workstation. With
                        // Service Pack 1 or later it gets a warning only, and installation
                        // continues.
                        if (Engine.EvaluateCondition("(VersionNT = v6.1 AND NTProductType = 1 AND ServicePackLevel >= 1)")) 
                        {
                            string title = "Operating System Not Recommended";
                            string message = "Windows 7 should only be used for evaluation of Studio Enterprise.";

                            MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Exclamation);
                        }
                        // Unsupported OS
                        else if (!Engine.EvaluateCondition("(VersionNT = v6.1 AND NTProductType > 1) OR (VersionNT = v6.2 AND NTProductType > 1) OR (VersionNT = v6.3 AND NTProductType > 1)"))
                        {
                            string title = "Operating System Not Supported";
                            string message = "Mirilix Studio Enterprise is supported on the following operating 64-bit systems: Windows Server 2008 R2, Windows Server 2012, Windows Server 2012 R2.";

                            MessageBox.Show(message, title, MessageBoxButton.OK, MessageBoxImage.Hand);
                            return;
                        }
                    }

                    // Blocks until the main window closes, and then the view model holds the
                    // outcome of the session.
                    app.Run(mainWindow);
                    exit_code = mvm.ReturnCode; 
                }
            }
            catch (Exception ex)
            {
                // The exception is converted to its HRESULT so the engine receives a failing exit
                // code and not 0.
                exit_code = Marshal.GetHRForException(ex);
                this.Log("Fatal Installer Error:\n{0}", new object[]
						{
								ex.ToString()
						});
            }
            finally
            {
                // Reached on every path, including the early returns and exceptions, so the engine
                // is always told to quit exactly once.
                base.Engine.Quit(exit_code);
            }
        }
    }
}
