using System;
using System.Threading;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Core.Utilities.UI.Support;
using Microsoft.Ink;
using Microsoft.Win32;

namespace DradeZa.Util
{
    public class TabletUtil
    {
        public static bool s_oRECOGNIZER_EXISTS;
        public static bool s_oSUPPORTS_PRESSURE;
        public static bool s_oHAS_TABLET;

        /// <summary>
        /// Each property runs detection once, on first read.
        /// </summary>
        public static bool RECOGNIZER_EXISTS { get { Load(); return s_oRECOGNIZER_EXISTS; } }
        public static bool SUPPORTS_PRESSURE { get { Load(); return s_oSUPPORTS_PRESSURE; } }
        public static bool HAS_TABLET { get { Load(); return s_oHAS_TABLET; } }

        public static bool USE_INTEGRATED_TIP
        {
            // Needs both the user preference and a detected tablet.
            get { return WinPreferencesBase.Keg.UseIntegratedTIP && HAS_TABLET; }
        }


        private static TabletUtil SINGLETON;

        /// <summary>
        /// This is a static class assigner, it tests for the ability to us the tablet.
        /// and sets the recognizer to be used throughout.
        /// </summary>

        static TabletUtil()
        {
            s_bLoaded = false;
        }

        static bool s_bExceptionOnLoad;

        static bool s_bLoaded;

        static void Load()
        {
            // s_bLoaded is set in finally, so detection runs once even if it throws. After an
            // exception, the flags stay false and SupportsTabletSDK reports false.
            if (s_bLoaded) return;
            s_bExceptionOnLoad = false;
            try
            {
                SINGLETON = new TabletUtil();
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                s_oRECOGNIZER_EXISTS = false;
                s_oSUPPORTS_PRESSURE = false;
                s_bExceptionOnLoad = true;
            }
            finally
            {
                s_bLoaded = true;
            }
        }

        private TabletUtil()
        {
            // Runs before the SDK check on tablets. FindRecognizer applies the same SDK check
            // itself.
            s_oRECOGNIZER_EXISTS = DoesRecognizerExist();

            //
            // If they don't have the SDK, they don't support pressure or tablets.
            //
            if (SupportsTabletSDK)
            {
                try
                {
                    Tablets tablets = new Tablets();

                    foreach (Tablet tablet in tablets)
                    {
                        //try to prevent using the monitor as a tablet
                        if (tablet.PlugAndPlayId == "SCREEN" && tablet.HardwareCapabilities == TabletHardwareCapabilities.StylusMustTouch)
                            continue;

                        // Any other tablet sets HAS_TABLET. The loop stops at the first tablet
                        // that reports pressure, so the flags can only change from false to true
                        // here.
                        s_oHAS_TABLET = true;

                        if (tablet.IsPacketPropertySupported(PacketProperty.NormalPressure))
                        {
                            s_oSUPPORTS_PRESSURE = true;
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
            }
            else
            {
                s_oSUPPORTS_PRESSURE = false;
            }
        }


        /// <summary>
        /// This removes dependency on the Microsoft.Ink library on machines without the Stylus SDK
        /// 
        /// It is not possible to get a tablet with this, you have to create it and test for existance.
        /// </summary>
        public static bool SupportsTabletSDK
        {
            get
            {
                try
                {
                    // After a failed Load, the Ink classes are never touched again.
                    if (s_bExceptionOnLoad) return false;
                    RegistryKey ver = Registry.ClassesRoot.OpenSubKey("CLSID\\{9FD4E808-F6E6-4E65-98D3-AA39054C1255}", false);
                    if (ver == null)
                    {
                        return false;
                    }
                    //
                    // 9FD4E808-F6E6-4E65-98D3-AA39054C1255 is the key for the Service pack
                    // It does not exits on Windows 8 without the SDK installed
                    //
                    ver.Close();
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                    return false;
                }
                // With the key present, 32-bit processes are always allowed, while 64-bit
                // processes also need Vista or newer.
                var Vista = FormsUtil.IsVistaOrNewer;

                bool isX86 = !Win32Util.IsX64;
                return isX86 || Vista;
            }
        }


        /// <summary>
        /// Finds out if the SDK is installed and gets the lcid of the recognizer installed to tell if we will use the handwriting or not.
        /// </summary>
        /// <returns>If it finds a recognizer that has been tested that the user can write with or not</returns>
        private static bool DoesRecognizerExist()
        {
            // Uses the current thread culture, so a thread with a different culture can give a
            // different answer from the cached flag.
            return FindRecognizer(Thread.CurrentThread.CurrentCulture.LCID) != null;
        }

        /// <summary>
        /// Gets the recognizer for the lcid
        /// </summary>
        /// <returns>The recognizer for the current lcid</returns>
        public static Recognizer Recognizer
        {
            get { return FindRecognizer(Thread.CurrentThread.CurrentCulture.LCID); }
        }

        /// <summary>
        /// Finds the recognizer for the given lcid
        /// </summary>
        /// <param name="pLanguageID">Language id</param>
        /// <returns>Recognizer or null if none exists</returns>
        private static Recognizer FindRecognizer(int pLanguageID)
        {
            if (SupportsTabletSDK)
            {
                try
                {
                    Recognizers recognizers = new Recognizers();
                    // Returns the first recognizer that lists the language ID. Errors are logged
                    // and treated as "not found".
                    if (recognizers.Count <= 0) return null;
                    //It finds the recognizer that contains a language that we are looking for then we know we have a tablet and it is enabled and we can use it.
                    foreach (Recognizer recognizer in recognizers)
                    {
                        short[] lanIDs = recognizer.Languages;
                        if (lanIDs != null)
                        {
                            foreach (short id in lanIDs)
                            {
                                if (id == pLanguageID)
                                {
                                    return recognizer;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
            }

            return null;
        }

        /// <summary>
        /// Tries to find out if we are on a tablet pc, really only works on vista and widows 7 machines that have native SDKs installed. If we are
        /// on a building block presentation machine hooked to a tablet, this will not work.
        /// </summary>
        private static bool _IsTabletPC;

        /// <summary>
        /// Returns whether or not this is a TabletPC.
        /// </summary>
        public static bool IsTabletPC
        {
            get
            {
                try
                {
                    // Only a completed test is cached. After an exception, the result is false and
                    // the test runs again on the next read.
                    if (!_TestedForTabletPC)
                    {
                        if (Environment.OSVersion.Version >= new Version(6, 2)) // 6.2 == Windows 8 and 2012
                        {
                            // http://stackoverflow.com/questions/6828749/check-for-touch-enabled-device
                            var digitizerState = (User32.Digitizer)User32.GetSystemMetrics(User32.SystemMetrics.SM_DIGITIZER); // if stacktrace reports this failing, it's odd - this is a fixed function that exists in every version of Windows
                            // All three flags must be set: ready, stack digitizer and multi-input.
                            // A pen without multi-touch does not count as a tablet PC here.
                            if (digitizerState.HasFlag(User32.Digitizer.NID_READY) && digitizerState.HasFlag(User32.Digitizer.NID_INTEGRATED_PEN) && digitizerState.HasFlag(User32.Digitizer.NID_MULTI_INPUT))
                            {
                                _IsTabletPC = true;
                            }
                        }
                        else
                        {
                            // this mechanism is deprecated in Vista and newer - it's here for backwards compatibility only
                            _IsTabletPC = User32.GetSystemMetrics(User32.SystemMetrics.SM_TABLETPC) != 0;
                        }

                        _TestedForTabletPC = true;
                    }
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                    _IsTabletPC = false;
                }

                return _IsTabletPC;
            }
        }

        private static bool _TestedForTabletPC;

        /// <summary>
        /// GetPropertyMetrics (used in CopySign.GetStrokeBounds) is not 
        /// working on 2.0.50727.42.  @2.0.50727.4200 (.NET Framework 2.0 
        /// Service Pack 1) the issue was corrected.
        /// </summary>
        public static bool SupportsInkCopy
        {
            get
            {
                Version ver = Environment.Version;

                // Only that exact runtime build is refused. Every other version is allowed.
                if (ver.Major == 2 && ver.Minor == 0 && ver.Build == 50727 && ver.Revision == 42)
                {
                    // On 2.0.42 getting GetPropertyMetrics is unusable
                    PDFUtil.Report.Err(".NET 2.0 sp1 is required to copy ink");
                    return false;
                }

                return true;
            }
        }

        public static bool SupportsPointerApi
        {
            get
            {
                // Pointer API Apis from Windows 8+
                if (Environment.OSVersion.Version >= new Version(6, 2))
                {
                    var digitizerState = (User32.Digitizer)User32.GetSystemMetrics(User32.SystemMetrics.SM_DIGITIZER);
                    if (!digitizerState.HasFlag(User32.Digitizer.NID_READY))
                    {
                        return false;
                    }

                    // http://stackoverflow.com/questions/6828749/check-for-touch-enabled-device
                    if (digitizerState.HasFlag(User32.Digitizer.NID_INTEGRATED_PEN) && digitizerState.HasFlag(User32.Digitizer.NID_MULTI_INPUT))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public static bool SupportsStylus
        {
            get
            {
                // Unlike SupportsPointerApi, this needs no OS version or ready flag. The stack
                // digitizer flag alone is enough.
                var digitizerState = (User32.Digitizer)User32.GetSystemMetrics(User32.SystemMetrics.SM_DIGITIZER);
                if (digitizerState.HasFlag(User32.Digitizer.NID_INTEGRATED_PEN))
                {
                    return true;
                }

                return false;
            }
        }
    }
}
