/*
 * Answers questions about pen, tablet and handwriting-recognition support on the current machine,
 * mostly through static properties. Recognizer presence, pressure support and tablet presence are
 * computed once, lazily, when one of their properties is first read. Initialize runs the private
 * constructor, which fills the static flags. A failure there is logged and sets a flag that makes
 * SupportsTabletSDK report false from then on. Other properties query the registry, system metrics
 * or the runtime version each time, except IsTabletPC, which caches its answer after one
 * successful query.
 */
using System;
using System.Globalization;
using System.Threading;
using Microsoft.Ink;
using Microsoft.Win32;
using DradeZa.Util;
using Mirilix.Utilities;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.Interop;

namespace Mirilix.Windows.PDF.Util
{
    /// <summary>
    /// All of these are static because that results in less versioning problems.
    /// </summary>
    public class TabletUtil
    {
        // Use a static constructor to minimize the time of 
        // initialization check on every call to a property.
        #region Fields

        /// <summary>
        /// A static utils class for checking for handwriting recognition and
        /// pressure support.
        /// </summary>
        public static bool s_oRECOGNIZER_EXISTS;
        /// <summary>
        /// Reading these public fields directly bypasses Initialize, so before any property has
        /// been read they still hold their default false.
        /// </summary>
        public static bool s_oSUPPORTS_PRESSURE;
        public static bool s_oHAS_TABLET;

        /// <summary>
        /// Assigned once in Initialize; the constructor's only results are the static flags it
        /// sets.
        /// </summary>
        private static TabletUtil s_oInstance;
        /// <summary>
        /// Once true, SupportsTabletSDK returns false on every later call, which also stops
        /// recognizer lookups.
        /// </summary>
        private static bool s_bInitializeFailed;

        private static bool s_bStaticsAreInitialized;
        private static bool s_bIsTabletPC;
        /// <summary>
        /// Set only after a successful system-metrics query, so a failed query is retried on the
        /// next read of IsTabletPC.
        /// </summary>
        private static bool s_bIsTabletPCCached = false;
        #endregion

        #region Properties

        public static bool RECOGNIZER_EXISTS
        {
            get
            {
                // The first read triggers detection; later reads return the cached flag.
                Initialize();
                return s_oRECOGNIZER_EXISTS;
            }
        }

        public static bool SUPPORTS_PRESSURE
        {
            get
            {
                Initialize();
                return s_oSUPPORTS_PRESSURE;
            }
        }

        public static bool HAS_TABLET
        {
            get
            {
                Initialize();
                return s_oHAS_TABLET;
            }
        }

        public static bool USE_INTEGRATED_TIP
        {
            // Because of short-circuit evaluation, HAS_TABLET, and so tablet detection, runs only
            // when the preference is on.
            get { return WinPreferencesBase.Keg.UseIntegratedTIP && HAS_TABLET; }
        }

        #endregion
        #region Public/Private Methods

        /// <summary>
        /// Initializes the statics.
        /// </summary>
        static TabletUtil()
        {
            // Forces the lazy path so detection happens on the first property read, not at type
            // load.
            s_bStaticsAreInitialized = false;
        }

        /// <summary>
        /// Does the initialize of the Tablet State.
        /// </summary>
        private static void Initialize()
        {
            // Only init once
            if (s_bStaticsAreInitialized) { return; }

            // Cleared before construction so SupportsTabletSDK, called from the constructor,
            // really checks the registry instead of short-circuiting.
            s_bInitializeFailed = false;
            try
            {
                s_oInstance = new TabletUtil();
            }
            catch (Exception ex)
            {
                // A failure during detection clears the recognizer and pressure flags; HAS_TABLET
                // keeps whatever value had been set before the failure.
                PDFUtil.Report.Err(ex);

                s_oRECOGNIZER_EXISTS = false;
                s_oSUPPORTS_PRESSURE = false;
                s_bInitializeFailed = true;
            }
            finally
            {
                // Set in finally so detection is attempted only once, even when it throws.
                s_bStaticsAreInitialized = true;
            }
        }

        /// <summary>
        /// Initialize the annoying handwriting recgonition junk.
        /// </summary>
        private TabletUtil()
        {
            // Check if recognizer exists.  This should also be checked prior to 
            // allowing any handwriting recongition services (i.e. like converting ink to 
            // text).
            s_oRECOGNIZER_EXISTS = CheckForRecognizer();

            // The tablet enumeration is attempted only when the SDK registration check passes.
            if (SupportsTabletSDK)
            {
                try
                {
                    Tablets oTablets = new Tablets();
                    foreach (Tablet oTablet in oTablets)
                    {
                        // A device counts as a tablet unless it reports both the "SCREEN"
                        // plug-and-play id and CursorMustTouch as its hardware capabilities.
                        if (oTablet.PlugAndPlayId != "SCREEN" ||
                            oTablet.HardwareCapabilities != TabletHardwareCapabilities.CursorMustTouch)
                        {
                            // There are tablets that s_oHAS_TABLET should know about
                            s_oHAS_TABLET = true;

                            // The loop stops at the first pressure-capable tablet; tablets without
                            // pressure support still set HAS_TABLET and the loop continues.
                            if (
                                oTablet.IsPacketPropertySupported(PacketProperty.
                                                                      NormalPressure))
                            {
                                // There is a tablet that s_oSUPPORTS_PRESSURE should know about
                                s_oSUPPORTS_PRESSURE = true;

                                // quit once we know this and are done
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Enumeration errors are logged, and flags set before the error are kept.
                    PDFUtil.Report.Err(ex);
                }
            }
            else
            {
                // Because no tablets will register
                s_oSUPPORTS_PRESSURE = false;
            }

        }

        public static bool SupportsTabletSDK
        {
            get
            {
                try
                {
                    // After a failed initialization, this returns false without touching the
                    // registry.
                    if (s_bInitializeFailed)
                    {
                        return false;
                    }

                    // The presence of this COM class registration under HKEY_CLASSES_ROOT is
                    // treated as the sign that the tablet SDK is installed; the key is opened
                    // read-only.
                    RegistryKey oKey = Registry.ClassesRoot.OpenSubKey(
                        "CLSID\\{9FD4E808-F6E6-4E65-98D3-AA39054C1255}", false);

                    if (oKey == null)
                    {
                        return false;
                    }
                    oKey.Close();
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                    return false;
                }

                bool bIsAtLeastVista = FormsUtil.IsVistaOrNewer;

                // When Win32Util.IsX64 is true, support also requires Vista or newer; otherwise
                // the registry check alone decides.
                return (Win32Util.IsX64 ? bIsAtLeastVista : true);
            }
        }

        private static bool CheckForRecognizer()
        {
            CultureInfo catLocaleInfo = Thread.CurrentThread.CurrentCulture;
            // Uses the culture at the time of the first initialization, so RECOGNIZER_EXISTS can
            // disagree with the Recognizer property if the thread culture changes later.
            return null != CheckForRecognizer(catLocaleInfo.LCID);
        }

        /// <summary>
        /// Always call FindRecognizer to/ make sure a recognizer exists before calling
        /// anything property handwriting recog. sdk code.
        /// </summary>
        public static Recognizer Recognizer
        {
            get
            {
                CultureInfo catLocaleInfo = Thread.CurrentThread.CurrentCulture;
                // Re-enumerates recognizers for the current thread culture on every read and
                // returns null when none matches.
                return CheckForRecognizer(catLocaleInfo.LCID);
            }
        }

        /// <summary>
        /// THIS METHOD IS CURRENTLY CALLED EVERY TIME YOU CALL RECOGNIZER (A BIT STUPID)
        /// </summary>
        private static Recognizer CheckForRecognizer(int inputLanguage)
        {
            Recognizers oRecognizers;

            if (SupportsTabletSDK)
            {
                try
                {
                    oRecognizers = new Recognizers();
                    // Returns the first recognizer, in enumeration order, whose language list
                    // contains the LCID.
                    if (oRecognizers.Count > 0)
                    {
                        // Try to get the recognizer based on the language code
                        foreach (Recognizer reco in oRecognizers)
                        {
                            var languages = reco.Languages;
                            if (languages != null)
                            {
                                foreach (var lan in languages)
                                {
                                    // Only an exact LCID match counts, so a recognizer that lists
                                    // only another regional variant of the same language is not
                                    // chosen.
                                    if (lan == inputLanguage)
                                    {
                                        return reco;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Errors are logged and the method falls through to return null, just as when
                    // no recognizer matches.
                    PDFUtil.Report.Err(ex);
                }
            }
            
            return null;
            
        }

        public static bool IsTabletPC
        {
            get
            {
                try
                {
                    if (!s_bIsTabletPCCached)
                    {
                        // A nonzero SM_TABLETPC metric means a Tablet PC.
                        s_bIsTabletPC = User32.GetSystemMetrics(User32.SystemMetrics.SM_TABLETPC) != 0;
                        s_bIsTabletPCCached = true;
                    }
                }
                catch (Exception ex)
                {
                    // Reports false for this call without caching, since the cached flag was not
                    // set.
                    PDFUtil.Report.Err(ex);
                    s_bIsTabletPC = false;
                }

                return s_bIsTabletPC;
            }
        }


        public static bool SupportsInkCopy
        {
            get
            {
                Version version = Environment.Version;
                // Only this exact runtime version (2.0.50727.42) is rejected; every other version,
                // older or newer, returns true.
                if (version.Major == 2 && version.Minor == 0 &&
                    version.Build == 50727 && version.Revision == 42)
                {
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
                bool bSupportsPointerApi = false;
                // Systems reporting a version below 6.2 skip the digitizer query and return false.
                if (Environment.OSVersion.Version >= new Version(6, 2))
                {
                    //query the digitizer capabilities
                    var capabilities = (Mirilix.Utilities.Interop.User32.Digitizer)Mirilix.Utilities.Interop.User32.GetSystemMetrics(Mirilix.Utilities.Interop.User32.SystemMetrics.SM_DIGITIZER);

                    //the device must be ready and both pen and touch capable
                    if (capabilities.HasFlag(User32.Digitizer.NID_READY))
                    {
                        // The digitizer must report ready, pen and integrated touch together; pen
                        // alone or touch alone is not enough.
                        if (capabilities.HasFlag(Mirilix.Utilities.Interop.User32.Digitizer.NID_PEN) && capabilities.HasFlag(Mirilix.Utilities.Interop.User32.Digitizer.NID_INTEGRATED_TOUCH))
                        {
                            return true;
                        }

                        bSupportsPointerApi = false;
                    }
                }
                return bSupportsPointerApi;
            }
        }

        public static bool SupportsStylus
        {
            get
            {
                // Unlike SupportsPointerApi, this checks only the pen flag, with no readiness or
                // OS version test, and it queries the metric on every read.
                Mirilix.Utilities.Interop.User32.Digitizer capabilities = (Mirilix.Utilities.Interop.User32.Digitizer)Mirilix.Utilities.Interop.User32.GetSystemMetrics(Mirilix.Utilities.Interop.User32.SystemMetrics.SM_DIGITIZER);
                if (capabilities.HasFlag(Mirilix.Utilities.Interop.User32.Digitizer.NID_PEN))
                {
                    return true;
                }
                return false;
            }
        }
        #endregion
    }
}
