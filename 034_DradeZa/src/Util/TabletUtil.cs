using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Interop;
using static Mirilix.Core.Utilities.Interop.User32;
using Mirilix.Core.Utilities.UI.Support;
using Microsoft.Ink;
using Microsoft.Win32;
using PDFUtil = DradeZa.Util;
using System;
using System.Threading;
using System.Windows.Forms;

namespace DradeZa.Util
{
	/// <summary>
	/// Probes pen, touch and handwriting-recognition support. Results are computed once, on first
	/// use of any of the three cached properties, and kept in static fields.
	/// </summary>
	public class TabletUtil
	{
		//HKEY_CLASSES_ROOT\CLSID\{9FD4E808-F6E6-4E65-98D3-AA39054C1255}
		
		public static bool	s_oRECOGNIZER_EXISTS;
		public static bool 	s_oSUPPORTS_PRESSURE;
		public static bool   s_oHAS_TABLET;

		private const int SM_TABLETPC = 86;
		
		public static bool RECOGNIZER_EXISTS
		{
			get
			{
				Load();
				return s_oRECOGNIZER_EXISTS;
			}
		}
		
		public static bool SUPPORTS_PRESSURE
		{
			get
			{
				Load();
				return s_oSUPPORTS_PRESSURE;
			}
		}
		
		public static bool HAS_TABLET
		{
			get
			{
				Load();
				return s_oHAS_TABLET;
			}
		}
		
		public static bool USE_INTEGRATED_TIP
		{
			get { return WinPreferencesBase.Keg.UseIntegratedTIP && HAS_TABLET; }
		}
		
		#region members -- singleton

		private static TabletUtil	SINGLETON;
		private static bool         s_bExceptionOnLoad;

		private static bool         s_bLoaded = false;
		
		/// <summary>
		/// Runs once. s_bLoaded is set in finally, so a failed probe is never retried, and the
		/// flags keep the values set in the catch block.
		/// </summary>
		private static void Load()
		{
			if (s_bLoaded)
				return;

			s_bExceptionOnLoad = false;
			try
			{ // On machines without the tablet SDK installed, I have seen this throw a System.IO.FileNotFoundException
				SINGLETON = new TabletUtil();
			}
			catch (Exception ex)
			{ // Seen in iNotes log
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
		
		#endregion
		
		private TabletUtil ()
		{
			s_oRECOGNIZER_EXISTS = DoesRecognizerExist();
			
			// Without the tablet SDK, tablets are not enumerated, so HAS_TABLET and
			// SUPPORTS_PRESSURE stay false.
			if (!SupportsTabletSDK)
			{
				s_oSUPPORTS_PRESSURE = false;
				return ;
			}
			
			
			try
			{
				foreach (Tablet t in new Tablets())
				{
					// A device counts as a tablet unless it is the "SCREEN" device whose cursor
					// must touch to report.
					if ((t.PlugAndPlayId != "SCREEN")
						 || (t.HardwareCapabilities != TabletHardwareCapabilities.CursorMustTouch))
					{
						s_oHAS_TABLET = true;
						// The loop continues until a device with pressure support is found.
						// HAS_TABLET may be set by an earlier device.
						if (t.IsPacketPropertySupported(PacketProperty.NormalPressure))
						{
							s_oSUPPORTS_PRESSURE = true;
							break ; // Got all the info we need.
						}
					}
				}
			}
			catch (Exception ex)
			{
				PDFUtil.Report.Err(ex);
			}
		}
		
		/// <summary>
		/// False after a failed load, when the registry class is absent, or when the lookup throws.
		/// On x64 the SDK also requires Vista or newer.
		/// </summary>
		public static bool SupportsTabletSDK
		{get{
			try
			{ // On machines without the tablet SDK installed, I have seen this throw a System.IO.FileNotFoundException
				// At least some 64-bit machines don't have this CLSID
				if (s_bExceptionOnLoad)
				{
					return false;
				}
				RegistryKey rk = Registry.ClassesRoot.OpenSubKey("CLSID\\{9FD4E808-F6E6-4E65-98D3-AA39054C1255}", false);
				if (rk == null)
				{
					return false;
				}
				rk.Close();
			}
			catch(Exception ex)
			{
				PDFUtil.Report.Err(ex);
				return false;
			}
			
			bool isVistaOrNewer = FormsUtil.IsVistaOrNewer;
			
			return Win32Util.IsX64 ? isVistaOrNewer : true;
		}}
		
		private static bool DoesRecognizerExist()
		{
			 // Recognition is available only if some recognizer lists the LCID of the current
			 // thread's culture.
			 return FindRecognizer(Thread.CurrentThread.CurrentCulture.LCID) != null;
		}



		/// <summary>
		/// Looked up again on every read, so it follows the current thread's culture at the time of
		/// the call.
		/// </summary>
		public static  Recognizer Recognizer
		{
			get { return FindRecognizer(Thread.CurrentThread.CurrentCulture.LCID); }
		}

		private static Recognizer FindRecognizer(int pLanguageID)
		{
			if (SupportsTabletSDK)
			{
				try
				{
					Recognizers rs = new Recognizers();
					if (rs.Count > 0)
					{
						foreach (Recognizer r in rs)
						{
							short [] langs = r.Languages;
							
							if (langs != null)
							{
								foreach (short lang in langs)
								{
									if (lang == pLanguageID)
									{
										return r;
									}
								}
							}
						}
					}
				}
				catch (System.Exception ex)
				{
					PDFUtil.Report.Err(ex);
				}
			}
			return null;
		}
		
		
		private static bool _IsTabletPC;
		private static bool _TestedForTabletPC;
		
		/// <summary>
		/// Returns true if the current machine is a tablet.
		/// </summary>
		public static bool IsTabletPC
		{
			get
			{
				try
				{
					// The result is cached only after a successful test. If an exception is
					// thrown, the test runs again on the next read.
					if (_TestedForTabletPC == false)
					{
						// From version 6.2, a tablet needs a ready digitizer with integrated touch
						// and an embedded pen. Older systems use SM_TABLETPC instead.
						if (Environment.OSVersion.Version >= new Version(6, 2))
						{
							Digitizer d = (Digitizer) User32.GetSystemMetrics(SystemMetrics.SM_DIGITIZER);

							if (d.HasFlag(Digitizer.NID_READY) &&
								d.HasFlag(Digitizer.NID_INTEGRATED_TOUCH) &&
								d.HasFlag(Digitizer.NID_EMBEDDED_PEN))
							{
								_IsTabletPC = true;
							}
						}
						else
						{
							_IsTabletPC = (User32.GetSystemMetrics(SM_TABLETPC) != 0);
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
		
		public static bool SupportsInkCopy
		{get{
			Version v = System.Environment.Version;
			
			// Only this exact runtime version is refused; every other version is allowed.
			if (v.Major == 2 &&
			    v.Minor == 0 &&
			    v.Build == 50727 &&
			    v.Revision == 42)
			{ // .NET 2.0 sp1 -- clipboard bug:
				PDFUtil.Report.Err(".NET 2.0 sp1 is required to copy ink");
				return false;
			}
			return true;	
		}
		}
		
		public static bool SupportsPointerApi
		{get{
			// Before version 6.2 this always returns false. From 6.2 it needs a ready digitizer
			// with both integrated touch and an embedded pen.
			if (System.Environment.OSVersion.Version >= new System.Version(6, 2))
			{ // The message format and construction was different on Vista (Developer's Preview), and hence is not supported.
				Digitizer d = (Digitizer) User32.GetSystemMetrics(SystemMetrics.SM_DIGITIZER);
				if (!d.HasFlag(Digitizer.NID_READY))
				{ // See MSDN for GetMessagePointerType()
					// Win 7 and up will succeed in getting pointer info to early on machines that have
					// stale system metrics in the registry.  Adding this check (or testing
					// GetPointerInfo() to see if we get a valid pointer) avoids this false positive.
					return false;
				}
				if (d.HasFlag(Digitizer.NID_INTEGRATED_TOUCH) &&
				    d.HasFlag(Digitizer.NID_EMBEDDED_PEN))
				{
					return true;
				}
			}
			return false;
		}
		}
		
		public static bool SupportsStylus
		{get{
			// Checks only for an embedded pen. Unlike SupportsPointerApi, it does not require the
			// digitizer to be ready.
			Digitizer d = (Digitizer) User32.GetSystemMetrics(SystemMetrics.SM_DIGITIZER);

			if (d.HasFlag(Digitizer.NID_EMBEDDED_PEN))
			{
				return true;
			}
			return false;
		}
	}
	}
}
