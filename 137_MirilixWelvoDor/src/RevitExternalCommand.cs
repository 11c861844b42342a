using Autodesk.Revit.UI;
using Mirilix.Core.Localization;
using SelviDex;
using System;
using System.Diagnostics;

namespace Mirilix.WelvoDor
{
	public class RevitExternalCommand : RevitExternalCommandBase
	{

		/// <summary>
		/// Initializes a Mirilix PushbuttonPub object that is used to interface with the Mirilix Tool Plug-in Interface
		/// </summary>
		/// <param name="commandData">RevitAPI command data</param>
		/// <returns>Result of the initialization attempt</returns>
		protected override pbResult Initialize(
		  ExternalCommandData commandData)
		{
			pbResult result= pbResult.pbSuccess;
            
			// Exit if PushbuttonPub is already Initialized
			if (IsInitialized()) return result;

			m_oApplication = commandData.Application;

			// Create pushbutton pub
			m_oPushbuttonPub = new PushbuttonPub();
			// The native app id and the product string tie this plugin to the 2023 host; any
			// result but pbOk leaves the shared state uninitialised so the next command retries.
			result = m_oPushbuttonPub.SetNativeApp("Revit2023", CoreLoc.Translated.SubProductRevitPlugin + "-" + m_oApplication.Application.VersionName, m_oApplication);
			if (result != pbResult.pbSuccess)
				return result;

			// The host's main window becomes the owner of every dialog the plugin shows later.
			IntPtr handle = Process.GetCurrentProcess().MainWindowHandle;

			m_oPushbuttonPub.Plugin.Hwnd = handle;
			m_bPushbuttonPub = true;
			return result;
		}
	}
}
