/*
 * Holds the state and startup logic shared by every command class. The wrapper object, its ready
 * flag and the Revit application are static, so the first command that runs creates and configures
 * them and later commands reuse them. Initialize must succeed before a command touches
 * m_oPushbuttonPub. GetErrorMessageString turns the wrapper's result codes into text for Revit's
 * message.
 */
using System;
using System.Diagnostics;

using SelviDex;

using Autodesk.Revit;
using Autodesk.Revit.Elements;

namespace Mirilix.WelvoDor
{
	public class RevitExternalCommand
	{
		/// <summary>
		/// Static, so every command instance sees the same wrapper.
		/// </summary>
		protected static PushbuttonPub m_oPushbuttonPub;
		/// <summary>
		/// Set to true only at the end of a fully successful Initialize.
		/// </summary>
		protected static bool m_bPushbuttonPub;

		protected static Autodesk.Revit.Application m_oApplication;

		public RevitExternalCommand()
		{
		}

		#region Component Initialization
		protected bool IsInitialized()
		{
			return m_bPushbuttonPub;
		}

		protected pbResult Initialize(ExternalCommandData commandData)
		{
			pbResult result = pbResult.pbNOERROR;
			if (IsInitialized())
			{
				return result;
			}

			m_oApplication = commandData.Application;

			// create Mirilix wrapper
			m_oPushbuttonPub = new PushbuttonPub();
			// If SetNativeApp fails, the flag stays false, so the next command retries and builds
			// a new wrapper.
			result = m_oPushbuttonPub.SetNativeApp("Revit2010", Mirilix.Utilities.Brand.BrandManager.SubProductRevitPlugin + "-" + m_oApplication.VersionName,
				m_oApplication, new int[] { 370, 505, 400 });
			if (result != pbResult.pbNOERROR)
			{
				return result;
			}

			// Get Revit process information and set MainWindowHandle.
			Process rvCurProcess = Process.GetCurrentProcess();
			IntPtr rvhWnd = rvCurProcess.MainWindowHandle;
			m_oPushbuttonPub.Plugin.Hwnd = rvhWnd;

			m_bPushbuttonPub = true;

			return result;
		}

		/// <summary>
		/// Codes not listed below, including pbNOERROR, map to "Undefined error.".
		/// </summary>
		protected string GetErrorMessageString(pbResult result)
		{
			string errMessage = string.Empty;

			switch (result)
			{
				case pbResult.pbMISSING_NATIVE_APP:
					errMessage = "Create native application failed.";
					break;
				case pbResult.pbMISSING_PLUGIN_OBJ:
					errMessage = "Could not create Mirilix Plugin for Revit.";
					break;
				case pbResult.pbUNKNOWN_NATIVE_APP_TYPE:
					errMessage = "Native application type unknown.";
					break;
				default:
					errMessage = "Undefined error.";
					break;
			}
			return errMessage;
		}
		#endregion
	}
}
