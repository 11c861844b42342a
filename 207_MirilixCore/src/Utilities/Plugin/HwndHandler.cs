/*
 * Finds the top-level window handle of an Office application object reached through late binding.
 * GetHwnd sets the application's Caption to a unique marker and enumerates windows with Report,
 * looking for a title that contains it. If that finds nothing it falls back to FindWindow by class
 * name and caption, then restores the saved caption. CAPTION is static state shared by GetHwnd and
 * Report, so it must be set before enumeration starts.
 */
using System;
using System.Management;
using System.Text;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Core.Utilities.Plugin
{
	public class HwndHandler
	{
		private static int APP_COUNTER = 0;
		private static string CAPTION = "";
		const string EXCEL_LOOKUP = "XLMain";
		const string WORD_LOOKUP = "OpusApp";

		public static IntPtr GetHwndByWindowTitle(object pOfficeApp, string pLookupText)
		{
			try
			{
				IntPtr oHwnd = User32.GetForegroundWindow();
				StringBuilder oStringBuilder = new StringBuilder(255);
				User32.GetWindowText(oHwnd, oStringBuilder, 255);
				// The title is lower-cased before the check, so pLookupText only matches when it
				// is given in lower case.
				if (oStringBuilder.ToString().ToLower().Contains(pLookupText))
				{
					return oHwnd;
				}
				return IntPtr.Zero;
			}
			catch (Exception)
			{
				return IntPtr.Zero;
			}
		}

		private static IntPtr GetHwnd(ref object pOfficeApp, string pLookup, string saveCaption)
		{
			// The counter makes each marker distinct, for example "Mirilix Office Plugin 0" and
			// then "Mirilix Office Plugin 1".
			CAPTION = "Mirilix Office Plugin " + (APP_COUNTER++).ToString();

			pOfficeApp.GetType().InvokeMember(
				"Caption",
				System.Reflection.BindingFlags.SetProperty,
				null,
				pOfficeApp,
				new object[] { CAPTION });

			User32.EnumWindowsProc ewp = new User32.EnumWindowsProc(Report);

			IntPtr lParam = IntPtr.Zero;
			User32.EnumWindows(ewp, ref lParam);

			if (lParam != IntPtr.Zero)
			{
				pOfficeApp.GetType().InvokeMember(
					"Caption",
					System.Reflection.BindingFlags.SetProperty,
					null,
					pOfficeApp,
					new object[] { saveCaption });
				return lParam;
			}

			lParam = User32.FindWindow(pLookup, CAPTION);

			pOfficeApp.GetType().InvokeMember(
				"Caption",
				System.Reflection.BindingFlags.SetProperty,
				null,
				pOfficeApp,
				new object[] { saveCaption });

			return lParam;
		}

		public static IntPtr GetHwndWord(object pOfficeApp, string pLookup)
		{
			string oSaveCaption = (string)pOfficeApp.GetType().InvokeMember(
				"Caption",
				System.Reflection.BindingFlags.GetProperty,
				null,
				pOfficeApp,
				null);
			return GetHwnd(ref pOfficeApp, pLookup, oSaveCaption);
		}

		public static IntPtr GetHwndExcel(object pOfficeApp, string pLookup)
		{
			string oSaveCaption = string.Empty;
			return GetHwnd(ref pOfficeApp, pLookup, oSaveCaption);
		}

		public static bool Report(IntPtr hwnd, ref IntPtr lParam)
		{
			StringBuilder sb = new StringBuilder(255);
			User32.GetWindowText(hwnd, sb, 255);

			string wTitle = sb.ToString();

			if (wTitle.IndexOf(CAPTION) == -1)
				return true;

			IntPtr hwndOffice = hwnd;
			IntPtr parent = hwndOffice;
			// Climbs GetParent until it returns zero, so the handle reported is the root ancestor
			// of the matching window.
			while (parent != IntPtr.Zero)
			{
				hwndOffice = parent;
				parent = User32.GetParent(parent);
			}

			lParam = hwndOffice;
			// Returning false ends the enumeration after the first match.
			return false;
		}
	}
}
