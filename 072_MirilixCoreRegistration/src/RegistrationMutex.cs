using System;
using System.Threading;
namespace Mirilix.Core.Registration
{
	// Some helper classes used to protect code sections between threads (i.e. Mutexes)
	internal class RegistrationMutex
	{
		/// <summary>
		/// Both flags start true so locking works from startup; exit processing clears them, after
		/// which GetLock and FreeLock skip the mutex.
		/// </summary>
		private static bool bInternalRegistrationLock = true;
		private static bool bInternalFLDataStoreLock = true;

		private Mutex mutex;
		private bool bLocked;

		public static string RegistrationCoreMutexKey
		{
			get
			{
				return "Mirilix.Key:{F6E9AF0B-5932-4be9-AD03-3E9A3DF90BB8}";
			}
		}

		public static string FLDataStoreMutexKey
		{
			get
			{
				return "Mirilix.Key:{24D9BB3A-75BE-4580-9EC1-D0FD9E4D90F1}";
			}
		}

		public static Action<object, EventArgs> ApplicationExitHandler
		{
			get
			{
				// The delegate is created once and cached, so the same instance can be both added
				// to and removed from an exit event.
				if (exitHandler == null)
				{
					exitHandler = new Action<object, EventArgs>(OnApplicationExit);
				}
				return exitHandler;
			}
		}

		public static void TurnOnMutexes()
		{
			bInternalRegistrationLock = true;
			bInternalFLDataStoreLock = true;
		}

		private static void OnApplicationExit()
		{
			// Registration locking is switched off before the mutexes are cycled so later GetLock
			// calls stop waiting.
			bInternalRegistrationLock = false;
			UnlockOnExit(RegistrationCoreMutexKey);
			UnlockOnExit(FLDataStoreMutexKey);
			bInternalFLDataStoreLock = false;
		}

		private static void UnlockOnExit(string MutexKey)
		{
			RegistrationMutex registrationMutex = new RegistrationMutex(MutexKey);
			try
			{
				// Waiting and then releasing each named mutex makes exit wait until any holder in
				// another process has let it go.
				registrationMutex.mutex.WaitOne();
			}
			finally
			{
				registrationMutex.mutex.ReleaseMutex();
			}
		}

		internal RegistrationMutex(string MutexKey)
		{
			mutex = new Mutex(false, MutexKey);
		}

		internal bool GetLock(int cRetry = 3)
		{
			bLocked = bInternalRegistrationLock;
			if (bLocked)
			{
				try
				{
					mutex.WaitOne();
				}
				catch (AbandonedMutexException)
				{
					if (cRetry > 0)
					{
						// An abandoned wait still grants ownership, so it is released before
						// retrying, at most cRetry more times.
						mutex.ReleaseMutex();
						GetLock(cRetry - 1);
					}
				}
			}
			return bInternalRegistrationLock;
		}

		/// <summary>
		/// Takes the lock, retrying an abandoned wait at most cRetry times; false once exit
		/// processing has switched locking off.
		/// </summary>
		internal bool AcquireMutex(int cRetry)
		{
			return GetLock(cRetry);
		}

		internal void ReleaseMutex()
		{
			FreeLock();
		}

		internal void FreeLock()
		{
			// Release is gated by the data-store flag, and only a lock that GetLock took is released.
			if (bInternalFLDataStoreLock && bLocked)
			{
				bLocked = false;
				mutex.ReleaseMutex();
			}
		}

		private static void OnApplicationExit(object sender, EventArgs e)
		{
			OnApplicationExit();
		}

		private static Action<object, EventArgs> exitHandler;
	}

	internal struct FLThreadData
	{
		public IDataLicense pDataLicenseAtStart; // nothing reads this field
		public string szApplicationName;
		public ApplicationContextType AppType;
	}
}
