/*
 * Holds one floating licence seat for the process and keeps a record of offline use. A background
 * task acquires a seat from the licensing provider, renews it on a timer derived from the seat's
 * expiry, and raises status events; SignalLicenseStop wakes it so it can exit. Status, context,
 * last error and ping suspension are static values behind one lock, so callers on other threads
 * read consistent values. Offline state is held twice, in the blob behind Util.GetFLOfflineData
 * and in the header of FLData.bin, and the two copies are compared before each acquisition. Audit
 * records follow that header, are queued while offline and are replayed once online. All file
 * access goes through a BBMutex built from the same key.
 */
using Mirilix.Core.Logger;
using Mirilix.Core.Registration.Dependencies;
using Mirilix.Core.Registration.Dialogs;
using Mirilix.Core.Registration.Properties;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.IO;
using Mirilix.Licensing.Client;
using Mirilix.Licensing.Client.Enums;
using static Mirilix.Licensing.Client.Provider;
using Mirilix.Licensing.Client.Responses;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using BBMutex = Mirilix.Core.Utilities.BBMutex;

namespace Mirilix.Core.Registration
{
	/// <summary>
	/// Only one instance is built, through GetOrCreateInstance; the constructor is private.
	/// </summary>
	public sealed class FloatLicense
	{
		private const string CLASS_NAME = "FloatLicense ";
		/// <summary>
		/// The last argument receives the LicenseInfo2Register passed to SendStatusChangeEvents,
		/// which may be null.
		/// </summary>
		public delegate void FloatLicenseEventHandler(IDataLicense pDataLicense, EnumFloatLicenseStatus eLicenseStatus, string szMessage, object userData);

		private static ILogger Logger { get; set; }

		/// <summary>
		/// Read through the registration on every use, so it follows whatever provider the
		/// registration holds at that moment.
		/// </summary>
		private IProvider _provider => _registrationInternal.LicensingProvider;

		public static bool isLicenseClassFloating = false;

		/// <summary>
		/// Set by AcquireSeat; its token is what UpdateSeat and ReleaseSeat send. ReleaseSeat sets
		/// it back to null.
		/// </summary>
		private Seat m_Seat;

		// set it to false when app is logging out, so app can login again
		public void SignalReset()
		{
			// Resetting the AutoResetEvent also drops a Set that nobody has consumed yet, so a new
			// check loop does not wake and exit straight away.
			FloatingLicenseWakeReasonShutdown = false;
			WakeLicenseThread.Reset();
		}

		public void SignalLicenseStop()
		{
			// The flag must be set before the event. The woken loop reads it to decide to break,
			// and an AcquireSeat still in progress reads it to release the seat it just got.
			FloatingLicenseWakeReasonShutdown = true;
			WakeLicenseThread.Set();
		}

		public void SignalLicenseRetry()
		{
			// Clearing the flag makes the woken loop renew the seat at once instead of waiting out
			// its interval. If no loop is waiting, the Set stays pending until the next WaitOne.
			FloatingLicenseWakeReasonShutdown = false;
			FloatingLicenseStatus = EnumFloatLicenseStatus.Connected;
			WakeLicenseThread.Set();
		}

		/// <summary>
		/// Decides from the current context and status whether a new connection attempt is
		/// worthwhile. In eStartup, Registered, Connected, Offline and Verified all mean no retry.
		/// In eRegistration, only Connected and Verified do. Any other context always returns true.
		/// For example, eRegistration with Offline returns true, while eStartup with Offline
		/// returns false.
		/// </summary>
		public bool isSafeToRetry()
		{
			var retryStatus = true;

			var licenseStatus = FloatingLicenseStatus;
			if (FloatingLicenseContext == EnumFloatingLicenseContext.eStartup)
			{
				if (licenseStatus == EnumFloatLicenseStatus.Registered || 
					licenseStatus == EnumFloatLicenseStatus.Connected || 
					licenseStatus == EnumFloatLicenseStatus.Offline || 
					licenseStatus == EnumFloatLicenseStatus.Verified
				)
				{
					// already acquired a floating license, or steady running
					retryStatus = false;
				}
			}

			if ( FloatingLicenseContext == EnumFloatingLicenseContext.eRegistration &&
				(licenseStatus == EnumFloatLicenseStatus.Connected || licenseStatus == EnumFloatLicenseStatus.Verified)
			)
			{
				// if already established connection, or running, then don't need to set up connection again
				retryStatus = false;
			}

			return retryStatus;
		}

		/// <summary>
		/// Starts as the licence's serial and is replaced by the serial on the returned seat, if
		/// there is one. Renewal and licence-info calls use this value.
		/// </summary>
		private string m_szSerialNo = "";

		// check license at this time
		private AutoResetEvent WakeLicenseThread = new AutoResetEvent(false);

		/// <summary>
		/// Cleared before each provider call and filled by GetCommandStatus on failure. The event
		/// handlers receive it with the status.
		/// </summary>
		public static string LastStatusErrorMsg
		{
			get
			{
				lock (m_lockForFloatingLicense) { return m_LastStatusErrorMsg; }
			}
			set
			{
				lock (m_lockForFloatingLicense) { m_LastStatusErrorMsg = value; }
			}
		}
		private static string m_LastStatusErrorMsg = "";


		/// <summary>
		/// Unknown until the first check task starts. The task, ReleaseSeat and SignalLicenseRetry
		/// all write it.
		/// </summary>
		public static EnumFloatLicenseStatus FloatingLicenseStatus
		{
			get
			{
				lock (m_lockForFloatingLicense) { return m_FloatingLicenseStatus; }
			}
			set
			{
				lock (m_lockForFloatingLicense) { m_FloatingLicenseStatus = value; }
			}
		}
		private static EnumFloatLicenseStatus m_FloatingLicenseStatus = EnumFloatLicenseStatus.Unknown;


		/// <summary>
		/// Decides whether ThreadStart runs at all and which statuses isSafeToRetry treats as
		/// already settled.
		/// </summary>
		public static EnumFloatingLicenseContext FloatingLicenseContext
		{
			get
			{
				lock (m_lockForFloatingLicense) { return m_FloatingLicenseContext; }
			}
			set
			{
				lock (m_lockForFloatingLicense) { m_FloatingLicenseContext = value; }
			}
		}

		/// <summary>
		/// While true, the loop still wakes and raises events but skips UpdateSeat, so the status
		/// keeps its last value.
		/// </summary>
		public static bool SuspendPing
		{
			get
			{
				lock (m_lockForFloatingLicense) { return _suspendPing; }
			}
			set
			{
				lock (m_lockForFloatingLicense) { _suspendPing = value; }
			}
		}

		/// <summary>
		/// Belongs to the instance but uses the shared static lock like the static values.
		/// </summary>
		public bool FloatingLicenseWakeReasonShutdown
		{
			get { lock (m_lockForFloatingLicense) { return m_FloatingLicenseWakeReasonShutdown; } }
			set { lock (m_lockForFloatingLicense) { m_FloatingLicenseWakeReasonShutdown = value; } }
		}

		public bool isFloatingLicenseWakeReasonShutdown()
		{
			return FloatingLicenseWakeReasonShutdown;
		}

		/// <summary>
		/// Handlers run on a new Task for each raise, so they run off the caller's thread and two
		/// raises may overlap.
		/// </summary>
		public static event FloatLicenseEventHandler FloatingLicenseStatusChange;

		/// <summary>
		/// Guards every static property, the shutdown flag and singleton creation.
		/// </summary>
		private static object m_lockForFloatingLicense = new object();
		public static EnumFloatingLicenseContext m_FloatingLicenseContext = EnumFloatingLicenseContext.eStartup;
		private static bool _suspendPing = false;

		private bool m_FloatingLicenseWakeReasonShutdown = false;

		// use this ping interval when license codes indicate Offline
		private const int MINIMUM_PING_INTERVAL = 60000; // wait one minute
		/// <summary>
		/// Used until a successful acquire response lets CalculateNextPingTime compute an interval,
		/// and whenever that response has no content.
		/// </summary>
		private const int LICENSE_CHECK_INTERVAL_DEFAULT = 1200000; // 20 min
		/// <summary>
		/// Assigned at the start of AcquireSeat and then edited in place to build release and
		/// offline records. ReleaseSeat and RecordAppOfflineAtExit rely on an acquire having
		/// assigned it.
		/// </summary>
		public static FLOfflineData m_OfflineData4Release;

		private Task m_FloatLicenseCheckTask;
		private CancellationTokenSource m_oFloatingLicenseCheckCanceller;
		/// <summary>
		/// Static, and recomputed only from acquire responses. Renewals keep whatever interval the
		/// last acquisition set.
		/// </summary>
		private static int m_FloatLicenseThreadInterval = LICENSE_CHECK_INTERVAL_DEFAULT;
		private IRegistrationInternal _registrationInternal;
		/// <summary>
		/// Volatile so the unlocked first null check in GetOrCreateInstance sees a fully published
		/// instance.
		/// </summary>
		private static volatile FloatLicense s_FloatingInstance = null;
		private readonly IFileSourceFactory _fileFactory;
		private IFileSource _offlineDataFile;
		private string _offlineDataFolder;
		private const string cszFileName = "FLData.bin";
		/// <summary>
		/// These three bound the offline duration the server reports in UpdateLicenseInfo and give
		/// the default when it is out of range.
		/// </summary>
		public static TimeSpan OfflineTimeoutPeriod_Default = new TimeSpan(3, 0, 0, 0); // 3 days
		public static TimeSpan OfflineTimeoutPeriod_Min = new TimeSpan(1, 0, 0, 0); // 1 days
		public static TimeSpan OfflineTimeoutPeriod_Max = new TimeSpan(99, 0, 0, 0); // 99 days

		/// <summary>
		/// Double-checked locking. The arguments matter only on the first call; later calls return
		/// the existing instance and ignore them.
		/// </summary>
		internal static FloatLicense GetOrCreateInstance(IRegistrationInternal registration, ILogger logger, string localAppDataPath, IFileSourceFactory fileFactory)
		{
			if (s_FloatingInstance == null)
			{
				lock (m_lockForFloatingLicense)
				{
					if (s_FloatingInstance == null)
					{
						s_FloatingInstance = new FloatLicense(registration, logger, localAppDataPath, fileFactory);
					}
				}
			}

			return s_FloatingInstance;
		}


		/// <summary>
		/// The floating licence of the process, made over the model that RegistrationCoreVM uses
		/// when none was made yet.
		/// </summary>
		internal static FloatLicense Instance
		{
			get
			{
				// Falls back to the view model's model, logger, folder and factory if no instance
				// has been created yet.
				return s_FloatingInstance ?? GetOrCreateInstance(RegistrationCoreVM.Model, RegistrationCoreVM.log, RegistrationCoreVM.LocalDataFolder, RegistrationCoreVM.FileFactory);
			}
		}

		/// <summary>
		/// Open (96) and universal serials hold a floating seat.
		/// </summary>
		public static bool isSerialNumFloating(string serialNum)
		{
			LicenseType licenseType = DataLicense.GetLicenseTypeFromSerial(serialNum);
			return licenseType == LicenseType.Open || licenseType == LicenseType.Universal;
		}

		private FloatLicense(IRegistrationInternal registrationInternal, ILogger logger, string localAppDataPath, IFileSourceFactory fileFactory)
		{
			_offlineDataFolder = localAppDataPath;
			_fileFactory = fileFactory;
			// Only the file source is created here. The file itself may not exist until
			// SetupFLDataFile or UpdateFLDataFile writes it.
			_offlineDataFile = fileFactory.Create(_offlineDataFolder + "\\" + cszFileName);
			_registrationInternal = registrationInternal;
			// Logger is static, so it is set by the single construction and shared by the static
			// helpers.
			Logger = logger;
		}

		// acquire seat in a timely fashion, with maximum retry, asynchronous
		private EnumFloatLicenseStatus AcquireSeat(DataLicense pDataLicense, string szUserName,
			string szComputerName, string szApplicationName, DeviceContextType AppType, string userToken)
		{
			// Stays Offline if anything throws before the provider answers.
			EnumFloatLicenseStatus status = EnumFloatLicenseStatus.Offline;
			try
			{
				m_szSerialNo = pDataLicense.SerialNumber;

				// The record is built before contacting the server so that the offline and release
				// paths have something to log.
				m_OfflineData4Release = new FLOfflineData(pDataLicense, szUserName,
						DateTime.Now, ActionType.AcquireSeat, "Seat Acquisition Suceeded",
						szApplicationName, AppType, false, true, InetConnectRequired:false,
						productVersion:ProductInformation.ProductVersion);

				// Runs before the network call, so a mismatch between the two stored copies is
				// recorded even when the server cannot be reached.
				VerifyFLData();

				LastStatusErrorMsg = "";

				ProviderResponseMessage<Seat> oSeat = null;
				oSeat = _provider.AcquireSeat(m_szSerialNo, pDataLicense.ProductKeyFormatted,
					ProductInformation.ProductVersion,
					pDataLicense.ComputerID, szUserName, null,
					szApplicationName, AppType);
				// Content can be null on a failed response, and the serial from the licence is
				// then kept.
				this.m_Seat = oSeat.Content;
				if (this.m_Seat != null)
				{
					m_szSerialNo = this.m_Seat.Serial;
				}

				// Maps the response to a status. On success, it also sets the renewal interval.
				status = GetCommandStatus(oSeat);
				// A stop can arrive while the provider call is in flight. The seat is handed back
				// and NotVerified is returned, so the thread does not enter its loop.
				if (FloatingLicenseWakeReasonShutdown)
				{
					// oops, asked to shutdown, release seat now
					if (IsSuccessStatusCode(oSeat))
					{
						ReleaseSeat();
					}
					status = EnumFloatLicenseStatus.NotVerified;
				}

			}
			catch (Exception e)
			{
				string msg = "";
				if (e.Message != null)
				{
					msg += e.Message;
				}
				if (e.InnerException != null)
				{
					msg += "\n" + e.InnerException;
				}
				Logger?.Debug(CLASS_NAME + "AcquireSeat", msg);
				status = EnumFloatLicenseStatus.Offline;
				if (FloatingLicenseWakeReasonShutdown)
				{
					status = EnumFloatLicenseStatus.NotVerified;
				}
			}
			finally
			{
				// Skipped during shutdown. Otherwise every outcome updates the offline stores.
				if (!FloatingLicenseWakeReasonShutdown)
				{
					// although the irregular XAML dll revocation may decide to exit App, 
					// we still need to cleanup file to prevent user's bypassing this 
					// and to able to continue working to avoid end user complaints after they re-install
					try
					{
						// Only Offline takes this branch. Verified, Revoke and NotVerified all
						// take the online branch below.
						if (status == EnumFloatLicenseStatus.Offline)
						{
							// Starts or extends the offline period in both stores, then queues a
							// failed-acquire record.
							SetUpdateFLOffline();
							m_OfflineData4Release.m_ActionData = "Seat Acquisition failed/offline";
							m_OfflineData4Release.m_bAcquireSuceeded = false;
							List<FLOfflineData> dataList = new List<FLOfflineData>();
							dataList.Add(m_OfflineData4Release);
							WriteOfflineData(dataList);
						}
						else
						{
							// Marks both stores online, refreshes the grace period from the
							// server, then replays queued records on a background task.
							SetFLOnline();
							UpdateLicenseInfo();
							m_OfflineData4Release.m_ActionDataPrefix = "";
							ReadAndSendOfflineData(_provider);
						}
					}

					catch (Exception e)
					{
						string msg = "";
						if (e.Message != null)
						{
							msg += e.Message;
						}
						if (e.InnerException != null)
						{
							msg += "\n" + e.InnerException;
						}
						Logger?.Debug(CLASS_NAME + "AcquireSeatFinally", msg);
					}
				}
			}
			return status;
		}
		/// <param name="userToken">String character which identifies the user at the server. User name will be added to all audit messages</param>
		private ProviderResponseMessage<Seat> AcquireSeatAsync(DataLicense pDataLicense, string szUserName, 
				string szComputerName, string szApplicationName, DeviceContextType AppType, string userToken)
		{
			return null;
		}

		/// <summary>
		/// A failed or throwing call leaves the stored grace period unchanged. For example, a
		/// reported 0 days or 120 days becomes the 3-day default, while 7 days is stored as is.
		/// </summary>
		private void UpdateLicenseInfo()
		{
			try
			{
				var licenseInfoResponse = (_provider.GetLicenseInfo(m_szSerialNo));

				if (licenseInfoResponse.IsSuccessStatusCode)
				{
					var offlineTimeout = licenseInfoResponse.Content.MaxOfflineDuration;
					// if for whatever reason we don't get a offline period
					// or the period is too short/long, default to 3 days
					if (offlineTimeout < OfflineTimeoutPeriod_Min || offlineTimeout > OfflineTimeoutPeriod_Max)
					{
						offlineTimeout = OfflineTimeoutPeriod_Default;
					}
					SetUpdateFLOfflineTimeout(offlineTimeout);
				}
			}
			catch (Exception e)
			{
				string msg = "";
				if (e.Message != null)
				{
					msg += e.Message;
				}
				if (e.InnerException != null)
				{
					msg += "\n" + e.InnerException;
				}
				msg += "\n" + e.StackTrace;
				Logger?.Debug(CLASS_NAME + "UpdateLicenseInfo", msg);
			}
		}

		/// <summary>
		/// The result depends only on whether the call throws. A null m_Seat, for instance, throws
		/// here and yields Offline. The renewal interval is not recomputed.
		/// </summary>
		public EnumFloatLicenseStatus UpdateSeat()
		{
			EnumFloatLicenseStatus status = EnumFloatLicenseStatus.Offline;
			try
			{
				LastStatusErrorMsg = "";

				this._provider.UpdateSeat(m_szSerialNo, this.m_Seat.Token, null);
				status = EnumFloatLicenseStatus.Verified;
			}
			catch (Exception e)
			{
				string msg = "";
				if (e.Message != null)
				{
					msg += e.Message;
				}
				if (e.InnerException != null)
				{
					msg += "\n" + e.InnerException;
				}
				Logger?.Debug(CLASS_NAME + "UpdateSeat", msg);
			}
			return status;
		}

		/// <summary>
		/// When the release does not succeed, including when m_Seat is already null, the release is
		/// written to the offline file so it can be replayed later.
		/// </summary>
		public void ReleaseSeat()
		{
			bool bRelease = false;
			try
			{
				LastStatusErrorMsg = "";

				ProviderResponseMessage<Seat> oSeat = this._provider.ReleaseSeat(this.m_Seat.Token);
				this.m_Seat = null;
				// Called for its side effects on LastStatusErrorMsg and the renewal interval; its
				// return value is ignored.
				GetCommandStatus(oSeat);
				bRelease = oSeat.IsSuccessStatusCode;
				string sLog = "";
				if (!IsSuccessStatusCode(oSeat))
				{
					sLog = " Not."; // no release successfully
				}
				Logger?.Debug(CLASS_NAME + "ReleaseSeat", Resources.MsgLicSeatRelease + sLog);
			}
			catch (Exception e)
			{
				this.m_Seat = null;
				string msg = "";
				if (e.Message != null)
				{
					msg += e.Message;
				}
				if (e.InnerException != null)
				{
					msg += "\n" + e.InnerException;
				}
				Logger?.Debug(CLASS_NAME + "ReleaseSeat", msg);
			}
			finally
			{
				// Status becomes Unknown whether or not the server accepted the release.
				FloatingLicenseStatus = EnumFloatLicenseStatus.Unknown;
				// at shutdown, release seat may not be able to connect to server and may not be registered, 
				// in this case, we need to record ourselves
				if (!bRelease)
				{
					// Holds the acquire record, when the acquire succeeded, followed by the
					// release record.
					List<FLOfflineData> dataList = new List<FLOfflineData>(2);
					if (m_OfflineData4Release.m_bAcquireSuceeded)
					{
						// put ACQUIRE_SEAT action to match up the release
						dataList.Add(m_OfflineData4Release);
					}
					// The same record is then changed into the release entry with the current
					// time.
					m_OfflineData4Release.m_ActionType = ActionType.ReleaseSeat;
					m_OfflineData4Release.m_ActionData = "Release Seat failed";
					m_OfflineData4Release.m_ActionTimestamp = DateTime.Now;
					dataList.Add(m_OfflineData4Release);
					WriteOfflineData(dataList);
				}
				m_Seat = null;
			}
		}

		/// <summary>
		/// Returns true only when the provider answers with success. Both a failure response and an
		/// exception are logged and give false.
		/// </summary>
		public static bool NotifyRevoking(IProvider provider, IDataLicense pDataLicense, string szSerialNum, string szProductKey, string szComputerID, string szUserName)
		{
			bool bToDo = true;
			try
			{
				var oAlert = provider.Notify(NotificationType.Revoking, szSerialNum, szProductKey, szComputerID, szUserName);
				if (!oAlert.IsSuccessStatusCode)
				{
					bToDo = false;
					string msg = GetFullErrorDetail(oAlert, true);
					Logger?.Debug(CLASS_NAME + "NotifyRevoking", msg);
				}
			}
			catch (Exception e)
			{
				bToDo = false;
				string msg = "";
				if (e.Message != null)
				{
					msg += e.Message;
				}
				if (e.InnerException != null)
				{
					msg += "\n" + e.InnerException;
				}
				Logger?.Debug(CLASS_NAME + "NotifyRevoking", msg);
			}
			return bToDo;

		}
		/// <summary>
		/// Same contract as NotifyRevoking, sending the Revoked notification type.
		/// </summary>
		public static bool NotifyRevoked(IProvider provider, IDataLicense pDataLicense, string szSerialNum, string szProductKey, string szComputerID, string szUserName)
		{
			bool bToDo = true;
			try
			{
				var oAlert = provider.Notify(NotificationType.Revoked, szSerialNum, szProductKey, szComputerID, szUserName);
				if (!oAlert.IsSuccessStatusCode)
				{
					bToDo = false;
					string msg = GetFullErrorDetail(oAlert, true);
					Logger?.Debug(CLASS_NAME + "NotifyRevoked", msg);
				}
			}
			catch (Exception e)
			{
				bToDo = false;
				string msg = "";
				if (e.Message != null)
				{
					msg += e.Message;
				}
				if (e.InnerException != null)
				{
					msg += "\n" + e.InnerException;
				}
				Logger?.Debug(CLASS_NAME + "NotifyRevoked", msg);
			}
			return bToDo;
		}

		/// <summary>
		/// In eRuntime, and in eStartup with a settled status, it returns without doing anything. A
		/// new canceller is created on every other call, even when a task already exists. Only one
		/// check task is started at a time.
		/// </summary>
		public void ThreadStart(object pDataLicenseAtStart, string szApplicationName, ApplicationContextType AppType, string userToken)
		{
			if (FloatingLicenseContext == EnumFloatingLicenseContext.eRuntime)
			{
				return;
			}
			if(FloatingLicenseContext == EnumFloatingLicenseContext.eStartup && !isSafeToRetry())
			{
				//Still have an active floating license
				//No need to make another connection
				return;
			}
			m_oFloatingLicenseCheckCanceller = new CancellationTokenSource();
			if (m_FloatLicenseCheckTask == null)
			{
				// Set before the task starts, so isSafeToRetry already sees a connection in
				// progress.
				FloatingLicenseStatus = EnumFloatLicenseStatus.Connected;
				// The token only stops the task if it is cancelled before the task begins; the
				// loop itself never reads it.
				m_FloatLicenseCheckTask = new Task(() =>
				FloatingLicenseThread(pDataLicenseAtStart as DataLicense, szApplicationName, AppType, userToken),
					m_oFloatingLicenseCheckCanceller.Token);
				m_FloatLicenseCheckTask.Start();
			}
		}

		/// <summary>
		/// Waits 500 ms and then cancels. Cancelling cannot end a loop that is already running, so
		/// SignalLicenseStop must come first for the loop to exit.
		/// </summary>
		public void ThreadStop()
		{
			if (m_FloatLicenseCheckTask != null)
			{
				if (!m_FloatLicenseCheckTask.Wait(500)) // when app is shutting down, thread might not be given a chance to run
				{
					m_oFloatingLicenseCheckCanceller.Cancel();
				}
				m_FloatLicenseCheckTask = null;
			}
		}

		/// <summary>
		/// Acquires once, then renews for as long as the seat stays Verified.
		/// </summary>
		private void FloatingLicenseThread(DataLicense pDataLicense, string pApplicationName, ApplicationContextType pAppType, string userToken)
		{
			FloatingLicenseStatus = EnumFloatLicenseStatus.Connected;

			//** we need to acquire seat to completely eliminate request after license key is verified. **/
			FloatingLicenseStatus = AcquireSeat(pDataLicense, Environment.UserName, Environment.MachineName,
					pApplicationName, MapAppType2LibDevType(pAppType), userToken);

			// The first event after acquisition is raised only in eRegistration or when a user
			// token is given. Startup without a token gets events only from the renewal loop.
			if (FloatingLicenseContext == EnumFloatingLicenseContext.eRegistration || userToken != null)
			{
				LicenseInfo2Register registrationInfo = null;
				SendStatusChangeEvents(pDataLicense, registrationInfo);
			}

			// Any status other than Verified ends the task here. Clearing the reference lets a
			// later ThreadStart begin a new one.
			if (FloatingLicenseStatus != EnumFloatLicenseStatus.Verified)
			{
				m_FloatLicenseCheckTask = null;
			}
			else
			{
				while (true)
				{
					// Returns true when signalled and false on timeout. Both lead to a renewal
					// unless a stop was requested.
					if (WakeLicenseThread.WaitOne(m_FloatLicenseThreadInterval)) // wait for signal or timeout
					{
						if (isFloatingLicenseWakeReasonShutdown()) // are we being woken up to shut down or by framework ?
						{
							break; // shutting down
						}
						else
						{
							FloatingLicenseWakeReasonShutdown = false; // reset, were also woken by framework signal
						}
					}

					Logger?.Debug("FloatingLicenseThread",
								  string.Format("SuspendPing: {0}", SuspendPing));

					if (!SuspendPing)
					{
						FloatingLicenseStatus = UpdateSeat(); // renew seat
					}
					// Raised on every cycle, even when the ping was suspended.
					SendStatusChangeEvents();
				}
			}
		}

		/// <summary>
		/// Status and message are read when the task runs, not when this is called, so a later
		/// change can be the one reported.
		/// </summary>
		public void SendStatusChangeEvents(IDataLicense pDatalicense = null, LicenseInfo2Register Lic2Reg = null)
		{
			try
			{
				if (FloatingLicenseStatusChange != null)
				{
						Task eventTask = new Task(() => { FloatingLicenseStatusChange(pDatalicense, FloatingLicenseStatus, LastStatusErrorMsg, Lic2Reg); });
						eventTask.Start();
				}
			}
			catch (Exception e)
			{
				// Only failures while creating or starting the task land here. Exceptions inside a
				// handler stay in that task.
				Logger?.Err(CLASS_NAME + "GetCommandStatus", this._registrationInternal.GetFloatingLicenseStatusDescription(FloatingLicenseStatus) + " " + LastStatusErrorMsg, e);
			}
		}

		private bool IsSuccessStatusCode<T>(ProviderResponseMessage<T> Seat)
		{
			return Seat.IsSuccessStatusCode;
		}

		/// <summary>
		/// Success gives Verified. A missing HttpError gives Offline with "No Error Info".
		/// DeviceRevoked gives Revoke and NOT_VERIFIED gives NotVerified, each logged with the
		/// message only. Every other code gives Offline with full detail.
		/// </summary>
		private EnumFloatLicenseStatus GetCommandStatus<T>(ProviderResponseMessage<T> Seat)
		{
			EnumFloatLicenseStatus status = EnumFloatLicenseStatus.Verified;
			if (Seat.IsSuccessStatusCode)
			{
				CalculateNextPingTime(Seat);
			}
			if (!Seat.IsSuccessStatusCode)
			{
				bool bOffline = true;
				bool bMessageOnly = false;
				status = EnumFloatLicenseStatus.Offline;
				string msg = "";
				string msgHdr = "";
				if (Seat.HttpError == null)
				{
					string msg1 = "No Error Info";
					LastStatusErrorMsg = msg1;
					Logger?.Debug(CLASS_NAME + "GetCommandStatus", "(offline) " + msg1);
					return EnumFloatLicenseStatus.Offline;
				}
				else
				{
					switch (Seat.HttpError.ErrorCode)
					{
						case AuthErrorCode.DeviceRevoked:
							status = EnumFloatLicenseStatus.Revoke;
							msgHdr = "(Revoke)";
							bOffline = false;
							bMessageOnly = true;
							break;
						case AuthErrorCode.NOT_VERIFIED:
							status = EnumFloatLicenseStatus.NotVerified;
							msgHdr = "(NotVerified)";
							bOffline = false;
							bMessageOnly = true;
							break;
						default:
							status = EnumFloatLicenseStatus.Offline;
							msgHdr = "(offline)";
							bOffline = true;
							break;

					}
				}
				msg += GetFullErrorDetail(Seat, bOffline, bMessageOnly);
				LastStatusErrorMsg = msg;
				Logger?.Debug(CLASS_NAME + "GetCommandStatus", msgHdr + " " + msg);
			}
			return status;
		}

		/// <summary>
		/// Starts from the status code name. Message is used, or ExceptionMessage only when Message
		/// is null. With bMessageOnly the status code, the detail and the stack trace are all
		/// dropped. Otherwise the result is code, message, " - " plus detail, and a new line plus
		/// the stack trace when one is requested.
		/// </summary>
		private static string GetFullErrorDetail<T>(ProviderResponseMessage<T> obj, bool bNeedStackTrace = true, bool bMessageOnly = false)
		{
			string msg = obj.StatusCode.ToString();
			if (obj.HttpError != null)
			{
				if (bMessageOnly)
				{
					msg = "";
				}
				if (obj.HttpError.Message != null)
				{
					msg += obj.HttpError.Message;
				}
				else if (obj.HttpError.ExceptionMessage != null)
				{
					msg += " " + obj.HttpError.ExceptionMessage;
				}
				if (!bMessageOnly)
				{
					if (obj.HttpError.MessageDetail != null)
					{
						msg += " - " + obj.HttpError.MessageDetail;
					}
					if (bNeedStackTrace && obj.HttpError.StackTrace != null)
					{
						msg += "\n" + obj.HttpError.StackTrace;
					}
				}
			}
			return msg;
		}

		/// <summary>
		/// Renews at one third of the seat's remaining lifetime, with a floor of one minute. For
		/// example, 30 minutes left gives 600000 ms, 2 minutes gives 40000 and so becomes 60000,
		/// and an already expired seat also gives 60000.
		/// </summary>
		private void CalculateNextPingTime<T>(ProviderResponseMessage<T> SeatResponse)
		{
			if (SeatResponse.Content == null)
			{
				m_FloatLicenseThreadInterval = LICENSE_CHECK_INTERVAL_DEFAULT;
				return;
			}
			var oSeat = SeatResponse.Content as Seat;
			DateTimeOffset CurrentTime = DateTimeOffset.UtcNow;
			TimeSpan remainTime = oSeat.Expiration.Subtract(CurrentTime);
			m_FloatLicenseThreadInterval = (int)Math.Ceiling(remainTime.TotalMilliseconds / 3.0d);
			if (m_FloatLicenseThreadInterval < MINIMUM_PING_INTERVAL)  // 1 minute (somehow windows timing only has granularity about 60 s)
			{
				m_FloatLicenseThreadInterval = MINIMUM_PING_INTERVAL;
			}
		}


		/// <summary>
		/// Values without a case fall back to the same device type as eAppRevu.
		/// </summary>
		public static DeviceContextType MapAppType2LibDevType(ApplicationContextType appContext)
		{
			DeviceContextType appType = DeviceContextType.Revu;
			switch (appContext)
			{
				case ApplicationContextType.eAppRevu:
					appType = DeviceContextType.Revu;
					break;
				case ApplicationContextType.eAppPlugin:
					appType = DeviceContextType.Plugins;
					break;
				case ApplicationContextType.eAppScript:
					appType = DeviceContextType.Script;
					break;
				case ApplicationContextType.eAppOther:
					appType = DeviceContextType.Other;
					break;
				case ApplicationContextType.eAppStapler:
					appType = DeviceContextType.Stapler;
					break;
				default:
					appType = DeviceContextType.Revu;
					break;
			}
			return appType;
		}

		/// <summary>
		/// Applies only when the app exits while Offline. The release record also notes whether the
		/// offline grace period had already run out.
		/// </summary>
		public void RecordAppOfflineAtExit()
		{
			if (FloatingLicenseStatus == EnumFloatLicenseStatus.Offline)
			{
				m_OfflineData4Release.m_ActionType = ActionType.ReleaseSeat;
				m_OfflineData4Release.m_ActionData = "Release: App was offline";
				m_OfflineData4Release.m_ActionTimestamp = DateTime.Now;
				List<FLOfflineData> dataList = new List<FLOfflineData>();
				m_OfflineData4Release.m_OfflineModeExpired = HasLicenseOfflineTimedout();
				dataList.Add(m_OfflineData4Release);
				WriteOfflineData(dataList);
			}
		}



		public static bool HasLicenseOfflineTimedout()
		{
			bool bTimedout = IsFloatingLicenseOfflineTimedout();
			if (bTimedout)
			{
				Logger?.Debug(CLASS_NAME + "HasLicenseOfflineTimedout", Resources.MsgLicStatusOfflineTimedout);
			}
			return bTimedout;
		}

		/// <summary>
		/// Missing stored data counts as timed out.
		/// </summary>
		private static bool IsFloatingLicenseOfflineTimedout()
		{
			byte[] bits = Util.GetFLOfflineData();
			if (bits == null)
			{
				return true; // file has been deleted or unreadable , no floating license
			}

			OfflineTimeoutData data = new OfflineTimeoutData(bits, Logger);
			return data.IsOfflineExpired;
		}

		/// <summary>
		/// If both copies are missing, fresh online data is written to both. If only one is
		/// missing, it is rebuilt from the other. A missing copy, or two copies that parse as
		/// unequal, marks the data tampered and queues a record. InetConnectRequired is set only
		/// when a copy was missing.
		/// </summary>
		private void VerifyFLData() // makesure file data and registry data are in sync
		{
			bool bError = false;
			bool bInetConnect = false;
			byte[] reg = Util.GetFLOfflineData();
			byte[] file = GetFLDataFile();
			if (reg == null || file == null)
			{
				bError = true;
			}

			//if registry and file see different, need to setup
			if (bError)
			{
				bInetConnect = true;

				if (reg == null && file != null)
				{
					Util.SetFLOfflineData(file);
				}
				else if (reg != null && file == null)
				{
					SetupFLDataFile();
				}
				else
				{
					SetupFLData();
				}
			}

			//check to see if both data methods have same values
			if (!bError)
			{
				OfflineTimeoutData regData = new OfflineTimeoutData(reg, Logger);
				OfflineTimeoutData fileData = new OfflineTimeoutData(file, Logger);

				bError = !regData.Equals(fileData);
			}


			//if file data and registry data are different, the user tampered
			//write to text file that user has tampered with the data
			if (bError)
			{
				SetFLDataTampered();
				m_OfflineData4Release.m_InetConnectRequired = bInetConnect;
				m_OfflineData4Release.m_ActionDataPrefix = "Offline data was tampered with.";
				List<FLOfflineData> dataList = new List<FLOfflineData>();
				dataList.Add(m_OfflineData4Release);
				WriteOfflineData(dataList);
			}


		}

		/// <summary>
		/// This and the setters below read the Util copy, change it, write it back, then copy it
		/// over the file header. The Util copy is therefore the one that counts.
		/// </summary>
		private void SetFLOnline()
		{
			OfflineTimeoutData data = new OfflineTimeoutData(Util.GetFLOfflineData(), Logger);
			data.SetOnline();
			Util.SetFLOfflineData(data.ToBytes());
			UpdateFLDataFile();
		}

		private void SetUpdateFLOffline()
		{
			// If the data is already offline and expired, it is written back unchanged. If it is
			// offline and not expired, the offline period is updated. If it is online, a new
			// offline period starts.
			OfflineTimeoutData data = new OfflineTimeoutData(Util.GetFLOfflineData(), Logger);

			//if already offline and not expired: 
			// just keep this data the same
			if (data.IsOffline)
			{
				// already offline and timed out, don't change anything.
				if (!data.IsOfflineExpired)
				{
					data.UpdateOffline();
				}
			}
			else //Not offline, set offline start
			{
				data.SetOffline();
			}

			Util.SetFLOfflineData(data.ToBytes());
			UpdateFLDataFile();
		}

		private void SetUpdateFLOfflineTimeout(TimeSpan offlineTimespan)
		{
			var data = new OfflineTimeoutData(Util.GetFLOfflineData(), Logger);

			data.OfflineGracePeriod = offlineTimespan;
			Util.SetFLOfflineData(data.ToBytes());
			UpdateFLDataFile();
		}

		private void SetFLDataTampered()
		{
			OfflineTimeoutData data = new OfflineTimeoutData(Util.GetFLOfflineData(), Logger);
			data.SetDataTampered();
			Util.SetFLOfflineData(data.ToBytes());
			UpdateFLDataFile();
		}

		public void SetupFLData()
		{
			// Passing null bits gives default data, which is then marked online.
			OfflineTimeoutData data = new OfflineTimeoutData(null, Logger);
			data.SetOnline();
			Util.SetFLOfflineData(data.ToBytes());
			SetupFLDataFile();
		}


		/// <summary>
		/// Clears both the Util copy and the file.
		/// </summary>
		public void CleanupFLData()
		{
			Util.SetFLOfflineData(null);
			CleanupFLDataFile();
		}

		/// <summary>
		/// Copies the list, so the caller may reuse or change it afterwards, and writes on a
		/// background task. Writes from separate calls have no fixed order.
		/// </summary>
		public void WriteOfflineData(List<FLOfflineData> pDataList)
		{
			List<FLOfflineData> dataList = new List<FLOfflineData>(pDataList);
			Task dataTask = new Task(() => { WriteOfflineDataToFile(dataList); });
			dataTask.Start();
		}

		/// <summary>
		/// Nothing is written when the file does not exist, or when the mutex is not obtained. Each
		/// record is its length as four BitConverter bytes followed by its bytes.
		/// </summary>
		private void WriteOfflineDataToFile(List<FLOfflineData> dataList)
		{
			Stream file = null;
			IBBMutex mutex = new BBMutex(BBMutex.FLDataStoreMutexKey);
			if (mutex.WaitOne())
			{
				try
				{
					if (_offlineDataFile.FileExists())
					{
						file = _offlineDataFile.OpenFile(BBFileMode.Open, BBFileAccess.Write, BBFileShare.Read);
						foreach (var offlineData in dataList)
						{
							byte[] data = offlineData.ToBytes();
							byte[] len = System.BitConverter.GetBytes(data.Length);
							file.Write(len, 0, len.Length);
							file.Write(data, 0, data.Length);
						}
						file.Dispose();
						file = null;
					}
				}
				catch (Exception e)
				{
					Logger?.Debug(CLASS_NAME + "WriteOfflineDataToFile", e.Message + "\n" + e.StackTrace);
				}
				finally
				{
					if (file != null)
					{
						file.Dispose();
					}
					mutex.ReleaseMutex();
				}
			}
		}

		public void ReadAndSendOfflineData(IProvider provider)
		{
			Task dataTask = new Task(() => { ReadAndSendData(provider); });
			dataTask.Start();
		}

		/// <summary>
		/// Skips the header, then reads length-prefixed records until a read returns 0 and sends
		/// each one through provider.Log. For example, a 4-byte prefix of 120 is followed by 120
		/// record bytes. Send failures are only logged. Afterwards the file is cut back to the
		/// header, so every record is removed whether or not it was sent.
		/// </summary>
		private void ReadAndSendData(IProvider provider)
		{
			Stream file = null;
			IBBMutex mutex = new BBMutex(BBMutex.FLDataStoreMutexKey);
			if (mutex.WaitOne())
			{
				try
				{
					if (!_offlineDataFile.FileExists())
					{
						return; // nothing to read
					}

					file = _offlineDataFile.OpenFile(BBFileMode.OpenOrCreate, BBFileAccess.ReadWrite, BBFileShare.Read);

					int num = 0;
					file.Seek(0, SeekOrigin.Begin);
					file.Seek(OfflineTimeoutData.Size, SeekOrigin.Current);

					byte[] len = new byte[4];
					num = file.Read(len, 0, len.Length);
					while (num != 0)
					{
						int size = BitConverter.ToInt32(len, 0);
						byte[] data = new byte[size];
						num = file.Read(data, 0, size);
						if (num != 0)
						{
							try
							{
								FLOfflineData dataRecord = new FLOfflineData();
								dataRecord.ToStruct(data);
								ProviderResponseMessage<Log> logResponse = provider.Log(dataRecord.m_SerialNumber, dataRecord.m_ProductKey, dataRecord.m_ProductVersion, dataRecord.m_ComputerID, dataRecord.m_UserName, dataRecord.m_ActionType, dataRecord.m_ActionTimestamp, dataRecord.m_AppName, dataRecord.m_AppType, dataRecord.m_ActionData);
								if (!logResponse.IsSuccessStatusCode)
								{
									string msg = logResponse.StatusCode.ToString();
									if (logResponse.HttpError != null)
									{
										if (logResponse.HttpError.Message != null)
										{
											msg += " - " + logResponse.HttpError.Message;
										}
										if (logResponse.HttpError.StackTrace != null)
										{
											msg += "\n" + logResponse.HttpError.StackTrace;
										}
									}
									Logger?.Debug(CLASS_NAME + "ReadAndSendData", msg);
								}
							}
							catch (Exception e)
							{
								Logger?.Debug(CLASS_NAME + "ReadAndSendData", e.Message + "\n" + e.StackTrace);
							}
						}
						num = file.Read(len, 0, len.Length);
					}
					file.Seek(0, SeekOrigin.Begin);
					file.Seek(OfflineTimeoutData.Size, SeekOrigin.Current);
					file.SetLength(file.Position);
					file.Dispose();
					file = null;
				}
				catch (Exception e)
				{
					Logger?.Debug(CLASS_NAME + "ReadAndSendData", e.Message + "\n" + e.StackTrace);
				}
				finally
				{
					if (file != null)
					{
						file.Dispose();
					}
					mutex.ReleaseMutex();
				}
			}
		}

		/// <summary>
		/// Returns only the header bytes. It returns null when the file is missing, shorter than
		/// the header, or the mutex is not obtained.
		/// </summary>
		public byte[] GetFLDataFile()
		{
			byte[] data = null;
			Stream file = null;
			IBBMutex mutex = new BBMutex(BBMutex.FLDataStoreMutexKey);
			if (mutex.WaitOne())
			{
				try
				{
					if (!_offlineDataFile.FileExists())
					{
						return null;
					}

					file = _offlineDataFile.OpenFile(BBFileMode.OpenOrCreate, BBFileAccess.Read, BBFileShare.Read);
					file.Seek(0, SeekOrigin.Begin);
					if (file.Length >= OfflineTimeoutData.Size)
					{
						data = new byte[OfflineTimeoutData.Size];
						file.Read(data, 0, OfflineTimeoutData.Size);
					}
					file.Dispose();
					file = null;
				}
				catch (Exception e)
				{
					Logger?.Debug(CLASS_NAME + "WriteOfflineDataToFile", e.Message + "\n" + e.StackTrace);
				}
				finally
				{
					if (file != null)
					{
						file.Dispose();
					}
					mutex.ReleaseMutex();
				}
			}
			return data;
		}

		/// <summary>
		/// Overwrites the header in place from the Util copy and leaves the records after it. The
		/// file is created if missing, and nothing is written when the Util copy is null.
		/// </summary>
		public void UpdateFLDataFile()
		{
			Stream file = null;
			IBBMutex mutex = new BBMutex(BBMutex.FLDataStoreMutexKey);
			if (mutex.WaitOne())
			{
				try
				{
					byte[] data = Util.GetFLOfflineData();
					file = _offlineDataFile.OpenFile(BBFileMode.OpenOrCreate, BBFileAccess.Write, BBFileShare.Read);
					file.Seek(0, SeekOrigin.Begin);
					if (data != null)
					{
						file.Write(data, 0, data.Length);
					}
					file.Dispose();
					file = null;
				}
				catch (Exception e)
				{
					Logger?.Debug(CLASS_NAME + "WriteOfflineDataToFile", e.Message + "\n" + e.StackTrace);
				}
				finally
				{
					if (file != null)
					{
						file.Dispose();
					}
					mutex.ReleaseMutex();
				}
			}
		}

		/// <summary>
		/// Create mode replaces the file with the header alone, so any queued records are lost.
		/// When the Util copy is empty, default data is created and stored there too.
		/// </summary>
		public void SetupFLDataFile()
		{
			Stream file = null;
			IBBMutex mutex = new BBMutex(BBMutex.FLDataStoreMutexKey);
			if (mutex.WaitOne())
			{
				try
				{
					byte[] data = Util.GetFLOfflineData();
					OfflineTimeoutData offTimeData = new OfflineTimeoutData(data, Logger);
					if (data == null)
					{
						data = offTimeData.ToBytes();
						Util.SetFLOfflineData(data);
					}

					// FLData.bin folder (BEAR-457)
					if (!Directory.Exists(_offlineDataFolder))
					{
						// Creating the folder first lets the file open succeed on a first run.
						Directory.CreateDirectory(_offlineDataFolder);
					}
					file = _offlineDataFile.OpenFile(BBFileMode.Create, BBFileAccess.Write, BBFileShare.Read);
					file.Write(data, 0, data.Length);
					file.Dispose();
					file = null;
				}
				catch (Exception e)
				{
					Logger?.Debug(CLASS_NAME + "CleanupFLDataFile", e.Message + " " + e.InnerException + "\n" + e.StackTrace);
				}
				finally
				{
					if (file != null)
					{
						file.Dispose();
					}
					mutex.ReleaseMutex();
				}
			}
		}

		/// <summary>
		/// Deletes the file, records included, while holding the mutex. Nothing happens if the
		/// mutex is not obtained.
		/// </summary>
		public void CleanupFLDataFile()
		{
			IBBMutex mutex = new BBMutex(BBMutex.FLDataStoreMutexKey);
			if (mutex.WaitOne())
			{
				try
				{
					if (_offlineDataFile.FileExists())
					{
						_offlineDataFile.DeleteFile();
					}
					return;
				}
				catch (Exception e)
				{
					Logger?.Debug(CLASS_NAME + "CleanupFLDataFile", e.Message + " " + e.InnerException + "\n" + e.StackTrace);
				}
				finally
				{
					mutex.ReleaseMutex();
				}
			}
		}
	}
}
