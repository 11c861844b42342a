/*
 * When an Office host (Excel, Word or PowerPoint) loads this add-in, it removes a tagged menu and
 * toolbar from the host, deletes the host's add-in registration key under the local machine hive,
 * and deletes the host's executable config file from the Office install folder. OnConnection
 * stores the host object and then runs the two removal passes in order, while the other lifecycle
 * callbacks do nothing. The host's interop Application type, tested with `is`, decides which menu
 * bars, registry key and executable name are used. Each step swallows its own exceptions, so a
 * failure skips only the rest of its own try block.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Extensibility;
using Microsoft.Win32;
using System.IO;

namespace Mirilix.Office.Uninstall
{
	/// <summary>
	/// The object for implementing an Add-In.
	/// The name of the class must be the name you 
	/// supplied for the class in the Extensibility Wizard.
	/// </summary>
	[GuidAttribute("7774096A-C8AF-4ED8-A8A4-DA25F5B61160"), ProgId("Mirilix.Office.Uninstall")]
	public class UninstallClass : IDTExtensibility2
	{
		/// <summary>
		/// RemoveAll appends a digit to this tag, "0" or "1", to pick the popup on each menu bar.
		/// </summary>
		private const string  MENU_TAG							= "Mirilix Menu";
		private const string  TOOLBAR_TAG						= "Mirilix";
		/// <summary>
		/// These paths are relative to HKEY_LOCAL_MACHINE, with one per host, and exactly one is
		/// deleted according to the host type.
		/// </summary>
		private const string  REG_MICROSOFT_POWERPOINT			= @"SOFTWARE\Microsoft\Office\PowerPoint\Addins\Mirilix.Office.Uninstall";
		private const string  REG_MICROSOFT_EXCEL				= @"SOFTWARE\Microsoft\Office\Excel\Addins\Mirilix.Office.Uninstall";
		private const string  REG_MICROSOFT_WORD				= @"SOFTWARE\Microsoft\Office\Word\Addins\Mirilix.Office.Uninstall";

		/// <summary>
		/// RemoveXMLConfigFiles maps the host's Version string to one of these keys, whose Path
		/// value gives the install folder.
		/// </summary>
		private const string  REG_MICROSOFT_OFFICE_9			= @"Software\Microsoft\Office\9.0\Common\InstallRoot";
		private const string  REG_MICROSOFT_OFFICE_10			= @"Software\Microsoft\Office\10.0\Common\InstallRoot";
		private const string  REG_MICROSOFT_OFFICE_11			= @"Software\Microsoft\Office\11.0\Common\InstallRoot";

		/// <summary>
		/// RemoveXMLConfigFilesPerApp appends ".EXE" and ".CONFIG" to these names.
		/// </summary>
		private const string  WORD_EXE_NAME						= @"WINWORD";
		private const string  EXCEL_EXE_NAME					= @"EXCEL";
		private const string  POWERPOINT_EXE_NAME				= @"POWERPNT";

		private const string  KEY_MICROSOFT_OFFICE_PATH			= @"Path";

		/// <summary>
		/// This is set in OnConnection and read by every removal method, so OnConnection must run
		/// before them.
		/// </summary>
		private object  m_oApplicationObject;
		private object  m_oAddInInstance;

		public UninstallClass()
		{
		}

		public void OnConnection(object application, ext_ConnectMode connectMode, object addInInst, ref Array custom)
		{
			m_oApplicationObject = application;
			m_oAddInInstance = addInInst;

			// The UI and registry cleanup runs first, then the config file cleanup, and each
			// catches its own errors, so the second still runs if the first fails.
			RemoveAll();
			RemoveXMLConfigFiles();
		}
		public void OnDisconnection(ext_DisconnectMode disconnectMode, ref Array custom)
		{
		}
		public void OnAddInsUpdate(ref Array custom)
		{
		}
		public void OnStartupComplete(ref Array custom)
		{
		}
		public void OnBeginShutdown(ref Array custom)
		{
		}

		//----------------------------------------------------------------------------
		// RemoveAll
		//----------------------------------------------------------------------------
		private void RemoveAll()
		{
			Microsoft.Office.Core.CommandBars	oCommandBars;

			try
			{
				// Remove the menu
				//
				oCommandBars = (Microsoft.Office.Core.CommandBars)m_oApplicationObject.GetType().InvokeMember("CommandBars", BindingFlags.GetProperty, null, m_oApplicationObject, null);

				// Excel has two menu bars, worksheet and chart, each with its own tagged popup
				// ("Mirilix Menu0" and "Mirilix Menu1"), while other hosts use the single "Menu
				// Bar" with tag "Mirilix Menu0".
				if( m_oApplicationObject  is Microsoft.Office.Interop.Excel.Application )
				{
					RemoveMenuBar(oCommandBars, "Worksheet Menu Bar", MENU_TAG + "0");
					RemoveMenuBar(oCommandBars, "Chart Menu Bar", MENU_TAG + "1");
				}
				else
				{
					RemoveMenuBar(oCommandBars, "Menu Bar", MENU_TAG + "0");
				}

				// Remove the toolbar.
				//
				// We will look up the toolbar by name in a loop rather than using a for statement,
				// because it's possible that number of controls could change each time around.
				//
				while( true )
				{
					// The toolbar is fetched by name again after each delete, so several toolbars
					// sharing the name are all removed. The loop ends on null, or when the lookup
					// throws, which lands in the catch below without affecting the registry step.
					Microsoft.Office.Core.CommandBar BbToolbar = (Microsoft.Office.Core.CommandBar) oCommandBars.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, oCommandBars, new Object[] { TOOLBAR_TAG} );

					if (BbToolbar == null)
						break;

					BbToolbar.Delete();
				}
			}
			catch( Exception )
			{
			}

			// Remove the registry settings
			//
			try
			{
				// A host that matches none of the three types deletes no key.
				if( m_oApplicationObject is Microsoft.Office.Interop.Excel.Application )
				{
					// Passing false means a key that is already missing does not raise an
					// exception.
					Microsoft.Win32.Registry.LocalMachine.DeleteSubKey(REG_MICROSOFT_EXCEL, false);
				}
				else if( m_oApplicationObject is Microsoft.Office.Interop.Word.Application )
				{
					Microsoft.Win32.Registry.LocalMachine.DeleteSubKey(REG_MICROSOFT_WORD, false);
				}
				else if( m_oApplicationObject is Microsoft.Office.Interop.PowerPoint.Application )
				{
					Microsoft.Win32.Registry.LocalMachine.DeleteSubKey(REG_MICROSOFT_POWERPOINT, false);
				}
			}
			catch( Exception )
			{
			}
		}

		//----------------------------------------------------------------------------
		// RemoveMenuBar
		//----------------------------------------------------------------------------
		private void RemoveMenuBar(Microsoft.Office.Core.CommandBars pCommandBars, string pMenuBarString, string pMenuBarTag)
		{
			try
			{
				Microsoft.Office.Core.CommandBar					oCommandBar;
				Microsoft.Office.Core.CommandBarPopup				oMenuControl;

				// If this bar cannot be found, the exception is caught here, so in Excel a missing
				// worksheet bar does not stop the chart bar pass.
				oCommandBar		= (Microsoft.Office.Core.CommandBar)pCommandBars.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, pCommandBars, new Object[] {pMenuBarString} );
				// The search matches on control type and tag only, and Type.Missing leaves the id,
				// visibility and recursion criteria unset.
				oMenuControl	= (Microsoft.Office.Core.CommandBarPopup)oCommandBar.FindControl(Microsoft.Office.Core.MsoControlType.msoControlPopup, System.Type.Missing, pMenuBarTag, System.Type.Missing, System.Type.Missing);

				if( oMenuControl != null )
				{
					// Passing false for the Temporary argument removes the control beyond the
					// current session.
					oMenuControl.Delete(false);
				}
			}
			catch( Exception )
			{
			}
		}

		//----------------------------------------------------------------------------
		// RemoveXMLConfigFiles
		//----------------------------------------------------------------------------
		private void RemoveXMLConfigFiles()
		{
			try
			{
				// Get the application name (word, excel, or powerpoint)
				//
				string	strAppName = null;

				if( m_oApplicationObject is Microsoft.Office.Interop.Word.Application )
				{
					strAppName = WORD_EXE_NAME;
				}
				else if( m_oApplicationObject is Microsoft.Office.Interop.Excel.Application )
				{
					strAppName = EXCEL_EXE_NAME;
				}
				else if( m_oApplicationObject is Microsoft.Office.Interop.PowerPoint.Application )
				{
					strAppName = POWERPOINT_EXE_NAME;
				}

				// Get the version number
				//
				string strVersion = (string)m_oApplicationObject.GetType().InvokeMember("Version", BindingFlags.GetProperty, null, m_oApplicationObject, null);

				// Get the registry key
				//
				string strVersionReg = null;

				if( strVersion == "9.0" )
				{
					strVersionReg = REG_MICROSOFT_OFFICE_9;
				}
				else if( strVersion == "10.0" )
				{
					strVersionReg = REG_MICROSOFT_OFFICE_10;
				}
				else if( strVersion == "11.0" )
				{
					strVersionReg = REG_MICROSOFT_OFFICE_11;
				}

				// Get the compiled file path
				//
				if( strAppName != null && strVersionReg != null )
				{
					// For example, Word reporting "10.0" reads Path under the 10.0 InstallRoot and
					// then looks for WINWORD.EXE.CONFIG in that folder.
					string strPath = GetOfficeInstallFolder(strVersionReg);

					if( strPath != null )
					{
						RemoveXMLConfigFilesPerApp(strPath, strAppName);
					}
				}
			}
			catch
			{
			}
		}

		//----------------------------------------------------------------------------
		// GetOfficeInstallFolder
		//----------------------------------------------------------------------------
		///<summary>
		/// Read the path of the Office install from the registry
		///</summary>
		private string GetOfficeInstallFolder(string pRegPath)
		{
			try
			{
				// This returns null when the key is absent, which falls through to the final
				// return null.
				RegistryKey installRootKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(pRegPath);
				if (installRootKey != null)
				{
					// A missing value yields null, and a non-string value throws on the cast,
					// which the catch turns into a null result.
					string path = (string) installRootKey.GetValue(KEY_MICROSOFT_OFFICE_PATH);
					installRootKey.Close();
					return path;
				}
			}
			catch
			{
			}
			return null;
		}

		//----------------------------------------------------------------------------
		// RemoveXMLConfigFilesPerApp
		//----------------------------------------------------------------------------
		private void RemoveXMLConfigFilesPerApp(string pInstallFolder, string pAppName)
		{
			try
			{
				// For example, "EXCEL" gives "EXCEL.EXE" and "EXCEL.EXE.CONFIG".
				string strEXE		= pAppName + @".EXE";
				string strConfig	= strEXE	+ @".CONFIG";

				string strFinalEXE			= Path.Combine(pInstallFolder, strEXE);
				string strFinalConfigFile	= Path.Combine(pInstallFolder, strConfig);

				// if the config file still exists, then delete it
				//
				if (File.Exists(strFinalConfigFile))
					File.Delete(strFinalConfigFile);

			}
			catch( Exception )
			{
			}
		}
	}
}
