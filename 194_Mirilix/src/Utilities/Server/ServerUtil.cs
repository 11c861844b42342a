using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using Mirilix.Utilities.Interop;
using System.Xml;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Diagnostics;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Utilities.Server
{
	/// <summary>
	/// Defines public information about the Server process.
	/// </summary>
	public static class ServerUtil
	{
		#region Base registry paths

		public const string MIRILIX_SOFTWARE			= @"\Mirilix Software";		// Generic registry key path. (Note: Preceded with '\')
		public const string BASE_SERVER_KEY			= @"SOFTWARE\Mirilix Software\Server";	// Base registry key for Brewery server

		#endregion


		#region Registry Keys

		public const string KEY_REG_PRINT_CLIENT_BRANCH		= @"Software\Mirilix Software\Brewery\V45\BBPrintClient";
		public const string KEY_REG_DEBUG_BRANCH			= @"Software\Mirilix Software";

		#endregion


		#region Registry Values

		public const string KEY_HOSTNAME				= "serverName";
		public const string KEY_PORT					= "portNumber";
		public const string KEY_SKIP_OVERWRITE			= "overwritePrompt";
		public const string KEY_OPEN_VIEWER				= "OpenInViewer";
		public const string KEY_COMPRESSION_LEVEL		= "CompressionLevel";
		public const string KEY_TEMP_FOLDER				= "TempFolder";
		public const string KEY_BBSERVICE_REMOTING_PORT = "bbservremotingport";
		public const string KEY_API_REMOTING_PORT		= "apiremotingport";
		public const string KEY_DEBUG					= "DEBUG";				// Write logging at Trace level rather than just Info

		#endregion

		#region Info access

		/// <summary>
		/// Serverlist Xml filename
		/// </summary>
		public const string SERVER_LIST_FILENAME		= "BbServerList.xml";

		// The names of the server startup shortcuts
		public const string LNK_SERVER_STOP				= "Mirilix Q Stop.lnk";
		public const string LNK_SERVER_START			= "Mirilix Q Start.lnk";
		public const string LNK_SERVER_START_QUIET		= "Mirilix Q Start - Quiet.lnk";
		public const string LNK_SERVER_START_DISPLAY	= "Mirilix Q Start - Display.lnk";

		#region Members


		static string bbStartMenuPath	= "";

		static int specialLoggingChecked = -1;


		/// <summary>
		/// Indicates that special server logging is enabled. Also logs at Trace level.
		/// </summary>
		public static bool SpecialServerLoggingEnabled
		{
			get
			{
				// Cached tri-state: -1 not yet read, otherwise the registry value; the registry is
				// read at most once per process unless it fails.
				if ( specialLoggingChecked >= 0 )
				{
					return (specialLoggingChecked == 1);
				}

				try
				{
					// Open registry branch to retrieve app settings
					RegistryKey regKey = Registry.LocalMachine.OpenSubKey( BASE_SERVER_KEY );

					if ( regKey != null )
					{
						// A missing value returns the default -1, so the next call reads the
						// registry again. A non-DWORD value makes the cast throw, and the catch
						// caches 0.
						specialLoggingChecked = (int)regKey.GetValue( KEY_DEBUG, specialLoggingChecked );

						// And close it
						regKey.Close();
					}

					return (specialLoggingChecked == 1);
				}
				catch
				{
					// Not fatal - Assume disabled
					specialLoggingChecked = 0;

					return false;
				}
			}
		}


		/// <summary>
		/// Path to the Brewery Q startup shortcuts
		/// </summary>
		public static string BbStartMenuPath
		{
			get
			{
				// Caches only a successful result; a null return leaves the cache empty and the
				// next call retries.
				if ( bbStartMenuPath != "" )
				{
					return bbStartMenuPath;
				}

				string path = "";

				// Determine the location of the all users start folder from the registry
				RegistryKey regKey = Registry.LocalMachine.OpenSubKey("SOFTWARE" + MIRILIX_SOFTWARE + @"\Brewery\V45\CommonEnvironment");
				if ( regKey != null )
				{
					//there is a registry key
					path = (string)regKey.GetValue(@"TrayletBBQStartup", "");
					regKey.Close();
				}

				// If somehow we fail to find the location in the registry, try doing it manually
				if ( path == "" )
				{
					string allUsersStartFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Programs);

					// Takes the last two folder names of the Programs path (e.g. "Start
					// Menu\Programs") and places them under ALLUSERSPROFILE.
					string folder				= Path.GetFileName(Path.GetDirectoryName(allUsersStartFolder));
					string startMenuFolder		= folder + @"\" + Path.GetFileName(allUsersStartFolder);

					// String concatenation with a null variable still gives a non-empty "\..."
					// path, so the null check below only catches the registry branch.
					path = System.Environment.GetEnvironmentVariable("ALLUSERSPROFILE") + @"\" + startMenuFolder;
				}

				// Still failed to find it? Fail.
				if ( path == "" )
				{
					return null;
				}

				// Append the appropriate folder
				bbStartMenuPath = path + @"\Mirilix Software\Brewery\V45\TrayletBBQ";

				if (!Directory.Exists( bbStartMenuPath ) )
				{
					try
					{
						Directory.CreateDirectory( bbStartMenuPath );
					}
					catch
					{
						bbStartMenuPath = "";
						return null;
					}
				}

				return bbStartMenuPath;

			}	// end get
		}


		/// <summary>
		/// The full path and filter for the Server Stop shortcut
		/// </summary>
		public static string BbServerStopShortcut
		{
			// Uses the field, not BbStartMenuPath, so until that property has been read
			// successfully the result is "\" plus the shortcut name.
			get { return String.Format(@"{0}\{1}", bbStartMenuPath, LNK_SERVER_STOP); }
		}

		/// <summary>
		/// The full path and filter for the Server Start shortcut
		/// </summary>
		public static string BbServerStartShortcut
		{
			get { return String.Format(@"{0}\{1}", bbStartMenuPath, LNK_SERVER_START); }
		}

		/// <summary>
		/// The full path and filter for the Server Quiet Start shortcut
		/// </summary>
		public static string BbServerStartQuietShortcut
		{
			get { return String.Format(@"{0}\{1}", bbStartMenuPath, LNK_SERVER_START_QUIET); }
		}

		/// <summary>
		/// The full path and filter for the Server Display Start shortcut
		/// </summary>
		public static string BbServerStartDisplayShortcut
		{
			get { return String.Format(@"{0}\{1}", bbStartMenuPath, LNK_SERVER_START_DISPLAY); }
		}
		#endregion

		#endregion

		/// <summary>
		/// Checks for existing Q process on the local host.
		/// </summary>
		/// <returns>
		/// Returns true if an existing Q process is found.
		/// </returns>
		public static bool CheckExistingProcesses()
		{
			try
			{
				List<Process> processList = new List<Process>();
				Process thisProcess = Process.GetCurrentProcess();
				string sProcess = thisProcess.ProcessName;

				// find existing processes
				processList.AddRange(Process.GetProcessesByName(sProcess));

				// The current process is always in the list, so more than one means another copy
				// exists.
				if ( processList.Count > 1 )
				{
					Process existingProcess = null;

					foreach ( Process prc in processList )
					{
						if ( thisProcess.Id != prc.Id )
						{
							// Must also make sure process is not a viewer
							if ( prc.StartInfo.Arguments.Length == 0 )
							{
								existingProcess = prc;
								break;
							}
						}
					}

					if ( existingProcess != null )
					{
						// bring existing process to foreground
						User32.ShowWindow( existingProcess.MainWindowHandle, (int)ShowWindow.SW_SHOWNORMAL );
						User32.SetForegroundWindow( existingProcess.MainWindowHandle );

						return true;
					}
				}
			}
			catch
			{
			}

			// don't interrupt starting new process since we failed seeing existing
			return false;
		}


		/// <summary>
		/// Certain characters are not valid for filenames.  eg. : causes filename truncation after the colon.  Also need to remove
		/// full pathname since this can cause slowdowns on network shares. Use only the name part.
		/// </summary>
		/// <param name="pFilename"></param>
		/// <returns></returns>
		public static string SanitizeFilename( string pFilename )
		{
			StringBuilder sbFilename = new StringBuilder( pFilename.Length );
			string filename = pFilename;

			// Note: printfile/document.pdf gets odd results.
			if ( filename.EndsWith( @"\" ) || filename.EndsWith( @"/" ) )
			{
				filename = filename.Substring( 0, filename.Length - 1 );
			}

			try
			{
				// Throws on invalid path characters; those are stripped below from the full string
				// instead.
				filename = Path.GetFileName( filename );
			}
			catch
			{
			}

			List<char> invalidByteList = new List<char>( Path.GetInvalidFileNameChars() );

			for ( int i = 0; i < filename.Length; ++i )
			{
				if ( !invalidByteList.Contains( filename[i] ) )
				{
					sbFilename.Append( filename[i] );
				}
			}

			// check for filename that is entirely invalid
			if ( sbFilename.Length == 0 )
			{
				// Empty input, or input made only of invalid characters, yields this fixed name,
				// so callers always get a non-empty result.
				return @"Document";
			}
			else
			{
				return sbFilename.ToString();
			}
		}


		/// <summary>
		/// Do we want to allow keypress event.
		/// </summary>
		/// <param name="e"></param>
		/// <param name="pDecimalAllowed"></param>
		/// <returns></returns>
		public static bool IsNumericInput(KeyEventArgs e, bool pDecimalAllowed)
		{
			// Shift is rejected first, so Shift+Delete and Shift+arrows are refused too.
			if ( e.Shift )
			{
				//not allowed to have shift pressed when typing numbers
				return false;
			}

			if ( e.KeyCode == Keys.Delete || e.KeyCode == Keys.Back )
			{
				//Allow Back and Delete always
				return true;
			}

			//Allow Left and Right arrow keys
			if ( e.KeyCode == Keys.Left || e.KeyCode == Keys.Right )
			{
				return true;
			}

			if( pDecimalAllowed )
			{	// should we allow the decimal point
				// 190 is the main keyboard period and 110 the numeric keypad decimal key.
				if ( e.KeyValue == 190 || e.KeyValue == 110 )
				{
					return true;
				}
			}

			//Normal numbers are 48 (0) to 57(9)
			if ( e.KeyValue >= 48 && e.KeyValue <= 57 )
			{
				return true;
			}

			//Numberpad are 96 (0) to 105 (9)
			if ( e.KeyValue >= 96 && e.KeyValue <= 105 )
			{
				return true;
			}

			// not allowed
			return false;
		}


		/// <summary>
		/// Add the specified account and rights to the directory security.
		/// </summary>
		/// <param name="FileName">Full filename of directory</param>
		/// <param name="Account">Account (possibly of the form DOMAIN|User)</param>
		/// <param name="Rights">FileSystemRights to assign to Account</param>
		public static void AddDirectorySecurity(string FileName, string Account, System.Security.AccessControl.FileSystemRights Rights)
		{
			// Create a new DirectoryInfo object.
			DirectoryInfo dInfo = new DirectoryInfo( FileName );

			// Get a DirectorySecurity object that represents the 
			// current security settings.
			System.Security.AccessControl.DirectorySecurity dSecurity = dInfo.GetAccessControl();

			// Add the FileSystemAccessRule to the security settings. 
			dSecurity.AddAccessRule(
				new System.Security.AccessControl.FileSystemAccessRule( Account, Rights,
				System.Security.AccessControl.InheritanceFlags.ObjectInherit, System.Security.AccessControl.PropagationFlags.None,
				System.Security.AccessControl.AccessControlType.Allow ) );

			// Set the new access settings.
			dInfo.SetAccessControl( dSecurity );
		}


		#region XML Server List access


		static string xmlServerList = null;

		/// <summary>
		/// Returns a path + filename for the xml server list
		/// </summary>
		/// <returns>Path + filename</returns>
		private static string getXMLServerListFilename()
		{
			// The path is cached only on success; a failed folder creation returns null and is
			// retried on the next call.
			if ( xmlServerList == null )
			{
				string temp = "";
				try
				{
					// ensure folder exists
					temp = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\Mirilix Software";
					if ( !Directory.Exists( temp ) )
					{
						Directory.CreateDirectory( temp );
					}

					xmlServerList = Path.Combine( temp, SERVER_LIST_FILENAME );
				}
				catch ( Exception )
				{
					return null;
				}
			}

			return xmlServerList;
		}


		/// <summary>
		/// Saves the server list to xml file
		/// </summary>
		/// <param name="pServerNames">Server Names</param>
		/// <param name="pPorts">Port Numbers</param>
		/// <param name="bOverwrite">Overwrite existing file, if it exists</param>
		/// <param name="bRandomize">Whether or not to randomize list when we pick servers.</param>
		/// <returns>True if successful</returns>
		public static bool SaveXmlServerList(List<string> pServerNames, List<string> pPorts,
			bool bOverwrite, bool bRandomize)
		{
			try
			{
				if(getXMLServerListFilename() == null)
				{
					return false;
				}

				if(!bOverwrite && File.Exists(getXMLServerListFilename()))
				{
					return false;
				}

				// FileMode.Create truncates any existing file, so a failure partway through
				// writing leaves a partial list.
				using ( Stream stream = File.Open( getXMLServerListFilename(), FileMode.Create, FileAccess.Write, FileShare.Read ) )
				{
					XmlWriterSettings xwSettings = new XmlWriterSettings();
					xwSettings.Indent = true;
					xwSettings.IndentChars = "   ";
					xwSettings.Encoding = System.Text.Encoding.UTF8;
					using ( XmlWriter xw = XmlWriter.Create( stream, xwSettings ) )
					{
						xw.WriteStartDocument();
						xw.WriteStartElement( "CDIList" );

						xw.WriteAttributeString( "randomize", bRandomize.ToString().ToLower() );

						for ( int i = 0; i < pServerNames.Count; ++i )
						{
							// pPorts is indexed in step with pServerNames, so it must have at
							// least as many items or the index throws and false is returned.
							WriteXMLServerEntry( xw, pServerNames[i], pPorts[i] );
						}

						xw.WriteEndElement();
						xw.Flush();
					}	// end using xw

				}	// end using stream

				return true;

			}
			catch ( Exception )
			{
				return false;
			}

		} // end SaveXmlServerList


		/// <summary>
		/// Writes a single xml server entry.
		/// </summary>
		/// <param name="xw">xml writer</param>
		/// <param name="serverName">Server name to write to file</param>
		/// <param name="port">Port associated with server name</param>
		private static void WriteXMLServerEntry(XmlWriter xw, string serverName, string port)
		{
			xw.WriteStartElement( "CDIEntry" );

			xw.WriteElementString( "Server", serverName );
			xw.WriteElementString( "PortNumber", port );

			xw.WriteEndElement();

		} // end WriteXMLServerEntry


		/// <summary>
		/// Loads server names and port numbers from xml file.
		/// </summary>
		/// <param name="pServerNames">list of server entries read from the file</param>
		/// <param name="pPorts">list of ports read from the file</param>
		/// <param name="pRandomize">Whether or not we should randomize the list when picking a server.</param>
		/// <returns></returns>
		public static bool LoadXmlServerList( out List<string> pServerNames, out List<string> pPorts, out bool pRandomize )
		{
			pServerNames = null;
			pPorts = null;
			pRandomize = false;

			try
			{
				if ( getXMLServerListFilename() == null
					|| !File.Exists( getXMLServerListFilename() ) )
				{
					return false;
				}

				XmlDocument xd = new XmlDocument();
				// Turns off external entity and DTD resolution while loading.
				xd.XmlResolver = null;

				xd.Load( getXMLServerListFilename() );

				// Assumes the XML declaration is node 0 and the list element node 1, as
				// SaveXmlServerList writes it; a file without a declaration throws here and
				// returns false.
				XmlNode dataNode = xd.ChildNodes[1];

				pServerNames	= new List<string>();
				pPorts			= new List<string>();

				foreach ( XmlAttribute attrib in dataNode.Attributes )
				{
					if ( attrib.Name == "randomize" )
					{
						bool.TryParse( attrib.Value, out pRandomize );

						break;
					}
				}


				// process each child of the list node.
				foreach ( XmlNode node in dataNode.ChildNodes )
				{
					// node will be a server entry
					foreach ( XmlNode childNode in node )
					{
						switch ( childNode.Name )
						{
							case "Server":
								pServerNames.Add( childNode.InnerText );

								break;

							case "PortNumber":
								pPorts.Add( childNode.InnerText );

								break;

							default:
								break;
						}

					}	// end foreach child node

				}	// end foreach node

				return true;

			}
			catch ( Exception )
			{
				return false;
			}

		} // end LoadXmlServerList()


		#endregion XML Server List access
	}
}
