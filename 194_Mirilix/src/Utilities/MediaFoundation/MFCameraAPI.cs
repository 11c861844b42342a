/*
 * Declares managed entry points into a native capture and playback library, the callback delegate
 * types that library calls back through, and a COM-based count of video input devices.
 * Capture-side functions take callback pointers and a file path. Playback-side functions take a
 * window handle and handler pointers, and MFPlaybackSession drives them. Each DllImport binds to
 * its native export on first call, so a missing library shows up as an exception at that call, not
 * when the class loads. Device counting runs a fresh COM enumeration on each property read and
 * keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace Mirilix.Utilities.MediaFoundation
{
    public static partial class MFCameraAPI
    {
        /// <summary>
        /// HRESULT-style codes stored as signed ints; the unchecked casts let values with the top
        /// bit set fit into int. GetDeviceCountDS compares each enumerator step against OK (0).
        /// </summary>
        public enum BBMFError : int
        {
            OK = 0,
            DeviceInUse = unchecked((int)(0x80070005u)),
            
            NoDevicesFound = unchecked((int)(0x80000490u)),
            Failed = unchecked((int)(0x80004005u))// E_FAIL
        }
        
        #region static members

        /// <summary>
        /// Public and writable; decoded once by LookupStrings.DecodeString when the class's static
        /// fields are initialized.
        /// </summary>
        public static string MF_WARNING_KEY = LookupStrings.DecodeString("ᒶᓎᓍᓒᓊᒯᓘᓞᓗᓍᓊᓝᓒᓘᓗᒷᓘᓝᒲᓗᓜᓝᓊᓕᓕᓎᓍ");

        #endregion

        #region exported methods

        /// <summary>
        /// Each function pointer passed here must come from a delegate that the caller keeps
        /// referenced for as long as native code may call it, or the garbage collector can reclaim
        /// it.
        /// </summary>
        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "Startup")]
        public static extern long Startup(IntPtr pImageCallback, IntPtr pAudioCallback, IntPtr pLogCallback, int pCameraIndex, int pRotation, int pPreferredWidth);

        /// <summary>
        /// The path is marshalled as a null-terminated UTF-16 string that is valid only for the
        /// duration of the call.
        /// </summary>
        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "BeginCapture")]
        public static extern void BeginCapture([MarshalAs(UnmanagedType.LPWStr), In]string pFilepath);

        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "BeginAudioPreview")]
        public static extern void BeginAudioPreview();
        
        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "EndCapture")]
        public static extern void EndCapture();

        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "Shutdown")]
        public static extern void Shutdown();

        /// <summary>
        /// All four values come back through out parameters; the bool uses the default four-byte
        /// Win32 BOOL marshalling.
        /// </summary>
        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "GetCameraConfig")]
        public static extern void GetCameraConfig(out int width, out int height, out int stride, out bool pRequiresFlip);

        /// <summary>
        /// MFPlaybackSession calls this once per session object with its window handle, passes
        /// IntPtr.Zero as the log callback and ignores the result.
        /// </summary>
        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "InitializePlayback")]
        public static extern bool InitializePlayback(IntPtr pHWND, IntPtr pLogCallback);

        /// <summary>
        /// MFPlaybackSession stores the returned value as its video duration; its ScrubTo
        /// multiplies that value by a fraction and reads the product as TimeSpan ticks.
        /// </summary>
        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "OpenFileForPlayback")]
        public static extern ulong OpenFileForPlayback([MarshalAs(UnmanagedType.LPWStr), In]string pURL);

        /// <summary>
        /// MFPlaybackSession passes a pointer to its PreviewCallback, which copies the delivered
        /// frame into a managed Bitmap.
        /// </summary>
        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "GetPreviewFrame")]
        public static extern bool GetPreviewFrame(IntPtr pCallback);

        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "InitializeSession")]
        public static extern bool InitializeSession();

        /// <summary>
        /// Each Set...Handler function takes one function pointer. MFPlaybackSession registers all
        /// four in its constructor and calls ClearHandlers from both Close and Dispose.
        /// </summary>
        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "SetSessionStartedHandler")]
        public static extern void SetSessionStartedHandler(IntPtr pHandler);

        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "SetSessionEndedHandler")]
        public static extern void SetSessionEndedHandler(IntPtr pHandler);

        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "SetScrubCompleteHandler")]
        public static extern void SetScrubCompleteHandler(IntPtr pHandler);

        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "SetSessionInitializedHandler")]
        public static extern void SetSessionInitializedHandler(IntPtr pHandler);

        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "ClearHandlers")]
        public static extern void ClearHandlers();

        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "ClearBitmapOverlay")]
        public static extern bool ClearBitmapOverlay();

        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "SetBitmapOverlay")]
        public static extern bool SetBitmapOverlay(IntPtr pBmpData, int pWidth, int pHeight);

        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "RepaintVideo")]
        public static extern void RepaintVideo();

        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "ShutdownPlayback")]
        public static extern bool ShutdownPlayback();

        /// <summary>
        /// MFPlaybackSession clamps the fraction to 0..1 before calling this. It then waits for the
        /// scrub-complete handler, or its one-second timer, before calling FinalizeScrub.
        /// </summary>
        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "ScrubTo")]
        public static extern bool ScrubTo(float pFraction);

        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "FinalizeScrub")]
        public static extern bool FinalizeScrub();

        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "SetVolume")]
        public static extern bool SetVolume(float pLevel);

        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "GetVolume")]
        public static extern float GetVolume();

        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "SetMute")]
        public static extern bool SetMute(bool pMute);

        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "GetMute")]
        public static extern bool GetMute();

        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "SetMicVolume")]
        public static extern bool SetMicVolume(float pLevel);

        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "GetMicVolume")]
        public static extern float GetMicVolume();

        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "SetMicMute")]
        public static extern bool SetMicMute(bool pMute);

        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "GetMicMute")]
        public static extern bool GetMicMute();

        /// <summary>
        /// Zoom values are 64-bit integers; GetZoomRange reports the limits through its out
        /// parameters.
        /// </summary>
        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "SetZoom")]
        public static extern bool SetZoom(long pZoom);

        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "GetZoom")]
        public static extern long GetZoom();

        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "GetZoomRange")]
        public static extern bool GetZoomRange(out long pZoomMin, out long pZoomMax);

        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "StartPlayback")]
        public static extern bool StartPlayback();

        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "PausePlayback")]
        public static extern bool PausePlayback();

        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "ResumePlayback")]
        public static extern bool ResumePlayback();


        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "GetCameraDeviceCount")]
        private static extern int GetCameraDeviceCount();

        /// <summary>
        /// Takes the camera name as a UTF-16 string and reports an index through the out parameter,
        /// the same int type that Startup and GetCameraName take.
        /// </summary>
        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "FindCameraByName")]
        public static extern bool FindCameraByName([MarshalAs(UnmanagedType.LPWStr), In]string pCameraName, out int pCameraIndex);

        /// <summary>
        /// The marshaller copies the returned wide string into a managed string and then frees the
        /// native buffer with CoTaskMemFree, so the native side has to allocate it with
        /// CoTaskMemAlloc.
        /// </summary>
        [DllImport("Mirilix MediaFoundation Library.dll", EntryPoint = "GetCameraName")]
        [return: MarshalAs(UnmanagedType.LPWStr)]
        internal static extern string GetCameraName(int pCameraIndex);
        #endregion

        /// <summary>
        /// Both properties enumerate devices again on every read, so each access costs a full COM
        /// enumeration and reflects the devices present at that moment.
        /// </summary>
        public static bool CameraDeviceExists { get { return CameraDeviceCount > 0; } }
        public static int CameraDeviceCount { get { return GetDeviceCountDS(VideoInputDevice); } }
        
        /// <summary>
        /// Returns true only if all three files, named by decoded lookup strings, exist in the
        /// system folder; any exception along the way yields false.
        /// </summary>
        public static bool MediaFoundationIsInstalled()
        {
            try
            {
                string systemFolder = Environment.GetFolderPath(Environment.SpecialFolder.System) as string;
                return File.Exists(Path.Combine(systemFolder, LookupStrings.DecodeString("ᓖᓏᒗᓍᓕᓕ"))) && File.Exists(Path.Combine(systemFolder, LookupStrings.DecodeString("ᓖᓏᓙᓕᓊᓝᒗᓍᓕᓕ"))) && File.Exists(Path.Combine(systemFolder, LookupStrings.DecodeString("ᓖᓏᓛᓎᓊᓍᓠᓛᓒᓝᓎᒗᓍᓕᓕ")));
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// PreserveSig makes CreateClassEnumerator return its HRESULT as an int instead of
        /// throwing, so GetDeviceCountDS can test the value directly.
        /// </summary>
        [ComImport, Guid("29840822-5B84-11D0-BD3B-00A0C911CE86"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown), System.Security.SuppressUnmanagedCodeSecurity]
        internal interface ICameraClassEnumerator
        {
            [PreserveSig]
            int CreateClassEnumerator([MarshalAs(UnmanagedType.LPStruct), In]Guid pType, out System.Runtime.InteropServices.ComTypes.IEnumMoniker ppEnumMoniker, [In]CDef dwFlags);
        }
        /// <summary>
        /// Flag values for CreateClassEnumerator; DevmonSelectiveMask (0xF0) is the union of the
        /// four Devmon bits 0x10 through 0x80. GetDeviceCountDS passes only None.
        /// </summary>
        [Flags]
        public enum CDef
        {
            None,
            ClassDefault = 1,
            BypassClassManager = 2,
            ClassLegacy = 4,
            MeritAboveDoNotUse = 8,
            DevmonCMGRDevice = 0x10,
            DevmonDMO = 0x20,
            DevmonPNPDevice = 0x40,
            DevmonFilter = 0x80,
            DevmonSelectiveMask = 0xF0
        }

        /// <summary>
        /// Category GUID that CameraDeviceCount passes to GetDeviceCountDS. It is built field by
        /// field with unchecked casts because the first part exceeds the signed range of int.
        /// </summary>
        public static readonly Guid VideoInputDevice = new Guid(unchecked((int)(0x860BB310u)), unchecked((short)(0x5D01u)), unchecked((short)(0x11D0u)), unchecked((byte)(0xBDu)), unchecked((byte)(0x3Bu)), unchecked((byte)(0x0u)), unchecked((byte)(0xA0u)), unchecked((byte)(0xC9u)), unchecked((byte)(0x11u)), unchecked((byte)(0xCEu)), unchecked((byte)(0x86u)));
        
        /// <summary>
        /// Counts the monikers a COM class enumerator yields for FilterCategory. A result of 1 from
        /// CreateClassEnumerator skips enumeration and returns 0. Otherwise each Next call fetches
        /// one moniker until Next returns anything other than OK. If enumeration throws, the
        /// monikers gathered so far are released and the count drops to 0. On the normal path every
        /// moniker and the enumerator object are released before the count is returned.
        /// </summary>
        public static int GetDeviceCountDS(Guid FilterCategory)
        {
            List<System.Runtime.InteropServices.ComTypes.IMoniker> list = new List<System.Runtime.InteropServices.ComTypes.IMoniker>();

            System.Runtime.InteropServices.ComTypes.IEnumMoniker classEnum;
            
            ICameraClassEnumerator c = new SystemDeviceEnumerator() as ICameraClassEnumerator;
            int hr = c.CreateClassEnumerator(FilterCategory, out classEnum, CDef.None);
            if (hr != 1)
            {
                try
                {
                    try
                    {
                        // One array slot is reused for every Next call; each fetched moniker
                        // reference goes into the list before the slot is overwritten.
                        System.Runtime.InteropServices.ComTypes.IMoniker[] moniker = new System.Runtime.InteropServices.ComTypes.IMoniker[1];
                        // A null fetched-count pointer is allowed because only one element is
                        // requested per call.
                        IntPtr pFetched = IntPtr.Zero;

                        while (classEnum.Next(1, moniker, pFetched) == (int)BBMFError.OK)
                        {
                            list.Add(moniker[0]);
                        }
                    }
                    finally
                    {
                        // The enumerator is released even if Next throws; the outer catch then
                        // releases and discards whatever the list holds.
                        Marshal.ReleaseComObject(classEnum);
                    }
                }
                catch
                {
                    foreach (System.Runtime.InteropServices.ComTypes.IMoniker moniker in list)
                    {
                        if (moniker != null)
                        {
                            Marshal.ReleaseComObject(moniker);
                        }
                    }

                    list.Clear();
                }
            }
            // Only the count is used; the monikers added on success are released before returning.
            foreach (System.Runtime.InteropServices.ComTypes.IMoniker m in list)
            {
                if (m != null)
                {
                    Marshal.ReleaseComObject(m);
                }
            }
            Marshal.ReleaseComObject(c);
            return list.Count;
        }

        /// <summary>
        /// Cdecl delegates that native code invokes through pointers from
        /// Marshal.GetFunctionPointerForDelegate. MFPlaybackSession treats pBufferLen as the row
        /// stride in bytes and multiplies it by pHeight to get the frame size.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void ImageSampleCallback(IntPtr pBuffer, int pBufferLen, int pWidth, int pHeight, int pRotation);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void AudioSampleCallback(short pSample);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void SessionEventHandler();
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void SessionStartedHandler(ulong pPresentationTimeOffset);
        /// <summary>
        /// The message arrives as a null-terminated ANSI string and is converted to a managed
        /// string before the delegate runs.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void LogCallback([MarshalAs(UnmanagedType.LPStr), In]string pMessage);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void NotifyPresentationTimeHandler(ulong pStartPresentationTime, ulong pPresentationTimeOffset, ulong pStartPresentationTimeAtOutput);
    }
}
