namespace DradeZa.Dependencies {
	using System;
	using System.Media;
	using System.Drawing.Printing;

	using DradeZa.JavaScript;
	using DradeZa.PDFTypes.Extended;
	using DradeZa.PDFTypes.Core;
    using Mirilix.Core.Utilities.IO;
    using Mirilix.Core.SharedUtilities.IO;
    using System.IO;
	using Mirilix.Core.Utilities.Stamp;
	using static System.Environment;
    using Mirilix.Core.Utilities;
	using Mirilix.Core.Utilities.Redline;

	/// <summary>
	/// The base class for the Windows implementation of IJSAppProvider
	/// <para>Default printer names are provided but all default implementations
	/// return false to indicate that the action failed
	/// </para>
	/// </summary>
	public class WinJSAppProviderBase : IJSAppProvider {
		#region IJSAppProvider Members

		/// <summary>
		/// Whether to drawn field focus rectangles
		/// <para>Ignored on this platform</para>
		/// </summary>
		public virtual bool DrawFocusRect {
			get { return false; }
			set { /* no-op */ }
		}

		/// <summary>
		/// The active platform
		/// <para>Value is "WIN" on this platform</para>
		/// </summary>
		public string Platform {
			// Script hosts use this fixed string to tell platforms apart.
			get { return "WIN"; }
		}

		/// <summary>
		/// The names of the installed printers on the active platform.
		/// </summary>
		public string[] PrinterNames {
			get {
				// The installed printer collection is copied into an array so callers get a plain
				// string array; it is empty when no printers are installed.
				PrinterSettings.StringCollection col = PrinterSettings.InstalledPrinters;
				string[] arr = new string[col.Count];
				col.CopyTo(arr, 0);
				return arr;
			}
		}

		/// <summary>
		/// The version number of the host application.
		/// <para>Returns the literal value "NA" here.</para>
		/// </summary>
		public virtual string VersionNumber {
			get { return "NA"; }
		}

		/// <summary>
		/// The default string to use as the title in dialogs.
		/// <para>Returns an empty string on this platform</para>
		/// </summary>
		public virtual string DefaultDialogTitle {
			get { return string.Empty; }
		}

		/// <summary>
		/// Displays a message to the user.
		/// <para>This implementation always returns -1, to indicate failure</para>
		/// </summary>
		/// <param name="pData">The alert data</param>
		/// <returns>-1, uness overridden in subclass, in which case the result is platform-dependent.</returns>
		public virtual int PresentAlert(AlertData pData) {
			return -1;
		}

		/// <summary>
		/// Produces a beep on the platform's audio device.
		/// <para>The platform default beeps are used. For unknown beep values, no
		/// sound is produced.</para>
		/// </summary>
		/// <param name="pType">The type of beep to produce</param>
		public void Beep(int pType) {
			// Codes 0 to 4 map to the Windows system sounds; any other code plays nothing and
			// raises no error.
			switch (pType) {
				case 0:
					System.Media.SystemSounds.Hand.Play();
					break;
				case 1:
					System.Media.SystemSounds.Exclamation.Play();
					break;
				case 2:
					System.Media.SystemSounds.Question.Play();
					break;
				case 3:
					System.Media.SystemSounds.Asterisk.Play();
					break;
				// standard beep
				case 4:
					System.Media.SystemSounds.Beep.Play();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Executes a dialog
		/// <para>This is currently unimplemented in Acrobat</para>
		/// </summary>
		/// <param name="pApp">The active JSApp</param>
		/// <param name="cx">The current context</param>
		/// <param name="obj">The current object</param>
		/// <param name="argc">The number of arguments</param>
		/// <param name="argv">The arguments</param>
		/// <param name="rval">The JavaScript engine return object</param>
		/// <returns>false, unless overridden. In that case the result is platform/application-dependent</returns>
		public virtual bool ExecDialog(JSApp pApp, IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval) {
			return false;
		}

		/// <summary>
		/// Performs a command. This is currently unimplemented in Acrobat
		/// </summary>
		/// <param name="pContext">THe AJavaScriptContext object instance</param>
		/// <param name="cx">The current context</param>
		/// <param name="pCommand">The command id to perform</param>
		/// <returns>true. In default implementation Acrobat always returns true
		/// 	regardless of whether the command was found or performed.</returns>
		public virtual bool ExecuteCommand(AJavaScriptContext pContext, IntPtr cx, string pCommand) {
			// Always returns true, even for unknown commands.
			return true;
		}

		/// <summary>
		/// Launches the system mail client.
		/// <para>On Windows, the mail client action is not available, so this will always return false.</para>
		/// <para>On MacOS, this will add a mailto url to the document's URLs array and return true.</para>
		/// </summary>
		/// <param name="pUI">Whether to show the mail client or not</param>
		/// <param name="pTo">The email address of the recipient</param>
		/// <param name="pCc">The email address(es) to cc</param>
		/// <param name="pBcc">The email address(es) to bcc</param>
		/// <param name="pSubject">The subject of the email</param>
		/// <param name="pMsg">The body of the email</param>
		/// <returns>False unless overriden in subclass</returns>
		public virtual bool Mail(bool pUI, string pTo, string pCc, string pBcc, string pSubject, string pMsg) {
			return false;
		}

		/// <summary>
		/// Launches a document at the given path.
		/// <para>Only OnDocument* actions can open FDF files on OSX 64 bit. OnAction* not supported.
		/// On Windows all OnAction* and OnDocument* can open FDF.</para>
		/// </summary>
		/// <param name="pContext">ADocument being opened</param>
		/// <param name="cx">The current context</param>
		/// <param name="pRelativeDoc">The relative document</param>
		/// <param name="pPath">URL, file specification, or relative path</param>
		/// <param name="pHidden">Gets a value indicating whether the opened document should be visible or not</param>
		/// <param name="pDestination">The destination URL inside the document</param>
		/// <param name="rval">JSAPI return object</param>
		/// <returns>False unless overriden in the subclass</returns>
		public virtual bool Open(AJavaScriptContext pContext, IntPtr cx, Document pRelativeDoc, string pPath, bool pHidden,
			string pDestination, ref IntPtr rval) {
			return false;
		}

		/// <summary>
		/// Presents a pop-up menu with the specified menu items.
		/// <para>Default implementation always returns false</para>
		/// </summary>
		/// <param name="cx">The current context</param>
		/// <param name="obj">The current object</param>
		/// <param name="argc">The number of arguments</param>
		/// <param name="argv">The arguments</param>
		/// <param name="rval">The JavaScript engine return object</param>
		/// <returns>False unless overridden in the subclass</returns>
		public virtual bool PopUpMenu(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval) {
			return false;
		}

		/// <summary>
		/// Presents an extended pop-up menu with the specified menu items.
		/// <para>Default implementation always returns false</para>
		/// </summary>
		/// <param name="cx">The current context</param>
		/// <param name="obj">The current object</param>
		/// <param name="argc">The number of arguments</param>
		/// <param name="argv">The arguments</param>
		/// <param name="rval">The JavaScript engine return object</param>
		/// <returns>False unless overridden in the subclass</returns>
		public virtual bool PopupMenuEx(IntPtr cx, IntPtr obj, uint argc, IntPtr[] argv, ref IntPtr rval) {
			return false;
		}

		/// <summary>
		/// Prompts the user for text input
		/// <para>Implementation overridden by subclass.</para>
		/// </summary>
		/// <param name="pResponse">Data for the input dialog</param>
		/// <returns>null</returns>
		public virtual string PresentResponse(ResponseData pResponse) {
			return null;
		}

		/// <summary>
		/// Go to the previous ?view?
		/// <para>This implementation is a no-op on all platforms</para>
		/// </summary>
		public virtual void PreviousView() {
			// no-op
		}

		/// <summary>
		/// Go to the next ?view?
		/// <para>This implementation is a no-op on all platforms</para>
		/// </summary>
		public virtual void NextView() {
			// no-op
		}

		/// <summary>
		/// Opens a URL from an application, waiting for the application to open the target.
		/// <para>Default implementation always returns false.</para>
		/// </summary>
		/// <param name="pContext">The JS Context object</param>
		/// <param name="cx">The current context</param>
		/// <param name="pURL">The URL complete with protocol. Should be encoded by the caller if necessary.</param>
		/// <returns>False unless overridden in subclass</returns>
		public virtual bool LaunchURL(AJavaScriptContext pContext, IntPtr cx, string pURL) {
			return false;
		}

		/// <summary>
		/// Tries to resolve any of the recognized special paths.
		/// <para>Available paths:
		/// <list type="bullet">
		/// <item>app/javascript</item>
		/// <item>app/stamps</item>
		/// <item>user/root</item>
		/// <item>user/documents</item>
		/// </list>
		/// </para>
		/// </summary>
		/// <param name="pCategory">The path category, case sensitive</param>
		/// <param name="pFolder">The folder to resolve, case sensitive</param>
		/// <param name="pPath">The resolved path</param>
		/// <returns>True if the path can be resolved, false otherwise</returns>
		public virtual bool TryGetPath(string pCategory, string pFolder, out string pPath) {
			// The out value stays null whenever false is returned.
			pPath = null;
			// Category and folder names are matched exactly, with case, so "App" or "JavaScript"
			// do not resolve.
			switch (pCategory) {
				case "app":
					switch (pFolder) {
						case "javascript":
							// The script folder sits under local application data and is returned
							// whether or not it exists.
							pPath = Path.Combine(LocalDirectorySource.GetSpecialFolderPath(BBFolders.LocalApplicationData), "JavaScript");
							return true;
						case "stamps":
                            pPath = StampUtil.GetStampFolder();
							return true;
						default:
							return false;
					}
				case "user":
					switch (pFolder) {
						case "root":
							pPath = PreferenceCan.PREFERENCE_LOCATION_PATH;
							return true;
						case "documents":
							// Personal is the user's Documents folder.
							pPath = Environment.GetFolderPath(SpecialFolder.Personal);
							return true;
						default:
							return false;
					}
				default:
					return false;
			}
		}

		#endregion
	}

}
