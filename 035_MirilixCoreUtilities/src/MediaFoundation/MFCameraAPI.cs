/*
 * Declares the P/Invoke surface of a native media library for camera capture, audio, file playback
 * with scrubbing, overlays, volume, mute and zoom, and counts capture devices through COM device
 * enumeration. Callbacks and session handlers are declared as Cdecl delegates and handed to the
 * native side as raw function pointers through the IntPtr parameters of Startup,
 * InitializePlayback, GetPreviewFrame and the Set*Handler imports. CameraDeviceExists and
 * CameraDeviceCount do not call the native library; they go through GetDeviceCountDS with the
 * VideoInputDevice category. MediaFoundationIsInstalled only checks files on disk, so it can be
 * called before the native library is loaded.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;

namespace Mirilix.Core.Utilities.MediaFoundation
{
	public static partial class MFCameraAPI
	{
		public static string MF_WARNING_KEY = "MediaFoundationNotInstalled";

		/// <summary>
		/// Values match the HRESULTs named in the trailing comments, read as signed 32-bit
		/// integers; OK is the only non-negative member.
		/// </summary>
		public enum BBMFError : int
		{
			OK = 0,
			NoDevicesFound = -2147482480,	// BBMF_E_NOCAMERAFOUND
			DeviceInUse = -2147024891,		// E_ACCESSDENIED			
			Failed = -2147467259			// E_FAIL
		}

		/// <summary>
		/// Cdecl must match the native callers. Only a function pointer crosses the boundary, so
		/// the managed delegate instance has to stay referenced for as long as native code may
		/// invoke it, or the garbage collector can reclaim it.
		/// </summary>
		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void ImageSampleCallback(System.IntPtr pBuffer, int pBufferLen, int pWidth, int pHeight, int pRotation);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void AudioSampleCallback(short pSample);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void LogCallback([MarshalAs(UnmanagedType.LPStr), In] String pMessage);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void SessionStartedHandler(ulong pPresentationTimeOffset);

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void SessionEventHandler();

		[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
		public delegate void NotifyPresentationTimeHandler(ulong pStartPresentationTime, ulong pPresentationTimeOffset, ulong pStartPresentationTimeAtOutput);

		/// <summary>
		/// Every DllImport in this class resolves against this single file name, so renaming the
		/// native library means changing only this constant.
		/// </summary>
		const string MFTAPI = "Mirilix MediaFoundation Library.dll";

		/// <summary>
		/// The image, audio and log callbacks arrive as raw pointers rather than typed delegates,
		/// so callers must convert their delegates to function pointers themselves and keep those
		/// delegates alive.
		/// </summary>
		[DllImport(MFTAPI, EntryPoint = "Startup")]
		public static extern Int64 Startup(IntPtr pImageCallback, IntPtr pAudioCallback, IntPtr pLogCallback, int pCameraIndex, int pRotation, int pPreferredWidth);

		[DllImport(MFTAPI, EntryPoint = "BeginCapture")]
		public static extern void BeginCapture([MarshalAs(UnmanagedType.LPWStr), In] string pFilepath);

		[DllImport(MFTAPI, EntryPoint = "BeginAudioPreview")]
		public static extern void BeginAudioPreview();

		[DllImport(MFTAPI, EntryPoint = "EndCapture")]
		public static extern void EndCapture();

		[DllImport(MFTAPI, EntryPoint = "Shutdown")]
		public static extern void Shutdown();

		/// <summary>
		/// Each read re-runs the full COM enumeration in GetDeviceCountDS, so nothing is cached
		/// between calls.
		/// </summary>
		public static bool CameraDeviceExists => CameraDeviceCount > 0; 

		public static int CameraDeviceCount => GetDeviceCountDS(VideoInputDevice);

		/// <summary>
		/// All three DLLs must be present in the system folder for a true result; if any one is
		/// missing, the result is false.
		/// </summary>
		public static bool MediaFoundationIsInstalled()
		{
			//check the system32 folder for the required dlls
			try
			{
				string systemDir = Environment.GetFolderPath(Environment.SpecialFolder.System);

				return System.IO.File.Exists(System.IO.Path.Combine(systemDir, "mf.dll")) &&
					System.IO.File.Exists(System.IO.Path.Combine(systemDir, "mfplat.dll")) &&
					System.IO.File.Exists(System.IO.Path.Combine(systemDir, "mfreadwrite.dll"));
			}
			catch
			{
				// Any failure, such as an exception while resolving the folder path, is reported
				// as not installed rather than passed on to the caller.
				return false;
			}
		}

		[DllImport(MFTAPI, EntryPoint = "GetCameraConfig")]
		public static extern void GetCameraConfig(out int width, out int height, out int stride, out bool pRequiresFlip);

		[DllImport(MFTAPI, EntryPoint = "InitializePlayback")]
		public static extern bool InitializePlayback(IntPtr pHWND, IntPtr pLogCallback);

		[DllImport(MFTAPI, EntryPoint = "OpenFileForPlayback")]
		public static extern UInt64 OpenFileForPlayback([MarshalAs(UnmanagedType.LPWStr), In] string pURL);

		[DllImport(MFTAPI, EntryPoint = "GetPreviewFrame")]
		public static extern bool GetPreviewFrame(IntPtr pCallback);

		[DllImport(MFTAPI, EntryPoint = "InitializeSession")]
		public static extern bool InitializeSession();

		[DllImport(MFTAPI, EntryPoint = "SetSessionStartedHandler")]
		public static extern void SetSessionStartedHandler(IntPtr pHandler);

		[DllImport(MFTAPI, EntryPoint = "SetSessionEndedHandler")]
		public static extern void SetSessionEndedHandler(IntPtr pHandler);

		[DllImport(MFTAPI, EntryPoint = "SetScrubCompleteHandler")]
		public static extern void SetScrubCompleteHandler(IntPtr pHandler);

		[DllImport(MFTAPI, EntryPoint = "SetSessionInitializedHandler")]
		public static extern void SetSessionInitializedHandler(IntPtr pHandler);

		[DllImport(MFTAPI, EntryPoint = "ClearHandlers")]
		public static extern void ClearHandlers();

		[DllImport(MFTAPI, EntryPoint = "ClearBitmapOverlay")]
		public static extern bool ClearBitmapOverlay();

		[DllImport(MFTAPI, EntryPoint = "SetBitmapOverlay")]
		public static extern bool SetBitmapOverlay(IntPtr pBmpData, int pWidth, int pHeight);

		[DllImport(MFTAPI, EntryPoint = "RepaintVideo")]
		public static extern void RepaintVideo();

		[DllImport(MFTAPI, EntryPoint = "ShutdownPlayback")]
		public static extern bool ShutdownPlayback();
		[DllImport(MFTAPI, EntryPoint = "ScrubTo")]
		public static extern bool ScrubTo(float pFraction);

		[DllImport(MFTAPI, EntryPoint = "FinalizeScrub")]
		public static extern bool FinalizeScrub();

		[DllImport(MFTAPI, EntryPoint = "SetVolume")]
		public static extern bool SetVolume(float pLevel);

		[DllImport(MFTAPI, EntryPoint = "GetVolume")]
		public static extern float GetVolume();

		[DllImport(MFTAPI, EntryPoint = "SetMute")]
		public static extern bool SetMute(bool pMute);

		[DllImport(MFTAPI, EntryPoint = "GetMute")]
		public static extern bool GetMute();

		[DllImport(MFTAPI, EntryPoint = "SetMicVolume")]
		public static extern bool SetMicVolume(float pLevel);

		[DllImport(MFTAPI, EntryPoint = "GetMicVolume")]
		public static extern float GetMicVolume();

		[DllImport(MFTAPI, EntryPoint = "SetMicMute")]
		public static extern bool SetMicMute(bool pMute);

		[DllImport(MFTAPI, EntryPoint = "GetMicMute")]
		public static extern bool GetMicMute();

		[DllImport(MFTAPI, EntryPoint = "SetZoom")]
		public static extern bool SetZoom(Int64 pZoom);

		[DllImport(MFTAPI, EntryPoint = "GetZoom")]
		public static extern Int64 GetZoom();

		[DllImport(MFTAPI, EntryPoint = "GetZoomRange")]
		public static extern bool GetZoomRange(out Int64 pZoomMin, out Int64 pZoomMax);

		[DllImport(MFTAPI, EntryPoint = "StartPlayback")]
		public static extern bool StartPlayback();

		[DllImport(MFTAPI, EntryPoint = "PausePlayback")]
		public static extern bool PausePlayback();

		[DllImport(MFTAPI, EntryPoint = "ResumePlayback")]
		public static extern bool ResumePlayback();

		[DllImport(MFTAPI, EntryPoint = "GetCameraDeviceCount")]
		static extern int GetCameraDeviceCount();

		[DllImport(MFTAPI, EntryPoint = "FindCameraByName")]
		public static extern bool FindCameraByName([MarshalAs(UnmanagedType.LPWStr), In] string pCameraName, out int pCameraIndex);

		[DllImport(MFTAPI, EntryPoint = "GetCameraName")]
		[return: MarshalAs(UnmanagedType.LPWStr)]
		internal static extern string GetCameraName(int ActiveCameraIndex);


		#region MediaFoundation Video Import support code

		/// <summary>
		/// Passed as the category GUID to GetDeviceCountDS whenever CameraDeviceCount is read.
		/// </summary>
		public static readonly Guid VideoInputDevice = new Guid(0x860BB310, 0x5D01, 0x11d0, 0xBD, 0x3B, 0x00, 0xA0, 0xC9, 0x11, 0xCE, 0x86);

		/// <summary>
		/// A COM import bound by interface GUID. The PreserveSig method below returns its HRESULT
		/// as a plain int instead of throwing, so the caller must inspect the value.
		/// </summary>
		[ComImport, SuppressUnmanagedCodeSecurity, Guid("29840822-5B84-11D0-BD3B-00A0C911CE86"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		internal interface ICreateDevEnum
		{
			[PreserveSig]
			int CreateClassEnumerator([In, MarshalAs(UnmanagedType.LPStruct)] Guid pType, [Out] out System.Runtime.InteropServices.ComTypes.IEnumMoniker ppEnumMoniker, [In] CDef dwFlags);
		}

		/// <summary>
		/// Flags combine bitwise. DevmonSelectiveMask equals the OR of the four Devmon* bits (0x10
		/// | 0x20 | 0x40 | 0x80 = 0xF0).
		/// </summary>
		[Flags]
		public enum CDef
		{
			None = 0,
			ClassDefault = 0x0001,
			BypassClassManager = 0x0002,
			ClassLegacy = 0x0004,
			MeritAboveDoNotUse = 0x0008,
			DevmonCMGRDevice = 0x0010,
			DevmonDMO = 0x0020,
			DevmonPNPDevice = 0x0040,
			DevmonFilter = 0x0080,
			DevmonSelectiveMask = 0x00f0
		}

		/// <summary>
		/// Returns the number of devices found in a specific category
		/// </summary>
		/// <param name="FilterCategory">Device category GUID</param>
		/// <returns>Number of devices found</returns>
		public static int GetDeviceCountDS(Guid FilterCategory)
		{
			// Monikers are collected only so they can be counted and then released. No moniker
			// reference survives the method.
			List<System.Runtime.InteropServices.ComTypes.IMoniker> _devices = new List<System.Runtime.InteropServices.ComTypes.IMoniker>();

			// Get creator!
			ICreateDevEnum enumDev = (ICreateDevEnum)new CreateDevEnum();

			// List devices...
			System.Runtime.InteropServices.ComTypes.IEnumMoniker enumMon;
			// A return of 1 skips enumeration entirely, so _devices stays empty and the method
			// returns 0. Any other code, including 0, proceeds to walk the enumerator.
			if (enumDev.CreateClassEnumerator(FilterCategory, out enumMon, CDef.None) != 1)
			{
				try
				{
					try
					{
						System.Runtime.InteropServices.ComTypes.IMoniker[] _moniker = new System.Runtime.InteropServices.ComTypes.IMoniker[1];
						// Next returns 0 while it fetches one moniker into the reused single-slot
						// array. With three cameras it succeeds three times, the fourth call
						// returns nonzero, and the count ends at 3.
						while (enumMon.Next(1, _moniker, System.IntPtr.Zero) == 0)
						{
							// The array slot is overwritten on the next call, so each fetched
							// moniker must be copied into the list here to be counted and released
							// later.
							_devices.Add(_moniker[0]);
						}
					}
					finally
					{
						// The enumerator is released whether the loop finishes or throws, before
						// the outer catch runs.
						System.Runtime.InteropServices.Marshal.ReleaseComObject(enumMon);
					}
				}
				catch
				{
					// On any exception, the monikers gathered so far are released here and the
					// exception is swallowed. The method then reports zero devices instead of
					// failing.
					foreach (System.Runtime.InteropServices.ComTypes.IMoniker moniker in _devices)
					{
						if (moniker != null)
							System.Runtime.InteropServices.Marshal.ReleaseComObject(moniker);
					}
					// Clearing prevents the later release loop from releasing these monikers a
					// second time, and it forces the returned count to 0.
					_devices.Clear();
				}
			}
			// Only the number of monikers leaves this method; they and the creator are released
			// before returning.
			foreach (System.Runtime.InteropServices.ComTypes.IMoniker moniker in _devices)
			{
				if (moniker != null)
					System.Runtime.InteropServices.Marshal.ReleaseComObject(moniker);
			}
			// The device-enumerator creator is released last, after every moniker, on both the
			// success path and the failure path.
			System.Runtime.InteropServices.Marshal.ReleaseComObject(enumDev);
			// The list is read after its elements were released. Only its length is used, so the
			// count is unaffected.
			return _devices.Count;
		}
		#endregion

	}
}
