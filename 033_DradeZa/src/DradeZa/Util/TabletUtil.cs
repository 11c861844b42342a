/*
 * Finds out once, on first need, whether this machine has a pen tablet, pen pressure and a
 * handwriting recognizer for the current culture. The first read of RECOGNIZER_EXISTS,
 * SUPPORTS_PRESSURE or HAS_TABLET runs ensureInitialized, which builds the private instance; its
 * constructor probes through Microsoft.Ink and stores the answers in the static flags.
 * SupportsTabletSDK gates every Ink call on a registry check and the platform. The other
 * properties query the system or the runtime again on every read. Any exception is passed to
 * PDFUtil.Report.Err and turned into a false answer.
 */
namespace DradeZa.Util
{
	#region Using directives

	using System;
	using System.Globalization;

	using Microsoft.Win32;
	using Microsoft.Ink;
    using System.Threading;
    using Mirilix.Utilities.GUI.Support;

	#endregion

	/// <summary>
	/// Contains utility static methods dealing with pen-aware tablets.
	/// </summary>
	public class TabletUtil
	{
        /// <summary>
        /// These are public and writable and stay false until probing sets them. Reading a field
        /// directly skips probing; only the properties below trigger it.
        /// </summary>
        public static bool s_oRECOGNIZER_EXISTS;
        public static bool s_oSUPPORTS_PRESSURE;
        public static bool s_oHAS_TABLET;

        /// <summary>
        /// Does the system support handwriting recognition?
        /// </summary>
        static public bool RECOGNIZER_EXISTS
        {
            get { ensureInitialized(); return s_oRECOGNIZER_EXISTS; }
        }

        /// <summary>
        /// Does the system support pen pressure?
        /// </summary>
        static public bool SUPPORTS_PRESSURE
        {
            get { ensureInitialized(); return s_oSUPPORTS_PRESSURE; }
        }

        /// <summary>
        /// Does the system have a tablet (pen digitizer)?
        /// </summary>
        static public bool HAS_TABLET
        {
            get { ensureInitialized(); return s_oHAS_TABLET; }
        }

        /// <summary>
        /// Can we use integrated support for the tablet? This is a
        /// combination of HAS_TABLET and PreferenceKeg.UseIntegratedTIP.
        /// </summary>
        static public bool USE_INTEGRATED_TIP
        {
            get
            { 
                // When the preference is false, the && stops before HAS_TABLET, so no tablet
                // probing happens.
                return PreferenceKeg.UseIntegratedTIP && HAS_TABLET; 
            }
        }

		static TabletUtil()
		{

		}

        /// <summary>
        /// Holds only the instance whose constructor did the probing; nothing reads it afterwards.
        /// </summary>
        static volatile TabletUtil s_oInstance;
        /// <summary>
        /// Set to true in the finally block after the first attempt, whether it worked or threw, so
        /// every later call to ensureInitialized returns at once.
        /// </summary>
        static volatile bool s_oInitializing = false;
        static bool s_oExceptionOnInitialize;

        static void ensureInitialized()
        {
            if (s_oInitializing)
            {
                return;
            }
            // Cleared before probing because the constructor calls SupportsTabletSDK, which
            // returns false while this flag is set.
            s_oExceptionOnInitialize = false; 
            try
            {
                s_oInstance = new TabletUtil();
            }
            catch (Exception ex)
            {
                // After a failed probe, recognizer and pressure read false. HAS_TABLET keeps
                // whatever the constructor had set before the throw.
                PDFUtil.Report.Err(ex);
                s_oRECOGNIZER_EXISTS = false;
                s_oSUPPORTS_PRESSURE = false;
                s_oExceptionOnInitialize = true;
            }
            finally
            {
                s_oInitializing = true;
            }
        }

		private TabletUtil()
		{


			// Runs first. recognizerExists also consults SupportsTabletSDK, so a missing SDK gives
			// false here without touching Ink.
			s_oRECOGNIZER_EXISTS = recognizerExists();

            if (SupportsTabletSDK)
            {
                try
                {
                    Tablets oTablets = new Tablets();
                    // A tablet is ignored only when its id is "SCREEN" and its capabilities are
                    // exactly CursorMustTouch; any other combination counts as real.
                    foreach (Tablet oTablet in oTablets)
                    {
                        // Don't mistake the system monitor for a real tablet.
                        if (oTablet.PlugAndPlayId != "SCREEN"
                            || oTablet.HardwareCapabilities != TabletHardwareCapabilities.CursorMustTouch)
                        {
                            s_oHAS_TABLET = true;
                            if (oTablet.IsPacketPropertySupported(PacketProperty.NormalPressure))
                            {
                                s_oSUPPORTS_PRESSURE = true;
                                // The loop stops at the first real tablet that reports pressure.
                                // Earlier real tablets without pressure have already set
                                // HAS_TABLET.
                                break;
                            }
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

        public static bool SupportsTabletSDK
        {
            get
            {
                RegistryKey key;            
                try
                {
                    if (s_oExceptionOnInitialize) return false;
                    // The key is opened read-only only to test that it exists, then closed at
                    // once. A missing key or any registry error means no SDK.
                    key= Registry.ClassesRoot.OpenSubKey(@"CLSID\{9FD4E808-F6E6-4E65-98D3-AA39054C1255}", false);
                    if (key == null) return false;
                    key.Close();
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                    return false;
                }
                bool isVista = FormsUtil.IsVistaOrNewer;
                // When IsX64 is true, the SDK counts as usable only on Vista or newer; on other
                // platforms the key alone decides.
                if (Utilities.Win32Util.IsX64)
                    return isVista;
                return true;
            }
        }

        private static bool recognizerExists()
        {
            CultureInfo oCI = System.Threading.Thread.CurrentThread.CurrentCulture;

            return GetRecognizerForCulture(oCI.LCID) != null;
        }

        public static Recognizer Recognizer
        {
            get
            {
                // Looked up again on every read, with no caching, so a culture change on this
                // thread is picked up.
                CultureInfo oCI = System.Threading.Thread.CurrentThread.CurrentCulture;
                return GetRecognizerForCulture(oCI.LCID);
            }
        }

        /// <summary>
        /// Returns the first installed recognizer whose Languages list holds the given LCID.
        /// Returns null when the SDK check fails, nothing matches, or enumeration throws.
        /// </summary>
        private static Recognizer GetRecognizerForCulture(Int32 lnLocale)
        {
            if (SupportsTabletSDK)
            {
                try
                {
                    Recognizers oRecs = new Recognizers();

                    if (oRecs.Count > 0)
                    {
                        foreach (Recognizer oRec in oRecs)
                        {

                            Int16[] lan = oRec.Languages;
                            if (lan != null)
                            {
                                foreach (Int16 ln in lan)
                                {
                                    if (ln == lnLocale)
                                    {
                                        return oRec;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                { PDFUtil.Report.Err(ex); }
            }
            return null;
        }


        public static bool IsTabletPC
        {
            get
            {
                try
                {
                    // GetSystemMetrics returns nonzero for SM_TABLETPC when Windows runs as a
                    // Tablet PC.
                    const int SM_TABLETPC = 86;
                    return 0 != Utilities.Interop.User32.GetSystemMetrics(SM_TABLETPC);
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                    return false;
                }
            }
        }

        public static bool SupportsInkCopy //Is the ink copy stuff broken by using the wrong version of the runtime
        {
            get
            {
                Version v = System.Environment.Version;
                // Only the exact runtime version 2.0.50727.42 is refused and reported; every other
                // version returns true.
                if ((v.Major == 2) && (v.Minor == 0) && (v.Build == 50727) && (v.Revision == 42))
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
                // On OS 6.2 or later, the digitizer must be READY and report both an integrated
                // pen and integrated touch. Older systems, or a missing flag, give false.
                if (Environment.OSVersion.Version >= new Version(6, 2))
                {
                    Utilities.Interop.User32.Digitizer state = (Utilities.Interop.User32.Digitizer)Utilities.Interop.User32.GetSystemMetrics(Mirilix.Utilities.Interop.User32.SystemMetrics.DIGITIZER);
                    if (!state.HasFlag(Utilities.Interop.User32.Digitizer.READY))
                        return false;

                    if (state.HasFlag(Utilities.Interop.User32.Digitizer.INTEGRATED_PEN)
                    && state.HasFlag(Utilities.Interop.User32.Digitizer.INTEGRATED_TOUCH))
                        return true;
                }
                return false;
            }
        }

	}
}
