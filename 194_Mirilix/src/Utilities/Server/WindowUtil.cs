using System;
using System.Text;
using System.IO;
using Mirilix.Utilities.Interop;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Utilities.Server
{
	/// <summary>
	/// This class contains utility methods for certain window-related tasks.
	/// </summary>
	public class WindowUtil
	{
		/// <summary>
		/// The Singleton instance of WindowUtil.
		/// </summary>

		public static readonly WindowUtil Instance = new WindowUtil();


		#region Properties

		/// <summary>
		/// Returns an empty string on failure.
		/// </summary>
		/// <param name="hwnd">The window handle.</param>
		/// <returns>The executable name, i.e. "Zeta.exe"</returns>
		public static string GetExeName( IntPtr hwnd )
		{
			int pid = 0;

			// A return of 0 means an invalid window; the empty string is returned then.
			if ( User32.GetWindowThreadProcessId( hwnd, ref pid ) > 0 )
			{
				// The process may exit after the lookup; the empty string is returned then.
				try
				{
					using ( System.Diagnostics.Process p = System.Diagnostics.Process.GetProcessById( pid ) )
					{
						// MainModule can throw for protected processes or across 32/64-bit boundaries;
						// the process name is used then.
						string path = "";
						try
						{
							path = p.MainModule.FileName;
						}
						catch ( System.ComponentModel.Win32Exception )
						{
						}
						if ( path.Length > 0 )
						{
							return Path.GetFileName( path );
						}
						else
						{
							return p.ProcessName + ".exe";
						}
					}
				}
				catch ( ArgumentException )
				{
				}
				catch ( InvalidOperationException )
				{
				}
			}
			return "";
		}


		/// <summary>
		/// Returns the process associated with the window handle.
		/// </summary>
		/// <param name="hwnd">The window handle.</param>
		public static System.Diagnostics.Process GetProcess( IntPtr hwnd )
		{
			int pid = 0;

			if ( User32.GetWindowThreadProcessId( hwnd, ref pid ) > 0 )
			{
				// Throws if the process exited after the window was looked up.
				return System.Diagnostics.Process.GetProcessById( pid );
			}

			return null;
		}

		#endregion


		#region Members

		/// <summary>
		/// Private constructor to assist with singleton pattern.
		/// </summary>
		private WindowUtil()
		{
			Reset();
		}


		/// <summary>
		/// Performs string analysis for a match, and returns the number of characters in common.
		/// </summary>
		/// <param name="appName">The application (window title) name.</param>
		/// <param name="docName">The document name.</param>
		private int NameMatchLength( string appName, string docName )
		{
			int len = 0;

			// Scores by the summed length of document-name tokens longer than 3 chars found in the
			// title, case-sensitive; "My Report.pdf" against "Report.pdf - Viewer" scores 6 for
			// "Report".
			string[] parts = docName.Split( new char[] { ' ', '-', '.', '_', '[', '\\', ']' } );
			for ( int i = 0; i < parts.Length; ++i )
			{
				if ( parts[i].Length > 3 && appName.IndexOf( parts[i] ) > -1 )
				{
					len += parts[i].Length;
				}
			}

			return len;
		}


		/// <summary>
		/// EnumWindows callback: scores each titled top-level window and keeps the highest;
		/// returning true keeps enumeration going.
		/// </summary>
		private bool EnumWindowsProc( IntPtr hwnd, ref IntPtr param )
		{
			System.Text.StringBuilder windowName = new System.Text.StringBuilder( 256 );
			int matchLen = 0;

			// Guard against enumerating dead windows
			if ( User32.IsWindow( hwnd ) )
			{
				User32.GetWindowText( hwnd, windowName, 256 );

				if ( windowName.Length > 0 )
				{
					int nameLen = NameMatchLength( windowName.ToString(), docName );
					matchLen = nameLen;

					if ( User32.IsWindowVisible( hwnd ) && User32.IsWindowEnabled( hwnd ) )
					{
						// Visible and enabled windows get a +7 bonus, and the foreground window
						// another +7.
						matchLen += 7;
					}

					if ( hwnd == User32.GetForegroundWindow() )
					{
						matchLen += 7;
					}

					// <= lets later windows replace earlier ones on a tie; a window with no name
					// match never wins.
					if ( nameLen > 0 && bestMatch <= matchLen )
					{
						bestMatch = matchLen;
						bestWindow = hwnd;
					}
				}
			}

			return true;
		}


		/// <summary>
		/// Clears out all variables.
		/// </summary>
		public void Reset()
		{
			bestWindow = IntPtr.Zero;
			bestMatch = 0;
			docName = null;
		}


		/// <summary>
		/// Returns the handle to the window/application that best matches the docName.
		/// </summary>
		/// <param name="pDocName">The document name.</param>
		/// <returns>0 on failure.</returns>
		public IntPtr FindBestApp( string pDocName )
		{
			// State is not reset here; a second call keeps the earlier best score and window
			// unless Reset is called first, and the shared Instance makes concurrent calls
			// interfere.
			this.docName = pDocName;

			// The delegate must stay alive until EnumWindows returns; holding it in a local covers
			// this call.
			User32.EnumWindowsProc wndEnum = new User32.EnumWindowsProc( EnumWindowsProc );
			IntPtr p = IntPtr.Zero;

			User32.EnumWindows( wndEnum, ref p );

			return bestWindow;
		}

		#endregion

		IntPtr bestWindow;
		int bestMatch;
		string docName;
	}
}
