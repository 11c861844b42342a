using System;
using Extensibility;
using System.Runtime.InteropServices;
using Excel = Microsoft.Office.Interop.Excel;
using Outlook = Microsoft.Office.Interop.Outlook;
using Word = Microsoft.Office.Interop.Word;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;
using Office = Microsoft.Office.Core;
using Microsoft.Win32;
using System.Reflection;
using System.IO;

namespace Mirilix.Office.Uninstall
{
	/// <summary>
	/// The object for implementing an Add-in.
	/// </summary>
	[GuidAttribute("7774096A-C8AF-4ED8-A8A4-DA25F5B61160"), ProgId("Mirilix.Office.Uninstall")]
	public class UninstallClass : IDTExtensibility2
	{
		// The object has been referenced by the application.
		// Justification: The variable m_oApplicationObject has been
		// assigned to, but it is only assigned to once, and that is inside the function
		// OnConnection which is called when the DLL is loaded. It is useful to keep this
		// handle so that it can be used later.
		private object m_oApplicationObject;

		// The add-in instance handed over by the host application.
		// Term: Justification m_oAddInInstance
		// The object is only assigned to but not otherwise used.
		private object m_oAddInInstance;

		// A string that serves as the tag for the COM add-in menu.
		// Term: Justification MENU_TAG
		// The tag is used inside of this COM add-in and is reserved for that.
		private const string MENU_TAG= "Mirilix Menu";

		// A string that serves as the tag for the COM add-in toolbar buttons.
		// Term: Justification TOOLBAR_TAG
		// The tag is used inside of this COM add-in and is reserved for that.
		private const string TOOLBAR_TAG = "Mirilix";

		// The registry key to manage the addins in Microsoft PowerPoint.
		private const string REG_MICROSOFT_POWERPOINT = "SOFTWARE\\Microsoft\\Office\\PowerPoint\\Addins\\Mirilix.Office.Uninstall";

		// The registry key to manage the addins in Microsoft Excel.
		private const string REG_MICROSOFT_EXCEL = "SOFTWARE\\Microsoft\\Office\\Excel\\Addins\\Mirilix.Office.Uninstall";

		// The registry key to manage the addins in Microsoft Word.
		private const string REG_MICROSOFT_WORD = "SOFTWARE\\Microsoft\\Office\\Word\\Addins\\Mirilix.Office.Uninstall";

		// The registry key to manage the addins in Microsoft Outlook.
		private const string REG_MICROSOFT_OUTLOOK = "SOFTWARE\\Microsoft\\Office\\Outlook\\Addins\\Mirilix.Office.Uninstall";

		// The registry key to open Microsoft Office relevant information.
		private const string REG_MICROSOFT_OFFICE_9 = "Software\\Microsoft\\Office\\9.0\\Common\\InstallRoot";

		// The registry key to open Microsoft Office relevant information.
		private const string REG_MICROSOFT_OFFICE_10 = "Software\\Microsoft\\Office\\10.0\\Common\\InstallRoot";

		// The registry key to open Microsoft Office relevant information.
		private const string REG_MICROSOFT_OFFICE_11 = "Software\\Microsoft\\Office\\11.0\\Common\\InstallRoot";

		// The executable name of Microsoft Word.
		private const string WORD_EXE_NAME = "WINWORD";

		// The executable name of Microsoft Outlook.
		private const string OUTLOOK_EXE_NAME = "OUTLOOK";

		// The executable name of Microsoft Excel.
		private const string EXCEL_EXE_NAME = "EXCEL";

		// The executable name of Microsoft PowerPoint.
		private const string POWERPOINT_EXE_NAME = "POWERPNT";

		// The registry value holding the Microsoft Office install path.
		private const string KEY_MICROSOFT_OFFICE_PATH = "Path";

		/// <summary>
		/// Constructor for uninstallation add-in. This was done independently from
		/// the actual DLL so that the uninstalling program does not have to manipulate the
		/// Registry in very specific ways.
		/// </summary>
		public UninstallClass()
		{
		}

		/// <summary>
		/// Implementation of the OnConnection method of the IDTExtensibility2 interface.
		/// Receives notification that the Add-in is being loaded.
		/// The COM system calls this method when the Add-In is being loaded. This method
		/// does some cleanup including deleting the menus, toolbars and COM addin registry key
		/// associated with Mirilix, as well as the application config file created for the add-in.
		/// </summary>
		/// <param name='application'>
		/// The Microsoft Office application object that is being connected to.
		/// </param>
		/// <param name='connectMode'>
		/// Describes how the Add-in is being loaded. Not used in this context. Used only in
		/// the interface.
		/// </param>
		/// <param name='addInInst'>
		/// A handle to the Add-In object. Stored but not otherwise used.
		/// </param>
		/// <param name='custom'>
		/// An array of parameters passed to the host application. This parameter generally
		/// contains no items according to documentation. Not used in this context. Used only in
		/// the interface.
		/// </param>
		public void OnConnection(object application, Extensibility.ext_ConnectMode connectMode, object addInInst,
			ref Array custom)
		{
			// The application object is kept in a field because RemoveAll and RemoveXMLConfigFiles
			// both pick their behavior by testing its type.
			m_oApplicationObject = application;
			m_oAddInInstance = addInInst;

			// Menus and registry go first, then the config file. The two steps fail independently,
			// since each swallows its own errors, so neither can stop the other.
			RemoveAll();
			RemoveXMLConfigFiles();
		}

		/// <summary>
		/// Called when the host application is shutdown directly or explicitly through a script.
		/// Not used in this context. Used only in the interface.
		/// </summary>
		/// <param name='disconnectMode'>
		/// Describes how the Add-in is being unloaded. Ignored in this method. Please refrain
		/// from using this externally.
		/// </param>
		/// <param name='custom'>
		/// An array of parameters passed by the host application. This parameter undocumented.
		/// Ignored in this method. Please refrain from using this externally.
		/// </param>
		public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref Array custom)
		{
		}

		/// <summary>
		/// Called when the collection of host application Add-Ins has changed, such as an Add-In
		/// has been installed or configured. Not used in this context. Used only in the interface.
		/// </summary>
		/// <param name='custom'>
		/// An array of parameters passed by the host application. This parameter undocumented.
		/// Ignored in this method. Please refrain from using this externally.
		/// </param>
		/// <seealso class='IDTExtensibility2' />
		public void OnAddInsUpdate(ref Array custom)
		{
		}

		/// <summary>
		/// Called after the host application has loaded and is ready to run the Add-In.
		/// Not used in this context. Used only in the interface.
		/// </summary>
		/// <param name='custom'>
		/// An array of parameters passed by the host application. This parameter undocumented.
		/// Ignored in this method. Please refrain from using this externally.
		/// </param>
		public void OnStartupComplete(ref Array custom)
		{
		}

		/// <summary>
		/// Called just before the host application is shutdown. Not used in this context. Used only
		/// in the interface. Called when the host application is notifying the Add-In it is shutting
		/// down.
		/// </summary>
		/// <param name='custom'>
		/// An array of parameters passed by the host application. This parameter undocumented.
		/// Ignored in this method. Please refrain from using this externally.
		/// </param>
		public void OnBeginShutdown(ref Array custom)
		{
		}

		/// <summary>
		/// Remove all references to the COM and the add-ins.
		/// </summary>
		/// <remarks>
		/// This method removes the registered add-in for the host application it is
		/// running in. This method also removes all menu bars and buttons from what was
		/// declared as Mirilix.
		/// </remarks>
		private void RemoveAll()
		{
			// remove toolbar
			Microsoft.Office.Core.CommandBars barCommandBars = null;
			// Any failure in finding or deleting menus and toolbars ends that part only. Registry
			// cleanup below still runs.
			try
			{
				if(m_oApplicationObject is Microsoft.Office.Interop.Outlook.Application)
				{
					Microsoft.Office.Interop.Outlook.Application application =
						(Microsoft.Office.Interop.Outlook.Application )m_oApplicationObject;

					// Outlook exposes command bars per explorer window, not on the application, so
					// the bars of the active explorer are used. With no explorer open this call
					// fails and the catch below skips all menu and toolbar removal for this run.
					barCommandBars = application.ActiveExplorer().CommandBars;
				}
				else
				{
					// The other hosts are reached by late binding on the property name, so one
					// call serves Excel, Word and PowerPoint without a cast to each interop type.
					barCommandBars = (Microsoft.Office.Core.CommandBars)m_oApplicationObject.GetType().InvokeMember(
						"CommandBars",						// String containing the name of the member to be invoked		
						BindingFlags.GetProperty, // An invocation attribute that specifies the type of member invocation. 
						null,							// A Binder object that defines a set of properties and enables binding, 
														// coercion of argument types, and invocation of members using reflection.
						m_oApplicationObject,			// The Object on which to invoke the specified member. 
						null							// An array containing the arguments to pass to the member to be invoked.
						);								// Returns an Object representing the return value of the invoked member.
				}

				// Remove all the menu bars that were created in Mirilix.
				// Term: Magic Constant MENU_TAG.
				// The magic constant is used as a tag for all menu bars and buttons created
				// for Mirilix. If this tag is removed then there will be an inability to manipulate
				// the menus. Leave this constant as is.
				if (m_oApplicationObject is Microsoft.Office.Interop.Excel.Application)
				{
					// Excel keeps a separate menu bar for worksheets and for charts, and the
					// popups there carry different tags: MENU_TAG plus "0" gives "Mirilix Menu0"
					// and plus "1" gives "Mirilix Menu1". Every other host has one "Menu Bar"
					// with the "0" tag.
					RemoveMenuBar(barCommandBars, "Worksheet Menu Bar", MENU_TAG + "0");
					RemoveMenuBar(barCommandBars, "Chart Menu Bar", MENU_TAG + "1");
				}
				else
					RemoveMenuBar(barCommandBars, "Menu Bar", MENU_TAG + "0");

				// Each pass looks up a command bar named by TOOLBAR_TAG and deletes it, so every
				// duplicate with that name goes. The loop has no counter: it ends only when the
				// lookup returns null or throws, and a throw leaves through the catch below, which
				// also skips nothing else because the registry step sits in its own try.
				while(true)
				{
					// Remove all the command bars with an association to a Mirilix.
					// Term: Magic Constant TOOLBAR_TAG
					// The magic constant is used as a tag for all toolbar buttons created for Mirilix.
					// If this tag is removed there will be an inability to manipulate the COM menu bars.
					// Leave this constant as is.
					Microsoft.Office.Core.CommandBar cbToolBar = (Microsoft.Office.Core.CommandBar)barCommandBars.GetType().InvokeMember(
						"Item",		// Member to be invoked
						BindingFlags.GetProperty,														// Invocation attribute
						null,																			// Binder
						barCommandBars,																	// Target
						new Object[]{TOOLBAR_TAG});														// Arguments

					// A null result is the only clean way out of the loop above.
					if(cbToolBar == null)
						break;
					// Deleting the bar removes it from the collection, so the next lookup by the
					// same name finds the next copy or nothing.
					cbToolBar.Delete();
				}
			}
			catch(System.Exception)
			{
				// It does not matter whether it was found or not.
			}

			// Delete registry information
			try
			{
				// Only the key of the host this instance runs in is deleted, so each program
				// clears its own registration when it loads this helper. Passing false means a key
				// that is already gone raises no error, while a missing right to write to the
				// machine hive still throws and is ignored by the catch.
				if(m_oApplicationObject is Microsoft.Office.Interop.Excel.Application)
				{
					Microsoft.Win32.Registry.LocalMachine.DeleteSubKey(REG_MICROSOFT_EXCEL, false);
				}
				else if(m_oApplicationObject is Microsoft.Office.Interop.Word.Application)
				{
					Microsoft.Win32.Registry.LocalMachine.DeleteSubKey(REG_MICROSOFT_WORD, false);
				}
				else if(m_oApplicationObject is Microsoft.Office.Interop.Outlook.Application)
				{
					Microsoft.Win32.Registry.LocalMachine.DeleteSubKey(REG_MICROSOFT_OUTLOOK, false);
				}
				else if(m_oApplicationObject is Microsoft.Office.Interop.PowerPoint.Application)
				{
					Microsoft.Win32.Registry.LocalMachine.DeleteSubKey(REG_MICROSOFT_POWERPOINT, false);
				}
			}
			catch(System.Exception)
			{
				// Does not matter whether this succeeds or not.
			}
		}

		/// <summary>
		/// Removes the menu bar for the Mirilix add in.
		/// </summary>
		/// <param name='pCommandBars'>
		/// The command bars of the Microsoft Office program the add-in is loaded into.
		/// </param>
		/// <param name='pMenuBarString'>
		/// The name of the menu bar that holds the popup, e.g. "Menu Bar" in Word or
		/// "Worksheet Menu Bar" in Excel.
		/// </param>
		/// <param name='pMenuBarTag'>
		/// The tag of the popup to remove. It is built from MENU_TAG and must match the tag
		/// the popup was created with or it will not be removed.
		/// </param>
		private void RemoveMenuBar (Microsoft.Office.Core.CommandBars pCommandBars, string pMenuBarString, string pMenuBarTag)
		{
			try
			{
				// pMenuBarString should be "Menu Bar" in Word or "Worksheet Menu Bar" in Excel
				Microsoft.Office.Core.CommandBar cbMenuBar = (Microsoft.Office.Core.CommandBar)pCommandBars.GetType().InvokeMember(
					"Item", // Member to be invoked
					BindingFlags.GetProperty,										// Invocation attribute
					null,															// Binder
					pCommandBars,													// Target
					new Object[]{pMenuBarString});									// Arguments
		
				// FindControl searches by tag, so the popup is found whatever its caption. A null
				// result means the popup is already gone and nothing is done.
				Microsoft.Office.Core.CommandBarPopup popup =
					(Microsoft.Office.Core.CommandBarPopup)cbMenuBar.FindControl(Microsoft.Office.Core.MsoControlType.msoControlPopup,
																				  Type.Missing, pMenuBarTag, Type.Missing,
																				  Type.Missing);
				// Passing false to Delete makes the removal lasting rather than only for this
				// session.
				if (popup != null)
					popup.Delete(false);
			}
			catch(System.Exception)
			{
				// Does not matter whether it was deleted or not.
			}
		}

		/// <summary>
		/// Removes the XML config file of the host application that was created for the add-in.
		/// Only Microsoft Office versions 9.0, 10.0 and 11.0 are handled.
		/// </summary>
		private void RemoveXMLConfigFiles ()
		{
			// Any failure, including a host with no Version property, leaves the config file in
			// place without an error reaching the host.
			try
			{
				/// Look for the name of the executable for the Microsoft Office by looking up the type of the
				/// object data type. The types are casted to the type of the output.
				string appName = null;
				// A host of none of the four known types leaves appName null, which later skips
				// the file removal.
				if (m_oApplicationObject is Microsoft.Office.Interop.Word.Application)
					appName = WORD_EXE_NAME;
				else if (m_oApplicationObject is Microsoft.Office.Interop.Outlook.Application)
					appName = OUTLOOK_EXE_NAME;
				else if (m_oApplicationObject is Microsoft.Office.Interop.Excel.Application)
					appName = EXCEL_EXE_NAME;
				else if (m_oApplicationObject is Microsoft.Office.Interop.PowerPoint.Application)
					appName = POWERPOINT_EXE_NAME;

				// Look for the version of the Microsoft Office with the appropriate type to invoke the member.
				string version = (string)m_oApplicationObject.GetType().InvokeMember(
					"Version",						// String containing the name of the member to be invoked		
					BindingFlags.GetProperty,		// An invocation attribute that specifies the type of member invocation.
					null,							// A Binder object that defines a set of properties and enables binding,
					// coercion of argument types, and invocation of members using reflection.
					m_oApplicationObject,			// The Object on which to invoke the specified member.
					null							// An array containing the arguments to pass to the member to be invoked.
					);								// Returns a string representing the return value of the invoked member
				
				// Select the registry path for the version of Microsoft Office
				string regPath = null;

				// Versions 9.0., 10.0., and 11.0., correspond to Microsoft versions 2000, XP, and 2003.
				// Term: Magic Constant 9.0.
				// The magic constant is used to look up correctly the relevant registry key. Only these
				// three versions of Microsoft Office are handled.
				if (version == "9.0")
					regPath = REG_MICROSOFT_OFFICE_9;
				else if (version == "10.0")
					regPath = REG_MICROSOFT_OFFICE_10;
				else if (version == "11.0")
					regPath = REG_MICROSOFT_OFFICE_11;

				// If appName and version equate to a registry path then we can work with this.
				if (appName != null & regPath != null)
				{
					// GetOfficeInstallFolder returns null when the key or its value is missing,
					// and in that case no delete is tried.
					string installPath = GetOfficeInstallFolder(regPath);
					if (installPath != null)
						RemoveXMLConfigFilesPerApp(installPath, appName);
				}
			}
			catch 
			{
				// Ignore problems, the config file is simply not removed.
			}
		}

		/// <summary>
		/// Part of the removal process that first extracts the folder that has the XML files that need
		/// to be uninstalled.
		/// </summary>
		/// <returns>
		/// A string representing the install folder for Microsoft Office, or null if it could not
		/// be read.
		/// </returns>
		private string GetOfficeInstallFolder(string pRegPath)
		{
			try
			{
				Microsoft.Win32.RegistryKey microsoftOfficeKey =
					Microsoft.Win32.Registry.LocalMachine.OpenSubKey(pRegPath);
				// OpenSubKey returns null for a missing key, which ends in the null return at the
				// bottom.
				if (microsoftOfficeKey != null)
				{
					// The cast fails with an exception if Path holds a non-string value, and the
					// catch then turns that into a null result. The key is closed only on the
					// success path.
					string installFolderPath =
						(string)microsoftOfficeKey.GetValue(KEY_MICROSOFT_OFFICE_PATH);
					microsoftOfficeKey.Close();
					return installFolderPath;
				}
			}
			catch
			{
				// Ignore problems, assume the Config files wont be deleted
				// because they are unaccessable or inexistant
			}
			// Reached when the key is missing or reading it threw.
			return null;
		}

		/// <summary>
		/// Removes the XML config file of one application.
		/// </summary>
		/// <remarks>
		/// This method removes the XML config file associated with the given Microsoft Office
		/// component, which is one of:
		/// 
		/// WINWORD.EXE.CONFIG
		/// POWERPNT.EXE.CONFIG
		/// EXCEL.EXE.CONFIG
		/// OUTLOOK.EXE.CONFIG
		/// 
		/// Errors during its execution are ignored.
		/// </remarks>
		private void RemoveXMLConfigFilesPerApp(string pInstallFolder, string pAppName)
		{
			try
			{
				// bin\WINWORD.EXE.CONFIG
				string exeName = pAppName + ".EXE";
				string configName = exeName + ".CONFIG";
				string configFilePath = Path.Combine(pInstallFolder, configName);
				// The existence check avoids an exception in the common case where no file is
				// present. A file locked or read-only still throws and is ignored.
				if (File.Exists(configFilePath))
					File.Delete(configFilePath);
			}
			catch(System.Exception)
			{
				// Ignore problems, assume the Config files wont be deleted
				// because they are unaccessable or inexistant
			}
		}
	}
}
